/*
 * Collects a model year's effects for one manufacturer or the whole industry as public fields that
 * callers fill in directly. Values for each regulatory class live in FuelValueByRc,
 * SafetyValueByRc and RCDouble, and series by vehicle age are fixed 36-element arrays. Results are
 * combined through the +, - and / operators and through the reflection-based Reset and
 * OwnerAndSocietalCosts.Add. Those two walk every public field, so a new field is zeroed and
 * summed with no extra code, as long as its type fits what their loops expect.
 */
using System;
using System.Reflection;

namespace Garvirel.Cafe.Data
{
    /// <summary>
    /// Holds the effects of one model year for a manufacturer or the industry: fuel use, emissions,
    /// safety, and owner and societal costs, in totals and by vehicle age (36 ages).
    /// </summary>
    [Serializable]
    public sealed class EffectsData
    {
        #region Nested types

        /// <summary>
        /// Holds one <see cref="FuelValue" /> for each regulatory class.
        /// </summary>
        [Serializable]
        public sealed class FuelValueByRc
        {
            // Indexed by regulatory class.
            private FuelValue[] _values = new FuelValue[4];

            /// <summary>
            /// Position 0 holds unregulated vehicles and positions 1 to 3 hold the regulated
            /// classes. The indexers cast RegulatoryClass to int, so they agree with these
            /// properties only while the enum's numeric values follow the same order.
            /// </summary>
            public FuelValue DomesticAuto { get { return _values[1]; } }
            public FuelValue ImportedAuto { get { return _values[2]; } }
            public FuelValue LightTruck { get { return _values[3]; } }
            public FuelValue Unregulated { get { return _values[0]; } }

            /// <summary>
            /// Builds a new instance, so neither operand changes. The sign picks FuelValue's + or -
            /// for each of the four positions, and any positive sign means addition.
            /// </summary>
            private static FuelValueByRc Combine(FuelValueByRc a, FuelValueByRc b, int sign)
            {
                FuelValueByRc r = new FuelValueByRc();
                for (int i = 0; i < 4; i++)
                {
                    r._values[i] = (sign > 0) ? a._values[i] + b._values[i] : a._values[i] - b._values[i];
                }
                return r;
            }

            public static FuelValueByRc operator +(FuelValueByRc a, FuelValueByRc b) { return Combine(a, b, 1); }

            public static FuelValueByRc operator -(FuelValueByRc a, FuelValueByRc b) { return Combine(a, b, -1); }

            /// <summary>
            /// Divides every fuel of every class by the divisor, which can turn a sum into an
            /// average. This is plain double division, so a divisor of zero gives infinities or NaN
            /// rather than an exception.
            /// </summary>
            public static FuelValueByRc operator /(FuelValueByRc a, double divisor)
            {
                FuelValueByRc r = new FuelValueByRc();
                for (int i = 0; i < 4; i++)
                {
                    foreach (FuelType fuel in Enum.GetValues(typeof(FuelType))) { r._values[i][fuel] = a._values[i][fuel] / divisor; }
                }
                return r;
            }

            /// <summary>
            /// Adds a value to the regulatory class's value.
            /// </summary>
            public void Add(RegulatoryClass regClass, FuelValue value)
            {
                // Stores the sum back into the slot, so repeated calls accumulate.
                _values[(int)regClass] = _values[(int)regClass] + value;
            }

            public double this[RegulatoryClass regClass, FuelType fuelType]
            {
                get { return _values[(int)regClass][fuelType]; }
                set { _values[(int)regClass][fuelType] = value; }
            }

            /// <summary>
            /// Gets the sum over all regulatory classes, for each fuel.
            /// </summary>
            public FuelValue TotalAll { get { return _values[0] + _values[1] + _values[2] + _values[3]; } }
        }

        /// <summary>
        /// Holds one <see cref="SFTDouble" /> for each regulatory class.
        /// </summary>
        [Serializable]
        public sealed class SafetyValueByRc
        {
            // Indexed by regulatory class.
            private SFTDouble[] _values = new SFTDouble[4];

