using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Garvirel.Cafe.Data;
using Garvirel.Cafe.IO.Reporting;
using Garvirel.Cafe.Settings;
using Garvirel.Cafe.Utils;

namespace Garvirel.Cafe.Model
{
   /// <summary>
   /// The standard compliance model. For each scenario and model year it works out each
   /// manufacturer's required standard and CAFE per regulatory class, adds technology where the
   /// manufacturer falls short, records fines, credits and technology cost, and computes the effects.
   /// </summary>
   [Serializable]
   public class ComplianceModel : ICompliance
   {
      #region Nested types

      /// <summary>
      /// What the model is working on; the manufacturer is the live one, so its model data shows the
      /// values as they are computed.
      /// </summary>
      [Serializable]
      class ModelingProgress : IModelingProgress
      {
         [NonSerialized]
         public XlReportGenerator Reports;
         string _progressString;

         /// <summary>While the scenario's workbooks are written, says so.</summary>
         public string ProgressString
         {
            get { return _progressString == null && Reports != null && Reports.Reporting ? "Writing the reports of scenario " + Scenario.Index + " ..." : _progressString; }
            set { _progressString = value; }
         }
         public Scenario Scenario { get; set; }
         public ModelYear ModelYear { get; set; }
         public Manufacturer Manufacturer { get; set; }

         /// <summary>The report generator's progress.</summary>
         public object AdditionalInfo { get { return Reports == null ? null : Reports.ReportingProgress; } }
      }

      /// <summary>A technology that can be added to a vehicle, with what it costs and gives.</summary>
      class Candidate
      {
         public Vehicle Vehicle;
         public int Tech;
         public double Cost, Improvement, EffectiveCost, LossOfValue, WeightChange;
      }

      #endregion

      #region Fields

      [field: NonSerialized]
      public event ModelingEventHandler ModelingChanged;
      [field: NonSerialized]
      public event PromptEventHandler Prompt;
      [field: NonSerialized]
      public event ModelingProgressEventHandler ScenarioCompleted;

      [NonSerialized]
      Thread _thread;
      [NonSerialized]
      Stopwatch _watch = new Stopwatch();
      Industry _data;
      ModelingSettings _settings;
      ModelYear[] _modelYears;
      Dictionary<int, Industry[]> _results = new Dictionary<int, Industry[]>();
      ModelingProgress _progress;
      volatile ModelingState _state = ModelingState.Unstarted;
      /// <summary>Whether the worker is within the run's try block, where a thread abort is caught.</summary>
      volatile bool _working;
      readonly object _lock = new object();

      #endregion

      #region Methods

      public override string ToString()
      {
         return "Standard Compliance Model";
      }

      public ICompliance CreateNew()
      {
         return (ICompliance)Activator.CreateInstance(GetType());
      }

      public void Start(Industry data, ModelingSettings settings)
      {
         _data = data;
         _settings = settings;
         _results = new Dictionary<int, Industry[]>();
         _progress = new ModelingProgress();
         _watch = new Stopwatch();
         // The report generator of an earlier run of this instance stops listening, so each
         // scenario is reported once, by this run's generator.
         if (ScenarioCompleted != null)
         {
            foreach (Delegate d in ScenarioCompleted.GetInvocationList())
            {
               if (d.Target is XlReportGenerator) { ScenarioCompleted -= (ModelingProgressEventHandler)d; }
            }
         }
         if (data != null && settings != null)
         {
            data.LimitYears(settings.RuntimeSettings.AnalysisStartYear, settings.RuntimeSettings.AnalysisEndYear);
            _progress.Reports = CreateReportGenerator();
         }
         SetState(ModelingState.StartRequested);
         SetState(ModelingState.Running);
         _working = false;
         _thread = new Thread(Run) { IsBackground = true, Name = "ComplianceModel" };
         _thread.Start();
      }

      /// <summary>
      /// Returns the report generator that writes each scenario's workbooks as it completes.
      /// </summary>
      protected virtual XlReportGenerator CreateReportGenerator()
      {
         return new XlReportGenerator(this);
      }

