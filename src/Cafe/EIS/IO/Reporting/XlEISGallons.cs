using System;
using Garvirel.Cafe.EIS.Data;
using Garvirel.Cafe.Settings;
using Garvirel.XlLib;

namespace Garvirel.Cafe.EIS.IO.Reporting
{
    /// <summary>
    /// The EIS gallons report: fuel used by model year and calendar year, laid out as the fleet's.
    /// </summary>
    internal class XlEISGallons : XlEISFleet
    {
        public XlEISGallons(string path, OutputSettings outputSettings, XlUtilities templateFile)
            : base(path, outputSettings, templateFile, "eis_gallons", "Gallons")
        {
        }

        protected override double[,] GetGrid(EISAnalysisData eisData)
        {
            return eisData.Gallons;
        }
    }
}
