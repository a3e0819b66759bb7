/*
 * Edits an OutputSettings object in place. SetInitialState copies its path and seven report flags
 * into a text box and a column of check boxes. SaveChanges copies them back only when the base
 * change tracking reports an edit. The path is checked on every edit, and the Browse button fills
 * it from a folder dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Garvirel.Cafe.Settings;

namespace Garvirel.Cafe.UI.Panels
{
    /// <summary>
    /// Settings panel for where the reports are written and which are written; SetInitialState must
    /// be called before SaveChanges, since saving writes into the object it was given.
    /// </summary>
    public class OutputPanel : CafeUserControl
    {
        #region WindowsFormsDesigner
        private Label ux_outputPathLabel;
        private TextBox ux_outputPath;
        private Button ux_browse;
        private GroupBox ux_reports;
        /// <summary>
        /// The order must match GetGenerate and the indexes used in SaveChanges.
        /// </summary>
        private CheckBox[] ux_generate;

        private void InitializeComponent()
        {
            this.ux_outputPathLabel = new Label();
            this.ux_outputPath = new TextBox();
            this.ux_browse = new Button();
            this.ux_reports = new GroupBox();
            this.SuspendLayout();
            // 
            // ux_outputPathLabel
            // 
            this.ux_outputPathLabel.AutoSize = true;
            this.ux_outputPathLabel.Location = new Point(8, 8);
            this.ux_outputPathLabel.Text = "Output path:";
            // 
            // ux_outputPath
            // 
            this.ux_outputPath.Location = new Point(8, 28);
            this.ux_outputPath.Name = "ux_outputPath";
            this.ux_outputPath.Size = new Size(320, 20);
            this.ux_outputPath.TextChanged += new EventHandler(this.OutputPath_TextChanged);
            // 
            // ux_browse
            // 
            this.ux_browse.Location = new Point(336, 26);
            this.ux_browse.Name = "ux_browse";
            this.ux_browse.Size = new Size(75, 23);
            this.ux_browse.Text = "Browse...";
            this.ux_browse.Click += new EventHandler(this.Browse_Click);
            // 
            // ux_reports
            // 
            string[] titles = { "Technology Utilization Summary", "Industry Compliance Summary", "Industry Effects Summary",
                "Industry Effects Details", "Industry Societal Costs Details", "Manufacturer Compliance Summary", "Vehicle Details Report" };
            this.ux_generate = new CheckBox[titles.Length];
            for (int i = 0; i < titles.Length; i++)
            {
                this.ux_generate[i] = new CheckBox { AutoSize = true, Location = new Point(12, 20 + 22 * i), Text = titles[i] };
                this.ux_reports.Controls.Add(this.ux_generate[i]);
            }
            this.ux_reports.Location = new Point(8, 60);
            this.ux_reports.Size = new Size(403, 185);
            this.ux_reports.Text = "Reports to generate";
            // 
            // OutputPanel
            // 
            this.Controls.Add(this.ux_reports);
            this.Controls.Add(this.ux_browse);
            this.Controls.Add(this.ux_outputPath);
            this.Controls.Add(this.ux_outputPathLabel);
            this.Name = "OutputPanel";
            this.Size = new Size(426, 263);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private OutputSettings _outputSettings;

        public OutputPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loads the output settings into the controls and starts tracking changes from them.
        /// </summary>
        public void SetInitialState(OutputSettings outputSettings)
        {
            _outputSettings = outputSettings;
            ux_outputPath.Text = outputSettings.OutputPath;
            bool[] generate = GetGenerate(outputSettings);
            for (int i = 0; i < generate.Length; i++) { ux_generate[i].Checked = generate[i]; }
            // Runs the check explicitly, because assigning Text raises TextChanged only when the
            // text actually differs. Without this, an unchanged empty path would go unflagged.
            OutputPath_TextChanged(ux_outputPath, EventArgs.Empty);
            AutoInitializeCheckChangesDetector(Controls);
            // Calls the base SaveChanges rather than this override, so nothing is written back
            // into the settings just loaded.
            base.SaveChanges();
        }

        /// <summary>
        /// The order follows the check box titles. A new report needs a title, an entry here and a
        /// line in SaveChanges, all at the same index.
        /// </summary>
        private static bool[] GetGenerate(OutputSettings os)
        {
            return new bool[] { os.GenerateTechnologyUtilizationSummary, os.GenerateIndustryComplianceSummary, os.GenerateIndustryEffectsSummary,
                os.GenerateIndustryEffectsDetails, os.GenerateIndustrySocietalCostsDetails, os.GenerateManufacturerComplianceSummary,
                os.GenerateVehicleDetailsReport };
        }

        public override void SaveChanges()
        {
            // Leaves the settings untouched when nothing was edited.
            if (!SettingsChanged)
                return;
            OutputSettings os = _outputSettings;
            // Stores the trimmed path, so leading and trailing spaces never reach the settings.
            os.OutputPath = ux_outputPath.Text.Trim();
            os.GenerateTechnologyUtilizationSummary = ux_generate[0].Checked;
            os.GenerateIndustryComplianceSummary = ux_generate[1].Checked;
            os.GenerateIndustryEffectsSummary = ux_generate[2].Checked;
            os.GenerateIndustryEffectsDetails = ux_generate[3].Checked;
            os.GenerateIndustrySocietalCostsDetails = ux_generate[4].Checked;
            os.GenerateManufacturerComplianceSummary = ux_generate[5].Checked;
            os.GenerateVehicleDetailsReport = ux_generate[6].Checked;
            base.SaveChanges();
        }

        /// <summary>
        /// A missing output path is an error: the reports would have nowhere to go.
        /// </summary>
        private void OutputPath_TextChanged(object sender, EventArgs e)
        {
            if (ux_outputPath.Text.Trim() == string.Empty)
                _messages.AddMessage("Please select the folder the reports are written to.", null, Color.Red, ux_outputPath);
            else
                _messages.RemoveMessage(ux_outputPath);
        }

        private void Browse_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                dlg.SelectedPath = ux_outputPath.Text;
                // Only OK changes the path. Assigning it raises TextChanged, which runs the
                // empty-path check again.
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    ux_outputPath.Text = dlg.SelectedPath;
            }
        }
    }
}
