using System;
using System.Collections.Generic;
using Garvirel.Cafe.Data;
using Garvirel.Cafe.Model;
using Garvirel.Cafe.Settings;
using Garvirel.XlLib;

namespace Garvirel.Cafe.IO.Reporting
{
   /// <summary>
   /// Class for export of the compliance summary, for the industry or for one manufacturer: a
   /// worksheet per scenario and model year, with a row per manufacturer and regulatory class (sales,
   /// standards, CAFE, credits, fines and technology cost) and, for the industry, its totals.
   /// </summary>
   public class XlComplianceSummary : XlReportingBase
   {
      private static readonly RegulatoryClass[] RegClasses = { RegulatoryClass.DomesticAuto, RegulatoryClass.ImportedAuto, RegulatoryClass.LightTruck, RegulatoryClass.Unregulated };
      private bool _isMfr;
      private string _mfrName;

      public XlComplianceSummary(string path, OutputSettings outputSettings, XlUtilities templateFile, bool isMfr, string mfrName)
         : base(path, outputSettings, templateFile, "compliance-summary")
      {
         _isMfr = isMfr;
         _mfrName = mfrName;
      }

      protected override void ParseData_Internal(Scenario scen, ModelYear year, Industry scenData, Industry baseData, Industry ppData)
      {
         List<Manufacturer> mfrs = scenData.Manufacturers.FindAll(m => !_isMfr || m.Description.Name == _mfrName);
         string sheetName = "Scenario " + scen.Index + ", Model Year " + year.ToString();
         OpenBuffer(sheetName, new XlSize(3 + (mfrs.Count + 1) * RegClasses.Length, 9));
         _buffer[0, 0] = "Compliance Summary for " + (_isMfr ? _mfrName : "the Industry") + " (" + sheetName + ")";
         int row = 3;
         RCDouble sales = new RCDouble(), stdSum = new RCDouble(), cafeSum = new RCDouble(), fines = new RCDouble(), cost = new RCDouble();
         foreach (Manufacturer mfr in mfrs)
         {
            Manufacturer.CModelData md = mfr.ModelData;
            foreach (RegulatoryClass rc in RegClasses)
            {
               double s = 0;
               // Vehicles are grouped as the model booked them: under merging, imported autos are domestic.
               mfr.Vehicles.ForEach(v => s += (v.IsValid(year.Index) && ComplianceModel.Group(v, scen, year.Index) == rc) ? v.Description.Sales[year.Index] : 0);
               if (s <= 0)
                  continue;
               object[] values = { mfr.Description.Name, rc.ToString(), s, md.PreliminaryStandard[rc], md.Standard[rc], md.CAFE[rc], md.Credits[rc], md.Fines[rc], md.TechCost[rc] };
               for (int c = 0; c < values.Length; c++) { _buffer[row, c] = values[c]; }
               row++;
               sales[rc] += s;
               stdSum[rc] += md.Standard[rc] > 0 ? s / md.Standard[rc] : 0;
               cafeSum[rc] += s / md.CAFE[rc];
               fines[rc] += md.Fines[rc];
               cost[rc] += md.TechCost[rc];
            }
         }
         // The industry's standard and CAFE are sales-weighted harmonic means over the manufacturers.
         for (int i = 0; i < RegClasses.Length && !_isMfr; i++)
         {
            RegulatoryClass rc = RegClasses[i];
            if (sales[rc] <= 0)
               continue;
            object[] values = { "Industry", rc.ToString(), sales[rc], null, stdSum[rc] > 0 ? sales[rc] / stdSum[rc] : 0, sales[rc] / cafeSum[rc], null, fines[rc], cost[rc] };
            for (int c = 0; c < values.Length; c++) { _buffer[row, c] = values[c]; }
            row++;
         }
         CloseBuffer();
      }
   }
}
