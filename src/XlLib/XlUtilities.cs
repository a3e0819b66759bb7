using System;
using System.IO;
using NPOI.HSSF.Record.Crypto;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Garvirel.XlLib
{
    #region XlUtilities
    /// <summary>
    /// Opens an Excel workbook, .xls or .xlsx (told apart by its content, not its extension), and
    /// reads its worksheets into one-based arrays, in the way Excel's Value2 returns a range: an
    /// empty cell is null, a number is a double, text is a string and a boolean is a bool.
    /// </summary>
    [Serializable]
    public class XlUtilities
    {
        #region XlUtilities_Fields
        [NonSerialized]
        private IWorkbook _workbook;
        private string _path;
        #endregion

        #region XlUtilities_Constructors
        /// <summary>
        /// Opens the existing workbook at the specified path, which has no password, or starts a new
        /// .xls workbook that Close(true) saves there.
        /// </summary>
        /// <param name="path">The full path to the workbook.</param>
        /// <param name="openExisting">true to open the existing workbook at path, false for a new one.</param>
        public XlUtilities(string path, bool openExisting) : this(path, openExisting, null) {}

        /// <summary>
        /// Opens the existing workbook at the specified path with the specified password.
        /// </summary>
        /// <param name="path">The full path to the workbook.</param>
        /// <param name="openExisting">true to open the existing workbook at path.</param>
        /// <param name="password">The password, or null or an empty string if there is none.</param>
        public XlUtilities(string path, bool openExisting, string password)
        {
            _path = path;
            if (!openExisting)
            {
                _workbook = new HSSFWorkbook();
                return;
            }
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // An empty password means none; a wrong one makes the .xls reader throw.
                Biff8EncryptionKey.CurrentUserPassword = string.IsNullOrEmpty(password) ? null : password;
                try
                {
                    _workbook = WorkbookFactory.Create(fs);
                }
                finally
                {
                    Biff8EncryptionKey.CurrentUserPassword = null;
                }
            }
        }
        #endregion

        #region XlUtilities_Methods
        /// <summary>
        /// Gets the names of the worksheets in workbook order: the name at index i is the sheet that
        /// GetData(i + 1) reads.
        /// </summary>
        public string[] GetWorksheetNames()
        {
            string[] names = new string[_workbook.NumberOfSheets];
            for (int i = 0; i < names.Length; i++)
                names[i] = _workbook.GetSheetName(i);
            return names;
        }

        /// <summary>
        /// Reads the named worksheet from A1 to its last used cell.
        /// </summary>
        /// <param name="sheetName">The name of the worksheet.</param>
        /// <returns>A one-based array holding the cell values.</returns>
        public object[,] GetData(string sheetName)
        {
            return GetUsedRange(GetSheet(sheetName));
        }

        /// <summary>
        /// Reads the worksheet at the specified one-based index from A1 to its last used cell.
        /// </summary>
        /// <param name="sheetIndex">The one-based index of the worksheet.</param>
        /// <returns>A one-based array holding the cell values.</returns>
        public object[,] GetData(int sheetIndex)
        {
            return GetUsedRange(_workbook.GetSheetAt(sheetIndex - 1));
        }

        /// <summary>
        /// Reads a range of the named worksheet.
        /// </summary>
        /// <param name="sheetName">The name of the worksheet.</param>
        /// <param name="firstCell">The cell in the upper left corner of the range.</param>
        /// <param name="lastCell">The cell in the lower right corner of the range.</param>
        /// <returns>A one-based array, relative to the range, of exactly the range's size.</returns>
        public object[,] GetData(string sheetName, XlCell firstCell, XlCell lastCell)
        {
            return GetRange(GetSheet(sheetName), firstCell, lastCell);
        }

        /// <summary>
        /// Reads a range of the worksheet at the specified one-based index.
        /// </summary>
        /// <param name="sheetIndex">The one-based index of the worksheet.</param>
        /// <param name="firstCell">The cell in the upper left corner of the range.</param>
        /// <param name="lastCell">The cell in the lower right corner of the range.</param>
        /// <returns>A one-based array, relative to the range, of exactly the range's size.</returns>
        public object[,] GetData(int sheetIndex, XlCell firstCell, XlCell lastCell)
        {
            return GetRange(_workbook.GetSheetAt(sheetIndex - 1), firstCell, lastCell);
        }

        /// <summary>
        /// Closes the workbook without saving it.
        /// </summary>
        public void Close()
        {
            Close(false);
        }

        /// <summary>
        /// Closes the workbook.
        /// </summary>
        /// <param name="saveChanges">true to write the workbook back to its path first.</param>
        public void Close(bool saveChanges)
        {
            if (_workbook == null)
                return;
            if (saveChanges)
            {
                using (FileStream fs = new FileStream(_path, FileMode.Create, FileAccess.Write))
                    _workbook.Write(fs);
            }
            _workbook = null;
        }

        /// <summary>
        /// Copies a worksheet of another workbook, with its values and formats, into this one.
        /// </summary>
        /// <param name="source">The workbook that holds the worksheet, an .xls workbook.</param>
        /// <param name="sheetName">The name of the worksheet to copy.</param>
        /// <param name="newName">The name of the copy, at most 31 characters.</param>
        public void CopyWorksheet(XlUtilities source, string sheetName, string newName)
        {
            ((HSSFSheet)source.GetSheet(sheetName)).CopyTo((HSSFWorkbook)_workbook, newName, true, true);
        }

        /// <summary>
        /// Writes the values of a zero-based array to a worksheet from A1: numbers, text and booleans;
        /// null entries leave their cells as they are.
        /// </summary>
        /// <param name="sheetName">The name of the worksheet.</param>
        /// <param name="data">The values; data[0, 0] goes to A1.</param>
        public void SetData(string sheetName, object[,] data)
        {
            ISheet sheet = GetSheet(sheetName);
            for (int r = 0; r < data.GetLength(0); r++)
            {
                for (int c = 0; c < data.GetLength(1); c++)
                {
                    object value = data[r, c];
                    if (value == null)
                        continue;
                    IRow row = sheet.GetRow(r) ?? sheet.CreateRow(r);
                    ICell cell = row.GetCell(c) ?? row.CreateCell(c);
                    if (value is string)
                        cell.SetCellValue((string)value);
                    else if (value is bool)
                        cell.SetCellValue((bool)value);
                    else
                        cell.SetCellValue(Convert.ToDouble(value));
                }
            }
        }

        /// <summary>
        /// Sizes the columns of a worksheet, or of a range of it, to fit their contents.
        /// </summary>
        /// <param name="sheetName">The name of the worksheet.</param>
        /// <param name="range">The columns to size, or <see cref="XlRange.Empty" /> for all used ones.</param>
        public void AutoFitColumns(string sheetName, XlRange range)
        {
            ISheet sheet = GetSheet(sheetName);
            int first = range.First.IsValid ? range.First.Column : 1, last = range.Last.IsValid ? range.Last.Column : GetUsedRange(sheet).GetUpperBound(1);
            for (int c = first; c <= last; c++)
                sheet.AutoSizeColumn(c - 1);
        }

        private ISheet GetSheet(string sheetName)
        {
            ISheet sheet = _workbook.GetSheet(sheetName);
            if (sheet == null)
                throw new ArgumentException("The workbook has no worksheet named \"" + sheetName + "\".", "sheetName");
            return sheet;
        }

        private static object[,] GetUsedRange(ISheet sheet)
        {
            // The used range always starts at A1, and is at least that one cell.
            int rows = Math.Max(1, sheet.LastRowNum + 1), columns = 1;
            for (int r = sheet.FirstRowNum; r < rows; r++)
            {
                IRow row = sheet.GetRow(r);
                if (row != null && row.LastCellNum > columns)
                    columns = row.LastCellNum;
            }
            return GetRange(sheet, new XlCell(1, 1), new XlCell(rows, columns));
        }

        private static object[,] GetRange(ISheet sheet, XlCell firstCell, XlCell lastCell)
        {
            int rows = lastCell.Row - firstCell.Row + 1, columns = lastCell.Column - firstCell.Column + 1;
            object[,] data = (object[,])Array.CreateInstance(typeof(object), new int[] { rows, columns }, new int[] { 1, 1 });
            for (int r = 1; r <= rows; r++)
            {
                IRow row = sheet.GetRow(firstCell.Row + r - 2);
                if (row == null)
                    continue;
                for (int c = 1; c <= columns; c++)
                    data[r, c] = GetValue(row.GetCell(firstCell.Column + c - 2));
            }
            return data;
        }

        private static object GetValue(ICell cell)
        {
            if (cell == null)
                return null;
            CellType type = (cell.CellType == CellType.Formula) ? cell.CachedFormulaResultType : cell.CellType;
            switch (type)
            {
                case CellType.Numeric: return cell.NumericCellValue;
                case CellType.String:
                    string s = cell.StringCellValue;
                    return (s.Length == 0) ? null : s;
                case CellType.Boolean: return cell.BooleanCellValue;
                default: return null;
            }
        }
        #endregion

        #region XlUtilities_Properties
        /// <summary>
        /// Gets the workbook's Title document property, which input workbooks hold as "title,version";
        /// an empty string if the workbook has no title.
        /// </summary>
        public string WorkbookTitle
        {
            get
            {
                string title = null;
                if (_workbook is HSSFWorkbook)
                {
                    HSSFWorkbook hssf = (HSSFWorkbook)_workbook;
                    if (hssf.SummaryInformation != null)
                        title = hssf.SummaryInformation.Title;
                }
                else if (_workbook is XSSFWorkbook)
                {
                    title = ((XSSFWorkbook)_workbook).GetProperties().CoreProperties.Title;
                }
                return title ?? string.Empty;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the workbook is open, that is, not yet closed.
        /// </summary>
        public bool Opened
        {
            get { return _workbook != null; }
        }

        /// <summary>
        /// Gets the full path of the workbook.
        /// </summary>
        public string Path
        {
            get { return _path; }
        }
        #endregion
    }
    #endregion
}
