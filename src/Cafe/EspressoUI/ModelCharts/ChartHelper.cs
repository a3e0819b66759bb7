/*
 * Aggregates per-manufacturer compliance data for one model year into a single
 * ComplianceStatistics record that the charts plot. Two overloads only normalize their input: an
 * industry becomes its manufacturer list and a single manufacturer becomes a one-item list. Both
 * hand off to the list overload, which does all the work. It walks each manufacturer's revision
 * for the year and keeps running sums per reg class. After the loop it turns the sums for the
 * filtered class into averages and shortfalls. The ComplianceMetrics flags choose which groups of
 * numbers are gathered, and any exception yields ComplianceStatistics.Empty instead of
 * propagating.
 */
using Garvirel.Cafe.EffectsData;
using Garvirel.Cafe.EffectsData.Lite;
using Garvirel.Cafe.MarketData;
using Garvirel.Cafe.MarketData.Design;
using Garvirel.Cafe.ModelSettings;
using Garvirel.Cafe.Generic;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Garvirel.Cafe.EspressoUI.ModelCharts
{
    [Serializable]
    internal static class ChartHelper
    {
        public static ComplianceStatistics CalculateStatistics(IIndustry data, int rcFilter, int yearFilter, ComplianceMetrics metrics)
        {
            if (data != null)
                return CalculateStatistics(data.Manufacturers, rcFilter, yearFilter, metrics);
            return ComplianceStatistics.Empty;
        }

        public static ComplianceStatistics CalculateStatistics(IManufacturer mfr, int rcFilter, int yearFilter, ComplianceMetrics metrics)
        {
            if (mfr != null)
                return CalculateStatistics(new List<IManufacturer>() { mfr }, rcFilter, yearFilter, metrics);
            return ComplianceStatistics.Empty;
        }

        public static ComplianceStatistics CalculateStatistics(IReadOnlyList<IManufacturer> mfrs, int rcFilter, int yearFilter, ComplianceMetrics metrics)
        {
            if (mfrs == null)
                return ComplianceStatistics.Empty;

            try
            {
                var cs = new ComplianceStatistics();
                // rcFilter is an index into ChartFilters.RegClasses, so an out-of-range value
                // throws here and the catch below returns Empty.
                var rc = ChartFilters.RegClasses[rcFilter];

                #region vars

                /* CAFE Metrics Requirements
                 * Standard = capsSd.CalcSum() / capsSd.CalcSum(m => caps[m] / std[m])
                 * CAFE     = capsSd.CalcSum() / capsSd.CalcSum(m => caps[m] / ratings[m])
                 * CAFE 2Cy = capsSd.CalcSum() / capsSd.CalcSum(m => caps[m] / cafe2cy[m])
                 */
                var capsSd = RCDouble.Zero;
                var costs = RCDouble.Zero;
                var ratings = RCDouble.Zero;
                var cafe2c = RCDouble.Zero;

                /* CO2 Metrics Requirements
                 * CO2 Std = co2Int.CalcSum(m => vehs[m].SalesVolume * co2Std[m]) / co2Int.CalcSum();
                 * CO2Rating = co2Int.CalcSum(m => vehs[m].SalesVolume * co2Ratings[m]) / co2Int.CalcSum();
                 */
                var co2Int = RCAltDouble.Zero;
                var co2Std = RCAltDouble.Zero;
                var co2Rat = RCAltDouble.Zero;

                #endregion vars

                // foreach manufacturer, accumulate all the raw metric values that we need
                foreach (var mfr in mfrs)
                {
                    // A manufacturer with no revision for the year contributes nothing, not even
                    // sales.
                    var rev = mfr.GetRevision(yearFilter);
                    if (rev == null)
                        continue;

                    var cert = rev.ComplianceStats;
                    var cost = rev.ComplianceCosts.GetValue(rc);

                    // Sales are summed whatever the metrics flags say.
                    cs.Sales += cert.GetSales(rc);
                    
                    #region CAFE & MPG Metrics
                    // Each term added here is sales divided by a per-class value, so the ratio
                    // taken after the loop is a sales-weighted harmonic mean. Sums are kept for
                    // every class in RegClasses.List, but only the entry for the rcFilter class is
                    // read later.
                    if (metrics.HasCAFEValues())
                    {
                        foreach (var regClass in RegClasses.List)
                        {
                            var sales = cert.VehicleStats[regClass].Sales;
                            // Zero-sales classes are skipped so they add no terms to any sum.
                            if (sales == 0) continue;
                            capsSd[regClass] += sales;
                            costs[regClass] += sales / cert.Standard[regClass];
                            ratings[regClass] += sales / cert.CAFERating[regClass];
                            cafe2c[regClass] += sales / cert.CAFE2Cycle[regClass];
                        }
                    }
                    #endregion CAFE & MPG Metrics

                    #region CO2 Metrics
                    if (metrics.HasCO2Values())
                    {
                        foreach (var regClass in RegClasses.AltList)
                        {
                            var sales = cert.VehicleStats[regClass].Sales;
                            if (sales == 0) continue;
                            // CO2 values use an arithmetic mean instead: sales times value is
                            // summed here and divided by total sales after the loop.
                            co2Int[regClass] += sales;
                            co2Std[regClass] += sales * cert.CO2Standard[regClass];
                            co2Rat[regClass] += sales * cert.CO2Rating[regClass];
                        }
                    }
                    #endregion CO2 Metrics

                    #region Compliance Costs
                    if (metrics.HasComplianceCosts())
                    {
                        // Fines and technology costs are divided by 1e6, so they accumulate in
                        // millions.
                        cs.Fines += cert.Fines[rc] / 1e6;
                        cs.Costs += cost.TechCost / 1e6;
                    }
                    #endregion Compliance Costs

                    #region Effects Metrics
                    var objFx = new object();
                    mfr.Tag.TryGetValue($"EffectsData_{yearFilter}", out objFx);
                    // If the lookup leaves null, the effects block is skipped. An entry of another
                    // type makes this cast throw, and the catch then returns Empty.
                    var fx = (ModelingEffectsLite)objFx;

                    if (metrics.HasEffectsCosts() && fx != null)
                    {
                        var init = fx.InitialState;
                        var fnal = fx.FinalState;

                        // Savings are the drop from the initial to the final state for the
                        // filtered class, divided by 1000. FuelCosts and EmissionsDamage use only
                        // the final state.
                        cs.FuelSavings += (init.RetailFuelCosts.CalcSum(rc).Total - fnal.RetailFuelCosts.CalcSum(rc).Total) / 1000;
                        cs.CO2Savings += (init.EmissionCosts.CO2.CalcSum(rc).Total - fnal.EmissionCosts.CO2.CalcSum(rc).Total) / 1000;
                        cs.FuelCosts += fnal.RetailFuelCosts.CalcSum(rc).Total / 1000;
                        cs.EmissionsDamage += fnal.GetTotalEmissionDamage(rc) / 1000;
                    }
                    #endregion Effects Metrics
                }

                /* calculate mpg / cafe & cafe shortfall stats */
                var capsSdRc = capsSd[rc];
                // The nonzero sales total guards the divisions. When it is zero, the mpg fields
                // keep the values new ComplianceStatistics gives them.
                if (metrics.HasCAFEValues() && capsSdRc != 0)
                {
                    // Example: 100 sales rated 30 mpg and 100 rated 20 give 200 / (100/30 +
                    // 100/20) = 200 / 8.333 = 24.0, below the plain average of 25. Shortfall is
                    // clamped at zero, so beating the standard never shows as negative.
                    cs.Standard = Math.Round(capsSdRc / costs[rc], 4);
                    cs.CAFE = Math.Round(capsSdRc / ratings[rc], 4);
                    cs.CAFE2Cycle = Math.Round(capsSdRc / cafe2c[rc], 4);
                    cs.Shortfall = Math.Max(0, cs.Standard - cs.CAFE);
                }

                /* calculate CO2 g/mi & CO2 shortfall stats */
                var co2IntRc = co2Int[rc];
                if (metrics.HasCO2Values() && co2IntRc != 0)
                {
                    // Example: 100 sales at 200 g/mi and 100 at 300 give (20000 + 30000) / 200 =
                    // 250. For CO2 the shortfall is rating minus standard, again clamped at zero.
                    cs.CO2Standard = Math.Round(co2Std[rc] / co2IntRc, 4);
                    cs.CO2Rating = Math.Round(co2Rat[rc] / co2IntRc, 4);
                    cs.CO2Shortfall = Math.Max(0, cs.CO2Rating - cs.CO2Standard);
                }

                return cs;
            }
            catch
            {
                // Any exception in the calculation collapses to the Empty result, so the chart
                // shows no values instead of failing.
                return ComplianceStatistics.Empty;
            }
        }
    }
}
