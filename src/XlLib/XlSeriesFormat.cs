using System;

namespace Garvirel.XlLib
{
   /// <summary>
   /// Represents the formatting for a single series, for the XlChart class.
   /// </summary>
   [Serializable]
   public class XlSeriesFormat
   {
      string _name;
      object _customValues, _customXValues;
      bool _solidLine, _thickLine, _hasDataLabels;
      bool _invertIfNegative, _shadow;
      XlRange _values, _xValues;
      XlColor _color, _patternColor, _markerForeColor, _markerBackColor;
      XlDataLabelsFormat _dataLabels;
      int _markerSize;

      /// <summary>
      /// Construct an XlSeriesFormat object.
      /// </summary>
      public XlSeriesFormat()
         : this(null)
      {}
      /// <summary>
      /// Construct an XlSeriesFormat object.
      /// </summary>
      /// <param name="name">The series name.</param>
      public XlSeriesFormat(string name)
         : this(name, null, null)
      {}
      /// <summary>
      /// Construct an XlSeriesFormat object.
      /// </summary>
      /// <param name="name">The series name.</param>
      /// <param name="values">The values for the Y axis.</param>
      /// <param name="xValues">The values for the X axis.</param>
      public XlSeriesFormat(string name, XlRange values, XlRange xValues)
         : this(name, values, xValues, null, null, true, false, false, null,
                XlColor.Automatic, XlColor.Automatic, false, XlColor.Automatic,
                XlColor.Automatic, -1, false)
      { }
      /// <summary>
      /// Construct an XlSeriesFormat object.
      /// </summary>
      /// <param name="name">The series name.</param>
      /// <param name="values">The custom values for the Y axis.</param>
      /// <param name="xValues">The custom values for the X axis.</param>
      public XlSeriesFormat(string name, object values, object xValues)
         : this(name, null, null, values, xValues, true, false, false, null,
                XlColor.Automatic, XlColor.Automatic, false, XlColor.Automatic,
                XlColor.Automatic, -1, false)
      {}
      /// <summary>
      /// Construct an XlSeriesFormat object.
      /// </summary>
      /// <param name="name">The series name.</param>
      /// <param name="values">The range for the Y axis values.</param>
      /// <param name="xValues">The range for the X axis values.</param>
      /// <param name="custValues">The custom values for the Y axis.</param>
      /// <param name="custXValues">The custom values for the X axis.</param>
      /// <param name="solidLine">Whether the series line is solid.</param>
      /// <param name="thickLine">Whether the series line is thick.</param>
      /// <param name="hasDataLabels">Whether the series has data labels.</param>
      /// <param name="dataLabels">The series data labels.</param>
      /// <param name="color">The series color.</param>
      /// <param name="patternColor">The series pattern color.</param>
      /// <param name="invertIfNeg">Whether to invert the series if negative values.</param>
      /// <param name="markerForeColor">The marker fore-color.</param>
      /// <param name="markerBackColor">The marker back-color.</param>
      /// <param name="markerSize">The marker size.</param>
      /// <param name="shadow">Whether the series has a shadow.</param>
      public XlSeriesFormat(string name, XlRange values, XlRange xValues,
                            object custValues, object custXValues,
                            bool solidLine, bool thickLine, 
                            bool hasDataLabels, XlDataLabelsFormat dataLabels,
                            XlColor color, XlColor patternColor, bool invertIfNeg,
                            XlColor markerForeColor, XlColor markerBackColor, int markerSize,
                            bool shadow)
      {
         _name = name;

         _values = values;
         _xValues = xValues;
         _customValues = custValues;
         _customXValues = custXValues;

         _solidLine = solidLine;
         _thickLine = thickLine;
         _color = color;
         _patternColor = patternColor;
         _invertIfNegative = invertIfNeg;

         _hasDataLabels = hasDataLabels;
         _dataLabels = dataLabels;	

         _markerForeColor = markerForeColor;
         _markerBackColor = markerBackColor;
         _markerSize = markerSize;

         _shadow = shadow;
      }
      /// <summary>
      /// Convert an XlSeriesFormat to a string.
      /// </summary>
      public override string ToString()
      {
         // The custom value arrays are written through CustomValuesString, so array contents
         // appear rather than the type name.
         return "{IsValid="+IsValid+", Name="+_name+", Values="+_values+", XValues="+_xValues+ 
            ", UseCustomValues="+UseCustomValues+", CustomValues="+CustomValuesString+
            ", CustomXValues="+CustomXValuesString+", SolidLine="+_solidLine+
            ", ThickLine="+_thickLine+", Color="+_color+ ", PatternColor="+_patternColor+
            ", InvertIfNegative="+_invertIfNegative +", HasDataLabels="+_hasDataLabels+
            ", DataLabels="+_dataLabels+", MarkerForeColor="+_markerForeColor+
            ", MarkerBackColor="+_markerBackColor + ", MarkerSize="+_markerSize+
            ", Shadow="+_shadow+"}";
      }
      #region Helpers
      /// <summary>
      /// Converts an object array to "{a,b,c}". An empty array gives "{}", and any other object
      /// falls back to its own ToString. A null element gives an empty entry.
      /// </summary>
      private string ConvertCustomValues(object values)
      {
         if (values == null)
            return null; // just go ahead and return now
         else if (values is Object[])
         {
            // Any array of a reference type passes the is-Object[] test through array covariance,
            // so for example a string[] also takes this branch.
            object[] valArray = (object[])values;
            string valString = "{";
            for (int i = 0, n = valArray.Length; i < n; i++)
               valString += valArray[i] + ",";
            // TrimEnd removes only the trailing commas added by the loop. Elements whose text ends
            // in a comma would also lose that comma.
            return valString.TrimEnd(',') + "}";
         }

         return values.ToString();
      }
      #endregion
      /// <summary>
      /// Whether the XlSeriesFormat is valid.
      /// </summary>
      public bool IsValid
      {
         get
         {
           // A name alone makes the series valid, even when it has no values. Otherwise both Y and
           // X must come from the same source: both ranges, or both custom value sets.
           if (_name != null)
              return true; // the series was typed in manually, so it's good
           else if ((_values != null && _xValues != null) ||
                    (_customValues != null && _customXValues != null)) // good to go
              return true;

           return false;
         }
      }
      /// <summary>
      /// The series name.
      /// </summary>
      public string Name
      {
         get { return _name; }
         set { _name = value; }
      }
      /// <summary>
      /// The series range for the Y axis values.
      /// </summary>
      public XlRange Values
      {
         get { return _values; }
         set { _values = value; }
      }
      /// <summary>
      /// The series range for the X axis values.
      /// </summary>
      public XlRange XValues
      {
         get { return _xValues; }
         set { _xValues = value; }
      }
      /// <summary>
      /// The series custom values for the Y axis.
      /// </summary>
      public object CustomValues
      {
         get { return _customValues; }
         set { _customValues = value; }
      }
      /// <summary>
      /// The series custom values for the X axis.
      /// </summary>
      public object CustomXValues
      {
         get { return _customXValues; }
         set { _customXValues = value; }
      }
      /// <summary>
      /// The series custom values for the Y axis as a proper string.
      /// </summary>
      public string CustomValuesString
      {
         get { return ConvertCustomValues(_customValues); }
      }
      /// <summary>
      /// The series custom values for the X axis as a proper string.
      /// </summary>
      public string CustomXValuesString
      {
         get { return ConvertCustomValues(_customXValues); }
      }
      /// <summary>
      /// Whether the series should use custom values (in place of range values).
      /// </summary>
      public bool UseCustomValues
      {
         // Custom values take effect only when both Y and X custom values are set. A single one is
         // ignored here.
         get { return _customValues != null && _customXValues != null; }
      }
      /// <summary>
      /// Whether the series line is solid.
      /// </summary>
      public bool SolidLine
      {
         get { return _solidLine; }
         set { _solidLine = value; }
      }
      /// <summary>
      /// Whether the series line is thick.
      /// </summary>
      public bool ThickLine
      {
         get { return _thickLine; }
         set { _thickLine = value; }
      }
      /// <summary>
      /// The series color.
      /// </summary>
      public XlColor Color
      {
         get { return _color; }
         set { _color = value; }
      }
      /// <summary>
      /// The series pattern color (for series that use patterns).
      /// </summary>
      public XlColor PatternColor
      { 
         get { return _patternColor; }
         set { _patternColor = value; }
      }
      /// <summary>
      /// Whether to invert the series if it is negative (for negative-enabled series).
      /// </summary>
      public bool InvertIfNegative
      {
         get { return _invertIfNegative; }
         set { _invertIfNegative = value; }
      }
      /// <summary>
      /// Whether the series has data labels.
      /// </summary>
      public bool HasDataLabels
      {
         get { return _hasDataLabels; }
         set { _hasDataLabels = value; }
      }
      /// <summary>
      /// The series data labels (for series that have data labels).
      /// </summary>
      public XlDataLabelsFormat DataLabels
      {
         get { return _dataLabels; }
         set { _dataLabels = value; }
      }
      /// <summary>
      /// The marker fore-color (for series that use markers).
      /// </summary>
      public XlColor MarkerForeColor
      {
         get { return _markerForeColor; }
         set { _markerForeColor = value; }
      }
      /// <summary>
      /// The marker back-color (for series that use markers).
      /// </summary>
      public XlColor MarkerBackColor
      {
         get { return _markerBackColor; }
         set { _markerBackColor = value; }
      }
      /// <summary>
      /// The marker size (for series that use markers).
      /// </summary>
      public int MarkerSize
      {
         get { return _markerSize; }
         set { _markerSize = value; }
      }
      /// <summary>
      /// Whether the series has a shadow.
      /// </summary>
      public bool Shadow
      {
         get { return _shadow; }
         set { _shadow = value; }
      }
   }
}
