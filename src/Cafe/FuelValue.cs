using System;

namespace Garvirel.Cafe
{
    /// <summary>
    /// Holds one value for each fuel type.
    /// </summary>
    [Serializable]
    public struct FuelValue
    {
        public static readonly FuelValue One = new FuelValue { Gasoline = 1, Diesel = 1, Ethanol85 = 1, Electricity = 1, Hydrogen = 1 };

        public double Gasoline;
        public double Diesel;
        public double Ethanol85;
        public double Electricity;
        public double Hydrogen;

        public static FuelValue operator +(FuelValue a, FuelValue b)
        {
            return new FuelValue { Gasoline = a.Gasoline + b.Gasoline, Diesel = a.Diesel + b.Diesel, Ethanol85 = a.Ethanol85 + b.Ethanol85,
                Electricity = a.Electricity + b.Electricity, Hydrogen = a.Hydrogen + b.Hydrogen };
        }

        public static FuelValue operator -(FuelValue a, FuelValue b)
        {
            return new FuelValue { Gasoline = a.Gasoline - b.Gasoline, Diesel = a.Diesel - b.Diesel, Ethanol85 = a.Ethanol85 - b.Ethanol85,
                Electricity = a.Electricity - b.Electricity, Hydrogen = a.Hydrogen - b.Hydrogen };
        }

        public static FuelValue operator *(FuelValue a, FuelValue b)
        {
            return new FuelValue { Gasoline = a.Gasoline * b.Gasoline, Diesel = a.Diesel * b.Diesel, Ethanol85 = a.Ethanol85 * b.Ethanol85,
                Electricity = a.Electricity * b.Electricity, Hydrogen = a.Hydrogen * b.Hydrogen };
        }

        /// <summary>
        /// Gets or sets the value of one fuel; None or a combination of fuels reads 0 and is not set.
        /// </summary>
        public double this[FuelType fuelType]
        {
            get
            {
                switch (fuelType)
                {
                    case FuelType.Gasoline: return Gasoline;
                    case FuelType.Diesel: return Diesel;
                    case FuelType.Ethanol85: return Ethanol85;
                    case FuelType.Electricity: return Electricity;
                    case FuelType.Hydrogen: return Hydrogen;
                }
                return 0d;
            }
            set
            {
                switch (fuelType)
                {
                    case FuelType.Gasoline: Gasoline = value; break;
                    case FuelType.Diesel: Diesel = value; break;
                    case FuelType.Ethanol85: Ethanol85 = value; break;
                    case FuelType.Electricity: Electricity = value; break;
                    case FuelType.Hydrogen: Hydrogen = value; break;
                }
            }
        }

        /// <summary>
        /// Gets the sum of the values of all fuels.
        /// </summary>
        public double Total { get { return Gasoline + Diesel + Ethanol85 + Electricity + Hydrogen; } }

        /// <summary>
        /// Gets the fuel with the largest value, the first in fuel order on a tie; None if all are 0.
        /// </summary>
        public FuelType PrimaryFuel
        {
            get
            {
                FuelType primary = FuelType.None;
                double max = 0;
                foreach (FuelType fuel in new[] { FuelType.Gasoline, FuelType.Diesel, FuelType.Ethanol85, FuelType.Electricity, FuelType.Hydrogen })
                {
                    if (this[fuel] > max) { max = this[fuel]; primary = fuel; }
                }
                return primary;
            }
        }

        /// <summary>
        /// Gets whether no value is negative.
        /// </summary>
        public bool IsValid { get { return Gasoline >= 0 && Diesel >= 0 && Ethanol85 >= 0 && Electricity >= 0 && Hydrogen >= 0; } }

        /// <summary>
        /// Gets whether every value is 0.
        /// </summary>
        public bool IsEmpty { get { return Gasoline == 0 && Diesel == 0 && Ethanol85 == 0 && Electricity == 0 && Hydrogen == 0; } }
    }
}
