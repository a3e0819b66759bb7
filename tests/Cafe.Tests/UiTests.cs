/*
 * Tests the Windows Forms side of the program: saving and reopening a session file, and the input,
 * output, runtime-settings and compliance panels. A session is filled from the sample data through
 * ModelTests.LoadSamples, saved, and reopened through the Session constructor, which must also
 * refuse a file holding a foreign type. Each panel is driven the way the program drives it:
 * SetInitialState, edits to named controls, then SaveChanges writing back into the settings
 * object. Some panels do their work on the UI message loop, so those tests pump it with
 * Application.DoEvents or Application.RaiseIdle before they assert.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows.Forms;
using Garvirel.Cafe.Data;
using Garvirel.Cafe.EIS.Settings;
using Garvirel.Cafe.Model;
using Garvirel.Cafe.Settings;
using Garvirel.Cafe.UI;
using Garvirel.Cafe.UI.Panels;
using Xunit;

namespace Garvirel.Cafe.Tests
{
    /// <summary>The main window, sessions and the settings panels, as the program joins them (needs a display).</summary>
    public class UiTests
    {
        /// <summary>
        /// Searches every nested level of child controls by name; if none matches, indexing [0]
        /// throws, and a control of another type makes the cast throw.
        /// </summary>
        static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        [Fact]
        public void SessionSavesAndOpens()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".cmsd");
            // The empty file makes the path exist before the session is pointed at it, and the
            // finally block deletes it.
            File.WriteAllText(path, "");
            try
            {
                Cafe2d main = new Cafe2d();
                Session session = main.NewSession();
                Industry data;
                session.Settings = ModelTests.LoadSamples(out data);
                session.Settings.OutputSettings.OutputPath = "/tmp/out";
                session.Settings.AddCustomRuntimeSettings(typeof(EISSettings), false);
                session.Data = data;
                session.Compliance = new ComplianceModel();
                // The session was never saved, so it is pointed at a file as Save As would.
                typeof(Session).GetField("_path", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(session, path);
                // A successful save must return true and clear SaveRequired.
                Assert.True(session.SaveSession());
                Assert.False(session.SaveRequired);

                Session opened = new Session(main, path);
                Assert.IsType<ComplianceModel>(opened.Compliance);
                Assert.False(opened.Compliance.Running);
                Assert.Equal(3, opened.Data.ManufacturerCount);
                Assert.Equal("/tmp/out", opened.Settings.OutputSettings.OutputPath);
                Assert.Equal("Higher standards", opened.Settings.Scenarios[1].Description);
                Assert.IsType<EISSettings>(opened.Settings.GetRuntimeSettings(typeof(EISSettings)));
                Assert.Equal(1000, opened.RefreshInterval);
                // Assert.Throws needs exactly IOException, so the constructor must throw that type
                // itself, not a subclass.
                Assert.Throws<IOException>(() => new Session(main, path + ".missing"));

                // A session file that names a type other than the program's is refused before that type is created.
                using (GZipStream gz = new GZipStream(File.Create(path), CompressionMode.Compress))
                    new BinaryFormatter().Serialize(gz, new object[] { null, null, new ModelingSettings(), 1000, new Foreign() });
                // Assert.Throws<Exception> also needs the exact base Exception type.
                Assert.Throws<Exception>(() => new Session(main, path));
                // Created is set only by Foreign's OnDeserialized callback, so false means the
                // formatter never built a Foreign.
                Assert.False(Foreign.Created);
            }
            finally { File.Delete(path); }
        }

        [Serializable]
        public class Foreign
        {
            /// <summary>
            /// A static flag, so a Foreign deserialized anywhere else in the test process would
            /// also set it.
            /// </summary>
            public static bool Created;
            /// <summary>
            /// The formatter calls this after it has filled the object's fields during
            /// deserialization.
            /// </summary>
            [OnDeserialized] void Read(StreamingContext context) { Created = true; }
        }

        [Fact]
        public void PanelsTrackChangesAndSaveThem()
        {
            OutputSettings os = new OutputSettings();
            OutputPanel panel = new OutputPanel();
            panel.SetInitialState(os);
            Assert.False(panel.SettingsChanged);
            // A new OutputSettings has no output path, so the panel starts out reporting a
            // message.
            Assert.True(panel.Messages.HasMessages);   // no output path yet

            Find<TextBox>(panel, "ux_outputPath").Text = "/tmp/reports";
            Assert.False(panel.Messages.HasMessages);
            ((CheckBox)panel.Controls[0].Controls[6]).Checked = false;
            Assert.True(panel.SettingsChanged);
            panel.SaveChanges();
            Assert.False(panel.SettingsChanged);
            Assert.Equal("/tmp/reports", os.OutputPath);
            Assert.False(os.GenerateVehicleDetailsReport);
            // A report flag that was not touched keeps its value through SaveChanges.
            Assert.True(os.GenerateIndustryEffectsDetails);
        }

        [Fact]
        public void InputPanelLoadsTheChosenWorkbooks()
        {
            Form form = new Form();
            InputPanel panel = new InputPanel();
            form.Controls.Add(panel);
            // A shown form gives the panel a window handle, and the message loop pumped below
            // serves it.
            form.Show();
            InputSettings settings = new InputSettings();
            panel.SetInitialState(settings, null);
            foreach (string name in new[] { "MarketData", "Technologies", "Parameters", "TailpipeEmissions", "Scenarios" })
                Find<TextBox>(panel, "ux_" + char.ToLower(name[0]) + name.Substring(1) + "File").Text = ParserTests.Sample(name + ".xls");
            Assert.True(panel.SettingsChanged);

            // The loading reads and colours the boxes, so it runs on the thread that owns them.
            int loader = 0;
            // 0 means ParsingChanged has not fired yet; the handler records which thread raised
            // it.
            panel.ParsingChanged += (s, e) => loader = Thread.CurrentThread.ManagedThreadId;
            panel.SaveChanges();
            DateTime end = DateTime.Now.AddSeconds(30);
            // DoEvents runs work posted to this thread; the loop ends once the event has fired and
            // Parsing is false, or after 30 seconds.
            do { Application.DoEvents(); } while ((loader == 0 || panel.Parsing) && DateTime.Now < end);
            Assert.Equal(Thread.CurrentThread.ManagedThreadId, loader);
            Assert.Equal(3, panel.MarketData.ManufacturerCount);
            // SaveChanges copies the chosen paths into the InputSettings object.
            Assert.Equal(ParserTests.Sample("Scenarios.xls"), settings.ScenariosFile);
            form.Close();
        }

        [Fact]
        public void RuntimeSettingsAreCheckedAndMatchTheirProfile()
        {
            RuntimeSettings rs = new ModelingSettings().RuntimeSettings;
            RuntimeSettingsPanel panel = new RuntimeSettingsPanel();
            panel.SetInitialState(rs);
            // RaiseIdle runs Idle handlers at once; the panel's profile radio buttons are shown
            // updated only after it.
            Application.RaiseIdle(EventArgs.Empty);
            Assert.True(Find<RadioButton>(panel, "ux_settingsProfileLightDuty").Checked);
            Assert.Equal("", panel.Messages.ToString());

            TextBox start = Find<TextBox>(panel, "ux_analysisStartYear");
            start.Text = "1990";
            // 1990 is below the 2000 minimum, so a message appears, and 2005 clears it.
            Assert.Contains("greater than or equal to 2000", panel.Messages.ToString());
            start.Text = "2005";
            Assert.Equal("", panel.Messages.ToString());
            Application.RaiseIdle(EventArgs.Empty);
            // Once the start year differs from the light-duty profile, the Custom profile is
            // selected.
            Assert.True(Find<RadioButton>(panel, "ux_settingsProfileCustom").Checked);
            panel.SaveChanges();
            Assert.Equal(2005, rs.AnalysisStartYear);

            // Price elasticity, then the light-duty profile's plain estimator and DFS model.
            rs.SalesEstimator = SalesEstimator.PriceElasticity;
            rs.DfsModel = DfsModel.PriceElasticity;
            panel = new RuntimeSettingsPanel();
            panel.SetInitialState(rs);
            Application.RaiseIdle(EventArgs.Empty);
            Find<RadioButton>(panel, "ux_settingsProfileLightDuty").Checked = true;
            panel.SaveChanges();
            // Checking the light-duty profile resets both price-elasticity choices to that
            // profile's values.
            Assert.Equal(SalesEstimator.FixedForecast, rs.SalesEstimator);
            Assert.Equal(DfsModel.FixedFleetShares, rs.DfsModel);

            // A disposed panel is no longer held by the idle check.
            WeakReference disposed = DisposedPanel();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // Collecting twice with finalizers run in between frees the panel if nothing,
            // including an Idle handler, still refers to it.
            GC.Collect();
            Assert.False(disposed.IsAlive);
        }

        /// <summary>
        /// Kept in its own method so no local variable in the test keeps the panel reachable.
        /// </summary>
        static WeakReference DisposedPanel()
        {
            RuntimeSettingsPanel panel = new RuntimeSettingsPanel();
            panel.SetInitialState(new ModelingSettings().RuntimeSettings);
            panel.Dispose();
            return new WeakReference(panel);
        }

        [Fact]
        public void CompliancePanelKeepsTheSessionsModel()
        {
            CompliancePanel panel = new CompliancePanel();
            // With no current model, the first entry is preselected as a ComplianceModel, and
            // Compliance returns a new instance, not the selected one.
            panel.SetInitialState(Cafe2d.ComplianceTypes, null);
            Assert.IsType<ComplianceModel>(panel.SelectedCompliance);
            ICompliance created = panel.Compliance;
            Assert.NotSame(panel.SelectedCompliance, created);

            panel.SetInitialState(Cafe2d.ComplianceTypes, created);
            Assert.False(panel.SettingsChanged);
            // Passing the session's model back shows no change and returns that same instance.
            Assert.Same(created, panel.Compliance);
        }
    }
}
