/*
 * Names chart types as fixed integer codes rather than positions.
 */
namespace Garvirel.XlLib
{
    /// <summary>
    /// Specifies a chart type; each value equals Excel's own constant for that type, which
    /// <see cref="XlChartTypeInfo" /> relies on.
    /// </summary>
    [System.SerializableAttribute()]
    public enum XlChartType
    {
        /// <summary>
        /// The values are neither contiguous nor grouped in order, so code must not loop over a
        /// numeric range or use them as array indexes. Use Enum.GetValues or the named members
        /// instead.
        /// </summary>
        Area = 1, Line = 4, Pie = 5, Bubble = 15,
        ColumnClustered = 51, ColumnStacked = 52, ColumnStacked100 = 53,
        ThreeDColumnClustered = 54, ThreeDColumnStacked = 55, ThreeDColumnStacked100 = 56,
        BarClustered = 57, BarStacked = 58, BarStacked100 = 59,
        ThreeDBarClustered = 60, ThreeDBarStacked = 61, ThreeDBarStacked100 = 62,
        LineStacked = 63, LineStacked100 = 64, LineMarkers = 65, LineMarkersStacked = 66, LineMarkersStacked100 = 67,
        PieOfPie = 68, PieExploded = 69, ThreeDPieExploded = 70, BarOfPie = 71,
        XYScatterSmooth = 72, XYScatterSmoothNoMarkers = 73, XYScatterLines = 74, XYScatterLinesNoMarkers = 75,
        AreaStacked = 76, AreaStacked100 = 77, ThreeDAreaStacked = 78, ThreeDAreaStacked100 = 79,
        DoughnutExploded = 80, RadarMarkers = 81, RadarFilled = 82,
        Surface = 83, SurfaceWireframe = 84, SurfaceTopView = 85, SurfaceTopViewWireframe = 86,
        Bubble3DEffect = 87, StockHLC = 88, StockOHLC = 89, StockVHLC = 90, StockVOHLC = 91,
        CylinderColClustered = 92, CylinderColStacked = 93, CylinderColStacked100 = 94,
        CylinderBarClustered = 95, CylinderBarStacked = 96, CylinderBarStacked100 = 97, CylinderCol = 98,
        ConeColClustered = 99, ConeColStacked = 100, ConeColStacked100 = 101,
        ConeBarClustered = 102, ConeBarStacked = 103, ConeBarStacked100 = 104, ConeCol = 105,
        PyramidColClustered = 106, PyramidColStacked = 107, PyramidColStacked100 = 108,
        PyramidBarClustered = 109, PyramidBarStacked = 110, PyramidBarStacked100 = 111, PyramidCol = 112,
        /// <summary>
        /// These members carry negative codes, and casting them to int passes them through
        /// unchanged. Any range check on the codes must allow negative values.
        /// </summary>
        ThreeDArea = -4098, ThreeDColumn = -4100, ThreeDLine = -4101, ThreeDPie = -4102,
        Doughnut = -4120, Radar = -4151, XYScatter = -4169
    }
}
