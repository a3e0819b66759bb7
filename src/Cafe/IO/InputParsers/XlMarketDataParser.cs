/*
 * Reads a workbook of market data into one Industry object. It uses four worksheets, found by
 * name: manufacturers, vehicles, engines and transmissions. ParseInternal loads the manufacturer
 * sheet first. The resulting list fixes the order of the per-manufacturer arrays that the vehicle,
 * engine and transmission loaders fill, since each row is matched to a manufacturer by name. Each
 * row loader reads cells through header-derived column indexes and logs every validation failure
 * through LogError. ParseInternal then cross-checks engine fuels against vehicle fuel data and
 * builds the Industry only while HasErrors stays clear.
 */
using System;
using System.Collections.Generic;

using Garvirel.Cafe.Data;
using Garvirel.Cafe.Utils;

namespace Garvirel.Cafe.IO.InputParsers
{
   /// <summary>
   /// Each Load* method follows the same order: activate the sheet, map header captions to column
   /// indexes, hand them to VerifyIndexes, then read data from row 2 onward.
   /// </summary>
   internal sealed class XlMarketDataParser : XlParser
   {
      #region Fields

      /// <summary>
      /// Holds the parsed result; ParseInternal clears it first, so any early return leaves it null
      /// rather than holding a previous parse.
      /// </summary>
      internal Industry _ind = null;

      #endregion

      #region Constructors

      /// <summary>
      /// Passes the path and password through to XlParser along with a constant true flag; all
      /// reading happens later in ParseInternal.
      /// </summary>
      internal XlMarketDataParser(string path, string password)
         : base(path, password, true)
      {
      }

      #endregion

      #region Methods

      protected override void ParseInternal()
      {
         // Reset before any work so that callers see null after a run that stops on errors.
         this._ind = null;
         // Collects only manufacturers that pass every check, in the order they are accepted; this
         // list is what the Industry is built from.
         List<Manufacturer> mfrs = new List<Manufacturer>(32);

         string[] sheetNames = this.SheetNames;
         // The position of each name here is the slot in indexes that receives its sheet number,
         // and the four loader calls below read those slots by position.
         string[] properNames = new string[] { "Manufacturers", "Vehicles", "Engines", "Transmissions" };
         // -1 marks a sheet not found; any sheet whose name matches none of the four is ignored.
         int[] indexes = new int[4] { -1, -1, -1, -1 };
         for (int sheetIndex = 0; sheetIndex < sheetNames.Length; sheetIndex++)
         {
            for (int i = 0; i < properNames.Length; i++)
            {
               if (Interaction.StringCompare(sheetNames[sheetIndex], properNames[i], false))
               {
                  // If two sheets match the same name, the later sheet replaces the earlier one;
                  // the break only stops testing further names for this sheet.
                  indexes[i] = sheetIndex;
                  break;
               }
            }
         }
         // Runs before any loader, so every loader is handed the sheet numbers found here,
         // including any still at -1.
         this.VerifyIndexes(indexes, properNames);

         int mfrMinYear;
         int mfrMaxYear;
         // The manufacturer sheet must be loaded first: the three loaders after it sort their rows
         // into per-manufacturer lists that line up with mfrList by position.
         List<Manufacturer> mfrList = this.LoadManufacturers(indexes[0], out mfrMinYear, out mfrMaxYear);
         List<Vehicle>[] vehicles = this.LoadVehicles(indexes[1], mfrList);
         List<Engine>[] engines = this.LoadEngines(indexes[2], mfrList);
         // vehicles[i], engines[i] and transmissions[i] all belong to mfrList[i], because each
         // loader sizes its array from mfrList.Count and places rows via GetManufacturerIndex on
         // the same list.
         List<Transmission>[] transmissions = this.LoadTransmissions(indexes[3], mfrList);

         // The loaders log errors row by row without stopping, so this check gathers every row
         // problem from all four sheets before anything is built.
         if (this.HasErrors)
         {
            return;
         }

         int mfrIndex = 0;
         // Seeded with int.MaxValue and -1 so that the first manufacturer's range replaces both
         // through Math.Min and Math.Max.
         int minYear = int.MaxValue;
         int maxYear = -1;

         for (int i = 0; i < mfrList.Count; i++)
         {
            int mfrMinYear2, mfrMaxYear2;
            // Hands the manufacturer its own vehicles, engines and transmissions; the year range
            // it reports through the out values feeds the overall range below.
            mfrList[i].Initialize(vehicles[i], engines[i], transmissions[i],
               out mfrMinYear2, out mfrMaxYear2);

            // A manufacturer with no valid vehicles aborts the whole parse at once and leaves _ind
            // null.
            if (mfrList[i].VehicleCount == 0)
            {
               this.LogError("Manufacturer Code " + mfrList[i].Description.Code + " does not contain any valid vehicles.");
               return;
            }

            // These checks run after Initialize and read v.Engine, so they depend on the engine
            // having been linked to the vehicle there.
            for (int j = 0, j2 = vehicles[i].Count; j < j2; j++)
            {
               Vehicle v = vehicles[i][j];
               Vehicle.CDescription vd = v.Description;
               // A vehicle with no linked engine counts as using no fuel, so any positive
               // gasoline, diesel or Ethanol-85 share or economy on it is reported by the second
               // group of checks.
               FuelType engineFuels = (v.Engine == null ? FuelType.None : v.Engine.Description.Fuel);
               // Fuel is a flag set, so a flexible-fuel engine (Gasoline | Ethanol85) sets two of
               // these booleans at once and must have share and economy for both fuels.
               bool engineHasGasoline = ((engineFuels & FuelType.Gasoline) == FuelType.Gasoline);
               bool engineHasDiesel = ((engineFuels & FuelType.Diesel) == FuelType.Diesel);
               bool engineHasEthanol85 = ((engineFuels & FuelType.Ethanol85) == FuelType.Ethanol85);
               string errPfx = "Vehicle (Code:" + vd.Code + ",Mfr:" + vd.Manufacturer + "):  ";

               // First group: each fuel the engine burns needs a positive share and a positive
               // economy on the vehicle.
               if (engineHasGasoline && vd.FuelShare[FuelType.Gasoline] <= 0)
               {
                  this.LogError(errPfx + "Engine is listed as using Gasoline Fuel, but Vehicle Gasoline Fuel Share is not specified or not valid.");
               }
               if (engineHasDiesel && vd.FuelShare[FuelType.Diesel] <= 0)
               {
                  this.LogError(errPfx + "Engine is listed as using Diesel Fuel, but Vehicle Diesel Fuel Share is not specified or not valid.");
               }
               if (engineHasEthanol85 && vd.FuelShare[FuelType.Ethanol85] <= 0)
               {
                  this.LogError(errPfx + "Engine is listed as using Ethanol-85 Fuel, but Vehicle Ethanol-85 Fuel Share is not specified or not valid.");
               }

               if (engineHasGasoline && vd.FuelEconomy[FuelType.Gasoline] <= 0)
               {
                  this.LogError(errPfx + "Engine is listed as using Gasoline Fuel, but Vehicle Gasoline Fuel Economy is not specified or not valid.");
               }
               if (engineHasDiesel && vd.FuelEconomy[FuelType.Diesel] <= 0)
               {
                  this.LogError(errPfx + "Engine is listed as using Diesel Fuel, but Vehicle Diesel Fuel Economy is not specified or not valid.");
               }
               if (engineHasEthanol85 && vd.FuelEconomy[FuelType.Ethanol85] <= 0)
               {
                  this.LogError(errPfx + "Engine is listed as using Ethanol-85 Fuel, but Vehicle Ethanol-85 Fuel Economy is not specified or not valid.");
               }

               // Second group, the mirror rule: the vehicle may not carry a positive share or
               // economy for a fuel its engine does not list. Electricity and hydrogen are not
               // checked against the engine here.
               if (!engineHasGasoline && vd.FuelShare[FuelType.Gasoline] > 0)
               {
                  this.LogError(errPfx + "Vehicle specifies a Gasoline Fuel Share, but the Engine is not listed as using Gasoline Fuel.");
               }
               if (!engineHasDiesel && vd.FuelShare[FuelType.Diesel] > 0)
               {
                  this.LogError(errPfx + "Vehicle specifies a Diesel Fuel Share, but the Engine is not listed as using Diesel Fuel.");
               }
               if (!engineHasEthanol85 && vd.FuelShare[FuelType.Ethanol85] > 0)
               {
                  this.LogError(errPfx + "Vehicle specifies an Ethanol-85 Fuel Share, but the Engine is not listed as using Ethanol-85 Fuel.");
               }

               if (!engineHasGasoline && vd.FuelEconomy[FuelType.Gasoline] > 0)
               {
                  this.LogError(errPfx + "Vehicle specifies a Gasoline Fuel Economy, but the Engine is not listed as using Gasoline Fuel.");
               }
               if (!engineHasDiesel && vd.FuelEconomy[FuelType.Diesel] > 0)
               {
                  this.LogError(errPfx + "Vehicle specifies a Diesel Fuel Economy, but the Engine is not listed as using Diesel Fuel.");
               }
               if (!engineHasEthanol85 && vd.FuelEconomy[FuelType.Ethanol85] > 0)
               {
                  this.LogError(errPfx + "Vehicle specifies an Ethanol-85 Fuel Economy, but the Engine is not listed as using Ethanol-85 Fuel.");
               }
            }

            // Checked once per manufacturer, after all of its vehicles, so every fuel mismatch for
            // that manufacturer is logged before stopping.
            if (this.HasErrors)
            {
               return;
            }

            mfrs.Add(mfrList[i]);

            // mfrIndex counts only accepted manufacturers; because any error returns early, it
            // always ends up equal to i.
            mfrList[i].Index = mfrIndex++;
            // Widens to the union of the year ranges reported by the accepted manufacturers.
            minYear = Math.Min(mfrMinYear2, minYear);
            maxYear = Math.Max(mfrMaxYear2, maxYear);
         }

         // Narrows that union to the year range on the manufacturer sheet. Example: sheet years
         // 2011-2025 and manufacturer years 2010-2020 give 2011-2020.
         minYear = Math.Max(mfrMinYear, minYear);
         maxYear = Math.Min(mfrMaxYear, maxYear);

         this._ind = new Industry(mfrs, minYear, maxYear);
         // Called right after construction so the Industry updates its own summary figures from
         // the manufacturers it now holds.
         this._ind.UpdateMinMaxFpCw();
      }

