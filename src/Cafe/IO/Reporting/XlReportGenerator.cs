using System;
using System.IO;
using Garvirel.XlLib;
using Garvirel.Cafe.Data;
using Garvirel.Cafe.Model;
using Garvirel.Cafe.Settings;
using Garvirel.Cafe.Utils;
using Garvirel.Cafe.Registry;

namespace Garvirel.Cafe.IO.Reporting
{
    /// <summary>Class for generating Excel reports</summary>
    [Serializable]
    public class XlReportGenerator
    {
        #region //////////// Member Fields ////////////

        /// <summary>Collection of scenario results</summary>
        private ICompliance _compliance;

        /// <summary>Excel report template file</summary>
        private XlUtilities _templateFile;

        // Class to create .xls report for technology utilization summary
        private XlTechnologyUtilizationSummary _techSumReport;

        // Class to create .xls report for compliance summary
        private XlComplianceSummary _indCmpSumReport;

        // Class to create .xls report for industry effects summary
        private XlEffectsSummary _indEffSumReport;

        // Class to create .xls report for industry effects details
        private XlEffectsDetails _indEffDetReport;

        // Class to create .xls report for industry societal costs details
        private XlSocietalCostsDetails[] _indSocCostsReport;

        // Class to create .xls report for industry VMT by calendar year
        private XlEffectsByCalendarYear _indVmtReport;

        // Class to create .xls report for manufacturer compliance summary
        private XlComplianceSummary[] _mfrCmpSumReport;

        // Class to create .xls report for vehicle details
        private XlVehicleDetailsReport _vehDetailsReport;

        // Indicates if this is a blank report generator
        private bool _isEmpty;
        /// <summary>
        /// Set only while the ScenarioCompleted handler runs, so Reporting reads true between
        /// template open and the finally block; an empty generator never reports.
        /// </summary>
        private bool _reporting = false;
        /// <summary>
        /// Holds the last progress message, and after a scenario finishes it keeps the completion
        /// message until the next scenario starts.
        /// </summary>
        private string _reportingProgress = null;

        /// <summary>
        /// Year span taken once from the compliance data at construction and passed to the writers
        /// that lay out columns by year.
        /// </summary>
        private int _minYear;
        private int _maxYear;
        #endregion

        #region //////////// Constructors ////////////

        /// <summary>Internal constructor to make blank class</summary>
        private XlReportGenerator() {
            // Used only for the static Empty instance; it has no compliance model, so calling
            // members that read _compliance would throw.
            this._isEmpty = true;
        }

        /// <summary>Default constructor</summary>
        /// <param name="compliance">the compliance model</param>
        public XlReportGenerator(ICompliance compliance)
        {
            // The handler is attached here and never detached, so the compliance model keeps this
            // generator reachable for as long as the model lives.
            this._compliance = compliance;
            this._compliance.ScenarioCompleted += new ModelingProgressEventHandler(this.Compliance_ScenarioCompleted);
            this._isEmpty = false;
            // MinYear and MaxYear are read now, so data changes made after construction do not
            // widen or narrow the report years.
            this._minYear = compliance.Data.MinYear.Year;
            this._maxYear = compliance.Data.MaxYear.Year;
        }

        /// <summary>Destructor to ensure any opened template is closed</summary>
        ~XlReportGenerator() {
            // Last-chance close for a template left open when a scenario run threw; the temp file
            // is not deleted here, unlike in CloseTemplate.
            if (_templateFile != null && _templateFile.Opened) {
                _templateFile.Close();
            }
        }
        #endregion

        #region //////////// Protected Members ////////////

        /// <summary>Extracts the embedded resource and opens it</summary>
        protected virtual void OpenTemplate() {
            // The template is copied to a fresh temp file on every call, because GetTempFileName
            // creates a new empty file each time.
            byte[] data = Properties.Resources.Template_xls;
            string path = System.IO.Path.GetTempFileName();
            // FileMode.Open works because GetTempFileName has already created the empty file;
            // Close must run before XlUtilities opens the path.
            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Write, FileShare.None);
            fs.Write(data, 0, data.Length);
            fs.Close();

            _templateFile = new XlUtilities(path, true);
        }

        /// <summary>Closes any opened template and removes it from the temp directory</summary>
        protected virtual void CloseTemplate() {
            if (_templateFile != null && _templateFile.Opened) {
                // The path is read before Close and the field cleared before the delete, so a
                // failed delete still leaves no open template behind.
                string path = _templateFile.Path;
                _templateFile.Close();
                _templateFile = null;

                //attempt to to delete the temp file
                File.Delete(path);
            }
        }
        #endregion

