/*
 * Plots vehicle footprint against a per-vehicle fuel economy or CO2 rating, with one series for
 * the initial fleet and one for the results at the current scenario and model year.
 * RefreshChartData switches names and labels to the active compliance program.
 * RefreshChartDataInternal then gathers the vehicles of one manufacturer or the whole industry
 * that pass the regulatory class filter, thins them when there are too many, refits both axes to
 * the data and invalidates the chart. CycleVertical steps the selection between following the
 * progress manufacturer, a fixed manufacturer and all manufacturers.
 */
using System;
using System.Collections.Generic;
using Garvirel.Cafe.Data;
using Garvirel.Cafe.EspressoUI.Charts;
using Garvirel.Cafe.Model;
using Garvirel.Cafe.Utils;
namespace Garvirel.Cafe.EspressoUI.CustomCharts
{
    [Serializable()]
    class VehicleScatterPlot : ModelChart
    {
        #region Fields

        /// <summary>
        /// _plotMfr chooses between one manufacturer and the whole industry.
        /// </summary>
        private bool _plotMfr = true;
        /// <summary>
        /// When on, thinning starts once more than _interlaceThreshold vehicles pass the filter.
        /// </summary>
        private bool _interlaced = true;

        private int _interlaceThreshold = 800; 

        #endregion

        #region Constructors

        public VehicleScatterPlot()
        {
            InitializeComponent ();
            InitializeOther ();
        }

        private void InitializeComponent ()
        {
            SuspendLayout ();

            // 
            // Chart specific settings
            // 
            CategoryAxisLabel = "Footprint (sq.ft.)";
            CategoryAxisNumberFormat = "0.0";
            CategoryAxisMaxValue = 60;
            CategoryAxisMinValue = 30;
            
            Name = "VehicleScatterPlot";

            PrimaryAxisLabel = "mpg";
            PrimaryAxisNumberFormat = "0.0";
            PrimaryAxisMaxValue = 30;
            PrimaryAxisMinValue = 0;

            Title = "All Vehicles";
            ResumeLayout (false);
        }

        private void InitializeOther ()
        {
            ChartStyle = ChartStyle.Default;
            InitializeSeries ();
        }

        #endregion

        #region Updating Methods

        protected override void InitializeChartInternal ()
        {
            InitializeSeries ();
        }

        // Clears the series info and repopulates it
        private void InitializeSeries ()
        {
            DataSeries.Clear ();

            // Both series use the primary axis; their names and the axis label are switched later
            // by RefreshComplianceProgram.
            AddDataSeries ("FE Initial", AxisType.Primary, ChartStyle.ScatterPlotAlt);
            AddDataSeries ("FE Final", AxisType.Primary, ChartStyle.ScatterPlotAlt);
        }

        public override void RefreshChartData (IModelingProgress progress)
        {
            try
            {
                // Nothing is drawn before initialisation or without a model year. Any exception
                // during the refresh is written to the console and swallowed, so the chart keeps
                // whatever data it had.
                if (!IsInitialized || progress == null || progress.ModelYear == null) { return; }                

                RefreshComplianceProgram ();

                RefreshChartDataInternal (progress.Scenario, progress.ModelYear, progress.Manufacturer);
            }
            catch (Exception e) { System.Console.WriteLine (e.ToString ()); }
        }

        private void RefreshComplianceProgram ()
        {
            double newMax = PrimaryAxis.MaxValue;
            if (_settings.OperatingModes.ComplianceProgram.IsCO2())
            {
                DataSeries[0].Name = "CO2 Initial";
                DataSeries[1].Name = "CO2 Final";
                PrimaryAxis.Label = "g/mi";
                newMax = 300;
            }
            else
            {
                DataSeries[0].Name = "FE Initial";
                DataSeries[1].Name = "FE Final";
                PrimaryAxis.Label = "mpg";
                newMax = 30;
            }
            // The primary axis maximum is reset to the program default only while compliance is
            // not running; otherwise only RefreshChartDataInternal changes it.
            if (!_compliance.Running) { PrimaryAxis.MaxValue = newMax; }
        }

