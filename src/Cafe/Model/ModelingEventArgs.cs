using System;

namespace Garvirel.Cafe.Model
{
   /// <summary>
   /// Represents an EventArgs object for use with an IModelingEvent.
   /// </summary>
   [Serializable]
   public class ModelingEventArgs : EventArgs
   {
      ModelingState _state;
      /// <summary>
      /// Construct a ModelingEventArgs object.
      /// </summary>
      /// <param name="state">The current modeling state.</param>
      public ModelingEventArgs(ModelingState state)
      {
         // The state is stored once and exposed read-only, so every handler sees the same value.
         _state = state;
      }
      /// <summary>
      /// Convert a ModelingEventArgs to a string.
      /// </summary>
      public override string ToString()
      {
         return "State=" + _state;
      }
      /// <summary>
      /// The current modeling state.
      /// </summary>
      public ModelingState State
      {
         get { return _state; }
      }
   }
}
