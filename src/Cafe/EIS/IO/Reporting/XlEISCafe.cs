using System;
using Garvirel.Cafe.Data;
using Garvirel.Cafe.EIS.Data;
using Garvirel.Cafe.Settings;
using Garvirel.XlLib;

namespace Garvirel.Cafe.EIS.IO.Reporting
{
    /// <summary>
    /// The EIS CAFE report: each model year's fuel economy, from 1975 to 2060, in a sheet per case.
    /// </summary>
    internal class XlEISCafe : Garvirel.Cafe.IO.Reporting.XlReportingBase
    {
        public XlEISCafe(string path, OutputSettings outputSettings, XlUtilities templateFile)
            : base(path, outputSettings, templateFile, "eis_cafe")
        {
        }

        /// <summary>
        /// A null scenario is the case without the CAFE program, in the sheet "NoCAFE".
        /// </summary>
        public void ParseData(Scenario scen, EISAnalysisData eisData, bool isCar)
        {
            OpenBuffer(scen == null ? "NoCAFE" : "Sn" + scen.Index);
            _buffer[0, 0] = (isCar ? "Car" : "Truck") + " CAFE (" + (scen == null ? "Without CAFE Program" : "Scenario " + scen.Index) + ")";
            for (int m = 0; m < EISAnalysisData.NumYears; m++)
                _buffer[4 + m, 1] = eisData.CAFE[m];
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
