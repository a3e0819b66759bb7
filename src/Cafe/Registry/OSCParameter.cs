namespace Garvirel.Cafe.Registry
{
    /// <summary>
    /// The owner and societal costs that are reported by calendar year, one workbook each.
    /// </summary>
    public enum OSCParameter
    {
        PreTaxFuelCost,
        FuelTaxCost,
        DriveSurplus,
        RefuelSurplus,
        LossOfValue,
        EconomicCosts,
        CongestionCosts,
        AccidentCosts,
        NoiseCosts,
        FatalityCosts,
        EmissionsCostsCO2,
        EmissionsCostsCO,
        EmissionsCostsVOC,
        EmissionsCostsNOX,
        EmissionsCostsPM,
        EmissionsCostsSOX
    }
}
