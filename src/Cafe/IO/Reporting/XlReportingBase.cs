using System;
using Garvirel.Cafe.Data;
using Garvirel.Cafe.Settings;
using Garvirel.XlLib;

namespace Garvirel.Cafe.IO.Reporting
{
   /// <summary>
   /// The base of the report writers. A writer makes a new workbook at its path; each worksheet it
   /// writes starts as a copy of its sheet in the report template, whose cells fill the buffer, so
   /// the values the writer puts in the buffer land among the template's labels when the buffer is
   /// closed.
   /// </summary>
   public abstract class XlReportingBase
   {
      /// <summary>
      /// The open worksheet's cells, zero-based: _buffer[0, 0] is A1.
      /// </summary>
      protected object[,] _buffer;

      private string _path;
      private XlUtilities _templateFile;
      private string _templateSheetName;
      private XlUtilities _workbook;
      private string _sheetName;
      private bool _disposed;

      /// <summary>
      /// Construct a report writer.
      /// </summary>
      /// <param name="path">The file save path.</param>
      /// <param name="outputSettings">The user output settings.</param>
      /// <param name="templateFile">The open report template.</param>
      /// <param name="templateSheetName">The template's worksheet that each written sheet copies.</param>
      protected XlReportingBase(string path, OutputSettings outputSettings, XlUtilities templateFile, string templateSheetName)
      {
         _path = path;
         _templateFile = templateFile;
         _templateSheetName = templateSheetName;
         _workbook = new XlUtilities(path, false);
      }

      /// <summary>
      /// Adds a worksheet, a copy of the template sheet, and reads it into the buffer, sized as the
      /// template sheet's used range.
      /// </summary>
      protected void OpenBuffer(string wsName)
      {
         object[,] template = _templateFile.GetData(_templateSheetName);
         OpenBuffer(wsName, new XlSize(template.GetUpperBound(0), template.GetUpperBound(1)));
      }

      /// <summary>
      /// Adds a worksheet, a copy of the template sheet, and reads the given number of its rows and
      /// columns into the buffer.
      /// </summary>
      protected void OpenBuffer(string wsName, XlSize size)
      {
         _sheetName = wsName.Length > 31 ? wsName.Substring(0, 31) : wsName;
         _workbook.CopyWorksheet(_templateFile, _templateSheetName, _sheetName);
         object[,] template = _templateFile.GetData(_templateSheetName);
         _buffer = new object[size.Rows, size.Columns];
         for (int r = 0; r < Math.Min(size.Rows, template.GetUpperBound(0)); r++)
            for (int c = 0; c < Math.Min(size.Columns, template.GetUpperBound(1)); c++)
               _buffer[r, c] = template[r + 1, c + 1];
      }

      /// <summary>
      /// Writes the buffer to its worksheet and releases it.
      /// </summary>
      protected void CloseBuffer()
      {
         CloseBuffer(false, XlRange.Empty);
      }

      /// <summary>
      /// Writes the buffer to its worksheet and releases it; with autoFit, the columns of the range
      /// (all of them for <see cref="XlRange.Empty" />) are sized to fit.
      /// </summary>
      protected void CloseBuffer(bool autoFit, XlRange range)
      {
         _workbook.SetData(_sheetName, _buffer);
         if (autoFit)
            _workbook.AutoFitColumns(_sheetName, range);
         _buffer = null;
      }

      /// <summary>
      /// Writes a model year's data for a scenario.
      /// </summary>
      /// <param name="scen">The scenario.</param>
      /// <param name="year">The model year.</param>
      /// <param name="scenData">The scenario's results for the year.</param>
      /// <param name="baseData">The baseline's results for the year.</param>
      /// <param name="ppData">The input industry.</param>
      public void ParseData(Scenario scen, ModelYear year, Industry scenData, Industry baseData, Industry ppData)
      {
         ParseData_Internal(scen, year, scenData, baseData, ppData);
      }

      /// <summary>
      /// Writes a model year's data for a scenario to the writer's worksheets.
      /// </summary>
      protected abstract void ParseData_Internal(Scenario scen, ModelYear year, Industry scenData, Industry baseData, Industry ppData);

      /// <summary>
      /// Closes the workbook, saving it to its path if save is true; later calls do nothing.
      /// </summary>
      public void Close(bool save)
      {
         if (_disposed)
            return;
         _disposed = true;
         _workbook.Close(save);
      }

      /// <summary>Gets whether a worksheet buffer is open.</summary>
      protected bool WSOpen { get { return _buffer != null; } }

      /// <summary>Gets the path the workbook is saved to.</summary>
      public string Path { get { return _path; } }

      /// <summary>Gets whether the workbook is closed.</summary>
      public bool Disposed { get { return _disposed; } }
   }
}