        #region //////////// Event Handlers ////////////
        private void Compliance_ScenarioCompleted(object sender, ModelingProgressEventArgs e) {
            // Reports are skipped when there is no scenario or a stop was requested before any
            // file is touched.
            if (e.Progress == null || e.Progress.Scenario == null || IsModelStopped()) {
                return;
            }

            Scenario scen = e.Progress.Scenario;
            
            // The finally block always closes the writers and template, so a failure in one year
            // still releases Excel files and the temp template; a report that fails to save still
            // lets the template be closed and deleted.
            try {
                _reporting = true;
                _reportingProgress = "Initializing reports ...";

                OpenTemplate();
                OpenReports(scen.Index);

                if (!IsModelStopped()) {
                    // Scenario 0 is the baseline: for it the scenario data doubles as the base
                    // data, otherwise scenario 0 is fetched again as the comparison set.
                    Industry[] scenData = _compliance.GetData(scen), baseData
                        =(scen.Index==0 ? scenData : _compliance.GetData(_compliance.Settings.Scenarios[0]));

                    Industry ppData = _compliance.Data;

                    // Years are written in model-year order; a stop request ends the loop early,
                    // and CloseReport then deletes the partly written files.
                    for (int y=0; y<_compliance.ModelYears.Length; y++) {
                        if (IsModelStopped()) break;

                        ModelYear year = _compliance.ModelYears[y];
                        // scenData and baseData are indexed by year.Index, not the loop counter,
                        // so they must be sized to cover every model-year index.
                        WriteReportData(scen, year, scenData[year.Index], baseData[year.Index], ppData);
                    }
                }
            } finally {
                try {
                    CloseReports(scen.Index);
                } finally {
                    CloseTemplate();

                    _reportingProgress = "Reporting for scenario " + scen.Index + " completed.";
                    _reporting = false;
                }
            }
        }

        /// <summary>Opens the excel report writers by creating a new workbook and defining the data queries</summary>
        protected virtual void OpenReports(int snIndex) {
            OutputSettings os = _compliance.Settings.OutputSettings;
            string root = os.OutputPath + "\\reports";
            // All per-scenario reports go under OutputPath\reports; the folder is created on
            // demand and existing files of the same name are replaced by the writers.
            if (!Directory.Exists(root)) Directory.CreateDirectory(root);            

            //open technology utilization writer
            if (os.GenerateTechnologyUtilizationSummary) {
                this.UpdateProgress("Opening Technology Utilization Summary report.");
                // File names carry the scenario index, e.g. scenario 2 gives
                // Technology_Utilization_Summary_Sn2.xls, so each scenario keeps its own workbook.
                _techSumReport = new XlTechnologyUtilizationSummary(
                    root + @"\Technology_Utilization_Summary_Sn" + snIndex + ".xls",
                    os, _templateFile, _minYear, _maxYear, false, null);
            }

            //open compliance summary writer
            if (os.GenerateIndustryComplianceSummary) {
                this.UpdateProgress("Opening Industry Compliance Summary report.");
                _indCmpSumReport = new XlComplianceSummary(
                    root + @"\Industry_Compliance_Summary_Sn" + snIndex + ".xls",
                    os, _templateFile, false, null);
            }

            //open industry effects summary writer
            if (os.GenerateIndustryEffectsSummary) {
                this.UpdateProgress("Opening Industry Effects Summary report.");
                _indEffSumReport = new XlEffectsSummary(
                    root + @"\Industry_Effects_Summary_Sn" + snIndex + ".xls",
                    os, _templateFile);
            }

            //open industry effects details writer
            if (os.GenerateIndustryEffectsDetails) {
                this.UpdateProgress("Opening Industry Effects Details report.");
                _indEffDetReport = new XlEffectsDetails(
                    root + @"\Industry_Effects_Details_Sn" + snIndex + ".xls",
                    os, _templateFile);
            }

            //open industry societal costs details writers
            if (os.GenerateIndustrySocietalCostsDetails) {
                this.UpdateProgress("Opening Industry Societal Costs Details reports.");
                // One workbook per OSCParameter value; the array order follows Enum.GetValues, and
                // WriteReportData and CloseReports rely on that same order.
                OSCParameter[] oscs = (OSCParameter[])Enum.GetValues(typeof(OSCParameter));
                _indSocCostsReport = new XlSocietalCostsDetails[oscs.Length];
                for (int i=0; i<oscs.Length; i++) {
                    // Spaces in the title become underscores so the title can sit inside the file
                    // name.
                    string fileTitle = XlSocietalCostsDetails.GetPreferredReportTitle(oscs[i]).Replace(' ', '_');
                    _indSocCostsReport[i] = new XlSocietalCostsDetails(
                        root + @"\Industry_" + fileTitle + @"_Details_Sn" + snIndex + ".xls",
                        os, _templateFile, oscs[i], _minYear, _maxYear, false, null);
               }
            }

            //open manufacturer compliance summary writers
            if (os.GenerateManufacturerComplianceSummary) {
                this.UpdateProgress("Opening Manufacturer Compliance Summary reports.");
                // One workbook per manufacturer, indexed like Data.Manufacturers; the write and
                // close loops reuse ManufacturerCount, so the count must not change between open
                // and close.
                int count = _compliance.Data.ManufacturerCount;
                _mfrCmpSumReport = new XlComplianceSummary[count];
                for (int i=0; i<count; i++) {
                    string mfrName = _compliance.Data.Manufacturers[i].Description.Name;
                    _mfrCmpSumReport[i] = new XlComplianceSummary(
                        root + @"\Mfr_" + Interaction.GetTitleCase(mfrName, 4) + "_Compliance_Summary_Sn" + snIndex + ".xls",
                        os, _templateFile, true, mfrName);
                }
            }

            //open vehicle definition writer
            if (os.GenerateVehicleDetailsReport) {
                this.UpdateProgress("Opening Vehicle Details report.");
                _vehDetailsReport = new XlVehicleDetailsReport(
                    root + @"\Vehicle_Details_Report_Sn" + snIndex + ".xls",
                    os, _templateFile, _compliance.Settings.Parameters);
            }
        }

