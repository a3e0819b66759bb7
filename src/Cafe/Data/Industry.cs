using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Garvirel.Cafe.Data
{
    /// <summary>
    /// The industry: every manufacturer of the market data, over the model years it covers.
    /// </summary>
    [Serializable]
    public sealed class Industry
    {
        private List<Manufacturer> _manufacturers;
        private ModelYear _minYear, _maxYear;
        private EffectsData _effectsData = new EffectsData();
        private double _minFootprint, _maxFootprint, _minCurbWeight, _maxCurbWeight;

        public Industry(List<Manufacturer> manufacturers, int minYear, int maxYear)
        {
            _manufacturers = manufacturers;
            _minYear = new ModelYear(minYear);
            _maxYear = new ModelYear(maxYear);
        }

        /// <summary>
        /// Finds the smallest and largest footprint and curb weight of all vehicles.
        /// </summary>
        public void UpdateMinMaxFpCw()
        {
            _minFootprint = _minCurbWeight = double.MaxValue;
            _maxFootprint = _maxCurbWeight = 0;
            foreach (Manufacturer mfr in _manufacturers)
            {
                foreach (Vehicle v in mfr.Vehicles)
                {
                    _minFootprint = Math.Min(_minFootprint, v.Description.Footprint);
                    _maxFootprint = Math.Max(_maxFootprint, v.Description.Footprint);
                    _minCurbWeight = Math.Min(_minCurbWeight, v.Description.CurbWeight);
                    _maxCurbWeight = Math.Max(_maxCurbWeight, v.Description.CurbWeight);
                }
            }
        }

        /// <summary>
        /// Narrows the model years to those within the given years, as a run analyzes them.
        /// </summary>
        public void LimitYears(int minYear, int maxYear)
        {
            _minYear = new ModelYear(Math.Max(_minYear.Year, minYear));
            _maxYear = new ModelYear(Math.Min(_maxYear.Year, maxYear));
        }

        /// <summary>
        /// Returns a deep copy, which modeling can change without touching this industry.
        /// </summary>
        public Industry Clone()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(ms, this);
                ms.Position = 0;
                return (Industry)bf.Deserialize(ms);
            }
        }

        public List<Manufacturer> Manufacturers { get { return _manufacturers; } }

        public int ManufacturerCount { get { return _manufacturers.Count; } }

        public ModelYear MinYear { get { return _minYear; } }

        public ModelYear MaxYear { get { return _maxYear; } }

        public EffectsData EffectsData { get { return _effectsData; } }

        public double MinFootprint { get { return _minFootprint; } }

        public double MaxFootprint { get { return _maxFootprint; } }

        public double MinCurbWeight { get { return _minCurbWeight; } }

        public double MaxCurbWeight { get { return _maxCurbWeight; } }
    }
}