      /// <summary>
      /// Builds one Manufacturer per non-blank data row and reports the model-year range found over
      /// the fines block of the sheet header.
      /// </summary>
      private List<Manufacturer> LoadManufacturers(int index, out int mfrMinYear, out int mfrMaxYear)
      {
         this.ActivateWorksheet(index);

         int rows, cols;
         rows = this.Rows;
         cols = this.Columns;

         // Slots 0-6 are single columns named on header row 1; slots 7-10 are per-year blocks
         // named on row 0 with a model year on row 1; slot 11 may be named on either row.
         string[] properNames = new string[] { "Manufacturer Code", "Manufacturer Name",
                                               "Cost Allocation Strategy", "Discount Rate",
                                               "Payback Period", "Payback Period (After Compliance)",
                                               "Optimize", "Willingness to Pay CAFE Fines",
                                               "Available Domestic Auto Credits (mpg)", "Available Imported Auto Credits (mpg)",
                                               "Available Light Truck Credits (mpg)", "Credits Apply to Baseline" };
         int[] indexes = new int[properNames.Length];
         for (int i = 0; i < indexes.Length; i++)
         {
            indexes[i] = -1;
         }
         for (int i = 0; i < cols; i++)
         {
            string s, s2;
            int year;
            // Row 0 holds block captions and row 1 holds column captions or years; year is parsed
            // from row 1 so year-block columns can be recognised.
            s = this.GetString(0, i);
            s2 = this.GetString(1, i);
            year = Interaction.GetInt32(s2);

            // The else-if chain gives each column at most one slot. A later column that matches
            // the same name replaces the earlier index.
            if (Interaction.StringCompare(s2, properNames[0], true))
            {
               indexes[0] = i;
            }
            else if (Interaction.StringCompare(s2, properNames[1], true))
            {
               indexes[1] = i;
            }
            else if (Interaction.StringCompare(s2, properNames[2], true))
            {
               indexes[2] = i;
            }
            else if (Interaction.StringCompare(s2, properNames[3], true))
            {
               indexes[3] = i;
            }
            else if (Interaction.StringCompare(s2, properNames[4], true))
            {
               indexes[4] = i;
            }
            else if (Interaction.StringCompare(s2, properNames[5], true))
            {
               indexes[5] = i;
            }
            else if (Interaction.StringCompare(s2, properNames[6], true))
            {
               indexes[6] = i;
            }
            else if (Interaction.StringCompare(s, properNames[7], true) && ModelYear.IsValid(year))
            {
               indexes[7] = i;
            }
            else if (Interaction.StringCompare(s, properNames[8], true) && ModelYear.IsValid(year))
            {
               indexes[8] = i;
            }
            else if (Interaction.StringCompare(s, properNames[9], true) && ModelYear.IsValid(year))
            {
               indexes[9] = i;
            }
            else if (Interaction.StringCompare(s, properNames[10], true) && ModelYear.IsValid(year))
            {
               indexes[10] = i;
            }
            else if (Interaction.StringCompare(s, properNames[11], true) || Interaction.StringCompare(s2, properNames[11], true))
            {
               indexes[11] = i;
            }
         }

         this.VerifyIndexes(indexes, properNames);

         // The year range comes from the columns starting at the fines block on header row 1. The
         // same range is then used to index the three credit blocks, so all four blocks must cover
         // the same years.
         this.GetMinMaxYears(1, indexes[7], out mfrMinYear, out mfrMaxYear);

         List<Manufacturer> mfrList = new List<Manufacturer>(32);
         // Data starts at row 2, after the two header rows; LoadManufacturer returns null for rows
         // it skips.
         for (int r = 2; r < rows; r++)
         {
            Manufacturer.CDescription msd = this.LoadManufacturer(r, indexes,
               mfrMinYear, mfrMaxYear);

            if (msd != null)
            {
               mfrList.Add(new Manufacturer(msd));
            }
         }

         return mfrList;
      }

