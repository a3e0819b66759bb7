using System;

namespace Garvirel.XlLib
{
    /// <summary>Represents the attributes for an axis title</summary>
    [Serializable]
    public class XlAxisTitleFormat
    {
        #region //////////// Constants and Statics ////////////
        /// <summary>Indicates the default font - Arial, size 10</summary>
        public static readonly XlFont DefaultFont = new XlFont("Arial", 10, false, true, false);

        /// <summary>Indicates the default alignment - Center-Center aligned</summary>
        public static readonly XlTextAlignment DefaultAlignment = new XlTextAlignment(XlHAlign.Center, XlVAlign.Center);
        #endregion

        #region //////////// Member Fields ////////////
        /// <summary>Specifies the title</summary>
        private string _caption;

        /// <summary>Specifies the font format of the title</summary>
        private XlFont _font;

        /// <summary>Specifies the alignment of the title</summary>
        private XlTextAlignment _textAlignment;

        /// <summary>Specifies the text orientation of the title (angle in degrees) in Excel's coordinate system</summary>
        private int _textOrientation;

        /// <summary>Specifies if the title is printed with a shadow</summary>
        private bool _shadow;

        /// <summary>Specifies the left position (in points) from the edge of the chart. Use double.NaN for auto-sizing</summary>
        private double _left;

        /// <summary>Specifies the top position (in points) from the edge of the chart. Use double.NaN for auto-sizing</summary>
        private double _top;
        #endregion

        #region //////////// Constructors ////////////

        /// <summary>XlAxisTitleFormat Constructor - Instantiates a generic version of this class</summary>
        /// <remarks>
        /// <para>This constructor creates the following default values:</para>
        /// <list type="bullet">
        ///   <item>
        ///     <term>Caption</term>
        ///     <description>null</description>
        ///   </item>
        ///   <item>
        ///     <term>Font</term>
        ///     <description>Arial, normal, 10 points</description>
        ///   </item>
        ///   <item>
        ///     <term>TextAlignment</term>
        ///     <description>Vertical = Center, Horizontal = Center</description>
        ///   </item>
        ///   <item>
        ///     <term>TextOrientation</term>
        ///     <description>0 degrees</description>
        ///   </item>
        ///   <item>
        ///     <term>Shadow</term>
        ///     <description>false</description>
        ///   </item>
        ///   <item>
        ///     <term>Left / Top</term>
        ///     <description>double.NaN (auto-sized)</description>
        ///   </item>
        /// </list>
        /// </remarks>
        public XlAxisTitleFormat() : this(null) {}

        /// <summary>XlAxisTitleFormat Constructor - Instantiates a simple version of this class</summary>
        /// <param name="caption">The title of the axis</param>
        /// <remarks>
        /// <para>After executing this constructor, the following values will be:</para>
        /// <list type="bullet">
        ///   <item>
        ///     <term>Caption</term>
        ///     <description>caption</description>
        ///   </item>
        ///   <item>
        ///     <term>Font</term>
        ///     <description>Arial, normal, 10 points</description>
        ///   </item>
        ///   <item>
        ///     <term>TextAlignment</term>
        ///     <description>Vertical = Center, Horizontal = Center</description>
        ///   </item>
        ///   <item>
        ///     <term>TextOrientation</term>
        ///     <description>0 degrees</description>
        ///   </item>
        ///   <item>
        ///     <term>Shadow</term>
        ///     <description>false</description>
        ///   </item>
        ///   <item>
        ///     <term>Left / Top</term>
        ///     <description>double.NaN (auto-sized)</description>
        ///   </item>
        /// </list>
        /// </remarks>
        public XlAxisTitleFormat(string caption) : this(caption, 0) {}

        /// <summary>XlAxisTitleFormat Constructor - Instantiates a simple version of this class</summary>
        /// <param name="caption">The title of the axis</param>
        /// <param name="font">The font definition for the title (See XlFont class)</param>
        /// <param name="textAlignment">The alignment of the title (See XlTextAlignment class)</param>
        /// <remarks>
        /// <para>After executing this constructor, the following value defaults will apply:</para>
        /// <list type="bullet">
        ///   <item>
        ///     <term>TextOrientation</term>
        ///     <description>0 degrees</description>
        ///   </item>
        ///   <item>
        ///     <term>Shadow</term>
        ///     <description>false</description>
        ///   </item>
        ///   <item>
        ///     <term>Left / Top</term>
        ///     <description>double.NaN (auto-sized)</description>
        ///   </item>
        /// </list>
        /// </remarks>
        public XlAxisTitleFormat(string caption, XlFont font, XlTextAlignment textAlignment) : this(caption, font, textAlignment, 0) {}

