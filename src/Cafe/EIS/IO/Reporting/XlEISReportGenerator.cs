using System;
using System.IO;
using Garvirel.XlLib;
using Garvirel.Cafe.Data;
using Garvirel.Cafe.EIS.Model;
using Garvirel.Cafe.Model;
using Garvirel.Cafe.Settings;
using Garvirel.Cafe.Utils;
using Garvirel.Cafe.IO;
using Garvirel.Cafe.IO.Reporting;
using Garvirel.Cafe.Registry;

namespace Garvirel.Cafe.EIS.IO.Reporting
{
    /// <summary>Class for generating Excel reports of EIS</summary>
    internal class XlEISReportGenerator : XlReportGenerator
    {
        #region //////////// Constants and Statics ////////////
        /// <summary>
        /// Enum names in declaration order; index i is cast back to EmissionType, so this assumes
        /// the enum values run 0, 1, 2 and so on.
        /// </summary>
        private static readonly string[] EmTitles = Enum.GetNames(typeof(EmissionType));
        #endregion

        #region //////////// Member Fields ////////////
        /// <summary>Indicates if the a writer is active</summary>
        bool _active = false;

        /// <summary>Class for generating the cafe report for cars</summary>
        private XlEISCafe _carFE;

        /// <summary>Class for generating the cafe report for trucks</summary>
        private XlEISCafe _trkFE;

        /// <summary>Class for generating the gallons report for cars</summary>
        private XlEISGallons _carGal;

        /// <summary>Class for generating the gallons report for trucks</summary>
        private XlEISGallons _trkGal;

        /// <summary>Class for generating the vmt report for cars</summary>
        private XlEISVmt _carVmt;

        /// <summary>Class for generating the vmt report for trucks</summary>
        private XlEISVmt _trkVmt;

        /// <summary>Class for generating the fleet report for cars</summary>
        private XlEISFleet _carFleet;

        /// <summary>Class for generating the fleet report for trucks</summary>
        private XlEISFleet _trkFleet;

        /// <summary>Class for generating the emissions reports for cars</summary>
        private XlEISEmissions[] _carEm;

        /// <summary>Class for generating the emissions reports for trucks</summary>
        private XlEISEmissions[] _trkEm;
        #endregion

        #region //////////// Constructors ////////////
        /// <summary>Initializes a new instance of the <see cref="XlEISReportGenerator"/> class</summary>
        /// <param name="compliance">the compliance model</param>
        public XlEISReportGenerator(ICompliance compliance) : base(compliance) {
            compliance.ModelingChanged += new ModelingEventHandler(this.Compliance_ModelingChanged);
        }
        #endregion

        #region //////////// Event Handlers ////////////
        /// <summary>
        /// A run that stops before its last scenario is reported closes the EIS writers, which
        /// deletes their workbooks, and the shared template, as each scenario's reports are closed.
        /// The generator serves one run.
        /// </summary>
        private void Compliance_ModelingChanged(object sender, ModelingEventArgs e) {
            if (e.State != ModelingState.Stopped && e.State != ModelingState.Completed) return;
            this.Compliance.ModelingChanged -= new ModelingEventHandler(this.Compliance_ModelingChanged);
            if (_active) {
                CloseReports(this.Compliance.Settings.Scenarios.Count - 1);
                CloseTemplate();
            }
        }
        #endregion

        #region //////////// Overrides ////////////

        /// <summary>Extracts the embedded resource and opens it</summary>
        protected override void OpenTemplate() {
            // Opens the template only once, so the EIS writers opened for scenario 0 keep using
            // the same template in later scenarios.
            if (TemplateFile == null) base.OpenTemplate();
        }

        /// <summary>Closes any opened template and removes it from the temp directory</summary>
        protected override void CloseTemplate() {
            // While EIS writers are active the base per-scenario close is skipped, so the shared
            // template outlives each scenario.
            if (!_active) base.CloseTemplate();
        }

