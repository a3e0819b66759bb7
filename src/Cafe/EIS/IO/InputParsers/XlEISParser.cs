using System;
using Garvirel.Cafe.IO.InputParsers;
using Garvirel.Cafe.Utils;

namespace Garvirel.Cafe.EIS.IO.InputParsers
{
  /// <summary>
  /// Base for the environmental-study workbooks; it adds static entry points and keeps the
  /// collect-then-report behavior of XlParser.
  /// </summary>
  public class XlEISParser : XlParser
  {
    #region Constructors

    protected XlEISParser(String path, String password, bool postException)
      : base(path, password, postException)
    {
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Parses the Excel Workbook located at the specified path and returns its contents as
    /// a CAFE EISTailpipeEmissions object.
    /// </summary>
    /// <param name="path">Full path to the Excel workbook that has the Tailpipe Emissions.</param>
    /// <returns>A CAFE EISTailpipeEmissions object containing the contents of the Excel Workbook.</returns>
    public static Settings.EISTailpipeEmissions ParseEISTailpipeEmissions(String path)
    {
      return ParseEISTailpipeEmissions(path, String.Empty);
    }

    /// <summary>
    /// Parses the Excel Workbook located at the specified path using the specified
    /// password and returns its contents as a CAFE EISTailpipeEmissions object.
    /// </summary>
    /// <param name="path">Full path to the Excel workbook that has the Tailpipe Emissions.</param>
    /// <param name="password">Password to open the Excel workbook with.</param>
    /// <returns>A CAFE EISTailpipeEmissions object containing the contents of the Excel Workbook.</returns>
    public static Settings.EISTailpipeEmissions ParseEISTailpipeEmissions(String path, String password)
    {
      return new XlEISTailpipeEmissionRatesParser(path, password)._value;
    }

    /// <summary>
    /// Parses the Excel Workbook located at the specified path and returns its contents as
    /// a CAFE Parameters object.
    /// </summary>
    /// <param name="path">Full path to the Excel workbook that has the Parameters.</param>
    /// <returns>A CAFE EISParameters object containing the contents of the Excel Workbook.</returns>
    public static Settings.EISParameters ParseEISParameters(String path)
    {
      return ParseEISParameters(path, String.Empty);
    }

    /// <summary>
    /// Parses the Excel Workbook located at the specified path using the specified
    /// password and returns its contents as a CAFE Parameters object.
    /// </summary>
    /// <param name="path">Full path to the Excel workbook that has the Parameters.</param>
    /// <param name="password">Password to open the Excel workbook with.</param>
    /// <returns>A CAFE EISParameters object containing the contents of the Excel Workbook.</returns>
    public static Settings.EISParameters ParseEISParameters(String path, String password)
    {
      return new XlEISParametersParser(path, password)._value;
    }
    #endregion
  }

  internal sealed class XlEISParametersParser : XlEISParser
  {
    #region Constructors

    /// <summary>
    /// Always passes true, so any logged error turns into an InputException and no partial result
    /// is returned.
    /// </summary>
    internal XlEISParametersParser(String path, String password) : base(path, password, true) { }

    #endregion
    #region Fields
    /// <summary>
    /// Set only inside ParseInternal, which runs during the base constructor.
    /// </summary>
    internal Settings.EISParameters _value;

    #endregion
    #region Protected Methods

    protected override void ParseInternal()
    {
      _value = new Settings.EISParameters();

      String[] sheets = SheetNames;

      // initialize sheet names
      String[] names = new String[]
        {
          "Fleet Data",
          "Sales Data",
          "No CAFE Data",
          "Overcompliance Data"
        };

      // initialize indexes array
      int[] indexes = new int[names.Length];
      for (int i = 0; i < indexes.Length; i++)
      {
        // -1 means "not found" and is what VerifyIndexes checks for.
        indexes[i] = -1;
      }

      for (int i = 0; i < sheets.Length; i++)
      {
        for (int j = 0; j < names.Length; j++)
        {
          // Sheet names match without regard to case; when two sheets match the same name, the
          // later one wins.
          if (Interaction.StringCompare(sheets[i], names[j], true))
          {
            indexes[j] = i;
            break;
          }
        }
      }

      // check that all indexes were found
      VerifyIndexes(indexes, names, 0, 4);

      ParseFleet(indexes[0]);
      ParseSales(indexes[1]);
      ParseNoCAFE(indexes[2]);
      ParseOvercompliance(indexes[3]);
    }

    #endregion
    #region Private Methods

    private void ParseFleet(int index)
    {
      ActivateWorksheet(index);

      int start = 1975;
      int end = 2007;
      // Column 0 is left out and columns 1 to 33 are read, one for each year from 1975 to 2007:
      // 2007 - 1975 + 2 = 34 as the exclusive bound.
      int totalCols = end - start + 2;

      // Car rows run from 4 to 39; the matching truck row sits 39 rows below, so car row 4 pairs
      // with truck row 43.
      for (int r = 4; r < 40; r++)
      {
        for (int c = 1; c < totalCols; c++)
        {
          _value._fleet.CarFleet[c - 1][r - 4] = GetDouble(r, c);
          _value._fleet.TrkFleet[c - 1][r - 4] = GetDouble(r + 39, c);
        }
      }
    }

    private void ParseSales(int index)
    {
      int start = 2005;
      int end = 2060;

      // Reads two columns from cell (6,2) down 55 more rows, which gives one row for each year
      // from 2005 to 2060 (56 rows).
      ActivateWorksheet(index, new Garvirel.XlLib.XlCell(6, 2), new Garvirel.XlLib.XlCell(6 + end - start, 3));

      int totalRows = end - start + 1;

      for (int r = 0; r < totalRows; r++)
      {
        _value._sales.CarSales[r] = GetDouble(r, 0);
        _value._sales.TrkSales[r] = GetDouble(r, 1);
      }
    }

