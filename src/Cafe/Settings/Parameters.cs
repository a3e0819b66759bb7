using System;
using Garvirel.Cafe.Data;

namespace Garvirel.Cafe.Settings
{
    /// <summary>
    /// The economic, safety, fuel and fleet values of the parameters input. Arrays by calendar year
    /// are indexed from 1975 to 2100 (year minus 1975); arrays by vehicle age from 0.
    /// </summary>
    [Serializable]
    public sealed class Parameters
    {
        #region Nested types

        /// <summary>Survival and miles driven by vehicle age.</summary>
        [Serializable]
        public sealed class VehicleAgeDataValues
        {
            public double[] SurvivalCars, SurvivalTrks;
            internal double[][] _carMiles = new double[4][], _trkMiles = new double[4][];

            public double[] GetCarMilesDriven(Estimates estimates) { return _carMiles[(int)estimates]; }

            public double[] GetTrkMilesDriven(Estimates estimates) { return _trkMiles[(int)estimates]; }
        }

        /// <summary>Fuel prices and taxes by calendar year, in dollars per gallon (or gallon equivalent).</summary>
        [Serializable]
        public sealed class ForecastDataValues
        {
            internal double[][,] _preTax = new double[4][,];
            internal double[,] _tax;

            private static double[] GetFuel(double[,] values, FuelType fuelType)
            {
                int f = (int)Math.Log((int)fuelType, 2);
                double[] r = new double[values.GetLength(0)];
                for (int i = 0; i < r.Length; i++) { r[i] = values[i, f]; }
                return r;
            }

            public double[] GetFuelTax(FuelType fuelType) { return GetFuel(_tax, fuelType); }

            public double[] GetPreTaxFuelPrice(Estimates estimates, FuelType fuelType) { return GetFuel(_preTax[(int)estimates], fuelType); }

            /// <summary>Returns the pre-tax price plus the tax.</summary>
            public double[] GetRetailFuelPrice(Estimates estimates, FuelType fuelType)
            {
                double[] r = GetPreTaxFuelPrice(estimates, fuelType), tax = GetFuelTax(fuelType);
                for (int i = 0; i < r.Length; i++) { r[i] += tax[i]; }
                return r;
            }
        }

        /// <summary>Economic values.</summary>
        [Serializable]
        public sealed class EconomicDataValues
        {
            public FuelValue TestVsOnRoadGap, RefuelTime;
            public double DiscountRate, PrivateDiscountRate, ReboundEffect, VehicleTravelTimeValue, RefuelTankVolume, MonopsonyCosts,
                PriceShockCosts, MilitarySecurityCosts, CarCongestionCosts, TrkCongestionCosts, CarAccidentCosts, TrkAccidentCosts,
                CarNoiseCosts, TrkNoiseCosts, CODamageCosts, VOCDamageCosts, NOXDamageCosts, PMDamageCosts, SOXDamageCosts;
            public int VMTBaseYear1;
            /// <summary>The civil penalty, in dollars per 0.1 mpg of shortfall per vehicle.</summary>
            public double CAFEFineRate;
            internal double[] _carVMTGrowth, _trkVMTGrowth;
            internal double[][] _scc = new double[4][];
            internal double[] _sccRate = new double[4];

            /// <summary>Returns the car VMT growth factor of the calendar year modelYear + age.</summary>
            public double GetCarVMTGrowthFactor(int modelYear, int age) { return _carVMTGrowth[Math.Min(modelYear + age, 2100) - 1975]; }

            /// <summary>Returns the truck VMT growth factor of the calendar year modelYear + age.</summary>
            public double GetTrkVMTGrowthFactor(int modelYear, int age) { return _trkVMTGrowth[Math.Min(modelYear + age, 2100) - 1975]; }

            /// <summary>
            /// Gets the social cost of carbon, in dollars per metric ton by calendar year from 2000
            /// (year minus 2000), and the rate at which it is discounted.
            /// </summary>
            public void GetCO2Estimates(CO2Estimates estimates, out double[] scc, out double rate)
            {
                scc = _scc[(int)estimates];
                rate = _sccRate[(int)estimates];
            }
        }

        /// <summary>Safety values.</summary>
        [Serializable]
        public sealed class SafetyDataValues
        {
            /// <summary>The fatality effects of a weight change of one safety class.</summary>
            [Serializable]
            public sealed class SafetyParameters
            {
                public double Threshold, LargeEffect, LargeBase, LargeFMVSS, SmallEffect, SmallBase, SmallFMVSS;
            }

            public double FatalityDiscRate, FatalityCosts;
            public SafetyParameters PC = new SafetyParameters(), LT = new SafetyParameters(), CM = new SafetyParameters();
        }

        /// <summary>Fuel properties.</summary>
        [Serializable]
        public sealed class FuelPropertiesValues
        {
            public FuelValue EnergyDensity, MassDensity, CarbonContent, SOXRate, ShareOfFuelSavingsLeadingToLowerImports,
                ShareOfFuelSavingsLeadingToReducedDomesticRefining, ShareOfReducedDomesticRefiningFromDomesticCrude,
                ShareOfReducedDomesticRefiningFromImportedCrude;
            public double ConventionalGasolineShare;
        }

        /// <summary>Upstream emissions, in grams per million BTU.</summary>
        [Serializable]
        public sealed class UpstreamEmissionsValues
        {
            public FuelValue CO, VOC, NOX, SOX, PM, CO2;
        }

        /// <summary>The on-road fleet's fuel economy and fuel shares by calendar year.</summary>
        [Serializable]
        public sealed class FuelEconomyDataValues
        {
            public FuelValue[] CarsFuelEconomy, TrksFuelEconomy, CarsFuelShare, TrksFuelShare;
        }

        #endregion

        private VehicleAgeDataValues _vehicleAgeData = new VehicleAgeDataValues();
        private ForecastDataValues _forecastData = new ForecastDataValues();
        private EconomicDataValues _economicData = new EconomicDataValues();
        private SafetyDataValues _safetyData = new SafetyDataValues();
        private FuelPropertiesValues _fuelProperties = new FuelPropertiesValues();
        private UpstreamEmissionsValues _upstreamEmissions = new UpstreamEmissionsValues();
        private FuelEconomyDataValues _fuelEconomyData = new FuelEconomyDataValues();

        /// <summary>Returns the survival rates by age of a car (an LDV) or a truck.</summary>
        public double[] GetVehicleSurvivability(Vehicle vehicle)
        {
            return vehicle.Mobile6Class == Mobile6Class.LDV ? _vehicleAgeData.SurvivalCars : _vehicleAgeData.SurvivalTrks;
        }

        /// <summary>Returns the miles driven by age of a car (an LDV) or a truck.</summary>
        public double[] GetVehicleMilesDriven(Vehicle vehicle, Estimates estimates)
        {
            return vehicle.Mobile6Class == Mobile6Class.LDV ? _vehicleAgeData.GetCarMilesDriven(estimates) : _vehicleAgeData.GetTrkMilesDriven(estimates);
        }

        public VehicleAgeDataValues VehicleAgeData { get { return _vehicleAgeData; } }
        public ForecastDataValues ForecastData { get { return _forecastData; } }
        public EconomicDataValues EconomicData { get { return _economicData; } }
        public SafetyDataValues SafetyData { get { return _safetyData; } }
        public FuelPropertiesValues FuelProperties { get { return _fuelProperties; } }
        public UpstreamEmissionsValues UpstreamEmissions { get { return _upstreamEmissions; } }
        public FuelEconomyDataValues FuelEconomyData { get { return _fuelEconomyData; } }
    }
}
