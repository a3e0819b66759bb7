using System;
using System.Collections.Generic;
using Garvirel.Cafe.Data;
using Garvirel.Cafe.Settings;
using Garvirel.Cafe.Utils;
using Garvirel.XlLib;

namespace Garvirel.Cafe.IO.Reporting
{
   /// <summary>
   /// Class for export of the technology utilization summary, for the industry or one manufacturer:
   /// a worksheet per scenario with each technology's penetration, its share of the model year's
   /// sales, in a column per model year. The worksheet is written at the last model year.
   /// </summary>
   public class XlTechnologyUtilizationSummary : XlReportingBase
   {
      private int _minYear, _maxYear;
      private bool _isMfr;
      private string _mfrName;
      private double[,] _penetration;

      public XlTechnologyUtilizationSummary(string path, OutputSettings outputSettings, XlUtilities templateFile,
         int minYear, int maxYear, bool isMfr, string mfrName)
         : base(path, outputSettings, templateFile, "technology-utilization")
      {
         _minYear = minYear;
         _maxYear = maxYear;
         _isMfr = isMfr;
         _mfrName = mfrName;
         _penetration = new double[TechnologyIndexes.TechnologyCount, maxYear - minYear + 1];
      }

      protected override void ParseData_Internal(Scenario scen, ModelYear year, Industry scenData, Industry baseData, Industry ppData)
      {
         int y = year.Year - _minYear;
         double total = 0;
         foreach (Manufacturer mfr in scenData.Manufacturers)
         {
            if (_isMfr && mfr.Description.Name != _mfrName)
               continue;
            foreach (Vehicle v in mfr.Vehicles)
            {
               if (!v.IsValid(year.Index))
                  continue;
               double sales = v.Description.Sales[year.Index];
               total += sales;
               foreach (int t in GetTechnologies(v)) { _penetration[t, y] += sales; }
            }
         }
         for (int t = 0; t < TechnologyIndexes.TechnologyCount && total > 0; t++) { _penetration[t, y] /= total; }
         if (year.Year == _maxYear)
            WriteBuffer(scen);
      }

      /// <summary>
      /// Returns the technologies a vehicle uses, from the market data and as the model added them.
      /// </summary>
      private static List<int> GetTechnologies(Vehicle v)
      {
         List<int> used = new List<int>(v.Description.UsedTechnologies);
         if (v.Engine != null) { used.AddRange(v.Engine.Description.UsedTechnologies); }
         if (v.Transmission != null) { used.AddRange(v.Transmission.Description.UsedTechnologies); }
         for (int t = 0; t < v.ModelData.TechApplied.Length; t++)
         {
            if (v.ModelData.TechApplied[t] && !used.Contains(t)) { used.Add(t); }
         }
         return used;
      }

      private void WriteBuffer(Scenario scen)
      {
         OpenBuffer("Scenario " + scen.Index, new XlSize(5 + TechnologyIndexes.TechnologyCount, _maxYear - _minYear + 2));
         _buffer[0, 0] = "Technology Utilization Summary for " + (_isMfr ? Interaction.GetTitleCase(_mfrName, 4) : "the Industry") + " (" + scen.ToString() + ")";
         for (int y = 0; y <= _maxYear - _minYear; y++)
         {
            _buffer[4, 1 + y] = _minYear + y;
            for (int t = 0; t < TechnologyIndexes.TechnologyCount; t++) { _buffer[5 + t, 1 + y] = _penetration[t, y]; }
         }
         CloseBuffer();
      }
   }
}