      /// <summary>
      /// Returns null, skipping the row without an error, when the code is not positive or the name
      /// is empty. Otherwise it fills a description whose per-year arrays are indexed by model year
      /// minus 2000.
      /// </summary>
      private Manufacturer.CDescription LoadManufacturer(int row, int[] indexes, int minYear, int maxYear)
      {
         int code = this.GetInt32(row, indexes[0]);
         string name = this.GetString(row, indexes[1]);
         if (code <= 0 || name == string.Empty)
         {
            return null;
         }

         Manufacturer.CDescription md = new Manufacturer.CDescription();

         md.Code = code;
         md.Name = name;
         md.CostAllocationStrategy = this.GetInt32(row, indexes[2]);
         md.DiscountRate = this.GetDouble(row, indexes[3]);
         md.PaybackPeriod = this.GetDouble(row, indexes[4]);
         md.PaybackPeriod_OC = this.GetDouble(row, indexes[5]);
         // Only an exact 'Y' character turns on Optimize or CreditsApplyToBaseline; any other
         // value, including blank, leaves them false.
         md.Optimize = (this.GetChar(row, indexes[6]) == 'Y');
         md.CreditsApplyToBaseline = (this.GetChar(row, indexes[11]) == 'Y');
         // Arrays run from year 2000 to maxYear so that a year's value sits at year - 2000; slots
         // before minYear stay false or 0.
         md.WillingToPayFines = new bool[maxYear - 2000 + 1];
         md.AvailableCreditsDA = new double[maxYear - 2000 + 1];
         md.AvailableCreditsIA = new double[maxYear - 2000 + 1];
         md.AvailableCreditsLT = new double[maxYear - 2000 + 1];
         int s = minYear - 2000;
         // Example: minYear 2011 and maxYear 2016 give arrays of 17, s = 11 and six passes. Column
         // indexes[7] + 0 goes to slot 11 (2011) and indexes[7] + 5 goes to slot 16 (2016).
         for (int index = 0; index < maxYear - minYear + 1; index++)
         {
            // Here the cell is upper-cased first, so "y" also counts as willing, unlike the
            // single-character fields above.
            md.WillingToPayFines[s + index] = (this.GetString(row, indexes[7] + index).ToUpper().Equals("Y"));
            md.AvailableCreditsDA[s + index] = this.GetDouble(row, indexes[8] + index);
            md.AvailableCreditsIA[s + index] = this.GetDouble(row, indexes[9] + index);
            md.AvailableCreditsLT[s + index] = this.GetDouble(row, indexes[10] + index);
         }

         return md;
      }

      /// <summary>
      /// Returns one vehicle list per manufacturer, parallel to mfrs; rows whose manufacturer is
      /// not found are not placed in any list.
      /// </summary>
      private List<Vehicle>[] LoadVehicles(int index, List<Manufacturer> mfrs)
      {
         this.ActivateWorksheet(index);

         int rows, cols;
         rows = this.Rows;
         cols = this.Columns;

         // Slots 0-2 are per-year blocks and slots 3-37 are single columns. Slots 38 onward are 27
         // technology columns that LoadTechApplicability reads as one run, so this order has to
         // match the sheet.
         string[] properNames = new string[] { "Sales", "MSRP", "Price", 
                                               "Vehicle Code", "Manufacturer", "Model", "Nameplate",
                                               "Engine Code", "Transmission Code", "Origin",
                                               "Fuel Economy (Gasoline)", "Fuel Economy (Diesel)", "Fuel Economy (Ethanol-85)",
                                               "Fuel Economy (Electricity)", "Fuel Economy (Hydrogen)", "Fuel Share (Gasoline)",
                                               "Fuel Share (Diesel)", "Fuel Share (Ethanol-85)", "Fuel Share (Electricity)",
                                               "Fuel Share (Hydrogen)", "Regulatory Class", "Technology Class", "Safety Class",
                                               "Market Segment", "Class", "Style", "Structure", "Drive", "Footprint", "Curb Weight",
                                               "GVWR", "Seating (max)", "Fuel Capacity", "Type of Hybrid/Electric Vehicle", "Electric Power",
                                               "Electric Range", "Refresh Years", "Redesign Years",
                                               "EPS", "IACC1", "IACC2", "MHEV", "ISG", "SHEV1", "SHEV1_2", "SHEV2", "PHEV1", "PHEV2",
                                               "EV1", "EV2", "EV3", "EV4", "FCV", "MR1", "MR2", "MR3", "MR4", "MR5",
                                               "ROLL1", "ROLL2", "ROLL3", "LDB", "SAX", "AERO1", "AERO2"};
         int[] indexes = new int[properNames.Length];
         for (int i = 0; i < properNames.Length; i++)
         {
            indexes[i] = -1;
         }
         for (int i = 0; i < cols; i++)
         {
            string s0 = this.GetString(0, i);
            string s1 = this.GetString(1, i);
            // A column fills only the first still-empty slot whose name it matches on either
            // header row, and the first column found for a name keeps it.
            for (int i2 = 0; i2 < properNames.Length; i2++)
            {
               if (indexes[i2] == -1 && (Interaction.StringCompare(s0, properNames[i2], true) || Interaction.StringCompare(s1, properNames[i2], true)))
               {
                  indexes[i2] = i;
                  break;
               }
            }
         }

         // When only one of MSRP or Price exists, both slots point at the same column, so either
         // header alone satisfies the check below and both arrays receive the same values.
         if (indexes[1] == -1 && indexes[2] != -1)
         {
            indexes[1] = indexes[2];
         }
         else if (indexes[1] != -1 && indexes[2] == -1)
         {
            indexes[2] = indexes[1];
         }

         this.VerifyIndexes(indexes, properNames);

         int salesMinYear, salesMaxYear;
         // Each of the three year blocks gets its own range, so the Sales, MSRP and Price blocks
         // may cover different years.
         this.GetMinMaxYears(1, indexes[0], out salesMinYear, out salesMaxYear);

         int msrpMinYear, msrpMaxYear;
         this.GetMinMaxYears(1, indexes[1], out msrpMinYear, out msrpMaxYear);

         int priceMinYear, priceMaxYear;
         this.GetMinMaxYears(1, indexes[2], out priceMinYear, out priceMaxYear);

         // Every manufacturer gets a list, even an empty one, so ParseInternal can index
         // vehicles[i] without null checks.
         List<Vehicle>[] result = new List<Vehicle>[mfrs.Count];
         for (int i = 0; i < mfrs.Count; i++)
         {
            result[i] = new List<Vehicle>(32);
         }

         for (int r = 2; r < rows; r++)
         {
            int mfrIndex;
            Vehicle.CDescription vd = this.LoadVehicle(r, indexes,
               salesMinYear, salesMaxYear,
               msrpMinYear, msrpMaxYear,
               priceMinYear, priceMaxYear,
               mfrs, out mfrIndex);

            // A row with errors but a known manufacturer is still added; such errors are caught
            // later by the HasErrors check in ParseInternal.
            if (vd != null && mfrIndex != -1)
            {
               result[mfrIndex].Add(new Vehicle(vd));
            }
         }

         return result;
      }

