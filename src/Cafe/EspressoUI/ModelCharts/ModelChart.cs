/*
 * Base class for the model charts. It holds the compliance model, industry data and settings, plus
 * the filter indices that derived charts read. InitializeChart must run first: it records the
 * inputs, derives counts and calls the virtual InitializeChartInternal hook. Only then does it set
 * IsInitialized, which gates refreshing and view changes. View-change events cycle the filters and
 * then call RefreshChartData, whose override in each derived chart does the real drawing.
 */
using Garvirel.Cafe.EspressoUI.Charts;
using Garvirel.Cafe.Model;
using Garvirel.Cafe.MarketData.Design;
using Garvirel.Cafe.ModelSettings;
using System;
using System.Windows.Forms;

namespace Garvirel.Cafe.EspressoUI.ModelCharts
{
    [Serializable]
    internal class ModelChart : Chart
    {
        #region Var
        protected IComplianceModel _compliance;
        protected IIndustry _data;
        protected ModelingSettings _settings;

        // data counts
        protected int _scenCount;
        protected int _iterCount;
        protected int _yearCount;
        protected int _minYear;
        protected int _maxYear;
        protected int _mfrCount;

        // data filters
        protected int _scenFilter = -1;
        protected int _iterFilter = -1;
        /// <summary>
        /// A value of -1 means no selection. CycleHorizontal treats a -1 scenario as index 0 and a
        /// -1 year as no year.
        /// </summary>
        protected int _yearFilter = -1;
        protected int _mfrFilter  = -1;
        /// <summary>
        /// Starts at 3 and is set back to 3 by ResetChart; it indexes the ChartFilters tables.
        /// </summary>
        protected int _rcFilter   = 3;
        #endregion Var

        #region Constructor
        public ModelChart()
        {
            InitializeComponent();
            IsInitialized = false;
        }
        #endregion Constructor

        #region Inits
        private void InitializeComponent()
        {
			SuspendLayout();
			// 
			// ModelChart
			// 
			GridBorderStyle = System.Windows.Forms.Border3DStyle.RaisedInner;
			Name = "ModelChart";
			Size = new System.Drawing.Size(480, 320);
			ResumeLayout(false);

        }
        #endregion Inits

        #region Chart Init Methods
        public void InitializeChart(IComplianceModel compliance, IIndustry data, ModelingSettings settings)
        {
            // IsInitialized is cleared first so a refresh during re-initialization is ignored.
            // Only compliance is checked; settings and data are dereferenced below and must be
            // non-null.
            IsInitialized = false;
            if (compliance == null)
                throw new ArgumentNullException("compliance", "A valid compliance model should be specified.");
            
            _compliance = compliance;
            _data = data;
            _settings = settings;

            // set data counts
            var rts = settings.RuntimeSettings;
            _scenCount = settings.Scenarios.ScenarioCount;
            // Without dynamic economic modeling a single iteration is counted.
            _iterCount = rts.DynamicEconomicModeling ? rts.DfsSrIterations : 1;
            _minYear = rts.AnalysisStartYear;
            _maxYear = rts.AnalysisEndYear;
            // The range is inclusive, e.g. 2020 to 2030 gives 11 years.
            _yearCount = (_maxYear - _minYear) + 1;
            _mfrCount = data.ManufacturerCount;

            // initialize the chart
            InitializeChartInternal();


            // key is set...no more init needed
            IsInitialized = true;
        }

        /// <summary>
        /// Hook for derived charts to set up state that depends on the counts; it runs while
        /// IsInitialized is still false.
        /// </summary>
        protected virtual void InitializeChartInternal()
        {
        }
        #endregion Chart Init Methods

        #region Chart Update Methods

        /// <summary>
        /// Pulls the current progress from the compliance model, so callers need not supply it.
        /// </summary>
        public void RefreshChartData()
        {
            if (IsInitialized)
                RefreshChartData(_compliance.ProgressInfo);
        }

        public virtual void RefreshChartData(ModelingProgressInfo progress)
        {
        }

        #endregion Update Methods

        #region Event Handlers
        protected override void OnChangeView(ChangeViewEventArgs e)
        {
            if (IsInitialized)
            {
                var direction = e.Direction;

                // With no explicit direction, mouse travel decides. Positive travel along the
                // event's axis cycles backward (-1), and zero or negative travel cycles forward
                // (+1).
                if (direction == 0 && e.IsMouseInput)
                {
                    var pct = MousePercentTraveled;
                    direction = (e.IsVertical ? pct.Y : pct.X) > 0 ? -1 : +1;
                }

                if (direction != 0)
                {
                    if (e.IsVertical)
                        CycleVertical(direction);
                    else
                        CycleHorizontal(direction);

                    RefreshChartData();
                }
            }

            base.OnChangeView(e);
        }

        #endregion Event Handlers

        #region Chart Filter Methods
        protected virtual void CycleHorizontal(int direction)
        {
            var s = _scenFilter == -1 ? 0 : _scenFilter;
            int? y = _yearFilter == -1 ? default(int?) : _yearFilter;
            // When the scenario has no data, the model's Data is used instead and the class mix is
            // computed without a year.
            var d = _compliance.GetData(_settings.Scenarios[s]);
            if (d == null)
            {
                d = _compliance.Data;
                ChartFilters.CycleRegClasses(ref _rcFilter, direction, d.CalcRegClassMix(null));
            }
            else
            {
                ChartFilters.CycleRegClasses(ref _rcFilter, direction, d.CalcRegClassMix(y));
            }
        }

        protected virtual void CycleVertical(int direction)
        {
        }

        public virtual void ResetChart()
        {
            _scenFilter = -1;
            _iterFilter = -1;
            _yearFilter = -1;
            _mfrFilter = -1;
            _rcFilter = 3;

            // The refresh must come before IsInitialized is cleared and the references dropped,
            // because RefreshChartData does nothing afterward.
            RefreshChartData();

            IsInitialized = false;
            _compliance = null;
            _data = null;
            _settings = null;
            Collapse();
            ClearDataSeriesValues();
        }
        #endregion Chart Filter Methods        

        #region Properties
        public bool IsInitialized { get; private set; }
        #endregion Properties
    }
}
