using System;

namespace Garvirel.Cafe.Data
{
    /// <summary>
    /// A transmission of the market data, which vehicles name by code.
    /// </summary>
    [Serializable]
    public sealed class Transmission
    {
        /// <summary>
        /// The transmission as the market data describes it.
        /// </summary>
        [Serializable]
        public sealed class CDescription
        {
            public int Code;
            public string Manufacturer, Type;
            public int NumForwardGears;
            public int[] UsedTechnologies, AvailableTechnologies;
        }

        private CDescription _description;

        public Transmission(CDescription description)
        {
            _description = description;
        }

        public CDescription Description { get { return _description; } }
    }
}
