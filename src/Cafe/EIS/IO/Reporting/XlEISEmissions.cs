using System;
using Garvirel.Cafe.Data;
using Garvirel.Cafe.EIS.Data;
using Garvirel.Cafe.Settings;
using Garvirel.XlLib;

namespace Garvirel.Cafe.EIS.IO.Reporting
{
    /// <summary>
    /// The EIS emissions report of one pollutant: upstream, tailpipe and total emissions (metric
    /// tons) by model year and calendar year, 1975 to 2060, in a sheet per case.
    /// </summary>
    internal class XlEISEmissions : Garvirel.Cafe.IO.Reporting.XlReportingBase
    {
        public XlEISEmissions(string path, OutputSettings outputSettings, XlUtilities templateFile)
            : base(path, outputSettings, templateFile, "eis_emissions")
        {
        }

        /// <summary>
        /// A null scenario is the case without the CAFE program, in the sheet "NoCAFE". The three
        /// grids are stacked, 89 rows apart.
        /// </summary>
        public void ParseData(Scenario scen, EISEmissionsData eisData, string emissionTitle, bool isCar)
        {
            OpenBuffer(scen == null ? "NoCAFE" : "Sn" + scen.Index);
            _buffer[0, 0] = (isCar ? "Car" : "Truck") + " " + emissionTitle + " Emissions (" + (scen == null ? "Without CAFE Program" : "Scenario " + scen.Index) + ")";
            double[][,] grids = { eisData.Upstream, eisData.Tailpipe, eisData.Total };
            for (int g = 0; g < grids.Length; g++)
                for (int m = 0; m < EISAnalysisData.NumYears; m++)
                    for (int c = 0; c < EISAnalysisData.NumYears; c++)
                        _buffer[4 + 89 * g + m, 1 + c] = grids[g][m, c];
            CloseBuffer();
        }

        /// <summary>
        /// Required override. It does nothing because this report is filled through ParseData
        /// instead.
        /// </summary>
        protected override void ParseData_Internal(Scenario scen, ModelYear year, Industry scenData, Industry baseData, Industry ppData)
        {
        }
    }
}