      /// <summary>
      /// Called when every model year of a scenario is modeled, before ScenarioCompleted is raised.
      /// </summary>
      protected virtual void OnScenarioModeled(Scenario scen)
      {
      }

      public void Abort(bool abortWhenReady)
      {
         // Under the lock, so the run cannot end between the check and the event, and the stop
         // cannot follow the run's terminal state. A worker not yet in its try block, or writing
         // reports (whose clean-up an abort would cut, leaving their files open), stops when ready.
         bool abortThread;
         lock (_lock)
         {
            if (!Running)
            {
               return;
            }
            SetState(ModelingState.StopRequested);
            abortThread = !abortWhenReady && _working && (_progress.Reports == null || !_progress.Reports.Reporting);
         }
         if (abortThread)
         {
            _thread.Abort();
         }
      }

      public Industry[] GetData(Scenario scen)
      {
         Industry[] data;
         return _results.TryGetValue(scen.Index, out data) ? data : null;
      }

      public Industry GetData(Scenario scen, ModelYear year)
      {
         Industry[] data = GetData(scen);
         return (data == null || year.Index >= data.Length) ? null : data[year.Index];
      }

      void SetState(ModelingState state)
      {
         _state = state;
         OnModelingChanged(state);
      }

      void OnModelingChanged(ModelingState state)
      {
         if (ModelingChanged != null)
         {
            ModelingChanged(this, new ModelingEventArgs(state));
         }
      }

      /// <summary>
      /// Models every scenario over the model years of the input industry that fall within the
      /// analysis years; technology added in one model year stays on the vehicle in the next.
      /// </summary>
      void Run()
      {
         ModelingState final = ModelingState.Completed;
         // The terminal state is set in the finally block, where a thread abort cannot land.
         try
         {
            _working = true;
            _watch.Start();
            if (_data == null || _settings == null || _settings.Technologies == null || _settings.Parameters == null ||
               _settings.TailpipeEmissions == null || _settings.Scenarios == null)
            {
               throw new InvalidOperationException("The inputs are missing: enter each input workbook under Input Settings.");
            }
            RuntimeSettings rs = _settings.RuntimeSettings;
            _settings.ParametersOverrides.ScaleConsumerBenefits = rs.ConsumerBenefitsScale != 1;
            _settings.ParametersOverrides.ConsumerBenefits = rs.ConsumerBenefitsScale;
            List<ModelYear> years = new List<ModelYear>();
            for (int y = _data.MinYear.Year; y <= _data.MaxYear.Year; y++)
            {
               years.Add(new ModelYear(y));
            }
            _modelYears = years.ToArray();

            foreach (Scenario scen in _settings.Scenarios)
            {
               Industry work = _data.Clone();
               Industry[] results = new Industry[_data.MaxYear.Index + 1];
               _results[scen.Index] = results;
               _progress.Scenario = scen;
               foreach (ModelYear year in _modelYears)
               {
                  _progress.ModelYear = year;
                  ModelYearCompliance(work, scen, year);
                  if (_state == ModelingState.StopRequested)
                  {
                     break;
                  }
                  results[year.Index] = work.Clone();
                  Effects.Begin(scen, year, _data, results[year.Index], _settings);
               }
               if (_state != ModelingState.StopRequested)
               {
                  OnScenarioModeled(scen);
                  if (ScenarioCompleted != null)
                  {
                     ScenarioCompleted(this, new ModelingProgressEventArgs(new ModelingProgress { Scenario = scen }));
                  }
               }
               // A stop during the scenario's reports removed its workbooks: the run is stopped.
               if (_state == ModelingState.StopRequested)
               {
                  final = ModelingState.Stopped;
                  break;
               }
            }
         }
         catch (ThreadAbortException)
         {
            Thread.ResetAbort();
            final = ModelingState.Stopped;
         }
         catch (Exception e)
         {
            _progress.ProgressString = "Modeling failed: " + e.Message;
            final = ModelingState.Stopped;
            if (Prompt != null)
            {
               Prompt(this, new PromptEventArgs("CAFE Model Error", _progress.ProgressString, PromptOption.Ok));
            }
         }
         finally
         {
            _watch.Stop();
            // Set under the lock, so a stop requested now cannot follow the terminal state; the
            // event is raised outside it, as its handlers may wait for a thread that stops.
            lock (_lock)
            {
               _state = final;
            }
            OnModelingChanged(final);
         }
      }

