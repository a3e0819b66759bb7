/*
 * Computes, for one model year, the sum over the manufacturer's payback period of retail fuel
 * price times survival-weighted, discounted miles driven, kept separately for gasoline, diesel,
 * E85, electricity and hydrogen. GetKmyValues builds one instance per element of the
 * manufacturer's WillingToPayFines array. Each instance comes from the private constructor, which
 * reads vehicle-age, forecast, economic and fuel-property data from Parameters. The sums do not
 * change after construction; they are read through the per-fuel properties or the FuelType
 * indexer, and Clone copies them into a new instance.
 */
using System;

using Garvirel.Cafe.Settings;

namespace Garvirel.Cafe.Data
{
    /// <summary>
    /// Holds the discounted fuel cost multipliers of a single model year, for each of the supported fuel types.
    /// </summary>
    [Serializable]
    public sealed class KMYType
    {
        #region Private Variables

        private ModelYear _year;
        /// <summary>
        /// Running price-times-discounted-miles sums, one per fuel. The electricity and hydrogen
        /// sums are scaled by their energy density relative to gasoline.
        /// </summary>
        private double _gas;
        private double _dsl;
        private double _e85;
        private double _elc;
        private double _hgn;

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves every field at its default value; Clone fills them in directly.
        /// </summary>
        private KMYType()
        {
        }

