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
        private static bool Compare(XlChartType type, params XlChartType[] types)
        {
            for (int i = 0, n = types.Length - 1; i < n; i += 2)
                if (type >= types[i] && type <= types[i + 1])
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
                        XlChartType.Bubble, XlChartType.Bubble,
                        XlChartType.RadarMarkers, XlChartType.StockVOHLC,
                        XlChartType.Radar, XlChartType.Radar);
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
            // Each range runs over the enumeration's own numbering, from its first value to its
            // last.
            return Compare(type,
                        XlChartType.ThreeDPie, XlChartType.ThreeDColumn,
                        XlChartType.ThreeDArea, XlChartType.ThreeDArea,
                        XlChartType.ThreeDColumnClustered, XlChartType.ThreeDColumnStacked100,
                        XlChartType.ThreeDBarClustered, XlChartType.ThreeDBarStacked100,
                        XlChartType.ThreeDPieExploded, XlChartType.ThreeDPieExploded,
                        XlChartType.ThreeDAreaStacked, XlChartType.ThreeDAreaStacked100,
                        XlChartType.Surface, XlChartType.SurfaceWireframe,
                        XlChartType.Bubble3DEffect, XlChartType.Bubble3DEffect,
                        XlChartType.CylinderColClustered, XlChartType.PyramidCol);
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
                        XlChartType.ThreeDArea, XlChartType.ThreeDArea,
                        XlChartType.Area, XlChartType.Area,
                        XlChartType.AreaStacked, XlChartType.ThreeDAreaStacked100);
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
            return Compare(type, XlChartType.BarClustered, XlChartType.ThreeDBarStacked100);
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
            // Bubble also appears in IsSupported's exclusion list, so an unsupported type can still
            // test true here.
            return Compare(type, XlChartType.Bubble, XlChartType.Bubble,
                XlChartType.Bubble3DEffect, XlChartType.Bubble3DEffect);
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
                        XlChartType.ColumnClustered, XlChartType.ThreeDColumnStacked100,
                        XlChartType.ThreeDColumn, XlChartType.ThreeDColumn);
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
            return Compare(type, XlChartType.ConeColClustered, XlChartType.ConeCol);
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
            return Compare(type, XlChartType.CylinderColClustered, XlChartType.CylinderCol);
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
                        XlChartType.DoughnutExploded, XlChartType.DoughnutExploded,
                        XlChartType.Doughnut, XlChartType.Doughnut);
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
                        XlChartType.Line, XlChartType.Line,
                        XlChartType.LineStacked, XlChartType.LineMarkersStacked100,
                        XlChartType.ThreeDLine, XlChartType.ThreeDLine);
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
                        XlChartType.Pie, XlChartType.Pie,
                        XlChartType.PieOfPie, XlChartType.BarOfPie,
                        XlChartType.ThreeDPie, XlChartType.ThreeDPie);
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
            return Compare(type, XlChartType.PyramidColClustered, XlChartType.PyramidCol);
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
            // RadarMarkers to RadarFilled and Radar are also excluded by IsSupported, so a radar
            // type reports as unsupported.
            return Compare(type,
                        XlChartType.RadarMarkers, XlChartType.RadarFilled,
                        XlChartType.Radar, XlChartType.Radar);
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
            // The whole stock range is excluded by IsSupported.
            return Compare(type, XlChartType.StockHLC, XlChartType.StockVOHLC);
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
            // The surface range lies within IsSupported's exclusion, and IsSurface does not check
            // support.
            return Compare(type, XlChartType.Surface, XlChartType.SurfaceTopViewWireframe);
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
                        XlChartType.XYScatterSmooth, XlChartType.XYScatterLinesNoMarkers,
                        XlChartType.XYScatter, XlChartType.XYScatter);
        }
        #endregion
    }

    #endregion
}