      /// <summary>
      /// Brings each manufacturer in turn toward its standards for the model year. The manufacturer is
      /// a safe point: a requested stop takes effect before the next one.
      /// </summary>
      void ModelYearCompliance(Industry work, Scenario scen, ModelYear year)
      {
         int y = year.Index;
         // The industry-wide average standards set the minimum standards given in percent.
         List<Vehicle> all = new List<Vehicle>();
         work.Manufacturers.ForEach(m => all.AddRange(m.Vehicles));
         RCDouble industry = GetStandards(all, scen, y);
         foreach (Manufacturer mfr in work.Manufacturers)
         {
            if (_state == ModelingState.StopRequested)
            {
               return;
            }
            _progress.Manufacturer = mfr;
            Manufacturer.CModelData md = mfr.ModelData;
            md.PreliminaryStandard = GetStandards(mfr.Vehicles, scen, y);
            md.Standard = md.PreliminaryStandard;
            md.Standard.DomesticAuto = Math.Max(md.Standard.DomesticAuto, Math.Max(scen.AutoMinStndMpg[y], scen.AutoMinStndPct[y] / 100 * industry.DomesticAuto));
            md.Standard.LightTruck = Math.Max(md.Standard.LightTruck, Math.Max(scen.LtMinStndMpg[y], scen.LtMinStndPct[y] / 100 * industry.LightTruck));
            if (IsMerged(scen, y))
            {
               md.Standard.ImportedAuto = md.Standard.DomesticAuto;
            }
            md.CAFE = GetCAFE(mfr.Vehicles, scen, y);
            if (year.Year >= _settings.RuntimeSettings.TechStartYear)
            {
               foreach (RegulatoryClass rc in new[] { RegulatoryClass.DomesticAuto, RegulatoryClass.ImportedAuto, RegulatoryClass.LightTruck })
               {
                  AddTechnology(mfr, rc, scen, year);
               }
            }
            UpdateResults(mfr, scen, y);
         }
      }

      /// <summary>
      /// Returns the regulatory class a vehicle complies in; with regulatory merging, imported autos
      /// comply with domestic autos.
      /// </summary>
      internal static RegulatoryClass Group(Vehicle v, Scenario scen, int y)
      {
         return (v.RegClass == RegulatoryClass.ImportedAuto && IsMerged(scen, y)) ? RegulatoryClass.DomesticAuto : v.RegClass;
      }

      static bool IsMerged(Scenario scen, int y)
      {
         return Interaction.StringCompare(scen.RegulatoryMerging[y], "Y", true);
      }

      /// <summary>
      /// Returns, per regulatory class, the sales-weighted harmonic mean of the vehicles' targets:
      /// passenger cars from the scenario's auto function, light trucks from its light-truck function.
      /// </summary>
      RCDouble GetStandards(List<Vehicle> vehicles, Scenario scen, int y)
      {
         RCDouble sales = new RCDouble(), sum = new RCDouble(), result = new RCDouble();
         foreach (Vehicle v in vehicles)
         {
            RegulatoryClass rc = Group(v, scen, y);
            if (!v.IsValid(y) || rc == RegulatoryClass.Unregulated)
            {
               continue;
            }
            double target = v.IsRCAuto ? Standards.GetTarget(scen.AutoFunctionType[y], scen.AutoCoefficients, y, v) :
               Standards.GetTarget(scen.LtFunctionType[y], scen.LtCoefficients, y, v);
            sales[rc] += v.Description.Sales[y];
            sum[rc] += v.Description.Sales[y] / target;
         }
         foreach (RegulatoryClass rc in Enum.GetValues(typeof(RegulatoryClass)))
         {
            result[rc] = (sales[rc] > 0) ? sales[rc] / sum[rc] : 0;
         }
         if (IsMerged(scen, y)) { result.ImportedAuto = result.DomesticAuto; }
         return result;
      }

