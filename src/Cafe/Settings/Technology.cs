using System;

namespace Garvirel.Cafe.Settings
{
    /// <summary>
    /// The technology class of a vehicle, as named in the market data; synergies and technology
    /// inputs are given per class.
    /// </summary>
    public enum TechnologyClass
    {
        SubcompactPC = 1,
        SubcompactPerfPC,
        CompactPC,
        CompactPerfPC,
        MidsizePC,
        MidsizePerfPC,
        LargePC,
        LargePerfPC,
        MinivanLT,
        SmallLT,
        MidsizeLT,
        LargeLT
    }

    /// <summary>
    /// Specifies what a synergy between two technologies adjusts when both are applied.
    /// </summary>
    public enum SynergyType
    {
        /// <summary>The fuel-consumption improvement.</summary>
        FuelConsumption,
        /// <summary>The cost.</summary>
        Cost
    }

    /// <summary>
    /// A technology that the compliance model can apply, with its inputs per technology class.
    /// </summary>
    [Serializable]
    public class Technology
    {
        /// <summary>
        /// The inputs of a technology for one technology class.
        /// </summary>
        [Serializable]
        public class ClassValues
        {
            /// <summary>Whether the technology can be applied to vehicles of the class.</summary>
            public bool Applicable;
            /// <summary>The first model year in which the technology can be applied.</summary>
            public int YearAvailable;
            /// <summary>The fraction by which the technology lowers fuel consumption.</summary>
            public double FuelConsumptionImprovement;
            /// <summary>The cost per vehicle, in dollars.</summary>
            public double Cost;
            /// <summary>The value an owner loses per vehicle, in dollars.</summary>
            public double LossOfValue;
            /// <summary>The fraction by which the technology changes curb weight; negative for a cut.</summary>
            public double WeightChange;
        }

        private int _index;
        internal string _name;
        private ClassValues[] _classes = new ClassValues[12];
        private TechnologySynergiesTable _synergies = new TechnologySynergiesTable();

        internal Technology(int index, string name)
        {
            _index = index;
            _name = name;
            for (int i = 0; i < _classes.Length; i++) { _classes[i] = new ClassValues(); }
        }

        /// <summary>
        /// Returns the technology class named as in the market data, such as "Subcompact Perf. PC" for
        /// SubcompactPerfPC, without regard to case.
        /// </summary>
        public static bool TryParseClass(string name, out TechnologyClass techClass)
        {
            return Enum.TryParse(name.Replace(" ", "").Replace(".", ""), true, out techClass) && Enum.IsDefined(typeof(TechnologyClass), techClass);
        }

        /// <summary>Gets the index of the technology in the market data's technology columns.</summary>
        public int Index { get { return _index; } }

        /// <summary>Gets the abbreviation of the technology, as in the market data's headers.</summary>
        public string Name { get { return _name; } }

        /// <summary>Gets the inputs of the technology for a technology class.</summary>
        public ClassValues this[TechnologyClass techClass] { get { return _classes[(int)techClass - 1]; } }

        /// <summary>Gets the synergies with other technologies, by technology class.</summary>
        public TechnologySynergiesTable Synergies { get { return _synergies; } }
    }
}
