namespace Garvirel.Cafe.Data
{
    /// <summary>
    /// The regulatory class a vehicle is counted in for compliance.
    /// </summary>
    public enum RegulatoryClass
    {
        Unregulated = 0,
        DomesticAuto = 1,
        ImportedAuto = 2,
        LightTruck = 3
    }
}
