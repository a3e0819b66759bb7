/*
 * Edits an OperatingModes settings object through a WinForms panel of radio groups, checkboxes and
 * numeric text boxes. SetInitialState must run first: it stores the object, loads the controls
 * from it, registers numeric ranges and calls the base save to set a baseline. The SaveChanges
 * override later writes the controls back into the same object, but only when SettingsChanged is
 * true. Two checkbox handlers keep dependent text inputs enabled only while their checkbox is
 * checked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Garvirel.Cafe.Settings;
using Garvirel.Cafe.UI;
using Garvirel.Cafe.Utils;

namespace Garvirel.Cafe.EspressoUI.LegacyControls.Panels
{
	public class OpModesPanel : CafeUserControl
	{
	protected override void Dispose(bool disposing)
	{
		base.Dispose(disposing);
	}

	private System.Windows.Forms.Label ux_startYearLabel;
	private System.Windows.Forms.TextBox ux_startYear;
	/// <summary>
	/// The designer creates this Both button disabled, so the user cannot pick it, though
	/// SetInitialState can still check it.
	/// </summary>
	private System.Windows.Forms.RadioButton ux_complianceProgramBoth;
	private System.Windows.Forms.RadioButton ux_complianceProgramCO2;
	private System.Windows.Forms.RadioButton ux_complianceProgramCAFE;
	private System.Windows.Forms.CheckBox ux_allowCreditTrading;
	/// <summary>
	/// Starts disabled and is enabled only through AllowCreditTrading_CheckedChanged.
	/// </summary>
	private System.Windows.Forms.TextBox ux_lastCreditTradingYear;
	private System.Windows.Forms.Label ux_lastCreditTradingYearLabel;
	private System.Windows.Forms.CheckBox ux_fleetAnalysis;
	private System.Windows.Forms.CheckBox ux_dynamicFleetShare;
	private System.Windows.Forms.CheckBox ux_dynamicScrappage;
	private System.Windows.Forms.CheckBox ux_scaleConsumerBenefits;
	/// <summary>
	/// Holds a percentage; SaveChanges divides it by 100.
	/// </summary>
	private System.Windows.Forms.TextBox ux_consumerBenefitsScale;
	private System.Windows.Forms.GroupBox ux_complianceProgramGroupBox;
	private System.Windows.Forms.GroupBox ux_fuelPriceEstimatesGroupBox;
	private System.Windows.Forms.RadioButton ux_fuelPriceLow;
	private System.Windows.Forms.RadioButton ux_fuelPriceAverage;
	private System.Windows.Forms.RadioButton ux_fuelPriceHigh;
	private System.Windows.Forms.GroupBox ux_co2PriceEstimatesGroupBox;
	private System.Windows.Forms.RadioButton ux_co2PriceLow;
	private System.Windows.Forms.RadioButton ux_co2PriceAverage;
	private System.Windows.Forms.RadioButton ux_co2PriceHigh;
	private System.Windows.Forms.RadioButton ux_co2PriceVeryHigh;
	//Note: The following procedure is required by the Windows Form Designer
	//It can be modified using the Windows Form Designer.  
	//Do not modify it using the code editor.
	private void InitializeComponent()
	{
		this.ux_complianceProgramBoth = new System.Windows.Forms.RadioButton();
		this.ux_complianceProgramCO2 = new System.Windows.Forms.RadioButton();
		this.ux_complianceProgramCAFE = new System.Windows.Forms.RadioButton();
		this.ux_dynamicScrappage = new System.Windows.Forms.CheckBox();
		this.ux_lastCreditTradingYear = new System.Windows.Forms.TextBox();
		this.ux_lastCreditTradingYearLabel = new System.Windows.Forms.Label();
		this.ux_startYearLabel = new System.Windows.Forms.Label();
		this.ux_fleetAnalysis = new System.Windows.Forms.CheckBox();
		this.ux_consumerBenefitsScale = new System.Windows.Forms.TextBox();
		this.ux_scaleConsumerBenefits = new System.Windows.Forms.CheckBox();
		this.ux_co2PriceEstimatesGroupBox = new System.Windows.Forms.GroupBox();
		this.ux_co2PriceVeryHigh = new System.Windows.Forms.RadioButton();
		this.ux_co2PriceHigh = new System.Windows.Forms.RadioButton();
		this.ux_co2PriceAverage = new System.Windows.Forms.RadioButton();
		this.ux_co2PriceLow = new System.Windows.Forms.RadioButton();
		this.ux_fuelPriceEstimatesGroupBox = new System.Windows.Forms.GroupBox();
		this.ux_fuelPriceHigh = new System.Windows.Forms.RadioButton();
		this.ux_fuelPriceAverage = new System.Windows.Forms.RadioButton();
		this.ux_fuelPriceLow = new System.Windows.Forms.RadioButton();
		this.ux_allowCreditTrading = new System.Windows.Forms.CheckBox();
		this.ux_dynamicFleetShare = new System.Windows.Forms.CheckBox();
		this.ux_startYear = new System.Windows.Forms.TextBox();
		this.ux_complianceProgramGroupBox = new System.Windows.Forms.GroupBox();
		this.ux_co2PriceEstimatesGroupBox.SuspendLayout();
		this.ux_fuelPriceEstimatesGroupBox.SuspendLayout();
		this.ux_complianceProgramGroupBox.SuspendLayout();
		this.SuspendLayout();
		//
		//ux_complianceProgramBoth
		//
		this.ux_complianceProgramBoth.AutoSize = true;
		this.ux_complianceProgramBoth.Enabled = false;
		this.ux_complianceProgramBoth.FlatStyle = FlatStyle.Popup;
		this.ux_complianceProgramBoth.Location = new System.Drawing.Point(144, 16);
		this.ux_complianceProgramBoth.Name = "ux_complianceProgramBoth";
		this.ux_complianceProgramBoth.Size = new System.Drawing.Size(46, 17);
		this.ux_complianceProgramBoth.TabIndex = 2;
		this.ux_complianceProgramBoth.Text = "Both";
		this.ux_complianceProgramBoth.UseVisualStyleBackColor = true;
		//
		//ux_complianceProgramCO2
		//
		this.ux_complianceProgramCO2.AutoSize = true;
		this.ux_complianceProgramCO2.FlatStyle = FlatStyle.Popup;
		this.ux_complianceProgramCO2.Location = new System.Drawing.Point(72, 16);
		this.ux_complianceProgramCO2.Name = "ux_complianceProgramCO2";
		this.ux_complianceProgramCO2.Size = new System.Drawing.Size(48, 17);
		this.ux_complianceProgramCO2.TabIndex = 1;
		this.ux_complianceProgramCO2.Text = "CO-2";
		this.ux_complianceProgramCO2.UseVisualStyleBackColor = true;
		//
		//ux_complianceProgramCAFE
		//
		this.ux_complianceProgramCAFE.AutoSize = true;
		this.ux_complianceProgramCAFE.Checked = true;
		this.ux_complianceProgramCAFE.FlatStyle = FlatStyle.Popup;
		this.ux_complianceProgramCAFE.Location = new System.Drawing.Point(8, 16);
		this.ux_complianceProgramCAFE.Name = "ux_complianceProgramCAFE";
		this.ux_complianceProgramCAFE.Size = new System.Drawing.Size(51, 17);
		this.ux_complianceProgramCAFE.TabIndex = 0;
		this.ux_complianceProgramCAFE.TabStop = true;
		this.ux_complianceProgramCAFE.Text = "CAFE";
		this.ux_complianceProgramCAFE.UseVisualStyleBackColor = true;
		//
		//ux_dynamicScrappage
		//
		this.ux_dynamicScrappage.AutoSize = true;
		this.ux_dynamicScrappage.FlatStyle = FlatStyle.Popup;
		this.ux_dynamicScrappage.Location = new System.Drawing.Point(8, 248);
		this.ux_dynamicScrappage.Name = "ux_dynamicScrappage";
		this.ux_dynamicScrappage.Size = new System.Drawing.Size(156, 17);
		this.ux_dynamicScrappage.TabIndex = 13;
		this.ux_dynamicScrappage.Text = "Enable Dynamic Scrappage";
		//
		//ux_lastCreditTradingYear
		//
		this.ux_lastCreditTradingYear.BorderStyle = BorderStyle.FixedSingle;
		this.ux_lastCreditTradingYear.Enabled = false;
		this.ux_lastCreditTradingYear.Location = new System.Drawing.Point(142, 188);
		this.ux_lastCreditTradingYear.MaxLength = 4;
		this.ux_lastCreditTradingYear.Multiline = true;
		this.ux_lastCreditTradingYear.Name = "ux_lastCreditTradingYear";
		this.ux_lastCreditTradingYear.Size = new System.Drawing.Size(86, 18);
		this.ux_lastCreditTradingYear.TabIndex = 8;
		this.ux_lastCreditTradingYear.TextAlign = HorizontalAlignment.Right;
		//
		//ux_lastCreditTradingYearLabel
		//
		this.ux_lastCreditTradingYearLabel.AutoSize = true;
		this.ux_lastCreditTradingYearLabel.Enabled = false;
		this.ux_lastCreditTradingYearLabel.Location = new System.Drawing.Point(24, 190);
		this.ux_lastCreditTradingYearLabel.Name = "ux_lastCreditTradingYearLabel";
		this.ux_lastCreditTradingYearLabel.Size = new System.Drawing.Size(117, 13);
		this.ux_lastCreditTradingYearLabel.TabIndex = 8;
		this.ux_lastCreditTradingYearLabel.Text = "Last credit trading year:";
		//
		//ux_startYearLabel
		//
		this.ux_startYearLabel.AutoSize = true;
		this.ux_startYearLabel.Location = new System.Drawing.Point(8, 152);
		this.ux_startYearLabel.Name = "ux_startYearLabel";
		this.ux_startYearLabel.Size = new System.Drawing.Size(194, 13);
		this.ux_startYearLabel.TabIndex = 0;
		this.ux_startYearLabel.Text = "Begin technology application starting in:";
		//
		//ux_fleetAnalysis
		//
		this.ux_fleetAnalysis.AutoSize = true;
		this.ux_fleetAnalysis.FlatStyle = FlatStyle.Popup;
		this.ux_fleetAnalysis.Location = new System.Drawing.Point(8, 208);
		this.ux_fleetAnalysis.Name = "ux_fleetAnalysis";
		this.ux_fleetAnalysis.Size = new System.Drawing.Size(187, 17);
		this.ux_fleetAnalysis.TabIndex = 11;
		this.ux_fleetAnalysis.Text = "Perform Fleet Analysis Calculations";
		//
		//ux_consumerBenefitsScale
		//
		this.ux_consumerBenefitsScale.BorderStyle = BorderStyle.FixedSingle;
		this.ux_consumerBenefitsScale.Enabled = false;
		this.ux_consumerBenefitsScale.Location = new System.Drawing.Point(232, 268);
		this.ux_consumerBenefitsScale.MaxLength = 3;
		this.ux_consumerBenefitsScale.Multiline = true;
		this.ux_consumerBenefitsScale.Name = "ux_consumerBenefitsScale";
		this.ux_consumerBenefitsScale.Size = new System.Drawing.Size(56, 18);
		this.ux_consumerBenefitsScale.TabIndex = 15;
		this.ux_consumerBenefitsScale.TextAlign = HorizontalAlignment.Right;
		//
		//ux_scaleConsumerBenefits
		//
		this.ux_scaleConsumerBenefits.AutoSize = true;
		this.ux_scaleConsumerBenefits.FlatStyle = FlatStyle.Popup;
		this.ux_scaleConsumerBenefits.Location = new System.Drawing.Point(8, 268);
		this.ux_scaleConsumerBenefits.Name = "ux_scaleConsumerBenefits";
		this.ux_scaleConsumerBenefits.Size = new System.Drawing.Size(225, 17);
		this.ux_scaleConsumerBenefits.TabIndex = 14;
		this.ux_scaleConsumerBenefits.Text = "Scale Consumer Benefits (default is 100%):";
		//
		//ux_co2PriceEstimatesGroupBox
		//
		this.ux_co2PriceEstimatesGroupBox.Controls.Add(this.ux_co2PriceVeryHigh);
		this.ux_co2PriceEstimatesGroupBox.Controls.Add(this.ux_co2PriceHigh);
		this.ux_co2PriceEstimatesGroupBox.Controls.Add(this.ux_co2PriceAverage);
		this.ux_co2PriceEstimatesGroupBox.Controls.Add(this.ux_co2PriceLow);
		this.ux_co2PriceEstimatesGroupBox.Location = new System.Drawing.Point(8, 104);
		this.ux_co2PriceEstimatesGroupBox.Name = "ux_co2PriceEstimatesGroupBox";
		this.ux_co2PriceEstimatesGroupBox.Size = new System.Drawing.Size(280, 40);
		this.ux_co2PriceEstimatesGroupBox.TabIndex = 17;
		this.ux_co2PriceEstimatesGroupBox.TabStop = false;
		this.ux_co2PriceEstimatesGroupBox.Text = "CO2 Price Estimates";
		//
		//ux_co2PriceVeryHigh
		//
		this.ux_co2PriceVeryHigh.AutoSize = true;
		this.ux_co2PriceVeryHigh.FlatStyle = FlatStyle.Popup;
		this.ux_co2PriceVeryHigh.Location = new System.Drawing.Point(200, 16);
		this.ux_co2PriceVeryHigh.Name = "ux_co2PriceVeryHigh";
		this.ux_co2PriceVeryHigh.Size = new System.Drawing.Size(70, 17);
		this.ux_co2PriceVeryHigh.TabIndex = 3;
		this.ux_co2PriceVeryHigh.Text = "Very High";
		//
		//ux_co2PriceHigh
		//
		this.ux_co2PriceHigh.AutoSize = true;
		this.ux_co2PriceHigh.FlatStyle = FlatStyle.Popup;
		this.ux_co2PriceHigh.Location = new System.Drawing.Point(144, 16);
		this.ux_co2PriceHigh.Name = "ux_co2PriceHigh";
		this.ux_co2PriceHigh.Size = new System.Drawing.Size(46, 17);
		this.ux_co2PriceHigh.TabIndex = 2;
		this.ux_co2PriceHigh.Text = "High";
		//
		//ux_co2PriceAverage
		//
		this.ux_co2PriceAverage.AutoSize = true;
		this.ux_co2PriceAverage.Checked = true;
		this.ux_co2PriceAverage.FlatStyle = FlatStyle.Popup;
		this.ux_co2PriceAverage.Location = new System.Drawing.Point(72, 16);
		this.ux_co2PriceAverage.Name = "ux_co2PriceAverage";
		this.ux_co2PriceAverage.Size = new System.Drawing.Size(64, 17);
		this.ux_co2PriceAverage.TabIndex = 1;
		this.ux_co2PriceAverage.TabStop = true;
		this.ux_co2PriceAverage.Text = "Average";
		//
		//ux_co2PriceLow
		//
		this.ux_co2PriceLow.AutoSize = true;
		this.ux_co2PriceLow.FlatStyle = FlatStyle.Popup;
		this.ux_co2PriceLow.Location = new System.Drawing.Point(8, 16);
		this.ux_co2PriceLow.Name = "ux_co2PriceLow";
		this.ux_co2PriceLow.Size = new System.Drawing.Size(44, 17);
		this.ux_co2PriceLow.TabIndex = 0;
		this.ux_co2PriceLow.Text = "Low";
		//
		//ux_fuelPriceEstimatesGroupBox
		//
		this.ux_fuelPriceEstimatesGroupBox.Controls.Add(this.ux_fuelPriceHigh);
		this.ux_fuelPriceEstimatesGroupBox.Controls.Add(this.ux_fuelPriceAverage);
		this.ux_fuelPriceEstimatesGroupBox.Controls.Add(this.ux_fuelPriceLow);
		this.ux_fuelPriceEstimatesGroupBox.Location = new System.Drawing.Point(8, 56);
		this.ux_fuelPriceEstimatesGroupBox.Name = "ux_fuelPriceEstimatesGroupBox";
		this.ux_fuelPriceEstimatesGroupBox.Size = new System.Drawing.Size(280, 40);
		this.ux_fuelPriceEstimatesGroupBox.TabIndex = 16;
		this.ux_fuelPriceEstimatesGroupBox.TabStop = false;
		this.ux_fuelPriceEstimatesGroupBox.Text = "Fuel Price Estimates";
		//
		//ux_fuelPriceHigh
		//
		this.ux_fuelPriceHigh.AutoSize = true;
		this.ux_fuelPriceHigh.FlatStyle = FlatStyle.Popup;
		this.ux_fuelPriceHigh.Location = new System.Drawing.Point(144, 16);
		this.ux_fuelPriceHigh.Name = "ux_fuelPriceHigh";
		this.ux_fuelPriceHigh.Size = new System.Drawing.Size(46, 17);
		this.ux_fuelPriceHigh.TabIndex = 2;
		this.ux_fuelPriceHigh.Text = "High";
		//
		//ux_fuelPriceAverage
		//
		this.ux_fuelPriceAverage.AutoSize = true;
		this.ux_fuelPriceAverage.Checked = true;
		this.ux_fuelPriceAverage.FlatStyle = FlatStyle.Popup;
		this.ux_fuelPriceAverage.Location = new System.Drawing.Point(72, 16);
		this.ux_fuelPriceAverage.Name = "ux_fuelPriceAverage";
		this.ux_fuelPriceAverage.Size = new System.Drawing.Size(64, 17);
		this.ux_fuelPriceAverage.TabIndex = 1;
		this.ux_fuelPriceAverage.TabStop = true;
		this.ux_fuelPriceAverage.Text = "Average";
		//
		//ux_fuelPriceLow
		//
		this.ux_fuelPriceLow.AutoSize = true;
		this.ux_fuelPriceLow.FlatStyle = FlatStyle.Popup;
		this.ux_fuelPriceLow.Location = new System.Drawing.Point(8, 16);
		this.ux_fuelPriceLow.Name = "ux_fuelPriceLow";
		this.ux_fuelPriceLow.Size = new System.Drawing.Size(44, 17);
		this.ux_fuelPriceLow.TabIndex = 0;
		this.ux_fuelPriceLow.Text = "Low";
		//
		//ux_allowCreditTrading
		//
		this.ux_allowCreditTrading.AutoSize = true;
		this.ux_allowCreditTrading.FlatStyle = FlatStyle.Popup;
		this.ux_allowCreditTrading.Location = new System.Drawing.Point(8, 172);
		this.ux_allowCreditTrading.Name = "ux_allowCreditTrading";
		this.ux_allowCreditTrading.Size = new System.Drawing.Size(118, 17);
		this.ux_allowCreditTrading.TabIndex = 7;
		this.ux_allowCreditTrading.Text = "Allow Credit Trading";
		//
		//ux_dynamicFleetShare
		//
		this.ux_dynamicFleetShare.AutoSize = true;
		this.ux_dynamicFleetShare.FlatStyle = FlatStyle.Popup;
		this.ux_dynamicFleetShare.Location = new System.Drawing.Point(8, 228);
		this.ux_dynamicFleetShare.Name = "ux_dynamicFleetShare";
		this.ux_dynamicFleetShare.Size = new System.Drawing.Size(259, 17);
		this.ux_dynamicFleetShare.TabIndex = 12;
		this.ux_dynamicFleetShare.Text = "Enable Dynamic Fleet Share and Sales Response";
		//
		//ux_startYear
		//
		this.ux_startYear.BorderStyle = BorderStyle.FixedSingle;
		this.ux_startYear.Location = new System.Drawing.Point(202, 150);
		this.ux_startYear.MaxLength = 4;
		this.ux_startYear.Multiline = true;
		this.ux_startYear.Name = "ux_startYear";
		this.ux_startYear.Size = new System.Drawing.Size(86, 18);
		this.ux_startYear.TabIndex = 1;
		this.ux_startYear.TextAlign = HorizontalAlignment.Right;
		//
		//ux_complianceProgramGroupBox
		//
		this.ux_complianceProgramGroupBox.Controls.Add(this.ux_complianceProgramCAFE);
		this.ux_complianceProgramGroupBox.Controls.Add(this.ux_complianceProgramCO2);
		this.ux_complianceProgramGroupBox.Controls.Add(this.ux_complianceProgramBoth);
		this.ux_complianceProgramGroupBox.Location = new System.Drawing.Point(8, 8);
		this.ux_complianceProgramGroupBox.Name = "ux_complianceProgramGroupBox";
		this.ux_complianceProgramGroupBox.Size = new System.Drawing.Size(280, 40);
		this.ux_complianceProgramGroupBox.TabIndex = 0;
		this.ux_complianceProgramGroupBox.TabStop = false;
		this.ux_complianceProgramGroupBox.Text = "Compliance Program to Enfroce";
		//
		//OpModesPanel
		//
		this.AutoScaleMode = AutoScaleMode.None;
		this.Controls.Add(this.ux_complianceProgramGroupBox);
		this.Controls.Add(this.ux_dynamicScrappage);
		this.Controls.Add(this.ux_fleetAnalysis);
		this.Controls.Add(this.ux_consumerBenefitsScale);
		this.Controls.Add(this.ux_scaleConsumerBenefits);
		this.Controls.Add(this.ux_dynamicFleetShare);
		this.Controls.Add(this.ux_fuelPriceEstimatesGroupBox);
		this.Controls.Add(this.ux_co2PriceEstimatesGroupBox);
		this.Controls.Add(this.ux_startYearLabel);
		this.Controls.Add(this.ux_startYear);
		this.Controls.Add(this.ux_lastCreditTradingYear);
		this.Controls.Add(this.ux_allowCreditTrading);
		this.Controls.Add(this.ux_lastCreditTradingYearLabel);
		this.MinimumSize = new System.Drawing.Size(440, 0);
		this.Name = "OpModesPanel";
		this.Size = new System.Drawing.Size(440, 301);
		this.ux_co2PriceEstimatesGroupBox.ResumeLayout(false);
		this.ux_co2PriceEstimatesGroupBox.PerformLayout();
		this.ux_fuelPriceEstimatesGroupBox.ResumeLayout(false);
		this.ux_fuelPriceEstimatesGroupBox.PerformLayout();
		this.ux_complianceProgramGroupBox.ResumeLayout(false);
		this.ux_complianceProgramGroupBox.PerformLayout();
		this.ResumeLayout(false);
		this.PerformLayout();

	}

		/// <summary>
		/// InitializeComponent must come first, since PostInitialize attaches handlers to the
		/// controls it creates.
		/// </summary>
		public OpModesPanel() : base()
		{
			InitializeComponent();
			PostInitialize();
		}

		private void PostInitialize()
		{
			this.AutoInitializeCheckChangesDetector(this.Controls);
			// Attached after the designer sets initial states, so those states fire no handler;
			// the later Checked assignments in SetInitialState do fire them when the value
			// changes.
			this.ux_allowCreditTrading.CheckedChanged += new System.EventHandler(this.AllowCreditTrading_CheckedChanged);
			this.ux_scaleConsumerBenefits.CheckedChanged += new System.EventHandler(this.ScaleConsumerBenefits_CheckedChanged);
		}

		private void AllowCreditTrading_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			bool AllowCreditTrading = this.ux_allowCreditTrading.Checked;
			this.ux_lastCreditTradingYearLabel.Enabled = AllowCreditTrading;
			this.ux_lastCreditTradingYear.Enabled = AllowCreditTrading;
		}

		private void ScaleConsumerBenefits_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			this.ux_consumerBenefitsScale.Enabled = this.ux_scaleConsumerBenefits.Checked;
		}

		/// <summary>
		/// Null until SetInitialState runs; SaveChanges writes through it.
		/// </summary>
		private Garvirel.Cafe.Settings.OperatingModes _operatingModes;
		public void SetInitialState(Garvirel.Cafe.Settings.OperatingModes operatingModes, int minYear, int maxYear)
		{
			this._operatingModes = operatingModes;

			// Stored years below minYear are shown as minYear; for example, StartYear 0 with
			// minYear 2012 shows "2012".
			ux_startYear.Text = operatingModes.StartYear >= minYear ? operatingModes.StartYear.ToString("0") : minYear.ToString("0");

			// The combined program is tested first, then CO2 alone; anything else selects CAFE.
			if (operatingModes.ComplianceProgram.IsCAFEAndCO2())
				ux_complianceProgramBoth.Checked = true;
			else if (operatingModes.ComplianceProgram.IsCO2())
				ux_complianceProgramCO2.Checked = true;
			else
				ux_complianceProgramCAFE.Checked = true;

			ux_allowCreditTrading.Checked = operatingModes.AllowCreditTrading;
			// A stored year before 2000 is shown as minYear.
			ux_lastCreditTradingYear.Text = operatingModes.LastCreditTradingYear >= 2000 ? operatingModes.LastCreditTradingYear.ToString("0") : minYear.ToString("0");

			ux_fleetAnalysis.Checked = operatingModes.FleetAnalysis;
			ux_dynamicFleetShare.Checked = operatingModes.DynamicFleetShare;
			ux_dynamicScrappage.Checked = operatingModes.DynamicScrappage;

			// Exactly 1 leaves the box clear and any other value checks it; the text shows the
			// scale as a percent, so 0.75 shows "75".
			ux_scaleConsumerBenefits.Checked = !(operatingModes.ConsumerBenefitsScale == 1);
			ux_consumerBenefitsScale.Text = (operatingModes.ConsumerBenefitsScale * 100).ToString("0");

			// Any fuel estimate other than Low or High, VeryHigh included, shows as Average.
			switch (operatingModes.FuelPriceEstimates)
			{
				case Estimates.Low:  ux_fuelPriceLow.Checked = true; break;
				case Estimates.High: ux_fuelPriceHigh.Checked = true; break;
				default:             ux_fuelPriceAverage.Checked = true; break;
			}

			// The cast compares CO2Estimates by its underlying value against the Estimates
			// members.
			switch ((Estimates)operatingModes.CO2Estimates)
			{
				case Estimates.Low:      ux_co2PriceLow.Checked = true; break;
				case Estimates.High:     ux_co2PriceHigh.Checked = true; break;
				case Estimates.VeryHigh: ux_co2PriceVeryHigh.Checked = true; break;
				default:                 ux_co2PriceAverage.Checked = true; break;
			}

			RegisterNumericTextControl(ux_startYear, minYear, minYear, maxYear, "The technology application starting year should be between {MIN} and {MAX}.", true, "0");
			// The last credit trading year may go down to ten years below minYear, unlike the
			// start year.
			RegisterNumericTextControl(ux_lastCreditTradingYear, minYear, minYear - 10, maxYear, "The last credit trading year should be between {MIN} and {MAX}.", true, "0");
			RegisterNumericTextControl(ux_consumerBenefitsScale, 100d, 1d, 100d, "The Consumer Benefits Scale should be between {MIN} and {MAX}.", true, "0");

			// Calls the base implementation, not this class's override, so loading the controls
			// never writes values back into _operatingModes.
			base.SaveChanges();
		}

		public override void SaveChanges()
		{
			if (SettingsChanged)
			{
				this._operatingModes.StartYear = Utils.Interaction.GetInt32(ux_startYear.Text, 0);
				// Same order as the load: Both, then CO2, else CAFE.
				this._operatingModes.ComplianceProgram = ux_complianceProgramBoth.Checked ? ComplianceProgram.Both : ux_complianceProgramCO2.Checked ? ComplianceProgram.CO2 : ComplianceProgram.CAFE;
				this._operatingModes.AllowCreditTrading = ux_allowCreditTrading.Checked;
				this._operatingModes.LastCreditTradingYear = Utils.Interaction.GetInt32(ux_lastCreditTradingYear.Text, 0);
				this._operatingModes.FleetAnalysis = ux_fleetAnalysis.Checked;
				this._operatingModes.DynamicFleetShare = ux_dynamicFleetShare.Checked;
				this._operatingModes.DynamicScrappage = ux_dynamicScrappage.Checked;
				// Unchecked stores 1; checked turns the percent text into a fraction, so "80"
				// stores 0.8, matching the display in SetInitialState.
				this._operatingModes.ConsumerBenefitsScale = !ux_scaleConsumerBenefits.Checked ? 1 : Utils.Interaction.GetDouble(ux_consumerBenefitsScale.Text, 0d) / 100;
				this._operatingModes.FuelPriceEstimates = ux_fuelPriceLow.Checked ? Estimates.Low : ux_fuelPriceHigh.Checked ? Estimates.High : Estimates.Average;
				this._operatingModes.CO2Estimates = (CO2Estimates)(ux_co2PriceLow.Checked ? Estimates.Low : ux_co2PriceHigh.Checked ? Estimates.High : ux_co2PriceVeryHigh.Checked ? Estimates.VeryHigh : Estimates.Average);
				// Runs only after every field has been written, inside the SettingsChanged check.
				base.SaveChanges();
			}
		}
	}
}
