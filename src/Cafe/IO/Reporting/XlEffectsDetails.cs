/*
 * Writes one scenario and model year's effects results into a spreadsheet buffer laid out on a
 * fixed template grid. ParseData_Internal opens a buffer named for the scenario and year, puts a
 * title in cell (0,0), lets WriteData fill the rows, then closes the buffer. WriteData writes fuel
 * use and fuel economy per fuel in rows 6–36, emissions per fuel in rows 43–76, safety values per
 * safety class in rows 83–93, and consumer and social costs from row 100 onward. Each row spans
 * four regulatory-class columns starting at column 1. When a baseline is supplied, the same rows
 * also get scenario-minus-baseline values in columns 5–8.
 */
using System;
using Garvirel.Cafe.Data;
using EffectsData = Garvirel.Cafe.Data.EffectsData;

using Garvirel.Cafe.Settings;
using Garvirel.XlLib;

namespace Garvirel.Cafe.IO.Reporting
{
   /// <summary>
   /// Class for export of the effects details to Microsoft(R) Excel(R), any version.
   /// </summary>
   public class XlEffectsDetails : XlReportingBase
   {
      /// <summary>
      /// Construct an XlEffectsDetails object.
      /// </summary>
      /// <param name="path">The file save path.</param>
      /// <param name="outputSettings">The user output settings.</param>
      /// <param name="templateFile">The template file (in this should be XlTemplateFile object).</param>
      public XlEffectsDetails(string path, OutputSettings outputSettings, XlUtilities templateFile)
         : base(path, outputSettings, templateFile, "effects-details")
      { }

