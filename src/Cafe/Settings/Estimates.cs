namespace Garvirel.Cafe.Settings
{
    /// <summary>
    /// Specifies which forecast of the parameters input is used.
    /// </summary>
    public enum Estimates
    {
        Low,
        Average,
        High,
        VeryHigh
    }

    /// <summary>
    /// Specifies which estimate of the social cost of carbon (CO2) is used.
    /// </summary>
    public enum CO2Estimates
    {
        Low,
        Average,
        High,
        VeryHigh
    }
}