      /// <summary>
      /// Returns, per regulatory class, the sales-weighted harmonic mean of the vehicles' compliance
      /// fuel economy (CAFE); NaN for a class with no sales.
      /// </summary>
      RCDouble GetCAFE(List<Vehicle> vehicles, Scenario scen, int y)
      {
         RCDouble sales = new RCDouble(), sum = new RCDouble(), result = RCDouble.NaN;
         foreach (Vehicle v in vehicles)
         {
            if (!v.IsValid(y))
            {
               continue;
            }
            RegulatoryClass rc = Group(v, scen, y);
            sales[rc] += v.Description.Sales[y];
            sum[rc] += v.Description.Sales[y] / Standards.GetComplianceFuelEconomy(v, scen, y, _settings.Parameters);
         }
         foreach (RegulatoryClass rc in Enum.GetValues(typeof(RegulatoryClass)))
         {
            if (sales[rc] > 0) { result[rc] = sales[rc] / sum[rc]; }
         }
         if (IsMerged(scen, y)) { result.ImportedAuto = result.DomesticAuto; }
         return result;
      }

      /// <summary>
      /// Adds technology to the manufacturer's vehicles of a regulatory class. While the class falls
      /// short of its standard (less the credits available), the most cost-effective technology is
      /// added, valued with the fuel savings over the payback period and the fines it avoids; a
      /// manufacturer willing to pay fines stops when the next technology costs more than that.
      /// Then technologies that pay for themselves within the payback period after compliance are
      /// added as well.
      /// </summary>
      void AddTechnology(Manufacturer mfr, RegulatoryClass rc, Scenario scen, ModelYear year)
      {
         int y = year.Index;
         if (mfr.ModelData.Standard[rc] <= 0 || (rc == RegulatoryClass.ImportedAuto && IsMerged(scen, y)))
         {
            return;
         }
         Parameters p = _settings.Parameters;
         Estimates est = _settings.OperatingModes.FuelPriceEstimates;
         bool willingToPay = y < mfr.Description.WillingToPayFines.Length && mfr.Description.WillingToPayFines[y];
         for (int phase = 0; phase < 2; phase++)
         {
            KMYType kmy = KMYType.GetKmyValues(p, est, mfr, phase == 1)[y];
            while (true)
            {
               double shortfall = GetShortfall(mfr, rc, scen, y);
               if (phase == 0 && shortfall <= 0)
               {
                  break;
               }
               Candidate best = null;
               foreach (Candidate c in GetCandidates(mfr, rc, scen, year))
               {
                  Value(c, mfr, rc, scen, y, kmy, phase == 0 ? shortfall : 0);
                  if (best == null || c.EffectiveCost < best.EffectiveCost) { best = c; }
               }
               // Past compliance, or when paying fines is cheaper, only technology that pays for
               // itself is added.
               if (best == null || ((phase == 1 || willingToPay) && best.EffectiveCost > 0))
               {
                  break;
               }
               Apply(best);
               mfr.ModelData.CAFE = GetCAFE(mfr.Vehicles, scen, y);
            }
         }
      }

