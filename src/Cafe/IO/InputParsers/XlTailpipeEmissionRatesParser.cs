using System;

using Garvirel.Cafe.Settings;

namespace Garvirel.Cafe.IO.InputParsers
{
   /// <summary>
   /// Reads the tailpipe emission rates input: one worksheet per pollutant ("CO", "VOC", "NOX",
   /// "PM"), each with a group of four columns (LDV, LDT1, LDT2, HDV) per fuel, labeled in row 1,
   /// and one row per vehicle age from row 3 on.
   /// </summary>
   internal sealed class XlTailpipeEmissionRatesParser : XlParser
   {
      #region Fields

      internal TailpipeEmissions _value = null;

      #endregion

      #region Constructors

      internal XlTailpipeEmissionRatesParser(string path, string password)
         : base(path, password, true)
      {
      }

      #endregion

      #region Methods

      protected override void ParseInternal()
      {
         TailpipeEmissions te = new TailpipeEmissions();
         string[] sheets = { "CO", "VOC", "NOX", "PM" };
         TailpipeEmissions.Emissions[] emissions = { te.CO, te.VOC, te.NOX, te.PM };

         for (int i = 0; i < sheets.Length; i++)
         {
            if (!this.ActivateRequiredWorksheet(sheets[i]))
            {
               continue;
            }
            int[] groups = this.FindColumns(0, new string[] { "Gasoline", "Gasoline RFG", "Diesel", "Ethanol-85" });
            TailpipeEmissions.ByMobile6Class[] fuels = { emissions[i].Gasoline, emissions[i].GasolineRfg, emissions[i].Diesel, emissions[i].Ethanol85 };
            int ages = this.Rows - 2;
            if (ages < 1)
            {
               this.LogError("The " + sheets[i] + " worksheet has no emission rates.");
               continue;
            }
            for (int f = 0; f < fuels.Length; f++)
            {
               for (int m = 0; m < 4; m++)
               {
                  double[] rates = fuels[f]._rates[m] = new double[ages];
                  for (int age = 0; age < ages; age++)
                  {
                     rates[age] = this.GetDouble(age + 2, groups[f] + m);
                  }
               }
            }
         }

         if (!this.HasErrors)
         {
            this._value = te;
         }
      }

      #endregion
   }
}
