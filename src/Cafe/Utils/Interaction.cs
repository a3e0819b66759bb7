using System;
using System.Globalization;
using System.Text;

namespace Garvirel.Cafe.Utils
{
    /// <summary>
    /// Converts cell values read from the input workbooks, and formats text for display and
    /// reports.
    /// </summary>
    public static class Interaction
    {
        #region Conversions

        /// <summary>
        /// Returns the value as a double: a number as itself, numeric text parsed; anything else is 0.
        /// </summary>
        public static double GetDouble(object value)
        {
            return GetDouble(value, 0);
        }

        /// <summary>
        /// Returns the value as a double, or defaultValue if it is not a number.
        /// </summary>
        public static double GetDouble(object value, double defaultValue)
        {
            double result;
            if (value is string)
            {
                return double.TryParse((string)value, NumberStyles.Float | NumberStyles.AllowThousands,
                    CultureInfo.InvariantCulture, out result) ? result : defaultValue;
            }
            return (value is IConvertible && !(value is bool)) ? Convert.ToDouble(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        /// <summary>
        /// Returns the value as a 32-bit integer, rounded to the nearest; if the value is not a number,
        /// 0 is returned.
        /// </summary>
        public static int GetInt32(object value)
        {
            return GetInt32(value, 0);
        }

        /// <summary>
        /// Returns the value as a 32-bit integer, rounded to the nearest, or defaultValue if it is not
        /// a number.
        /// </summary>
        public static int GetInt32(object value, int defaultValue)
        {
            double d = GetDouble(value, double.NaN);
            return (double.IsNaN(d) || d < int.MinValue || d > int.MaxValue) ? defaultValue : Convert.ToInt32(d);
        }

        /// <summary>
        /// Returns the value if it is a boolean; otherwise false.
        /// </summary>
        public static bool GetBool(object value)
        {
            return (value is bool) && (bool)value;
        }

        /// <summary>
        /// Returns the value if its text is one character long; otherwise the null character.
        /// </summary>
        public static char GetChar(object value)
        {
            string s = GetString(value);
            return (s.Length == 1) ? s[0] : '\0';
        }

        /// <summary>
        /// Returns the value as text, a number written in the invariant culture; null gives an empty
        /// string.
        /// </summary>
        public static string GetString(object value)
        {
            return (value == null) ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns a copy of a one-dimensional array, with elements of the specified type.
        /// </summary>
        public static Array CloneArray(Array array, Type elementType)
        {
            Array result = Array.CreateInstance(elementType, array.Length);
            Array.Copy(array, result, array.Length);
            return result;
        }

        #endregion
        #region Text

        /// <summary>
        /// Compares two whole strings, either of which may be null.
        /// </summary>
        public static bool StringCompare(string a, string b, bool ignoreCase)
        {
            return string.Compare(a, b, ignoreCase, CultureInfo.InvariantCulture) == 0;
        }

        /// <summary>
        /// Returns whether the string equals any string in the list.
        /// </summary>
        public static bool StringCompareAny(string a, string[] list, bool ignoreCase)
        {
            foreach (string b in list)
            {
                if (StringCompare(a, b, ignoreCase)) { return true; }
            }
            return false;
        }

        /// <summary>
        /// Capitalizes the first letter of every word and lowers the rest.
        /// </summary>
        public static string GetTitleCase(string value)
        {
            return GetTitleCase(value, 0);
        }

        /// <summary>
        /// Capitalizes the first letter of every word at least minLength letters long and lowers the
        /// rest; shorter words, such as the acronyms in "GM" or "BMW" for a minLength of 4, are left as
        /// they are.
        /// </summary>
        public static string GetTitleCase(string value, int minLength)
        {
            StringBuilder sb = new StringBuilder(value);
            for (int start = 0; start < sb.Length; )
            {
                int end = start;
                while (end < sb.Length && char.IsLetterOrDigit(sb[end])) { end++; }
                if (end - start >= minLength)
                {
                    for (int i = start; i < end; i++)
                    {
                        sb[i] = (i == start) ? char.ToUpperInvariant(sb[i]) : char.ToLowerInvariant(sb[i]);
                    }
                }
                start = end + 1;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Formats a duration in milliseconds as hours, minutes and seconds, such as "1:02:03.4".
        /// </summary>
        public static string GetTimeString(long milliseconds)
        {
            TimeSpan t = TimeSpan.FromMilliseconds(milliseconds);
            return (int)t.TotalHours + t.ToString(@"\:mm\:ss\.f", CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
