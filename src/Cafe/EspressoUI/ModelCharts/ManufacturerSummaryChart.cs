using Garvirel.Cafe.EspressoUI.Charts;
using Garvirel.Cafe.Generic;
using Garvirel.Cafe.ModelSettings;
using Garvirel.Cafe.Model;
using Garvirel.Cafe.MarketData.Design;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Garvirel.Cafe.EspressoUI.ModelCharts
{
    /// <summary>
    /// Bar chart of seven values for one manufacturer and year. Indexes 0–2 are drawn on the
    /// primary axis (mpg or g/mi) and indexes 3–6 on the secondary "$ (m)" axis.
    /// </summary>
    [Serializable]
    internal class ManufacturerSummaryChart : ModelChart
    {
        #region Constructor
        public ManufacturerSummaryChart()
        {
            InitializeComponent();
            // Added for EUI.
            InitializeOther();
        }
        #endregion Constructor

        #region Overrides
        /// <summary>
        /// This method is overriden to return a custom DataSeriesStatistics object
        /// that can handle a "two scaled" chart.
        /// </summary>
        /// <returns>The dataseries stats.</returns>
        protected override DataSeriesStatistics GetDataSeriesStatistics()
        {
            return new CustomDataSeriesStatistics(this);
        }
        #endregion Overrides

        #region Inits
        /// <summary>
        /// The category order here must match the value indexes filled in RefreshChartDataInternal.
        /// </summary>
        private void InitializeComponent()
        {
			this.SuspendLayout();
			// 
			// ManufacturerSummaryChart
			// 
			this.CategoryAxisDiscreteValues = new string[] {
        "Standard",
        "CAFE",
        "Shortfall",
        "Fines",
        "Costs",
        "Fuel Sav",
        "CO2 Sav"};
			this.GridBorderStyle = System.Windows.Forms.Border3DStyle.RaisedInner;
			this.GridOrientation = Garvirel.Cafe.EspressoUI.Charts.GridOrientation.SwappedAndFlipped;
			this.Name = "ManufacturerSummaryChart";
			this.PrimaryAxisLabel = "mpg";
			this.PrimaryAxisMaxValue = 30;
			this.PrimaryAxisMinValue = 0;
			this.PrimaryAxisNumberFormat = "0.0";
			this.SecondaryAxisLabel = "$ (m)";
			this.SecondaryAxisMaxValue = 300;
			this.SecondaryAxisMinValue = 0;
			this.SecondaryAxisNumberFormat = "0";
			this.ShowSecondaryAxis = true;
			this.Size = new System.Drawing.Size(480, 320);
			this.Title = "Manufacturer Summary";
			this.ResumeLayout(false);

        }

        private void InitializeOther()
        {
            // we will use a custom series info object that can be used to plot 
            // "two scaled things" at once...
            Series = new CustomSeriesInfo(this);

            ChartStyle = ChartStyle.Bar;

            // add a data series to the list of data series to be plotted
            AddDataSeries("Values", AxisType.Primary, ChartStyle.Default);
            DataSeries[0].AlternateValueColors = true;
        }

        public override void RefreshChartData(ModelingProgressInfo progress)
        {
            try
            {
                // RefreshChartDataInternal reads year.Value and mfr.Index, so both must be
                // present.
                if (!IsInitialized || progress == null || !progress.ModelYear.HasValue || progress.Manufacturer == null)
                    return;

                RefreshComplianceProgram();

                RefreshChartDataInternal(progress.Scenario, progress.ModelYear, progress.Manufacturer);
            }
            catch (Exception ex)
            {
                // The exception is swallowed, so a failed refresh leaves the previous bars on
                // screen.
                Console.WriteLine(ex.ToString());
                return;
            }
        }
        #endregion Inits

        #region Main & Sub-Methods
        private void RefreshComplianceProgram()
        {
            var max = PrimaryAxis.MaxValue;

            if (_settings.RuntimeSettings.ComplianceProgram.IsCO2())
            {
                CategoryAxisDiscreteValues = new string[] { "CO2 Stnd", "CO2 Rating", "Shortfall", "Fines", "Costs", "Fuel Sav", "CO2 Sav" };
                PrimaryAxis.Label = "g/mi";
                max = 300;
            }
            else
            {
                CategoryAxisDiscreteValues = new string[] { "Standard", "CAFE", "Shortfall", "Fines", "Costs", "Fuel Sav", "CO2 Sav" };
                PrimaryAxis.Label = "mpg";
                max = 30;
            }

            // if not running...preset max value so that the refresh compliance data doesn't 
            // need to cause the chart to re-draw...
            if (!_compliance.IsRunning)
                PrimaryAxis.MaxValue = max;
        }

        private void RefreshChartDataInternal(Scenario scen, int? year, IManufacturer mfr)
        {
            // set the filters
            _mfrFilter = mfr.Index;
            _yearFilter = year.Value;
            Title = mfr.ProperName + ChartFilters.RegClassSuffix[_rcFilter];
            // The series name carries the model year, which makes it the legend entry.
            DataSeries[0].Name = year.ToString();

            var complianceProgram = _settings.RuntimeSettings.ComplianceProgram;
            // Either CO2 or CAFE values are requested, never both, together with compliance costs
            // and effects totals.
            var metrics = (complianceProgram.IsCO2() ? ComplianceMetrics.CO2Values : ComplianceMetrics.CAFEValues) |
                ComplianceMetrics.ComplianceCosts | ComplianceMetrics.EffectsCosts;
            var stats = ChartHelper.CalculateStatistics(mfr, _rcFilter, _yearFilter, metrics);

            // initialize value arrays
            var values = new double[7];

            // set mpg or co2 values
            if (complianceProgram.IsCO2())
            {
                values[0] = stats.CO2Standard;      // CO2 Std (g/mi)
                values[1] = stats.CO2Rating;        // CO2 Rating (g/mi)
                values[2] = stats.CO2Shortfall;     // CO2 Shortfall (g/mi)
            }
            else
            {
                values[0] = stats.Standard;     // Std (mpg)
                values[1] = stats.CAFE;         // Rating (mpg)
                values[2] = stats.Shortfall;    // Shortfall (mpg)
            }

            // set cost values (yes, "Costs" is the $ cost manufacturer pays to improve, not "All Costs").
            values[3] = stats.Fines;        // fines ($mil)
            values[4] = stats.Costs;        // cost ($mil)
            values[5] = stats.FuelSavings;  // fuel savings ($mil)
            values[6] = stats.CO2Savings;   // co2 savings ($mil)

            // Update Max Axis Values...
            var maxPrim = values.Take(3).Max();
            var divi = complianceProgram.IsCO2() ? 50 : 15;
            PrimaryAxisMaxValue = Math.Ceiling(maxPrim / divi) * divi;

            // the following will induce auto-calculated max value 
            // which turns out to be better for showing the secondary axis values
            SecondaryAxisMaxValue = double.NaN;

            // update the chart data
            UpdateDataSeriesValues(0, values);
        }
        #endregion Main Methods

        #region CustomDataSeriesStatistics Class
        /// <summary>
        /// A tweaked version of the data series statistics object.
        /// This version has calculations for primary and secondary axis
        /// min max values.  Normally, the DataSeriesStatistics are only
        /// for one axis or the other (primary or secondary) but not both.
        /// </summary>
        private class CustomDataSeriesStatistics : DataSeriesStatistics
        {
            #region Constructor
            /// <summary>
            /// Each series is split into two ranges: indexes 0–2 feed the primary min and max, and
            /// 3–6 feed the secondary. A series needs at least seven values or GetMinMax throws.
            /// With no values, the base results are kept.
            /// </summary>
            public CustomDataSeriesStatistics(Chart chart)
                : base(chart)
            {
                var dsList = chart.DataSeries;
                var hasV = false;

                // Starting at the opposite extremes makes the first value seen replace each bound.
                var minP = double.MaxValue;
                var maxP = double.MinValue;
                var minS = double.MaxValue;
                var maxS = double.MinValue;

                for (int i = 0; i < dsList.Count; i++)
                {
                    var ds = dsList[i];
                    if (ds.Values == null)
                        continue;

                    hasV = true;
                    GetMinMax(ds.Values, ref minP, ref maxP, 0, 2);
                    GetMinMax(ds.Values, ref minS, ref maxS, 3, 6);
                }

                if (hasV)
                {
                    HasPrimaryValues = true;
                    HasSecondaryValues = true;
                    MinPrimaryValue = minP;
                    MaxPrimaryValue = maxP;
                    MinSecondaryValue = minS;
                    MaxSecondaryValue = maxS;
                }
            }
            #endregion Constructor

            #region Utility Methods
            private void GetMinMax(double[] arr, ref double min, ref double max, int sIdx, int eIdx)
            {
                // eIdx is inclusive.
                for (int i = sIdx; i <= eIdx; i++)
                {
                    var val = arr[i];
                    min = Math.Min(min, val);
                    max = Math.Max(max, val);
                }
            }
            #endregion Utility Methods
        }
        #endregion CustomDataSeriesStatistics Class

        #region CustomSeriesInfo Class
        private class CustomSeriesInfo : Chart.SeriesInfo
        {
            #region Constructor
            internal CustomSeriesInfo(Chart parent)
                : base(parent)
            {
            }
            #endregion Constructor

            #region Overrides
            protected override PointF TranslatePoint(int index, double x, double y, bool isSecondary)
            {
                // The incoming flag is ignored, and position alone picks the axis. That is why
                // bars 3–6 use the secondary scale even though the one series is added on Primary.
                // The boundary of 3 must match CustomDataSeriesStatistics.
                isSecondary = index >= 3;
                return base.TranslatePoint(index, x, y, isSecondary);
            }
            #endregion Overrides
        }
        #endregion CustomSeriesInfo Class
    }
}