      /// <summary>
      /// Reads one vehicle row and validates it, logging every problem it finds. The description is
      /// returned even when errors were logged; only blank or "X" rows return null. mfrIndex
      /// receives the manufacturer's position in mfrs, or -1.
      /// </summary>
      private Vehicle.CDescription LoadVehicle(int row, int[] indexes,
         int salesMinYear, int salesMaxYear, int msrpMinYear, int msrpMaxYear,
         int priceMinYear, int priceMaxYear, List<Manufacturer> mfrs, out int mfrIndex)
      {
         mfrIndex = -1;

         // Curb weight is read before the other fields because the description constructor needs
         // it.
         double curbWeight = this.GetDouble(row, indexes[29]);

         Vehicle.CDescription vd = new Vehicle.CDescription(curbWeight);

         string vehCode = this.GetString(row, indexes[3]);
         string vehMfr = this.GetString(row, indexes[4]);
         string vehModel = this.GetString(row, indexes[5]);

         // A row counts as blank only when code, manufacturer and model are all empty; if any one
         // is filled, the row is parsed and validated.
         if (vehCode == string.Empty && vehMfr == string.Empty && vehModel == string.Empty)
         {
            return null;
         }

         // A code of exactly "X" marks a row to leave out, with no error logged.
         if (vehCode == "X")
         {
            return null;
         }

         #region Assign properties

         vd.Code = Interaction.GetInt32(vehCode);
         vd.Manufacturer = vehMfr;
         vd.Model = vehModel;
         vd.Nameplate = this.GetString(row, indexes[6]);
         vd.EngineCode = this.GetInt32(row, indexes[7]);
         vd.TransmissionCode = this.GetInt32(row, indexes[8]);
         vd.Origin = this.GetChar(row, indexes[9]);

         vd.FuelEconomy[FuelType.Gasoline] = this.GetDouble(row, indexes[10]);
         vd.FuelEconomy[FuelType.Diesel] = this.GetDouble(row, indexes[11]);
         vd.FuelEconomy[FuelType.Ethanol85] = this.GetDouble(row, indexes[12]);
         vd.FuelEconomy[FuelType.Electricity] = this.GetDouble(row, indexes[13]);
         vd.FuelEconomy[FuelType.Hydrogen] = this.GetDouble(row, indexes[14]);
         // Assigned from FuelEconomy after all five fuel values are set.
         vd.FuelEconomy2 = vd.FuelEconomy;

         vd.FuelShare[FuelType.Gasoline] = this.GetDouble(row, indexes[15]);
         vd.FuelShare[FuelType.Diesel] = this.GetDouble(row, indexes[16]);
         vd.FuelShare[FuelType.Ethanol85] = this.GetDouble(row, indexes[17]);
         vd.FuelShare[FuelType.Electricity] = this.GetDouble(row, indexes[18]);
         vd.FuelShare[FuelType.Hydrogen] = this.GetDouble(row, indexes[19]);

         vd.RegulatoryIndicator = this.GetString(row, indexes[20]);
         vd.TechnologyClass = this.GetString(row, indexes[21]);
         vd.SafetyClass = this.GetString(row, indexes[22]);
         vd.MarketSegment = this.GetInt32(row, indexes[23]);
         vd.Class = this.GetString(row, indexes[24]);
         vd.Style = this.GetString(row, indexes[25]);
         vd.Structure = this.GetString(row, indexes[26]);
         vd.Drive = this.GetChar(row, indexes[27]);
         vd.Footprint = this.GetDouble(row, indexes[28]);
         vd.CurbWeight = curbWeight;
         vd.GVWR = this.GetDouble(row, indexes[30]);
         vd.Seating = this.GetInt32(row, indexes[31]);
         vd.FuelCapacity = this.GetDouble(row, indexes[32]);
         vd.HybridType = this.GetString(row, indexes[33]);
         vd.ElectricPower = this.GetDouble(row, indexes[34]);
         vd.ElectricRange = this.GetDouble(row, indexes[35]);

         // Refresh and redesign cells hold comma-separated years and are read into sorted,
         // duplicate-free arrays.
         vd.RefreshYears = this.LoadVehicle_RefreshRedesign(
            this.GetString(row, indexes[36]).Split(new char[] { ',' }));
         vd.RedesignYears = this.LoadVehicle_RefreshRedesign(
            this.GetString(row, indexes[37]).Split(new char[] { ',' }));

         vd.Sales = this.LoadVehicleSMP(row, indexes[0], salesMinYear, salesMaxYear);
         vd.Msrp = this.LoadVehicleSMP(row, indexes[1], msrpMinYear, msrpMaxYear);
         vd.Price = this.LoadVehicleSMP(row, indexes[2], priceMinYear, priceMaxYear);

         // One common length for all three arrays: the latest year in any of the blocks, minus
         // 2000, plus 1. Example: Sales to 2016 and Price to 2015 give 17, so the Price array of
         // 16 is grown with a zero for 2016.
         int years = Math.Max(Math.Max(priceMaxYear, msrpMaxYear), salesMaxYear) - 2000 + 1;
         if (vd.Sales.Length < years)
         {
            // Growing to the common length keeps the index loops below in range for all three
            // arrays; CopyTo keeps existing values at the same year positions.
            double[] t = new double[years];
            vd.Sales.CopyTo(t, 0);
            vd.Sales = t;
         }
         if (vd.Msrp.Length < years)
         {
            double[] t = new double[years];
            vd.Msrp.CopyTo(t, 0);
            vd.Msrp = t;
         }
         if (vd.Price.Length < years)
         {
            double[] t = new double[years];
            vd.Price.CopyTo(t, 0);
            vd.Price = t;
         }

         // For each year, a zero MSRP takes the Price and a zero Price takes the MSRP; if both are
         // zero or both are set, neither changes.
         for (int i = 0; i < years; i++)
         {
            if (vd.Msrp[i] == 0 && vd.Price[i] != 0)
            {
               vd.Msrp[i] = vd.Price[i];
            }
            else if (vd.Msrp[i] != 0 && vd.Price[i] == 0)
            {
               vd.Price[i] = vd.Msrp[i];
            }
         }

         // Reads the 27 vehicle technology columns from slot 38 and numbers them 38 to 64. Engine
         // technologies are numbered 0-29 and transmission technologies 30-37, so the three ranges
         // do not overlap.
         this.LoadTechApplicability(row, indexes, 38, 27, out vd.UsedTechnologies, 
            out vd.AvailableTechnologies, 38);

         #endregion

         // hybr is set when any used technology counts as hybridization; such vehicles are then
         // forbidden to list a transmission.
         bool hybr = false;
         foreach (int techIndex in vd.UsedTechnologies)
         {
            if (TechnologyIndexes.IsHybridization(techIndex))
            {
               hybr = true;
            }
         }
         // noeng is set when the primary fuel is electricity or hydrogen, or when any used
         // technology is pure electric or hydrogen based; such vehicles must not list an engine or
         // a transmission.
         bool noeng = vd.FuelEconomy.PrimaryFuel == FuelType.Electricity ||
            vd.FuelEconomy.PrimaryFuel == FuelType.Hydrogen;
         foreach (int techIndex in vd.UsedTechnologies)
         {
            if (TechnologyIndexes.IsPureElectric(techIndex) ||
                TechnologyIndexes.IsHydrogenBased(techIndex))
            {
               noeng = true;
            }
         }

         #region Verify properties

         // Verify properties

         string errPfx = "Vehicle (R:" + (row + 1).ToString("0000") + "):  ";

         // The manufacturer is looked up by name even if other checks fail, so the caller can
         // still place the vehicle.
         mfrIndex = this.GetManufacturerIndex(mfrs, vd.Manufacturer);
         if (vd.Code < 1)
         {
            this.LogError(errPfx + "Vehicle Code is not valid.");
         }
         if (mfrIndex == -1)
         {
            this.LogError(errPfx + "Manufacturer is not specified or not valid.");
         }
         if (vd.Model == string.Empty)
         {
            this.LogError(errPfx + "Model is not specified.");
         }
         if (vd.Nameplate == string.Empty)
         {
            this.LogError(errPfx + "Nameplate is not specified.");
         }
         // Engine Code is required unless noeng is set, and forbidden when it is set, so exactly
         // one of these two checks can fire.
         if (vd.EngineCode < 1 && !noeng)
         {
            this.LogError(errPfx + "Engine Code is not valid.");
         }
         if (vd.EngineCode > 0 && noeng)
         {
            this.LogError(errPfx + "Engine Code cannot be specified for pure-Electric or Hydrogen-based vehicles.");
         }
         // A transmission is required only for conventional vehicles; noeng and hybr vehicles must
         // leave the code at 0 or below.
         if (vd.TransmissionCode < 1 && !noeng && !hybr)
         {
            this.LogError(errPfx + "Transmission Code is not valid.");
         }
         if (vd.TransmissionCode > 0 && noeng)
         {
            this.LogError(errPfx + "Transmission Code cannot be specified for pure-Electric or Hydrogen-based vehicles.");
         }
         if (vd.TransmissionCode > 0 && hybr)
         {
            this.LogError(errPfx + "Transmission Code cannot be specified for Strong Hybrid or Plug-In Hybrid vehicles.");
         }
         if (vd.Origin != 'I' && vd.Origin != 'D')
         {
            this.LogError(errPfx + "Origin is not valid.");
         }

         // IsValid and IsEmpty are separate tests, so a row with every economy at 0 fails only the
         // second check and one with a negative value fails the first.
         if (!vd.FuelEconomy.IsValid)
         {
            this.LogError(errPfx + "Fuel Economy is not valid (the Fuel Economy value cannot be negative).");
         }
         if (vd.FuelEconomy.IsEmpty)
         {
            this.LogError(errPfx + "Fuel Economy is not valid (at least one Fuel Economy value must be specified).");
         }
         if (!vd.FuelShare.IsValid)
         {
            this.LogError(errPfx + "Fuel Share is not valid (the Fuel Share value cannot be negative).");
         }
         if (vd.FuelShare.IsEmpty)
         {
            this.LogError(errPfx + "Fuel Share is not valid (at least one Fuel Share value must be specified).");
         }
         // The sum may differ from 1 by the rounding of decimal shares in double arithmetic (for
         // example, 0.6 + 0.3 + 0.1 gives 0.9999999999999999).
         if (Math.Abs(vd.FuelShare.Gasoline + vd.FuelShare.Diesel + vd.FuelShare.Ethanol85 +
            vd.FuelShare.Electricity + vd.FuelShare.Hydrogen - 1) > 1e-9)
         {
            // Example: shares 0.6, 0.3 and 0.1 sum to 0.9999999999999999 and pass; shares 0.6 and
            // 0.3 alone sum to 0.9 and are rejected.
            this.LogError(errPfx + "Fuel Share is not valid (Fuel Shares for all fuel types must add up to 100%).");
         }
         // For each fuel, economy and share must be zero together or non-zero together, so a fuel
         // cannot have an economy without a share or a share without an economy.
         if ((vd.FuelEconomy.Gasoline == 0 && vd.FuelShare.Gasoline != 0) ||
            (vd.FuelEconomy.Gasoline != 0 && vd.FuelShare.Gasoline == 0))
         {
            this.LogError(errPfx + "Gasoline Fuel Economy and Fuel Share do not correspond.");
         }
         if ((vd.FuelEconomy.Diesel == 0 && vd.FuelShare.Diesel != 0) ||
            (vd.FuelEconomy.Diesel != 0 && vd.FuelShare.Diesel == 0))
         {
            this.LogError(errPfx + "Diesel Fuel Economy and Fuel Share do not correspond.");
         }
         if ((vd.FuelEconomy.Ethanol85 == 0 && vd.FuelShare.Ethanol85 != 0) ||
            (vd.FuelEconomy.Ethanol85 != 0 && vd.FuelShare.Ethanol85 == 0))
         {
            this.LogError(errPfx + "Ethanol85 Fuel Economy and Fuel Share do not correspond.");
         }
         if ((vd.FuelEconomy.Electricity == 0 && vd.FuelShare.Electricity != 0) ||
            (vd.FuelEconomy.Electricity != 0 && vd.FuelShare.Electricity == 0))
         {
            this.LogError(errPfx + "Electricity Fuel Economy and Fuel Share do not correspond.");
         }
         if ((vd.FuelEconomy.Hydrogen == 0 && vd.FuelShare.Hydrogen != 0) ||
            (vd.FuelEconomy.Hydrogen != 0 && vd.FuelShare.Hydrogen == 0))
         {
            this.LogError(errPfx + "Hydrogen Fuel Economy and Fuel Share do not correspond.");
         }

         // The regulatory indicator is compared exactly, while the technology and safety classes
         // below are checked with StringCompareAny.
         if (vd.RegulatoryIndicator != "PC" && vd.RegulatoryIndicator != "LT")
         {
            this.LogError(errPfx + "Regulatory Indicator is not valid.");
         }
         if (!Interaction.StringCompareAny(vd.TechnologyClass,
            new string[] { "Subcompact PC", "Subcompact Perf. PC",
                           "Compact PC", "Compact Perf. PC",
                           "Midsize PC", "Midsize Perf. PC",
                           "Large PC", "Large Perf. PC",
                           "Minivan LT", "Small LT", "Midsize LT", "Large LT" }, true))
         {
            this.LogError(errPfx + "Technology Class is not valid.");
         }
         if (!Interaction.StringCompareAny(vd.SafetyClass,
            new string[] { "PC", "LT", "CM" }, true))
         {
            this.LogError(errPfx + "Safety Class is not valid.");
         }
         if (vd.MarketSegment < 1)
         {
            this.LogError(errPfx + "Market Segment is not valid.");
         }
         if (vd.Style == string.Empty)
         {
            this.LogError(errPfx + "Style is not specified.");
         }
         if (vd.Structure == string.Empty)
         {
            this.LogError(errPfx + "Structure is not specified.");
         }
         // Drive is a single character checked against the five accepted codes.
         if (!Interaction.StringCompareAny(vd.Drive.ToString(),
            new string[] { "F", "R", "2", "4", "A" }, false))
         {
            this.LogError(errPfx + "Class is not specified.");
         }
         if (vd.Footprint < 1)
         {
            this.LogError(errPfx + "Footprint is not valid.");
         }
         if (vd.CurbWeight < 1)
         {
            this.LogError(errPfx + "Curb Weight is not valid.");
         }
         if (vd.GVWR < 1)
         {
            this.LogError(errPfx + "GVWR is not valid.");
         }
         if (vd.Seating < 1)
         {
            this.LogError(errPfx + "Seating (Max) is not valid.");
         }
         // Fuel capacity matters only for liquid fuels; a vehicle running only on electricity or
         // hydrogen may leave it blank.
         if (vd.FuelCapacity < 1)
         {
            if (vd.FuelShare.Gasoline > 0 || vd.FuelShare.Diesel > 0 ||
               vd.FuelShare.Ethanol85 > 0)
            {
               this.LogError(errPfx + "Fuel Capacity is not valid.");
            }
         }
         if (vd.FuelShare.Electricity > 0 && vd.ElectricPower < 1)
         {
            this.LogError(errPfx + "Electric Power has to be specified for electric vehicles.");
         }
         if (vd.FuelShare.Electricity > 0 && vd.ElectricRange < 1)
         {
            this.LogError(errPfx + "Electric Range has to be specified for electric vehicles.");
         }

         // At least one year must have both positive sales and positive MSRP. Because of the
         // fill-in above, a Price alone also counts as MSRP for that year.
         bool salesExist = false;
         for (int i = 0; i < years; i++)
         {
            if (vd.Sales[i] > 0 && vd.Msrp[i] > 0)
            {
               salesExist = true;
               break;
            }
         }
         if (!salesExist)
         {
            this.LogError(errPfx + "No Sales and MSRP found for the same year.");
         }

         #endregion

         return vd;
      }

