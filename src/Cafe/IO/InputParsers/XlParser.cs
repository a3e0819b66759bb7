using System;
using System.Collections.Generic;
using System.Collections.Specialized;

using Garvirel.Cafe.Data;
using Garvirel.Cafe.Settings;
using Garvirel.Cafe.Utils;

namespace Garvirel.Cafe.IO.InputParsers
{
  /// <summary>
  /// Utilities for parsing input for use by the CAFE application.
  /// </summary>
  public class XlParser : Input
  {
    #region Fields

    private String _path;
    private StringCollection _errorList;
    private bool _postException;

    #endregion
    #region Constructors

    /// <summary>
    /// Parsing runs inside the constructor, so a subclass must set its result fields in
    /// ParseInternal and not in its own constructor body, which runs afterwards.
    /// </summary>
    protected XlParser(String path, String password, bool postException)
      : base(path, password)
    {
      _path = path;
      _errorList = new StringCollection();
      _postException = postException;

      try
      {
        // An exception here stops parsing but is logged rather than rethrown, so it joins the
        // collected errors below.
        ParseInternal();
      }
      catch (Exception e)
      {
        LogError("Errors were encountered while parsing file: " + e.Message);
      }
      finally
      {
        // The workbook is closed whether or not parsing succeeds, before any error is reported.
        Close();
      }

      // now check for and log errors
      if (_errorList.Count > 0)
      {
        // At most 100 errors go into the message; the full count is still given. With 250 errors
        // the text says 250 and shows the first 100.
        int messageCount = Math.Min(100, _errorList.Count);
        String message = "\n\nThe input file contains " + _errorList.Count + " missing or invalid entries.";

        if (_errorList.Count > messageCount)
        {
          message = message + "  (First " + messageCount + " errors are shown.)";
        }

        message += "\n";
        for (int i = 0; i < messageCount; i++)
        {
          message = message + "\n" + _errorList[i];
        }
        
        // throwing exception
        if (_postException)
        {
          // With postException false the errors are kept and only HasErrors shows them.
          throw new InputException(_path, message);
        }
      }
    }

    /// <summary>
    /// Gets a value indicating if there are errors in this workbook.
    /// </summary>
    public bool HasErrors
    {
      get { return _errorList.Count > 0; }
    }

    #endregion
    #region Public Methods

    /// <summary>
    /// Parses the Excel Workbook located at the specified path and returns its contents as
    /// a CAFE Industry object.
    /// </summary>
    /// <param name="path">Full path to the Excel workbook that has the Market Data.</param>
    /// <returns>A CAFE Industry object containing the contents of the Excel Workbook.</returns>
    public static Industry ParseMarketData(String path)
    {
      return ParseMarketData(path, String.Empty);
    }

    /// <summary>
    /// Parses the Excel Workbook located at the specified path using the specified
    /// password and returns its contents as a CAFE Industry object.
    /// </summary>
    /// <param name="path">Full path to the Excel workbook that has the Market Data.</param>
    /// <param name="password">Password to open the Excel workbook with.</param>
    /// <returns>A CAFE Industry object containing the contents of the Excel Workbook.</returns>
    public static Industry ParseMarketData(String path, String password)
    {
      // The parser is built only for its result; the workbook is already closed when the
      // constructor returns.
      return new XlMarketDataParser(path, password)._ind;
    }

    /// <summary>
    /// Parses the Excel Workbook located at the specified path and returns its contents as
    /// a list of CAFE Technology objects.
    /// </summary>
    /// <param name="path">Full path to the Excel workbook that has the Technologies.</param>
    /// <returns>A list of CAFE Technology objects containing the contents of the Excel Workbook.</returns>
    public static List<Technology> ParseTechnologies(String path)
    {
      return ParseTechnologies(path, String.Empty);
    }

    /// <summary>
    /// Parses the Excel Workbook located at the specified path using the specified
    /// password and returns its contents as a list of CAFE Technology objects.
    /// </summary>
    /// <param name="path">Full path to the Excel workbook that has the Technologies.</param>
    /// <param name="password">Password to open the Excel workbook with.</param>
    /// <returns>A list of CAFE Technology objects containing the contents of the Excel Workbook.</returns>
    public static List<Technology> ParseTechnologies(String path, String password)
    {
      return new XlTechnologiesParser(path, password)._techList;
    }