        /// <summary>Opens the excel report writers</summary>
        protected override void OpenReports(int snIndex) {
            base.OpenReports(snIndex);
            // EIS writers span all scenarios, so they are opened only with scenario 0; later
            // scenarios add rows to the same workbooks.
            if (snIndex != 0) return;

            _active = true;
            OutputSettings os = this.Compliance.Settings.OutputSettings;
            // Fixed file names with no scenario suffix, so each run overwrites the EIS workbooks
            // from the previous run.
            string eisReportPath = os.OutputPath + @"\reports\EIS";
            if (!Directory.Exists(eisReportPath)) Directory.CreateDirectory(eisReportPath);

            this.UpdateProgress("Opening EIS CAFE reports.");
            _carFE = new XlEISCafe(eisReportPath + "\\Car_CAFE.xls", os, this.TemplateFile);
            _trkFE = new XlEISCafe(eisReportPath + "\\Truck_CAFE.xls", os, this.TemplateFile);

            this.UpdateProgress("Opening EIS Gallons reports.");
            _carGal = new XlEISGallons(eisReportPath + "\\Car_Gallons.xls", os, this.TemplateFile);
            _trkGal = new XlEISGallons(eisReportPath + "\\Truck_Gallons.xls", os, this.TemplateFile);

            this.UpdateProgress("Opening EIS VMT reports.");
            _carVmt = new XlEISVmt(eisReportPath + "\\Car_VMT.xls", os, this.TemplateFile);
            _trkVmt = new XlEISVmt(eisReportPath + "\\Truck_VMT.xls", os, this.TemplateFile);

            this.UpdateProgress("Opening EIS Fleet reports.");
            _carFleet = new XlEISFleet(eisReportPath + "\\Car_Fleet.xls", os, this.TemplateFile);
            _trkFleet = new XlEISFleet(eisReportPath + "\\Truck_Fleet.xls", os, this.TemplateFile);

            this.UpdateProgress("Opening EIS Emissions reports.");
            _carEm = new XlEISEmissions[EmTitles.Length];
            _trkEm = new XlEISEmissions[EmTitles.Length];
            // One car and one truck workbook per emission type, e.g. Car_Emissions_ followed by
            // the enum name and .xls.
            for(int i=0; i<EmTitles.Length; i++) {
                _carEm[i] = new XlEISEmissions(eisReportPath + "\\Car_Emissions_" + EmTitles[i] + ".xls", os, this.TemplateFile);
                _trkEm[i] = new XlEISEmissions(eisReportPath + "\\Truck_Emissions_" + EmTitles[i] + ".xls", os, this.TemplateFile);
            }
        }

