using System;
using Garvirel.Cafe.EIS.Data;
using Garvirel.Cafe.Settings;
using Garvirel.XlLib;

namespace Garvirel.Cafe.EIS.IO.Reporting
{
    /// <summary>
    /// The EIS VMT report: vehicle miles traveled by model year and calendar year, laid out as the
    /// fleet's.
    /// </summary>
    internal class XlEISVmt : XlEISFleet
    {
        public XlEISVmt(string path, OutputSettings outputSettings, XlUtilities templateFile)
            : base(path, outputSettings, templateFile, "eis_vmt", "VMT")
        {
        }

        protected override double[,] GetGrid(EISAnalysisData eisData)
        {
            return eisData.Vmt;
        }
    }
}
