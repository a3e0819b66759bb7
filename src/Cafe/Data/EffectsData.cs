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
            public FuelValue DomesticAuto;
            public FuelValue ImportedAuto;
            public FuelValue LightTruck;
            public FuelValue Unregulated;

            private static FuelValueByRc Combine(FuelValueByRc a, FuelValueByRc b, int sign)
            {
                FuelValueByRc r = new FuelValueByRc();
                for (int i = 0; i < 4; i++)
                {
                    RegulatoryClass rc = (RegulatoryClass)i;
                    r[rc] = (sign > 0) ? a[rc] + b[rc] : a[rc] - b[rc];
                }
                return r;
            }

            public static FuelValueByRc operator +(FuelValueByRc a, FuelValueByRc b) { return Combine(a, b, 1); }

            public static FuelValueByRc operator -(FuelValueByRc a, FuelValueByRc b) { return Combine(a, b, -1); }

            public static FuelValueByRc operator /(FuelValueByRc a, double divisor)
            {
                FuelValueByRc r = new FuelValueByRc();
                for (int i = 0; i < 4; i++)
                {
                    foreach (FuelType fuel in Enum.GetValues(typeof(FuelType))) { r[(RegulatoryClass)i, fuel] = a[(RegulatoryClass)i, fuel] / divisor; }
                }
                return r;
            }

            /// <summary>
            /// Adds a value to the regulatory class's value.
            /// </summary>
            public void Add(RegulatoryClass regClass, FuelValue value)
            {
                this[regClass] = this[regClass] + value;
            }

            public FuelValue this[RegulatoryClass regClass]
            {
                get
                {
                    switch (regClass)
                    {
                        case RegulatoryClass.DomesticAuto: return DomesticAuto;
                        case RegulatoryClass.ImportedAuto: return ImportedAuto;
                        case RegulatoryClass.LightTruck: return LightTruck;
                        default: return Unregulated;
                    }
                }
                set
                {
                    switch (regClass)
                    {
                        case RegulatoryClass.DomesticAuto: DomesticAuto = value; break;
                        case RegulatoryClass.ImportedAuto: ImportedAuto = value; break;
                        case RegulatoryClass.LightTruck: LightTruck = value; break;
                        default: Unregulated = value; break;
                    }
                }
            }

            public double this[RegulatoryClass regClass, FuelType fuelType]
            {
                get { return this[regClass][fuelType]; }
                set { FuelValue v = this[regClass]; v[fuelType] = value; this[regClass] = v; }
            }

            /// <summary>
            /// Gets the sum over all regulatory classes, for each fuel.
            /// </summary>
            public FuelValue TotalAll { get { return DomesticAuto + ImportedAuto + LightTruck + Unregulated; } }
        }

        /// <summary>
        /// Holds one <see cref="SFTDouble" /> for each regulatory class.
        /// </summary>
        [Serializable]
        public sealed class SafetyValueByRc
        {
            public SFTDouble DomesticAuto;
            public SFTDouble ImportedAuto;
            public SFTDouble LightTruck;
            public SFTDouble Unregulated;

            private static SafetyValueByRc Combine(SafetyValueByRc a, SafetyValueByRc b, int sign)
            {
                SafetyValueByRc r = new SafetyValueByRc();
                for (int i = 0; i < 4; i++)
                {
                    RegulatoryClass rc = (RegulatoryClass)i;
                    r.Set(rc, (sign > 0) ? a[rc] + b[rc] : a[rc] - b[rc]);
                }
                return r;
            }

            public static SafetyValueByRc operator +(SafetyValueByRc a, SafetyValueByRc b) { return Combine(a, b, 1); }

            public static SafetyValueByRc operator -(SafetyValueByRc a, SafetyValueByRc b) { return Combine(a, b, -1); }

            private void Set(RegulatoryClass regClass, SFTDouble value)
            {
                switch (regClass)
                {
                    case RegulatoryClass.DomesticAuto: DomesticAuto = value; break;
                    case RegulatoryClass.ImportedAuto: ImportedAuto = value; break;
                    case RegulatoryClass.LightTruck: LightTruck = value; break;
                    default: Unregulated = value; break;
                }
            }

            public SFTDouble this[RegulatoryClass regClass]
            {
                get
                {
                    switch (regClass)
                    {
                        case RegulatoryClass.DomesticAuto: return DomesticAuto;
                        case RegulatoryClass.ImportedAuto: return ImportedAuto;
                        case RegulatoryClass.LightTruck: return LightTruck;
                        default: return Unregulated;
                    }
                }
            }

            public double this[RegulatoryClass regClass, SafetyClass safetyClass]
            {
                get { return this[regClass][safetyClass]; }
                set { SFTDouble v = this[regClass]; v[safetyClass] = value; Set(regClass, v); }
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
            public RCDouble ConsumerRetailFuelCosts, TotalConsumerCosts, RetailFuelCosts, TotalSocialCosts;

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
                foreach (FieldInfo f in typeof(OwnerAndSocietalCosts).GetFields())
                {
                    if (f.FieldType == typeof(RCDouble))
                    {
                        f.SetValue(this, (RCDouble)f.GetValue(this) + (RCDouble)f.GetValue(value));
                    }
                    else
                    {
                        RCDouble[] a = (RCDouble[])f.GetValue(this), b = (RCDouble[])f.GetValue(value);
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

        public EffectsData()
        {
            Reset();
        }

        /// <summary>
        /// Sets every value to zero.
        /// </summary>
        public void Reset()
        {
            foreach (FieldInfo f in typeof(EffectsData).GetFields())
            {
                Type t = f.FieldType;
                f.SetValue(this, t.IsArray ? Array.CreateInstance(t.GetElementType(), 36) : Activator.CreateInstance(t));
            }
        }
    }
}
