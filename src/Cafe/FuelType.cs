using System;

namespace Garvirel.Cafe
{
    /// <summary>
    /// Specifies a fuel, or with flags, the fuels an engine can burn.
    /// </summary>
    [Flags]
    public enum FuelType
    {
        None = 0,
        Gasoline = 1,
        Diesel = 2,
        Ethanol85 = 4,
        Electricity = 8,
        Hydrogen = 16
    }
}
