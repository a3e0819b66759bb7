using System;
using System.Reflection;

using Garvirel.Cafe.Settings;

namespace Garvirel.Cafe.IO.InputParsers
{
   /// <summary>
   /// Reads the parameters input. Values are named after the members of <see cref="Parameters" />
   /// that hold them: "Economic Values" (a name and a value per row), "Fuel Values" (a name and five
   /// fuel columns per row), "Safety Values" (a row per safety class), "Vehicle Age" (a row per age,
   /// 0 to 35) and "Annual Values" (a row per calendar year, in groups of columns labeled in row 1).
   /// </summary>
   internal sealed class XlParametersParser : XlParser
   {
      #region Fields

      internal Parameters _value = null;
      private static readonly string[] Fuels = { "Gasoline", "Diesel", "Ethanol-85", "Electricity", "Hydrogen" };
      private static readonly string[] EstimateNames = { "Low", "Average", "High", "Very High" };

      #endregion

      #region Constructors

      internal XlParametersParser(string path, string password)
         : base(path, password, true)
      {
      }

      #endregion

      #region Methods

      protected override void ParseInternal()
      {
         Parameters p = new Parameters();
         if (this.ActivateRequiredWorksheet("Economic Values"))
         {
            this.LoadNamedValues(typeof(double), 1, p.EconomicData, p.SafetyData, p.FuelProperties);
            p.EconomicData.VMTBaseYear1 = (int)this.GetNamedValues(1, "VMTBaseYear1")[0];
            double rate = this.GetNamedValues(1, "CO2DiscountRate")[0];
            for (int i = 0; i < EstimateNames.Length; i++) { p.EconomicData._sccRate[i] = rate; }
         }
         if (this.ActivateRequiredWorksheet("Fuel Values"))
         {
            this.LoadNamedValues(typeof(FuelValue), 5, p.EconomicData, p.FuelProperties);
            foreach (FieldInfo f in typeof(Parameters.UpstreamEmissionsValues).GetFields())
            {
               f.SetValue(p.UpstreamEmissions, ToFuelValue(this.GetNamedValues(5, "Upstream" + f.Name)));
            }
         }
         if (this.ActivateRequiredWorksheet("Safety Values"))
         {
            FieldInfo[] fields = typeof(Parameters.SafetyDataValues.SafetyParameters).GetFields();
            foreach (string sc in new string[] { "PC", "LT", "CM" })
            {
               double[] values = this.GetNamedValues(fields.Length, sc);
               object target = typeof(Parameters.SafetyDataValues).GetField(sc).GetValue(p.SafetyData);
               int[] c = this.FindColumns(0, Array.ConvertAll(fields, f => f.Name));
               for (int i = 0; i < fields.Length; i++) { fields[i].SetValue(target, values[c[i] - 1]); }
            }
         }
         if (this.ActivateRequiredWorksheet("Vehicle Age"))
         {
            Parameters.VehicleAgeDataValues age = p.VehicleAgeData;
            age.SurvivalCars = this.GetAgeColumn("Car Survival");
            age.SurvivalTrks = this.GetAgeColumn("Truck Survival");
            for (int i = 0; i < EstimateNames.Length; i++)
            {
               age._carMiles[i] = this.GetAgeColumn("Car Miles (" + EstimateNames[i] + ")");
               age._trkMiles[i] = this.GetAgeColumn("Truck Miles (" + EstimateNames[i] + ")");
            }
         }
         if (this.ActivateRequiredWorksheet("Annual Values"))
         {
            this.LoadAnnualValues(p);
         }

         if (!this.HasErrors)
         {
            this._value = p;
         }
      }

      /// <summary>
      /// Sets each field of the given type, in each target, from the row named after it.
      /// </summary>
      private void LoadNamedValues(Type type, int count, params object[] targets)
      {
         foreach (object target in targets)
         {
            foreach (FieldInfo f in target.GetType().GetFields())
            {
               if (f.FieldType == type)
               {
                  double[] values = this.GetNamedValues(count, f.Name);
                  f.SetValue(target, (type == typeof(double)) ? (object)values[0] : ToFuelValue(values));
               }
            }
         }
      }

      /// <summary>
      /// Returns the count values to the right of the name in column A, logging an error if no row
      /// has that name.
      /// </summary>
      private double[] GetNamedValues(int count, string name)
      {
         double[] values = new double[count];
         for (int row = 0; row < this.Rows; row++)
         {
            if (Utils.Interaction.StringCompare(this.GetString(row, 0), name, true))
            {
               for (int i = 0; i < count; i++) { values[i] = this.GetDouble(row, i + 1); }
               return values;
            }
         }
         this.LogError("The " + name + " entry was not found.");
         return values;
      }