        private void RefreshChartDataInternal (Settings.Scenario scen, ModelYear year, Manufacturer mfr)
        {
            int mfrIndex = -1;
            if (_plotMfr)
            {
                if (mfr == null) { return; }
                // A _mfrFilter of -1 follows the manufacturer reported by progress, and any other
                // value pins that index; an index at or past _mfrCount aborts the refresh.
                mfrIndex = (_mfrFilter == -1) ? mfr.Index : _mfrFilter;
                if (mfrIndex >= _mfrCount) { return; }
            }

            // The title gets an asterisk when it follows the progress manufacturer, plus a suffix
            // for the active regulatory class filter.
            Title = (_plotMfr ? _data.Manufacturers[mfrIndex].Description.ProperName + (_mfrFilter == -1 ? "*" : "") : "All") + " Vehicles" + ChartFilters.RegClassSuffix[_rcFilter];

            ComplianceProgram cp = _settings.OperatingModes.ComplianceProgram;
            List<Manufacturer> initialMfrData, finalMfrData;
            Industry initialData = _compliance.Data;
            Industry finalData = _compliance.GetData (scen, year);
            if (finalData == null) { return; }

            if (_plotMfr)
            {
                initialMfrData = new List<Manufacturer> { initialData.Manufacturers[mfrIndex] };
                finalMfrData = new List<Manufacturer> { finalData.Manufacturers[mfrIndex] };
            }
            else
            {
                initialMfrData = initialData.Manufacturers;
                finalMfrData = finalData.Manufacturers;
            }

            // Determine number of vehicles
            int count = 0;
            // This first pass counts the filtered vehicles in the final data so the thinning step
            // and the array sizes are known before any values are filled.
            foreach (Manufacturer mfr1 in finalMfrData)
            {
                foreach (Vehicle v1 in mfr1.Vehicles)
                {
                    if (ChartFilters.RegClasses[_rcFilter].Contains(v1.RegClass)) { count++; }
                }
            }
            int vehiclesToPlot = count;
            double increments = 1;
            // With thinning on, increments is the kept fraction truncated to two decimals. For
            // example, 2000 vehicles with a threshold of 800 give 0.40 and 800 points.
            if (_interlaced && vehiclesToPlot > _interlaceThreshold)
            {
                increments = (int)((double)_interlaceThreshold * 100 / vehiclesToPlot) / 100.0;
                vehiclesToPlot = (int)Math.Ceiling (vehiclesToPlot * increments);
            }

            // Initialize variables for standards
            double[] xvalues = DataSeries[0].XValues;
            double[] initialvalues = DataSeries[0].Values;
            double[] finalvalues = DataSeries[1].Values;
            bool recalcAxis = false;

            // New arrays are allocated only when the point count changes; otherwise the series'
            // current arrays are used and recalcAxis stays false.
            if (xvalues == null || xvalues.Length != vehiclesToPlot)
            {
                xvalues = new double[vehiclesToPlot];
                initialvalues = new double[vehiclesToPlot];
                finalvalues = new double[vehiclesToPlot];
                recalcAxis = true;
            }

            // Refresh data
            if (vehiclesToPlot == 0)
            {
                // With no vehicles to plot, the axes fall back to their constructor defaults.
                PrimaryAxisMinValue = 0;
                PrimaryAxisMaxValue = 30;
                CategoryAxisMinValue = 30;
                CategoryAxisMaxValue = 60;
            }
            else
            {
                // vcount advances by increments for every filtered vehicle, and a vehicle is
                // plotted only when the integer part of vcount changes. With 0.40, the counts 0.4,
                // 0.8, 1.2, 1.6 and 2.0 plot the first, third and fifth vehicles. vcounter keeps
                // writes within the array length.
                int vcounter = 0;
                double vcount = increments;
                double vprev = -1;
                for (int m = 0; m < finalMfrData.Count; m++)
                {
                    // Initial and final lists are indexed with the same m and v, so both datasets
                    // must list their manufacturers and vehicles in the same order and number.
                    List<Vehicle> initialVehicleData = initialMfrData[m].Vehicles;
                    List<Vehicle> finalVehicleData = finalMfrData[m].Vehicles;
                    for (int v = 0; v < finalVehicleData.Count; v++)
                    {
                        RegulatoryClass rc = finalVehicleData[v].RegClass;                        
                        if (ChartFilters.RegClasses[_rcFilter].Contains(rc))
                        {
                            if ((int)vcount != (int)vprev && vcounter < vehiclesToPlot)
                            {
                                // Updating values for current vehicle based on make/model of 
                                // initial vehicle so direct comparisons may be made to last
                                // iteration
                                Vehicle.CDescription iVehicleData = initialVehicleData[v].Description;
                                Vehicle.CDescription fVehicleData = finalVehicleData[v].Description;
                                xvalues[vcounter] = fVehicleData.Footprint;
                                if (cp.IsCO2())
                                {
                                    initialvalues[vcounter] = StandardsCO2.GetAverageVehicleCO2Rating (initialVehicleData[v], scen, year, _settings);
                                    finalvalues[vcounter] = StandardsCO2.GetAverageVehicleCO2Rating (finalVehicleData[v], scen, year, _settings);
                                }
                                else
                                {
                                    initialvalues[vcounter] = Standards.GetAverageFuelEconomy (iVehicleData.FuelEconomy, iVehicleData.FuelShare, rc, scen, year);
                                    finalvalues[vcounter] = Standards.GetAverageFuelEconomy (fVehicleData.FuelEconomy, fVehicleData.FuelShare, rc, scen, year);
                                }
                                vcounter++;
                            }
                            vprev = vcount;
                            vcount += increments;
                        }
                    }
                }

                // Recalculating min and max y-axis values for charted data
                double valuesmax = Math.Max (initialvalues.Max (), finalvalues.Max ());
                double interval = cp.IsCO2 () ? 50 : 15;
                PrimaryAxisMinValue = 0;
                PrimaryAxisMaxValue = Math.Ceiling (valuesmax / interval) * interval;

                double xmin = xvalues.Min ();
                double xmax = xvalues.Max ();
                // The x axis snaps outward to multiples of 5; for example, footprints from 41.3 to
                // 58.9 give an axis from 40 to 60.
                CategoryAxisMinValue = Math.Floor (xmin / 5) * 5;
                CategoryAxisMaxValue = Math.Ceiling (xmax / 5) * 5;
            }

            // The series receive arrays only after a reallocation; otherwise they keep the ones
            // read at the top of this method.
            if (recalcAxis)
            {
                DataSeries[0].Values = null;    // Clear values first to avoid f.p. error
                DataSeries[0].XValues = xvalues;    // determined by the ratio between x and y.
                DataSeries[0].Values = initialvalues;
                DataSeries[1].Values = finalvalues;
            }

            Series.SetDirty (false);
            Invalidate ();
        }

