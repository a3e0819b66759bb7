/*
 * Builds a small workbook with NPOI in a unique temp file and reads it back through Input. It
 * checks the title and version split, the sheet names, the cell getters, year-range detection and
 * sub-range buffers. xUnit creates a new instance for every test, so each test gets its own file,
 * which Dispose deletes.
 */
using System;
using System.IO;
using Garvirel.Cafe.IO;
using Garvirel.XlLib;
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using Xunit;

namespace Garvirel.Cafe.Tests
{
    /// <summary>Opening and reading input workbooks through Input and XlUtilities.</summary>
    public class InputTests : IDisposable
    {
        readonly string _path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xls");

        /// <summary>
        /// File.Delete does not throw for a missing file, so this also works after a test that
        /// never wrote one.
        /// </summary>
        public void Dispose() { File.Delete(_path); }

        /// <summary>Writes a two-sheet workbook titled "CAFE Market Data,1.5".</summary>
        void MakeWorkbook()
        {
            HSSFWorkbook wb = new HSSFWorkbook();
            wb.CreateInformationProperties();
            // Input splits this text at the comma into the title and the version 1.5.
            wb.SummaryInformation.Title = "CAFE Market Data,1.5";
            var first = wb.CreateSheet("Manufacturers");
            wb.CreateSheet("Vehicles").CreateRow(3).CreateCell(4).SetCellValue("Y");
            var header = first.CreateRow(1);
            header.CreateCell(1).SetCellValue("Name");
            header.CreateCell(2).SetCellValue(2010);
            header.CreateCell(3).SetCellValue("2011MY");
            header.CreateCell(4).SetCellValue(2012);
            header.CreateCell(5).SetCellValue(2014);
            var row = first.CreateRow(2);
            row.CreateCell(1).SetCellValue("Alpha Motors");
            row.CreateCell(2).SetCellValue(0.07);
            row.CreateCell(3).SetCellValue(12);
            using (FileStream fs = File.Create(_path)) wb.Write(fs);
        }

        [Fact]
        public void ReadsTitleSheetsCellsAndRanges()
        {
            MakeWorkbook();
            Input input = new Input(_path);
            Assert.Equal("CAFE Market Data", input.Title);
            Assert.Equal(1.5f, input.Version);
            Assert.Equal(new[] { "Manufacturers", "Vehicles" }, input.SheetNames);

            input.ActivateWorksheet(0);
            // Rows and columns count up to the highest used index plus one: row index 2 gives 3,
            // and cell index 5 gives 6.
            Assert.Equal(3, input.Rows);
            Assert.Equal(6, input.Columns);
            Assert.Equal("Alpha Motors", input.GetString(2, 1));
            Assert.Equal(0.07, input.GetDouble(2, 2));
            Assert.Equal(12, input.GetInt32(2, 3));
            // A cell that was never created reads as an empty string.
            Assert.Equal(string.Empty, input.GetString(0, 0));
            int min, max;
            input.GetMinMaxYears(1, 2, out min, out max);   // 2010, "2011MY", 2012, then a gap
            Assert.Equal(2010, min);
            Assert.Equal(2012, max);

            input.ActivateWorksheet("Vehicles");
            Assert.Equal('Y', input.GetChar(3, 4));
            // XlCell coordinates are one-based here. (2, 2) to (4, 3) covers zero-based rows 1 to
            // 3 and columns 1 to 2, so the 3-by-2 buffer starts at "Name". Its last row was never
            // written and holds nulls.
            input.ActivateWorksheet(0, new XlCell(2, 2), new XlCell(4, 3));
            object[,] range = input.Buffer;
            Assert.Equal(3, range.GetLength(0));
            Assert.Equal(2, range.GetLength(1));
            Assert.Equal("Name", range[0, 0]);
            Assert.Equal("Alpha Motors", range[1, 0]);
            Assert.Null(range[2, 1]);
            input.Close();
            Assert.False(input.XlUtils.Opened);
        }

        [Fact]
        public void YearsBefore2000AreRefused()
        {
            MakeWorkbook();
            Input input = new Input(_path);
            input.ActivateWorksheet(0);
            // Row 2, read from column 3 onward, starts with 12, which is refused as a year.
            Assert.Throws<InputException>(() => { int a, b; input.GetMinMaxYears(2, 3, out a, out b); });
        }

        [Fact]
        public void MissingFileGivesFileNotFound()
        {
            Assert.Throws<FileNotFoundException>(() => new Input(_path));
        }
    }
}
