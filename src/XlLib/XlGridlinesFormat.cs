using System;
using System.Xml.Serialization;

namespace Garvirel.XlLib
{
    /// <summary>Represents the gridline attributes of an Excel chart</summary>
    [Serializable]
    public class XlGridlinesFormat
    {
        #region //////////// Member Fields ////////////
        /// <summary>Indicates if the chart has major gridlines</summary>
        private bool _hasMajorGridlines;

        /// <summary>Indicates if the major gridlines are solid (unless HasMajorGridlines is false)</summary>
        private bool _majorGridlinesSolidBorder;

        /// <summary>Indicates if the major gridlines are thick instead of thin (unless HasMajorGridlines is false)</summary>
        private bool _majorGridlinesThickBorder;

        /// <summary>Indicates the color of the major gridlines</summary>
        private XlColor _majorGridlinesColor;

        /// <summary>Indicates if the chart has minor gridlines</summary>
        private bool _hasMinorGridlines;

        /// <summary>Indicates if the minor gridlines are solid (unless HasMinorGridlines is false)</summary>
        private bool _minorGridlinesSolidBorder;

        /// <summary>Indicates if the minor gridlines are thick instead of thin (unless HasMinorGridlines is false)</summary>
        private bool _minorGridlinesThickBorder;

        /// <summary>Indicates the color of the minor gridlines</summary>
        private XlColor _minorGridlinesColor;
        #endregion

        #region //////////// Constructors ////////////
        /// <summary>XlGridlinesFormat Constructor - Instantiates a generic version of this class</summary>
        /// <remarks>
        /// <para>This constructor creates the following default values:</para>
        /// <list type="bullet">
        ///   <item>
        ///     <term>HasMajorGridlines</term>
        ///     <description>true</description>
        ///   </item>
        ///   <item>
        ///     <term>MajorGridlinesSolidBorder</term>
        ///     <description>true</description>
        ///   </item>
        ///   <item>
        ///     <term>MajorGridlinesThickBorder</term>
        ///     <description>false</description>
        ///   </item>
        ///   <item>
        ///     <term>MajorGridlinesColor</term>
        ///     <description>XlColor.Automatic</description>
        ///   </item>
        ///   <item>
        ///     <term>HasMinorGridlines</term>
        ///     <description>false</description>
        ///   </item>
        ///   <item>
        ///     <term>MinorGridlinesSolidBorder</term>
        ///     <description>true</description>
        ///   </item>
        ///   <item>
        ///     <term>MinorGridlinesThickBorder</term>
        ///     <description>false</description>
        ///   </item>
        ///   <item>
        ///     <term>MinorGridlinesColor</term>
        ///     <description>XlColor.Automatic</description>
        ///   </item>
        /// </list>
        /// </remarks>
        public XlGridlinesFormat() : this(true, true, false, XlColor.Automatic) {}

        /// <summary>XlGridlinesFormat Constructor - Instantiates a simple version of this class</summary>
        /// <param name="hasMajorGridlines">Indicates if the chart has major gridlines</param>
        /// <param name="majorGridlinesSolidBorder">Indicates if the major gridline are solid (only relevant if you specify HasMajorGridlines as true)</param>
        /// <param name="majorGridlinesThickBorder">Indicates if the major gridlines are thick instead of thin (only relevant if you specify HasMajorGridlines as true)</param>
        /// <param name="majorGridlinesColor">Indicates the color of the major gridlines</param>
        /// <remarks>
        /// <para>This constructor creates the following default minor gridline values:</para>
        /// <list type="bullet">
        ///   <item>
        ///     <term>HasMinorGridlines</term>
        ///     <description>false</description>
        ///   </item>
        ///   <item>
        ///     <term>MinorGridlinesSolidBorder</term>
        ///     <description>true</description>
        ///   </item>
        ///   <item>
        ///     <term>MinorGridlinesThickBorder</term>
        ///     <description>false</description>
        ///   </item>
        ///   <item>
        ///     <term>MinorGridlinesColor</term>
        ///     <description>XlColor.Automatic</description>
        ///   </item>
        /// </list>
        /// </remarks>
        public XlGridlinesFormat(bool hasMajorGridlines, bool majorGridlinesSolidBorder, bool majorGridlinesThickBorder, XlColor majorGridlinesColor)
            : this(hasMajorGridlines, majorGridlinesSolidBorder, majorGridlinesThickBorder, majorGridlinesColor, false, true, false, XlColor.Automatic) {}