        /// <summary>Writes data to the report writer objects</summary>
        /// <param name="scen">the scenario being reported</param>
        /// <param name="year">the model year being reported</param>
        /// <param name="scenData">the scenario model data</param>
        /// <param name="baseData">the indexed compliance data</param>
        /// <param name="ppData">the pre-model analysis data set</param>
        protected virtual void WriteReportData(Scenario scen, ModelYear year,
            Industry scenData, Industry baseData, Industry ppData) {
            
            OutputSettings os = _compliance.Settings.OutputSettings;

            //send technology utilization data to writer
            if (os.GenerateTechnologyUtilizationSummary && _techSumReport != null) {
                this.UpdateProgress("Writing model year " + year.Year + " data for the Technology Utilization Summary report.");
                _techSumReport.ParseData(scen, year, scenData, baseData, ppData);
            }

            //send compliance data to writer
            if (os.GenerateIndustryComplianceSummary && _indCmpSumReport != null) {
                this.UpdateProgress("Writing model year " + year.Year + " data for the Industry Compliance Summary report.");
                _indCmpSumReport.ParseData(scen, year, scenData, baseData, ppData);
            }

            //send industry effects data to writer
            if (os.GenerateIndustryEffectsSummary && _indEffSumReport != null) {
                this.UpdateProgress("Writing model year " + year.Year + " data for the Industry Effects Summary report.");
                _indEffSumReport.ParseData(scen, year, scenData, baseData, ppData);
            }

            //send industry effect details data to writer
            if (os.GenerateIndustryEffectsDetails && _indEffDetReport != null) {
                this.UpdateProgress("Writing model year " + year.Year + " data for the Industry Effects Details report.");
                _indEffDetReport.ParseData(scen, year, scenData, baseData, ppData);
            }

            //send societal costs data to writers
            if (os.GenerateIndustrySocietalCostsDetails && _indSocCostsReport != null) {
                OSCParameter[] oscs = (OSCParameter[])Enum.GetValues(typeof(OSCParameter));
                for (int i=0; i<oscs.Length; i++) {
                    // Entries are skipped when a writer was never created or was already closed.
                    if (_indSocCostsReport[i] == null) continue;
                    string oscReportTitle = XlSocietalCostsDetails.GetPreferredReportTitle(oscs[i]);
                    this.UpdateProgress("Writing model year " + year.Year + " data for the Industry " + oscReportTitle + " Details report.");
                    _indSocCostsReport[i].ParseData(scen, year, scenData, baseData, ppData);
                }
            }

            //send vmt by calendar year data to writer
            if (_indVmtReport != null) {
                this.UpdateProgress("Writing model year " + year.Year + " data for the Industry VMT Details report.");
                _indVmtReport.ParseData(scen, year, scenData, baseData, ppData);
            }

            //send manufacturer compliance data to writers
            if (os.GenerateManufacturerComplianceSummary && _mfrCmpSumReport != null) {
                int count = _compliance.Data.ManufacturerCount;
                for (int i=0; i<count; i++) {
                    if (_mfrCmpSumReport[i] == null) continue;
                    string mfrName = Interaction.GetTitleCase(_compliance.Data.Manufacturers[i].Description.Name, 4);
                    this.UpdateProgress("Writing model year " + year.Year + " data for the " + mfrName + " Compliance Summary report.");
                    _mfrCmpSumReport[i].ParseData(scen, year, scenData, baseData, ppData);
                }
            }

            //send vehicle definition data to writer
            if (os.GenerateVehicleDetailsReport && _vehDetailsReport != null) {
                this.UpdateProgress("Writing model year " + year.Year + " data for the Vehicle Details report.");
                _vehDetailsReport.ParseData(scen, year, scenData, baseData, ppData);
            }
        }

