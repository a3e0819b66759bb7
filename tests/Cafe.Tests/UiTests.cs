using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Garvirel.Cafe.Data;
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
        static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        [Fact]
        public void SessionSavesAndOpens()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".cmsd");
            File.WriteAllText(path, "");
            try
            {
                Cafe2d main = new Cafe2d();
                Session session = main.NewSession();
                Industry data;
                session.Settings = ModelTests.LoadSamples(out data);
                session.Settings.OutputSettings.OutputPath = "/tmp/out";
                session.Data = data;
                session.Compliance = new ComplianceModel();
                // The session was never saved, so it is pointed at a file as Save As would.
                typeof(Session).GetField("_path", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(session, path);
                Assert.True(session.SaveSession());
                Assert.False(session.SaveRequired);

                Session opened = new Session(main, path);
                Assert.IsType<ComplianceModel>(opened.Compliance);
                Assert.False(opened.Compliance.Running);
                Assert.Equal(3, opened.Data.ManufacturerCount);
                Assert.Equal("/tmp/out", opened.Settings.OutputSettings.OutputPath);
                Assert.Equal("Higher standards", opened.Settings.Scenarios[1].Description);
                Assert.Equal(1000, opened.RefreshInterval);
                Assert.Throws<IOException>(() => new Session(main, path + ".missing"));
            }
            finally { File.Delete(path); }
        }

        [Fact]
        public void PanelsTrackChangesAndSaveThem()
        {
            OutputSettings os = new OutputSettings();
            OutputPanel panel = new OutputPanel();
            panel.SetInitialState(os);
            Assert.False(panel.SettingsChanged);
            Assert.True(panel.Messages.HasMessages);   // no output path yet

            Find<TextBox>(panel, "ux_outputPath").Text = "/tmp/reports";
            Assert.False(panel.Messages.HasMessages);
            ((CheckBox)panel.Controls[0].Controls[6]).Checked = false;
            Assert.True(panel.SettingsChanged);
            panel.SaveChanges();
            Assert.False(panel.SettingsChanged);
            Assert.Equal("/tmp/reports", os.OutputPath);
            Assert.False(os.GenerateVehicleDetailsReport);
            Assert.True(os.GenerateIndustryEffectsDetails);
        }

        [Fact]
        public void RuntimeSettingsAreCheckedAndMatchTheirProfile()
        {
            RuntimeSettings rs = new ModelingSettings().RuntimeSettings;
            RuntimeSettingsPanel panel = new RuntimeSettingsPanel();
            panel.SetInitialState(rs);
            Application.RaiseIdle(EventArgs.Empty);
            Assert.True(Find<RadioButton>(panel, "ux_settingsProfileLightDuty").Checked);
            Assert.Equal("", panel.Messages.ToString());

            TextBox start = Find<TextBox>(panel, "ux_analysisStartYear");
            start.Text = "1990";
            Assert.Contains("greater than or equal to 2000", panel.Messages.ToString());
            start.Text = "2005";
            Assert.Equal("", panel.Messages.ToString());
            Application.RaiseIdle(EventArgs.Empty);
            Assert.True(Find<RadioButton>(panel, "ux_settingsProfileCustom").Checked);
            panel.SaveChanges();
            Assert.Equal(2005, rs.AnalysisStartYear);
        }

        [Fact]
        public void CompliancePanelKeepsTheSessionsModel()
        {
            CompliancePanel panel = new CompliancePanel();
            panel.SetInitialState(Cafe2d.ComplianceTypes, null);
            Assert.IsType<ComplianceModel>(panel.SelectedCompliance);
            ICompliance created = panel.Compliance;
            Assert.NotSame(panel.SelectedCompliance, created);

            panel.SetInitialState(Cafe2d.ComplianceTypes, created);
            Assert.False(panel.SettingsChanged);
            Assert.Same(created, panel.Compliance);
        }
    }
}