      /// <summary>
      /// Returns the shortfall, in mpg rounded to tenths, of the class's CAFE below its standard less
      /// the credits the manufacturer has for the year (none in the baseline unless its credits apply
      /// there).
      /// </summary>
      double GetShortfall(Manufacturer mfr, RegulatoryClass rc, Scenario scen, int y)
      {
         Manufacturer.CDescription d = mfr.Description;
         double[] credits = rc == RegulatoryClass.DomesticAuto ? d.AvailableCreditsDA : rc == RegulatoryClass.ImportedAuto ? d.AvailableCreditsIA : d.AvailableCreditsLT;
         double available = (scen.IsBaseline && !d.CreditsApplyToBaseline) || y >= credits.Length ? 0 : credits[y];
         double cafe = mfr.ModelData.CAFE[rc];
         return double.IsNaN(cafe) ? 0 : Math.Max(0, Math.Round(mfr.ModelData.Standard[rc], 1) - Math.Round(cafe, 1) - available);
      }

      /// <summary>
      /// Lists the technologies that can be added to each vehicle of the class sold in the year: not
      /// used by the vehicle, its engine or its transmission, not marked not applicable there, and
      /// available for the vehicle's technology class in the year.
      /// </summary>
      IEnumerable<Candidate> GetCandidates(Manufacturer mfr, RegulatoryClass rc, Scenario scen, ModelYear year)
      {
         foreach (Vehicle v in mfr.Vehicles)
         {
            TechnologyClass techClass;
            if (!v.IsValid(year.Index) || Group(v, scen, year.Index) != rc || !Technology.TryParseClass(v.Description.TechnologyClass, out techClass))
            {
               continue;
            }
            List<int> used = GetUsed(v);
            List<int> available = new List<int>(v.Description.AvailableTechnologies);
            if (v.Engine != null) { available.AddRange(v.Engine.Description.AvailableTechnologies); }
            if (v.Transmission != null) { available.AddRange(v.Transmission.Description.AvailableTechnologies); }
            foreach (int t in available)
            {
               Technology tech = _settings.Technologies[t];
               Technology.ClassValues values = tech[techClass];
               if (used.Contains(t) || !values.Applicable || values.YearAvailable > year.Year)
               {
                  continue;
               }
               Candidate c = new Candidate { Vehicle = v, Tech = t, Cost = values.Cost, Improvement = values.FuelConsumptionImprovement,
                  LossOfValue = values.LossOfValue, WeightChange = values.WeightChange };
               TechnologySynergiesTable.TechnologySynergies syn = tech.Synergies[techClass];
               foreach (int u in used)
               {
                  if (syn.Type[u] == SynergyType.Cost) { c.Cost += syn.Synergies[u]; } else { c.Improvement += syn.Synergies[u]; }
               }
               yield return c;
            }
         }
      }

      /// <summary>Returns the technologies a vehicle, its engine and its transmission use or were given.</summary>
      static List<int> GetUsed(Vehicle v)
      {
         List<int> used = new List<int>(v.Description.UsedTechnologies);
         if (v.Engine != null) { used.AddRange(v.Engine.Description.UsedTechnologies); }
         if (v.Transmission != null) { used.AddRange(v.Transmission.Description.UsedTechnologies); }
         for (int t = 0; t < v.ModelData.TechApplied.Length; t++)
         {
            if (v.ModelData.TechApplied[t]) { used.Add(t); }
         }
         return used;
      }

      /// <summary>
      /// Sets a candidate's effective cost per mpg-vehicle of CAFE gained: its cost, less the owners'
      /// fuel savings over the payback period and the fines it avoids.
      /// </summary>
      void Value(Candidate c, Manufacturer mfr, RegulatoryClass rc, Scenario scen, int y, KMYType kmy, double shortfall)
      {
         Vehicle v = c.Vehicle;
         FuelValue fe = v.Description.FuelEconomy, fs = v.Description.FuelShare;
         double sales = v.Description.Sales[y], savings = 0;
         foreach (FuelType fuel in Enum.GetValues(typeof(FuelType)))
         {
            if (fe[fuel] > 0) { savings += fs[fuel] * kmy[fuel] * (1 / fe[fuel]) * c.Improvement; }
         }
         double before = mfr.ModelData.CAFE[rc];
         Apply(c);
         double gain = GetCAFE(mfr.Vehicles, scen, y)[rc] - before;
         Apply(c, -1);
         double classSales = 0;
         mfr.Vehicles.ForEach(u => classSales += (u.IsValid(y) && Group(u, scen, y) == rc) ? u.Description.Sales[y] : 0);
         double fines = Math.Min(gain, shortfall) * 10 * _settings.Parameters.EconomicData.CAFEFineRate * classSales;
         c.EffectiveCost = ((c.Cost - savings) * sales - fines) / Math.Max(gain * classSales, 1e-9);
      }

