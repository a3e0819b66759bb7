/*
 * Gives each regulatory class and each safety class a plain double, with component-wise + and -
 * and enum indexers, so whole records can be added and subtracted at once. Both types are structs,
 * so they are copied on assignment and default to all zeros.
 */
using System;

namespace Garvirel.Cafe.Data
{
    /// <summary>
    /// Holds one value for each regulatory class.
    /// </summary>
    [Serializable]
    public struct RCDouble
    {
        /// <summary>
        /// Marks a value as absent in every class. IsNaN tests for exactly this pattern and
        /// requires all four values to be NaN, so a record with even one real value among NaNs
        /// counts as present.
        /// </summary>
        public static readonly RCDouble NaN = new RCDouble { DomesticAuto = double.NaN, ImportedAuto = double.NaN, LightTruck = double.NaN, Unregulated = double.NaN };

        public double DomesticAuto;
        public double ImportedAuto;
        public double LightTruck;
        public double Unregulated;

        /// <summary>
        /// Adds class by class. A NaN in either operand makes only that class's result NaN.
        /// </summary>
        public static RCDouble operator +(RCDouble a, RCDouble b)
        {
            return new RCDouble { DomesticAuto = a.DomesticAuto + b.DomesticAuto, ImportedAuto = a.ImportedAuto + b.ImportedAuto,
                LightTruck = a.LightTruck + b.LightTruck, Unregulated = a.Unregulated + b.Unregulated };
        }

        public static RCDouble operator -(RCDouble a, RCDouble b)
        {
            return new RCDouble { DomesticAuto = a.DomesticAuto - b.DomesticAuto, ImportedAuto = a.ImportedAuto - b.ImportedAuto,
                LightTruck = a.LightTruck - b.LightTruck, Unregulated = a.Unregulated - b.Unregulated };
        }

        /// <summary>
        /// Every value other than the three named classes falls to the default branch. So
        /// RegulatoryClass.Unregulated, and any unlisted or out-of-range value, all read and write
        /// the Unregulated field.
        /// </summary>
        public double this[RegulatoryClass regClass]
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

        /// <summary>
        /// Gets the sum over all regulatory classes, unregulated vehicles included.
        /// </summary>
        public double TotalAll { get { return DomesticAuto + ImportedAuto + LightTruck + Unregulated; } }

        /// <summary>
        /// Gets whether every value is NaN, as for a row that is not written.
        /// </summary>
        public bool IsNaN { get { return double.IsNaN(DomesticAuto) && double.IsNaN(ImportedAuto) && double.IsNaN(LightTruck) && double.IsNaN(Unregulated); } }
    }

    /// <summary>
    /// Holds one value for each safety class.
    /// </summary>
    [Serializable]
    public struct SFTDouble
    {
        public double PC;
        public double LT;
        public double CM;

        /// <summary>
        /// Adds the three safety classes pairwise into a new value.
        /// </summary>
        public static SFTDouble operator +(SFTDouble a, SFTDouble b)
        {
            return new SFTDouble { PC = a.PC + b.PC, LT = a.LT + b.LT, CM = a.CM + b.CM };
        }

        public static SFTDouble operator -(SFTDouble a, SFTDouble b)
        {
            return new SFTDouble { PC = a.PC - b.PC, LT = a.LT - b.LT, CM = a.CM - b.CM };
        }

        /// <summary>
        /// Gets or sets the value of one safety class; no class reads 0 and is not set.
        /// </summary>
        public double this[SafetyClass safetyClass]
        {
            get { return safetyClass == SafetyClass.PC ? PC : safetyClass == SafetyClass.LT ? LT : safetyClass == SafetyClass.CM ? CM : 0; }
            set
            {
                if (safetyClass == SafetyClass.PC) { PC = value; }
                else if (safetyClass == SafetyClass.LT) { LT = value; }
                else if (safetyClass == SafetyClass.CM) { CM = value; }
            }
        }
    }
}
