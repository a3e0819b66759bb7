using System;
using System.Reflection;
using Garvirel.Cafe.Data;
using Garvirel.Cafe.EIS.Data;
using Garvirel.Cafe.EIS.IO.Reporting;
using Garvirel.Cafe.EIS.Settings;
using Garvirel.Cafe.IO.Reporting;
using Garvirel.Cafe.Model;
using Garvirel.Cafe.Registry;
using Garvirel.Cafe.Settings;

namespace Garvirel.Cafe.EIS.Model
{
    /// <summary>
    /// The EIS model: the standard compliance model, followed for each scenario by the EIS analysis
    /// of the car and truck fleets from 1975 to 2060: vehicles in service, travel, fuel use and
    /// emissions by model and calendar year, without a CAFE program and under the scenario.
    /// </summary>
    [Serializable]
    public class EISModel : ComplianceModel
    {
        private EISData _eisData;

        public override string ToString()
        {
            return "EIS Model";
        }

        protected override XlReportGenerator CreateReportGenerator()
        {
            return new XlEISReportGenerator(this);
        }

        /// <summary>
        /// Analyzes the scenario's cars and trucks; with the baseline, the case without a CAFE
        /// program first.
        /// </summary>
        protected override void OnScenarioModeled(Scenario scen)
        {
            EISSettings es = (EISSettings)Settings.GetRuntimeSettings(typeof(EISSettings));
            if (scen.IsBaseline)
            {
                int n = Settings.Scenarios.Count;
                _eisData = new EISData { Cars = new EISAnalysisData[n], Trks = new EISAnalysisData[n] };
                _eisData.CarsNoCAFE = Analyze(es, true, null);
                _eisData.TrksNoCAFE = Analyze(es, false, null);
            }
            _eisData.Cars[scen.Index] = Analyze(es, true, scen);
            _eisData.Trks[scen.Index] = Analyze(es, false, scen);
        }

        /// <summary>
        /// Analyzes cars or trucks. Each model year's fuel economy and fuel shares are those without a
        /// CAFE program, or, under a scenario, those its results give for the years modeled, grown
        /// after the last one by the over-compliance growth (the baseline's for the baseline). Model
        /// years to 2007 take the vehicles in service from the fleet data, later ones their sales
        /// forecast times survival.
        /// </summary>
        private EISAnalysisData Analyze(EISSettings es, bool isCar, Scenario scen)
        {
            EISParameters ep = es.EISParameters;
            Parameters p = Settings.Parameters;
            EISAnalysisData data = new EISAnalysisData();
            FuelValue[] fe = (FuelValue[])(isCar ? ep._noCAFE.CarFuelEconomy : ep._noCAFE.TrkFuelEconomy).Clone();
            FuelValue[] fs = (FuelValue[])(isCar ? ep._noCAFE.CarFuelShare : ep._noCAFE.TrkFuelShare).Clone();
            if (scen != null)
            {
                int last = -1;
                foreach (ModelYear year in ModelYears)
                {
                    int m = year.Year - 1975;
                    if (m < EISAnalysisData.NumYears && GetFleetFuelEconomy(GetData(scen, year), year.Index, isCar, out fe[m], out fs[m]))
                        last = m;
                }
                FuelValue[] growth = scen.IsBaseline ? (isCar ? ep._overcompliance.CarBaseGrowth : ep._overcompliance.TrkBaseGrowth)
                    : (isCar ? ep._overcompliance.CarScenGrowth : ep._overcompliance.TrkScenGrowth);
                for (int m = last + 1; last >= 0 && m < EISAnalysisData.NumYears; m++)
                {
                    fe[m] = fe[m - 1] * (FuelValue.One + growth[m]);
                    fs[m] = fs[m - 1];
                }
            }

            Estimates est = Settings.OperatingModes.FuelPriceEstimates;
            double[] survival = isCar ? p.VehicleAgeData.SurvivalCars : p.VehicleAgeData.SurvivalTrks;
            double[] miles = isCar ? p.VehicleAgeData.GetCarMilesDriven(est) : p.VehicleAgeData.GetTrkMilesDriven(est);
            FuelValue onRoad = FuelValue.One - p.EconomicData.TestVsOnRoadGap;
            // Electricity and hydrogen are in gallon equivalents, which turn into BTU at gasoline's
            // energy density, as in the effects.
            FuelValue density = p.FuelProperties.EnergyDensity;
            density.Electricity = density.Hydrogen = density.Gasoline;
            EmissionType[] types = (EmissionType[])Enum.GetValues(typeof(EmissionType));
            for (int m = 0; m < EISAnalysisData.NumYears; m++)
            {
                FuelValue gpm = new FuelValue();
                foreach (FuelType f in Enum.GetValues(typeof(FuelType)))
                {
                    if (fs[m][f] > 0 && fe[m][f] > 0)
                    {
                        gpm[f] = fs[m][f] / (fe[m][f] * onRoad[f]);
                        data.CAFE[m] += fs[m][f] / fe[m][f];
                    }
                }
                data.CAFE[m] = data.CAFE[m] > 0 ? 1 / data.CAFE[m] : 0;
                double sales = m + 1975 < 2008 ? 0 : (isCar ? ep._sales.CarSales : ep._sales.TrkSales)[m + 1975 - 2005];
                for (int age = 0; age < 36; age++)
                {
                    int c = m + age;
                    double fleet = data.Fleet[m, c] = m + 1975 < 2008 ? (isCar ? ep._fleet.CarFleet : ep._fleet.TrkFleet)[m][age] : sales * survival[age];
                    double vmt = data.Vmt[m, c] = fleet * miles[age];
                    data.Gallons[m, c] = vmt * gpm.Total;
                    foreach (EmissionType type in types)
                    {
                        EISEmissionsData em = data.GetEmissions(type);
                        em.Tailpipe[m, c] = GetTailpipe(es.EISTailpipeEmissions, type, isCar, m, age, fs[m]) * vmt / 1e6;
                        FieldInfo upstream = typeof(Parameters.UpstreamEmissionsValues).GetField(type.ToString());
                        FuelValue rate = upstream == null ? new FuelValue() : (FuelValue)upstream.GetValue(p.UpstreamEmissions);
                        // Gallons times energy density (BTU) gives million BTU over 1e6; the rates are per million BTU.
                        em.Upstream[m, c] = (gpm * density * rate).Total * vmt / 1e6 / 1e6;
                        em.Total[m, c] = em.Upstream[m, c] + em.Tailpipe[m, c];
                    }
                }
            }
            return data;
        }

