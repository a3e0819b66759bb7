/*
 * Runs the standard compliance model on the sample workbooks and checks its states, results and
 * report files. LoadSamples parses every input and points the output at a new temp folder. Run
 * starts the model on clones, lets a callback act while it runs, waits for a terminal state and
 * returns the states seen. Because it works on clones, each test can reuse its own data and
 * settings afterwards.
 */
using System;
using System.IO;
using System.Threading;
using Garvirel.Cafe.Data;
using Garvirel.Cafe.IO.InputParsers;
using Garvirel.Cafe.Model;
using Garvirel.Cafe.Settings;
using Garvirel.XlLib;
using Xunit;

namespace Garvirel.Cafe.Tests
{
    /// <summary>The standard compliance model, run on the sample inputs as a session runs it.</summary>
    public class ModelTests
    {
        /// <summary>The sample industry and settings, as the modeling settings dialog stores them.</summary>
        internal static ModelingSettings LoadSamples(out Industry data)
        {
            data = XlParser.ParseMarketData(ParserTests.Sample("MarketData.xls"));
            ModelingSettings settings = new ModelingSettings();
            settings.Technologies = XlParser.ParseTechnologies(ParserTests.Sample("Technologies.xls"));
            settings.Parameters = XlParser.ParseParameters(ParserTests.Sample("Parameters.xls"));
            settings.TailpipeEmissions = XlParser.ParseTailpipeEmissions(ParserTests.Sample("TailpipeEmissions.xls"));
            settings.Scenarios = XlParser.ParseScenarios(ParserTests.Sample("Scenarios.xls"));
            // A new GUID folder for each call keeps runs from sharing report files.
            settings.OutputSettings.OutputPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            return settings;
        }

        /// <summary>Starts the model and returns the states it reported, once it has ended.</summary>
        static string Run(ICompliance model, Industry data, ModelingSettings settings, Action<ICompliance> whileRunning)
        {
            string states = "";
            ManualResetEvent done = new ManualResetEvent(false);
            model.ModelingChanged += (s, e) =>
            {
                // States are joined with spaces, for example "StartRequested Running Completed",
                // and the result is trimmed on return.
                states += e.State + " ";
                if (e.State == ModelingState.Completed || e.State == ModelingState.Stopped) { Assert.False(model.Running); done.Set(); }
            };
            // The clones keep the caller's data and settings unchanged by the run, so the test can
            // compare against them or run again.
            model.Start(data.Clone(), settings.Clone());
            Assert.True(model.Running);
            // The callback runs on the test thread while the model works, so it can poll progress
            // or abort.
            whileRunning(model);
            // Allows up to one minute to reach a terminal state.
            Assert.True(done.WaitOne(60000));
            return states.Trim();
        }