            public SFTDouble DomesticAuto { get { return _values[1]; } }
            public SFTDouble ImportedAuto { get { return _values[2]; } }
            public SFTDouble LightTruck { get { return _values[3]; } }
            public SFTDouble Unregulated { get { return _values[0]; } }

            /// <summary>
            /// Works like the fuel version, adding or subtracting the PC, LT and CM values class by
            /// class into a new instance.
            /// </summary>
            private static SafetyValueByRc Combine(SafetyValueByRc a, SafetyValueByRc b, int sign)
            {
                SafetyValueByRc r = new SafetyValueByRc();
                for (int i = 0; i < 4; i++)
                {
                    r._values[i] = (sign > 0) ? a._values[i] + b._values[i] : a._values[i] - b._values[i];
                }
                return r;
            }

            public static SafetyValueByRc operator +(SafetyValueByRc a, SafetyValueByRc b) { return Combine(a, b, 1); }

            public static SafetyValueByRc operator -(SafetyValueByRc a, SafetyValueByRc b) { return Combine(a, b, -1); }

            /// <summary>
            /// SFTDouble is a struct, so this returns a copy. Changing the returned value leaves
            /// the stored one as it was, so writes must go through the two-key indexer.
            /// </summary>
            public SFTDouble this[RegulatoryClass regClass] { get { return _values[(int)regClass]; } }

            public double this[RegulatoryClass regClass, SafetyClass safetyClass]
            {
                get { return _values[(int)regClass][safetyClass]; }
                set { _values[(int)regClass][safetyClass] = value; }
            }
        }

        /// <summary>
        /// Holds the owner (consumer) and societal costs, in totals and by vehicle age.
        /// </summary>
        [Serializable]
        public sealed class OwnerAndSocietalCosts
        {
            public RCDouble ConsumerPreTaxFuelCost, ConsumerFuelTaxCost, ConsumerDriveSurplus, ConsumerRefuelSurplus, ConsumerLossOfValue;
            public RCDouble PreTaxFuelCost, FuelTaxCost, DriveSurplus, RefuelSurplus, LossOfValue, EconomicCosts, CongestionCosts,
                AccidentCosts, NoiseCosts, FatalityCosts, EmissionsCostsCO2, EmissionsCostsCO, EmissionsCostsVOC, EmissionsCostsNOX,
                EmissionsCostsPM, EmissionsCostsSOX;
            /// <summary>
            /// These are derived by CalcSubtotals, and anything written to them directly is
            /// overwritten the next time it runs.
            /// </summary>
            public RCDouble ConsumerRetailFuelCosts, TotalConsumerCosts, RetailFuelCosts, TotalSocialCosts;

            /// <summary>
            /// Each array holds one entry per vehicle age from 0 to 35. Add relies on every array
            /// field being an RCDouble[] that is at least as long in the other instance.
            /// </summary>
            public RCDouble[] AnnualPreTaxFuelCost = new RCDouble[36], AnnualFuelTaxCost = new RCDouble[36],
                AnnualDriveSurplus = new RCDouble[36], AnnualRefuelSurplus = new RCDouble[36], AnnualLossOfValue = new RCDouble[36],
                AnnualEconomicCosts = new RCDouble[36], AnnualCongestionCosts = new RCDouble[36], AnnualAccidentCosts = new RCDouble[36],
                AnnualNoiseCosts = new RCDouble[36], AnnualFatalityCosts = new RCDouble[36], AnnualEmissionsCostsCO2 = new RCDouble[36],
                AnnualEmissionsCostsCO = new RCDouble[36], AnnualEmissionsCostsVOC = new RCDouble[36], AnnualEmissionsCostsNOX = new RCDouble[36],
                AnnualEmissionsCostsPM = new RCDouble[36], AnnualEmissionsCostsSOX = new RCDouble[36];