        /// <summary>
        /// Returns the fuel-share weighted tailpipe rate (grams per mile) of gasoline, diesel and
        /// E85 for a model year (those after 2011 take 2011's rates) and age.
        /// </summary>
        private static double GetTailpipe(EISTailpipeEmissions et, EmissionType type, bool isCar, int m, int age, FuelValue fs)
        {
            EISTailpipeEmissions.Emissions em = (EISTailpipeEmissions.Emissions)typeof(EISTailpipeEmissions)
                .GetField("_" + type.ToString().ToLowerInvariant(), BindingFlags.NonPublic | BindingFlags.Instance).GetValue(et);
            int y = Math.Min(m, 36);
            EISTailpipeEmissions.FuelRates[] rates = { em.Gasoline, em.Diesel, em.Ethanol85 };
            double[] shares = { fs.Gasoline, fs.Diesel, fs.Ethanol85 };
            double rate = 0;
            for (int f = 0; f < 3; f++) { rate += shares[f] * (isCar ? rates[f].LDV : rates[f].LDT)[y][age]; }
            return rate;
        }

        /// <summary>
        /// Returns the fuel economy (harmonic mean by sales and fuel share) and fuel shares of the
        /// cars (passenger cars) or trucks of a scenario's results for a model year; false if none
        /// was sold.
        /// </summary>
        private static bool GetFleetFuelEconomy(Industry ind, int yearIndex, bool isCar, out FuelValue fe, out FuelValue fs)
        {
            FuelValue sales = new FuelValue(), gpm = new FuelValue();
            double total = 0;
            foreach (Manufacturer mfr in ind.Manufacturers)
            {
                foreach (Vehicle v in mfr.Vehicles)
                {
                    if (!v.IsValid(yearIndex) || v.IsRCAuto != isCar)
                        continue;
                    double s = v.Description.Sales[yearIndex];
                    total += s;
                    foreach (FuelType f in Enum.GetValues(typeof(FuelType)))
                    {
                        double share = v.Description.FuelShare[f];
                        if (share > 0 && v.Description.FuelEconomy[f] > 0)
                        {
                            sales[f] += s * share;
                            gpm[f] += s * share / v.Description.FuelEconomy[f];
                        }
                    }
                }
            }
            fe = fs = new FuelValue();
            foreach (FuelType f in Enum.GetValues(typeof(FuelType)))
            {
                if (sales[f] > 0) { fe[f] = sales[f] / gpm[f]; fs[f] = sales[f] / total; }
            }
            return total > 0;
        }

        /// <summary>Gets the EIS analysis of the last run.</summary>
        public EISData EISData
        {
            get { return _eisData; }
        }
    }
}