        [Fact]
        public void SamplesRunToCompletion()
        {
            Industry data;
            ModelingSettings settings = LoadSamples(out data);
            ICompliance model = new ComplianceModel();
            string completed = "";
            // Each scenario's index is appended when it finishes, so "01" also shows that they
            // finish in order.
            model.ScenarioCompleted += (sender, e) => completed += e.Progress.Scenario.Index;
            Assert.Equal("StartRequested Running Completed", Run(model, data, settings, m => { }));
            Assert.Equal("01", completed);
            Assert.Equal(new[] { 2010, 2011, 2012 }, Array.ConvertAll(model.ModelYears, y => y.Year));

            Scenario baseline = model.Settings.Scenarios[0], stricter = model.Settings.Scenarios[1];
            // Index 12 is model year 2012, the same year the report tests read from the sheet
            // named "Model Year 2012".
            Industry b = model.GetData(baseline)[12], s = model.GetData(stricter)[12];
            double bCost = 0, sCost = 0;
            for (int i = 0; i < 3; i++)
            {
                Manufacturer.CModelData bm = b.Manufacturers[i].ModelData, sm = s.Manufacturers[i].ModelData;
                // The stricter scenario must not lower any manufacturer's truck CAFE, and must
                // cost more in total across the three manufacturers.
                Assert.True(sm.CAFE.LightTruck >= bm.CAFE.LightTruck);
                bCost += bm.TechCost.TotalAll;
                sCost += sm.TechCost.TotalAll;
            }
            Assert.True(sCost > bCost);
            // Beta is not willing to pay fines, so it adds technology to meet the stricter truck standard.
            Manufacturer.CModelData beta = s.Manufacturers[1].ModelData;
            Assert.True(beta.CAFE.LightTruck > b.Manufacturers[1].ModelData.CAFE.LightTruck);
            Assert.True(Math.Round(beta.CAFE.LightTruck, 1) >= beta.Standard.LightTruck);
            Assert.Equal(0, beta.Fines.LightTruck);

            // A manufacturer short of its standard pays the rate per 0.1 mpg per vehicle sold.
            Manufacturer gamma = s.Manufacturers[2];
            Manufacturer.CModelData gm = gamma.ModelData;
            double trucks = 0;
            gamma.Vehicles.ForEach(v => trucks += v.RegClass == RegulatoryClass.LightTruck ? v.Description.Sales[12] : 0);
            // Both sides are rounded to 0.1 mpg first. For example, a standard of 25.04 and a CAFE
            // of 24.66 round to 25.0 and 24.7, a shortfall of 0.3. That gives 0.3 * 10 * 5.5 =
            // 16.5 per truck sold.
            double shortfall = Math.Round(gm.Standard.LightTruck, 1) - Math.Round(gm.CAFE.LightTruck, 1);
            Assert.True(shortfall > 0);
            Assert.Equal(shortfall * 10 * 5.5 * trucks, gm.Fines.LightTruck, 3);

            Assert.True(s.EffectsData.Gallons.TotalAll.Gasoline > 0);
            Assert.True(s.Manufacturers[0].EffectsData.VMT.DomesticAuto.Gasoline > 0);
            Assert.True(s.EffectsData.UndiscountedOwnerAndSocietalCosts.TotalSocialCosts.TotalAll != 0);

            // The DCT's loss of value: $48 on Gamma's large truck, $40 on its large car and on Alpha's wagon.
            Assert.Equal(48, gamma.Vehicles[2].ModelData.LossOfValue);
            // (48 * 57000 + 40 * 94000) / 1000 = 6496, so the total is compared in thousands.
            Assert.Equal((48 * 57000 + 40 * (32000 + 62000)) / 1000.0, s.EffectsData.UndiscountedOwnerAndSocietalCosts.LossOfValue.TotalAll, 6);
            // MR1 cuts Alpha's pickup by 2% (96 lb above the LT threshold): LargeEffect * LargeBase
            // per 100 lb and billion miles, at the fatality cost in thousands of dollars.
            EffectsData alpha = s.Manufacturers[0].EffectsData;
            Assert.Equal(4704, s.Manufacturers[0].Vehicles[3].Description.CurbWeight, 6);
            // The expected value is negative, so the fatality cost checked below is negative too.
            double fatalities = alpha.SftVMT[RegulatoryClass.LightTruck, SafetyClass.LT] / 1e8 * 96 * -0.005 * 1700;
            Assert.True(fatalities < 0);
            Assert.Equal(fatalities, alpha.SftFatalities[RegulatoryClass.LightTruck, SafetyClass.LT], 9);
            Assert.Equal(fatalities * 6000, alpha.UndiscountedOwnerAndSocietalCosts.FatalityCosts.LightTruck, 6);
            Directory.Delete(settings.OutputSettings.OutputPath, true);
        }

        [Fact]
        public void AbortStopsTheRun()
        {
            Industry data;
            ModelingSettings settings = LoadSamples(out data);
            ICompliance model = new ComplianceModel();
            // Abort is requested straight after Start, before any scenario can finish.
            Assert.Equal("StartRequested Running StopRequested Stopped", Run(model, data, settings, m => m.Abort(true)));
            Assert.True(model.Stopped);
            // An aborted scenario leaves no data behind.
            Assert.Null(model.GetData(settings.Scenarios[1]));
            // No workbook, whole or partial, is left behind.
            string reports = Path.Combine(settings.OutputSettings.OutputPath, "reports");
            // The reports folder may not exist at all if the run stopped before writing anything.
            Assert.Empty(Directory.Exists(reports) ? Directory.GetFiles(reports) : new string[0]);
        }

