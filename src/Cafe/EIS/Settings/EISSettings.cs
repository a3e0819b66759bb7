using System;
using Garvirel.Cafe.EIS.Data;

namespace Garvirel.Cafe.EIS.Settings
{
    /// <summary>
    /// The runtime settings of the EIS model: its two input workbooks and what was read from them.
    /// </summary>
    [Serializable]
    public class EISSettings
    {
        public string EISParametersFile, EISTailpipeEmissionsFile;
        public DateTime EISParametersTimestamp, EISTailpipeEmissionsTimestamp;

        public EISParameters EISParameters { get; set; }

        public EISTailpipeEmissions EISTailpipeEmissions { get; set; }
    }

    /// <summary>
    /// The EIS parameters input: the historical fleet, the sales forecast, the fleet's fuel economy
    /// without a CAFE program, and the over-compliance growth.
    /// </summary>
    [Serializable]
    public class EISParameters
    {
        /// <summary>Vehicles in service by model year (1975-2007) and age (0-35).</summary>
        [Serializable]
        internal class FleetValues
        {
            internal double[][] CarFleet = NewJagged(33, 36), TrkFleet = NewJagged(33, 36);
        }

        /// <summary>Sales forecast by year, 2005-2060.</summary>
        [Serializable]
        internal class SalesValues
        {
            internal double[] CarSales = new double[56], TrkSales = new double[56];
        }

        /// <summary>Fuel economy and fuel shares by model year, 1975-2060, with no CAFE program.</summary>
        [Serializable]
        internal class NoCAFEValues
        {
            internal FuelValue[] CarFuelEconomy = new FuelValue[EISAnalysisData.NumYears],
                CarFuelShare = new FuelValue[EISAnalysisData.NumYears],
                TrkFuelEconomy = new FuelValue[EISAnalysisData.NumYears],
                TrkFuelShare = new FuelValue[EISAnalysisData.NumYears];
        }

        /// <summary>Yearly fuel-economy growth by model year, 1975-2060, in the baseline and in a scenario.</summary>
        [Serializable]
        internal class OvercomplianceValues
        {
            internal FuelValue[] CarBaseGrowth = new FuelValue[EISAnalysisData.NumYears],
                TrkBaseGrowth = new FuelValue[EISAnalysisData.NumYears],
                CarScenGrowth = new FuelValue[EISAnalysisData.NumYears],
                TrkScenGrowth = new FuelValue[EISAnalysisData.NumYears];
        }

        internal FleetValues _fleet = new FleetValues();
        internal SalesValues _sales = new SalesValues();
        internal NoCAFEValues _noCAFE = new NoCAFEValues();
        internal OvercomplianceValues _overcompliance = new OvercomplianceValues();

        internal static double[][] NewJagged(int count, int length)
        {
            double[][] values = new double[count][];
            for (int i = 0; i < count; i++) { values[i] = new double[length]; }
            return values;
        }
    }

    /// <summary>
    /// The EIS tailpipe emission rates: 13 pollutants, by fuel, car (LDV) or truck (LDT), model year
    /// (1975-2011) and age (0-35).
    /// </summary>
    [Serializable]
    public class EISTailpipeEmissions
    {
        /// <summary>The rates of one fuel.</summary>
        [Serializable]
        public class FuelRates
        {
            public double[][] LDV = EISParameters.NewJagged(37, 36), LDT = EISParameters.NewJagged(37, 36);
        }

        /// <summary>The rates of one pollutant.</summary>
        [Serializable]
        public class Emissions
        {
            public FuelRates Gasoline = new FuelRates(), Diesel = new FuelRates(), Ethanol85 = new FuelRates();
        }

        internal Emissions _co = new Emissions(), _voc = new Emissions(), _nox = new Emissions(), _pm = new Emissions(),
            _acetaldehyde = new Emissions(), _acrolein = new Emissions(), _benzene = new Emissions(), _butadiene = new Emissions(),
            _formaldehyde = new Emissions(), _ch4 = new Emissions(), _dpm = new Emissions(), _mtbe = new Emissions(), _n2o = new Emissions();
    }
}
