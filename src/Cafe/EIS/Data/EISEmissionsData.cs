using System;

namespace Garvirel.Cafe.EIS.Data
{
  /// <summary>
  /// Class used for data binding.
  /// </summary>
  [Serializable]
  public class EISEmissionsData
  {
    #region Fields

    private double[,] _upstream;
    private double[,] _tailpipe;
    private double[,] _total;

    #endregion
    #region Constructors

    public EISEmissionsData(int numYears)
    {
      // The second dimension is numYears + 36; with 30 years, each of the three tables is 30 by
      // 66.
      _upstream = new double[numYears, numYears+36];
      _tailpipe = new double[numYears, numYears+36];
      _total = new double[numYears, numYears+36];
    }

    #endregion
    #region Properties

    /// <summary>
    /// Property useful for data binding.
    /// </summary>
    public double[,] Upstream
    {
      get { return _upstream; }
    }

    /// <summary>
    /// Property useful for data binding.
    /// </summary>
    public double[,] Tailpipe
    {
      get { return _tailpipe; }
    }

    /// <summary>
    /// Property useful for data binding.
    /// </summary>
    public double[,] Total
    {
      get { return _total; }
    }

    #endregion
  }
}