      /// <summary>
      /// Implementation of the method that parses the provided data and writes it to the proper output file type (using Buffers).
      /// </summary>
      /// <param name="year">The current year.</param>
      /// <param name="scenData">The scenario (mixed and/or baseline) input data.</param>
      /// <param name="baseData">The MY 2011 baseline input data (if applicable, null if not)</param>
      /// <param name="ppData">The Post-Processing output data (if applicable, null if not).</param>
      protected override void ParseData_Internal(Scenario scen, ModelYear year, Industry scenData, Industry baseData, Industry ppData)
      {
         // The same string names the buffer and is reused in the title, so scenario 2 gives
         // "Scenario 2, Model Year " followed by the year's string form. OpenBuffer must come
         // before any write to _buffer, and CloseBuffer must come after the last one.
         string sheetName = "Scenario " + scen.Index + ", Model Year " + year.ToString();
         OpenBuffer(sheetName);

         _buffer[0, 0] = "Modeling Effects Details for the Industry (" + sheetName + ")";
         // Scenario index 0 is passed a null baseline, so its difference columns 5–8 are never
         // written. Any other scenario gets differences whenever baseData is non-null.
         WriteData(year, scenData, (scen.Index == 0) ? null : baseData);

         CloseBuffer();
      }
      /// <summary>
      /// Write the MY effects details data to the i/o buffer.
      /// </summary>
      private void WriteData(ModelYear year, Industry scenData, Industry baseData)
      {
         // Every row and column number below is fixed to the template layout. Moving a row means
         // editing both the absolute block and the matching difference block.
         EffectsData effects = scenData.EffectsData;
         EffectsData.FuelValueByRc fuelBTU = effects.BTU / 1000;                 // convert into units of MMBTU
         EffectsData.FuelValueByRc fuelGallons = effects.Gallons;
         EffectsData.FuelValueByRc fuelKwh = effects.KWh;
         EffectsData.FuelValueByRc fuelScf = effects.Scf;
         EffectsData.FuelValueByRc fuelVMT = effects.VMT;
         EffectsData.FuelValueByRc fuelRatedFE = effects.RatedFuelEconomy;
         EffectsData.FuelValueByRc fuelOnRoadFE = effects.OnRoadFuelEconomy;

         // Each call fills four adjacent cells, col through col+3, with the DomesticAuto,
         // ImportedAuto, LightTruck and Unregulated values for one fuel. The gasoline, diesel and
         // E85 blocks are five rows each, with one blank row between blocks.
         WriteRow( 6, 1, fuelBTU,     FuelType.Gasoline);
         WriteRow( 7, 1, fuelGallons, FuelType.Gasoline);
         WriteRow( 8, 1, fuelVMT,     FuelType.Gasoline);
         // WriteRowFE writes exactly the same cells as the fuel overload of WriteRow. The two are
         // separate methods, so a change to one does not carry over to the other.
         WriteRowFE(9, 1, fuelRatedFE,FuelType.Gasoline);
         WriteRowFE(10,1, fuelOnRoadFE,FuelType.Gasoline);

         WriteRow(12, 1, fuelBTU,     FuelType.Diesel);
         WriteRow(13, 1, fuelGallons, FuelType.Diesel);
         WriteRow(14, 1, fuelVMT,     FuelType.Diesel);
         WriteRowFE(15,1, fuelRatedFE,FuelType.Diesel);
         WriteRowFE(16,1, fuelOnRoadFE,FuelType.Diesel);

         WriteRow(18, 1, fuelBTU,     FuelType.Ethanol85);
         WriteRow(19, 1, fuelGallons, FuelType.Ethanol85);
         WriteRow(20, 1, fuelVMT,     FuelType.Ethanol85);
         WriteRowFE(21,1, fuelRatedFE,FuelType.Ethanol85);
         WriteRowFE(22,1, fuelOnRoadFE,FuelType.Ethanol85);

         // The electricity block has an extra kWh row at 26, which makes it six rows (24–29). The
         // hydrogen block likewise adds a scf row at 33, giving rows 31–36.
         WriteRow(24, 1, fuelBTU,     FuelType.Electricity);
         WriteRow(25, 1, fuelGallons, FuelType.Electricity);
         WriteRow(26, 1, fuelKwh,     FuelType.Electricity);
         WriteRow(27, 1, fuelVMT,     FuelType.Electricity);
         WriteRowFE(28,1, fuelRatedFE,FuelType.Electricity);
         WriteRowFE(29,1, fuelOnRoadFE,FuelType.Electricity);

         WriteRow(31, 1, fuelBTU,     FuelType.Hydrogen);
         WriteRow(32, 1, fuelGallons, FuelType.Hydrogen);
         WriteRow(33, 1, fuelScf,     FuelType.Hydrogen);
         WriteRow(34, 1, fuelVMT,     FuelType.Hydrogen);
         WriteRowFE(35,1, fuelRatedFE,FuelType.Hydrogen);
         WriteRowFE(36,1, fuelOnRoadFE,FuelType.Hydrogen);

         // Emissions reuse the per-fuel layout: six pollutant rows per fuel, with blocks starting
         // 7 rows apart at 43, 50, 57, 64 and 71.
         EffectsData.FuelValueByRc emsCO2 = effects.EmissionsCO2;
         EffectsData.FuelValueByRc emsCO  = effects.EmissionsCO;
         EffectsData.FuelValueByRc emsVOC = effects.EmissionsVOC;
         EffectsData.FuelValueByRc emsNOX = effects.EmissionsNOX;
         EffectsData.FuelValueByRc emsPM  = effects.EmissionsPM;
         EffectsData.FuelValueByRc emsSOX = effects.EmissionsSOX;

         WriteRow(43, 1, emsCO2,      FuelType.Gasoline);
         WriteRow(44, 1, emsCO,       FuelType.Gasoline);
         WriteRow(45, 1, emsVOC,      FuelType.Gasoline);
         WriteRow(46, 1, emsNOX,      FuelType.Gasoline);
         WriteRow(47, 1, emsPM,       FuelType.Gasoline);
         WriteRow(48, 1, emsSOX,      FuelType.Gasoline);

         WriteRow(50, 1, emsCO2,      FuelType.Diesel);
         WriteRow(51, 1, emsCO,       FuelType.Diesel);
         WriteRow(52, 1, emsVOC,      FuelType.Diesel);
         WriteRow(53, 1, emsNOX,      FuelType.Diesel);
         WriteRow(54, 1, emsPM,       FuelType.Diesel);
         WriteRow(55, 1, emsSOX,      FuelType.Diesel);

         WriteRow(57, 1, emsCO2,      FuelType.Ethanol85);
         WriteRow(58, 1, emsCO,       FuelType.Ethanol85);
         WriteRow(59, 1, emsVOC,      FuelType.Ethanol85);
         WriteRow(60, 1, emsNOX,      FuelType.Ethanol85);
         WriteRow(61, 1, emsPM,       FuelType.Ethanol85);
         WriteRow(62, 1, emsSOX,      FuelType.Ethanol85);

         WriteRow(64, 1, emsCO2,      FuelType.Electricity);
         WriteRow(65, 1, emsCO,       FuelType.Electricity);
         WriteRow(66, 1, emsVOC,      FuelType.Electricity);
         WriteRow(67, 1, emsNOX,      FuelType.Electricity);
         WriteRow(68, 1, emsPM,       FuelType.Electricity);
         WriteRow(69, 1, emsSOX,      FuelType.Electricity);

         WriteRow(71, 1, emsCO2,      FuelType.Hydrogen);
         WriteRow(72, 1, emsCO,       FuelType.Hydrogen);
         WriteRow(73, 1, emsVOC,      FuelType.Hydrogen);
         WriteRow(74, 1, emsNOX,      FuelType.Hydrogen);
         WriteRow(75, 1, emsPM,       FuelType.Hydrogen);
         WriteRow(76, 1, emsSOX,      FuelType.Hydrogen);

         // Safety values are indexed by SafetyClass rather than by fuel. Each measure takes three
         // consecutive rows for PC, CM and LT, and a blank row separates the measures.
         EffectsData.SafetyValueByRc sftFatalities = effects.SftFatalities;
         EffectsData.SafetyValueByRc sftVMT        = effects.SftVMT;
         EffectsData.SafetyValueByRc sftCurbWeight = effects.SftCurbWeight;

         WriteRow(83, 1, sftFatalities, SafetyClass.PC);
         WriteRow(84, 1, sftFatalities, SafetyClass.CM);
         WriteRow(85, 1, sftFatalities, SafetyClass.LT);

         WriteRow(87, 1, sftVMT,        SafetyClass.PC);
         WriteRow(88, 1, sftVMT,        SafetyClass.CM);
         WriteRow(89, 1, sftVMT,        SafetyClass.LT);

         WriteRow(91, 1, sftCurbWeight, SafetyClass.PC);
         WriteRow(92, 1, sftCurbWeight, SafetyClass.CM);
         WriteRow(93, 1, sftCurbWeight, SafetyClass.LT);

         // The five consumer-cost entries map to rows by position: entry i goes to row 100+i
         // undiscounted and 106+i discounted, so rows 100–104 and 106–110. Only the undiscounted
         // entry's IsNaN is tested, and that one test decides both rows.
         RCDouble[] undiscCC = GetConsumerCosts(effects.UndiscountedOwnerAndSocietalCosts);
         RCDouble[] discCC   = GetConsumerCosts(effects.DiscountedOwnerAndSocietalCosts);
         for (int i = 0; i < undiscCC.Length; i++)
         {
            if (undiscCC[i].IsNaN == false)
            {
               WriteRow(100 + i, 1, undiscCC[i]);
               WriteRow(106 + i, 1,   discCC[i]);
            }
         }

         // The twenty social-cost entries land in rows 117–136 undiscounted and 138–157
         // discounted. Entries 10 and 17 are RCDouble.NaN placeholders, so rows 127, 134, 148 and
         // 155 are left unwritten.
         RCDouble[] undiscSC = GetSocialCosts(effects.UndiscountedOwnerAndSocietalCosts);
         RCDouble[] discSC   = GetSocialCosts(effects.DiscountedOwnerAndSocietalCosts);
         for (int i = 0; i < undiscSC.Length; i++)
         {
            if (undiscSC[i].IsNaN == false)
            {
               WriteRow(117 + i, 1, undiscSC[i]);
               WriteRow(138 + i, 1,   discSC[i]);
            }
         }

         // The difference block repeats the absolute layout in the same rows, starting at column
         // 5, so it fills columns 5–8. Each value is scenario minus baseline, using the
         // subtraction operators of the value types.
         if (baseData != null)
         {
            EffectsData baseline = baseData.EffectsData;
            // The baseline BTU is divided by 1000 here too, so both operands are in the same units
            // as the column-1 values.
            WriteRow( 6, 5,  fuelBTU - (baseline.BTU / 1000),      FuelType.Gasoline);
            WriteRow( 7, 5,  fuelGallons - baseline.Gallons,       FuelType.Gasoline);
            WriteRow( 8, 5,  fuelVMT - baseline.VMT,               FuelType.Gasoline);
            WriteRowFE( 9, 5,fuelRatedFE - baseline.RatedFuelEconomy,  FuelType.Gasoline);
            WriteRowFE(10, 5,fuelOnRoadFE - baseline.OnRoadFuelEconomy,FuelType.Gasoline);

            WriteRow(12, 5, fuelBTU -(baseline.BTU / 1000),        FuelType.Diesel);
            WriteRow(13, 5, fuelGallons - baseline.Gallons,        FuelType.Diesel);
            WriteRow(14, 5, fuelVMT - baseline.VMT,                FuelType.Diesel);
            WriteRowFE(15, 5,fuelRatedFE - baseline.RatedFuelEconomy,  FuelType.Diesel);
            WriteRowFE(16, 5,fuelOnRoadFE - baseline.OnRoadFuelEconomy,FuelType.Diesel);

            WriteRow(18, 5, fuelBTU - (baseline.BTU / 1000),       FuelType.Ethanol85);
            WriteRow(19, 5, fuelGallons - baseline.Gallons,        FuelType.Ethanol85);
            WriteRow(20, 5, fuelVMT - baseline.VMT,                FuelType.Ethanol85);
            WriteRowFE(21, 5, fuelRatedFE - baseline.RatedFuelEconomy, FuelType.Ethanol85);
            WriteRowFE(22, 5, fuelOnRoadFE - baseline.OnRoadFuelEconomy,FuelType.Ethanol85);

            WriteRow(24, 5, fuelBTU - (baseline.BTU / 1000),       FuelType.Electricity);
            WriteRow(25, 5, fuelGallons - baseline.Gallons,        FuelType.Electricity);
            // Only the electricity and hydrogen blocks have the extra kWh and scf difference rows,
            // mirroring rows 26 and 33 of the absolute block.
            WriteRow(26, 5, fuelKwh - baseline.KWh,                FuelType.Electricity);
            WriteRow(27, 5, fuelVMT - baseline.VMT,                FuelType.Electricity);
            WriteRowFE(28, 5, fuelRatedFE - baseline.RatedFuelEconomy, FuelType.Electricity);
            WriteRowFE(29, 5, fuelOnRoadFE - baseline.OnRoadFuelEconomy,FuelType.Electricity);
            
            WriteRow(31, 5, fuelBTU - (baseline.BTU / 1000),       FuelType.Hydrogen);
            WriteRow(32, 5, fuelGallons - baseline.Gallons,        FuelType.Hydrogen);
            WriteRow(33, 5, fuelScf - baseline.Scf,                FuelType.Hydrogen);
            WriteRow(34, 5, fuelVMT - baseline.VMT,                FuelType.Hydrogen);
            WriteRowFE(35, 5, fuelRatedFE - baseline.RatedFuelEconomy, FuelType.Hydrogen);
            WriteRowFE(36, 5, fuelOnRoadFE - baseline.OnRoadFuelEconomy,FuelType.Hydrogen);

            WriteRow(43, 5, emsCO2 - baseline.EmissionsCO2,        FuelType.Gasoline);
            WriteRow(44, 5, emsCO - baseline.EmissionsCO,          FuelType.Gasoline);
            WriteRow(45, 5, emsVOC - baseline.EmissionsVOC,        FuelType.Gasoline);
            WriteRow(46, 5, emsNOX - baseline.EmissionsNOX,        FuelType.Gasoline);
            WriteRow(47, 5, emsPM - baseline.EmissionsPM,          FuelType.Gasoline);
            WriteRow(48, 5, emsSOX - baseline.EmissionsSOX,        FuelType.Gasoline);

            WriteRow(50, 5, emsCO2 - baseline.EmissionsCO2,        FuelType.Diesel);
            WriteRow(51, 5, emsCO - baseline.EmissionsCO,          FuelType.Diesel);
            WriteRow(52, 5, emsVOC - baseline.EmissionsVOC,        FuelType.Diesel);
            WriteRow(53, 5, emsNOX - baseline.EmissionsNOX,        FuelType.Diesel);
            WriteRow(54, 5, emsPM - baseline.EmissionsPM,          FuelType.Diesel);
            WriteRow(55, 5, emsSOX - baseline.EmissionsSOX,        FuelType.Diesel);

            WriteRow(57, 5, emsCO2 - baseline.EmissionsCO2,        FuelType.Ethanol85);
            WriteRow(58, 5, emsCO - baseline.EmissionsCO,          FuelType.Ethanol85);
            WriteRow(59, 5, emsVOC - baseline.EmissionsVOC,        FuelType.Ethanol85);
            WriteRow(60, 5, emsNOX - baseline.EmissionsNOX,        FuelType.Ethanol85);
            WriteRow(61, 5, emsPM - baseline.EmissionsPM,          FuelType.Ethanol85);
            WriteRow(62, 5, emsSOX - baseline.EmissionsSOX,        FuelType.Ethanol85);

            WriteRow(64, 5, emsCO2 - baseline.EmissionsCO2,        FuelType.Electricity);
            WriteRow(65, 5, emsCO - baseline.EmissionsCO,          FuelType.Electricity);
            WriteRow(66, 5, emsVOC - baseline.EmissionsVOC,        FuelType.Electricity);
            WriteRow(67, 5, emsNOX - baseline.EmissionsNOX,        FuelType.Electricity);
            WriteRow(68, 5, emsPM - baseline.EmissionsPM,          FuelType.Electricity);
            WriteRow(69, 5, emsSOX - baseline.EmissionsSOX,        FuelType.Electricity);

            WriteRow(71, 5, emsCO2 - baseline.EmissionsCO2,        FuelType.Hydrogen);
            WriteRow(72, 5, emsCO - baseline.EmissionsCO,          FuelType.Hydrogen);
            WriteRow(73, 5, emsVOC - baseline.EmissionsVOC,        FuelType.Hydrogen);
            WriteRow(74, 5, emsNOX - baseline.EmissionsNOX,        FuelType.Hydrogen);
            WriteRow(75, 5, emsPM - baseline.EmissionsPM,          FuelType.Hydrogen);
            WriteRow(76, 5, emsSOX - baseline.EmissionsSOX,        FuelType.Hydrogen);

            // PC, CM and LT each receive the difference for their own safety class. The
            // subtraction is done in full for each of the three rows.
            WriteRow(83, 5, sftFatalities - baseline.SftFatalities,        SafetyClass.PC);
            WriteRow(84, 5, sftFatalities - baseline.SftFatalities,        SafetyClass.CM);
            WriteRow(85, 5, sftFatalities - baseline.SftFatalities,        SafetyClass.LT);

            WriteRow(87, 5, sftVMT - baseline.SftVMT,                      SafetyClass.PC);
            WriteRow(88, 5, sftVMT - baseline.SftVMT,                      SafetyClass.CM);
            WriteRow(89, 5, sftVMT - baseline.SftVMT,                      SafetyClass.LT);

            WriteRow(91, 5, sftCurbWeight - baseline.SftCurbWeight,        SafetyClass.PC);
            WriteRow(92, 5, sftCurbWeight - baseline.SftCurbWeight,        SafetyClass.CM);
            WriteRow(93, 5, sftCurbWeight - baseline.SftCurbWeight,        SafetyClass.LT);

            // The baseline arrays come from the same helpers, so index i refers to the same cost
            // item in both the scenario and baseline arrays. The skip test again uses the
            // scenario's undiscounted entry, so the same rows are skipped as in column 1.
            RCDouble[] undiscBCC = GetConsumerCosts(baseline.UndiscountedOwnerAndSocietalCosts);
            RCDouble[] discBCC   = GetConsumerCosts(baseline.DiscountedOwnerAndSocietalCosts);
            for (int i = 0; i < undiscCC.Length; i++)
            {
               if (undiscCC[i].IsNaN == false)
               {
                  WriteRow(100 + i, 5, undiscCC[i] - undiscBCC[i]);
                  WriteRow(106 + i, 5,   discCC[i] -   discBCC[i]);
               }
            }

            RCDouble[] undiscBSC = GetSocialCosts(baseline.UndiscountedOwnerAndSocietalCosts);
            RCDouble[] discBSC   = GetSocialCosts(baseline.DiscountedOwnerAndSocietalCosts);
            // Entries 10 and 17 are NaN in the scenario array, so those rows are skipped here just
            // as in the absolute block, and the baseline placeholders are never subtracted.
            for (int i = 0; i < undiscSC.Length; i++)
            {
               if (undiscSC[i].IsNaN == false)
               {
                  WriteRow(117 + i, 5, undiscSC[i] - undiscBSC[i]);
                  WriteRow(138 + i, 5,   discSC[i] -   discBSC[i]);
               }
            }
         }

      }
      /// <summary>
      /// The array order decides the template row of each cost: index 0 lands in rows 100 and 106,
      /// and index 4 lands in rows 104 and 110. The array length of 5 sets how many times the
      /// callers loop.
      /// </summary>
      private RCDouble[] GetConsumerCosts(EffectsData.OwnerAndSocietalCosts costs)
      {
         RCDouble[] values = new RCDouble[5];
         values[ 0] = costs.ConsumerRetailFuelCosts;
         values[ 1] = costs.ConsumerDriveSurplus;
         values[ 2] = costs.ConsumerRefuelSurplus;
         values[ 3] = costs.ConsumerLossOfValue;
         values[ 4] = costs.TotalConsumerCosts;

         return values;
      }
      /// <summary>
      /// The 20 positions are tied one-to-one to template rows 117–136 and 138–157. Adding or
      /// removing an entry shifts every later row, and the NaN placeholders keep the positions
      /// aligned while leaving their rows blank.
      /// </summary>
      private RCDouble[] GetSocialCosts(EffectsData.OwnerAndSocietalCosts costs)
      {
         RCDouble[] values = new RCDouble[20];
         values[ 0] = costs.PreTaxFuelCost;
         values[ 1] = costs.FuelTaxCost;
         values[ 2] = costs.DriveSurplus;
         values[ 3] = costs.RefuelSurplus;
         values[ 4] = costs.LossOfValue;
         values[ 5] = costs.EconomicCosts;
         values[ 6] = costs.CongestionCosts;
         values[ 7] = costs.AccidentCosts;
         values[ 8] = costs.NoiseCosts;
         values[ 9] = costs.FatalityCosts;
         values[10] = RCDouble.NaN;             // MAEC not included in this block
         values[11] = costs.EmissionsCostsCO2;
         values[12] = costs.EmissionsCostsCO;
         values[13] = costs.EmissionsCostsVOC;
         values[14] = costs.EmissionsCostsNOX;
         values[15] = costs.EmissionsCostsPM;
         values[16] = costs.EmissionsCostsSOX;
         values[17] = RCDouble.NaN;             // PSFC not included in this block
         values[18] = costs.RetailFuelCosts;
         values[19] = costs.TotalSocialCosts;

         return values;
      }
      /// <summary>
      /// Reads one fuel's value from each of the four regulatory-class components and spreads them
      /// across columns col to col+3 of a single row.
      /// </summary>
      private void WriteRow(int row, int col, EffectsData.FuelValueByRc value, FuelType fuel)
      {
         _buffer[row, col  ] = value.DomesticAuto[fuel];
         _buffer[row, col+1] = value.ImportedAuto[fuel];
         _buffer[row, col+2] = value.LightTruck[fuel];
         _buffer[row, col+3] = value.Unregulated[fuel];
      }
      /// <summary>
      /// Uses the same four-column layout as the fuel overload, but indexes each component by
      /// SafetyClass.
      /// </summary>
      private void WriteRow(int row, int col, EffectsData.SafetyValueByRc value, SafetyClass sftClass)
      {
         _buffer[row, col  ] = value.DomesticAuto[sftClass];
         _buffer[row, col+1] = value.ImportedAuto[sftClass];
         _buffer[row, col+2] = value.LightTruck[sftClass];
         _buffer[row, col+3] = value.Unregulated[sftClass];
      }
      /// <summary>
      /// Writes an RCDouble's four class components directly, with no fuel or class index. The cost
      /// rows use this overload, including their difference rows.
      /// </summary>
      private void WriteRow(int row, int col, RCDouble value)
      {
         _buffer[row, col  ] = value.DomesticAuto;
         _buffer[row, col+1] = value.ImportedAuto;
         _buffer[row, col+2] = value.LightTruck;
         _buffer[row, col+3] = value.Unregulated;
      }
      /// <summary>
      /// Its cell order matches the fuel WriteRow overload, so the fuel-economy rows line up with
      /// the other fuel rows.
      /// </summary>
      private void WriteRowFE(int row, int col, EffectsData.FuelValueByRc value, FuelType fuel)
      {
         _buffer[row, col  ] = value.DomesticAuto[fuel];
         _buffer[row, col+1] = value.ImportedAuto[fuel];
         _buffer[row, col+2] = value.LightTruck[fuel];
         _buffer[row, col+3] = value.Unregulated[fuel];
      }
   }
}
