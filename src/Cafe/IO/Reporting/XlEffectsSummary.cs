using System;
using Garvirel.Cafe.Data;
using Garvirel.Cafe.Settings;
using Garvirel.XlLib;

namespace Garvirel.Cafe.IO.Reporting
{
   /// <summary>
   /// Class for export of the industry's effects summary: a worksheet per scenario and model year
   /// with the totals of fuel use, travel, emissions, fatalities and discounted costs, and their
   /// change from the baseline.
   /// </summary>
   public class XlEffectsSummary : XlReportingBase
   {
      public XlEffectsSummary(string path, OutputSettings outputSettings, XlUtilities templateFile)
         : base(path, outputSettings, templateFile, "effects-summary")
      { }

      protected override void ParseData_Internal(Scenario scen, ModelYear year, Industry scenData, Industry baseData, Industry ppData)
      {
         string sheetName = "Scenario " + scen.Index + ", Model Year " + year.ToString();
         OpenBuffer(sheetName);
         _buffer[0, 0] = "Modeling Effects Summary for the Industry (" + sheetName + ")";
         double[] values = GetValues(scenData.EffectsData);
         // Scenario 0 is the baseline itself, so its change column stays empty.
         double[] baseValues = (scen.Index == 0) ? null : GetValues(baseData.EffectsData);
         for (int i = 0; i < values.Length; i++)
         {
            _buffer[3 + i, 1] = values[i];
            if (baseValues != null) { _buffer[3 + i, 2] = values[i] - baseValues[i]; }
         }
         CloseBuffer();
      }

      /// <summary>
      /// The order of this array fixes the template row of each value, from row 4.
      /// </summary>
      private static double[] GetValues(EffectsData e)
      {
         double fatalities = 0;
         for (int rc = 0; rc < 4; rc++)
         {
            SFTDouble f = e.SftFatalities[(RegulatoryClass)rc];
            fatalities += f.PC + f.LT + f.CM;
         }
         return new double[] { e.Gallons.TotalAll.Gasoline, e.Gallons.TotalAll.Diesel, e.Gallons.TotalAll.Ethanol85, e.KWh.TotalAll.Electricity,
            e.Scf.TotalAll.Hydrogen, e.VMT.TotalAll.Total, e.EmissionsCO2.TotalAll.Total, e.EmissionsCO.TotalAll.Total, e.EmissionsVOC.TotalAll.Total,
            e.EmissionsNOX.TotalAll.Total, e.EmissionsPM.TotalAll.Total, e.EmissionsSOX.TotalAll.Total, fatalities,
            e.DiscountedOwnerAndSocietalCosts.TotalConsumerCosts.TotalAll, e.DiscountedOwnerAndSocietalCosts.TotalSocialCosts.TotalAll };
      }
   }
}