      /// <summary>
      /// Keeps entries that convert to a year above 1900, drops duplicates and returns them sorted.
      /// Example: "2015,2012,2015" gives [2012, 2015].
      /// </summary>
      private int[] LoadVehicle_RefreshRedesign(string[] years)
      {
         int count = years.Length;
         // Sized for the worst case of every entry being kept; ind counts the entries actually
         // kept.
         int[] result = new int[count];

         int ind = 0;
         for (int i = 0; i < count; i++)
         {
            int year = Interaction.GetInt32(years[i]);
            if (year > 1900)
            {
               bool dup = false;
               // A linear scan for duplicates is enough for the few years a cell holds.
               for (int j = 0; j < ind; j++)
               {
                  if (result[j] == year)
                  {
                     dup = true;
                     break;
                  }
               }
               if (!dup)
               {
                  result[ind++] = year;
               }
            }
         }

         // Trimmed to the kept entries before sorting, so the unused zero slots at the end are
         // dropped.
         int[] t = new int[ind];
         Array.Copy(result, t, ind);
         Array.Sort<int>(t);

         return t;
      }

      /// <summary>
      /// Reads a run of consecutive per-year columns into an array indexed by year minus 2000.
      /// Example: column 10 with years 2014-2016 gives length 17, and slots 14-16 come from columns
      /// 10-12.
      /// </summary>
      private double[] LoadVehicleSMP(int row, int column, int minYear, int maxYear)
      {
         double[] values = new double[maxYear - 2000 + 1];

         int cnt = maxYear - minYear + 1;
         int ind = minYear - 2000;

         for (int i = 0; i < cnt; i++)
         {
            values[i + ind] = this.GetDouble(row, i + column);
         }

         return values;
      }

