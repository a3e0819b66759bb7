/*
 * Charts compliance results per model year, either over all manufacturers in the industry or for
 * one manufacturer. Standard, rating and shortfall go on the primary axis; fines, costs, fuel
 * savings and CO2 savings go on the secondary axis. Construction sets fixed axis defaults, then
 * builds the year categories and seven series in a fixed order, and the refresh code addresses
 * those series by index. Each progress update relabels the series and primary axis for a CAFE or
 * CO2 program, then rebuilds every series from the first model year up to the reported year.
 * Vertical cycling and the PlotMfr and MfrFilter properties switch between the industry and
 * manufacturer views.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Garvirel.Cafe.EspressoUI.Charts;

namespace Garvirel.Cafe.EspressoUI.ModelCharts {
    [Serializable]
    class SessionSummaryChart : ModelChart {
        /// <summary>
        /// False plots the industry summary; true plots one manufacturer, chosen by _mfrFilter or,
        /// when that is -1, by the manufacturer reported in progress.
        /// </summary>
        private bool _plotMfr;
        private ChartStyle _primaryAxisSeriesStyle = ChartStyle.Line;
        private ChartStyle _secondaryAxisSeriesStyle = ChartStyle.Bar;

        public SessionSummaryChart() {
            InitializeComponent();
            InitializeOther();
        }

        /// <summary>
        /// Starts in the industry summary view.
        /// </summary>
        public SessionSummaryChart(string title) : this(title, false) {}

        public SessionSummaryChart(string title, bool plotMfr) : this() {
            Title = title;
            // Goes through the property, so a refresh runs only when plotMfr is true, since the
            // field starts false.
            PlotMfr = plotMfr;
        }

        /// <summary>
        /// Placeholder axis settings; InitializeOther runs next and replaces the category values
        /// with years built from _minYear and _yearCount.
        /// </summary>
        private void InitializeComponent() {
            this.SuspendLayout();
            this.CategoryAxisDiscreteValues = new[] { "2016", "2017", "2018" };
            this.CategoryAxisLabel = "Model Year";
            this.Name = "SessionSummaryChart";
            this.PrimaryAxisLabel = "mpg";
            this.PrimaryAxisMaxValue = 30;
            this.PrimaryAxisMinValue = 0;
            this.PrimaryAxisNumberFormat = "0.0";
            this.SecondaryAxisLabel = "$ (m)";
            this.SecondaryAxisMaxValue = 300;
            this.SecondaryAxisMinValue = 0;
            this.SecondaryAxisNumberFormat = "0";
            this.ShowSecondaryAxis = true;
            this.ResumeLayout(false);

        }

        private void InitializeOther() {
            InitializeAxis();
            InitializeSeries();
        }

        /// <summary>
        /// Repeats the constructor's axis and series setup, so the categories and series match the
        /// current year range.
        /// </summary>
        protected override void InitializeChartInternal() {
            InitializeAxis();
            InitializeSeries();
        }

        #region Grid Layout
        private void InitializeAxis() {
            // With no year count, one category shows the current calendar year. Otherwise
            // categories run from _minYear, e.g. _minYear 2016 and _yearCount 3 give "2016",
            // "2017", "2018".
            int start = (_yearCount == 0) ? System.DateTime.Now.Year : _minYear;
            string[] years = new string[(_yearCount == 0) ? 1 : _yearCount];
            for (int i = 0; i < years.Length; i++) {
                years[i] = (start + i).ToString();
            }
            CategoryAxisDiscreteValues = years;
        }
        #endregion

        #region Data Series
        private void InitializeSeries() {
            // The order below fixes the indices used elsewhere: 0 to 2 are primary-axis series and
            // 3 to 6 are secondary. RefreshSeriesStyles and the UpdateDataSeriesValues calls
            // depend on this order.
            DataSeries.Clear();
            AddDataSeries("Standard", AxisType.Primary, ChartStyle.Default);
            AddDataSeries("CAFE", AxisType.Primary, ChartStyle.Default);
            AddDataSeries("Shortfall", AxisType.Primary, ChartStyle.Default);
            AddDataSeries("Fines", AxisType.Secondary, ChartStyle.Default);
            AddDataSeries("Costs", AxisType.Secondary, ChartStyle.Default);
            AddDataSeries("Fuel Savings", AxisType.Secondary, ChartStyle.Default);
            AddDataSeries("CO2 Savings", AxisType.Secondary, ChartStyle.Default);

            // False applies the styles without reloading data, because nothing has been computed
            // yet.
            RefreshSeriesStyles(false);
        }

        public override void RefreshChartData(Model.ModelingProgressInfo progress) {
            try {
                // Updates without a model year are skipped, since the year sets how many points
                // are computed. Any exception below is written to the console instead of reaching
                // the caller.
                if (!IsInitialized || progress == null || !progress.ModelYear.HasValue) {
                    return;
                }

                RefreshComplianceProgram();
                RefreshChartDataInternal(progress.Scenario, progress.ModelYear, progress.Manufacturer);
            }
            catch (Exception ex) {
                System.Console.WriteLine(ex.ToString());
            }
        }

        private void RefreshComplianceProgram() {
            double primaryMaxValue = this.PrimaryAxis.MaxValue;
            // Need to adjust the axis labeling and data titles from
            // "CAFE" to "CO2" if the compliance program dictates
            if (_settings.RuntimeSettings.ComplianceProgram.IsCO2()) {
                this.DataSeries[0].Name = "CO2 Standard";
                this.DataSeries[1].Name = "CO2 Rating";
                this.PrimaryAxis.Label = "g/mi";
                primaryMaxValue = 300;
            }
            else {
                this.DataSeries[0].Name = "Standard";
                this.DataSeries[1].Name = "CAFE";
                this.PrimaryAxis.Label = "mpg";
                primaryMaxValue = 30;
            }
            // While a run is in progress, the primary maximum is left alone because
            // RefreshChartDataInternal sets it from the data.
            if (!_compliance.IsRunning) {
                this.PrimaryAxis.MaxValue = primaryMaxValue;
            }
        }

        private void RefreshChartDataInternal(
            ModelSettings.Scenario scen,
            int? year,
            MarketData.Design.IManufacturer mfr) {

            int mfrIndex = -1;
            if (_plotMfr) {
                // The manufacturer view needs a manufacturer from progress even when a filter is
                // set, because its Industry supplies the data.
                if (mfr == null) {
                    return;
                }
                else {
                    mfrIndex = _mfrFilter == -1 ? mfr.Index : _mfrFilter;
                    if (mfrIndex >= _mfrCount) {
                        return;
                    }
                }
            }

            // A trailing "*" marks the view that follows whichever manufacturer progress reports,
            // rather than a fixed filter.
            Title = (_plotMfr ? _data.Manufacturers[mfrIndex].ProperName + (_mfrFilter == -1 ? "*" : "")
                                 : "Industry Summary")
                + ChartFilters.RegClassSuffix[_rcFilter];

            ComplianceProgram regProg = this._settings.RuntimeSettings.ComplianceProgram;
            ComplianceMetrics cm = (regProg.IsCO2() ? ComplianceMetrics.CO2 : ComplianceMetrics.CAFE)
                | ComplianceMetrics.Money
                | ComplianceMetrics.CO2_Savings;
            // Number of years from _minYear through the reported year, e.g. _minYear 2016 and year
            // 2018 give 3. A year before _minYear gives an empty array, and Max below then throws,
            // which RefreshChartData logs.
            int i = year.Value - _minYear + 1;

            double[] standards = new double[i];
            double[] ratings = new double[i];
            double[] shortfalls = new double[i];
            double[] fines = new double[i];
            double[] costs = new double[i];
            double[] fuelSavings = new double[i];
            double[] CO2Savings = new double[i];
            for (int j = 0; j < i; j++) {
                // Uses the manufacturer's industry when one is reported, otherwise the scenario's
                // data. When that is null, the year's entries stay 0.
                MarketData.Design.IIndustry idata = (mfr != null) ? mfr.Industry : _compliance.GetData(scen);
                if (idata != null) {
                    // Wraps the single manufacturer in an array so both views pass a list to
                    // CalculateStatistics.
                    var mfrList = _plotMfr
                        ? new[] { idata.Manufacturers[mfrIndex] }
                        : (System.Collections.Generic.IReadOnlyList<MarketData.Design.IManufacturer>)idata.Manufacturers;
                    ComplianceStatistics stats = ChartHelper.CalculateStatistics(
                        mfrList,
                        _rcFilter,
                        _minYear + j,
                        cm
                        );
                    if (regProg.IsCO2()) {
                        standards[j] = stats.CO2Standard;
                        ratings[j] = stats.CO2Rating;
                        shortfalls[j] = stats.CO2Shortfall;
                    }
                    else {
                        standards[j] = stats.Standard;
                        ratings[j] = stats.CAFE;
                        shortfalls[j] = stats.Shortfall;
                    }
                    fines[j] = stats.Fines;
                    costs[j] = stats.Costs;
                    fuelSavings[j] = stats.FuelSavings;
                    CO2Savings[j] = stats.CO2Savings;
                }
            }
            // Only standards and ratings set the primary scale. Rounding up to a multiple of 15
            // (CAFE) or 50 (CO2) keeps the grid steps even, e.g. a CAFE maximum of 37.2 gives
            // ceil(2.48) × 15 = 45.
            double maxValue = Math.Max(standards.Max(), ratings.Max());
            double roundValue = regProg.IsCO2() ? 50 : 15;

            // This is just to set an auto-grid-axis for the user while a run is in progress
            if (_compliance.IsRunning)
                this.PrimaryAxisMaxValue = Math.Ceiling(maxValue / roundValue) * roundValue;
            this.SecondaryAxisMaxValue = Double.NaN;
            UpdateDataSeriesValues(0, standards);
            UpdateDataSeriesValues(1, ratings);
            UpdateDataSeriesValues(2, shortfalls);
            UpdateDataSeriesValues(3, fines);
            UpdateDataSeriesValues(4, costs);
            UpdateDataSeriesValues(5, fuelSavings);
            UpdateDataSeriesValues(6, CO2Savings);
        }

        private void RefreshSeriesStyles(bool refreshChart) {
            if (HasDataSeries) {
                // Series 0 to 2 take the primary style and 3 to 6 the secondary, matching the axes
                // given in InitializeSeries.
                for (int i = 0; i < 3; i++) {
                    this.DataSeries[i].Style = this.PrimaryAxisSeriesStyle;
                }
                for (int i = 3; i < 7; i++) {
                    this.DataSeries[i].Style = this.SecondaryAxisSeriesStyle;
                }
                if (refreshChart) {
                    RefreshChartData();
                }
            }
        }
        #endregion

        #region Options
        protected override void CycleVertical(int direction) {
            // Positions run from -1 (follow the reported manufacturer) through _mfrCount - 1
            // (fixed manufacturers), with _mfrCount standing for the industry overview. The
            // industry view starts from _mfrCount.
            int newSetting = _plotMfr ? _mfrFilter : _mfrCount;
            newSetting += direction;
            // Stepping down from -1 wraps to the overview, and stepping up from the overview wraps
            // to -1. For example, with 5 manufacturers, up from the overview gives 6, which
            // becomes -1 and selects the follow-current view.
            if (newSetting == -2) { // down was clicked: go to overview
                newSetting = _mfrCount;
            }
            else if (newSetting > _mfrCount) { // up was clicked: go to mfrs
                newSetting = -1;
            }

            if (newSetting > _mfrCount) {
                _plotMfr = true;
                _mfrFilter = -1;
            }
            else if ((newSetting == -2) || (newSetting == _mfrCount)) {
                _plotMfr = false;
                _mfrFilter = -1;
            }
            else {
                _plotMfr = true;
                _mfrFilter = newSetting;
            }
        }
        #endregion

        #region Other Chart Overrides

        public override void ResetChart() {
            // Cleared before the base reset so it resets to the industry view.
            _plotMfr = false;
            base.ResetChart();
        }

        #endregion

        #region Public Properties
        [Browsable(true)]
        [DefaultValue(true)]
        [Category("Grid Axis")]
        [Description("Indicates the series style to use for the primary values axis.")]
        public ChartStyle PrimaryAxisSeriesStyle {
            get { return _primaryAxisSeriesStyle; }
            set {
                // Restyles and refreshes only on an actual change.
                if (_primaryAxisSeriesStyle != value) {
                    _primaryAxisSeriesStyle = value;
                    RefreshSeriesStyles(true);
                }
            }
        }

        [Browsable(true)]
        [DefaultValue(true)]
        [Category("Grid Axis")]
        [Description("Indicates the series style to use for the secondary values axis.")]
        public ChartStyle SecondaryAxisSeriesStyle {
            get { return _secondaryAxisSeriesStyle; }
            set {
                if (_secondaryAxisSeriesStyle != value) {
                    _secondaryAxisSeriesStyle = value;
                    RefreshSeriesStyles(true);
                }
            }
        }

        [Browsable(false)]
        public int MfrFilter {
            get { return _mfrFilter; }
            set {
                // Valid values are -1 (follow the reported manufacturer) up to _mfrCount - 1;
                // anything else throws before state changes.
                if ((value >= _mfrCount) || (value < -1)) {
                    throw new ArgumentOutOfRangeException("value");
                }
                if (_mfrFilter != value) {
                    _mfrFilter = value;
                    RefreshChartData();
                }
            }
        }

        [Browsable(false)]
        public bool PlotMfr {
            get { return _plotMfr; }
            set {
                // Refreshes only on a change, so setting the same value again does not trigger a
                // refresh.
                if (_plotMfr != value) {
                    _plotMfr = value;
                    RefreshChartData();
                }
            }
        }
        #endregion //Public Properties

    }
}