        /// <summary>Writes data to the report writer objects</summary>
        /// <param name="scen">the scenario being reported</param>
        /// <param name="year">the model year being reported</param>
        /// <param name="scenData">the scenario model data</param>
        /// <param name="baseData">the indexed compliance data</param>
        /// <param name="ppData">the pre-model analysis data set</param>
        protected override void WriteReportData(Scenario scen, ModelYear year,
            Garvirel.Cafe.Data.Industry scenData, Garvirel.Cafe.Data.Industry baseData, Garvirel.Cafe.Data.Industry ppData) {

            base.WriteReportData(scen, year, scenData, baseData, ppData);
            // EIS data is written once per scenario, at the last model year only, after the base
            // reports for that year.
            if (year.Year < this.Compliance.ModelYears[this.Compliance.ModelYears.Length - 1].Year) return;
            // The cast assumes this generator is always built around an EISModel; any other
            // compliance type throws here.
            EISModel model = (EISModel)this.Compliance;

            // The "No CAFE" case is written once, ahead of the baseline scenario's rows, with a
            // null scenario marking it.
            if (scen.IsBaseline) {
                this.UpdateProgress("Writing \"No CAFE\" data for the EIS CAFE reports.");
                _carFE.ParseData(null, model.EISData.CarsNoCAFE, true);
                _trkFE.ParseData(null, model.EISData.TrksNoCAFE, false);

                this.UpdateProgress("Writing \"No CAFE\" data for the EIS Gallons reports.");
                _carGal.ParseData(null, model.EISData.CarsNoCAFE, true);
                _trkGal.ParseData(null, model.EISData.TrksNoCAFE, false);

                this.UpdateProgress("Writing \"No CAFE\" data for the EIS VMT reports.");
                _carVmt.ParseData(null, model.EISData.CarsNoCAFE, true);
                _trkVmt.ParseData(null, model.EISData.TrksNoCAFE, false);

                this.UpdateProgress("Writing \"No CAFE\" data for the EIS Fleet reports.");
                _carFleet.ParseData(null, model.EISData.CarsNoCAFE, true);
                _trkFleet.ParseData(null, model.EISData.TrksNoCAFE, false);

                for(int i=0; i<EmTitles.Length; i++) {
                    this.UpdateProgress("Writing \"No CAFE\" data for the EIS " + EmTitles[i] + " Emissions reports.");
                    _carEm[i].ParseData(null, model.EISData.CarsNoCAFE.GetEmissions((EmissionType)i), EmTitles[i], true);
                    _trkEm[i].ParseData(null, model.EISData.TrksNoCAFE.GetEmissions((EmissionType)i), EmTitles[i], false);
                }
            }

            this.UpdateProgress("Writing scenario " + scen.Index + " data for the EIS CAFE reports.");
            // Cars and Trks are indexed by scenario index, so they need one entry for each
            // configured scenario.
            _carFE.ParseData(scen, model.EISData.Cars[scen.Index], true);
            _trkFE.ParseData(scen, model.EISData.Trks[scen.Index], false);

            this.UpdateProgress("Writing scenario " + scen.Index + " data for the EIS Gallons reports.");
            _carGal.ParseData(scen, model.EISData.Cars[scen.Index], true);
            _trkGal.ParseData(scen, model.EISData.Trks[scen.Index], false);

            this.UpdateProgress("Writing scenario " + scen.Index + " data for the EIS VMT reports.");
            _carVmt.ParseData(scen, model.EISData.Cars[scen.Index], true);
            _trkVmt.ParseData(scen, model.EISData.Trks[scen.Index], false);

            this.UpdateProgress("Writing scenario " + scen.Index + " data for the EIS Fleet reports.");
            _carFleet.ParseData(scen, model.EISData.Cars[scen.Index], true);
            _trkFleet.ParseData(scen, model.EISData.Trks[scen.Index], false);

            for(int i=0; i<EmTitles.Length; i++) {
                this.UpdateProgress("Writing scenario " + scen.Index + " data for the EIS " + EmTitles[i] + " Emissions reports.");
                _carEm[i].ParseData(scen, model.EISData.Cars[scen.Index].GetEmissions((EmissionType)i), EmTitles[i], true);
                _trkEm[i].ParseData(scen, model.EISData.Trks[scen.Index].GetEmissions((EmissionType)i), EmTitles[i], false);
            }
        }

        /// <summary>Closes the excel report writers</summary>
        protected override void CloseReports(int snIndex) {
            base.CloseReports(snIndex);
            // The EIS workbooks are saved only after the last scenario, e.g. with 3 scenarios only
            // when snIndex is 2.
            if (snIndex + 1 != this.Compliance.Settings.Scenarios.Count) return;

            //close EIS CAFE reports
            this.CloseReport(_carFE, "EIS Car CAFE"); _carFE = null;
            this.CloseReport(_trkFE, "EIS Truck CAFE"); _trkFE = null;

            //close EIS Gallons reports
            this.CloseReport(_carGal, "EIS Car Gallons"); _carGal = null;
            this.CloseReport(_trkGal, "EIS Truck Gallons"); _trkGal = null;

            //close EIS VMT reports
            this.CloseReport(_carVmt, "EIS Car VMT"); _carVmt = null;
            this.CloseReport(_trkVmt, "EIS Truck VMT"); _trkVmt = null;

            //close EIS Fleet reports
            this.CloseReport(_carFleet, "EIS Car Fleet"); _carFleet = null;
            this.CloseReport(_trkFleet, "EIS Truck Fleet"); _trkFleet = null;

            //close EIS Emissions reports
            if (_carEm != null) {
                for(int i=0; i<_carEm.Length; i++) {
                    this.CloseReport(_carEm[i], "EIS Car " + EmTitles[i] + " Emissions"); _carEm[i] = null;
                }
            }
            if (_trkEm != null) {
                for(int i=0; i<_trkEm.Length; i++) {
                    this.CloseReport(_trkEm[i], "EIS Truck " + EmTitles[i] + " Emissions"); _trkEm[i] = null;
                }
            }

            //deactivate writers
            _active = false;
        }
        #endregion
    }
}
