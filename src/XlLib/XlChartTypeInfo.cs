namespace Garvirel.XlLib
{
    #region XlChartTypeInfo

    /// <summary>
    /// Provides additional information about the <see cref="XlChartType" />
    /// enumeration.
    /// </summary>
    /// <version>1.1 2.2002</version>
    [System.SerializableAttribute()]
    public class XlChartTypeInfo
    {
        #region XlChartTypeInfo_Methods
        /// <summary>
        /// Takes pairs of inclusive bounds (low, high). An odd trailing value is ignored because
        /// the loop stops at Length - 1.
        /// </summary>
        private static bool Compare(XlChartType type, params int[] types)
        {
            int t = (int)type;
            for (int i = 0, n = types.Length - 1; i < n; i += 2)
                if (t >= types[i] && t <= types[i + 1])
                    return true;
            return false;
        }

        /// <summary>
        /// Determines whether a given value is supported by the
        /// <see cref="XlChartType" /> enumeration.
        /// </summary>
        /// <param name="type">The value to be checked.</param>
        /// <returns>true if the specified value exists in the <see cref="XlChartType" />
        /// enumeration; <c>false</c> otherwise.</returns>
        public static bool IsSupported(XlChartType type)
        {
            // True for every value outside the listed ranges, including values not defined in the
            // enumeration at all.
            return !Compare(type,
                        15, 15,
                        81, 91,
                        -4151, -4151);
        }

        /// <summary>
        /// Determines whether a given <see cref="XlChartType" /> value is a 3-D
        /// chart type.
        /// </summary>
        /// <param name="type">The value to be checked.</param>
        /// <returns>true if the specified value is a 3-D chart type; <c>false</c>
        /// otherwise.</returns>
        public static bool Is3D(XlChartType type)
        {
            // The negative values and the 54 to 112 ranges come from the enumeration's own
            // numbering, so the ranges must track it exactly.
            return Compare(type,
                        -4102, -4100,
                        -4098, -4098,
                        54, 56,
                        60, 62,
                        70, 70,
                        78, 79,
                        83, 84,
                        87, 87,
                        92, 112);
        }

        /// <summary>
        /// Determines whether a given <see cref="XlChartType" /> value is an 
        /// area chart type.
        /// </summary>
        /// <param name="type">The value to be checked.</param>
        /// <returns>true if the specified type is an area chart type; <c>false</c>
        /// otherwise.</returns>
        public static bool IsArea(XlChartType type)
        {
            return Compare(type,
                        -4098, -4098,
                        1, 1,
                        76, 79);
        }

        /// <summary>
        /// Determines whether a given <see cref="XlChartType" /> value is a
        /// bar chart type or not.
        /// </summary>
        /// <param name="type">The value to be checked.</param>
        /// <returns>true if the specified type is a bar chart type; <c>false</c>
        /// otherwise.</returns>
        public static bool IsBar(XlChartType type)
        {
            return Compare(type, 57, 62);
        }

        /// <summary>
        /// Determines whether a given <see cref="XlChartType" /> value is a
        /// bubble chart type or not.
        /// </summary>
        /// <param name="type">The value to be checked.</param>
        /// <returns>true if the specified type is a bubble chart type; <c>false</c>
        /// otherwise.</returns>
        public static bool IsBubble(XlChartType type)
        {
            // 15 also appears in IsSupported's exclusion list, so an unsupported type can still
            // test true here.
            return Compare(type, 15, 15,
                87, 87);
        }

        /// <summary>
        /// Determines whether a given <see cref="XlChartType" /> value is a
        /// column chart type or not.
        /// </summary>
        /// <param name="type">The value to be checked.</param>
        /// <returns>true if the specified type is a column chart type; <c>false</c>
        /// otherwise.</returns>
        public static bool IsColumn(XlChartType type)
        {
            return Compare(type,
                        51, 56,
                        -4100, -4100);
        }

        /// <summary>
        /// Determines whether a given <see cref="XlChartType" /> value is a
        /// cone chart type or not.
        /// </summary>
        /// <param name="type">The value to be checked.</param>
        /// <returns>true if the specified type is a cone chart type; <c>false</c>
        /// otherwise.</returns>
        public static bool IsCone(XlChartType type)
        {
            return Compare(type, 99, 105);
        }

        /// <summary>
        /// Determines whether a given <see cref="XlChartType" /> value is a
        /// cylinder chart type or not.
        /// </summary>
        /// <param name="type">The value to be checked.</param>
        /// <returns>true if the specified type is a cylinder chart type; <c>false</c>
        /// otherwise.</returns>
        public static bool IsCylinder(XlChartType type)
        {
            return Compare(type, 92, 98);
        }

        /// <summary>
        /// Determines whether a given <see cref="XlChartType" /> value is a
        /// doughnut chart type or not.
        /// </summary>
        /// <param name="type">The value to be checked.</param>
        /// <returns>true if the specified type is a doughnut chart type; <c>false</c>
        /// otherwise.</returns>
        public static bool IsDoughnut(XlChartType type)
        {
            return Compare(type,
                        80, 80,
                        -4120, -4120);
        }

        /// <summary>
        /// Determines whether a given <see cref="XlChartType" /> value is a
        /// line chart type or not.
        /// </summary>
        /// <param name="type">The value to be checked.</param>
        /// <returns>true if the specified type is a line chart type; <c>false</c>
        /// otherwise.</returns>
        public static bool IsLine(XlChartType type)
        {
            return Compare(type,
                        4, 4,
                        63, 67,
                        -4101, -4101);
        }

        /// <summary>
        /// Determines whether a given <see cref="XlChartType" /> value is a
        /// pie chart type or not.
        /// </summary>
        /// <param name="type">The value to be checked.</param>
        /// <returns>true if the specified type is a pie chart type; <c>false</c>
        /// otherwise.</returns>
        public static bool IsPie(XlChartType type)
        {
            return Compare(type,
                        5, 5,
                        68, 71,
                        -4102, -4102);
        }

        /// <summary>
        /// Determines whether a given <see cref="XlChartType" /> value is a
        /// pyramid chart type or not.
        /// </summary>
        /// <param name="type">The value to be checked.</param>
        /// <returns>true if the specified type is a pyramid chart type; <c>false</c>
        /// otherwise.</returns>
        public static bool IsPyramid(XlChartType type)
        {
            return Compare(type, 106, 112);
        }

        /// <summary>
        /// Determines whether a given <see cref="XlChartType" /> value is a
        /// radar chart type or not.
        /// </summary>
        /// <param name="type">The value to be checked.</param>
        /// <returns>true if the specified type is a radar chart type; <c>false</c>
        /// otherwise.</returns>
        public static bool IsRadar(XlChartType type)
        {
            // The 81 to 82 range and -4151 are also excluded by IsSupported, so a radar type
            // reports as unsupported.
            return Compare(type,
                        81, 82,
                        -4151, -4151);
        }

        /// <summary>
        /// Determines whether a given <see cref="XlChartType" /> value is a
        /// stock chart type or not.
        /// </summary>
        /// <param name="type">The value to be checked.</param>
        /// <returns>true if the specified type is a stock chart type; <c>false</c>
        /// otherwise.</returns>
        public static bool IsStock(XlChartType type)
        {
            // The whole stock range 88 to 91 is excluded by IsSupported.
            return Compare(type, 88, 91);
        }

        /// <summary>
        /// Determines whether a given <see cref="XlChartType" /> value is a
        /// surface chart type or not.
        /// </summary>
        /// <param name="type">The value to be checked.</param>
        /// <returns>true if the specified type is a surface chart type; <c>false</c>
        /// otherwise.</returns>
        public static bool IsSurface(XlChartType type)
        {
            // The surface range overlaps IsSupported's exclusion for 83 to 86, and IsSurface does
            // not check support.
            return Compare(type, 83, 86);
        }

        /// <summary>
        /// Determines whether a given <see cref="XlChartType" /> value is a
        /// scatter chart type or not.
        /// </summary>
        /// <param name="type">The value to be checked.</param>
        /// <returns>true if the specified type is a scatter chart type; <c>false</c>
        /// otherwise.</returns>
        public static bool IsXYScatter(XlChartType type)
        {
            return Compare(type,
                        72, 75,
                        -4169, -4169);
        }
        #endregion
    }

    #endregion
}