            /// <summary>
            /// Computes the retail fuel costs and the consumer and social totals from the other costs.
            /// </summary>
            public void CalcSubtotals()
            {
                // Call this only after every component cost is set, because the totals are plain
                // sums taken at call time and do not follow later changes. Retail fuel cost is
                // pre-tax plus tax, for example 100 + 20 = 120. The surpluses and loss of value
                // are added with whatever sign they already carry.
                ConsumerRetailFuelCosts = ConsumerPreTaxFuelCost + ConsumerFuelTaxCost;
                TotalConsumerCosts = ConsumerRetailFuelCosts + ConsumerDriveSurplus + ConsumerRefuelSurplus + ConsumerLossOfValue;
                RetailFuelCosts = PreTaxFuelCost + FuelTaxCost;
                TotalSocialCosts = RetailFuelCosts + DriveSurplus + RefuelSurplus + LossOfValue + EconomicCosts + CongestionCosts +
                    AccidentCosts + NoiseCosts + FatalityCosts + EmissionsCostsCO2 + EmissionsCostsCO + EmissionsCostsVOC +
                    EmissionsCostsNOX + EmissionsCostsPM + EmissionsCostsSOX;
            }

            /// <summary>
            /// Adds every cost of another instance, subtotals and yearly values included, to this one.
            /// </summary>
            public void Add(OwnerAndSocietalCosts value)
            {
                // Walks every public instance field by reflection, so the subtotals are summed too
                // and need not be recomputed. Any field that is not an RCDouble is cast to
                // RCDouble[], so a field of any other type would make this throw.
                foreach (FieldInfo f in typeof(OwnerAndSocietalCosts).GetFields())
                {
                    if (f.FieldType == typeof(RCDouble))
                    {
                        f.SetValue(this, (RCDouble)f.GetValue(this) + (RCDouble)f.GetValue(value));
                    }
                    else
                    {
                        RCDouble[] a = (RCDouble[])f.GetValue(this), b = (RCDouble[])f.GetValue(value);
                        // RCDouble is a struct, so += on the array element updates this instance's
                        // arrays in place. The other instance is only read.
                        for (int i = 0; i < a.Length; i++) { a[i] += b[i]; }
                    }
                }
            }
        }

        #endregion

        public FuelValueByRc VMT, BTU, Gallons, KWh, Scf, EmissionsCO2, EmissionsCO, EmissionsVOC, EmissionsNOX, EmissionsPM, EmissionsSOX,
            OnRoadFuelEconomy, RatedFuelEconomy, Sales;
        public RCDouble[] AnnualVMT, AnnualBTU, AnnualGallons, AnnualKWh, AnnualScf;
        public double[] AnnualEmissionsCO2, AnnualEmissionsCO, AnnualEmissionsVOC, AnnualEmissionsNOX, AnnualEmissionsPM, AnnualEmissionsSOX,
            AnnualSftFatalities;
        public SafetyValueByRc SftSales, SftVMT, SftCurbWeight, SftFatalities;
        public OwnerAndSocietalCosts UndiscountedOwnerAndSocietalCosts, DiscountedOwnerAndSocietalCosts;
        public FuelValue AverageOnRoadFuelEconomy, AverageRatedFuelEconomy;

        /// <summary>
        /// Reset creates every field, so a new instance never holds null members.
        /// </summary>
        public EffectsData()
        {
            Reset();
        }

        /// <summary>
        /// Sets every value to zero.
        /// </summary>
        public void Reset()
        {
            // Replaces every public field with a new object instead of clearing it, so references
            // taken earlier still show the old values. Array fields get 36 zeroed elements. Every
            // other field must be a struct or have a public parameterless constructor, or
            // Activator.CreateInstance throws.
            foreach (FieldInfo f in typeof(EffectsData).GetFields())
            {
                Type t = f.FieldType;
                f.SetValue(this, t.IsArray ? Array.CreateInstance(t.GetElementType(), 36) : Activator.CreateInstance(t));
            }
        }
    }
}
