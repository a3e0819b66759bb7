/*
 * Stores synergy settings for twelve technology classes. Each class has a TechnologySynergies
 * entry with two parallel arrays, a synergy value and a SynergyType, indexed by technology
 * position. The indexer maps classes 1 to 12 onto slots 0 to 11 and rejects anything else. Clone
 * builds a new table from per-entry clones. SetSynergy changes an entry's values and quietly
 * ignores positions outside the arrays.
 */
using System;
using Garvirel.Cafe.Utils;

namespace Garvirel.Cafe.Settings
{
    #region TechnologySynergiesTable_Implementation

    [Serializable]
    public sealed class TechnologySynergiesTable
    {
        private TechnologySynergies[] _synergies;

        internal TechnologySynergiesTable()
        {
            // Every slot gets its own entry at construction.
            _synergies = new TechnologySynergies[12];
            for (int i = 0; i < _synergies.Length; i++)
                _synergies[i] = new TechnologySynergies();
        }

        internal TechnologySynergiesTable Clone()
        {
            // The fresh entries the new table created are replaced, slot by slot, with clones of
            // this table's entries.
            TechnologySynergiesTable t = new TechnologySynergiesTable();
            for (int i = 0; i < _synergies.Length; i++)
                t._synergies[i] = _synergies[i].Clone();
            return t;
        }

        public TechnologySynergies this[TechnologyClass techClass]
        {
            get
            {
                // Classes 1 to 12 map to slots 0 to 11. For example, class 3 reads slot 2, while 0
                // or 13 throws.
                int i = (int)techClass - 1;
                if (i < 0 || i >= 12)
                    throw new ArgumentOutOfRangeException("techClass", "The CAFE technology class specified is not valid.");
                return _synergies[i];
            }
            set
            {
                int i = (int)techClass - 1;
                if (i < 0 || i >= 12)
                    throw new ArgumentOutOfRangeException("techClass", "The CAFE technology class specified is not valid.");
                // The setter stores the given entry as is, replacing whatever the slot held.
                _synergies[i] = value;
            }
        }

        /// <summary>
        /// Returns a <see cref="TechnologySynergies" /> array with contents
        /// corresponding to the current synergies.
        /// </summary>
        /// <returns>A <see cref="TechnologySynergies" /> array.</returns>
        public TechnologySynergies[] ToArray()
        {
            // Returns the internal array itself, so replacing its elements changes this table.
            return _synergies;
        }

        [Serializable]
        public sealed class TechnologySynergies
        {
            private double[] _synergies;
            private SynergyType[] _type;

            internal TechnologySynergies()
            {
                // Both arrays have length TechnologyIndexes.TechnologyCount, and a technology
                // index selects the same position in each.
                _synergies = new double[TechnologyIndexes.TechnologyCount];
                _type = new SynergyType[TechnologyIndexes.TechnologyCount];
            }

            internal TechnologySynergies Clone()
            {
                TechnologySynergies t = new TechnologySynergies();
                t._synergies = (double[])Interaction.CloneArray(_synergies, typeof(double));
                t._type = (SynergyType[])Interaction.CloneArray(_type, typeof(SynergyType));
                return t;
            }

            internal void SetSynergy(int index, double synergy, SynergyType type)
            {
                // An index outside 0 to TechnologyCount - 1 is ignored without error, and both
                // arrays stay unchanged.
                if (index < 0 || index >= TechnologyIndexes.TechnologyCount)
                    return;
                _synergies[index] = synergy;
                _type[index] = type;
            }

            /// <summary>
            /// Both properties return the stored arrays, so writes through them change this entry
            /// directly.
            /// </summary>
            public double[] Synergies { get { return _synergies; } }

            public SynergyType[] Type { get { return _type; } }
        }

    }

    #endregion
}