        [Fact]
        public void StopDuringTheLastReportsEndsStopped()
        {
            Industry data;
            ModelingSettings settings = LoadSamples(out data);
            ICompliance model = new ComplianceModel();
            Assert.Equal("StartRequested Running StopRequested Stopped", Run(model, data, settings, m =>
            {
                // Polls until the last scenario starts writing its model-year sheets. The Running
                // check ends the loop if the run finishes first, and the states assertion then
                // fails.
                while (m.Running && !(m.Progress.ProgressString == "Writing the reports of scenario 1 ..." &&
                   ((string)m.Progress.AdditionalInfo).StartsWith("Writing model year"))) { Thread.Sleep(1); }
                m.Abort(true);
            }));
            string reports = Path.Combine(settings.OutputSettings.OutputPath, "reports");
            // The interrupted scenario's workbooks are removed, while the finished scenario's
            // workbooks stay.
            Assert.Empty(Directory.GetFiles(reports, "*_Sn1.xls"));
            Assert.NotEmpty(Directory.GetFiles(reports, "*_Sn0.xls"));
            Directory.Delete(settings.OutputSettings.OutputPath, true);
        }

        [Fact]
        public void FailingRunPromptsTheReasonAndStops()
        {
            Industry data;
            ModelingSettings settings = LoadSamples(out data);
            // A file path where a folder is expected makes the run fail. The failure is reported
            // through Prompt, with the path in its message.
            settings.OutputSettings.OutputPath = Path.GetTempFileName();   // a file, not a folder
            ICompliance model = new ComplianceModel();
            string reason = null;
            model.Prompt += (s, e) => reason = e.Message;
            // A failing run goes straight to Stopped, with no StopRequested.
            Assert.Equal("StartRequested Running Stopped", Run(model, data, settings, m => { }));
            Assert.Contains(settings.OutputSettings.OutputPath, reason);
            File.Delete(settings.OutputSettings.OutputPath);

            // The same model instance is started again, this time without inputs. Running is
            // polled here because Run is not used.
            model.Start(null, new ModelingSettings());
            while (model.Running) { Thread.Sleep(1); }
            Assert.Contains("inputs are missing", reason);
        }

        [Fact]
        public void AnalysisYearsInsideTheDataAreReported()
        {
            Industry data;
            ModelingSettings settings = LoadSamples(out data);
            // The analysis ends at 2011, inside the 2010 to 2012 data, and the summary is still
            // written as a single sheet.
            settings.RuntimeSettings.AnalysisEndYear = 2011;
            ICompliance model = new ComplianceModel();
            Assert.Equal("StartRequested Running Completed", Run(model, data, settings, m => { }));
            string reports = Path.Combine(settings.OutputSettings.OutputPath, "reports");
            XlUtilities xl = new XlUtilities(Path.Combine(reports, "Technology_Utilization_Summary_Sn0.xls"), true);
            Assert.Equal(new[] { "Scenario 0" }, xl.GetWorksheetNames());
            xl.Close();
            Directory.Delete(settings.OutputSettings.OutputPath, true);
        }