    /// <summary>
    /// Parses the Excel Workbook located at the specified path and returns its contents as
    /// a CAFE Parameters object.
    /// </summary>
    /// <param name="path">Full path to the Excel workbook that has the Parameters.</param>
    /// <returns>A CAFE Parameters object containing the contents of the Excel Workbook.</returns>
    public static Parameters ParseParameters(String path)
    {
      return ParseParameters(path, String.Empty);
    }

    /// <summary>
    /// Parses the Excel Workbook located at the specified path using the specified
    /// password and returns its contents as a CAFE Parameters object.
    /// </summary>
    /// <param name="path">Full path to the Excel workbook that has the Parameters.</param>
    /// <param name="password">Password to open the Excel workbook with.</param>
    /// <returns>A CAFE Parameters object containing the contents of the Excel Workbook.</returns>
    public static Parameters ParseParameters(String path, String password)
    {
      return new XlParametersParser(path, password)._value;
    }

    /// <summary>
    /// Parses the Excel Workbook located at the specified path and returns its contents as
    /// a CAFE TailpipeEmissions object.
    /// </summary>
    /// <param name="path">Full path to the Excel workbook that has the Tailpipe Emissions.</param>
    /// <returns>A CAFE TailpipeEmissions object containing the contents of the Excel Workbook.</returns>
    public static TailpipeEmissions ParseTailpipeEmissions(String path)
    {
      return ParseTailpipeEmissions(path, String.Empty);
    }

    /// <summary>
    /// Parses the Excel Workbook located at the specified path using the specified
    /// password and returns its contents as a CAFE TailpipeEmissions object.
    /// </summary>
    /// <param name="path">Full path to the Excel workbook that has the Tailpipe Emissions.</param>
    /// <param name="password">Password to open the Excel workbook with.</param>
    /// <returns>A CAFE TailpipeEmissions object containing the contents of the Excel Workbook.</returns>
    public static TailpipeEmissions ParseTailpipeEmissions(String path, String password)
    {
      return new XlTailpipeEmissionRatesParser(path, password)._value;
    }

    /// <summary>
    /// Parses the Excel Workbook located at the specified path and returns its contents as
    /// a CAFE Scenario object.
    /// </summary>
    /// <param name="path">Full path to the Excel workbook that has the Scenario.</param>
    /// <returns>A CAFE Scenario object containing the contents of the Excel Workbook.</returns>
    public static List<Scenario> ParseScenarios(String path)
    {
      return ParseScenarios(path, String.Empty);
    }

    /// <summary>
    /// Parses the Excel Workbook located at the specified path using the specified
    /// password and returns its contents as a CAFE Scenario object.
    /// </summary>
    /// <param name="path">Full path to the Excel workbook that has the Scenario.</param>
    /// <param name="password">Password to open the Excel workbook with.</param>
    /// <returns>A CAFE Scenario object containing the contents of the Excel Workbook.</returns>
    public static List<Scenario> ParseScenarios(String path, String password)
    {
      return new XlScenariosParser(path, password)._scenList;
    }

    /// <summary>
    /// The worksheet is activated and goes through and parses all relevant data.
    /// </summary>
    protected virtual void ParseInternal()
    {
    }

    /// <summary>
    /// Reads the worksheet with the specified name, without regard to case, into the buffer; logs
    /// an error and returns false if the workbook has no such worksheet.
    /// </summary>
    protected bool ActivateRequiredWorksheet(String name)
    {
      foreach (String sheet in SheetNames)
      {
        if (Interaction.StringCompare(sheet, name, true))
        {
          ActivateWorksheet(sheet);
          return true;
        }
      }
      LogError("The " + name + " worksheet was not found.");
      return false;
    }

    /// <summary>
    /// Finds the columns whose text in the specified row equals each name, without regard to case,
    /// and throws an InputException listing the names that are not found.
    /// </summary>
    /// <returns>The zero-based columns, in the order of the names.</returns>
    protected int[] FindColumns(int row, String[] names)
    {
      int[] indexes = new int[names.Length];
      for (int i = 0; i < names.Length; i++)
      {
        indexes[i] = -1;
        for (int c = 0; c < Columns && indexes[i] == -1; c++)
        {
          if (Interaction.StringCompare(GetString(row, c), names[i], true)) { indexes[i] = c; }
        }
      }
      VerifyIndexes(indexes, names);
      return indexes;
    }

    /// <summary>
    /// Add an error to the error list. It will be reported after the file is parsed.
    /// </summary>
    /// <param name="message">The message to put in the error list.</param>
    protected void LogError(String message)
    {
      _errorList.Add(message);
    }

    #endregion
  }
}
