namespace Garvirel.Cafe.Data
{
    /// <summary>
    /// The effects that are reported by calendar year.
    /// </summary>
    public enum EffectsParameter
    {
        AnnualVMT
    }
}
