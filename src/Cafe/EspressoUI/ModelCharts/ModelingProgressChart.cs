/*
 * Extends the manufacturer summary bar chart with a progress header: a title, four labeled text
 * values and a row of four tachometer dials. The dials show how far scenario, iteration, model
 * year and manufacturer have advanced. Each refresh clears the text, then fills it and the dial
 * values from a ModelingProgressInfo and records the matching filters. After that the base chart
 * draws the summary bars for that manufacturer and year. On OnLayoutUpdated the text is measured,
 * the grid's top padding is raised to reserve the header band, and the dials are sized to fit
 * inside it. The label, value and dial arrays are parallel, in the order of Labels.
 */
using Garvirel.Cafe.EspressoUI.Charts;
using Garvirel.Cafe.Generic;
using Garvirel.Cafe.Model;
using Garvirel.Cafe.ModelSettings;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Garvirel.Cafe.EspressoUI.ModelCharts
{
    [Serializable]
    internal class ModelingProgressChart : ManufacturerSummaryChart
    {
        #region Labels
        static private readonly string   TitleLabel = "Modeling Progress";
        static private readonly string[] Labels = new[]
        {
            "Scenario:",
            "Iteration:",
            "Model Year:",
            "Manufacturer:"
        };
        #endregion Labels

        #region Runtime Variables
        private RectangleF _titleBounds;
        /// <summary>
        /// Sized from Labels.Length so these bounds stay parallel with _progress and _dials.
        /// </summary>
        private RectangleF[] _labelBounds = new RectangleF[Labels.Length];
        private RectangleF[] _progressBounds = new RectangleF[Labels.Length];
        private string[] _progress;
        private TachometerChart[] _dials;
        #endregion Runtime Variables

        #region Constructor
        public ModelingProgressChart()
        {
            InitializeComponent();
            // Added for EUI.
            InitializeOther();
        }
        #endregion Constructor

        #region Inits
        private void InitializeComponent()
        {
            SuspendLayout();
			// 
			// ModelingProgressChart
			// 
			DisableContextMenu = true;
            GridBorderStyle = Border3DStyle.RaisedInner;
            LMBTrackVTravel = false;
            Name = "ModelingProgressChart";
            RMBTrackHTravel = false;
            ShowLegend = false;
            ShowTitle = false;
            Size = new Size(480, 320);
            TabStop = true;
            Title = "Modeling Progress";
            ResumeLayout(false);

        }
        private void InitializeOther()
        {
            _progress = new string[Labels.Length];
            _dials = new TachometerChart[Labels.Length];
            for (int i = 0; i < _dials.Length; i++)
            {
                // Each dial starts hidden with zero bounds; UpdateTachometerLayout later gives it
                // a size and decides its visibility. Mouse tracking, arrow keys, selection and the
                // context menu are turned off on every dial.
                var tc = new TachometerChart()
                {
                    GridBorderStyle = Border3DStyle.RaisedInner,
                    GridPadding = new Padding(0),
                    LMBTrackHTravel = false,
                    LMBTrackVTravel = false,
                    RMBTrackHTravel = false,
                    RMBTrackVTravel = false,
                    TrackArrowKeys = false,
                    SelectOnMouseClick = false,
                    DisableContextMenu = true,
                    ShowGridLines = false,
                    Font = new Font(Font.FontFamily, Font.Size + 2),
                    TabStop = false,
                    TabIndex = i,
                    Visible = false
                };
                tc.SetBounds(0, 0, 0, 0);
                _dials[i] = tc;
                Controls.Add(tc);
            }
        }
        #endregion Inits

        #region Chart Update Methods
        protected override void InitializeChartInternal()
        {
            // Each dial gets its start and end labels. With 3 scenarios the scenario dial reads
            // "Base" to "Alt2"; with one it reads "Base" to "Base".
            _dials[0].InitializeChart(
                "Base", 
                _scenCount == 1 ? 
                "Base" : "Alt" + (_scenCount - 1).ToString());
            
            _dials[1].InitializeChart(
                "1",
                _iterCount.ToString());
            
            _dials[2].InitializeChart(
                _minYear.ToString(),
                _maxYear.ToString());
            
            // Reads the first and last manufacturer, so the industry must hold at least one.
            _dials[3].InitializeChart(
                _data.Manufacturers[0].ProperName,
                _data.Manufacturers[_mfrCount - 1].ProperName);
        }
        #endregion Update Methods

        #region Darwing Methods and Force Layout method
        protected override void OnLayoutUpdated(EventArgs e)
        {
            UpdateLayout();
            base.OnLayoutUpdated(e);
        }

        private void UpdateLayout()
        {
            using (var g = CreateGraphics())
            {
                float right, top;
                var x = 8f;
                var y = 8f;
                var spacing = CalcLabelSpacing();

                // title
                var size = g.MeasureString(TitleLabel, TitleFont);
                _titleBounds = new RectangleF(x, y, size.Width, size.Height);
                y += _titleBounds.Height + spacing;

                // key categories
                size = g.MeasureString(Labels[0], ChartFontLg);
                // All labels share the widest and tallest measured size, so the value column lines
                // up.
                for (int i = 1; i < Labels.Length; i++)
                {
                    var s = g.MeasureString(Labels[i], ChartFontLg);
                    size.Width = Math.Max(size.Width, s.Width);
                    size.Height = Math.Max(size.Height, s.Height);
                }
                for (int i = 0; i < Labels.Length; i++)
                {
                    _labelBounds[i] = new RectangleF(x, y, size.Width, size.Height);
                    y += _labelBounds[i].Height + spacing;
                }

                // key values
                if (_progress != null)
                {
                    size = g.MeasureString(_progress[0], ChartFontLg);

                    for (int i = 1; i < _progress.Length; i++)
                    {
                        var s = g.MeasureString(_progress[i], ChartFontLg);
                        size.Width = Math.Max(size.Width, s.Width);
                        size.Height = Math.Max(size.Height, s.Height);
                    }
                    for (int i = 0; i < _progress.Length; i++)
                    {
                        // Values start 4 units right of their label plus half of AltScaleFactor,
                        // capped at 4. For example, an AltScaleFactor of 6 gives a total gap of 7.
                        right = _labelBounds[i].Right + 4 + Math.Min((AltScaleFactor / 2), 4);
                        top = _labelBounds[i].Top;
                        _progressBounds[i] = new RectangleF(right, top, size.Width, size.Height);
                    }
                }


                // save space for the dials' imagery
                var grdPad = GridPadding;
                // Moving the grid's top below the last label row makes the base chart's plot area
                // start under the header.
                grdPad.Top = (int)y + 1;
                GridPadding = grdPad;
            }

            // update bounds on tachs and cause repaint
            UpdateTachometerLayout();
            Invalidate();
        }

        private void UpdateTachometerLayout()
        {
            if (_dials == null) return;

            var spacing = CalcLabelSpacing();
            var bottom = _titleBounds.Bottom;
            // Dial size is the band height from the title bottom to the grid top, less two
            // spacings. E.g. grid top 120, title bottom 30 and spacing 4 give 82, so the four
            // dials start at GridBounds.Right - 328 and end flush right.
            var dialSz = (int)Math.Floor(GridPadding.Top - bottom - (spacing * 2));
            var x = GridBounds.Right - (dialSz * _dials.Length);
            var y = (int)Math.Floor(bottom + (spacing * 2));

            for (int i = 0; i < _dials.Length; i++)
            {
                var dial = _dials[i];
                // A dial is shown only after initialization and only while the dial row starts
                // right of the value text, so on a narrow control the dials are hidden instead of
                // overlapping the labels.
                dial.Visible = IsInitialized && _progressBounds[0].Right < x;
                dial.SetBounds(x, y, dialSz, dialSz);
                x += dialSz;
                dial.Refresh();
            }
        }

        #endregion Darwing Layout Method

        #region Refresh Progress Method
        /// <summary>
        /// The labels are cleared before the argument checks, so an uninitialized chart or a null
        /// progress shows empty values.
        /// </summary>
        public override void RefreshChartData(ModelingProgressInfo progress)
        {
            // restore progress labels...
            RefreshPorgressLabels();

            // check arguments...
            if (!IsInitialized || progress == null)
                return;

            #region Progress Labels
            // scenario
            if (progress.Scenario != null)
            {
                _scenFilter = progress.Scenario.Index;
                _progress[0] = _scenFilter == 0 ? "Baseline" : "Alternative " + _scenFilter;
                // Dial values are fractions of their range, e.g. scenario index 1 of 3 scenarios
                // gives 2/3.
                _dials[0].Value = (_scenFilter + 1d) / _scenCount;
            }

            // iteration
            if (progress.Iteration != null)
            {
                _iterFilter = progress.Iteration.Value;
                // Iteration 1 is labeled "(Ref)" and any other "(Alt)". The iteration is divided
                // directly by the count, e.g. 2 of 4 gives 0.5.
                _progress[1] = string.Format("{0} {1}", _iterFilter, _iterFilter == 1 ? "(Ref)" : "(Alt)");
                _dials[1].Value = (double)_iterFilter / _iterCount;
            }

            // model year
            if (progress.ModelYear != null)
            {
                _yearFilter = progress.ModelYear.Value;
                _progress[2] = _yearFilter.ToString();
                // E.g. 2025 in a 2020 to 2030 run gives 6/11.
                _dials[2].Value = (_yearFilter - _minYear + 1d) / _yearCount;
            }

            // manufacturer
            if (progress.Manufacturer != null)
            {
                _mfrFilter = progress.Manufacturer.Index;
                // The manufacturer text carries the suffix for the current _rcFilter class.
                _progress[3] = progress.Manufacturer.ProperName + ChartFilters.RegClassSuffix[_rcFilter];
                _dials[3].Value = (_mfrFilter + 1d) / _mfrCount;
            }
            #endregion Progress Labels

            // update the managufacturer summary chart
            base.RefreshChartData(progress);
        }
        #endregion Refresh Progress method

        #region Paint Method
        protected override void OnPaint(PaintEventArgs e)
        {
            // Header text is drawn before the base class paints the chart.
            PaintProgressLabels(e.Graphics);
            base.OnPaint(e);
        }

        private void PaintProgressLabels(Graphics g)
        {
            using (var brush = new SolidBrush(ForeColor))
            {
                g.DrawString(TitleLabel, TitleFont, brush, _titleBounds);
                for (int i = 0; i < Labels.Length; i++)
                {
                    g.DrawString(Labels[i], ChartFontLg, brush, _labelBounds[i]);
                    g.DrawString(_progress[i], ChartFontLg, brush, _progressBounds[i]);
                }
            }
        }
        private void RefreshPorgressLabels()
        {
            for (int i = 0; i < _progress.Length; i++)
                _progress[i] = string.Empty;
        }
        #endregion Paint Method

        #region Sizing and Spacing methods
        private float CalcLabelSpacing()
        {
            // Spacing is a third of AltScaleFactor, capped at 4; e.g. 9 gives 3 and 15 gives 4.
            return Math.Min(AltScaleFactor / 3, 4);
        }
        #endregion Sizing and Spacing methods
    }
}