        /// <summary>XlAxisTitleFormat Constructor - Instantiates a simple version of this class</summary>
        /// <param name="caption">The title of the axis</param>
        /// <param name="textOrientation">Specifies the text orientation of the title in Excel's coordinate system (ranges from -90 to 90 degrees)</param>
        /// <remarks>
        /// <para>After executing this constructor, the following values will be:</para>
        /// <list type="bullet">
        ///   <item>
        ///     <term>Caption</term>
        ///     <description>caption</description>
        ///   </item>
        ///   <item>
        ///     <term>Font</term>
        ///     <description>Arial, normal, 10 points</description>
        ///   </item>
        ///   <item>
        ///     <term>TextAlignment</term>
        ///     <description>Vertical = Center, Horizontal = Center</description>
        ///   </item>
        ///   <item>
        ///     <term>TextOrientation</term>
        ///     <description>textOrientation</description>
        ///   </item>
        ///   <item>
        ///     <term>Shadow</term>
        ///     <description>false</description>
        ///   </item>
        ///   <item>
        ///     <term>Left / Top</term>
        ///     <description>double.NaN (auto-sized)</description>
        ///   </item>
        /// </list>
        /// </remarks>
        public XlAxisTitleFormat(string caption, int textOrientation) : this(caption, DefaultFont, DefaultAlignment, textOrientation) {}

        /// <summary>XlAxisTitleFormat Constructor - Instantiates a simple version of this class</summary>
        /// <param name="caption">The title of the axis</param>
        /// <param name="font">The font definition for the title (See XlFont class)</param>
        /// <param name="textAlignment">The alignment of the title (See XlTextAlignment class)</param>
        /// <param name="textOrientation">Specifies the text orientation of the title in Excel's coordinate system (ranges from -90 to 90 degrees)</param>
        /// <remarks>
        /// <para>After executing this constructor, the following value defaults will apply:</para>
        /// <list type="bullet">
        ///   <item>
        ///     <term>Shadow</term>
        ///     <description>false</description>
        ///   </item>
        ///   <item>
        ///     <term>Left / Top</term>
        ///     <description>double.NaN (auto-sized)</description>
        ///   </item>
        /// </list>
        /// </remarks>
        public XlAxisTitleFormat(string caption, XlFont font, XlTextAlignment textAlignment, int textOrientation)
            : this(caption, font, textAlignment, textOrientation, false, double.NaN, double.NaN) {}

        /// <summary>XlAxisTitleFormat Constructor - Instantiates a full version of this class</summary>
        /// <remarks>
        /// <para>The <i>textOrientation</i> parameter ranges from -90 to 90 degrees and shouldn't be confused with degrees in Axis definitions. In terms of Axis orientation, 180 degrees implies backwards text.</para>
        /// </remarks>
        /// <param name="caption">The title of the axis</param>
        /// <param name="font">The font definition for the title (See XlFont class)</param>
        /// <param name="textAlignment">The alignment of the title (See XlTextAlignment class)</param>
        /// <param name="textOrientation">The text orientation of the title in Excel's coordinate system (ranges from -90 to 90 degrees)</param>
        /// <param name="shadow">Specifies whether or not the axis title should have a shadow printed for it</param>
        /// <param name="top">The top position of the title (in points) from the top edge of the chart (set to double.NaN for auto-sizing)</param>
        /// <param name="left">The left position of the title (in points) from the left edge of the chart (set to double.NaN for auto-sizing)</param>
        public XlAxisTitleFormat(string caption, XlFont font, XlTextAlignment textAlignment, int textOrientation, bool shadow, double top, double left) {
            _caption = caption;
            _font = font;
            _textAlignment = textAlignment;
            // Orientation is clamped to -90..90, e.g. 120 is stored as 90 and -135 as -90.
            _textOrientation = (textOrientation < -90 ? -90 : (textOrientation > 90 ? 90 : textOrientation));
            _shadow = shadow;
            // Parameters come in top, left order, unlike the property order; NaN leaves the
            // position to automatic sizing.
            _top = top;
            _left = left;
        }
        #endregion

        /// <summary>Gets this instance as a string</summary>
        /// <returns>The string representation of this instance</returns>
        public override string ToString() {
            return "{Caption=" + _caption +
                ", Font=" + _font +
                ", TextAlignment=" + _textAlignment +
                ", TextOrientation=" + _textOrientation +
                ", Shadow=" + _shadow +
                ", Top=" + _top +
                ", Left=" + _left + "}";
        }

        #region //////////// Public Properties ////////////
        /// <summary>Gets or sets the title</summary>
        public string Caption {
            get { return _caption; }
            set { _caption = value; }
        }

        /// <summary>Gets or sets the font format of the title</summary>
        public XlFont Font {
            get { return _font; }
            set { _font = value; }
        }

        /// <summary>Gets or sets the alignment of the title</summary>
        public XlTextAlignment TextAlignment {
            get { return _textAlignment; }
            set { _textAlignment = value; }
        }

        /// <summary>Gets or sets the text orientation of the title in Excel's coordinate system (ranges from -90 to 90 degrees)</summary>
        public int TextOrientation {
            get { return _textOrientation; }
            // The setter clamps the same way as the constructor, so the stored value always stays
            // within -90..90.
            set { _textOrientation = (value < -90 ? -90 : (value > 90 ? 90 : value)); }
        }

        /// <summary>Gets or sets whether or not the axis title should have a shadow printed for it</summary>
        public bool Shadow {
            get { return _shadow; }
            set { _shadow = value; }
        }

        /// <summary>Gets or sets the left position of the title (in points) from the left edge of the chart (set to double.NaN for auto-sizing)</summary>
        public double Left {
            get { return _left; }
            set { _left = value; }
        }

        /// <summary>Gets or sets the top position of the title (in points) from the top edge of the chart (set to double.NaN for auto-sizing)</summary>
        public double Top {
            get { return _top; }
            set { _top = value; }
        }
        #endregion
    }
}