        /// <summary>XlGridlinesFormat Constructor - Instantiates a full version of this class</summary>
        /// <param name="hasMajorGridlines">Indicates if the chart has major gridlines</param>
        /// <param name="majorGridlinesSolidBorder">Indicates if the major gridlines are solid (only relevant if you specify HasMajorGridlines as true)</param>
        /// <param name="majorGridlinesThickBorder">Indicates if the major gridlines are thick instead of thin (only relevant if you specify an HasMajorGridlines as true)</param>
        /// <param name="majorGridlinesColor">Indicates the color of the major gridlines</param>
        /// <param name="hasMinorGridlines">Indicates if the chart has minor gridlines</param>
        /// <param name="minorGridlinesSolidBorder">Indicates if the minor gridlines are solid (only relevant if you specify HasMinorGridlines as true)</param>
        /// <param name="minorGridlinesThickBorder">Indicates if the minor gridlines are thick instead of thin (only relevant if you specify HasMinorGridlines as true)</param>
        /// <param name="minorGridlinesColor">Indicates the color of the minor gridlines</param>
        public XlGridlinesFormat(bool hasMajorGridlines, bool majorGridlinesSolidBorder, bool majorGridlinesThickBorder, XlColor majorGridlinesColor,
            bool hasMinorGridlines, bool minorGridlinesSolidBorder, bool minorGridlinesThickBorder, XlColor minorGridlinesColor) {
            // Values are stored as given; styling flags are kept even when the matching Has flag
            // is false, so they apply again if gridlines are turned back on.
            _hasMajorGridlines = hasMajorGridlines;
            _majorGridlinesSolidBorder = majorGridlinesSolidBorder;
            _majorGridlinesThickBorder = majorGridlinesThickBorder;
            _majorGridlinesColor = majorGridlinesColor;
            _hasMinorGridlines = hasMinorGridlines;
            _minorGridlinesSolidBorder = minorGridlinesSolidBorder;
            _minorGridlinesThickBorder = minorGridlinesThickBorder;
            _minorGridlinesColor = minorGridlinesColor;
        }
        #endregion

        /// <summary>Gets this instance as a string</summary>
        /// <returns>The string representation of this instance</returns>
        public override string ToString() {
            // Lists all eight fields in a fixed order, for logging and debugging.
            return "{HasMajorGridlines=" + _hasMajorGridlines +
                ", MajorGridlinesSolidBorder=" + _majorGridlinesSolidBorder +
                ", MajorGridlinesThickBorder=" + _majorGridlinesThickBorder +
                ", MajorGridlinesColor=" + _majorGridlinesColor +
                ", HasMinorGridlines=" + _hasMinorGridlines +
                ", MinorGridlinesSolidBorder=" + _minorGridlinesSolidBorder +
                ", MinorGridlinesThickBorder=" + _minorGridlinesThickBorder +
                ", MinorGridlinesColor=" + _minorGridlinesColor + "}";
        }

        #region //////////// Public Properties ////////////
        /// <summary>Gets or sets if the chart has major gridlines</summary>
        public bool HasMajorGridlines {
            get { return _hasMajorGridlines; }
            set { _hasMajorGridlines = value; }
        }

        /// <summary>Gets or sets if the major gridlines are solid (unless HasMajorGridlines is false)</summary>
        public bool MajorGridlinesSolidBorder {
            get { return _majorGridlinesSolidBorder; }
            set { _majorGridlinesSolidBorder = value; }
        }

        /// <summary>Gets or sets if the major gridlines are thick instead of thin (unless HasMajorGridlines is false)</summary>
        public bool MajorGridlinesThickBorder {
            get { return _majorGridlinesThickBorder; }
            set { _majorGridlinesThickBorder = value; }
        }

        /// <summary>Gets or sets the color of the major gridlines</summary>
        public XlColor MajorGridlinesColor {
            get { return _majorGridlinesColor; }
            set { _majorGridlinesColor = value; }
        }

        /// <summary>Gets or sets if the chart has minor gridlines</summary>
        public bool HasMinorGridlines {
            get { return _hasMinorGridlines; }
            set { _hasMinorGridlines = value; }
        }

        /// <summary>Gets or sets if the minor gridlines are solid (unless HasMinorGridlines is false)</summary>
        public bool MinorGridlinesSolidBorder {
            get { return _minorGridlinesSolidBorder; }
            set { _minorGridlinesSolidBorder = value; }
        }

        /// <summary>Gets or sets if the minor gridlines are thick instead of thin (unless HasMinorGridlines is false)</summary>
        public bool MinorGridlinesThickBorder {
            get { return _minorGridlinesThickBorder; }
            set { _minorGridlinesThickBorder = value; }
        }

        /// <summary>Gets or sets the color of the minor gridlines</summary>
        public XlColor MinorGridlinesColor {
            get { return _minorGridlinesColor; }
            set { _minorGridlinesColor = value; }
        }
        #endregion
    }
}
