/*
 * Bit flags choosing which compliance metrics to include; CostsAndBenefits and All are unions of
 * the four single-bit values.
 */
using System;
namespace Garvirel.Cafe.EspressoUI.CustomCharts
{
    [Serializable()]
    [Flags()]
    enum ComplianceMetrics
    {
        CAFEValues = 1 << 0,
        CO2Values = 1 << 1,
        Costs = 1 << 2,
        Benefits = 1 << 3,
        CostsAndBenefits = Costs | Benefits,
        All = CAFEValues | CO2Values | Costs | Benefits
    }
}