      private static FuelValue ToFuelValue(double[] values)
      {
         return new FuelValue { Gasoline = values[0], Diesel = values[1], Ethanol85 = values[2], Electricity = values[3], Hydrogen = values[4] };
      }

      /// <summary>
      /// Returns the 36 values, ages 0 to 35 in rows 2 to 37, of the column with the given header.
      /// </summary>
      private double[] GetAgeColumn(string header)
      {
         int c = this.FindColumns(0, new string[] { header })[0];
         double[] values = new double[36];
         if (this.Rows < 37)
         {
            this.LogError("The Vehicle Age worksheet must have a row for every age from 0 to 35.");
            return values;
         }
         for (int age = 0; age < 36; age++) { values[age] = this.GetDouble(age + 1, c); }
         return values;
      }

      /// <summary>
      /// Reads the calendar-year series: VMT growth (Cars, Trucks), the social cost of CO2 (one column
      /// per estimate), the fleet's fuel economy and fuel shares and the fuel taxes (five fuel columns
      /// each), and the pre-tax fuel prices (five fuel columns per estimate).
      /// </summary>
      private void LoadAnnualValues(Parameters p)
      {
         string[] groups = { "VMT Growth", "Social Cost of CO2", "Cars Fuel Economy", "Cars Fuel Share", "Trucks Fuel Economy",
            "Trucks Fuel Share", "Fuel Tax", "Pre-Tax Fuel Price (Low)", "Pre-Tax Fuel Price (Average)", "Pre-Tax Fuel Price (High)",
            "Pre-Tax Fuel Price (Very High)" };
         int[] c = this.FindColumns(0, groups);
         Parameters.EconomicDataValues eco = p.EconomicData;
         Parameters.FuelEconomyDataValues fe = p.FuelEconomyData;
         eco._carVMTGrowth = this.GetAnnualColumn(c[0]);
         eco._trkVMTGrowth = this.GetAnnualColumn(c[0] + 1);
         for (int i = 0; i < EstimateNames.Length; i++)
         {
            // The social cost of CO2 is indexed from 2000, 25 years into the series.
            eco._scc[i] = new double[101];
            Array.Copy(this.GetAnnualColumn(c[1] + i), 25, eco._scc[i], 0, 101);
            p.ForecastData._preTax[i] = this.GetAnnualFuels(c[7 + i]);
         }
         p.ForecastData._tax = this.GetAnnualFuels(c[6]);
         FuelValue[][] fleet = new FuelValue[4][];
         for (int g = 0; g < 4; g++)
         {
            double[,] values = this.GetAnnualFuels(c[2 + g]);
            fleet[g] = new FuelValue[values.GetLength(0)];
            for (int y = 0; y < fleet[g].Length; y++)
            {
               fleet[g][y] = ToFuelValue(new double[] { values[y, 0], values[y, 1], values[y, 2], values[y, 3], values[y, 4] });
            }
         }
         fe.CarsFuelEconomy = fleet[0];
         fe.CarsFuelShare = fleet[1];
         fe.TrksFuelEconomy = fleet[2];
         fe.TrksFuelShare = fleet[3];
      }

      /// <summary>
      /// Returns a column's values for 1975 to 2100 (year minus 1975), from the rows whose column A
      /// holds a year, from row 3 on; years before the first row or after the last take its value.
      /// </summary>
      private double[] GetAnnualColumn(int column)
      {
         double[] values = new double[126];
         int last = -1;
         for (int row = 2; row < this.Rows; row++)
         {
            int y = this.GetInt32(row, 0) - 1975;
            if (y <= last || y > 125)
            {
               this.LogError("Annual Values, row " + (row + 1) + ":  the years must rise, from 1975 to 2100.");
               return values;
            }
            for (int i = (last == -1) ? 0 : last + 1; i <= y; i++) { values[i] = this.GetDouble(row, column); }
            last = y;
         }
         for (int i = last + 1; i < values.Length && last >= 0; i++) { values[i] = values[last]; }
         return values;
      }

      /// <summary>
      /// Returns the five fuel columns starting at column, as values by year (minus 1975) and fuel.
      /// </summary>
      private double[,] GetAnnualFuels(int column)
      {
         double[,] values = new double[126, Fuels.Length];
         for (int f = 0; f < Fuels.Length; f++)
         {
            double[] series = this.GetAnnualColumn(column + f);
            for (int y = 0; y < series.Length; y++) { values[y, f] = series[y]; }
         }
         return values;
      }

      #endregion
   }
}