        [Fact]
        public void MergedClassesAreSummarizedAsBooked()
        {
            Industry data;
            ModelingSettings settings = LoadSamples(out data);
            // Merging, A/C and a per-car A/C cost of 100 are set for scenario 1 in model year 2012
            // only.
            settings.Scenarios[1].RegulatoryMerging[12] = "Y";
            settings.Scenarios[1].IncludeAC[12] = true;
            settings.Scenarios[1].PCACCost[12] = 100;
            ICompliance model = new ComplianceModel();
            Assert.Equal("StartRequested Running Completed", Run(model, data, settings, m => { }));
            string reports = Path.Combine(settings.OutputSettings.OutputPath, "reports");
            XlUtilities xl = new XlUtilities(Path.Combine(reports, "Industry_Compliance_Summary_Sn1.xls"), true);
            object[,] sheet = xl.GetData("Scenario 1, Model Year 2012");
            // The sheet is already copied into the array, so the file can be closed and the folder
            // removed before the checks.
            xl.Close();
            Directory.Delete(settings.OutputSettings.OutputPath, true);
            // Beta sells only imported cars: merged, they comply, and are summarized, as domestic autos.
            Manufacturer.CModelData beta = model.GetData(model.Settings.Scenarios[1])[12].Manufacturers[1].ModelData;
            int row = 4;
            // The search starts at row 4. Column 1 holds the manufacturer and column 2 the class.
            while (!Equals(sheet[row, 1], "Beta Autos") || !Equals(sheet[row, 2], "DomesticAuto")) { row++; }
            Assert.Equal(82000 + 42000 + 52000, (double)sheet[row, 3]);
            Assert.Equal(beta.TechCost.DomesticAuto, (double)sheet[row, 9], 6);
            // The cost must exceed the per-car A/C cost times Beta's 176000 cars, which is
            // 17,600,000.
            Assert.True(beta.TechCost.DomesticAuto > 100 * (82000 + 42000 + 52000));
            // Once classes are merged, no row may be booked as imported autos.
            for (int r = 4; r <= sheet.GetUpperBound(0); r++) { Assert.NotEqual("ImportedAuto", sheet[r, 2]); }
        }

        [Fact]
        public void ReportsHoldTheResults()
        {
            Industry data;
            ModelingSettings settings = LoadSamples(out data);
            // With the vehicle details report switched off, its workbook must be absent.
            settings.OutputSettings.GenerateVehicleDetailsReport = false;
            ICompliance model = new ComplianceModel();
            Assert.Equal("StartRequested Running Completed", Run(model, data, settings, m => { }));
            string reports = Path.Combine(settings.OutputSettings.OutputPath, "reports");
            try
            {
                Assert.False(File.Exists(Path.Combine(reports, "Vehicle_Details_Report_Sn0.xls")));
                // Two scenarios each write the same set of workbooks.
                Assert.Equal(2 * (1 + 1 + 1 + 1 + 16 + 3), Directory.GetFiles(reports, "*.xls").Length);

                // Gamma's light trucks in 2012 under the stricter scenario: CAFE and fines.
                Manufacturer.CModelData gm = model.GetData(model.Settings.Scenarios[1])[12].Manufacturers[2].ModelData;
                XlUtilities xl = new XlUtilities(Path.Combine(reports, "Mfr_Gamma Trucks_Compliance_Summary_Sn1.xls"), true);
                object[,] sheet = xl.GetData("Scenario 1, Model Year 2012");
                int row = 4;
                // Finds the first LightTruck row from row 4 on. CAFE is in column 6 and fines in
                // column 8.
                while (!Equals(sheet[row, 2], "LightTruck")) { row++; }
                Assert.Equal(gm.CAFE.LightTruck, (double)sheet[row, 6], 6);
                Assert.Equal(gm.Fines.LightTruck, (double)sheet[row, 8], 6);
                xl.Close();

                EffectsData effects = model.GetData(model.Settings.Scenarios[0])[11].EffectsData;
                xl = new XlUtilities(Path.Combine(reports, "Industry_Effects_Details_Sn0.xls"), true);
                sheet = xl.GetData("Scenario 0, Model Year 2011");
                // Row 8 holds the gasoline gallons label in column 1 and the light-truck value in
                // column 4.
                Assert.Equal("Gasoline: Gallons (thousands)", sheet[8, 1]);
                Assert.Equal(effects.Gallons.LightTruck.Gasoline, (double)sheet[8, 4], 6);
                xl.Close();
            }
            finally { Directory.Delete(settings.OutputSettings.OutputPath, true); }
        }
    }
}
