using System;

namespace Garvirel.Cafe
{
    /// <summary>
    /// A model year; per-year arrays are indexed by year minus 2000, the first model year supported.
    /// </summary>
    [Serializable]
    public sealed class ModelYear
    {
        private int _year;

        public ModelYear(int year)
        {
            _year = year;
        }

        /// <summary>
        /// Returns the year whose index is given.
        /// </summary>
        public static int FromIndex(int index)
        {
            return 2000 + index;
        }

        /// <summary>
        /// Returns whether the year is a supported model year, 2000 or later.
        /// </summary>
        public static bool IsValid(int year)
        {
            return year >= 2000;
        }

        public override string ToString()
        {
            return _year.ToString();
        }

        public int Year { get { return _year; } }

        public int Index { get { return _year - 2000; } }
    }
}
