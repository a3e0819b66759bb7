using System;
using Garvirel.Cafe.Data;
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
    
        /// <summary>
        /// Returns a vehicle's fuel-economy target, in mpg, from the function type and coefficients
        /// (A to H) for the year: a flat standard (A); a logistic curve from A (small) to B (large)
        /// mpg around C with width D; an exponential curve from A at 0 toward B with scale C; a
        /// constrained linear curve in fuel consumption (C x + D, bounded by 1/A and 1/B); a linear
        /// curve in fuel consumption (B + C x) capped at A; or the larger of two constrained linear
        /// curves (A to D and E to H). x is the footprint or the curb weight, as the type says.
        /// </summary>
        internal static double GetTarget(int fncType, double[,] coefficients, int yearIndex, Vehicle vehicle)
        {
            double[] c = new double[8];
            for (int i = 0; i < 8; i++) { c[i] = coefficients[i, yearIndex]; }
            double x = FunctionInformation.IsWeightBasedFunction(fncType) ? vehicle.Description.CurbWeight : vehicle.Description.Footprint;
            if (FunctionInformation.IsFlatStandard(fncType)) { return c[0]; }
            if (FunctionInformation.IsLogisticFunction(fncType))
            {
                double e = Math.Exp((x - c[2]) / c[3]);
                return 1 / (1 / c[0] + (1 / c[1] - 1 / c[0]) * e / (1 + e));
            }
            if (FunctionInformation.IsExponentialFunction(fncType))
            {
                return 1 / (1 / c[1] + (1 / c[0] - 1 / c[1]) * Math.Exp(-x / c[2]));
            }
            if (fncType == 8 || fncType == 9) { return Math.Min(c[0], 1 / (c[1] + c[2] * x)); }
            double target = 1 / Math.Min(Math.Max(c[2] * x + c[3], 1 / c[0]), 1 / c[1]);
            return (fncType == 206 || fncType == 207) ? Math.Max(target, 1 / Math.Min(Math.Max(c[6] * x + c[7], 1 / c[4]), 1 / c[5])) : target;
        }

        /// <summary>
        /// Returns a vehicle's fuel economy for compliance: with the scenario's AC adjustment for the
        /// year (grams of CO2 per mile) where it applies, and either the fuel-share weighted harmonic
        /// mean over all fuels (multi-fuel CAFE) or the economy on the primary fuel.
        /// </summary>
        internal static double GetComplianceFuelEconomy(Vehicle vehicle, Scenario scen, int yearIndex, Parameters parameters)
        {
            FuelValue fe = vehicle.Description.FuelEconomy, fs = vehicle.Description.FuelShare;
            FuelValue cc = GetFuelCarbonContentForACAdj(parameters, true);
            double acAdj = vehicle.IsRCAuto ? scen.PCACAdj[yearIndex] : scen.LTACAdj[yearIndex];
            double gpm = 0;
            foreach (FuelType fuel in Enum.GetValues(typeof(FuelType)))
            {
                if (fs[fuel] <= 0 || fe[fuel] <= 0) { continue; }
                double f = (scen.IncludeAC[yearIndex] && cc[fuel] > 0) ? cc[fuel] / (cc[fuel] / fe[fuel] + acAdj) : fe[fuel];
                if (scen.MultiFuelCAFE[yearIndex] != 0) { gpm += fs[fuel] / f; }
                else if (fuel == fs.PrimaryFuel) { gpm = 1 / f; }
            }
            return 1 / gpm;
        }
    }
}