      /// <summary>
      /// Adds (or with a sign of -1 takes back) a technology: fuel consumption falls by its
      /// improvement, curb weight changes by its weight change, and its cost and loss of value are
      /// added to the vehicle's.
      /// </summary>
      static void Apply(Candidate c, int sign = 1)
      {
         Vehicle.CDescription d = c.Vehicle.Description;
         double factor = sign > 0 ? 1 / (1 - c.Improvement) : 1 - c.Improvement;
         foreach (FuelType fuel in Enum.GetValues(typeof(FuelType)))
         {
            d.FuelEconomy[fuel] *= factor;
         }
         d.CurbWeight *= sign > 0 ? 1 + c.WeightChange : 1 / (1 + c.WeightChange);
         c.Vehicle.ModelData.TechApplied[c.Tech] = sign > 0;
         c.Vehicle.ModelData.TechCost += sign * c.Cost;
         c.Vehicle.ModelData.LossOfValue += sign * c.LossOfValue;
      }

      /// <summary>
      /// Records the year's CAFE, credits earned (mpg above the standard), fines (per 0.1 mpg of
      /// shortfall per vehicle, at the parameters' rate) and technology cost (the technology on the
      /// year's vehicles, and the AC cost where AC is counted).
      /// </summary>
      void UpdateResults(Manufacturer mfr, Scenario scen, int y)
      {
         Manufacturer.CModelData md = mfr.ModelData;
         md.CAFE = GetCAFE(mfr.Vehicles, scen, y);
         md.Credits = md.Fines = md.TechCost = new RCDouble();
         foreach (RegulatoryClass rc in Enum.GetValues(typeof(RegulatoryClass)))
         {
            double sales = 0, cost = 0;
            foreach (Vehicle v in mfr.Vehicles)
            {
               if (v.IsValid(y) && Group(v, scen, y) == rc)
               {
                  double acCost = !scen.IncludeAC[y] ? 0 : v.IsRCAuto ? scen.PCACCost[y] : scen.LTACCost[y];
                  sales += v.Description.Sales[y];
                  cost += v.Description.Sales[y] * (v.ModelData.TechCost + acCost);
               }
            }
            md.TechCost[rc] = cost;
            if (rc != RegulatoryClass.Unregulated && md.Standard[rc] > 0 && !double.IsNaN(md.CAFE[rc]))
            {
               md.Credits[rc] = Math.Max(0, md.CAFE[rc] - md.Standard[rc]);
               md.Fines[rc] = GetShortfall(mfr, rc, scen, y) * 10 * _settings.Parameters.EconomicData.CAFEFineRate * sales;
            }
         }
         if (IsMerged(scen, y))
         {
            md.Fines.ImportedAuto = md.Credits.ImportedAuto = 0;
         }
      }

      #endregion

      #region Properties

      public bool Running
      {
         get { return _state == ModelingState.StartRequested || _state == ModelingState.Running || _state == ModelingState.StopRequested; }
      }

      public bool Stopped { get { return _state == ModelingState.Stopped; } }

      public ModelingState State { get { return _state; } }

      public long Runtime { get { return _watch == null ? 0 : _watch.ElapsedMilliseconds; } }

      public IModelingProgress Progress { get { return _progress; } }

      public RequiredModelInputs RequiredModelInputs { get { return RequiredModelInputs.All; } }

      public Industry Data { get { return _data; } }

      public ModelingSettings Settings { get { return _settings; } }

      public ModelYear[] ModelYears { get { return _modelYears; } }

      #endregion
   }
}
