namespace Garvirel.Cafe.Data
{
    /// <summary>
    /// The MOBILE6 emissions class of a vehicle.
    /// </summary>
    public enum Mobile6Class
    {
        LDV = 1,
        LDT1 = 2,
        LDT2 = 3,
        HDV = 4
    }
}
