/*
 * Tests that the five workbook parsers read the sample files in samples/ into the expected model
 * values, and that broken copies of those files are rejected with an InputException whose message
 * names the problem. Sample finds a workbook by walking up from the test binaries, Changed edits
 * an in-memory copy with NPOI and saves it under a unique temporary name, and Broken runs a parser
 * on such a copy and returns the error message. Every temporary copy is deleted in a finally
 * block, so a failing assertion leaves no file behind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Garvirel.Cafe.Data;
using Garvirel.Cafe.IO;
using Garvirel.Cafe.IO.InputParsers;
using Garvirel.Cafe.Settings;
using NPOI.HSSF.UserModel;
using Xunit;

namespace Garvirel.Cafe.Tests
{
    /// <summary>The five input parsers, on the sample workbooks and on broken copies of them.</summary>
    public class ParserTests
    {
        /// <summary>The path of a workbook in samples/.</summary>
        internal static string Sample(string name)
        {
            // The search starts at the test run's output folder, so samples/ must sit in that
            // folder or in one of its ancestors.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Each pass moves up one level; once the root is passed GetDirectoryName returns null
            // and the following Path.Combine throws, so a missing samples folder fails the test
            // instead of looping forever.
            while (!Directory.Exists(Path.Combine(dir, "samples"))) { dir = Path.GetDirectoryName(dir); }
            return Path.Combine(dir, "samples", name);
        }

        /// <summary>Copies a sample, lets the caller change it, and returns the copy's path.</summary>
        static string Changed(string name, Action<HSSFWorkbook> change)
        {
            HSSFWorkbook wb;
            // The workbook is read fully into memory, so the stream can be closed before the
            // change and the sample file is never written to.
            using (FileStream fs = File.OpenRead(Sample(name))) wb = new HSSFWorkbook(fs);
            change(wb);
            // A new Guid per copy keeps copies from different tests apart, even when they break
            // the same sample.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xls");
            using (FileStream fs = File.Create(path)) wb.Write(fs);
            return path;
        }

        /// <summary>Copies a sample, lets the caller break it, and returns the parser's InputException message.</summary>
        static string Broken(string name, Action<HSSFWorkbook> breakIt, Action<string> parse)
        {
            string path = Changed(name, breakIt);
            // xUnit's Assert.Throws needs exactly InputException, not a subclass, and fails if the
            // parse succeeds; the finally block deletes the copy either way.
            try { return Assert.Throws<InputException>(() => parse(path)).Message; }
            finally { File.Delete(path); }
        }

        [Fact]
        public void MarketDataSampleParses()
        {
            Industry ind = XlParser.ParseMarketData(Sample("MarketData.xls"));
            Assert.Equal(3, ind.ManufacturerCount);
            Assert.Equal(2010, ind.MinYear.Year);
            Assert.Equal(2012, ind.MaxYear.Year);
            // Manufacturers and Vehicles are zero-based, so index 2 is the third manufacturer.
            Manufacturer gamma = ind.Manufacturers[2];
            Assert.Equal("Gamma Trucks", gamma.Description.Name);
            Assert.Equal(4, gamma.VehicleCount);
            Vehicle van = gamma.Vehicles[0];
            Assert.Equal(FuelType.Gasoline, van.Engine.Description.Fuel);
            Assert.Equal(RegulatoryClass.LightTruck, van.RegClass);
            Assert.Equal(Mobile6Class.LDT1, van.Mobile6Class);
            Assert.Equal(66000, van.Description.Sales[11]);
            Assert.Equal(RegulatoryClass.ImportedAuto, ind.Manufacturers[1].Vehicles[0].RegClass);
            Assert.Equal(SafetyClass.CM, gamma.Vehicles[1].SafetyClass);

            // A fuel share of 1 given as a sum of decimals, which doubles round to 0.9999999999999999.
            string path = Changed("MarketData.xls", wb => wb.GetSheet("Vehicles").GetRow(2).GetCell(12).SetCellValue(0.6 + 0.3 + 0.1));
            // A manufacturer count of 3 shows the parser accepted the near-1 share instead of
            // rejecting the row.
            try { Assert.Equal(3, XlParser.ParseMarketData(path).ManufacturerCount); }
            finally { File.Delete(path); }
        }

        [Fact]
        public void TechnologiesSampleParses()
        {
            List<Technology> techs = XlParser.ParseTechnologies(Sample("Technologies.xls"));
            Assert.Equal(65, techs.Count);
            Technology turbo = techs[15];
            Assert.Equal("TRBDS1_SD", turbo.Name);
            Assert.True(turbo[TechnologyClass.LargeLT].Applicable);
            Assert.Equal(2011, turbo[TechnologyClass.LargeLT].YearAvailable);
            // The third argument makes xUnit compare only to 6 decimal places.
            Assert.Equal(540, turbo[TechnologyClass.LargeLT].Cost, 6);
            Assert.Equal(0.05, turbo[TechnologyClass.SubcompactPerfPC].FuelConsumptionImprovement);
            Assert.Equal(-0.005, turbo.Synergies[TechnologyClass.CompactPC].Synergies[11]);
            Assert.False(techs[2][TechnologyClass.CompactPC].Applicable);
        }

        [Fact]
        public void ParametersSampleParses()
        {
            Parameters p = XlParser.ParseParameters(Sample("Parameters.xls"));
            Assert.Equal(0.07, p.EconomicData.DiscountRate);
            Assert.Equal(2008, p.EconomicData.VMTBaseYear1);
            Assert.Equal(6000000, p.SafetyData.FatalityCosts);
            Assert.Equal(0.2, p.EconomicData.TestVsOnRoadGap.Gasoline);
            Assert.Equal(17000, p.UpstreamEmissions.CO2.Gasoline);
            Assert.Equal(4200, p.SafetyData.LT.Threshold);
            // Traced: (15000 - 350 * 2) * 1.0 = 14300, expected at index 2 of the Average car
            // miles array.
            Assert.Equal((15000 - 350 * 2) * 1.0, p.VehicleAgeData.GetCarMilesDriven(Estimates.Average)[2], 6);
            // 2010 pre-tax gasoline (Average) plus tax; years before 1975's row and after 2050's take the nearest row
            double t = 35 / 75.0;
            // With t = 35 / 75, 3 * t = 1.4, so the expected price is (1.2 + 1.4) * 1.0 + 0.4 =
            // 3.0, at index 2010 - 1975 = 35.
            Assert.Equal((1.2 + 3 * t) * 1.0 + 0.4, p.ForecastData.GetRetailFuelPrice(Estimates.Average, FuelType.Gasoline)[2010 - 1975], 6);
            // Index 75 (2050) and index 125 (2100) must hold the same tax, so the array reaches at
            // least 2100.
            Assert.Equal(p.ForecastData.GetFuelTax(FuelType.Diesel)[2050 - 1975], p.ForecastData.GetFuelTax(FuelType.Diesel)[2100 - 1975]);
            double[] scc; double rate;
            // High estimates return the value array and the rate through out parameters.
            p.EconomicData.GetCO2Estimates(CO2Estimates.High, out scc, out rate);
            // Traced: 40 * t = 18.667, so (10 + 18.667) * 1.5 = 43.0 at index 10.
            Assert.Equal((10 + 40 * t) * 1.5, scc[10], 6);
            Assert.Equal(0.03, rate);
            // Index 2008 - 1975 = 33.
            Assert.Equal(0.97, p.FuelEconomyData.CarsFuelShare[2008 - 1975].Gasoline);
        }

        [Fact]
        public void TailpipeEmissionsSampleParses()
        {
            TailpipeEmissions te = XlParser.ParseTailpipeEmissions(Sample("TailpipeEmissions.xls"));
            Assert.Equal(36, te.NOX.Diesel[Mobile6Class.LDT2].Length);
            // Exact equality with a value rounded to 4 places: 0.4 * 1.08 * 1.6 * 1.2 = 0.82944
            // becomes 0.8294, so the parsed cell must equal that rounded figure.
            Assert.Equal(Math.Round(0.4 * 1.08 * 1.6 * 1.2, 4), te.NOX.Diesel[Mobile6Class.LDT2][1]);
        }

        [Fact]
        public void ScenariosSampleParses()
        {
            List<Scenario> scens = XlParser.ParseScenarios(Sample("Scenarios.xls"));
            Assert.Equal(2, scens.Count);
            Assert.True(scens[0].IsBaseline);
            // A Scenario built from the baseline with 2 and null is not a baseline, so this
            // constructor does not carry the flag over.
            Assert.False(new Scenario(scens[0], 2, null).IsBaseline);
            Assert.Equal("Higher standards", scens[1].Description);
            Assert.Equal(13, scens[1].AutoFunctionType.Length);
            // Column 12 is the last of the 13 function-type columns.
            Assert.Equal(31.5, scens[1].AutoCoefficients[0, 12]);
            Assert.Equal(26.0, scens[1].LtCoefficients[0, 12]);
            // Traced: 27.5 * 0.92 = 25.3, at index 10.
            Assert.Equal(27.5 * 0.92, scens[0].AutoMinStndMpg[10], 6);
        }

        [Fact]
        public void BadWorkbooksListTheirErrors()
        {
            // Each case breaks one thing in a sample, such as a missing sheet, a bad cell value or
            // a renamed label, and checks that the message names it.
            Assert.Contains("Engines", Broken("MarketData.xls", wb => wb.RemoveSheetAt(wb.GetSheetIndex("Engines")), p => XlParser.ParseMarketData(p)));
            Assert.Contains("Synergy Type is not valid", Broken("Technologies.xls",
                wb => wb.GetSheet("Synergies").GetRow(1).GetCell(4).SetCellValue("Sometimes"), p => XlParser.ParseTechnologies(p)));
            Assert.Contains("Technology Class", Broken("Technologies.xls",
                wb => wb.GetSheet("Technologies").GetRow(0).GetCell(2).SetCellValue("Class"), p => XlParser.ParseTechnologies(p)));
            // Renaming the label in column 0 of row 23 makes the lookup for the FatalityCosts
            // entry fail.
            Assert.Contains("FatalityCosts entry was not found", Broken("Parameters.xls",
                wb => wb.GetSheet("Economic Values").GetRow(23).GetCell(0).SetCellValue("Fatalities"), p => XlParser.ParseParameters(p)));
            Assert.Contains("Vehicle Age worksheet", Broken("Parameters.xls", wb => wb.RemoveSheetAt(wb.GetSheetIndex("Vehicle Age")), p => XlParser.ParseParameters(p)));
            Assert.Contains("PM worksheet", Broken("TailpipeEmissions.xls", wb => wb.RemoveSheetAt(wb.GetSheetIndex("PM")), p => XlParser.ParseTailpipeEmissions(p)));
            Assert.Contains("42 is not a supported function type", Broken("Scenarios.xls",
                wb => wb.GetSheet("Scenario 1").GetRow(3).GetCell(4).SetCellValue(42), p => XlParser.ParseScenarios(p)));
        }
    }
}
