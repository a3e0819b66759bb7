using System;
using Garvirel.Cafe.Data;
using Garvirel.Cafe.EIS.Data;
using Garvirel.Cafe.Settings;
using Garvirel.XlLib;

namespace Garvirel.Cafe.EIS.IO.Reporting
{
    #region XlEISFleet_Implementation
    internal class XlEISFleet : Garvirel.Cafe.IO.Reporting.XlReportingBase
    {
        private const int MinYear = 1975;
        private const int MaxYear = 2060;
        private string _reportName = "Fleet";

        #region XlEISFleet_Public
        public XlEISFleet(string path,
            OutputSettings outputSettings,
            XlUtilities templateFile)
            : base(path, outputSettings, templateFile, "eis_fleet")
        {

        }

        /// <summary>
        /// For the reports laid out as the fleet's: a grid of model years by calendar years.
        /// </summary>
        protected XlEISFleet(string path, OutputSettings outputSettings, XlUtilities templateFile, string templateSheetName, string reportName)
            : base(path, outputSettings, templateFile, templateSheetName)
        {
            _reportName = reportName;
        }

        /// <summary>
        /// Returns the grid written, by model year and calendar year.
        /// </summary>
        protected virtual double[,] GetGrid(EISAnalysisData eisData)
        {
            return eisData.Fleet;
        }

        /// <summary>
        /// Exceptions are written to the console and the workbook is closed without saving; the
        /// exception then reaches the caller, which ends the run.
        /// </summary>
        public void ParseData(Scenario scen, EISAnalysisData eisData, bool isCar)
        {
            try
            {
                ParseData_Internal(scen, eisData, isCar ? "Car" : "Truck");
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                if (WSOpen) CloseBuffer();
                Close(false);
                throw;
            }
        }
        #endregion
        #region XlEISFleet_Private

        private void ParseData_Internal(Scenario scen, EISAnalysisData eisData, string carOrTrk)
        {
            // A null scenario means the run without the CAFE program, and the sheet is named
            // "NoCAFE".
            string wsName = scen == null? "NoCAFE" : "Sn" + scen.Index;
            OpenBuffer(wsName);
            _buffer[0, 0] = carOrTrk + " " + _reportName + " (" + (scen == null ? "Without CAFE Program" : "Scenario " + scen.Index) + ")";
            WriteData(scen, eisData);
            CloseBuffer();
        }

        private void WriteData(Scenario scen, EISAnalysisData eisData) 
        {
            // Writes an 86-by-86 grid covering 1975 to 2060, with model years in rows from row 4
            // and calendar years in columns from column 1. The grid (the fleet's, or a derived
            // report's) must be at least this size.
            for (int mY = XlEISFleet.MinYear; mY <= XlEISFleet.MaxYear; mY++)
                for (int cY = XlEISFleet.MinYear; cY <= XlEISFleet.MaxYear; cY++)
                     _buffer[4 + mY - MinYear,1 + cY - MinYear]= GetGrid(eisData)[mY-MinYear,cY-MinYear];
        }
        #endregion

        #region Unused
        /// <summary>
        /// Required override. It does nothing because this report is filled through ParseData
        /// instead.
        /// </summary>
        protected override void ParseData_Internal(Scenario scen, ModelYear year, Industry scenData, Industry baseData, Industry ppData)
        {

        }
        #endregion
    }
    #endregion

}
