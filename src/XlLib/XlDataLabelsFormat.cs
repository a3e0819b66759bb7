namespace Garvirel.XlLib
{
    #region XlDataLabelsFormat

    /// <summary>
    /// Describes the format of data labels on a <see cref="XlDataSeries" />.
    /// </summary>
    /// <version>1.1 2.2002</version>
    [System.SerializableAttribute()]
    public class XlDataLabelsFormat
    {
        #region Fields
        /// <summary>
        /// The default label <see cref="XlFont" />.
        /// </summary>
        public static readonly XlFont DefaultFont = new XlFont("Arial", 10);

        /// <summary>
        /// The default label <see cref="XlTextAlignment" />.
        /// </summary>
        public static readonly XlTextAlignment DefaultAlignment = new XlTextAlignment(XlHAlign.Center, XlVAlign.Center);

        /// <summary>
        /// When a format is built through the shorter constructors, the values stored in these
        /// fields follow the defaults chosen there.
        /// </summary>
        private XlFont _font;
        private string _numberFormat;
        private bool _numberFormatLinked;
        private XlTextAlignment _textAlignment;
        private int _textOrientation;
        private bool _shadow;
        private bool _showCategoryName;
        private bool _showLegendKey;
        private bool _showPercentage;
        private bool _showSeriesName;
        private bool _showValue;
        #endregion

        #region Constructors
        /// <summary>
        /// Creates a new instance of the <see cref="XlDataLabelsFormat" /> class.
        /// </summary>
        public XlDataLabelsFormat() : this(DefaultFont, null) { }

        /// <summary>
        /// Creates a new instance of the <see cref="XlDataLabelsFormat" /> class.
        /// </summary>
        /// <param name="font">The default label font.</param>
        /// <param name="numberFormat">The default label number format.</param>
        public XlDataLabelsFormat(XlFont font, string numberFormat)
            : this(font, numberFormat, DefaultAlignment, 0) { }

        /// <summary>
        /// Creates a new instance of the <see cref="XlDataLabelsFormat" /> class.
        /// </summary>
        /// <param name="font">The default label font.</param>
        /// <param name="numberFormat">The default label number format.</param>
        /// <param name="textAlignment">The default label text alignment.</param>
        /// <param name="textOrientation">The default label text orientation, in
        /// degrees.</param>
        public XlDataLabelsFormat(XlFont font, string numberFormat, 
            XlTextAlignment textAlignment, int textOrientation)
            : this(font, numberFormat, numberFormat == null || numberFormat.Trim() == "", 
            textAlignment, textOrientation, false, false, false, false, false, true) { }

        /// <summary>
        /// Creates a new instance of the <see cref="XlDataLabelsFormat" /> class.
        /// </summary>
        /// <param name="font">The default label font.</param>
        /// <param name="numberFormat">The default label number format.</param>
        /// <param name="numberFormatLinked">true to link the number format to the
        /// value cells; <c>false</c> otherwise.</param>
        /// <param name="textAlignment">The default label text alignment.</param>
        /// <param name="textOrientation">The default label text orientation, in
        /// degrees.</param>
        /// <param name="shadow">true to apply a shadow to new data labels; <c>false</c>
        /// otherwise.</param>
        /// <param name="showCategoryName">true to show the category name with
        /// new data labels; <c>false</c> otherwise.</param>
        /// <param name="showLegendKey">true to show the legend key with
        /// new data labels; <c>false</c> otherwise.</param>
        /// <param name="showPercentage">true to show the percentage with
        /// new data labels; <c>false</c> otherwise.</param>
        /// <param name="showSeriesName">true to show the series name with
        /// new data labels; <c>false</c> otherwise.</param>
        /// <param name="showValue">true to show the numeric value with
        /// new data labels; <c>false</c> otherwise.</param>
        public XlDataLabelsFormat(XlFont font, string numberFormat, 
            bool numberFormatLinked, XlTextAlignment textAlignment, 
            int textOrientation, bool shadow, bool showCategoryName, 
            bool showLegendKey, bool showPercentage, bool showSeriesName, 
            bool showValue)
        {
            _font = font;
            _numberFormat = numberFormat;
            _numberFormatLinked = numberFormatLinked;
            _textAlignment = textAlignment;
            _textOrientation = textOrientation;
            _shadow = shadow;
            _showCategoryName = showCategoryName;
            _showLegendKey = showLegendKey;
            _showPercentage = showPercentage;
            _showSeriesName = showSeriesName;
            _showValue = showValue;
        }
        #endregion

        #region Type_Overrides
        /// <summary>
        /// Provides a human-readable representation of this instance.
        /// </summary>
        /// <returns>A <see cref="T:System.String" />.</returns>
        public override string ToString()
        {
            // Concatenating a null font or number format prints as an empty string, so no null
            // check is needed.
            return "{" +
                "Font=" + _font + ", " +
                "NumberFormat=" + _numberFormat + ", " +
                "NumberFormatLinked=" + _numberFormatLinked + ", " +
                "TextAlignment=" + _textAlignment + ", " +
                "TextOrientation=" + _textOrientation + ", " +
                "Shadow=" + _shadow + ", " +
                "ShowCategoryName=" + _showCategoryName + ", " +
                "ShowLegendKey=" + _showLegendKey + ", " +
                "ShowPercentage=" + _showPercentage + ", " +
                "ShowSeriesName=" + _showSeriesName + ", " +
                "ShowValue=" + _showValue +
                "}";
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the default label <see cref="XlFont" />.
        /// </summary>
        public XlFont Font
        {
            get { return _font; }
            set { _font = value; }
        }

        /// <summary>
        /// Gets or sets the default label number format.
        /// </summary>
        public string NumberFormat
        {
            get { return _numberFormat; }
            set { _numberFormat = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the number format is linked
        /// to the value cells or not.
        /// </summary>
        public bool NumberFormatLinked
        {
            get { return _numberFormatLinked; }
            set { _numberFormatLinked = value; }
        }

        /// <summary>
        /// Gets or sets the default label text alignment.
        /// </summary>
        public XlTextAlignment TextAlignment
        {
            get { return _textAlignment; }
            set { _textAlignment = value; }
        }

        /// <summary>
        /// Gets or sets the default label text orientation, in degrees.
        /// Values are clamped to [-90, 90].
        /// </summary>
        public int TextOrientation
        {
            get { return _textOrientation; }
            // Out-of-range values are clamped silently rather than rejected, so 120 becomes 90 and
            // -200 becomes -90. The constructors skip this clamp.
            set { _textOrientation = value < -90 ? 
                      -90 : value > 90 ? 
                      90 : value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a shadow is applied to new
        /// data labels added to the series or not.
        /// </summary>
        public bool Shadow
        {
            get { return _shadow; }
            set { _shadow = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the category name is shown with
        /// new data labels or not.
        /// </summary>
        public bool ShowCategoryName
        {
            get { return _showCategoryName; }
            set { _showCategoryName = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the legend key is shown with
        /// new data labels or not.
        /// </summary>
        public bool ShowLegendKey
        {
            get { return _showLegendKey; }
            set { _showLegendKey = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the percentage is shown with
        /// new data labels or not.
        /// </summary>
        public bool ShowPercentage
        {
            get { return _showPercentage; }
            set { _showPercentage = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the series name is shown with
        /// new data labels or not.
        /// </summary>
        public bool ShowSeriesName
        {
            get { return _showSeriesName; }
            set { _showSeriesName = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the value is shown with
        /// new data labels or not.
        /// </summary>
        public bool ShowValue
        {
            get { return _showValue; }
            set { _showValue = value; }
        }
        #endregion
    }

    #endregion
}