      /// <summary>
      /// Same pattern as LoadVehicles, but column captions are looked up only on header row 1.
      /// </summary>
      private List<Engine>[] LoadEngines(int index, List<Manufacturer> mfrs)
      {
         this.ActivateWorksheet(index);

         int rows, cols;
         rows = this.Rows;
         cols = this.Columns;

         // Slots 0-16 are descriptive columns; slots 17 onward are 30 technology columns read as
         // one run starting at slot 17, so their order must match the sheet.
         string[] properNames = new string[] { "Engine Code", "Manufacturer", "Configuration",
                                               "Fuel", "Engine Oil Viscosity", "Cycle", "Fuel Delivery System", "Aspiration",
                                               "Valvetrain Design", "Valve Actuation/Timing", "Valve Lift", "Cylinders", 
                                               "Valves/Cylinder", "Deactivation", "Displacement", "Max. Horsepower", "Max. Torque",
                                               "LUB1", "EFR1", "LUB2_EFR2", "CCPS", "DVVLS", "DEACS", "ICP", "DCP", "DVVLD", "CVVL",
                                               "DEACD", "SGDI", "DEACO", "VVA", "SGDIO", "TRBDS1_SD", "TRBDS1_MD", "TRBDS1_LD",
                                               "TRBDS2_SD", "TRBDS2_MD", "TRBDS2_LD", "CEGR1_SD", "CEGR1_MD", "CEGR1_LD", "CEGR2_SD",
                                               "CEGR2_MD", "CEGR2_LD", "ADSL_SD", "ADSL_MD", "ADSL_LD" };
         int[] indexes = new int[properNames.Length];
         for (int i = 0; i < indexes.Length; i++)
         {
            indexes[i] = -1;
         }
         for (int i = 0; i < cols; i++)
         {
            string s = this.GetString(1, i);
            for (int i2 = 0; i2 < properNames.Length; i2++)
            {
               if (indexes[i2] == -1 && Interaction.StringCompare(s, properNames[i2], true))
               {
                  indexes[i2] = i;
                  break;
               }
            }
         }

         this.VerifyIndexes(indexes, properNames);

         List<Engine>[] result = new List<Engine>[mfrs.Count];
         for (int i = 0; i < mfrs.Count; i++)
         {
            result[i] = new List<Engine>(32);
         }

         for (int r = 2; r < rows; r++)
         {
            int mfrIndex;
            Engine.CDescription ed = this.LoadEngine(r, indexes, mfrs, out mfrIndex);

            if (ed != null && mfrIndex != -1)
            {
               // Rows with errors but a known manufacturer are still added; ParseInternal's
               // HasErrors check catches them.
               result[mfrIndex].Add(new Engine(ed));
            }
         }

         return result;
      }

