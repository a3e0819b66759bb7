using System;
using Garvirel.Cafe.Settings;

namespace Garvirel.Cafe.Model
{
    /// <summary>
    /// Computes values of the fuel-economy standards.
    /// </summary>
    public static class Standards
    {
        /// <summary>
        /// Returns, for each fuel, the grams of carbon in a gallon (mass density times carbon
        /// content), or with asCO2 the grams of CO2 it makes (times 44/12), against which an air
        /// conditioning adjustment in grams per mile is weighed.
        /// </summary>
        public static FuelValue GetFuelCarbonContentForACAdj(Parameters parameters, bool asCO2)
        {
            FuelValue factor = FuelValue.One;
            if (asCO2)
            {
                foreach (FuelType fuel in Enum.GetValues(typeof(FuelType))) { factor[fuel] = 44.0 / 12.0; }
            }
            return parameters.FuelProperties.MassDensity * parameters.FuelProperties.CarbonContent * factor;
        }
    }
}
