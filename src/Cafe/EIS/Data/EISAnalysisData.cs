using System;
using Garvirel.Cafe.Registry;

namespace Garvirel.Cafe.EIS.Data
{
  /// <summary>
  /// The EIS analysis of cars or trucks in one case (without a CAFE program, or a scenario): the
  /// fleet, its travel, fuel use and emissions by model year (rows, from 1975) and calendar year
  /// (columns, from 1975), and the fuel economy of each model year.
  /// </summary>
  [Serializable]
  public class EISAnalysisData
  {
    #region Fields

    /// <summary>The model years, 1975 to 2060.</summary>
    public const int NumYears = 86;

    private double[,] _fleet = new double[NumYears, NumYears + 36];
    private double[,] _vmt = new double[NumYears, NumYears + 36];
    private double[,] _gallons = new double[NumYears, NumYears + 36];
    private double[] _cafe = new double[NumYears];
    private EISEmissionsData[] _emissions;

    #endregion
    #region Constructors

    public EISAnalysisData()
    {
      _emissions = new EISEmissionsData[Enum.GetValues(typeof(EmissionType)).Length];
      for (int i = 0; i < _emissions.Length; i++)
        _emissions[i] = new EISEmissionsData(NumYears);
    }

    #endregion
    #region Methods

    /// <summary>
    /// Returns the emissions of a pollutant, in metric tons.
    /// </summary>
    public EISEmissionsData GetEmissions(EmissionType type)
    {
      return _emissions[(int)type];
    }

    #endregion
    #region Properties

    /// <summary>Gets the vehicles in service.</summary>
    public double[,] Fleet { get { return _fleet; } }

    /// <summary>Gets the vehicle miles traveled.</summary>
    public double[,] Vmt { get { return _vmt; } }

    /// <summary>Gets the gallons of fuel used (gasoline equivalent for electricity and hydrogen).</summary>
    public double[,] Gallons { get { return _gallons; } }

    /// <summary>Gets each model year's fuel economy (mpg), the fuel-share weighted harmonic mean.</summary>
    public double[] CAFE { get { return _cafe; } }

    #endregion
  }

  /// <summary>
  /// The results of the EIS model: cars and trucks without a CAFE program, and in each scenario
  /// (indexed by scenario index).
  /// </summary>
  [Serializable]
  public class EISData
  {
    public EISAnalysisData CarsNoCAFE, TrksNoCAFE;
    public EISAnalysisData[] Cars, Trks;
  }
}
