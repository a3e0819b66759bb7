namespace Garvirel.Cafe.Data
{
    /// <summary>
    /// The safety class of a vehicle; 0 for none.
    /// </summary>
    public enum SafetyClass
    {
        PC = 1,
        LT = 2,
        CM = 3
    }
}