        /// <summary>Closes the excel report writers</summary>
        protected virtual void CloseReports(int snIndex) {
            OutputSettings os = _compliance.Settings.OutputSettings;

            // Close .xls report for technology utilization summary
            if (os.GenerateTechnologyUtilizationSummary) {
                this.CloseReport(_techSumReport, "Technology Utilization Summary");
                _techSumReport=null;
            }

            // Close .xls report for industry compliance summary
            if (os.GenerateIndustryComplianceSummary) {
                this.CloseReport(_indCmpSumReport, "Industry Compliance Summary");
                _indCmpSumReport=null;
            }

            // Close .xls report for industry effects summary
            if (os.GenerateIndustryEffectsSummary) {
                this.CloseReport(_indEffSumReport, "Industry Effects Summary");
                _indEffSumReport=null;
            }

            // Close .xls report for industry effects details
            if (os.GenerateIndustryEffectsDetails) {
                this.CloseReport(_indEffDetReport, "Industry Effects Details");
                _indEffDetReport=null;
            }

            // Close .xls reports for industry societal costs details
            if (os.GenerateIndustrySocietalCostsDetails && _indSocCostsReport!=null) {
                OSCParameter[] oscs = (OSCParameter[])Enum.GetValues(typeof(OSCParameter));
                for(int i=0; i<oscs.Length; i++) {
                    // Disposed writers are skipped so a report closed earlier is not closed twice.
                    if (_indSocCostsReport[i]!=null && !_indSocCostsReport[i].Disposed) {
                        string oscReportTitle = XlSocietalCostsDetails.GetPreferredReportTitle(oscs[i]);
                        this.CloseReport(_indSocCostsReport[i], "Industry " + oscReportTitle + " Details");
                        _indSocCostsReport[i]=null;
                    }
                }
            }

            // Close .xls report for industry vmt details
            this.CloseReport(_indVmtReport, "Industry VMT Details");
            _indVmtReport=null;

            // Close .xls reports for manufacturer compliance summary
            if (os.GenerateManufacturerComplianceSummary && _mfrCmpSumReport!=null) {
                int mfrCount = _compliance.Data.ManufacturerCount;
                for(int i=0; i<mfrCount; i++) {
                    if (_mfrCmpSumReport[i]!=null && !_mfrCmpSumReport[i].Disposed) {
                        string mfrName = _compliance.Data.Manufacturers[i].Description.Name;
                        mfrName = Interaction.GetTitleCase(mfrName, 4);
                        this.CloseReport(_mfrCmpSumReport[i], mfrName + " Compliance Summary");
                        _mfrCmpSumReport[i]=null;
                    }
                }
            }

            // Close .xls report for vehicle details
            if (os.GenerateVehicleDetailsReport) {
                this.CloseReport(_vehDetailsReport, "Vehicle Details");
                _vehDetailsReport=null;
            }
        }

        /// <summary>Attempts to close the specified report. If it fails, it attempts to delete it</summary>
        /// <param name="report">the report to close</param>
        /// <param name="reportTitle">the title of the report being closed (for logging purposes only)</param>
        protected void CloseReport(XlReportingBase report, string reportTitle) {
            // A null or already disposed report is ignored, so repeated close calls are harmless.
            if (report!=null && !report.Disposed) {
                this.UpdateProgress("Saving " + reportTitle + " report.");
                // When a stop was requested the workbook is closed unsaved and its file deleted,
                // so no partial report is left on disk.
                bool saveFile = !this.IsModelStopped();
                report.Close(saveFile);
                if (!saveFile) File.Delete(report.Path);
            }
        }

        protected void UpdateProgress(string progress) {
            _reportingProgress = progress;
        }

        protected bool IsModelStopped() {
            // Treats both a finished stop and a pending stop request as stopped, so reporting
            // halts as soon as a stop is asked for.
            return (_compliance.Stopped || _compliance.State == ModelingState.StopRequested);
        }
        #endregion

        #region //////////// Shared Members ////////////
        /// <summary>Gets a blank report generator</summary>
        public static readonly XlReportGenerator Empty = new XlReportGenerator();

        /// <summary>Gets true if the report generator is reporting, otherwise false</summary>
        public bool Reporting {
            get { return !_isEmpty && _reporting; }
        }

        public string ReportingProgress {
            get { return _reportingProgress; }
        }
        #endregion

        #region //////////// Protected Properties ////////////

        /// <summary>Gets the Compliance instance that was passed to the constructor</summary>
        protected ICompliance Compliance {
            get { return _compliance; }
        }

        /// <summary>Gets the template file object</summary>
        protected XlUtilities TemplateFile {
            get { return _templateFile; }
        }
        #endregion
    }
}
