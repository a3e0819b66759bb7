/*
 * Runs the EIS model end to end on the sample inputs. It checks fleet, travel, emissions and fuel
 * economy against values built from the sample parameters, then checks the workbooks written. A
 * second test checks that each EIS parser refuses the other parser's workbook.
 */
using System;
using System.IO;
using System.Threading;
using Garvirel.Cafe.Data;
using Garvirel.Cafe.EIS.Data;
using Garvirel.Cafe.EIS.IO.InputParsers;
using Garvirel.Cafe.EIS.Model;
using Garvirel.Cafe.EIS.Settings;
using Garvirel.Cafe.IO;
using Garvirel.Cafe.Model;
using Garvirel.Cafe.Registry;
using Garvirel.Cafe.Settings;
using Garvirel.XlLib;
using Xunit;

namespace Garvirel.Cafe.Tests
{
    /// <summary>The EIS model: its inputs, its analysis and its workbooks.</summary>
    public class EISTests
    {
        [Fact]
        public void EISModelAnalyzesTheFleetAndWritesItsWorkbooks()
        {
            Industry data;
            ModelingSettings settings = ModelTests.LoadSamples(out data);
            settings.AddCustomRuntimeSettings(typeof(EISSettings), false);
            EISSettings es = (EISSettings)settings.GetRuntimeSettings(typeof(EISSettings));
            es.EISParameters = XlEISParser.ParseEISParameters(ParserTests.Sample("EISParameters.xls"));
            es.EISTailpipeEmissions = XlEISParser.ParseEISTailpipeEmissions(ParserTests.Sample("EISTailpipeEmissions.xls"));

            EISModel model = new EISModel();
            ManualResetEvent done = new ManualResetEvent(false);
            // The model runs asynchronously. The handler releases the wait on either terminal
            // state, so a stopped run also ends the wait and is then caught by the state check.
            model.ModelingChanged += (s, e) => { if (e.State == ModelingState.Completed || e.State == ModelingState.Stopped) done.Set(); };
            model.Start(data, settings);
            // Waits at most two minutes.
            Assert.True(done.WaitOne(120000));
            Assert.Equal(ModelingState.Completed, model.State);
            string reports = Path.Combine(settings.OutputSettings.OutputPath, "reports");
            // The try makes sure the output folder is removed even when an assertion fails.
            try
            {
                Parameters p = settings.Parameters;
                EISAnalysisData noCafe = model.EISData.CarsNoCAFE, alt = model.EISData.Cars[1];
                // MY 2020 at age 5: the sales forecast times survival, then times the miles driven.
                double fleet = (650000 + 2000 * 15) * p.VehicleAgeData.SurvivalCars[5];
                // The first index is the model year and the second the calendar year, so [45, 50]
                // is age 50 - 45 = 5. Before survival, the fleet is 650000 + 30000 = 680000.
                Assert.Equal(fleet, alt.Fleet[45, 50], 6);
                Assert.Equal(fleet * p.VehicleAgeData.GetCarMilesDriven(Estimates.Average)[5], alt.Vmt[45, 50], 6);
                // MY 2000 at age 3 comes from the fleet data; its CO from the gasoline LDV rate.
                Assert.Equal(Math.Round(600000 * (1 - 3 / 30.0)), noCafe.Fleet[25, 28]);
                // 3.0 * 1.15 * (1 - 0.375) = 2.15625, rounded to six places. Tailpipe CO is VMT
                // times this rate divided by a million.
                double rate = Math.Round(3.0 * 1.15 * (1 - 0.015 * 25), 6);
                Assert.Equal(noCafe.Vmt[25, 28] * rate / 1e6, noCafe.GetEmissions(EmissionType.CO).Tailpipe[25, 28], 9);
                // Model years modeled take the scenario's cars; later ones grow from the last.
                Assert.NotEqual(noCafe.CAFE[37], alt.CAFE[37]);
                // The year after the last modeled one must improve on it by between 0.01% and 1%.
                Assert.InRange(alt.CAFE[38], alt.CAFE[37] * 1.0001, alt.CAFE[37] * 1.01);
                Assert.True(alt.Gallons[45, 50] < noCafe.Gallons[45, 50]);

                XlUtilities xl = new XlUtilities(Path.Combine(reports, "EIS", "Car_Fleet.xls"), true);
                Assert.Equal(new[] { "NoCAFE", "Sn0", "Sn1" }, xl.GetWorksheetNames());
                Assert.Equal(fleet, (double)xl.GetData("Sn1")[50, 52], 6);
                xl.Close();
                Assert.Equal(4 * 2 + 2 * 13, Directory.GetFiles(Path.Combine(reports, "EIS")).Length);
                Assert.True(File.Exists(Path.Combine(reports, "Industry_Compliance_Summary_Sn1.xls")));
            }
            finally { Directory.Delete(settings.OutputSettings.OutputPath, true); }
        }

        [Fact]
        public void BadEISInputsAreRefused()
        {
            // Each parser is given the other parser's workbook and must refuse it with
            // InputException.
            Assert.Throws<InputException>(() => XlEISParser.ParseEISParameters(ParserTests.Sample("EISTailpipeEmissions.xls")));
            Assert.Throws<InputException>(() => XlEISParser.ParseEISTailpipeEmissions(ParserTests.Sample("EISParameters.xls")));
        }
    }
}
