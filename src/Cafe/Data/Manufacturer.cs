using System;
using System.Collections.Generic;

namespace Garvirel.Cafe.Data
{
    /// <summary>
    /// A manufacturer of the market data, with its vehicles.
    /// </summary>
    [Serializable]
    public sealed class Manufacturer
    {
        #region Nested types

        /// <summary>
        /// The manufacturer as the market data describes it; per-year arrays are indexed by year minus
        /// 2000.
        /// </summary>
        [Serializable]
        public sealed class CDescription
        {
            public int Code;
            public string Name;
            public int CostAllocationStrategy;
            public double DiscountRate, PaybackPeriod, PaybackPeriod_OC;
            public bool Optimize, CreditsApplyToBaseline;
            public bool[] WillingToPayFines;
            public double[] AvailableCreditsDA, AvailableCreditsIA, AvailableCreditsLT;
        }

        /// <summary>
        /// The compliance results of the model year being modeled, by regulatory class.
        /// </summary>
        [Serializable]
        public sealed class CModelData
        {
            public RCDouble CAFE = RCDouble.NaN, PreliminaryStandard, Standard, Credits, Fines, TechCost;
        }

        #endregion

        private CDescription _description;
        private List<Vehicle> _vehicles = new List<Vehicle>();
        private EffectsData _effectsData = new EffectsData();
        private CModelData _modelData = new CModelData();
        private int _index;

        public Manufacturer(CDescription description)
        {
            _description = description;
        }

        /// <summary>
        /// Links each vehicle to the engine and transmission it names by code, and keeps the vehicles
        /// whose engine and transmission are found (a code of 0 names none).
        /// </summary>
        /// <param name="minYear">The first model year in which any kept vehicle is sold.</param>
        /// <param name="maxYear">The last model year in which any kept vehicle is sold.</param>
        public void Initialize(List<Vehicle> vehicles, List<Engine> engines, List<Transmission> transmissions, out int minYear, out int maxYear)
        {
            minYear = int.MaxValue;
            maxYear = -1;
            _vehicles.Clear();
            foreach (Vehicle v in vehicles)
            {
                v._engine = engines.Find(e => e.Description.Code == v.Description.EngineCode);
                v._transmission = transmissions.Find(t => t.Description.Code == v.Description.TransmissionCode);
                if ((v.Engine == null && v.Description.EngineCode != 0) || (v.Transmission == null && v.Description.TransmissionCode != 0))
                {
                    continue;
                }
                _vehicles.Add(v);
                for (int i = 0; i < v.Description.Sales.Length; i++)
                {
                    if (v.Description.Sales[i] > 0)
                    {
                        minYear = Math.Min(minYear, ModelYear.FromIndex(i));
                        maxYear = Math.Max(maxYear, ModelYear.FromIndex(i));
                    }
                }
            }
        }

        public CDescription Description { get { return _description; } }

        public List<Vehicle> Vehicles { get { return _vehicles; } }

        public int VehicleCount { get { return _vehicles.Count; } }

        /// <summary>Gets or sets the position of the manufacturer in the industry.</summary>
        public int Index { get { return _index; } set { _index = value; } }

        public EffectsData EffectsData { get { return _effectsData; } }

        public CModelData ModelData { get { return _modelData; } }
    }
}
