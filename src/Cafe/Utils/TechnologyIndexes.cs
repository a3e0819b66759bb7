using System;

namespace Garvirel.Cafe.Utils
{
    /// <summary>
    /// The technology indexes, fixed by the market data's technology columns: engine technologies
    /// at 0 to 29, transmission technologies at 30 to 37, and vehicle technologies at 38 to 64.
    /// </summary>
    public static class TechnologyIndexes
    {
        public const int TechnologyCount = 65;

        /// <summary>Returns whether the technology is a strong or plug-in hybrid (SHEV1 to PHEV2).</summary>
        public static bool IsHybridization(int index)
        {
            return index >= 43 && index <= 47;
        }

        /// <summary>Returns whether the technology is a pure electric vehicle (EV1 to EV4).</summary>
        public static bool IsPureElectric(int index)
        {
            return index >= 48 && index <= 51;
        }

        /// <summary>Returns whether the technology is a fuel-cell vehicle (FCV).</summary>
        public static bool IsHydrogenBased(int index)
        {
            return index == 52;
        }
    }
}
