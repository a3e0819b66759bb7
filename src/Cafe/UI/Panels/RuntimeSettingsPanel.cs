/*
 * Edits a RuntimeSettings object in a two-column WinForms panel that sits under a profile strip.
 * SetInitialState copies the object into the controls through FromRuntimeSettings and registers
 * numeric limits on the text boxes. SaveChanges later copies the controls back into that same
 * object through ToRuntimeSettings when tracked controls have changed. An Application.Idle handler
 * keeps reading the controls into a new RuntimeSettings and checks the profile radio of the preset
 * they match, while checking a preset radio loads that preset; _updatingSettings keeps the two
 * from working against each other during a load. AdjustLayout runs on load, resize and font
 * change, and stretches group boxes and right-aligns text boxes using Control arrays stored in
 * each column's Tag, while a shared TextChanged handler keeps the four year boxes' limits linked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Garvirel.Cafe.Settings;
using Garvirel.Cafe.Utils;

namespace Garvirel.Cafe.UI.Panels
{
    /// <summary>
    /// Built entirely in code: InitializeComponent creates and places the controls, then
    /// PostInitialize scales the font, sets up change tracking, captures the presets, hooks events
    /// and fills the Tag arrays used for alignment. SetInitialState must run before SaveChanges,
    /// because SaveChanges writes into the object it stores.
    /// </summary>
    public class RuntimeSettingsPanel : CafeUserControl
    {
        /// <summary>
        /// Owns the tooltip component, so Dispose releases it together with the panel.
        /// </summary>
        private IContainer components = null;
        /// <summary>
        /// Balloon tooltip whose texts are set in AddToolTips. Only the year boxes, the BEV/FCV
        /// checkbox and the sales and DFS choices get one.
        /// </summary>
        private ToolTip ux_toolTip;
        private FlowLayoutPanel ux_settingsProfilePanel;
        private Label ux_settingsProfileLabel;
        /// <summary>
        /// Checked in the designer, so the panel starts on this profile until the first idle tick
        /// re-evaluates it.
        /// </summary>
        private RadioButton ux_settingsProfileLightDuty;
        private RadioButton ux_settingsProfileLdEis;
        /// <summary>
        /// Has no CheckedChanged handler, so selecting it loads nothing. It only marks that the
        /// controls match neither preset.
        /// </summary>
        private RadioButton ux_settingsProfileCustom;
        /// <summary>
        /// Scrollable fill area below the profile strip. It holds the compliance column and the
        /// dynamic economic modeling column side by side.
        /// </summary>
        private FlowLayoutPanel us_runtimeSettingsPanel;
        /// <summary>
        /// Left column. Its Tag holds the group boxes and text boxes that AdjustLayout stretches or
        /// right-aligns to its width.
        /// </summary>
        private FlowLayoutPanel ux_complianceSettingsPanel;
        private GroupBox ux_complianceProgramGroupBox;
        private FlowLayoutPanel ux_complianceProgramPanel;
        /// <summary>
        /// The three compliance radios share one parent panel, so checking one clears the others.
        /// SelectedComplianceProgram maps them to and from ComplianceProgram.
        /// </summary>
        private RadioButton ux_complianceProgramCAFE;
        private RadioButton ux_complianceProgramCO2;
        private RadioButton ux_complianceProgramBoth;
        /// <summary>
        /// The four year boxes share AnalysisYears_TextChanged, which keeps their registered limits
        /// linked. Each box accepts at most four characters.
        /// </summary>
        private TextBox ux_analysisStartYear;
        private TextBox ux_techStartYear;
        private TextBox ux_alternativeStartYear;
        private TextBox ux_analysisEndYear;
        private CheckBox ux_allowCreditTrading;
        private CheckBox ux_capOffCycleCosts;
        private CheckBox ux_innovativeTechAnalysis;
        private CheckBox ux_excludeBevFcvFromAnalysis;
        /// <summary>
        /// Enables the percent box beside it. SelectedConsumerBenefitsScale reads that box only
        /// while this checkbox is checked.
        /// </summary>
        private CheckBox ux_scaleConsumerBenefits;
        private TextBox ux_consumerBenefitsScale;
        /// <summary>
        /// Either this checkbox or the commercial one enables the commercial share row.
        /// </summary>
        private CheckBox ux_calcImplicitOpportunityCost;
        private CheckBox ux_calcCommercialOpportunityCost;
        private FlowLayoutPanel ux_commercialOpportunityCostSettingsPanel;
        /// <summary>
        /// Takes a share entered as a fraction from 0 to 1. Its row panel starts disabled and is
        /// enabled by either opportunity-cost checkbox.
        /// </summary>
        private TextBox ux_commercialShareLD;
        private CheckBox ux_useDomesticOnlyUpstream;
        private GroupBox ux_fatalityRateEstimatesGroupBox;
        private FlowLayoutPanel ux_fatalityRateEstimatesPanel;
        /// <summary>
        /// Read and written through SelectedFatalityRateEstimates. Average is the designer default.
        /// </summary>
        private RadioButton ux_fatalityRateLow;
        private RadioButton ux_fatalityRateAverage;
        private RadioButton ux_fatalityRateHigh;
        private TextBox ux_assumedPaybackMiles;
        /// <summary>
        /// Right column. Its Tag lists the DEM group boxes and text boxes for AdjustLayout.
        /// </summary>
        private FlowLayoutPanel ux_demSettings;
        /// <summary>
        /// Checked in the designer. Its handler enables or disables the estimator, DFS, iteration
        /// and advanced settings controls together.
        /// </summary>
        private CheckBox ux_enableDynamicEconomicModeling;
        private GroupBox ux_demSalesEstimatorGroupBox;
        private FlowLayoutPanel ux_demSalesEstimatorPanel;
        /// <summary>
        /// The three sales radios pick the reference estimator. The price-elasticity checkbox below
        /// overrides them in SelectedSalesEstimator.
        /// </summary>
        private RadioButton ux_demSalesEstimatorFixedForecast;
        private RadioButton ux_demSalesEstimatorUserDefined;
        private RadioButton ux_demSalesEstimatorNominalForecast;
        /// <summary>
        /// Holds the multiplier label and box. It is enabled only while the sales price-elasticity
        /// checkbox is checked.
        /// </summary>
        private FlowLayoutPanel ux_demSalesEstimatorPriceElasticityMultiplierPanel;
        private CheckBox ux_demSalesEstimatorPriceElasticity;
        private TextBox ux_demSalesEstimatorPriceElasticityMultiplier;
        private GroupBox ux_demDfsModelGroupBox;
        private FlowLayoutPanel ux_demDfsModelPanel;
        /// <summary>
        /// The DFS radios and checkbox follow the same pattern as the sales estimator controls.
        /// </summary>
        private RadioButton ux_demDfsModelFixedShares;
        private RadioButton ux_demDfsModelUserDefined;
        private RadioButton ux_demDfsModelExperimental;
        private FlowLayoutPanel ux_demDfsModelPriceCoefficientPanel;
        private CheckBox ux_demDfsModelPriceElasticity;
        private TextBox ux_demDfsModelPriceCoefficient;
        private FlowLayoutPanel ux_demIterationsPanel;
        private Label ux_demIterationsLabel;
        /// <summary>
        /// Accepts two characters and is registered with a range of 2 to 20.
        /// </summary>
        private TextBox ux_demIterations;
        private GroupBox ux_demAdvancedSettingsGroupBox;
        private FlowLayoutPanel ux_demAdvancedSettingsPanel;
        private CheckBox ux_demDisableDynamicVmtModel;

        /// <summary>
        /// The caller's settings object from SetInitialState. SaveChanges writes into this same
        /// instance, and it is null before SetInitialState.
        /// </summary>
        private RuntimeSettings _runtimeSettings;
        /// <summary>
        /// Light-Duty preset, captured once in PostInitialize. The idle check compares against it,
        /// and the Light-Duty radio loads it.
        /// </summary>
        private RuntimeSettings _defaultLdSettings;
        /// <summary>
        /// EIS preset, used the same way for the Light-Duty (EIS) radio.
        /// </summary>
        private RuntimeSettings _defaultLdEisSettings;
        /// <summary>
        /// True only while FromRuntimeSettings is filling the controls. The idle handler returns
        /// early while it is set.
        /// </summary>
        private bool _updatingSettings;

        /// <summary>
        /// Builds the controls and then finishes setup. PostInitialize depends on every control
        /// from InitializeComponent already existing.
        /// </summary>
        public RuntimeSettingsPanel()
        {
            InitializeComponent();
            // Hooks events only after the controls exist, so the Checked and Text values set in
            // the designer code raise no handlers.
            PostInitialize();
        }

        /// <summary>
        /// Creates, sizes and nests every control, with layout suspended on each container until
        /// all children are added. The defaults set here are CAFE, Average fatality rate, the
        /// Light-Duty profile, the User Defined sales estimator and DFS model, and dynamic economic
        /// modeling enabled. The consumer benefits box, commercial share row, multiplier row and
        /// coefficient row start disabled.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            Label ux_analysisStartYearLabel = new Label();
            ux_analysisStartYear = new TextBox();
            FlowLayoutPanel ux_analysisStartYearPanel = new FlowLayoutPanel();
            Label ux_alternativeStartYearLabel = new Label();
            ux_alternativeStartYear = new TextBox();
            FlowLayoutPanel ux_alternativeStartYearPanel = new FlowLayoutPanel();
            Label ux_techStartYearLabel = new Label();
            ux_techStartYear = new TextBox();
            FlowLayoutPanel ux_techStartYearPanel = new FlowLayoutPanel();
            Label ux_analysisEndYearLabel = new Label();
            ux_analysisEndYear = new TextBox();
            FlowLayoutPanel ux_analysisEndYearPanel = new FlowLayoutPanel();
            Label ux_dsrNumberIterationsLabel = new Label();
            Label ux_dsrPriceElasticityMultiplierLabel = new Label();
            Label ux_assumedPaybackMilesLabel = new Label();
            ux_assumedPaybackMiles = new TextBox();
            FlowLayoutPanel ux_assumedPaybackMilesPanel = new FlowLayoutPanel();
            ux_scaleConsumerBenefits = new CheckBox();
            ux_consumerBenefitsScale = new TextBox();
            FlowLayoutPanel ux_scaleConsumerBenefitsPanel = new FlowLayoutPanel();
            Label ux_demSalesEstimatorPriceElasticityMultiplierLabel = new Label();
            ux_demSalesEstimatorPriceElasticityMultiplierPanel = new FlowLayoutPanel();
            ux_demSalesEstimatorPriceElasticityMultiplier = new TextBox();
            Label ux_demDfsModelPriceCoefficientLabel = new Label();
            ux_demDfsModelPriceCoefficientPanel = new FlowLayoutPanel();
            ux_demDfsModelPriceCoefficient = new TextBox();
            ux_fatalityRateEstimatesGroupBox = new GroupBox();
            ux_fatalityRateEstimatesPanel = new FlowLayoutPanel();
            ux_fatalityRateLow = new RadioButton();
            ux_fatalityRateAverage = new RadioButton();
            ux_fatalityRateHigh = new RadioButton();
            ux_capOffCycleCosts = new CheckBox();
            ux_innovativeTechAnalysis = new CheckBox();
            ux_calcCommercialOpportunityCost = new CheckBox();
            Label ux_commercialShareLDLabel = new Label();
            ux_commercialShareLD = new TextBox();
            ux_calcImplicitOpportunityCost = new CheckBox();
            ux_allowCreditTrading = new CheckBox();
            ux_complianceProgramGroupBox = new GroupBox();
            ux_complianceProgramPanel = new FlowLayoutPanel();
            ux_complianceProgramCAFE = new RadioButton();
            ux_complianceProgramCO2 = new RadioButton();
            ux_complianceProgramBoth = new RadioButton();
            ux_settingsProfileCustom = new RadioButton();
            ux_settingsProfileLdEis = new RadioButton();
            ux_settingsProfileLightDuty = new RadioButton();
            ux_settingsProfilePanel = new FlowLayoutPanel();
            ux_settingsProfileLabel = new Label();
            ux_complianceSettingsPanel = new FlowLayoutPanel();
            ux_excludeBevFcvFromAnalysis = new CheckBox();
            ux_commercialOpportunityCostSettingsPanel = new FlowLayoutPanel();
            ux_useDomesticOnlyUpstream = new CheckBox();
            us_runtimeSettingsPanel = new FlowLayoutPanel();
            ux_demSettings = new FlowLayoutPanel();
            ux_enableDynamicEconomicModeling = new CheckBox();
            ux_demSalesEstimatorGroupBox = new GroupBox();
            ux_demSalesEstimatorPanel = new FlowLayoutPanel();
            ux_demSalesEstimatorFixedForecast = new RadioButton();
            ux_demSalesEstimatorUserDefined = new RadioButton();
            ux_demSalesEstimatorNominalForecast = new RadioButton();
            ux_demSalesEstimatorPriceElasticity = new CheckBox();
            ux_demDfsModelGroupBox = new GroupBox();
            ux_demDfsModelPanel = new FlowLayoutPanel();
            ux_demDfsModelFixedShares = new RadioButton();
            ux_demDfsModelUserDefined = new RadioButton();
            ux_demDfsModelExperimental = new RadioButton();
            ux_demDfsModelPriceElasticity = new CheckBox();
            ux_demIterationsPanel = new FlowLayoutPanel();
            ux_demIterationsLabel = new Label();
            ux_demIterations = new TextBox();
            ux_demAdvancedSettingsGroupBox = new GroupBox();
            ux_demAdvancedSettingsPanel = new FlowLayoutPanel();
            ux_demDisableDynamicVmtModel = new CheckBox();
            ux_toolTip = new ToolTip(components);
            ux_analysisStartYearPanel.SuspendLayout();
            ux_alternativeStartYearPanel.SuspendLayout();
            ux_techStartYearPanel.SuspendLayout();
            ux_analysisEndYearPanel.SuspendLayout();
            ux_assumedPaybackMilesPanel.SuspendLayout();
            ux_scaleConsumerBenefitsPanel.SuspendLayout();
            ux_demSalesEstimatorPriceElasticityMultiplierPanel.SuspendLayout();
            ux_demDfsModelPriceCoefficientPanel.SuspendLayout();
            ux_fatalityRateEstimatesGroupBox.SuspendLayout();
            ux_fatalityRateEstimatesPanel.SuspendLayout();
            ux_complianceProgramGroupBox.SuspendLayout();
            ux_complianceProgramPanel.SuspendLayout();
            ux_settingsProfilePanel.SuspendLayout();
            ux_complianceSettingsPanel.SuspendLayout();
            ux_commercialOpportunityCostSettingsPanel.SuspendLayout();
            us_runtimeSettingsPanel.SuspendLayout();
            ux_demSettings.SuspendLayout();
            ux_demSalesEstimatorGroupBox.SuspendLayout();
            ux_demSalesEstimatorPanel.SuspendLayout();
            ux_demDfsModelGroupBox.SuspendLayout();
            ux_demDfsModelPanel.SuspendLayout();
            ux_demIterationsPanel.SuspendLayout();
            ux_demAdvancedSettingsGroupBox.SuspendLayout();
            ux_demAdvancedSettingsPanel.SuspendLayout();
            SuspendLayout();
            // 
            // ux_analysisStartYearLabel
            // 
            ux_analysisStartYearLabel.AutoSize = true;
            ux_analysisStartYearLabel.Location = new Point(8, 2);
            ux_analysisStartYearLabel.Margin = new Padding(8, 2, 0, 0);
            ux_analysisStartYearLabel.Name = "ux_analysisStartYearLabel";
            ux_analysisStartYearLabel.Size = new Size(236, 16);
            ux_analysisStartYearLabel.TabIndex = 1;
            ux_analysisStartYearLabel.Text = "Begin compliance modeling starting in:";
            // 
            // ux_analysisStartYear
            // 
            ux_analysisStartYear.BorderStyle = BorderStyle.FixedSingle;
            ux_analysisStartYear.Location = new Point(258, 0);
            ux_analysisStartYear.Margin = new Padding(14, 0, 0, 0);
            ux_analysisStartYear.MaxLength = 4;
            ux_analysisStartYear.Name = "ux_analysisStartYear";
            ux_analysisStartYear.Size = new Size(100, 22);
            ux_analysisStartYear.TabIndex = 2;
            ux_analysisStartYear.TextAlign = HorizontalAlignment.Right;
            // 
            // ux_analysisStartYearPanel
            // 
            ux_analysisStartYearPanel.AutoSize = true;
            ux_analysisStartYearPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ux_analysisStartYearPanel.Controls.Add(ux_analysisStartYearLabel);
            ux_analysisStartYearPanel.Controls.Add(ux_analysisStartYear);
            ux_analysisStartYearPanel.Location = new Point(8, 61);
            ux_analysisStartYearPanel.Margin = new Padding(0, 0, 0, 4);
            ux_analysisStartYearPanel.Name = "ux_analysisStartYearPanel";
            ux_analysisStartYearPanel.Size = new Size(358, 22);
            ux_analysisStartYearPanel.TabIndex = 1;
            // 
            // ux_alternativeStartYearLabel
            // 
            ux_alternativeStartYearLabel.AutoSize = true;
            ux_alternativeStartYearLabel.Location = new Point(8, 2);
            ux_alternativeStartYearLabel.Margin = new Padding(8, 2, 0, 0);
            ux_alternativeStartYearLabel.Name = "ux_alternativeStartYearLabel";
            ux_alternativeStartYearLabel.Size = new Size(231, 16);
            ux_alternativeStartYearLabel.TabIndex = 1;
            ux_alternativeStartYearLabel.Text = "Begin alternative scenario analysis in:";
            // 
            // ux_alternativeStartYear
            // 
            ux_alternativeStartYear.BorderStyle = BorderStyle.FixedSingle;
            ux_alternativeStartYear.Location = new Point(258, 0);
            ux_alternativeStartYear.Margin = new Padding(19, 0, 0, 0);
            ux_alternativeStartYear.MaxLength = 4;
            ux_alternativeStartYear.Name = "ux_alternativeStartYear";
            ux_alternativeStartYear.Size = new Size(100, 22);
            ux_alternativeStartYear.TabIndex = 2;
            ux_alternativeStartYear.TextAlign = HorizontalAlignment.Right;
            // 
            // ux_alternativeStartYearPanel
            // 
            ux_alternativeStartYearPanel.AutoSize = true;
            ux_alternativeStartYearPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ux_alternativeStartYearPanel.Controls.Add(ux_alternativeStartYearLabel);
            ux_alternativeStartYearPanel.Controls.Add(ux_alternativeStartYear);
            ux_alternativeStartYearPanel.Location = new Point(8, 87);
            ux_alternativeStartYearPanel.Margin = new Padding(0, 0, 0, 4);
            ux_alternativeStartYearPanel.Name = "ux_alternativeStartYearPanel";
            ux_alternativeStartYearPanel.Size = new Size(358, 22);
            ux_alternativeStartYearPanel.TabIndex = 2;
            // 
            // ux_techStartYearLabel
            // 
            ux_techStartYearLabel.AutoSize = true;
            ux_techStartYearLabel.Location = new Point(8, 2);
            ux_techStartYearLabel.Margin = new Padding(8, 2, 0, 0);
            ux_techStartYearLabel.Name = "ux_techStartYearLabel";
            ux_techStartYearLabel.Size = new Size(242, 16);
            ux_techStartYearLabel.TabIndex = 1;
            ux_techStartYearLabel.Text = "Begin technology application starting in:";
            // 
            // ux_techStartYear
            // 
            ux_techStartYear.BorderStyle = BorderStyle.FixedSingle;
            ux_techStartYear.Location = new Point(258, 0);
            ux_techStartYear.Margin = new Padding(8, 0, 0, 0);
            ux_techStartYear.MaxLength = 4;
            ux_techStartYear.Name = "ux_techStartYear";
            ux_techStartYear.Size = new Size(100, 22);
            ux_techStartYear.TabIndex = 2;
            ux_techStartYear.TextAlign = HorizontalAlignment.Right;
            // 
            // ux_techStartYearPanel
            // 
            ux_techStartYearPanel.AutoSize = true;
            ux_techStartYearPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ux_techStartYearPanel.Controls.Add(ux_techStartYearLabel);
            ux_techStartYearPanel.Controls.Add(ux_techStartYear);
            ux_techStartYearPanel.Location = new Point(8, 113);
            ux_techStartYearPanel.Margin = new Padding(0, 0, 0, 4);
            ux_techStartYearPanel.Name = "ux_techStartYearPanel";
            ux_techStartYearPanel.Size = new Size(358, 22);
            ux_techStartYearPanel.TabIndex = 3;
            // 
            // ux_analysisEndYearLabel
            // 
            ux_analysisEndYearLabel.AutoSize = true;
            ux_analysisEndYearLabel.Location = new Point(8, 2);
            ux_analysisEndYearLabel.Margin = new Padding(8, 2, 0, 0);
            ux_analysisEndYearLabel.Name = "ux_analysisEndYearLabel";
            ux_analysisEndYearLabel.Size = new Size(221, 16);
            ux_analysisEndYearLabel.TabIndex = 1;
            ux_analysisEndYearLabel.Text = "Evaluate compliance modeling until:";
            // 
            // ux_analysisEndYear
            // 
            ux_analysisEndYear.BorderStyle = BorderStyle.FixedSingle;
            ux_analysisEndYear.Location = new Point(258, 0);
            ux_analysisEndYear.Margin = new Padding(29, 0, 0, 0);
            ux_analysisEndYear.MaxLength = 4;
            ux_analysisEndYear.Name = "ux_analysisEndYear";
            ux_analysisEndYear.Size = new Size(100, 22);
            ux_analysisEndYear.TabIndex = 2;
            ux_analysisEndYear.TextAlign = HorizontalAlignment.Right;
            // 
            // ux_analysisEndYearPanel
            // 
            ux_analysisEndYearPanel.AutoSize = true;
            ux_analysisEndYearPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ux_analysisEndYearPanel.Controls.Add(ux_analysisEndYearLabel);
            ux_analysisEndYearPanel.Controls.Add(ux_analysisEndYear);
            ux_analysisEndYearPanel.Location = new Point(8, 139);
            ux_analysisEndYearPanel.Margin = new Padding(0, 0, 0, 4);
            ux_analysisEndYearPanel.Name = "ux_analysisEndYearPanel";
            ux_analysisEndYearPanel.Size = new Size(358, 22);
            ux_analysisEndYearPanel.TabIndex = 4;
            // 
            // ux_dsrNumberIterationsLabel
            // 
            ux_dsrNumberIterationsLabel.AutoSize = true;
            ux_dsrNumberIterationsLabel.Location = new Point(16, 104);
            ux_dsrNumberIterationsLabel.Name = "ux_dsrNumberIterationsLabel";
            ux_dsrNumberIterationsLabel.Size = new Size(226, 16);
            ux_dsrNumberIterationsLabel.TabIndex = 1;
            ux_dsrNumberIterationsLabel.Text = "Number of Iterations for Sales Model:";
            // 
            // ux_dsrPriceElasticityMultiplierLabel
            // 
            ux_dsrPriceElasticityMultiplierLabel.AutoSize = true;
            ux_dsrPriceElasticityMultiplierLabel.Location = new Point(16, 128);
            ux_dsrPriceElasticityMultiplierLabel.Name = "ux_dsrPriceElasticityMultiplierLabel";
            ux_dsrPriceElasticityMultiplierLabel.Size = new Size(153, 16);
            ux_dsrPriceElasticityMultiplierLabel.TabIndex = 2;
            ux_dsrPriceElasticityMultiplierLabel.Text = "Price Elasticity Multiplier:";
            // 
            // ux_assumedPaybackMilesLabel
            // 
            ux_assumedPaybackMilesLabel.AutoSize = true;
            ux_assumedPaybackMilesLabel.Location = new Point(8, 1);
            ux_assumedPaybackMilesLabel.Margin = new Padding(8, 1, 0, 0);
            ux_assumedPaybackMilesLabel.Name = "ux_assumedPaybackMilesLabel";
            ux_assumedPaybackMilesLabel.Size = new Size(159, 16);
            ux_assumedPaybackMilesLabel.TabIndex = 1;
            ux_assumedPaybackMilesLabel.Text = "Assumed Payback Miles:";
            // 
            // ux_assumedPaybackMiles
            // 
            ux_assumedPaybackMiles.BorderStyle = BorderStyle.FixedSingle;
            ux_assumedPaybackMiles.Location = new Point(175, 0);
            ux_assumedPaybackMiles.Margin = new Padding(8, 0, 0, 0);
            ux_assumedPaybackMiles.MaxLength = 7;
            ux_assumedPaybackMiles.Name = "ux_assumedPaybackMiles";
            ux_assumedPaybackMiles.Size = new Size(100, 22);
            ux_assumedPaybackMiles.TabIndex = 2;
            ux_assumedPaybackMiles.TextAlign = HorizontalAlignment.Right;
            // 
            // ux_assumedPaybackMilesPanel
            // 
            ux_assumedPaybackMilesPanel.AutoSize = true;
            ux_assumedPaybackMilesPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ux_assumedPaybackMilesPanel.Controls.Add(ux_assumedPaybackMilesLabel);
            ux_assumedPaybackMilesPanel.Controls.Add(ux_assumedPaybackMiles);
            ux_assumedPaybackMilesPanel.Location = new Point(8, 261);
            ux_assumedPaybackMilesPanel.Margin = new Padding(0, 0, 0, 4);
            ux_assumedPaybackMilesPanel.Name = "ux_assumedPaybackMilesPanel";
            ux_assumedPaybackMilesPanel.Size = new Size(275, 22);
            ux_assumedPaybackMilesPanel.TabIndex = 9;
            // 
            // ux_scaleConsumerBenefits
            // 
            ux_scaleConsumerBenefits.AutoSize = true;
            ux_scaleConsumerBenefits.FlatStyle = FlatStyle.Popup;
            ux_scaleConsumerBenefits.Location = new Point(8, 1);
            ux_scaleConsumerBenefits.Margin = new Padding(8, 1, 0, 0);
            ux_scaleConsumerBenefits.Name = "ux_scaleConsumerBenefits";
            ux_scaleConsumerBenefits.Size = new Size(200, 20);
            ux_scaleConsumerBenefits.TabIndex = 1;
            ux_scaleConsumerBenefits.Text = "Scale Consumer Benefits (%):";
            // 
            // ux_consumerBenefitsScale
            // 
            ux_consumerBenefitsScale.BorderStyle = BorderStyle.FixedSingle;
            ux_consumerBenefitsScale.Enabled = false;
            ux_consumerBenefitsScale.Location = new Point(216, 0);
            ux_consumerBenefitsScale.Margin = new Padding(8, 0, 0, 0);
            ux_consumerBenefitsScale.MaxLength = 3;
            ux_consumerBenefitsScale.Name = "ux_consumerBenefitsScale";
            ux_consumerBenefitsScale.Size = new Size(100, 22);
            ux_consumerBenefitsScale.TabIndex = 2;
            ux_consumerBenefitsScale.TextAlign = HorizontalAlignment.Right;
            // 
            // ux_scaleConsumerBenefitsPanel
            // 
            ux_scaleConsumerBenefitsPanel.AutoSize = true;
            ux_scaleConsumerBenefitsPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ux_scaleConsumerBenefitsPanel.Controls.Add(ux_scaleConsumerBenefits);
            ux_scaleConsumerBenefitsPanel.Controls.Add(ux_consumerBenefitsScale);
            ux_scaleConsumerBenefitsPanel.Location = new Point(8, 287);
            ux_scaleConsumerBenefitsPanel.Margin = new Padding(0, 0, 0, 4);
            ux_scaleConsumerBenefitsPanel.Name = "ux_scaleConsumerBenefitsPanel";
            ux_scaleConsumerBenefitsPanel.Size = new Size(316, 22);
            ux_scaleConsumerBenefitsPanel.TabIndex = 10;
            // 
            // ux_demSalesEstimatorPriceElasticityMultiplierLabel
            // 
            ux_demSalesEstimatorPriceElasticityMultiplierLabel.AutoSize = true;
            ux_demSalesEstimatorPriceElasticityMultiplierLabel.Location = new Point(32, 1);
            ux_demSalesEstimatorPriceElasticityMultiplierLabel.Margin = new Padding(32, 1, 0, 1);
            ux_demSalesEstimatorPriceElasticityMultiplierLabel.Name = "ux_demSalesEstimatorPriceElasticityMultiplierLabel";
            ux_demSalesEstimatorPriceElasticityMultiplierLabel.Size = new Size(152, 16);
            ux_demSalesEstimatorPriceElasticityMultiplierLabel.TabIndex = 0;
            ux_demSalesEstimatorPriceElasticityMultiplierLabel.Text = "Price elasticity multiplier:";
            // 
            // ux_demSalesEstimatorPriceElasticityMultiplierPanel
            // 
            ux_demSalesEstimatorPriceElasticityMultiplierPanel.AutoSize = true;
            ux_demSalesEstimatorPriceElasticityMultiplierPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ux_demSalesEstimatorPriceElasticityMultiplierPanel.Controls.Add(ux_demSalesEstimatorPriceElasticityMultiplierLabel);
            ux_demSalesEstimatorPriceElasticityMultiplierPanel.Controls.Add(ux_demSalesEstimatorPriceElasticityMultiplier);
            ux_demSalesEstimatorPriceElasticityMultiplierPanel.Enabled = false;
            ux_demSalesEstimatorPriceElasticityMultiplierPanel.Location = new Point(16, 100);
            ux_demSalesEstimatorPriceElasticityMultiplierPanel.Margin = new Padding(0);
            ux_demSalesEstimatorPriceElasticityMultiplierPanel.Name = "ux_demSalesEstimatorPriceElasticityMultiplierPanel";
            ux_demSalesEstimatorPriceElasticityMultiplierPanel.Size = new Size(292, 22);
            ux_demSalesEstimatorPriceElasticityMultiplierPanel.TabIndex = 4;
            // 
            // ux_demSalesEstimatorPriceElasticityMultiplier
            // 
            ux_demSalesEstimatorPriceElasticityMultiplier.BorderStyle = BorderStyle.FixedSingle;
            ux_demSalesEstimatorPriceElasticityMultiplierPanel.SetFlowBreak(ux_demSalesEstimatorPriceElasticityMultiplier, true);
            ux_demSalesEstimatorPriceElasticityMultiplier.Location = new Point(192, 0);
            ux_demSalesEstimatorPriceElasticityMultiplier.Margin = new Padding(8, 0, 0, 0);
            ux_demSalesEstimatorPriceElasticityMultiplier.MaxLength = 5;
            ux_demSalesEstimatorPriceElasticityMultiplier.Name = "ux_demSalesEstimatorPriceElasticityMultiplier";
            ux_demSalesEstimatorPriceElasticityMultiplier.Size = new Size(100, 22);
            ux_demSalesEstimatorPriceElasticityMultiplier.TabIndex = 1;
            ux_demSalesEstimatorPriceElasticityMultiplier.TextAlign = HorizontalAlignment.Right;
            // 
            // ux_demDfsModelPriceCoefficientLabel
            // 
            ux_demDfsModelPriceCoefficientLabel.AutoSize = true;
            ux_demDfsModelPriceCoefficientLabel.Location = new Point(32, 1);
            ux_demDfsModelPriceCoefficientLabel.Margin = new Padding(32, 1, 0, 1);
            ux_demDfsModelPriceCoefficientLabel.Name = "ux_demDfsModelPriceCoefficientLabel";
            ux_demDfsModelPriceCoefficientLabel.Size = new Size(104, 16);
            ux_demDfsModelPriceCoefficientLabel.TabIndex = 0;
            ux_demDfsModelPriceCoefficientLabel.Text = "Price coefficient:";
            // 
            // ux_demDfsModelPriceCoefficientPanel
            // 
            ux_demDfsModelPriceCoefficientPanel.AutoSize = true;
            ux_demDfsModelPriceCoefficientPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ux_demDfsModelPriceCoefficientPanel.Controls.Add(ux_demDfsModelPriceCoefficientLabel);
            ux_demDfsModelPriceCoefficientPanel.Controls.Add(ux_demDfsModelPriceCoefficient);
            ux_demDfsModelPriceCoefficientPanel.Enabled = false;
            ux_demDfsModelPriceCoefficientPanel.Location = new Point(16, 100);
            ux_demDfsModelPriceCoefficientPanel.Margin = new Padding(0);
            ux_demDfsModelPriceCoefficientPanel.Name = "ux_demDfsModelPriceCoefficientPanel";
            ux_demDfsModelPriceCoefficientPanel.Size = new Size(244, 22);
            ux_demDfsModelPriceCoefficientPanel.TabIndex = 4;
            // 
            // ux_demDfsModelPriceCoefficient
            // 
            ux_demDfsModelPriceCoefficient.BorderStyle = BorderStyle.FixedSingle;
            ux_demDfsModelPriceCoefficientPanel.SetFlowBreak(ux_demDfsModelPriceCoefficient, true);
            ux_demDfsModelPriceCoefficient.Location = new Point(144, 0);
            ux_demDfsModelPriceCoefficient.Margin = new Padding(8, 0, 0, 0);
            ux_demDfsModelPriceCoefficient.MaxLength = 10;
            ux_demDfsModelPriceCoefficient.Name = "ux_demDfsModelPriceCoefficient";
            ux_demDfsModelPriceCoefficient.Size = new Size(100, 22);
            ux_demDfsModelPriceCoefficient.TabIndex = 1;
            ux_demDfsModelPriceCoefficient.TextAlign = HorizontalAlignment.Right;
            // 
            // ux_fatalityRateEstimatesGroupBox
            // 
            ux_fatalityRateEstimatesGroupBox.AutoSize = true;
            ux_fatalityRateEstimatesGroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ux_fatalityRateEstimatesGroupBox.Controls.Add(ux_fatalityRateEstimatesPanel);
            ux_fatalityRateEstimatesGroupBox.Location = new Point(8, 411);
            ux_fatalityRateEstimatesGroupBox.Margin = new Padding(0, 0, 0, 4);
            ux_fatalityRateEstimatesGroupBox.Name = "ux_fatalityRateEstimatesGroupBox";
            ux_fatalityRateEstimatesGroupBox.Padding = new Padding(2, 2, 8, 8);
            ux_fatalityRateEstimatesGroupBox.Size = new Size(242, 49);
            ux_fatalityRateEstimatesGroupBox.TabIndex = 15;
            ux_fatalityRateEstimatesGroupBox.TabStop = false;
            ux_fatalityRateEstimatesGroupBox.Text = "Fatality Rate Estimates";
            // 
            // ux_fatalityRateEstimatesPanel
            // 
            ux_fatalityRateEstimatesPanel.AutoSize = true;
            ux_fatalityRateEstimatesPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ux_fatalityRateEstimatesPanel.Controls.Add(ux_fatalityRateLow);
            ux_fatalityRateEstimatesPanel.Controls.Add(ux_fatalityRateAverage);
            ux_fatalityRateEstimatesPanel.Controls.Add(ux_fatalityRateHigh);
            ux_fatalityRateEstimatesPanel.Location = new Point(2, 17);
            ux_fatalityRateEstimatesPanel.Margin = new Padding(0);
            ux_fatalityRateEstimatesPanel.Name = "ux_fatalityRateEstimatesPanel";
            ux_fatalityRateEstimatesPanel.Padding = new Padding(16, 4, 0, 0);
            ux_fatalityRateEstimatesPanel.Size = new Size(232, 24);
            ux_fatalityRateEstimatesPanel.TabIndex = 0;
            // 
            // ux_fatalityRateLow
            // 
            ux_fatalityRateLow.AutoSize = true;
            ux_fatalityRateLow.FlatStyle = FlatStyle.Popup;
            ux_fatalityRateLow.Location = new Point(24, 4);
            ux_fatalityRateLow.Margin = new Padding(8, 0, 8, 0);
            ux_fatalityRateLow.Name = "ux_fatalityRateLow";
            ux_fatalityRateLow.Size = new Size(48, 20);
            ux_fatalityRateLow.TabIndex = 0;
            ux_fatalityRateLow.Text = "Low";
            // 
            // ux_fatalityRateAverage
            // 
            ux_fatalityRateAverage.AutoSize = true;
            ux_fatalityRateAverage.Checked = true;
            ux_fatalityRateAverage.FlatStyle = FlatStyle.Popup;
            ux_fatalityRateAverage.Location = new Point(88, 4);
            ux_fatalityRateAverage.Margin = new Padding(8, 0, 8, 0);
            ux_fatalityRateAverage.Name = "ux_fatalityRateAverage";
            ux_fatalityRateAverage.Size = new Size(76, 20);
            ux_fatalityRateAverage.TabIndex = 1;
            ux_fatalityRateAverage.TabStop = true;
            ux_fatalityRateAverage.Text = "Average";
            // 
            // ux_fatalityRateHigh
            // 
            ux_fatalityRateHigh.AutoSize = true;
            ux_fatalityRateHigh.FlatStyle = FlatStyle.Popup;
            ux_fatalityRateHigh.Location = new Point(180, 4);
            ux_fatalityRateHigh.Margin = new Padding(8, 0, 0, 0);
            ux_fatalityRateHigh.Name = "ux_fatalityRateHigh";
            ux_fatalityRateHigh.Size = new Size(52, 20);
            ux_fatalityRateHigh.TabIndex = 2;
            ux_fatalityRateHigh.Text = "High";
            // 
            // ux_capOffCycleCosts
            // 
            ux_capOffCycleCosts.AutoSize = true;
            ux_capOffCycleCosts.FlatStyle = FlatStyle.Popup;
            ux_capOffCycleCosts.Location = new Point(16, 189);
            ux_capOffCycleCosts.Margin = new Padding(8, 0, 0, 4);
            ux_capOffCycleCosts.Name = "ux_capOffCycleCosts";
            ux_capOffCycleCosts.Size = new Size(163, 20);
            ux_capOffCycleCosts.TabIndex = 6;
            ux_capOffCycleCosts.Text = "Cap AC/Off-Cycle costs";
            // 
            // ux_innovativeTechAnalysis
            // 
            ux_innovativeTechAnalysis.AutoSize = true;
            ux_innovativeTechAnalysis.FlatStyle = FlatStyle.Popup;
            ux_innovativeTechAnalysis.Location = new Point(16, 213);
            ux_innovativeTechAnalysis.Margin = new Padding(8, 0, 0, 4);
            ux_innovativeTechAnalysis.Name = "ux_innovativeTechAnalysis";
            ux_innovativeTechAnalysis.Size = new Size(342, 20);
            ux_innovativeTechAnalysis.TabIndex = 7;
            ux_innovativeTechAnalysis.Text = "Restrict labor analysis to innovative technologies";
            // 
            // ux_calcCommercialOpportunityCost
            // 
            ux_calcCommercialOpportunityCost.AutoSize = true;
            ux_calcCommercialOpportunityCost.FlatStyle = FlatStyle.Popup;
            ux_calcCommercialOpportunityCost.Location = new Point(16, 337);
            ux_calcCommercialOpportunityCost.Margin = new Padding(8, 0, 0, 0);
            ux_calcCommercialOpportunityCost.Name = "ux_calcCommercialOpportunityCost";
            ux_calcCommercialOpportunityCost.Padding = new Padding(0, 0, 0, 4);
            ux_calcCommercialOpportunityCost.Size = new Size(312, 24);
            ux_calcCommercialOpportunityCost.TabIndex = 12;
            ux_calcCommercialOpportunityCost.Text = "Calculate Commercial Operator Opportunity Cost";
            // 
            // ux_commercialShareLDLabel
            // 
            ux_commercialShareLDLabel.AutoSize = true;
            ux_commercialShareLDLabel.Location = new Point(8, 2);
            ux_commercialShareLDLabel.Margin = new Padding(8, 2, 0, 0);
            ux_commercialShareLDLabel.Name = "ux_commercialShareLDLabel";
            ux_commercialShareLDLabel.Size = new Size(197, 16);
            ux_commercialShareLDLabel.TabIndex = 1;
            ux_commercialShareLDLabel.Text = "Commercial share of ownership:";
            // 
            // ux_commercialShareLD
            // 
            ux_commercialShareLD.BorderStyle = BorderStyle.FixedSingle;
            ux_commercialShareLD.Location = new Point(213, 0);
            ux_commercialShareLD.Margin = new Padding(8, 0, 0, 0);
            ux_commercialShareLD.MaxLength = 4;
            ux_commercialShareLD.Name = "ux_commercialShareLD";
            ux_commercialShareLD.Size = new Size(100, 22);
            ux_commercialShareLD.TabIndex = 2;
            ux_commercialShareLD.TextAlign = HorizontalAlignment.Right;
            // 
            // ux_calcImplicitOpportunityCost
            // 
            ux_calcImplicitOpportunityCost.AutoSize = true;
            ux_calcImplicitOpportunityCost.FlatStyle = FlatStyle.Popup;
            ux_calcImplicitOpportunityCost.Location = new Point(16, 313);
            ux_calcImplicitOpportunityCost.Margin = new Padding(8, 0, 0, 4);
            ux_calcImplicitOpportunityCost.Name = "ux_calcImplicitOpportunityCost";
            ux_calcImplicitOpportunityCost.Size = new Size(225, 20);
            ux_calcImplicitOpportunityCost.TabIndex = 11;
            ux_calcImplicitOpportunityCost.Text = "Calculate Implicit Opportunity Cost";
            // 
            // ux_allowCreditTrading
            // 
            ux_allowCreditTrading.AutoSize = true;
            ux_allowCreditTrading.FlatStyle = FlatStyle.Popup;
            ux_allowCreditTrading.Location = new Point(16, 165);
            ux_allowCreditTrading.Margin = new Padding(8, 0, 0, 4);
            ux_allowCreditTrading.Name = "ux_allowCreditTrading";
            ux_allowCreditTrading.Size = new Size(136, 20);
            ux_allowCreditTrading.TabIndex = 5;
            ux_allowCreditTrading.Text = "Allow credit trading";
            // 
            // ux_complianceProgramGroupBox
            // 
            ux_complianceProgramGroupBox.AutoSize = true;
            ux_complianceProgramGroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ux_complianceProgramGroupBox.Controls.Add(ux_complianceProgramPanel);
            ux_complianceProgramGroupBox.Location = new Point(8, 8);
            ux_complianceProgramGroupBox.Margin = new Padding(0, 0, 0, 4);
            ux_complianceProgramGroupBox.Name = "ux_complianceProgramGroupBox";
            ux_complianceProgramGroupBox.Padding = new Padding(2, 2, 8, 8);
            ux_complianceProgramGroupBox.Size = new Size(230, 49);
            ux_complianceProgramGroupBox.TabIndex = 0;
            ux_complianceProgramGroupBox.TabStop = false;
            ux_complianceProgramGroupBox.Text = "Compliance Program to Enforce";
            // 
            // ux_complianceProgramPanel
            // 
            ux_complianceProgramPanel.AutoSize = true;
            ux_complianceProgramPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ux_complianceProgramPanel.Controls.Add(ux_complianceProgramCAFE);
            ux_complianceProgramPanel.Controls.Add(ux_complianceProgramCO2);
            ux_complianceProgramPanel.Controls.Add(ux_complianceProgramBoth);
            ux_complianceProgramPanel.Location = new Point(2, 17);
            ux_complianceProgramPanel.Margin = new Padding(0);
            ux_complianceProgramPanel.Name = "ux_complianceProgramPanel";
            ux_complianceProgramPanel.Padding = new Padding(16, 4, 0, 0);
            ux_complianceProgramPanel.Size = new Size(220, 24);
            ux_complianceProgramPanel.TabIndex = 0;
            // 
            // ux_complianceProgramCAFE
            // 
            ux_complianceProgramCAFE.AutoSize = true;
            ux_complianceProgramCAFE.Checked = true;
            ux_complianceProgramCAFE.FlatStyle = FlatStyle.Popup;
            ux_complianceProgramCAFE.Location = new Point(24, 4);
            ux_complianceProgramCAFE.Margin = new Padding(8, 0, 8, 0);
            ux_complianceProgramCAFE.Name = "ux_complianceProgramCAFE";
            ux_complianceProgramCAFE.Size = new Size(59, 20);
            ux_complianceProgramCAFE.TabIndex = 0;
            ux_complianceProgramCAFE.TabStop = true;
            ux_complianceProgramCAFE.Text = "CAFE";
            ux_complianceProgramCAFE.UseVisualStyleBackColor = true;
            // 
            // ux_complianceProgramCO2
            // 
            ux_complianceProgramCO2.AutoSize = true;
            ux_complianceProgramCO2.FlatStyle = FlatStyle.Popup;
            ux_complianceProgramCO2.Location = new Point(99, 4);
            ux_complianceProgramCO2.Margin = new Padding(8, 0, 8, 0);
            ux_complianceProgramCO2.Name = "ux_complianceProgramCO2";
            ux_complianceProgramCO2.Size = new Size(54, 20);
            ux_complianceProgramCO2.TabIndex = 1;
            ux_complianceProgramCO2.Text = "CO-2";
            ux_complianceProgramCO2.UseVisualStyleBackColor = true;
            // 
            // ux_complianceProgramBoth
            // 
            ux_complianceProgramBoth.AutoSize = true;
            ux_complianceProgramBoth.FlatStyle = FlatStyle.Popup;
            ux_complianceProgramBoth.Location = new Point(169, 4);
            ux_complianceProgramBoth.Margin = new Padding(8, 0, 0, 0);
            ux_complianceProgramBoth.Name = "ux_complianceProgramBoth";
            ux_complianceProgramBoth.Size = new Size(51, 20);
            ux_complianceProgramBoth.TabIndex = 2;
            ux_complianceProgramBoth.Text = "Both";
            ux_complianceProgramBoth.UseVisualStyleBackColor = true;
            // 
            // ux_settingsProfileCustom
            // 
            ux_settingsProfileCustom.AutoSize = true;
            ux_settingsProfileCustom.FlatStyle = FlatStyle.Popup;
            ux_settingsProfileCustom.Location = new Point(230, 28);
            ux_settingsProfileCustom.Margin = new Padding(0, 0, 8, 0);
            ux_settingsProfileCustom.Name = "ux_settingsProfileCustom";
            ux_settingsProfileCustom.Size = new Size(69, 20);
            ux_settingsProfileCustom.TabIndex = 4;
            ux_settingsProfileCustom.Text = "Custom";
            ux_settingsProfileCustom.UseVisualStyleBackColor = true;
            // 
            // ux_settingsProfileLdEis
            // 
            ux_settingsProfileLdEis.AutoSize = true;
            ux_settingsProfileLdEis.FlatStyle = FlatStyle.Popup;
            ux_settingsProfileLdEis.Location = new Point(107, 28);
            ux_settingsProfileLdEis.Margin = new Padding(0, 0, 8, 0);
            ux_settingsProfileLdEis.Name = "ux_settingsProfileLdEis";
            ux_settingsProfileLdEis.Size = new Size(115, 20);
            ux_settingsProfileLdEis.TabIndex = 2;
            ux_settingsProfileLdEis.Text = "Light-Duty (EIS)";
            ux_settingsProfileLdEis.UseVisualStyleBackColor = true;
            // 
            // ux_settingsProfileLightDuty
            // 
            ux_settingsProfileLightDuty.AutoSize = true;
            ux_settingsProfileLightDuty.Checked = true;
            ux_settingsProfileLightDuty.FlatStyle = FlatStyle.Popup;
            ux_settingsProfileLightDuty.Location = new Point(16, 28);
            ux_settingsProfileLightDuty.Margin = new Padding(8, 0, 8, 0);
            ux_settingsProfileLightDuty.Name = "ux_settingsProfileLightDuty";
            ux_settingsProfileLightDuty.Size = new Size(83, 20);
            ux_settingsProfileLightDuty.TabIndex = 1;
            ux_settingsProfileLightDuty.TabStop = true;
            ux_settingsProfileLightDuty.Text = "Light-Duty";
            ux_settingsProfileLightDuty.UseVisualStyleBackColor = true;
            // 
            // ux_settingsProfilePanel
            // 
            ux_settingsProfilePanel.AutoSize = true;
            ux_settingsProfilePanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ux_settingsProfilePanel.Controls.Add(ux_settingsProfileLabel);
            ux_settingsProfilePanel.Controls.Add(ux_settingsProfileLightDuty);
            ux_settingsProfilePanel.Controls.Add(ux_settingsProfileLdEis);
            ux_settingsProfilePanel.Controls.Add(ux_settingsProfileCustom);
            ux_settingsProfilePanel.Dock = DockStyle.Top;
            ux_settingsProfilePanel.Location = new Point(0, 0);
            ux_settingsProfilePanel.Margin = new Padding(0);
            ux_settingsProfilePanel.Name = "ux_settingsProfilePanel";
            ux_settingsProfilePanel.Padding = new Padding(8);
            ux_settingsProfilePanel.Size = new Size(806, 56);
            ux_settingsProfilePanel.TabIndex = 0;
            // 
            // ux_settingsProfileLabel
            // 
            ux_settingsProfileLabel.AutoSize = true;
            ux_settingsProfilePanel.SetFlowBreak(ux_settingsProfileLabel, true);
            ux_settingsProfileLabel.Location = new Point(8, 8);
            ux_settingsProfileLabel.Margin = new Padding(0);
            ux_settingsProfileLabel.Name = "ux_settingsProfileLabel";
            ux_settingsProfileLabel.Size = new Size(147, 16);
            ux_settingsProfileLabel.TabIndex = 0;
            ux_settingsProfileLabel.Text = "Select Settings \"Profile\"";
            // 
            // ux_complianceSettingsPanel
            // 
            ux_complianceSettingsPanel.AutoSize = true;
            ux_complianceSettingsPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ux_complianceSettingsPanel.Controls.Add(ux_complianceProgramGroupBox);
            ux_complianceSettingsPanel.Controls.Add(ux_analysisStartYearPanel);
            ux_complianceSettingsPanel.Controls.Add(ux_alternativeStartYearPanel);
            ux_complianceSettingsPanel.Controls.Add(ux_techStartYearPanel);
            ux_complianceSettingsPanel.Controls.Add(ux_analysisEndYearPanel);
            ux_complianceSettingsPanel.Controls.Add(ux_allowCreditTrading);
            ux_complianceSettingsPanel.Controls.Add(ux_capOffCycleCosts);
            ux_complianceSettingsPanel.Controls.Add(ux_innovativeTechAnalysis);
            ux_complianceSettingsPanel.Controls.Add(ux_excludeBevFcvFromAnalysis);
            ux_complianceSettingsPanel.Controls.Add(ux_assumedPaybackMilesPanel);
            ux_complianceSettingsPanel.Controls.Add(ux_scaleConsumerBenefitsPanel);
            ux_complianceSettingsPanel.Controls.Add(ux_calcImplicitOpportunityCost);
            ux_complianceSettingsPanel.Controls.Add(ux_calcCommercialOpportunityCost);
            ux_complianceSettingsPanel.Controls.Add(ux_commercialOpportunityCostSettingsPanel);
            ux_complianceSettingsPanel.Controls.Add(ux_useDomesticOnlyUpstream);
            ux_complianceSettingsPanel.Controls.Add(ux_fatalityRateEstimatesGroupBox);
            ux_complianceSettingsPanel.FlowDirection = FlowDirection.TopDown;
            ux_complianceSettingsPanel.Location = new Point(0, 0);
            ux_complianceSettingsPanel.Margin = new Padding(0);
            ux_complianceSettingsPanel.Name = "ux_complianceSettingsPanel";
            ux_complianceSettingsPanel.Padding = new Padding(8);
            ux_complianceSettingsPanel.Size = new Size(379, 472);
            ux_complianceSettingsPanel.TabIndex = 1;
            // 
            // ux_excludeBevFcvFromAnalysis
            // 
            ux_excludeBevFcvFromAnalysis.AutoSize = true;
            ux_excludeBevFcvFromAnalysis.FlatStyle = FlatStyle.Popup;
            ux_excludeBevFcvFromAnalysis.Location = new Point(16, 237);
            ux_excludeBevFcvFromAnalysis.Margin = new Padding(8, 0, 0, 4);
            ux_excludeBevFcvFromAnalysis.Name = "ux_excludeBevFcvFromAnalysis";
            ux_excludeBevFcvFromAnalysis.Size = new Size(214, 20);
            ux_excludeBevFcvFromAnalysis.TabIndex = 8;
            ux_excludeBevFcvFromAnalysis.Text = "Exclude BEV/FCV from analysis";
            // 
            // ux_commercialOpportunityCostSettingsPanel
            // 
            ux_commercialOpportunityCostSettingsPanel.AutoSize = true;
            ux_commercialOpportunityCostSettingsPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ux_commercialOpportunityCostSettingsPanel.Controls.Add(ux_commercialShareLDLabel);
            ux_commercialOpportunityCostSettingsPanel.Controls.Add(ux_commercialShareLD);
            ux_commercialOpportunityCostSettingsPanel.Enabled = false;
            ux_commercialOpportunityCostSettingsPanel.Location = new Point(32, 361);
            ux_commercialOpportunityCostSettingsPanel.Margin = new Padding(24, 0, 0, 4);
            ux_commercialOpportunityCostSettingsPanel.Name = "ux_commercialOpportunityCostSettingsPanel";
            ux_commercialOpportunityCostSettingsPanel.Size = new Size(313, 22);
            ux_commercialOpportunityCostSettingsPanel.TabIndex = 13;
            // 
            // ux_useDomesticOnlyUpstream
            // 
            ux_useDomesticOnlyUpstream.AutoSize = true;
            ux_useDomesticOnlyUpstream.FlatStyle = FlatStyle.Popup;
            ux_useDomesticOnlyUpstream.Location = new Point(16, 387);
            ux_useDomesticOnlyUpstream.Margin = new Padding(8, 0, 0, 4);
            ux_useDomesticOnlyUpstream.Name = "ux_useDomesticOnlyUpstream";
            ux_useDomesticOnlyUpstream.Size = new Size(355, 20);
            ux_useDomesticOnlyUpstream.TabIndex = 14;
            ux_useDomesticOnlyUpstream.Text = "Use domestic-only upstream rates for all emission calcs";
            // 
            // us_runtimeSettingsPanel
            // 
            us_runtimeSettingsPanel.AutoScroll = true;
            us_runtimeSettingsPanel.Controls.Add(ux_complianceSettingsPanel);
            us_runtimeSettingsPanel.Controls.Add(ux_demSettings);
            us_runtimeSettingsPanel.Dock = DockStyle.Fill;
            us_runtimeSettingsPanel.Location = new Point(0, 56);
            us_runtimeSettingsPanel.Margin = new Padding(0);
            us_runtimeSettingsPanel.Name = "us_runtimeSettingsPanel";
            us_runtimeSettingsPanel.Size = new Size(806, 483);
            us_runtimeSettingsPanel.TabIndex = 1;
            // 
            // ux_demSettings
            // 
            ux_demSettings.AutoSize = true;
            ux_demSettings.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ux_demSettings.Controls.Add(ux_enableDynamicEconomicModeling);
            ux_demSettings.Controls.Add(ux_demSalesEstimatorGroupBox);
            ux_demSettings.Controls.Add(ux_demDfsModelGroupBox);
            ux_demSettings.Controls.Add(ux_demIterationsPanel);
            ux_demSettings.Controls.Add(ux_demAdvancedSettingsGroupBox);
            ux_demSettings.FlowDirection = FlowDirection.TopDown;
            ux_demSettings.Location = new Point(379, 0);
            ux_demSettings.Margin = new Padding(0);
            ux_demSettings.Name = "ux_demSettings";
            ux_demSettings.Padding = new Padding(8);
            ux_demSettings.Size = new Size(392, 425);
            ux_demSettings.TabIndex = 2;
            // 
            // ux_enableDynamicEconomicModeling
            // 
            ux_enableDynamicEconomicModeling.AutoSize = true;
            ux_enableDynamicEconomicModeling.Checked = true;
            ux_enableDynamicEconomicModeling.CheckState = CheckState.Checked;
            ux_enableDynamicEconomicModeling.FlatStyle = FlatStyle.Popup;
            ux_enableDynamicEconomicModeling.Location = new Point(16, 8);
            ux_enableDynamicEconomicModeling.Margin = new Padding(8, 0, 0, 4);
            ux_enableDynamicEconomicModeling.Name = "ux_enableDynamicEconomicModeling";
            ux_enableDynamicEconomicModeling.Size = new Size(245, 20);
            ux_enableDynamicEconomicModeling.TabIndex = 0;
            ux_enableDynamicEconomicModeling.Text = "Enable Dynamic Economic Modeling";
            // 
            // ux_demSalesEstimatorGroupBox
            // 
            ux_demSalesEstimatorGroupBox.AutoSize = true;
            ux_demSalesEstimatorGroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ux_demSalesEstimatorGroupBox.Controls.Add(ux_demSalesEstimatorPanel);
            ux_demSalesEstimatorGroupBox.Location = new Point(8, 32);
            ux_demSalesEstimatorGroupBox.Margin = new Padding(0, 0, 0, 4);
            ux_demSalesEstimatorGroupBox.Name = "ux_demSalesEstimatorGroupBox";
            ux_demSalesEstimatorGroupBox.Padding = new Padding(2, 2, 8, 8);
            ux_demSalesEstimatorGroupBox.Size = new Size(376, 147);
            ux_demSalesEstimatorGroupBox.TabIndex = 1;
            ux_demSalesEstimatorGroupBox.TabStop = false;
            ux_demSalesEstimatorGroupBox.Text = "Select Sales Estimator to use";
            // 
            // ux_demSalesEstimatorPanel
            // 
            ux_demSalesEstimatorPanel.AutoSize = true;
            ux_demSalesEstimatorPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ux_demSalesEstimatorPanel.Controls.Add(ux_demSalesEstimatorFixedForecast);
            ux_demSalesEstimatorPanel.Controls.Add(ux_demSalesEstimatorUserDefined);
            ux_demSalesEstimatorPanel.Controls.Add(ux_demSalesEstimatorNominalForecast);
            ux_demSalesEstimatorPanel.Controls.Add(ux_demSalesEstimatorPriceElasticity);
            ux_demSalesEstimatorPanel.Controls.Add(ux_demSalesEstimatorPriceElasticityMultiplierPanel);
            ux_demSalesEstimatorPanel.FlowDirection = FlowDirection.TopDown;
            ux_demSalesEstimatorPanel.Location = new Point(2, 17);
            ux_demSalesEstimatorPanel.Margin = new Padding(0);
            ux_demSalesEstimatorPanel.Name = "ux_demSalesEstimatorPanel";
            ux_demSalesEstimatorPanel.Padding = new Padding(16, 4, 0, 0);
            ux_demSalesEstimatorPanel.Size = new Size(366, 122);
            ux_demSalesEstimatorPanel.TabIndex = 0;
            // 
            // ux_demSalesEstimatorFixedForecast
            // 
            ux_demSalesEstimatorFixedForecast.AutoSize = true;
            ux_demSalesEstimatorFixedForecast.FlatStyle = FlatStyle.Popup;
            ux_demSalesEstimatorFixedForecast.Location = new Point(24, 4);
            ux_demSalesEstimatorFixedForecast.Margin = new Padding(8, 0, 0, 4);
            ux_demSalesEstimatorFixedForecast.Name = "ux_demSalesEstimatorFixedForecast";
            ux_demSalesEstimatorFixedForecast.Size = new Size(113, 20);
            ux_demSalesEstimatorFixedForecast.TabIndex = 0;
            ux_demSalesEstimatorFixedForecast.Text = "Fixed Forecast";
            ux_demSalesEstimatorFixedForecast.UseVisualStyleBackColor = true;
            // 
            // ux_demSalesEstimatorUserDefined
            // 
            ux_demSalesEstimatorUserDefined.AutoSize = true;
            ux_demSalesEstimatorUserDefined.Checked = true;
            ux_demSalesEstimatorUserDefined.FlatStyle = FlatStyle.Popup;
            ux_demSalesEstimatorUserDefined.Location = new Point(24, 28);
            ux_demSalesEstimatorUserDefined.Margin = new Padding(8, 0, 0, 4);
            ux_demSalesEstimatorUserDefined.Name = "ux_demSalesEstimatorUserDefined";
            ux_demSalesEstimatorUserDefined.Size = new Size(159, 20);
            ux_demSalesEstimatorUserDefined.TabIndex = 1;
            ux_demSalesEstimatorUserDefined.TabStop = true;
            ux_demSalesEstimatorUserDefined.Text = "User Defined Forecast";
            ux_demSalesEstimatorUserDefined.UseVisualStyleBackColor = true;
            // 
            // ux_demSalesEstimatorNominalForecast
            // 
            ux_demSalesEstimatorNominalForecast.AutoSize = true;
            ux_demSalesEstimatorNominalForecast.FlatStyle = FlatStyle.Popup;
            ux_demSalesEstimatorNominalForecast.Location = new Point(24, 52);
            ux_demSalesEstimatorNominalForecast.Margin = new Padding(8, 0, 0, 4);
            ux_demSalesEstimatorNominalForecast.Name = "ux_demSalesEstimatorNominalForecast";
            ux_demSalesEstimatorNominalForecast.Size = new Size(130, 20);
            ux_demSalesEstimatorNominalForecast.TabIndex = 2;
            ux_demSalesEstimatorNominalForecast.Text = "Nominal Forecast";
            ux_demSalesEstimatorNominalForecast.UseVisualStyleBackColor = true;
            // 
            // ux_demSalesEstimatorPriceElasticity
            // 
            ux_demSalesEstimatorPriceElasticity.AutoSize = true;
            ux_demSalesEstimatorPriceElasticity.FlatStyle = FlatStyle.Popup;
            ux_demSalesEstimatorPriceElasticity.Location = new Point(24, 76);
            ux_demSalesEstimatorPriceElasticity.Margin = new Padding(8, 0, 0, 4);
            ux_demSalesEstimatorPriceElasticity.Name = "ux_demSalesEstimatorPriceElasticity";
            ux_demSalesEstimatorPriceElasticity.Size = new Size(342, 20);
            ux_demSalesEstimatorPriceElasticity.TabIndex = 3;
            ux_demSalesEstimatorPriceElasticity.Text = "Use Price Elasticity estimator for alternative scenarios";
            // 
            // ux_demDfsModelGroupBox
            // 
            ux_demDfsModelGroupBox.AutoSize = true;
            ux_demDfsModelGroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ux_demDfsModelGroupBox.Controls.Add(ux_demDfsModelPanel);
            ux_demDfsModelGroupBox.Location = new Point(8, 183);
            ux_demDfsModelGroupBox.Margin = new Padding(0, 0, 0, 4);
            ux_demDfsModelGroupBox.Name = "ux_demDfsModelGroupBox";
            ux_demDfsModelGroupBox.Padding = new Padding(2, 2, 8, 8);
            ux_demDfsModelGroupBox.Size = new Size(359, 147);
            ux_demDfsModelGroupBox.TabIndex = 2;
            ux_demDfsModelGroupBox.TabStop = false;
            ux_demDfsModelGroupBox.Text = "Select DFS Model to use";
            // 
            // ux_demDfsModelPanel
            // 
            ux_demDfsModelPanel.AutoSize = true;
            ux_demDfsModelPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ux_demDfsModelPanel.Controls.Add(ux_demDfsModelFixedShares);
            ux_demDfsModelPanel.Controls.Add(ux_demDfsModelUserDefined);
            ux_demDfsModelPanel.Controls.Add(ux_demDfsModelExperimental);
            ux_demDfsModelPanel.Controls.Add(ux_demDfsModelPriceElasticity);
            ux_demDfsModelPanel.Controls.Add(ux_demDfsModelPriceCoefficientPanel);
            ux_demDfsModelPanel.FlowDirection = FlowDirection.TopDown;
            ux_demDfsModelPanel.Location = new Point(2, 17);
            ux_demDfsModelPanel.Margin = new Padding(0);
            ux_demDfsModelPanel.Name = "ux_demDfsModelPanel";
            ux_demDfsModelPanel.Padding = new Padding(16, 4, 0, 0);
            ux_demDfsModelPanel.Size = new Size(349, 122);
            ux_demDfsModelPanel.TabIndex = 0;
            // 
            // ux_demDfsModelFixedShares
            // 
            ux_demDfsModelFixedShares.AutoSize = true;
            ux_demDfsModelFixedShares.FlatStyle = FlatStyle.Popup;
            ux_demDfsModelFixedShares.Location = new Point(24, 4);
            ux_demDfsModelFixedShares.Margin = new Padding(8, 0, 0, 4);
            ux_demDfsModelFixedShares.Name = "ux_demDfsModelFixedShares";
            ux_demDfsModelFixedShares.Size = new Size(136, 20);
            ux_demDfsModelFixedShares.TabIndex = 0;
            ux_demDfsModelFixedShares.Text = "Fixed Fleet Shares";
            ux_demDfsModelFixedShares.UseVisualStyleBackColor = true;
            // 
            // ux_demDfsModelUserDefined
            // 
            ux_demDfsModelUserDefined.AutoSize = true;
            ux_demDfsModelUserDefined.Checked = true;
            ux_demDfsModelUserDefined.FlatStyle = FlatStyle.Popup;
            ux_demDfsModelUserDefined.Location = new Point(24, 28);
            ux_demDfsModelUserDefined.Margin = new Padding(8, 0, 0, 4);
            ux_demDfsModelUserDefined.Name = "ux_demDfsModelUserDefined";
            ux_demDfsModelUserDefined.Size = new Size(149, 20);
            ux_demDfsModelUserDefined.TabIndex = 1;
            ux_demDfsModelUserDefined.TabStop = true;
            ux_demDfsModelUserDefined.Text = "User Defined Shares";
            ux_demDfsModelUserDefined.UseVisualStyleBackColor = true;
            // 
            // ux_demDfsModelExperimental
            // 
            ux_demDfsModelExperimental.AutoSize = true;
            ux_demDfsModelExperimental.FlatStyle = FlatStyle.Popup;
            ux_demDfsModelExperimental.Location = new Point(24, 52);
            ux_demDfsModelExperimental.Margin = new Padding(8, 0, 0, 4);
            ux_demDfsModelExperimental.Name = "ux_demDfsModelExperimental";
            ux_demDfsModelExperimental.Size = new Size(102, 20);
            ux_demDfsModelExperimental.TabIndex = 2;
            ux_demDfsModelExperimental.Text = "Experimental";
            ux_demDfsModelExperimental.UseVisualStyleBackColor = true;
            // 
            // ux_demDfsModelPriceElasticity
            // 
            ux_demDfsModelPriceElasticity.AutoSize = true;
            ux_demDfsModelPriceElasticity.FlatStyle = FlatStyle.Popup;
            ux_demDfsModelPriceElasticity.Location = new Point(24, 76);
            ux_demDfsModelPriceElasticity.Margin = new Padding(8, 0, 0, 4);
            ux_demDfsModelPriceElasticity.Name = "ux_demDfsModelPriceElasticity";
            ux_demDfsModelPriceElasticity.Size = new Size(325, 20);
            ux_demDfsModelPriceElasticity.TabIndex = 3;
            ux_demDfsModelPriceElasticity.Text = "Use Price Elasticity model for alternative scenarios";
            // 
            // ux_demIterationsPanel
            // 
            ux_demIterationsPanel.AutoSize = true;
            ux_demIterationsPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ux_demIterationsPanel.Controls.Add(ux_demIterationsLabel);
            ux_demIterationsPanel.Controls.Add(ux_demIterations);
            ux_demIterationsPanel.Location = new Point(8, 334);
            ux_demIterationsPanel.Margin = new Padding(0);
            ux_demIterationsPanel.Name = "ux_demIterationsPanel";
            ux_demIterationsPanel.Size = new Size(357, 26);
            ux_demIterationsPanel.TabIndex = 3;
            // 
            // ux_demIterationsLabel
            // 
            ux_demIterationsLabel.AutoSize = true;
            ux_demIterationsLabel.Location = new Point(8, 2);
            ux_demIterationsLabel.Margin = new Padding(8, 2, 0, 4);
            ux_demIterationsLabel.Name = "ux_demIterationsLabel";
            ux_demIterationsLabel.Size = new Size(241, 16);
            ux_demIterationsLabel.TabIndex = 0;
            ux_demIterationsLabel.Text = "Number of iterations for DFS/SR model:";
            // 
            // ux_demIterations
            // 
            ux_demIterations.BorderStyle = BorderStyle.FixedSingle;
            ux_demIterationsPanel.SetFlowBreak(ux_demIterations, true);
            ux_demIterations.Location = new Point(257, 0);
            ux_demIterations.Margin = new Padding(8, 0, 0, 4);
            ux_demIterations.MaxLength = 2;
            ux_demIterations.Name = "ux_demIterations";
            ux_demIterations.Size = new Size(100, 22);
            ux_demIterations.TabIndex = 1;
            ux_demIterations.TextAlign = HorizontalAlignment.Right;
            // 
            // ux_demAdvancedSettingsGroupBox
            // 
            ux_demAdvancedSettingsGroupBox.AutoSize = true;
            ux_demAdvancedSettingsGroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ux_demAdvancedSettingsGroupBox.Controls.Add(ux_demAdvancedSettingsPanel);
            ux_demAdvancedSettingsGroupBox.Location = new Point(8, 360);
            ux_demAdvancedSettingsGroupBox.Margin = new Padding(0, 0, 0, 4);
            ux_demAdvancedSettingsGroupBox.Name = "ux_demAdvancedSettingsGroupBox";
            ux_demAdvancedSettingsGroupBox.Padding = new Padding(2, 2, 8, 8);
            ux_demAdvancedSettingsGroupBox.Size = new Size(234, 53);
            ux_demAdvancedSettingsGroupBox.TabIndex = 4;
            ux_demAdvancedSettingsGroupBox.TabStop = false;
            ux_demAdvancedSettingsGroupBox.Text = "Advanced Settings";
            // 
            // ux_demAdvancedSettingsPanel
            // 
            ux_demAdvancedSettingsPanel.AutoSize = true;
            ux_demAdvancedSettingsPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ux_demAdvancedSettingsPanel.Controls.Add(ux_demDisableDynamicVmtModel);
            ux_demAdvancedSettingsPanel.FlowDirection = FlowDirection.TopDown;
            ux_demAdvancedSettingsPanel.Location = new Point(2, 17);
            ux_demAdvancedSettingsPanel.Margin = new Padding(0);
            ux_demAdvancedSettingsPanel.Name = "ux_demAdvancedSettingsPanel";
            ux_demAdvancedSettingsPanel.Padding = new Padding(16, 4, 0, 0);
            ux_demAdvancedSettingsPanel.Size = new Size(224, 28);
            ux_demAdvancedSettingsPanel.TabIndex = 0;
            // 
            // ux_demDisableDynamicVmtModel
            // 
            ux_demDisableDynamicVmtModel.AutoSize = true;
            ux_demDisableDynamicVmtModel.FlatStyle = FlatStyle.Popup;
            ux_demDisableDynamicVmtModel.Location = new Point(24, 4);
            ux_demDisableDynamicVmtModel.Margin = new Padding(8, 0, 0, 4);
            ux_demDisableDynamicVmtModel.Name = "ux_demDisableDynamicVmtModel";
            ux_demDisableDynamicVmtModel.Size = new Size(200, 20);
            ux_demDisableDynamicVmtModel.TabIndex = 0;
            ux_demDisableDynamicVmtModel.Text = "Disable Dynamic VMT model";
            // 
            // ux_toolTip
            // 
            ux_toolTip.IsBalloon = true;
            ux_toolTip.StripAmpersands = true;
            // 
            // RuntimeSettingsPanel
            // 
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(us_runtimeSettingsPanel);
            Controls.Add(ux_settingsProfilePanel);
            Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            Margin = new Padding(0);
            MinimumSize = new Size(752, 0);
            Name = "RuntimeSettingsPanel";
            Size = new Size(806, 539);
            ux_analysisStartYearPanel.ResumeLayout(false);
            ux_analysisStartYearPanel.PerformLayout();
            ux_alternativeStartYearPanel.ResumeLayout(false);
            ux_alternativeStartYearPanel.PerformLayout();
            ux_techStartYearPanel.ResumeLayout(false);
            ux_techStartYearPanel.PerformLayout();
            ux_analysisEndYearPanel.ResumeLayout(false);
            ux_analysisEndYearPanel.PerformLayout();
            ux_assumedPaybackMilesPanel.ResumeLayout(false);
            ux_assumedPaybackMilesPanel.PerformLayout();
            ux_scaleConsumerBenefitsPanel.ResumeLayout(false);
            ux_scaleConsumerBenefitsPanel.PerformLayout();
            ux_demSalesEstimatorPriceElasticityMultiplierPanel.ResumeLayout(false);
            ux_demSalesEstimatorPriceElasticityMultiplierPanel.PerformLayout();
            ux_demDfsModelPriceCoefficientPanel.ResumeLayout(false);
            ux_demDfsModelPriceCoefficientPanel.PerformLayout();
            ux_fatalityRateEstimatesGroupBox.ResumeLayout(false);
            ux_fatalityRateEstimatesGroupBox.PerformLayout();
            ux_fatalityRateEstimatesPanel.ResumeLayout(false);
            ux_fatalityRateEstimatesPanel.PerformLayout();
            ux_complianceProgramGroupBox.ResumeLayout(false);
            ux_complianceProgramGroupBox.PerformLayout();
            ux_complianceProgramPanel.ResumeLayout(false);
            ux_complianceProgramPanel.PerformLayout();
            ux_settingsProfilePanel.ResumeLayout(false);
            ux_settingsProfilePanel.PerformLayout();
            ux_complianceSettingsPanel.ResumeLayout(false);
            ux_complianceSettingsPanel.PerformLayout();
            ux_commercialOpportunityCostSettingsPanel.ResumeLayout(false);
            ux_commercialOpportunityCostSettingsPanel.PerformLayout();
            us_runtimeSettingsPanel.ResumeLayout(false);
            us_runtimeSettingsPanel.PerformLayout();
            ux_demSettings.ResumeLayout(false);
            ux_demSettings.PerformLayout();
            ux_demSalesEstimatorGroupBox.ResumeLayout(false);
            ux_demSalesEstimatorGroupBox.PerformLayout();
            ux_demSalesEstimatorPanel.ResumeLayout(false);
            ux_demSalesEstimatorPanel.PerformLayout();
            ux_demDfsModelGroupBox.ResumeLayout(false);
            ux_demDfsModelGroupBox.PerformLayout();
            ux_demDfsModelPanel.ResumeLayout(false);
            ux_demDfsModelPanel.PerformLayout();
            ux_demIterationsPanel.ResumeLayout(false);
            ux_demIterationsPanel.PerformLayout();
            ux_demAdvancedSettingsGroupBox.ResumeLayout(false);
            ux_demAdvancedSettingsGroupBox.PerformLayout();
            ux_demAdvancedSettingsPanel.ResumeLayout(false);
            ux_demAdvancedSettingsPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// The Application.Idle handler is removed by the Disposed event hooked in HookEvents, not
        /// here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns the tooltip created in InitializeComponent.
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The handle exists here, so AdjustLayout can do its first real pass if the panel is
            // visible. Text box widths are left as they are.
            AdjustLayout();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Each resize realigns against the new column widths. The reset inside AdjustLayout
            // keeps the offsets from piling up.
            AdjustLayout();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // Only a font change resizes the text boxes. Plain resizes keep their widths and only
            // realign them.
            AdjustLayout(true);
        }

        /// <summary>
        /// Aligns the controls in both columns to each column's current width. Local functions work
        /// on the Control array in each panel's Tag. With resizeTextBoxes true, the text boxes are
        /// first resized to the font.
        /// </summary>
        private void AdjustLayout(bool resizeTextBoxes = false)
        {
            // Handles one column panel: an optional resize, a reset to base margins and paddings,
            // then stretching of the group boxes and a push of each directly nested text box to
            // the right edge.
            void SetNewSize(Panel panel)
            {
                if (panel == null || panel.IsDisposed) return;
                // Tag holds the controls to align, set in PostInitialize. Until then this returns
                // without doing anything.
                Control[] controls = panel.Tag as Control[];
                if (controls == null) return;

                // Resize the textboxes
                if (resizeTextBoxes)
                    ResizeTextBoxes(controls);
                // Must run before the adjustment below, which adds to margin.Left. Without the
                // reset, each resize would add the offset again and the text boxes would drift
                // right.
                ResetPaddingsAndMargins(controls);
                // Adjust the controls' margin/padding according to the new max width
                int width = panel.Width;
                // Only group boxes and text boxes are acted on. Any other entry in the Tag array
                // is ignored.
                foreach (Control control in controls)
                {
                    if (control is GroupBox)
                    {
                        Padding padding = control.Padding;
                        // Stretches the box to the panel width minus 8, with at least 8 of right
                        // padding. For example, a 379-wide panel and a 230-wide box give 141.
                        padding.Right = Math.Max(8, width - 8 - control.Width);
                        // Padding is a struct, so the modified copy must be assigned back before
                        // it takes effect.
                        control.Padding = padding;
                    }
                    else if (control is TextBox)
                    {
                        // Only text boxes whose row panel sits directly in this panel are
                        // right-aligned. The multiplier and coefficient boxes sit one level
                        // deeper, inside group boxes, so they only get the reset margin of 8.
                        if (control.Parent?.Parent == panel)
                        {
                            Padding margin = control.Margin;
                            // Moves the box so its row ends 8 px short of the panel edge. For
                            // example, a 379-wide panel and a row whose right edge is at 366 grow
                            // the margin by 5.
                            margin.Left += width - control.Parent.Right - 8;
                            // Assigned back for the same reason as the group box padding.
                            control.Margin = margin;
                            // The row then fills the panel, so it must not wrap its box below the label.
                            ((FlowLayoutPanel)control.Parent).WrapContents = false;
                        }
                    }
                }
            }

            // Resize the textboxes according to the new font
            void ResizeTextBoxes(Control[] controls)
            {
                // Width becomes 4.5 times the height. A 22 px tall box becomes 99 px wide, and a
                // taller font gives a wider box.
                foreach (Control control in controls)
                {
                    if (control is TextBox)
                        control.Width = (int)(control.Height * 4.5);
                }
            }

            // Set the paddings and margins back to their base values (unadjusted)
            void ResetPaddingsAndMargins(Control[] controls)
            {
                // Text boxes go back to a left margin of 8 and group boxes to a right padding of 0
                // before SetNewSize computes the new values.
                foreach (Control control in controls)
                {
                    if (control is TextBox)
                    {
                        Padding margin = control.Margin;
                        margin.Left = 8;
                        control.Margin = margin;
                    }
                    else if (control is GroupBox)
                    {
                        Padding padding = control.Padding;
                        padding.Right = 0;
                        control.Padding = padding;
                    }
                }
            }

            // Before the handle exists, or while hidden, widths are not final. OnLoad and OnResize
            // run this again later.
            if (!IsHandleCreated || !Visible) return;
            // Layout is held while both columns change, and then one layout pass runs at
            // ResumeLayout(true).
            SuspendLayout();
            SetNewSize(ux_complianceSettingsPanel);
            SetNewSize(ux_demSettings);
            ResumeLayout(true);
        }

        /// <summary>
        /// Runs once from the constructor after InitializeComponent. It scales the font, sets up
        /// change tracking, captures the presets, hooks events, adds tooltips and last fills the
        /// Tag arrays that AdjustLayout reads.
        /// </summary>
        private void PostInitialize()
        {
            // AutoScaleMode is None, so DPI scaling is applied by hand here. The OnFontChanged
            // pass this triggers does nothing, because the Tag arrays are not assigned yet.
            Font = new Font("Microsoft Sans Serif", 9.75f * GlobalSettings.DPIScale, FontStyle.Regular, GraphicsUnit.Point, (byte)0);

            // The profile radios are removed from change tracking. The preset values they load
            // land in the other, tracked controls.
            AutoInitializeCheckChangesDetector(Controls);
            DeInitializeCheckChangesDetector(ux_settingsProfileLightDuty);
            DeInitializeCheckChangesDetector(ux_settingsProfileLdEis);
            DeInitializeCheckChangesDetector(ux_settingsProfileCustom);

            // The presets are captured once. The idle check and the profile radios both compare
            // against or load these instances.
            _defaultLdSettings = RuntimeSettings.DefaultSettings;
            _defaultLdEisSettings = RuntimeSettings.DefaultLdEisSettings;

            // Events are hooked after the presets are captured, because the profile handlers and
            // the idle check read those fields.
            HookEvents();
            AddToolTips();

            // Compliance column entries: two group boxes to stretch and seven text boxes to
            // right-align. Each of these text boxes sits in a row panel directly inside this
            // column.
            ux_complianceSettingsPanel.Tag = new Control[]
            {
                ux_complianceProgramGroupBox, ux_fatalityRateEstimatesGroupBox,
                ux_analysisStartYear, ux_alternativeStartYear, ux_techStartYear, ux_analysisEndYear, ux_assumedPaybackMiles,
                ux_consumerBenefitsScale, ux_commercialShareLD
            };
            // DEM column entries: three group boxes and three text boxes, of which only
            // ux_demIterations is right-aligned.
            ux_demSettings.Tag = new Control[]
            {
                ux_demSalesEstimatorGroupBox, ux_demDfsModelGroupBox, ux_demAdvancedSettingsGroupBox,
                ux_demSalesEstimatorPriceElasticityMultiplier, ux_demDfsModelPriceCoefficient, ux_demIterations
            };
        }

        /// <summary>
        /// Tooltip texts use \n to break the balloon into lines. Only the controls listed here get
        /// a tooltip.
        /// </summary>
        private void AddToolTips()
        {
            ux_toolTip.SetToolTip(ux_analysisStartYear, "Specifies the first model year the system will evaluate for compliance. This should\n" +
                                                        "typically correlate to the model year for which the baseline input fleet is defined.");
            ux_toolTip.SetToolTip(ux_alternativeStartYear, "Specifies the first model year the system will evaluate for compliance for alternative\n" +
                                                           "(non-baseline) scenarios. Any fleet improvements made during analysis of the baseline\n" +
                                                           "scenario will be inherited during evaluation of alternative scenarios for each model year\n" +
                                                           "prior to the alternative start year.");
            ux_toolTip.SetToolTip(ux_techStartYear, "Specifies the first model year when the system will begin evaluating technologies for\n" +
                                                    "application on vehicles. Prior to this year, the system will only determine manufacturers'\n" +
                                                    "compliance levels, generate available credits and fines owed, and use expiring credits\n" +
                                                    "(if credit trading is enabled) to offset compliance shortfalls as needed. Any non-expiring\n" +
                                                    "banked credits available prior to start of the analysis (which are specified as input for\n" +
                                                    "each manufacturer) will not be used for model years prior to this starting year.");
            ux_toolTip.SetToolTip(ux_analysisEndYear, "Specifies the last model year the system will evaluate for compliance.");
            ux_toolTip.SetToolTip(ux_excludeBevFcvFromAnalysis, "Specifies whether the model should remove all BEVs and FCVs from the industry fleet\n" +
                                                                "prior to start of analysis and disallow application of new BEVs or FCVs during modeling\n" +
                                                                "(including for the ZEV mandate).");
            ux_toolTip.SetToolTip(ux_demSalesEstimatorFixedForecast, "Specifies a sales estimator that projects a constant sales forecast into each future\n" +
                                                                     "model year, based on the initial sales volumes obtained from the product plan\n" +
                                                                     "industry data.");
            ux_toolTip.SetToolTip(ux_demSalesEstimatorUserDefined, "Specifies a sales estimator that relies on a user supplied annual sales forecast for\n" +
                                                                   "estimating the total vehicle sales in each future model year.");
            ux_toolTip.SetToolTip(ux_demSalesEstimatorNominalForecast, "Specifies a sales estimator that uses a macroeconomic model for dynamically estimating\n" +
                                                                       "the total vehicle sales in each future model year.");
            ux_toolTip.SetToolTip(ux_demSalesEstimatorPriceElasticity, "Specifies a sales estimator that forecasts the total vehicle sales in each future model year\n" +
                                                                       "in the action alternatives, based on the price elasticity effect with regard to the incremental\n" +
                                                                       "differences of regulatory costs, tax credits, and fuel savings occurring between the baseline\n" +
                                                                       "and the action alternative scenarios.\n\n" +
                                                                       "Note that for the baseline scenario, a sales estimator selected above will be used as a\n" +
                                                                       "reference to forecast the new vehicle sales.");
            ux_toolTip.SetToolTip(ux_demDfsModelFixedShares, "Specifies a DFS model that projects constant fleet shares into each future model year,\n" +
                                                             "based on the initial fleet shares obtained from the product plan industry data.");
            ux_toolTip.SetToolTip(ux_demDfsModelUserDefined, "Specifies a DFS model that relies on a user supplied annual light-duty car shares for\n" +
                                                             "estimating the fleet shares in each future model year.");
            ux_toolTip.SetToolTip(ux_demDfsModelExperimental, "Specifies a new macroeconomic DFS model that forecasts the fleet shares in each future\n" +
                                                              "model year in response to the differences in fuel economy, vehicle power, and curb weight\n" +
                                                              "occurring between the light-duty car and light-duty truck fleets.");
            ux_toolTip.SetToolTip(ux_demDfsModelPriceElasticity, "Specifies a DFS model that forecasts the fleet shares in each future model year in the\n" +
                                                                 "action alternatives, based on the price elasticity effect with regard to the incremental\n" +
                                                                 "differences of regulatory costs, tax credits, and fuel savings occurring between the\n" +
                                                                 "baseline and the action alternative scenarios, additionally taken as the differences\n" +
                                                                 "between the light-duty car and light-duty truck fleets.\n\n" +
                                                                 "Note that for the baseline scenario, a DFS model selected above will be used as a\n" +
                                                                 "reference to forecast the fleet shares.");
        }

        /// <summary>
        /// Wires the idle profile check, the underline of the profile strip, the linked year
        /// limits, the profile radios that load presets, and the checkboxes that enable their
        /// dependent controls.
        /// </summary>
        private void HookEvents()
        {
            // Runs on every idle tick. It rebuilds settings from the controls and picks the
            // profile radio that matches. Light-Duty is tested first, so it wins if both presets
            // are equal. Custom is enabled only when neither preset matches, so a user can never
            // pick Custom while the values still equal a preset. Application.Idle is static, so
            // the handler is removed when the panel is disposed.
            EventHandler idle = (sender, e) =>
            {
                // Skipped while FromRuntimeSettings is part-way through. Half-loaded controls
                // would match no preset and flip the profile to Custom.
                if (_updatingSettings) return;
                // A fresh instance is filled from the controls. Every field the presets differ in
                // must be written by ToRuntimeSettings, or the comparison sees that field's
                // construction value.
                RuntimeSettings runtimeSettings = new RuntimeSettings(false);
                // The controls are read into the fresh instance, not into _runtimeSettings, so the
                // idle check leaves the caller's object unchanged.
                ToRuntimeSettings(runtimeSettings);
                // A matching preset selects its radio. Setting Checked raises CheckedChanged only
                // when the value changes, so a radio that is already selected does not reload its
                // preset on every tick.
                if (runtimeSettings.CompareTo(_defaultLdSettings))
                {
                    ux_settingsProfileLightDuty.Checked = true;
                    // Custom is disabled again once the values match a preset.
                    ux_settingsProfileCustom.Enabled = false;
                }
                else if (runtimeSettings.CompareTo(_defaultLdEisSettings))
                {
                    ux_settingsProfileLdEis.Checked = true;
                    ux_settingsProfileCustom.Enabled = false;
                }
                else
                {
                    // Checking Custom clears the preset radios in the same panel. Nothing is
                    // loaded, since Custom has no handler.
                    ux_settingsProfileCustom.Checked = true;
                    ux_settingsProfileCustom.Enabled = true;
                }
            };
            Application.Idle += idle;
            Disposed += (sender, e) => Application.Idle -= idle;

            ux_settingsProfilePanel.Paint += (sender, e) =>
            {
                // Draws a line along the bottom of the profile strip, from the first radio's left
                // edge to the panel's right edge.
                int x1 = ux_settingsProfileLightDuty.Left, x2 = ux_settingsProfilePanel.Width, y2 = ux_settingsProfilePanel.Height - 1;
                // The line is drawn at Height - 1, the last pixel row inside the panel.
                e.Graphics.DrawLine(Pens.Black, x1, y2, x2, y2);
            };

            // All four year boxes share one handler, because a change to either the start year or
            // the end year moves the limits of the others.
            ux_analysisStartYear.TextChanged += AnalysisYears_TextChanged;
            ux_alternativeStartYear.TextChanged += AnalysisYears_TextChanged;
            ux_techStartYear.TextChanged += AnalysisYears_TextChanged;
            ux_analysisEndYear.TextChanged += AnalysisYears_TextChanged;

            // Only the radio being checked acts. The radio being cleared also raises
            // CheckedChanged, and the test ignores it.
            ux_settingsProfileLightDuty.CheckedChanged += (sender, e) =>
            {
                if (ux_settingsProfileLightDuty.Checked)
                    FromRuntimeSettings(_defaultLdSettings);
            };
            ux_settingsProfileLdEis.CheckedChanged += (sender, e) =>
            {
                if (ux_settingsProfileLdEis.Checked)
                    FromRuntimeSettings(_defaultLdEisSettings);
            };

            // Keeps the DEM controls in step with the checkbox. FromRuntimeSettings relies on this
            // when it sets the checkbox.
            ux_enableDynamicEconomicModeling.CheckedChanged += (sender, e) =>
            {
                bool enabled = ux_enableDynamicEconomicModeling.Checked;
                ux_demSalesEstimatorGroupBox.Enabled = enabled;
                ux_demDfsModelGroupBox.Enabled = enabled;
                ux_demIterationsLabel.Enabled = enabled;
                ux_demIterations.Enabled = enabled;
                ux_demAdvancedSettingsGroupBox.Enabled = enabled;
            };

            // The multiplier and coefficient rows start disabled in the designer and follow their
            // checkboxes from here on.
            ux_demSalesEstimatorPriceElasticity.CheckedChanged += (sender, e) =>
            {
                ux_demSalesEstimatorPriceElasticityMultiplierPanel.Enabled = ux_demSalesEstimatorPriceElasticity.Checked;
            };
            ux_demDfsModelPriceElasticity.CheckedChanged += (sender, e) =>
            {
                ux_demDfsModelPriceCoefficientPanel.Enabled = ux_demDfsModelPriceElasticity.Checked;
            };

            // The percent box starts disabled and follows its checkbox. Nothing clears its text
            // while it is disabled.
            ux_scaleConsumerBenefits.CheckedChanged += (sender, e) =>
            {
                ux_consumerBenefitsScale.Enabled = ux_scaleConsumerBenefits.Checked;
            };

            void ToggleCommercialOpportunityCostSettingsPanel(object sender, EventArgs e)
            {
                // The share box is needed by either opportunity-cost option, so it stays enabled
                // while at least one is checked.
                ux_commercialOpportunityCostSettingsPanel.Enabled = ux_calcImplicitOpportunityCost.Checked || ux_calcCommercialOpportunityCost.Checked;
            }

            // Both opportunity-cost checkboxes use the same handler, so the share row follows
            // whichever one changes.
            ux_calcCommercialOpportunityCost.CheckedChanged += ToggleCommercialOpportunityCostSettingsPanel;
            ux_calcImplicitOpportunityCost.CheckedChanged += ToggleCommercialOpportunityCostSettingsPanel;
        }

        /// <summary>
        /// Keeps the year limits linked. The start year is the minimum for the other three, and the
        /// end year is the maximum for the alternative and technology years. With a start of 2020
        /// and an end of 2030, both of those must fall within 2020..2030.
        /// </summary>
        private void AnalysisYears_TextChanged(object sender, EventArgs e)
        {
            // Looks up the registered numeric entry for each year box. Before SetInitialState
            // registers them, nu1 is null and the handler does nothing.
            NumericTextControl nu1 = FindNumericTextControl(ux_analysisStartYear);
            NumericTextControl nu2 = FindNumericTextControl(ux_alternativeStartYear);
            NumericTextControl nu3 = FindNumericTextControl(ux_techStartYear);
            NumericTextControl nu4 = FindNumericTextControl(ux_analysisEndYear);

            // Handles a start-year box that is not registered yet, or whose text is invalid. In
            // that case the limits are left as they were.
            if (nu1 != null && nu1.ValueValid)
            {
                // Reads the start year from the box text. With a start of 2020, the other three
                // boxes get a minimum of 2020.
                int minYear = Interaction.GetInt32(ux_analysisStartYear.Text);
                nu4.MinValue = minYear;
                nu2.MinValue = minYear;
                nu3.MinValue = minYear;
                // The end year is re-checked against the new minimum before it is read as the
                // maximum below.
                RefreshRegisteredTextControl(ux_analysisEndYear);
                // An end year that fails the new minimum, or cannot be read, leaves the previous
                // maximum on the alternative and technology boxes.
                if (nu4.ValueValid)
                {
                    int maxYear = Interaction.GetInt32(ux_analysisEndYear.Text);
                    nu2.MaxValue = maxYear;
                    nu3.MaxValue = maxYear;
                }
                // Re-checked last, so these boxes are validated against both the new minimum and
                // the new maximum.
                RefreshRegisteredTextControl(ux_alternativeStartYear);
                RefreshRegisteredTextControl(ux_techStartYear);
            }
        }

        /// <summary>
        /// Loads the controls first, then registers their limits. The year limits given here are
        /// only starting values; AnalysisYears_TextChanged keeps them up to date afterwards.
        /// </summary>
        public void SetInitialState(RuntimeSettings runtimeSettings)
        {
            // Kept for SaveChanges, which writes into this same object.
            _runtimeSettings = runtimeSettings;

            // On the first call, the text changes made here raise AnalysisYears_TextChanged while
            // the boxes are still unregistered, so no limits change during the load.
            FromRuntimeSettings(runtimeSettings);
            // No upper limit on the start year (NaN); the minimum is 2000.
            RegisterNumericTextControl(ux_analysisStartYear, runtimeSettings.AnalysisStartYear, 2000d, double.NaN,
                "The compliance modeling starting year should be greater than or equal to {MIN}.", true, "0");
            // The end year's minimum is the loaded start year. With a start of 2020, the end box
            // must be at least 2020, with no upper bound.
            RegisterNumericTextControl(ux_analysisEndYear, runtimeSettings.AnalysisEndYear, runtimeSettings.AnalysisStartYear, double.NaN,
                "The compliance modeling ending year should be greater than or equal to {MIN}.", true, "0");
            RegisterNumericTextControl(ux_techStartYear, runtimeSettings.TechStartYear,
                runtimeSettings.AnalysisStartYear, runtimeSettings.AnalysisEndYear,
                "The technology application starting year should be between {MIN} and {MAX}.", true, "0");
            RegisterNumericTextControl(ux_alternativeStartYear, runtimeSettings.AlternativeStartYear,
                runtimeSettings.AnalysisStartYear, runtimeSettings.AnalysisEndYear,
                "The alternative start year should be between {MIN} and {MAX}.", true, "0");
            // DFS/SR iterations accept 2 to 20, and the box's two-character limit fits that range.
            RegisterNumericTextControl(ux_demIterations, runtimeSettings.DfsSrIterations, 2d, 20d,
                "The Number of Iterations for the DFS/SR model should be between {MIN} and {MAX}.", true, "0");
            // The multiplier range is -3 to 1 with two decimals, and the coefficient below is -0.1
            // to 0 with seven decimals. These are the same formats FromRuntimeSettings writes.
            RegisterNumericTextControl(ux_demSalesEstimatorPriceElasticityMultiplier, runtimeSettings.PriceElasticitySalesEstimatorMultiplier, -3d, 1d,
                "The Price Elasticity Multiplier for the DFS/SR model should be between {MIN} and {MAX}.", true, "0.00");
            RegisterNumericTextControl(ux_demDfsModelPriceCoefficient, runtimeSettings.PriceElasticityDfsModelCoefficient, -0.1d, 0d,
                "The Price Coefficient for the DFS model should be between {MIN} and {MAX}.", true, "0.0000000");
            // Limits are in percent, 1..100, matching the text form of
            // SelectedConsumerBenefitsScale.
            RegisterNumericTextControl(ux_consumerBenefitsScale, 100d, 1d, 100d,
                "The Consumer Benefits Scale should be between {MIN} and {MAX}.", true, "0");
            // Payback miles range from 0 to 250000, and the box's seven-character limit holds the
            // largest value.
            RegisterNumericTextControl(ux_assumedPaybackMiles, 35000d, 0d, 250000d,
                "The Assumed Payback Miles should be between {MIN} and {MAX}.", true, "0");
            // A share, 0..1, shown with two decimals.
            RegisterNumericTextControl(ux_commercialShareLD, 0d, 0d, 1d,
                "The Commercial Share for light-duty vehicles should be between {MIN} and {MAX}.", true, "0.00");

            // Calls the base class directly, not the override. This ends the change tracking for
            // the freshly loaded values without writing the controls back into the settings.
            base.SaveChanges();
        }

        /// <summary>
        /// Writes into the same object passed to SetInitialState, so SetInitialState must run
        /// first. Nothing is written when no tracked control changed.
        /// </summary>
        public override void SaveChanges()
        {
            // With no tracked change, _runtimeSettings is left untouched and the base save is not
            // run.
            if (!SettingsChanged)
                return;

            // Every field that ToRuntimeSettings covers is overwritten, not only the fields that
            // changed.
            ToRuntimeSettings(_runtimeSettings);
            base.SaveChanges();
        }

        /// <summary>
        /// Copies each setting into its control. The order matters for the paired estimator and DFS
        /// setters, and the flag is cleared only at the end.
        /// </summary>
        private void FromRuntimeSettings(RuntimeSettings runtimeSettings)
        {
            // Raises the flag that makes the idle profile check stand down until every control
            // below is set.
            _updatingSettings = true;

            // Going through the property checks the matching compliance radio.
            SelectedComplianceProgram = runtimeSettings.ComplianceProgram;
            // Years are written as whole numbers. Once the boxes are registered, each assignment
            // raises AnalysisYears_TextChanged and may move the limits of the others.
            ux_analysisStartYear.Text = runtimeSettings.AnalysisStartYear.ToString("0");
            ux_techStartYear.Text = runtimeSettings.TechStartYear.ToString("0");
            ux_alternativeStartYear.Text = runtimeSettings.AlternativeStartYear.ToString("0");
            ux_analysisEndYear.Text = runtimeSettings.AnalysisEndYear.ToString("0");
            ux_allowCreditTrading.Checked = runtimeSettings.AllowCreditTrading;
            ux_capOffCycleCosts.Checked = runtimeSettings.CapOffCycleCosts;
            ux_innovativeTechAnalysis.Checked = runtimeSettings.UseInnovativeTechForLaborAnalysis;
            ux_excludeBevFcvFromAnalysis.Checked = runtimeSettings.ExcludeBevFcvFromAnalysis;

            // Its CheckedChanged handler also enables or disables the dependent group boxes and
            // the iteration box.
            ux_enableDynamicEconomicModeling.Checked = runtimeSettings.DynamicEconomicModeling;
            // For example, with SalesEstimator PriceElasticity and reference FixedForecast, this
            // setter checks the price-elasticity box and the next one checks Fixed Forecast, and
            // the checkbox stays checked.
            SelectedSalesEstimator = runtimeSettings.SalesEstimator;
            // Must follow the SalesEstimator assignment. Both setters drive the same radio
            // buttons, and this one leaves them showing the reference estimator. The
            // SalesEstimator value only adds the price-elasticity checkbox.
            SelectedReferenceSalesEstimator = runtimeSettings.ReferenceSalesEstimator;
            ux_demSalesEstimatorPriceElasticityMultiplier.Text = runtimeSettings.PriceElasticitySalesEstimatorMultiplier.ToString("0.00");
            SelectedDfsModel = runtimeSettings.DfsModel;
            // Same order rule as the sales estimator: the radios end on the reference DFS model.
            SelectedReferenceDfsModel = runtimeSettings.ReferenceDfsModel;
            ux_demDfsModelPriceCoefficient.Text = runtimeSettings.PriceElasticityDfsModelCoefficient.ToString("0.0000000");
            ux_demIterations.Text = runtimeSettings.DfsSrIterations.ToString("0");
            ux_demDisableDynamicVmtModel.Checked = runtimeSettings.DisableDynamicVmtModel;

            ux_assumedPaybackMiles.Text = runtimeSettings.AssumedPaybackMiles.ToString("0");
            SelectedFatalityRateEstimates = runtimeSettings.FatalityRateEstimates;
            // Sets both the checkbox and the percent text. The checkbox's handler then enables or
            // disables the box.
            SelectedConsumerBenefitsScale = runtimeSettings.ConsumerBenefitsScale;
            // Each of these two assignments raises the shared handler that enables the commercial
            // share row.
            ux_calcImplicitOpportunityCost.Checked = runtimeSettings.CalcImplicitOpportunityCost;
            ux_calcCommercialOpportunityCost.Checked = runtimeSettings.CalcCommercialOpportunityCost;
            ux_commercialShareLD.Text = runtimeSettings.CommercialShareLD.ToString("0.00");
            ux_useDomesticOnlyUpstream.Checked = runtimeSettings.UseDomesticOnlyUpstream;

            // From here on, the idle check resumes and re-selects the profile from the loaded
            // values.
            _updatingSettings = false;
        }

        /// <summary>
        /// Reads every control back into the given object. SaveChanges uses it with the stored
        /// instance, and the idle profile check uses it with a throwaway one.
        /// </summary>
        private void ToRuntimeSettings(RuntimeSettings runtimeSettings)
        {
            runtimeSettings.ComplianceProgram = SelectedComplianceProgram;
            runtimeSettings.AnalysisStartYear = Interaction.GetInt32(ux_analysisStartYear.Text);
            runtimeSettings.TechStartYear = Interaction.GetInt32(ux_techStartYear.Text);
            runtimeSettings.AlternativeStartYear = Interaction.GetInt32(ux_alternativeStartYear.Text);
            runtimeSettings.AnalysisEndYear = Interaction.GetInt32(ux_analysisEndYear.Text);
            runtimeSettings.AllowCreditTrading = ux_allowCreditTrading.Checked;
            runtimeSettings.CapOffCycleCosts = ux_capOffCycleCosts.Checked;
            runtimeSettings.UseInnovativeTechForLaborAnalysis = ux_innovativeTechAnalysis.Checked;
            runtimeSettings.ExcludeBevFcvFromAnalysis = ux_excludeBevFcvFromAnalysis.Checked;

            // Written whatever its state. The DEM choices below are saved even while this checkbox
            // has them disabled.
            runtimeSettings.DynamicEconomicModeling = ux_enableDynamicEconomicModeling.Checked;
            // Both the effective estimator and the reference estimator are stored. With the
            // price-elasticity box checked, the first is PriceElasticity and the second is the
            // checked radio.
            runtimeSettings.SalesEstimator = SelectedSalesEstimator;
            runtimeSettings.ReferenceSalesEstimator = SelectedReferenceSalesEstimator;
            runtimeSettings.PriceElasticitySalesEstimatorMultiplier = Interaction.GetDouble(ux_demSalesEstimatorPriceElasticityMultiplier.Text);
            runtimeSettings.DfsModel = SelectedDfsModel;
            runtimeSettings.ReferenceDfsModel = SelectedReferenceDfsModel;
            runtimeSettings.PriceElasticityDfsModelCoefficient = Interaction.GetDouble(ux_demDfsModelPriceCoefficient.Text);
            // Has no control on this panel and is always written with this value.
            runtimeSettings.DfsSrAggregationMode = AggregationMode.ByBaselineRegClass;
            runtimeSettings.DfsSrIterations = Interaction.GetInt32(ux_demIterations.Text);
            runtimeSettings.DisableDynamicVmtModel = ux_demDisableDynamicVmtModel.Checked;

            // Payback miles are stored as a double, although the box shows whole numbers.
            runtimeSettings.AssumedPaybackMiles = Interaction.GetDouble(ux_assumedPaybackMiles.Text);
            runtimeSettings.FatalityRateEstimates = SelectedFatalityRateEstimates;
            // Stored as a fraction, and 1 when the scale checkbox is clear.
            runtimeSettings.ConsumerBenefitsScale = SelectedConsumerBenefitsScale;
            runtimeSettings.CalcImplicitOpportunityCost = ux_calcImplicitOpportunityCost.Checked;
            runtimeSettings.CalcCommercialOpportunityCost = ux_calcCommercialOpportunityCost.Checked;
            runtimeSettings.CommercialShareLD = Interaction.GetDouble(ux_commercialShareLD.Text);
            runtimeSettings.UseDomesticOnlyUpstream = ux_useDomesticOnlyUpstream.Checked;
        }

        /// <summary>
        /// Maps the three compliance radios to ComplianceProgram. A CO2 value selects CO-2, and a
        /// value that is neither combined nor CO2 selects CAFE.
        /// </summary>
        private ComplianceProgram SelectedComplianceProgram
        {
            // Both is tested first; CAFE is the fallback when no other radio is checked.
            get => ux_complianceProgramBoth.Checked ? ComplianceProgram.CAFEAndCO2 :
                    ux_complianceProgramCO2.Checked ? ComplianceProgram.CO2 : ComplianceProgram.CAFE;
            set
            {
                // Tested first, so a combined value lands on the Both button.
                if (value.IsCAFEAndCO2())
                    ux_complianceProgramBoth.Checked = true;
                else if (value.IsCO2())
                    ux_complianceProgramCO2.Checked = true;
                else
                    ux_complianceProgramCAFE.Checked = true;
            }
        }

        /// <summary>
        /// Low and High are tested through their radios. With neither one checked, the getter
        /// returns Average.
        /// </summary>
        private Estimates SelectedFatalityRateEstimates
        {
            get => ux_fatalityRateLow.Checked ? Estimates.Low :
                    ux_fatalityRateHigh.Checked ? Estimates.High : Estimates.Average;
            set
            {
                // Any value other than Low or High selects Average.
                if (value == Estimates.Low)
                    ux_fatalityRateLow.Checked = true;
                else if (value == Estimates.High)
                    ux_fatalityRateHigh.Checked = true;
                else
                    ux_fatalityRateAverage.Checked = true;
            }
        }

        /// <summary>
        /// Round trip example: 0.5 checks the box and shows 50, and reading back with the box
        /// checked gives 50 / 100 = 0.5.
        /// </summary>
        private double SelectedConsumerBenefitsScale
        {
            // Stored as a fraction, shown as a percent. When the box is unchecked, 1 is returned
            // whatever the text says; "75" with the box checked gives 0.75.
            get => ux_scaleConsumerBenefits.Checked ? Interaction.GetDouble(ux_consumerBenefitsScale.Text) / 100 : 1d;
            set
            {
                // The box is checked only when the value is not exactly 1. For example, 0.75 shows
                // "75" checked, and 1 shows "100" unchecked.
                ux_scaleConsumerBenefits.Checked = value != 1d;
                // The text is written even when the value is 1, so the disabled box shows 100.
                ux_consumerBenefitsScale.Text = (value * 100).ToString("0");
            }
        }

        /// <summary>
        /// Effective sales estimator. The Fixed Forecast radio with the checkbox clear returns
        /// FixedForecast. Checking the box returns PriceElasticity while the radio still holds
        /// Fixed Forecast.
        /// </summary>
        private SalesEstimator SelectedSalesEstimator
        {
            // The price-elasticity checkbox overrides the radios. The radios then give only the
            // reference estimator.
            get => ux_demSalesEstimatorPriceElasticity.Checked ? SalesEstimator.PriceElasticity :
                    ux_demSalesEstimatorFixedForecast.Checked ? SalesEstimator.FixedForecast :
                    ux_demSalesEstimatorNominalForecast.Checked ? SalesEstimator.NominalForecast : SalesEstimator.UserDefinedForecast;
            // For PriceElasticity no radio is changed, so the radios keep their earlier state
            // until SelectedReferenceSalesEstimator sets them.
            set
            {
                // Any value not listed falls to the price-elasticity checkbox, which is cleared for
                // the others.
                ux_demSalesEstimatorPriceElasticity.Checked = false;
                switch (value)
                {
                    case SalesEstimator.FixedForecast:
                        ux_demSalesEstimatorFixedForecast.Checked = true;
                        break;
                    case SalesEstimator.UserDefinedForecast:
                        ux_demSalesEstimatorUserDefined.Checked = true;
                        break;
                    case SalesEstimator.NominalForecast:
                        ux_demSalesEstimatorNominalForecast.Checked = true;
                        break;
                    case SalesEstimator.PriceElasticity:
                    default:
                        ux_demSalesEstimatorPriceElasticity.Checked = true;
                        break;
                }
            }
        }

        /// <summary>
        /// The radio choice alone, which the price-elasticity tooltip describes as the reference
        /// for the baseline scenario.
        /// </summary>
        private SalesEstimator SelectedReferenceSalesEstimator
        {
            // Ignores the price-elasticity checkbox. User Defined is the fallback when neither
            // other radio is checked.
            get => ux_demSalesEstimatorFixedForecast.Checked ? SalesEstimator.FixedForecast :
                    ux_demSalesEstimatorNominalForecast.Checked ? SalesEstimator.NominalForecast : SalesEstimator.UserDefinedForecast;
            // Leaves the price-elasticity checkbox alone, so it can follow SelectedSalesEstimator
            // without undoing that choice.
            set
            {
                switch (value)
                {
                    case SalesEstimator.FixedForecast:
                        ux_demSalesEstimatorFixedForecast.Checked = true;
                        break;
                    case SalesEstimator.NominalForecast:
                        ux_demSalesEstimatorNominalForecast.Checked = true;
                        break;
                    case SalesEstimator.UserDefinedForecast:
                    default:
                        ux_demSalesEstimatorUserDefined.Checked = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Effective DFS model. The Fixed Fleet Shares radio together with the checked box gives
        /// PriceElasticity.
        /// </summary>
        private DfsModel SelectedDfsModel
        {
            // The checkbox overrides the radios, as for the sales estimator.
            get => ux_demDfsModelPriceElasticity.Checked ? DfsModel.PriceElasticity :
                    ux_demDfsModelFixedShares.Checked ? DfsModel.FixedFleetShares :
                    ux_demDfsModelExperimental.Checked ? DfsModel.Experimental : DfsModel.UserDefinedShares;
            // For PriceElasticity no radio changes, as with the sales estimator.
            set
            {
                // Any value not listed falls to the price-elasticity checkbox, which is cleared for
                // the others.
                ux_demDfsModelPriceElasticity.Checked = false;
                switch (value)
                {
                    case DfsModel.FixedFleetShares:
                        ux_demDfsModelFixedShares.Checked = true;
                        break;
                    case DfsModel.UserDefinedShares:
                        ux_demDfsModelUserDefined.Checked = true;
                        break;
                    case DfsModel.Experimental:
                        ux_demDfsModelExperimental.Checked = true;
                        break;
                    case DfsModel.PriceElasticity:
                    default:
                        ux_demDfsModelPriceElasticity.Checked = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Radio choice only. The price-elasticity checkbox is ignored.
        /// </summary>
        private DfsModel SelectedReferenceDfsModel
        {
            // User Defined Shares is the fallback when neither other radio is checked.
            get => ux_demDfsModelFixedShares.Checked ? DfsModel.FixedFleetShares :
                    ux_demDfsModelExperimental.Checked ? DfsModel.Experimental : DfsModel.UserDefinedShares;
            // Leaves the checkbox alone, so calling it after SelectedDfsModel keeps a
            // price-elasticity choice.
            set
            {
                switch (value)
                {
                    case DfsModel.FixedFleetShares:
                        ux_demDfsModelFixedShares.Checked = true;
                        break;
                    case DfsModel.Experimental:
                        ux_demDfsModelExperimental.Checked = true;
                        break;
                    case DfsModel.UserDefinedShares:
                    default:
                        ux_demDfsModelUserDefined.Checked = true;
                        break;
                }
            }
        }
    }
}
