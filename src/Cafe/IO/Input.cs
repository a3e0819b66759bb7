using System;
using Garvirel.Cafe.Utils;
using Garvirel.XlLib;

namespace Garvirel.Cafe.IO
{
  /// <summary>
  /// Exposes behavior to read input from an Excel workbook file.
  /// </summary>
  [Serializable]
  public class Input
  {
    #region Fields

    /// <summary>
    /// Opened in the constructor and released only by Close; every read goes through this instance.
    /// </summary>
    protected XlUtilities _xlu;
    protected string[] _sheets;
    /// <summary>
    /// Holds the last activated sheet or range as a one-based array, so every accessor adds 1 to
    /// the zero-based row and column it is given.
    /// </summary>
    protected object[,] _buffer;
    protected string _title;
    protected float _version;

    #endregion
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the Input class.
    /// </summary>
    /// <param name="path">The full path to the Excel workbook file.</param>
    public Input(string path)
      : this(path, null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the Input class.
    /// </summary>
    /// <param name="path">The full path to the Excel workbook file.</param>
    /// <param name="password">The password or null if no password.</param>
    public Input(string path, string password)
    {
      if (!System.IO.File.Exists(path))
      {
        throw new System.IO.FileNotFoundException("Error opening Excel workbook.  The specified file was not found.", path);
      }
      // The file check above runs first so that a missing path gives a clear FileNotFoundException
      // naming the path.
      _xlu = new XlUtilities(path, true, password);
      _sheets = _xlu.GetWorksheetNames();
      // Title and version come from the workbook title, so the workbook must be open before this
      // call.
      ParseTitle();
    }

    #endregion
    #region Private Methods

    /// <summary>
    /// The workbook title is read as "title,version"; with no comma only the title is set and the
    /// version stays 0.
    /// </summary>
    private void ParseTitle()
    {
      String[] parts = _xlu.WorkbookTitle.Split(',');
      if (parts != null)
      {
        if (parts.Length >= 1)
        {
          _title = parts[0];
        }
        if (parts.Length >= 2)
        {
          // Text after the second comma is ignored; a version that does not parse is left to
          // Interaction.GetDouble.
          _version = (float)Interaction.GetDouble(parts[1]);
        }
      }
    }

    #endregion
    #region Public Methods

    /// <summary>
    /// Closes the underlying Excel workbook.
    /// </summary>
    public void Close()
    {
      _xlu.Close(false);
    }

    /// <summary>
    /// Reads the specified Excel worksheet into the buffer.
    /// </summary>
    /// <param name="name">Name of worksheet to activate.</param>
    public void ActivateWorksheet(String name)
    {
      _buffer = _xlu.GetData(name);
    }

    /// <summary>
    /// Reads the specified Excel worksheet into the buffer.
    /// </summary>
    /// <param name="index">Index of the worksheet to activate.</param>
    public void ActivateWorksheet(int index)
    {
      // Worksheet indexes here are zero-based, but the workbook layer counts sheets from 1, so
      // index 0 reads the first sheet.
      _buffer = _xlu.GetData(index + 1);
    }

    /// <summary>
    /// Reads a range in the specified Excel worksheet into the buffer.
    /// </summary>
    /// <param name="name">Name of worksheet to activate.</param>
    /// <param name="firstCell">The cell in the upper left corner of the range.</param>
    /// <param name="lastCell">The cell in the lower right corner of the range.</param>
    public void ActivateWorksheet(String name, XlCell firstCell, XlCell lastCell)
    {
      _buffer = _xlu.GetData(name, firstCell, lastCell);
    }

    /// <summary>
    /// Reads a range in the specified Excel worksheet into the buffer.
    /// </summary>
    /// <param name="index">Index of the worksheet to activate.</param>
    /// <param name="firstCell">The cell in the upper left corner of the range.</param>
    /// <param name="lastCell">The cell in the lower right corner of the range.</param>
    public void ActivateWorksheet(int index, XlCell firstCell, XlCell lastCell)
    {
      _buffer = _xlu.GetData(index + 1, firstCell, lastCell);
    }

    /// <summary>
    /// Gets the boolean value that is in the specified row and column in the buffer.
    /// </summary>
    /// <param name="row">The zero-based row number.</param>
    /// <param name="column">The zero-based column number.</param>
    /// <returns>The boolean value that is in the specified row and column in the buffer.</returns>
    /// <remarks>If the value is not a boolean, false is returned.</remarks>
    public bool GetBool(int row, int column)
    {
      return Interaction.GetBool(_buffer[row + 1, column + 1]);
    }

    /// <summary>
    /// Gets the 32-bit signed integer that is in the specified row and column in the buffer.
    /// </summary>
    /// <param name="row">The zero-based row number.</param>
    /// <param name="column">The zero-based column number.</param>
    /// <returns>The 32-bit signed integer that is in the specified row and column in the buffer.</returns>
    /// <remarks>If the value is not a number, 0 is returned.</remarks>
    public int GetInt32(int row, int column)
    {
      return Interaction.GetInt32(_buffer[row + 1, column + 1]);
    }

    /// <summary>
    /// Gets the double-precision floating point number that is in the specified row and column in the buffer.
    /// </summary>
    /// <param name="row">The zero-based row number.</param>
    /// <param name="column">The zero-based column number.</param>
    /// <returns>The double-precision floating point number that is in the specified row and column in the buffer.</returns>
    public double GetDouble(int row, int column)
    {
      return Interaction.GetDouble(_buffer[row + 1, column + 1]);
    }

    /// <summary>
    /// Gets the character that is in the specified row and column in the buffer.
    /// </summary>
    /// <param name="row">The zero-based row number.</param>
    /// <param name="column">The zero-based column number.</param>
    /// <returns>The character that is in the specified row and column in the buffer.</returns>
    /// <remarks>If the value is not a character, the null character is returned.</remarks>
    public char GetChar(int row, int column)
    {
      return Interaction.GetChar(_buffer[row + 1, column + 1]);
    }

    /// <summary>
    /// Gets the text that is in the specified row and column in the buffer.
    /// </summary>
    /// <param name="row">The zero-based row number.</param>
    /// <param name="column">The zero-based column number.</param>
    /// <returns>The text that is in the specified row and column in the buffer.</returns>
    public string GetString(int row, int column)
    {
      return Interaction.GetString(_buffer[row + 1, column + 1]);
    }

    /// <summary>
    /// Gets the minimum and maximum years that are in the specified row starting at the startColumn.
    /// </summary>
    /// <param name="row">The zero-based row number.</param>
    /// <param name="startColumn">The zero-based starting column number.  If startColumn is -1, both years are set to 0.</param>
    /// <param name="minYear">The first year (base year: 2000) found in the specified column.</param>
    /// <param name="maxYear">The last consecutive year found in the specified column.</param>
    public void GetMinMaxYears(int row, int startColumn, out int minYear, out int maxYear)
    {
      minYear = 0;
      maxYear = 0;

      if (row == -1)
      {
        throw new ArgumentException("The value of row must be greater than or equal to 0.", "row");
      }

      if (startColumn == -1)
      {
        return;
      }

      int totalCols = Columns;
      int yearCount = 0;

      // A header cell may hold a number such as 2005 or text such as "2005MY"; the numeric read
      // returns 0 for text, which sends it to the fallback below.
      minYear = GetInt32(row, startColumn);

      // 1972MY
      if (minYear == 0)
      {
        minYear = Interaction.GetInt32(GetString(row, startColumn).Replace("MY", ""));
      }

      // must start with model year 2000
      if (minYear < 2000)
      {
        // Raised through the Excel path so the message names the file; a header that parses to 0
        // also lands here.
        throw new InputException(_xlu.Path, "Only model years " + 2000 + " and above are supported.");
      }

      // Starting prevYear one below minYear lets the loop take the first column on its first pass.
      int prevYear = minYear - 1;
      int currYear = minYear;
      // Counts headers while each is exactly one more than the last; a gap, repeat or blank cell
      // ends the run. For 2010, 2011, 2012, 2014 the result is 2010 to 2012.
      while (prevYear + 1 == currYear)
      {
        yearCount++;
        prevYear = currYear;
        // Stops at the buffer edge so a run that fills the last column does not read past it.
        if (startColumn + yearCount >= totalCols)
          break;

        currYear = GetInt32(row, startColumn + yearCount);

        // 1972MY
        if (currYear == 0)
        {
          currYear = Interaction.GetInt32(GetString(row, startColumn + yearCount).Replace("MY", ""));
        }
      }
      maxYear = prevYear;
    }

    /// <summary>
    /// Checks that the indexes are not -1.  If any are -1 then an exception is thrown.
    /// </summary>
    /// <param name="indexes">The array of indexes to verify.</param>
    /// <param name="names">The names of all items in the input worksheet.  Use this
    /// argument to make sure the indexes and names arrays are the same size.</param>
    public void VerifyIndexes(int[] indexes, String[] names)
    {
      VerifyIndexes(indexes, names, 0, indexes.Length);
    }

    /// <summary>
    /// Checks that the indexes are not -1.  If any are -1 then an exception is thrown.
    /// </summary>
    /// <param name="indexes">The array of indexes to verify.</param>
    /// <param name="names">The names of all items in the input worksheet.  Use this
    /// argument to make sure the indexes and names arrays are the same size.</param>
    /// <param name="startIndex">The starting index of the indexes and names arrays.</param>
    /// <param name="length">The length of the indexes and names arrays to verify.</param>
    public void VerifyIndexes(int[] indexes, String[] names, int startIndex, int length)
    {
      // The range covered is startIndex up to, but not including, startIndex + length.
      int end = startIndex + length;
      // check lengths
      if (indexes.Length != names.Length)
      {
        throw new ArgumentException ("The length of the indexes array does not match the length of the names array.", "names");
      }

      // check bounds
      if (startIndex < 0 || indexes.Length < end || names.Length < end)
      {
        throw new ArgumentOutOfRangeException("startIndex or length", "The startIndex and/or length is out side the bounds of the indexes and names arrays.");
      }

      String error = "";

      // iterate over array
      for (int i = startIndex; i < end; i++)
      {
        // Every missing entry is collected before throwing, so one exception lists all absent
        // sections.
        if (indexes[i] == -1)
        {
          error += "\n\t" + names[i] + " section or entry not found.";
        }
      }

      // throw if necessary
      if (error != "")
      {
        throw new InputException(_xlu.Path, "\n" + error);
      }
    }

    #endregion
    #region Properties

    /// <summary>
    /// Gets the name of the input sheet.
    /// </summary>
    public string Title
    {
      get { return _title; }
    }

    /// <summary>
    /// Gets a value representing the variables made in this input sheet.
    /// </summary>
    public float Version
    {
      get { return _version; }
    }

    /// <summary>
    /// Gets an underlying Excel Workbook file.
    /// </summary>
    public XlUtilities XlUtils
    {
      get { return _xlu; }
    }

    /// <summary>
    /// Gets an array of worksheet names in the underlying Workbook.
    /// </summary>
    public String[] SheetNames
    {
      get { return _sheets; }
    }

    /// <summary>
    /// Gets value representing the full buffer of all cells read from the Excel
    /// Workbook file via the ActivateWorksheet method.
    /// </summary>
    public object[,] Buffer
    {
      // Returns a new zero-based copy each time; changes to it do not reach the internal buffer.
      get
      {
        int rows = Rows;
        int cols = Columns;
        object[,] ret = new object[rows, cols];

        for (int i = 0; i < rows; i++)
        {
          for (int j = 0; j < cols; j++)
          {
            ret[i, j] = _buffer[i + 1, j + 1];
          }
        }

        return ret;
      }
    }

    /// <summary>
    /// Gets the number of rows in the input data buffer.
    /// </summary>
    public int Rows
    {
      // The buffer is one-based, so its upper bound equals the row count; for rows 1 to 40 this
      // gives 40.
      get { return _buffer.GetUpperBound(0); }
    }

    /// <summary>
    /// Gets the number of columns in the input data buffer.
    /// </summary>
    public int Columns
    {
      get { return _buffer.GetUpperBound(1); }
    }

    #endregion
  }
}
