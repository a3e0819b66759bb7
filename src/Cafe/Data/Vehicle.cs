using System;

namespace Garvirel.Cafe.Data
{
    /// <summary>
    /// A vehicle of the market data, with the engine and transmission it names.
    /// </summary>
    [Serializable]
    public sealed class Vehicle
    {
        #region Nested types

        /// <summary>
        /// The vehicle as the market data describes it; per-year arrays are indexed by year minus 2000.
        /// </summary>
        [Serializable]
        public sealed class CDescription
        {
            public int Code;
            public string Manufacturer, Model, Nameplate;
            public int EngineCode, TransmissionCode;
            public char Origin;
            public FuelValue FuelEconomy, FuelEconomy2, FuelShare;
            public string RegulatoryIndicator, TechnologyClass, SafetyClass;
            public int MarketSegment;
            public string Class, Style, Structure;
            public char Drive;
            public double Footprint, CurbWeight, GVWR;
            /// <summary>The curb weight in the market data, before technology changes it.</summary>
            public double BaseWeight;
            public int Seating;
            public double FuelCapacity;
            public string HybridType;
            public double ElectricPower, ElectricRange;
            public int[] RefreshYears, RedesignYears;
            public double[] Sales, Msrp, Price;
            public int[] UsedTechnologies, AvailableTechnologies;

            public CDescription(double curbWeight)
            {
                CurbWeight = BaseWeight = curbWeight;
            }
        }

        /// <summary>
        /// What modeling adds to the vehicle.
        /// </summary>
        [Serializable]
        public sealed class CModelData
        {
            /// <summary>The value an owner loses on the technology added, in dollars per vehicle.</summary>
            public double LossOfValue;
            /// <summary>The cost of the technology the model added, in dollars per vehicle.</summary>
            public double TechCost;
            /// <summary>Which technologies, by index, the model added.</summary>
            public bool[] TechApplied = new bool[Utils.TechnologyIndexes.TechnologyCount];
        }

        #endregion

        private CDescription _description;
        private CModelData _modelData = new CModelData();
        internal Engine _engine;
        internal Transmission _transmission;

        public Vehicle(CDescription description)
        {
            _description = description;
        }

        /// <summary>
        /// Returns whether the vehicle is sold in the model year with the specified index.
        /// </summary>
        public bool IsValid(int yearIndex)
        {
            return yearIndex >= 0 && yearIndex < _description.Sales.Length && _description.Sales[yearIndex] > 0;
        }

        public CDescription Description { get { return _description; } }

        public CModelData ModelData { get { return _modelData; } }

        /// <summary>Gets the engine, or null for a vehicle without one.</summary>
        public Engine Engine { get { return _engine; } }

        /// <summary>Gets the transmission, or null for a vehicle without one.</summary>
        public Transmission Transmission { get { return _transmission; } }

        /// <summary>
        /// Gets the regulatory class: passenger cars by origin, light trucks as one class.
        /// </summary>
        public RegulatoryClass RegClass
        {
            get
            {
                if (_description.RegulatoryIndicator == "LT") { return RegulatoryClass.LightTruck; }
                if (_description.RegulatoryIndicator != "PC") { return RegulatoryClass.Unregulated; }
                return (_description.Origin == 'I') ? RegulatoryClass.ImportedAuto : RegulatoryClass.DomesticAuto;
            }
        }

        /// <summary>Gets whether the vehicle is a domestic or imported passenger car.</summary>
        public bool IsRCAuto { get { return RegClass == RegulatoryClass.DomesticAuto || RegClass == RegulatoryClass.ImportedAuto; } }

        /// <summary>
        /// Gets the safety class named in the market data.
        /// </summary>
        public SafetyClass SafetyClass
        {
            get
            {
                object value;
                try { value = Enum.Parse(typeof(SafetyClass), _description.SafetyClass); }
                catch (ArgumentException) { value = 0; }
                return (SafetyClass)value;
            }
        }

        /// <summary>
        /// Gets the emissions class: passenger cars are LDV, and light trucks LDT1 up to 6,000 lb GVWR,
        /// LDT2 up to 8,500 lb, and HDV above.
        /// </summary>
        public Mobile6Class Mobile6Class
        {
            get
            {
                if (_description.RegulatoryIndicator == "PC") { return Mobile6Class.LDV; }
                return (_description.GVWR <= 6000) ? Mobile6Class.LDT1 : (_description.GVWR <= 8500) ? Mobile6Class.LDT2 : Mobile6Class.HDV;
            }
        }
    }
}
