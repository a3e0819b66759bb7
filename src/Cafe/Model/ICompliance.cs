using System;
using Garvirel.Cafe.Data;
using Garvirel.Cafe.Settings;

namespace Garvirel.Cafe.Model
{
   /// <summary>
   /// Represents the method that handles a change of the modeling state.
   /// </summary>
   public delegate void ModelingEventHandler(object sender, ModelingEventArgs e);

   /// <summary>
   /// Represents the method that handles a report of modeling progress, such as a completed scenario.
   /// </summary>
   public delegate void ModelingProgressEventHandler(object sender, ModelingProgressEventArgs e);

   /// <summary>
   /// Represents the method that answers a question the model asks the user.
   /// </summary>
   public delegate void PromptEventHandler(object sender, PromptEventArgs e);

   /// <summary>
   /// A compliance model: run on a session's industry and settings, it models every scenario and
   /// model year on a worker thread and keeps the results.
   /// </summary>
   public interface ICompliance
   {
      /// <summary>Occurs when the modeling state changes.</summary>
      event ModelingEventHandler ModelingChanged;
      /// <summary>Occurs when the model asks the user a question.</summary>
      event PromptEventHandler Prompt;
      /// <summary>Occurs once per scenario, in index order, when all its model years are modeled.</summary>
      event ModelingProgressEventHandler ScenarioCompleted;

      /// <summary>Returns a new, un-run instance of the same model.</summary>
      ICompliance CreateNew();
      /// <summary>Starts modeling on a worker thread and returns at once, with Running already true.</summary>
      void Start(Industry data, ModelingSettings settings);
      /// <summary>Stops modeling: at the next safe point if abortWhenReady, otherwise at once.</summary>
      void Abort(bool abortWhenReady);
      /// <summary>Returns the results of a scenario, indexed by model year index.</summary>
      Industry[] GetData(Scenario scen);
      /// <summary>Returns the results of a scenario and model year, or null if there are none yet.</summary>
      Industry GetData(Scenario scen, ModelYear year);

      bool Running { get; }
      bool Stopped { get; }
      ModelingState State { get; }
      /// <summary>Gets the time spent modeling, in milliseconds.</summary>
      long Runtime { get; }
      IModelingProgress Progress { get; }
      /// <summary>Gets the standard inputs the model uses.</summary>
      RequiredModelInputs RequiredModelInputs { get; }
      /// <summary>Gets the input industry that modeling started with.</summary>
      Industry Data { get; }
      ModelingSettings Settings { get; }
      /// <summary>Gets the model years modeled, in order.</summary>
      ModelYear[] ModelYears { get; }
   }

   /// <summary>
   /// What a compliance model is working on.
   /// </summary>
   public interface IModelingProgress
   {
      /// <summary>Gets a text shown instead of the other members, or null.</summary>
      string ProgressString { get; }
      Scenario Scenario { get; }
      ModelYear ModelYear { get; }
      Manufacturer Manufacturer { get; }
      /// <summary>Gets further information to show, or null.</summary>
      object AdditionalInfo { get; }
   }

   /// <summary>
   /// The state of a compliance model.
   /// </summary>
   public enum ModelingState { Unstarted, StartRequested, Running, StopRequested, Stopped, Completed }

   /// <summary>
   /// The standard inputs a compliance model uses.
   /// </summary>
   [Flags]
   public enum RequiredModelInputs { None = 0, MarketData = 1, Technologies = 2, Parameters = 4, TailpipeEmissions = 8, Scenarios = 16, All = MarketData | Technologies | Parameters | TailpipeEmissions | Scenarios }

   /// <summary>The buttons a prompt offers.</summary>
   public enum PromptOption { Ok, OkCancel, YesNo, YesNoCancel }

   /// <summary>The answer to a prompt.</summary>
   public enum PromptResult { None, OK, Cancel, Yes, No }

   /// <summary>
   /// Represents an EventArgs object that reports modeling progress.
   /// </summary>
   [Serializable]
   public class ModelingProgressEventArgs : EventArgs
   {
      IModelingProgress _progress;

      public ModelingProgressEventArgs(IModelingProgress progress)
      {
         _progress = progress;
      }

      public IModelingProgress Progress { get { return _progress; } }
   }

   /// <summary>
   /// Represents an EventArgs object that asks the user a question; the handler sets the answer.
   /// </summary>
   [Serializable]
   public class PromptEventArgs : EventArgs
   {
      string _title, _message;
      PromptOption _option;

      public PromptEventArgs(string title, string message, PromptOption option)
      {
         _title = title;
         _message = message;
         _option = option;
      }

      public string Title { get { return _title; } }
      public string Message { get { return _message; } }
      public PromptOption PromptOption { get { return _option; } }
      public PromptResult PromptResult { get; set; }
   }
}
