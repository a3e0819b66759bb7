using System;

namespace Garvirel.Cafe.Data
{
    /// <summary>
    /// An engine of the market data, which vehicles name by code.
    /// </summary>
    [Serializable]
    public sealed class Engine
    {
        /// <summary>
        /// The engine as the market data describes it.
        /// </summary>
        [Serializable]
        public sealed class CDescription
        {
            public int Code;
            public string Manufacturer, Configuration;
            public FuelType Fuel;
            public string EngineOilViscosity;
            public char Cycle;
            public string FuelSystem, Aspiration, ValvetrainDesign, ValveActuationTiming, ValveLift;
            public int Cylinders, ValvesPerCylinder;
            public double Deactivation, Displacement, Horsepower, Torque;
            public int[] UsedTechnologies, AvailableTechnologies;
        }

        private CDescription _description;

        public Engine(CDescription description)
        {
            _description = description;
        }

        public CDescription Description { get { return _description; } }
    }
}
