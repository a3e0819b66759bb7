using System;
using System.Collections.Generic;

using Garvirel.Cafe.Model;
using Garvirel.Cafe.Settings;

namespace Garvirel.Cafe.IO.InputParsers
{
   /// <summary>
   /// Reads the scenarios input: one worksheet per scenario, named "Scenario 0" (the baseline),
   /// "Scenario 1" and so on, with the description in B1, headers in row 2 and one row per model
   /// year from row 3 on.
   /// </summary>
   internal sealed class XlScenariosParser : XlParser
   {
      #region Fields

      internal List<Scenario> _scenList = null;

      #endregion

      #region Constructors

      internal XlScenariosParser(string path, string password)
         : base(path, password, true)
      {
      }

      #endregion

      #region Methods

      /// <summary>
      /// Scenarios are read in index order, from 0 up to the first missing index. Per-year arrays
      /// are indexed by year minus 2000; years without a row stay 0.
      /// </summary>
      protected override void ParseInternal()
      {
         List<Scenario> scens = new List<Scenario>();
         string[] coefs = { "A", "B", "C", "D", "E", "F", "G", "H" };
         List<string> names = new List<string> { "Model Year", "Regulatory Merging", "Multi-Fuel CAFE", "Include AC" };
         foreach (string rc in new string[] { "PC ", "LT " })
         {
            names.Add(rc + "Function");
            foreach (string coef in coefs) { names.Add(rc + coef); }
            names.AddRange(new string[] { rc + "Min Standard (mpg)", rc + "Min Standard (%)", rc + "AC Adjustment", rc + "AC Cost" });
         }

         while (Array.Exists(this.SheetNames, s => Utils.Interaction.StringCompare(s, "Scenario " + scens.Count, true)))
         {
            this.ActivateRequiredWorksheet("Scenario " + scens.Count);
            int[] c = this.FindColumns(1, names.ToArray());
            int ny = 0;
            for (int row = 2; row < this.Rows; row++)
            {
               ny = Math.Max(ny, new ModelYear(this.GetInt32(row, c[0])).Index + 1);
            }
            Scenario sn = new Scenario(scens.Count);
            sn._description = this.GetString(0, 1);
            sn._regMerging = new string[ny];
            sn._multiFuelCAFE = new int[ny];
            sn._includeAC = new bool[ny];
            sn._pcFunctionType = new int[ny];
            sn._ltFunctionType = new int[ny];
            sn._pcCoefficients = new double[coefs.Length, ny];
            sn._ltCoefficients = new double[coefs.Length, ny];
            sn._pcMinStndMpg = new double[ny];
            sn._pcMinStndPct = new double[ny];
            sn._pcACAdj = new double[ny];
            sn._pcACCost = new double[ny];
            sn._ltMinStndMpg = new double[ny];
            sn._ltMinStndPct = new double[ny];
            sn._ltACAdj = new double[ny];
            sn._ltACCost = new double[ny];
            for (int row = 2; row < this.Rows; row++)
            {
               int year = this.GetInt32(row, c[0]);
               if (!ModelYear.IsValid(year))
               {
                  this.LogError("Scenario " + scens.Count + ", row " + (row + 1) + ":  Model Year is not valid.");
                  continue;
               }
               int y = new ModelYear(year).Index;
               sn._regMerging[y] = this.GetString(row, c[1]);
               sn._multiFuelCAFE[y] = this.GetInt32(row, c[2]);
               sn._includeAC[y] = this.GetChar(row, c[3]) == 'Y';
               this.LoadStandard(row, c, 4, y, sn._pcFunctionType, sn._pcCoefficients, sn._pcMinStndMpg, sn._pcMinStndPct, sn._pcACAdj, sn._pcACCost);
               this.LoadStandard(row, c, 17, y, sn._ltFunctionType, sn._ltCoefficients, sn._ltMinStndMpg, sn._ltMinStndPct, sn._ltACAdj, sn._ltACCost);
            }
            scens.Add(sn);
         }

         if (scens.Count == 0)
         {
            this.LogError("The Scenario 0 worksheet was not found.");
         }
         if (!this.HasErrors)
         {
            this._scenList = scens;
         }
      }

      /// <summary>
      /// Reads the 13 columns of one regulatory class's standard, starting at c[first]: the function
      /// type, coefficients A to H, the minimum standard in mpg and in percent, and the AC adjustment
      /// and cost.
      /// </summary>
      private void LoadStandard(int row, int[] c, int first, int y, int[] function, double[,] coefficients,
         double[] minMpg, double[] minPct, double[] acAdj, double[] acCost)
      {
         function[y] = this.GetInt32(row, c[first]);
         if (!FunctionInformation.IsSupportedFunction(function[y]))
         {
            this.LogError("Row " + (row + 1) + ":  " + this.GetString(row, c[first]) + " is not a supported function type.");
         }
         for (int i = 0; i < 8; i++)
         {
            coefficients[i, y] = this.GetDouble(row, c[first + 1 + i]);
         }
         minMpg[y] = this.GetDouble(row, c[first + 9]);
         minPct[y] = this.GetDouble(row, c[first + 10]);
         acAdj[y] = this.GetDouble(row, c[first + 11]);
         acCost[y] = this.GetDouble(row, c[first + 12]);
      }

      #endregion
   }
}