        private KMYType(ModelYear modelYear, Parameters parameters, Estimates priceEstimates, Manufacturer mfr, bool useOCPayback)
        {
            _year = modelYear;
            _gas = _dsl = _e85 = _elc = _hgn = 0d;

            Parameters.VehicleAgeDataValues vehicleAge = parameters.VehicleAgeData;
            Parameters.ForecastDataValues forecast = parameters.ForecastData;
            Parameters.EconomicDataValues economic = parameters.EconomicData;

            double[] carSurvival = vehicleAge.SurvivalCars;
            double[] truckSurvival = vehicleAge.SurvivalTrks;
            double[] carMiles = vehicleAge.GetCarMilesDriven(priceEstimates);
            double[] truckMiles = vehicleAge.GetTrkMilesDriven(priceEstimates);

            double discountRate = mfr.Description.DiscountRate;
            // The flag picks the alternative payback period instead of the regular one.
            double payback = useOCPayback ? mfr.Description.PaybackPeriod_OC : mfr.Description.PaybackPeriod;
            // The payback period is split into whole years and a fraction. For example, a payback
            // of 3.5 gives fullYears 3 and partialYear 0.5: ages 0 to 2 are summed in full, and
            // half of the age-2 term is added after the loop.
            int fullYears = (int)Math.Floor(payback);
            double partialYear = payback - fullYears;
            int baseYear = _year.Year;

            double[] gasPrice = forecast.GetRetailFuelPrice(priceEstimates, FuelType.Gasoline);
            double[] dieselPrice = forecast.GetRetailFuelPrice(priceEstimates, FuelType.Diesel);
            double[] e85Price = forecast.GetRetailFuelPrice(priceEstimates, FuelType.Ethanol85);
            double[] elcPrice = forecast.GetRetailFuelPrice(priceEstimates, FuelType.Electricity);
            double[] hgnPrice = forecast.GetRetailFuelPrice(priceEstimates, FuelType.Hydrogen);

            double gasValue = 0d;
            double dieselValue = 0d;
            double e85Value = 0d;
            double elcValue = 0d;
            double hgnValue = 0d;

            //
            // Convert electricity and hydrogen to gasoline equivalent units
            //
            FuelValue energyDensity = parameters.FuelProperties.EnergyDensity;
            double elcFactor = energyDensity.Gasoline / energyDensity.Electricity;
            double hgnFactor = energyDensity.Gasoline / energyDensity.Hydrogen;

            for (int age = 0; age < fullYears; age++)
            {
                // Cars and trucks are weighted equally, so survival and growth-adjusted miles are
                // simple averages of the two.
                double survival = (carSurvival[age] + truckSurvival[age]) / 2d;
                double carGrowth = economic.GetCarVMTGrowthFactor(baseYear, age);
                double truckGrowth = economic.GetTrkVMTGrowthFactor(baseYear, age);
                double milesDriven = (carMiles[age] * carGrowth + truckMiles[age] * truckGrowth) / 2d;
                // Forecast prices are indexed from 1975; years past the end of the forecast reuse
                // the last forecast price instead of indexing beyond the array.
                int priceIndex = Math.Min(gasPrice.Length - 1, modelYear.Year - 1975 + age);
                // Age 0 is not discounted. At a 7% rate, the age-2 miles are divided by 1.07^2 =
                // 1.1449.
                double discountedMiles = survival * milesDriven / Math.Pow(1d + discountRate, age);

                // These per-year values are held outside the loop so that the fractional year can
                // reuse the last full year's terms.
                gasValue = gasPrice[priceIndex] * discountedMiles;
                dieselValue = dieselPrice[priceIndex] * discountedMiles;
                e85Value = e85Price[priceIndex] * discountedMiles;
                elcValue = elcPrice[priceIndex] * discountedMiles * elcFactor;
                hgnValue = hgnPrice[priceIndex] * discountedMiles * hgnFactor;

                _gas += gasValue;
                _dsl += dieselValue;
                _e85 += e85Value;
                _elc += elcValue;
                _hgn += hgnValue;
            }

            //
            // Add the fractional portion of the payback period
            //
            if (partialYear > 0d)
            {
                // This scales the last full year's terms. When payback is under one year the loop
                // never runs, these terms stay 0, and every sum remains 0.
                _gas += partialYear * gasValue;
                _dsl += partialYear * dieselValue;
                _e85 += partialYear * e85Value;
                _elc += partialYear * elcValue;
                _hgn += partialYear * hgnValue;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// A new ModelYear is built from the year number, so the clone holds its own ModelYear
        /// object.
        /// </summary>
        internal KMYType Clone()
        {
            KMYType value = new KMYType();

            value._year = new ModelYear(_year.Year);
            value._gas = _gas;
            value._dsl = _dsl;
            value._e85 = _e85;
            value._elc = _elc;
            value._hgn = _hgn;

            return value;
        }

        /// <summary>
        /// Each number uses the default double formatting of the current culture.
        /// </summary>
        public override string ToString()
        {
            return "{ModelYear=" + _year.ToString() +
                ", Gasoline=" + _gas.ToString() +
                ", Diesel=" + _dsl.ToString() +
                ", Ethanol-85=" + _e85.ToString() +
                ", Electricity=" + _elc.ToString() +
                ", Hydrogen=" + _hgn.ToString() + "}";
        }

        internal static KMYType[] GetKmyValues(Parameters parameters, Estimates priceEstimates, Manufacturer mfr, bool useOCPayback)
        {
            // There is one entry per element of WillingToPayFines. Entry i is computed for the
            // model year that ModelYear.FromIndex gives for i.
            int count = mfr.Description.WillingToPayFines.Length;
            KMYType[] values = new KMYType[count];

            for (int i = 0; i < count; i++)
            {
                values[i] = new KMYType(new ModelYear(Garvirel.Cafe.ModelYear.FromIndex(i)), parameters, priceEstimates, mfr, useOCPayback);
            }

            return values;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Any FuelType not matched by the switch returns 0 instead of throwing.
        /// </summary>
        public double this[FuelType fuelType]
        {
            get
            {
                switch (fuelType)
                {
                    case FuelType.Hydrogen:
                        return _hgn;
                    case FuelType.Electricity:
                        return _elc;
                    case FuelType.Ethanol85:
                        return _e85;
                    case FuelType.Diesel:
                        return _dsl;
                    case FuelType.Gasoline:
                        return _gas;
                }

                return 0d;
            }
        }

        public ModelYear ModelYear
        {
            get
            {
                return _year;
            }
        }

        public double Gasoline
        {
            get
            {
                return _gas;
            }
        }

        public double Diesel
        {
            get
            {
                return _dsl;
            }
        }

        public double Ethanol85
        {
            get
            {
                return _e85;
            }
        }

        public double Electricity
        {
            get
            {
                return _elc;
            }
        }

        public double Hydrogen
        {
            get
            {
                return _hgn;
            }
        }

        #endregion
    }
}