      /// <summary>
      /// Reads one engine row and logs every validation problem. It returns null only for blank or
      /// "X" rows, and sets mfrIndex to the manufacturer's position in mfrs or -1.
      /// </summary>
      private Engine.CDescription LoadEngine(int row, int[] indexes, List<Manufacturer> mfrs, out int mfrIndex)
      {
         mfrIndex = -1;

         Engine.CDescription ed = new Engine.CDescription();

         string engCode = this.GetString(row, indexes[0]);
         string engMfr = this.GetString(row, indexes[1]);

         // Only code and manufacturer decide blankness here; if either is filled, the row is
         // validated.
         if (engCode == string.Empty && engMfr == string.Empty)
         {
            return null;
         }

         if (engCode == "X")
         {
            return null;
         }

         #region Assign properties

         ed.Code = Interaction.GetInt32(engCode);
         ed.Manufacturer = engMfr;
         ed.Configuration = this.GetString(row, indexes[2]);

         string fuelStr = this.GetString(row, indexes[3]);
         // Only the four exact codes are recognised; "G+E85" sets two fuel flags for a
         // flexible-fuel engine, and anything else gives None, which is reported below.
         ed.Fuel = (fuelStr == "G" ? FuelType.Gasoline :
            (fuelStr == "D" ? FuelType.Diesel :
            (fuelStr == "E85" ? FuelType.Ethanol85 :
            (fuelStr == "G+E85" ? FuelType.Gasoline | FuelType.Ethanol85 :
            FuelType.None))));

         ed.EngineOilViscosity = this.GetString(row, indexes[4]);
         ed.Cycle = this.GetChar(row, indexes[5]);
         ed.FuelSystem = this.GetString(row, indexes[6]);
         ed.Aspiration = this.GetString(row, indexes[7]);
         ed.ValvetrainDesign = this.GetString(row, indexes[8]);
         ed.ValveActuationTiming = this.GetString(row, indexes[9]);
         ed.ValveLift = this.GetString(row, indexes[10]);
         ed.Cylinders = this.GetInt32(row, indexes[11]);
         ed.ValvesPerCylinder = this.GetInt32(row, indexes[12]);
         ed.Deactivation = this.GetDouble(row, indexes[13]);
         // Deactivation is either a number or the letter "Y". A "Y" that does not convert to a
         // number becomes a fixed 0.3, while a non-zero number is used as given.
         if (ed.Deactivation == 0 && this.GetString(row, indexes[13]) == "Y")
         {
            ed.Deactivation = 0.3;
         }
         ed.Displacement = this.GetDouble(row, indexes[14]);
         ed.Horsepower = this.GetDouble(row, indexes[15]);
         ed.Torque = this.GetDouble(row, indexes[16]);

         // The 30 engine technology columns get numbers 0-29 (firstTechIndex 0).
         this.LoadTechApplicability(row, indexes, 17, 30, out ed.UsedTechnologies,
            out ed.AvailableTechnologies, 0);

         #endregion

         #region Verify properties

         string errPfx = "Engine (R:" + (row + 1).ToString("0000") + "):  ";

         mfrIndex = this.GetManufacturerIndex(mfrs, ed.Manufacturer);
         if (ed.Code < 1)
         {
            this.LogError(errPfx + "Engine Code is not valid.");
         }
         if (mfrIndex == -1)
         {
            this.LogError(errPfx + "Manufacturer is not specified or not valid.");
         }
         if (ed.Configuration == string.Empty)
         {
            this.LogError(errPfx + "Configuration is not specified.");
         }
         if (ed.Fuel == FuelType.None)
         {
            this.LogError(errPfx + "Engine Fuel is not specified or not valid.");
         }
         if (ed.EngineOilViscosity == string.Empty)
         {
            this.LogError(errPfx + "Engine Oil Viscosity is not specified.");
         }
         if (ed.Cycle == 0)
         {
            this.LogError(errPfx + "Cycle is not specified.");
         }
         if (ed.FuelSystem == string.Empty)
         {
            this.LogError(errPfx + "Fuel Delivery System is not specified.");
         }
         // Aspiration must be one of these codes exactly as listed, with no surrounding text.
         if (!Interaction.StringCompareAny(ed.Aspiration,
            new string[] { "NA", "S", "T", "T1", "T2",
                           "T3", "T4", "T5", "T6" }, false))
         {
            this.LogError(errPfx + "Aspiration is not valid.");
         }
         // The three valvetrain checks are skipped for configuration "R"; for every other
         // configuration they are required.
         if (ed.Configuration != "R")
         {
            if (!Interaction.StringCompareAny(ed.ValvetrainDesign,
               new string[] { "OHV", "SOHC", "DOHC" }, false))
            {
               this.LogError(errPfx + "Valvetrain Design is not valid.");
            }
            if (ed.ValveActuationTiming == string.Empty)
            {
               this.LogError(errPfx + "Valve Actuation/Timing is not specified.");
            }
            if (ed.ValveLift == string.Empty)
            {
               this.LogError(errPfx + "Valve Lift is not specified.");
            }
         }
         if (ed.Cylinders < 1)
         {
            this.LogError(errPfx + "Number of Cylinders is too small.");
         }
         if (ed.ValvesPerCylinder < 1)
         {
            this.LogError(errPfx + "Number of Valves/Cylinders is too small.");
         }
         if (ed.Deactivation < 0)
         {
            this.LogError(errPfx + "Deactivation is not valid.");
         }
         if (ed.Displacement < 0)
         {
            this.LogError(errPfx + "Displacement is not valid.");
         }
         if (ed.Horsepower < 0)
         {
            this.LogError(errPfx + "Horsepower is not valid.");
         }
         if (ed.Torque < 0)
         {
            this.LogError(errPfx + "Torque is not valid.");
         }

         #endregion

         return ed;
      }

