/*
 * Draws a single-value gauge: a 270 degree dial with a shaded ring, a wedge proportional to Value
 * (clamped to 0..1) and a needle, with min and max labels under the dial's two ends. The chart
 * owns one data series holding one number. CustomSeriesInfo computes all geometry in
 * UpdateLayoutInternal and caches it in properties, and PaintInternal draws from that cache, so
 * layout has to run before painting. Until InitializeChart supplies the labels, only the empty
 * dial is drawn and RefreshChartData ignores new values.
 */
using Garvirel.Cafe.EspressoUI.Charts;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace Garvirel.Cafe.EspressoUI.CustomCharts
{
    [Serializable()]
    sealed class TachometerChart : Chart
    {
        /// <summary>
        /// Geometry of one concentric arc: its bounding square, its radius, and the pixel points
        /// where it begins and ends, all measured from the shared Midpoint.
        /// </summary>
        private struct ArcInfo
        {
            public ArcInfo (Point start, Point end, int radius, Rectangle bounds) : this()
            {
                Start = start;
                End = end;
                Radius = radius;
                Bounds = bounds;
            }
            public Point Start { get; set; }
            public Point End { get; set; }
            public int Radius { get; set; }
            public Rectangle Bounds { get; set; }
        }

        private class CustomSeriesInfo : SeriesInfo
        {
            internal CustomSeriesInfo(Chart parent) : base (parent) { }

            protected override void UpdateLayoutInternal()
            {
                // The grid layout is refreshed first because CalculateBounds reads the grid
                // position and size.
                if (Parent.Grid.IsDirty) { Parent.Grid.UpdateLayout(); }
                CalculateBounds();
            }

            private void CalculateBounds()
            {
                // Scale also sets the pen width, ring thickness and needle size; the int copy
                // truncates, so a Scale of 1.5 gives 1.
                Scale = Parent.AltScaleFactor;
                int scale = (int)Scale;

                // Calculate bounding rect for gauge
                int x = Parent.GridX + 1 + scale;
                // The gauge is inset from the grid by a few pixels plus the scale on every side so
                // the scaled outline pen stays inside the grid.
                int y = Parent.GridY + 2 + scale;
                int w = Parent.GridWidth - 4 - scale * 2;
                int h = Parent.GridHeight - 4 - scale * 2;

                // Resize bounding rect for gauge to make sure arcs are circular
                if (w > h)
                {
                    // The longer side is trimmed to the shorter one and the square is centred on
                    // it. For example, w=300 and h=200 move x right by 50 and set w=200, so the
                    // ellipse arcs become circles.
                    x += (w - h) / 2;
                    w = h;
                }
                else if (h > w)
                {
                    y += (h - w) / 2;
                    h = w;
                }

                // Ring thickness and the value-wedge inset grow with Scale: a Scale of 1.5 gives 4
                // and 5 pixels, and a Scale of 1 gives 2 and 2 after truncation.
                int outerRingWidth = (int)(Scale / 1.5f * 4);
                int valueArcInset = (int)(Scale / 1.5f + outerRingWidth);

                // Calculate arc variables
                Midpoint = new Point(x + w / 2, y + h / 2);
                // Angles are in degrees, clockwise from the positive x axis because screen y grows
                // downward. The dial starts at 135 (lower left), sweeps 270 through the top and
                // ends at 45 (lower right), leaving a 90 degree gap at the bottom.
                Angle = 45;
                StartAngle = 90 + Angle;
                SweepAngle = 360 - Angle * 2;
                OuterArc = CalculateBounds (x, y, w, h, StartAngle, 90 - Angle);
                InnerArc = CalculateBounds (x + outerRingWidth, y + outerRingWidth, w - 2 * outerRingWidth, h - 2 * outerRingWidth, StartAngle, 90 - Angle);
                // The wedge sweep is Value times 270. For example, Value 0.5 gives 135, so the
                // wedge ends at 270 degrees, pointing straight up.
                ValueSweepAngle = (float)(SweepAngle * Parent.Value);
                ValueArc = CalculateBounds (x + valueArcInset, y + valueArcInset, w - 2 * valueArcInset, h - 2 * valueArcInset, StartAngle, StartAngle + ValueSweepAngle);

                // Calculate arrow variables
                HandRadius = (w - outerRingWidth) / 2;
                HandLocation = GetPointOnCircle (Midpoint, HandRadius, StartAngle + ValueSweepAngle);

                // Painting is skipped when the inner arc radius is 4 pixels or less, which happens
                // when the grid is too small for the dial.
                PaintData = InnerArc.Radius > 4;
            }

            /// <summary>
            /// Builds an ArcInfo for a square rectangle. The radius is half the width, but the end
            /// points are placed around Midpoint, so the rectangle must be centred on Midpoint;
            /// every caller keeps this by insetting all sides equally.
            /// </summary>
            private ArcInfo CalculateBounds (int x, int y, int w, int h, double startAngle,double endAngle)
            {
                Rectangle bounds = new Rectangle (x, y, w, h);
                int radius = w / 2;
                Point start = GetPointOnCircle (Midpoint, radius, startAngle);
                Point end = GetPointOnCircle (Midpoint, radius, endAngle);
                return new ArcInfo (start, end, radius, bounds);
            }

            private Point GetPointOnCircle (Point pt, int r, double angle) { return GetPointOnCircle (pt.X, pt.Y, r, angle); }

            /// <summary>
            /// Converts polar coordinates in degrees to a pixel point; the int casts truncate
            /// toward zero instead of rounding.
            /// </summary>
            private Point GetPointOnCircle (int x, int y, int r, double angle)
            {
                double angleRad = Math.PI * angle / 180;
                int xr = (int)(x + Math.Cos (angleRad) * r);
                int yr = (int)(y + Math.Sin (angleRad) * r);
                return new Point (xr,yr);
            }

            protected override void PaintInternal (Graphics g)
            {
                if (!PaintData) { return; }

                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.SmoothingMode = SmoothingMode.AntiAlias;

                // The dial is drawn whenever it is large enough, but the labels, wedge and needle
                // wait until InitializeChart has run.
                PaintChartAxis (g);
                if (Parent.IsInitialized) {
                    PaintMinMaxLabels (g);
                    PaintSeriesValue (g);
                }                
            }

            private void PaintChartAxis (Graphics g)
            {
                TachometerChart parent = Parent;
                Color gridlines = System.Windows.Forms.ControlPaint.Dark (parent.GridLinesColor);
                Color gradstart = System.Windows.Forms.ControlPaint.Light (parent.GridBackColor);
                Color gradend = System.Windows.Forms.ControlPaint.Dark (parent.GridBackColor);

                using (GraphicsPath outpath = new GraphicsPath())
                using (GraphicsPath inpath = new GraphicsPath())
                using (Pen outline = new Pen (gridlines, Scale))
                using (Pen inline = new Pen (gridlines)) {
                    // Each path is the 270 degree arc closed by a straight chord between its end
                    // points, giving a dial with a flat bottom.
                    outpath.AddArc (OuterArc.Bounds, StartAngle, SweepAngle);
                    outpath.AddLine (OuterArc.End, OuterArc.Start);

                    inpath.AddArc (InnerArc.Bounds, StartAngle, SweepAngle);
                    inpath.AddLine (InnerArc.End, InnerArc.Start);

                    // The outer dial is shaded from a lightened grid background at the centre to a
                    // darkened one at the rim.
                    using (PathGradientBrush pgBrush = new PathGradientBrush (outpath)) {
                        pgBrush.CenterPoint = Midpoint;
                        pgBrush.CenterColor = gradstart;
                        pgBrush.SurroundColors = new Color[] { gradend };
                        g.FillPath (pgBrush, outpath);
                    }

                    g.DrawPath (outline, outpath);
                    g.DrawPath (inline, inpath);
                }
            }

            private void PaintMinMaxLabels (Graphics g)
            {
                ArcInfo bounds = OuterArc;
                Font labelfont = Parent.ChartFontLg;
                string minLabel = Parent.CategoryAxisDiscreteValues[0];
                string maxLabel = Parent.CategoryAxisDiscreteValues[1];
                SizeF minSize = g.MeasureString (minLabel, labelfont);
                SizeF maxSize = g.MeasureString (maxLabel, labelfont);
                // Each label is centred under its arc end, then clamped so the min label starts no
                // further left than the dial and the max label ends no further right.
                float minLeft = Math.Max (bounds.Bounds.Left, bounds.Start.X - minSize.Width / 2);
                float maxLeft = Math.Min (bounds.Bounds.Right - maxSize.Width, bounds.End.X - maxSize.Width / 2);
                // The labels sit just below the arc ends, offset by Scale but by no more than 4
                // pixels.
                float top = bounds.Start.Y + Math.Min(Scale,4);

                using (Brush b = new SolidBrush (Parent.ForeColor)) {
                    g.DrawString (minLabel, labelfont, b, minLeft, top);
                    // When a narrow dial leaves no room for both labels, the max label is dropped
                    // instead of overlapping the min label.
                    if (minLeft + minSize.Width < maxLeft) {
                        g.DrawString (maxLabel, labelfont, b, maxLeft, top);
                    }
                }
            }

            private void PaintSeriesValue (Graphics g)
            {
                // The colours come from palette entry 0, which matches the single data series.
                Color fill = ColorPalette.GetFillColor (0);
                Color border = ColorPalette.GetBorderColor (0);
                Color grad1 = System.Windows.Forms.ControlPaint.LightLight (fill);
                Color grad2 = fill;
                Color grad3 = System.Windows.Forms.ControlPaint.Dark (fill);

                // Paint colored portion of gauge
                if (Parent.Value != 0) {
                    using (GraphicsPath path = new GraphicsPath())
                    using (Pen outline = new Pen (border)) {
                        // The wedge is a pie slice that runs from Midpoint out to the value arc,
                        // around it, and back to Midpoint.
                        path.AddLine (Midpoint, ValueArc.Start);
                        path.AddArc (ValueArc.Bounds, StartAngle, ValueSweepAngle);
                        path.AddLine (ValueArc.End, Midpoint);

                        using (PathGradientBrush pgBrush = new PathGradientBrush (path)) {
                            pgBrush.CenterPoint = Midpoint;
                            pgBrush.CenterColor = grad2;
                            pgBrush.SurroundColors = new Color[] { grad1 };
                            g.FillPath (pgBrush, path);
                        }
                        g.DrawPath (outline, path);
                    }
                }

                // Paint "hand" on gauge at current point
                using (GraphicsPath path = new GraphicsPath())
                using (Pen outline = new Pen (border)) {
                    // The needle is a half circle of radius Scale*4 behind the centre, on the side
                    // away from the tip, joined to HandLocation by two straight edges. The arc
                    // starts at angle+90 and sweeps 180 degrees to end at p2, which is why the
                    // lines run p2, tip, p1.
                    int r = (int)(Scale * 4);
                    int x = Midpoint.X - r;
                    int y = Midpoint.Y - r;
                    int d = r * 2;
                    Point p1 = GetPointOnCircle (Midpoint, r, StartAngle + ValueSweepAngle + 90);
                    Point p2 = GetPointOnCircle (Midpoint, r, StartAngle + ValueSweepAngle - 90);
                    path.AddArc (x, y, d, d, StartAngle + ValueSweepAngle + 90, 180);
                    path.AddLine (p2, HandLocation);
                    path.AddLine (HandLocation, p1);

                    using (PathGradientBrush pgBrush = new PathGradientBrush (path)) {
                        pgBrush.CenterPoint = Midpoint;
                        pgBrush.CenterColor = grad3;
                        pgBrush.SurroundColors = new Color[] { grad2 };
                        g.FillPath (pgBrush, path);
                    }
                    g.DrawPath (outline, path);
                }
            }

            private ArcInfo OuterArc { get; set; }
            private ArcInfo InnerArc { get; set; }
            private ArcInfo ValueArc { get; set; }

            private Point Midpoint { get; set; }
            private int Width { get; set; }
            private float Angle { get; set; }
            private float StartAngle { get; set; }
            private float SweepAngle { get; set; }
            private float ValueSweepAngle { get; set; }
            private int HandRadius { get; set; }
            private Point HandLocation { get; set; }
            private float Scale { get; set; }
            public bool PaintData { get; private set; }

            /// <summary>
            /// Hides the base Parent with a typed cast so TachometerChart members can be reached;
            /// it assumes the series was built with a TachometerChart parent, as InitializeOther
            /// does.
            /// </summary>
            private new TachometerChart Parent { get { return (TachometerChart)base.Parent; } }
        }

        #region Constructors

        public TachometerChart ()
        {
            InitializeComponent ();
            InitializeOther ();
            // The chart starts uninitialised, so the labels, wedge and needle stay hidden and
            // RefreshChartData is ignored until InitializeChart is called.
            IsInitialized = false;
        }

        private void InitializeComponent ()
        {
            SuspendLayout ();
            // 
            // Chart specific settings
            // 
            CategoryAxisDiscreteValues = new string[] { "MIN", "MAX" };
            GridBorderStyle = System.Windows.Forms.Border3DStyle.RaisedInner;
            Name = "TachometerChart";
            ShowLegend = false;
            ShowSecondaryAxis = true;
            ShowTitle = false;
            Size = new System.Drawing.Size (480, 320);
            Title = "";
            ResumeLayout (false);            
        }

        private void InitializeOther ()
        {
            // 
            // Series settings
            // 
            Animation.PaintLegend = false;
            Animation.PaintAxes = false;

            // The custom series info takes over painting. The single data series holds exactly one
            // value, and the Value property reads and writes it at index 0.
            Series = new CustomSeriesInfo (this);

            AddDataSeries ("Value");
            DataSeries.Values = new double[1] { 0 };
        }

        #endregion

        #region Updating Methods

        // Reinitializes the chart with new min and max labels
        public void InitializeChart (string minValueLabel, string maxValueLabel)
        {
            // PaintMinMaxLabels reads indexes 0 and 1, so exactly two labels are stored; this
            // method sets no new value and does not repaint.
            CategoryAxisDiscreteValues = new string[] { minValueLabel, maxValueLabel };
            IsInitialized = true;
        }

        public void RefreshChartData (double value)
        {
            // Values passed before InitializeChart are dropped, not stored for later.
            if (IsInitialized) { Value = value; }
        }

        #endregion

        #region Properties

        [System.ComponentModel.Browsable (false)]
        public bool IsInitialized { get; private set; }

        [System.ComponentModel.Browsable (false)]
        public double Value
        {
            get { return DataSeries.Values[0]; }
            set
            {
                // Clamped to 0..1 because the value scales the 270 degree sweep; for example, 1.3
                // becomes 1 and -0.2 becomes 0. Nothing is redrawn unless the clamped value
                // differs from the stored one.
                value = Math.Min (Math.Max (0, value), 1);
                if (DataSeries.Values[0] != value) {
                    DataSeries.Values[0] = value;
                    // The series is marked dirty because its cached wedge sweep and needle
                    // position were computed from the old value.
                    Series.SetDirty (false);
                    Refresh();
                }
            }
        }

        private DataSeries DataSeries { get { return base.DataSeries[0]; } }

        #endregion
    }
}