        /// <summary>
        /// Treats the selection as a ring: -1 follows the progress manufacturer, 0 to _mfrCount-1
        /// pins a manufacturer, and _mfrCount shows all. Stepping past either end wraps around. For
        /// example, with 10 manufacturers, +1 from all (10) gives -1, and -1 from -1 gives -2,
        /// which wraps to 10.
        /// </summary>
        protected override void CycleVertical(int direction)
        {
            int i = _plotMfr ? _mfrFilter : _mfrCount;
            i += direction;
            if (i == -2) { i = _mfrCount; }
            else if (i > _mfrCount) { i = -1; }

            if (i > _mfrCount)
            {
                _plotMfr = true;
                _mfrFilter = -1;
            }
            else if (i == -2 || i == _mfrCount)
            {
                _plotMfr = false;
                _mfrFilter = -1;
            }
            else
            {
                _plotMfr = true;
                _mfrFilter = i;
            }
        }

        public override void ResetChart()
        {
            // Returns to per-manufacturer mode before the base reset runs.
            _plotMfr = true;
            base.ResetChart();
        }

        #endregion

        #region Properties

        [System.ComponentModel.Browsable(false)]
        public bool Interlaced
        {
            // A change takes effect on the next refresh, which recounts the points and reallocates
            // the arrays if the count differs.
            get { return _interlaced; }
            set { _interlaced = value; }
        }

        #endregion
    }
}