      /// <summary>
      /// Accepts a ratio written "a:b" or a plain number. Example: "10.5:1" gives 10.5 / 1 = 10.5,
      /// "11" gives 11 and an empty string gives 0.
      /// </summary>
      private double GetCompressionRatio(string value)
      {
         double result = 0;
         if (value != "")
         {
            int i = value.IndexOf(":");
            if (i != -1)
            {
               // A zero right-hand side divides by 0.0 in double arithmetic, which gives infinity
               // or NaN instead of an exception.
               result = Interaction.GetDouble(value.Substring(0, i)) / Interaction.GetDouble(value.Substring(i + 1));
            }
            else
            {
               result = Interaction.GetDouble(value);
            }
         }
         return result;
      }

      /// <summary>
      /// Same pattern as LoadEngines: captions only on header row 1, and one list per manufacturer
      /// parallel to mfrs.
      /// </summary>
      private List<Transmission>[] LoadTransmissions(int index, List<Manufacturer> mfrs)
      {
         this.ActivateWorksheet(index);

         int rows, cols;
         rows = this.Rows;
         cols = this.Columns;

         // Slots 4 onward are the 8 transmission technology columns read as one run, so their
         // order must match the sheet.
         string[] properNames = new string[] { "Transmission Code", "Manufacturer", "Type", "Number of Forward Gears",
                                               "6MAN", "HETRANSM", "IATC", "NAUTO", "DCT", "8SPD", "HETRANS", "SHFTOPT" };
         int[] indexes = new int[properNames.Length];
         for (int i = 0; i < indexes.Length; i++)
         {
            indexes[i] = -1;
         }
         for (int i = 0; i < cols; i++)
         {
            string s = this.GetString(1, i);
            for (int i2 = 0; i2 < properNames.Length; i2++)
            {
               if (indexes[i2] == -1 && Interaction.StringCompare(s, properNames[i2], true))
               {
                  indexes[i2] = i;
                  break;
               }
            }
         }

         this.VerifyIndexes(indexes, properNames);

         List<Transmission>[] result = new List<Transmission>[mfrs.Count];
         for (int i = 0; i < mfrs.Count; i++)
         {
            result[i] = new List<Transmission>(32);
         }

         for (int r = 2; r < rows; r++)
         {
            int mfrIndex;
            Transmission.CDescription td = this.LoadTransmission(r, indexes, mfrs, out mfrIndex);

            if (td != null && mfrIndex != -1)
            {
               result[mfrIndex].Add(new Transmission(td));
            }
         }

         return result;
      }

      /// <summary>
      /// Reads one transmission row and logs problems. It returns null only for blank or "X" rows,
      /// and sets mfrIndex to the manufacturer's position in mfrs or -1.
      /// </summary>
      private Transmission.CDescription LoadTransmission(int row, int[] indexes, List<Manufacturer> mfrs, out int mfrIndex)
      {
         mfrIndex = -1;

         Transmission.CDescription td = new Transmission.CDescription();

         string trnCode = this.GetString(row, indexes[0]);
         string trnMfr = this.GetString(row, indexes[1]);

         if (trnCode == string.Empty && trnMfr == string.Empty)
         {
            return null;
         }

         if (trnCode == "X")
         {
            return null;
         }

         #region Assign properties

         td.Code = Interaction.GetInt32(trnCode);
         td.Manufacturer = trnMfr;
         td.Type = this.GetString(row, indexes[2]);
         td.NumForwardGears = this.GetInt32(row, indexes[3]);

         // The 8 transmission technologies are numbered 30-37, which follows the engine range of
         // 0-29.
         this.LoadTechApplicability(row, indexes, 4, 8, out td.UsedTechnologies,
            out td.AvailableTechnologies, 30);

         #endregion

         #region Verify properties

         string errPfx = "Transmission (R:" + (row + 1).ToString("0000") + "):  ";

         mfrIndex = this.GetManufacturerIndex(mfrs, td.Manufacturer);
         if (td.Code < 1)
         {
            this.LogError(errPfx + "Transmission Code is not valid.");
         }
         if (mfrIndex == -1)
         {
            this.LogError(errPfx + "Manufacturer is not specified or not valid.");
         }
         if (!Interaction.StringCompareAny(td.Type,
            new string[] { "A", "M", "CVT", "AMT", "DCT" }, false))
         {
            this.LogError(errPfx + "Type is not valid.");
         }
         // A CVT needs no gear count; every other type must list at least 3 forward gears.
         if (td.Type != "CVT" && td.NumForwardGears < 3)
         {
            this.LogError(errPfx + "Number of Forward Gears is too small.");
         }

         #endregion

         return td;
      }

      /// <summary>
      /// Turns a run of techCount technology cells into two arrays of technology numbers: used ones
      /// and available ones. Cells marked not applicable go into neither. Numbers are
      /// firstTechIndex plus the cell's offset in the run.
      /// </summary>
      private void LoadTechApplicability(int row, int[] indexes, int colIndex,
         int techCount, out int[] usedTechnologies, out int[] availableTechnologies,
         int firstTechIndex)
      {
         // 1 - Used,  0 - Not Used,  -1 - N/A

         int[] techApp = new int[techCount];
         int usedCnt = 0, availCnt = 0;
         // The first pass only counts, so both output arrays can be made at their exact size
         // before the second pass fills them.
         for (int i = 0; i < techCount; i++)
         {
            techApp[i] = this.ParseTechApplicability(this.GetString(row, indexes[colIndex + i]));
            if (techApp[i] == 1)
            {
               usedCnt++;
            }
            else if (techApp[i] == 0)
            {
               availCnt++;
            }
         }
         usedTechnologies = new int[usedCnt];
         availableTechnologies = new int[availCnt];
         int ii = 0, usedIndex = 0, availIndex = 0;
         // Example: cells "USED", "" and "SKIP" with firstTechIndex 30 give used [30] and
         // available [31]; the skipped cell appears in neither.
         for (; ii < techCount; ii++)
         {
            if (techApp[ii] == 1)
            {
               usedTechnologies[usedIndex++] = firstTechIndex + ii;
            }
            else if (techApp[ii] == 0)
            {
               availableTechnologies[availIndex++] = firstTechIndex + ii;
            }
         }
      }

      /// <summary>
      /// The match is exact and case-sensitive: only "SKIP" and "USED" are special, and any other
      /// text, including an empty cell, means the technology is available.
      /// </summary>
      private int ParseTechApplicability(string value)
      {
         switch (value)
         {
            case "SKIP": return -1;
            case "USED": return 1;
            default: return 0;
         }
      }

      /// <summary>
      /// Returns the position of the first manufacturer whose name matches, or -1. Positions refer
      /// to the filtered mfrs list, which is the same list the per-manufacturer arrays are indexed
      /// by.
      /// </summary>
      private int GetManufacturerIndex(List<Manufacturer> mfrs, string mfrName)
      {
         for (int i = 0; i < mfrs.Count; i++)
         {
            if (Interaction.StringCompare(mfrs[i].Description.Name, mfrName, false))
            {
               return i;
            }
         }
         return -1;
      }

      #endregion
   }
}
