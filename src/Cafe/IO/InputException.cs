using System;

namespace Garvirel.Cafe.IO
{
  /// <summary>
  /// The exception that is thrown when an input workbook is missing entries or holds invalid ones.
  /// </summary>
  [Serializable]
  public class InputException : Exception
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the InputException class.
    /// </summary>
    /// <param name="path">The full path to the input workbook.</param>
    /// <param name="message">The description of what is missing or invalid.</param>
    public InputException(string path, string message)
      : base("Error reading input file: " + path + (message.StartsWith("\n") ? "" : "\n") + message)
    {
      _path = path;
    }

    #endregion
    #region Properties

    /// <summary>
    /// Gets the full path to the input workbook.
    /// </summary>
    public string Path
    {
      get { return _path; }
    }

    #endregion

    private string _path;
  }
}