    private void ParseNoCAFE(int index)
    {
      int start = 1975;
      int end = 2060;

      // Twenty columns for each of 86 years from 1975 to 2060: five fuels of car economy, car
      // share, truck economy and truck share, in that order.
      ActivateWorksheet(index, new Garvirel.XlLib.XlCell(6, 2), new Garvirel.XlLib.XlCell(6 + end - start, 21));

      int totalRows = end - start + 1;

      for (int r = 0; r < totalRows; r++)
      {
        _value._noCAFE.CarFuelEconomy[r][FuelType.Gasoline]    = GetDouble(r, 0);
        _value._noCAFE.CarFuelEconomy[r][FuelType.Diesel]      = GetDouble(r, 1);
        _value._noCAFE.CarFuelEconomy[r][FuelType.Ethanol85]   = GetDouble(r, 2);
        _value._noCAFE.CarFuelEconomy[r][FuelType.Electricity] = GetDouble(r, 3);
        _value._noCAFE.CarFuelEconomy[r][FuelType.Hydrogen]    = GetDouble(r, 4);

        _value._noCAFE.CarFuelShare[r][FuelType.Gasoline]      = GetDouble(r, 5);
        _value._noCAFE.CarFuelShare[r][FuelType.Diesel]        = GetDouble(r, 6);
        _value._noCAFE.CarFuelShare[r][FuelType.Ethanol85]     = GetDouble(r, 7);
        _value._noCAFE.CarFuelShare[r][FuelType.Electricity]   = GetDouble(r, 8);
        _value._noCAFE.CarFuelShare[r][FuelType.Hydrogen]      = GetDouble(r, 9);

        _value._noCAFE.TrkFuelEconomy[r][FuelType.Gasoline]    = GetDouble(r, 10);
        _value._noCAFE.TrkFuelEconomy[r][FuelType.Diesel]      = GetDouble(r, 11);
        _value._noCAFE.TrkFuelEconomy[r][FuelType.Ethanol85]   = GetDouble(r, 12);
        _value._noCAFE.TrkFuelEconomy[r][FuelType.Electricity] = GetDouble(r, 13);
        _value._noCAFE.TrkFuelEconomy[r][FuelType.Hydrogen]    = GetDouble(r, 14);

        _value._noCAFE.TrkFuelShare[r][FuelType.Gasoline]      = GetDouble(r, 15);
        _value._noCAFE.TrkFuelShare[r][FuelType.Diesel]        = GetDouble(r, 16);
        _value._noCAFE.TrkFuelShare[r][FuelType.Ethanol85]     = GetDouble(r, 17);
        _value._noCAFE.TrkFuelShare[r][FuelType.Electricity]   = GetDouble(r, 18);
        _value._noCAFE.TrkFuelShare[r][FuelType.Hydrogen]      = GetDouble(r, 19);
      }
    }

    private void ParseOvercompliance(int index)
    {
      int start = 1975;
      int end = 2060;

      // Same layout as the No CAFE sheet: 86 yearly rows and four blocks of five fuels each.
      ActivateWorksheet(index, new Garvirel.XlLib.XlCell(6, 2), new Garvirel.XlLib.XlCell(6 + end - start, 21));

      int totalRows = end - start + 1;

      for (int r = 0; r < totalRows; r++)
      {
        _value._overcompliance.CarBaseGrowth[r][FuelType.Gasoline]    = GetDouble(r, 0);
        _value._overcompliance.CarBaseGrowth[r][FuelType.Diesel]      = GetDouble(r, 1);
        _value._overcompliance.CarBaseGrowth[r][FuelType.Ethanol85]   = GetDouble(r, 2);
        _value._overcompliance.CarBaseGrowth[r][FuelType.Electricity] = GetDouble(r, 3);
        _value._overcompliance.CarBaseGrowth[r][FuelType.Hydrogen]    = GetDouble(r, 4);

        _value._overcompliance.TrkBaseGrowth[r][FuelType.Gasoline]    = GetDouble(r, 5);
        _value._overcompliance.TrkBaseGrowth[r][FuelType.Diesel]      = GetDouble(r, 6);
        _value._overcompliance.TrkBaseGrowth[r][FuelType.Ethanol85]   = GetDouble(r, 7);
        _value._overcompliance.TrkBaseGrowth[r][FuelType.Electricity] = GetDouble(r, 8);
        _value._overcompliance.TrkBaseGrowth[r][FuelType.Hydrogen]    = GetDouble(r, 9);

        _value._overcompliance.CarScenGrowth[r][FuelType.Gasoline]    = GetDouble(r, 10);
        _value._overcompliance.CarScenGrowth[r][FuelType.Diesel]      = GetDouble(r, 11);
        _value._overcompliance.CarScenGrowth[r][FuelType.Ethanol85]   = GetDouble(r, 12);
        _value._overcompliance.CarScenGrowth[r][FuelType.Electricity] = GetDouble(r, 13);
        _value._overcompliance.CarScenGrowth[r][FuelType.Hydrogen]    = GetDouble(r, 14);

        _value._overcompliance.TrkScenGrowth[r][FuelType.Gasoline]    = GetDouble(r, 15);
        _value._overcompliance.TrkScenGrowth[r][FuelType.Diesel]      = GetDouble(r, 16);
        _value._overcompliance.TrkScenGrowth[r][FuelType.Ethanol85]   = GetDouble(r, 17);
        _value._overcompliance.TrkScenGrowth[r][FuelType.Electricity] = GetDouble(r, 18);
        _value._overcompliance.TrkScenGrowth[r][FuelType.Hydrogen]    = GetDouble(r, 19);
      }
    }

    #endregion
  }
}
