/*
 * Shows a dialog for editing the session's compliance, input, output and runtime settings on four
 * panels. The panels are stacked in one area and chosen from a tree on the left. On load, the
 * panels are seeded from the session and Application.Idle is hooked; every idle pass then matches
 * the input panel's sections to the selected compliance model, checks all panels for messages and
 * changes, and enables or disables Save. Save tells each changed panel to save, but input data
 * reaches the session later, in the ParsingChanged handler, once the input panel is no longer
 * parsing. Closing is refused while saving or parsing, and it removes the custom runtime settings
 * of models the session does not use.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

using Garvirel.Cafe.Model;
using Garvirel.Cafe.UI.Panels;

using Data = Garvirel.Cafe.Data;
using EIS = Garvirel.Cafe.EIS;
using MC = Garvirel.Cafe.MonteCarlo;
using Optimization = Garvirel.Cafe.Optimization;

namespace Garvirel.Cafe.UI
{
    /// <summary>
    /// Provides the user interface to change the modeling settings.
    /// </summary>
    public class ManageModelingSettings : Form
    {
        #region Private Variables

        /// <summary>
        /// These controls are created in InitializeComponent. ux_settingsPanel hosts the title
        /// label and all four panels, laid on top of one another.
        /// </summary>
        private TreeView ux_navigation;
        private Panel ux_settingsPanel;
        private Label ux_titleLabel;
        private Panel ux_toolbarPanel;
        private RichTextBox ux_status;
        private Button ux_save;
        private Button ux_close;

        /// <summary>
        /// Created in InitializeUI, which runs before the session is stored.
        /// </summary>
        private Panels _panels;

        /// <summary>
        /// _inputParsing mirrors InputPanel.Parsing. _inputSaving is set by Save when the input
        /// panel had changes and is cleared once its data has been copied into the session. _saving
        /// is true while Save_Click runs. Any of the three makes OnClosing cancel the close.
        /// </summary>
        private bool _inputParsing;
        private bool _inputSaving;
        private bool _saving;

        private Session _session;

        /// <summary>
        /// Year range of the session's industry data, or a made-up range when no data is loaded.
        /// </summary>
        private int _minYear;
        private int _maxYear;

        #endregion

        /// <summary>
        /// Creates a new ModelingSettingsForm.
        /// </summary>
        /// <param name="session">The session.</param>
        public ManageModelingSettings(Session session)
        {
            // InitializeUI sizes the panels from ux_settingsPanel, so it has to run after
            // InitializeComponent.
            InitializeComponent();
            InitializeUI();

            _session = session;
            _inputParsing = false;
            _inputSaving = false;
            _saving = false;

            Data.Industry info = session.Data;

            //
            // If data values are unavailable, make up some reasonable ones.
            //
            if (info == null)
            {
                // This gives a fallback span starting five years before the current year; when the
                // clock reads year Y, the range is Y-5 through Y+45.
                _minYear = DateTime.Now.Year - 5;
                _maxYear = _minYear + 50;
            }
            else
            {
                _minYear = info.MinYear.Year;
                _maxYear = info.MaxYear.Year;
            }
        }

        /// <summary>
        /// Releases the resources used for the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only delegates to the base form, which disposes its child controls, including the
            // panels added to ux_settingsPanel.
            base.Dispose(disposing);
        }

        #region InitializeComponent
        /// <summary>
        /// Builds the layout: the tree is docked left, the toolbar with the status box, Save and
        /// Close is docked at the bottom, and the settings area fills the rest. Save is the
        /// AcceptButton, so Enter triggers it. Close is the CancelButton with DialogResult Cancel,
        /// so Escape also closes the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            this.ux_navigation = new System.Windows.Forms.TreeView();
            this.ux_settingsPanel = new System.Windows.Forms.Panel();
            this.ux_titleLabel = new System.Windows.Forms.Label();
            this.ux_toolbarPanel = new System.Windows.Forms.Panel();
            this.ux_close = new System.Windows.Forms.Button();
            this.ux_save = new System.Windows.Forms.Button();
            this.ux_status = new System.Windows.Forms.RichTextBox();
            this.ux_settingsPanel.SuspendLayout();
            this.ux_toolbarPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // ux_navigation
            // 
            this.ux_navigation.Dock = System.Windows.Forms.DockStyle.Left;
            this.ux_navigation.FullRowSelect = true;
            this.ux_navigation.HideSelection = false;
            this.ux_navigation.HotTracking = true;
            this.ux_navigation.ImageIndex = -1;
            this.ux_navigation.Location = new System.Drawing.Point(0, 0);
            this.ux_navigation.Name = "ux_navigation";
            this.ux_navigation.SelectedImageIndex = -1;
            this.ux_navigation.ShowRootLines = false;
            this.ux_navigation.Size = new System.Drawing.Size(168, 375);
            this.ux_navigation.TabIndex = 0;
            this.ux_navigation.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.Navigation_AfterSelect);
            // 
            // ux_settingsPanel
            // 
            this.ux_settingsPanel.AutoScroll = true;
            this.ux_settingsPanel.Controls.Add(this.ux_titleLabel);
            this.ux_settingsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ux_settingsPanel.Location = new System.Drawing.Point(168, 0);
            this.ux_settingsPanel.Name = "ux_settingsPanel";
            this.ux_settingsPanel.Size = new System.Drawing.Size(426, 295);
            this.ux_settingsPanel.TabIndex = 1;
            // 
            // ux_titleLabel
            // 
            this.ux_titleLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ux_titleLabel.Location = new System.Drawing.Point(8, 8);
            this.ux_titleLabel.Name = "ux_titleLabel";
            this.ux_titleLabel.Size = new System.Drawing.Size(400, 24);
            this.ux_titleLabel.TabIndex = 0;
            this.ux_titleLabel.Text = "Modeling Settings";
            // 
            // ux_toolbarPanel
            // 
            this.ux_toolbarPanel.Controls.Add(this.ux_close);
            this.ux_toolbarPanel.Controls.Add(this.ux_save);
            this.ux_toolbarPanel.Controls.Add(this.ux_status);
            this.ux_toolbarPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ux_toolbarPanel.Location = new System.Drawing.Point(168, 295);
            this.ux_toolbarPanel.Name = "ux_toolbarPanel";
            this.ux_toolbarPanel.Size = new System.Drawing.Size(426, 80);
            this.ux_toolbarPanel.TabIndex = 2;
            // 
            // ux_close
            // 
            this.ux_close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ux_close.BackColor = System.Drawing.SystemColors.Control;
            this.ux_close.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ux_close.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.ux_close.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ux_close.ForeColor = System.Drawing.Color.Red;
            this.ux_close.Location = new System.Drawing.Point(368, 16);
            this.ux_close.Name = "ux_close";
            this.ux_close.Size = new System.Drawing.Size(48, 48);
            this.ux_close.TabIndex = 2;
            this.ux_close.Text = "Close";
            this.ux_close.Click += new System.EventHandler(this.Close_Click);
            // 
            // ux_save
            // 
            this.ux_save.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ux_save.BackColor = System.Drawing.SystemColors.Control;
            this.ux_save.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.ux_save.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ux_save.ForeColor = System.Drawing.Color.Green;
            this.ux_save.Location = new System.Drawing.Point(312, 16);
            this.ux_save.Name = "ux_save";
            this.ux_save.Size = new System.Drawing.Size(48, 48);
            this.ux_save.TabIndex = 1;
            this.ux_save.Text = "Save";
            this.ux_save.Click += new System.EventHandler(this.Save_Click);
            // 
            // ux_status
            // 
            this.ux_status.BackColor = System.Drawing.SystemColors.Control;
            this.ux_status.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ux_status.Location = new System.Drawing.Point(8, 8);
            this.ux_status.Name = "ux_status";
            this.ux_status.ReadOnly = true;
            this.ux_status.Size = new System.Drawing.Size(296, 64);
            this.ux_status.TabIndex = 0;
            this.ux_status.Text = "";
            // 
            // ManageModelingSettings
            // 
            this.AcceptButton = this.ux_save;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.CancelButton = this.ux_close;
            this.ClientSize = new System.Drawing.Size(594, 375);
            this.Controls.Add(this.ux_settingsPanel);
            this.Controls.Add(this.ux_toolbarPanel);
            this.Controls.Add(this.ux_navigation);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ManageModelingSettings";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Modeling Settings";
            this.ux_settingsPanel.ResumeLayout(false);
            this.ux_toolbarPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region Control Events

        protected override void OnLoad( EventArgs e )
        {
            base.OnLoad( e );

            // Save is hidden while the session is running, and the idle handler also keeps it
            // disabled then.
            ux_save.Visible = !_session.Running;

            // All three custom runtime settings types are registered before the panels read the
            // session settings, whichever model is selected. OnClosing removes those that the
            // session's compliance model does not use.
            _session.Settings.AddCustomRuntimeSettings(typeof(Optimization.Settings.OptimizationSettings), false);
            _session.Settings.AddCustomRuntimeSettings(typeof(EIS.Settings.EISSettings), false);
            _session.Settings.AddCustomRuntimeSettings(typeof(MC.Settings.MonteCarloSettings), false);

            // Subscribed before the input panel is initialized, so a ParsingChanged raised during
            // its SetInitialState already reaches the handler.
            _panels.InputPanel.ParsingChanged += new EventHandler(InputPanel_ParsingChanged);
            
            _panels.GeneralCompliancePanel.SetInitialState(
                Cafe2d.ComplianceTypes, _session.Compliance);
            _panels.InputPanel.SetInitialState(
                _session.Settings.InputSettings, (EIS.Settings.EISSettings)_session.Settings.GetRuntimeSettings(typeof(EIS.Settings.EISSettings)));
            _panels.OutputPanel.SetInitialState( _session.Settings.OutputSettings );
            _panels.RuntimeSettingsPanel.SetInitialState(_session.Settings.RuntimeSettings);

            // The compliance panel is shown first.
            SelectPanel( 0 );

            // Applies the same visibility rules as ModelingSettings_Idle, so the input panel shows
            // the right sections before the first idle pass.
            ICompliance comp = _panels.GeneralCompliancePanel.SelectedCompliance;

            bool showEISPanels = comp is EIS.Model.EISModel;
            _panels.InputPanel.ShowEISParameters = showEISPanels;
            _panels.InputPanel.ShowEISTailpipeEmissions = showEISPanels;

            RequiredModelInputs reqInputs = comp.RequiredModelInputs;
            // Each test is true only when every bit of the wanted flag is set in reqInputs.
            _panels.InputPanel.ShowMarketData = (reqInputs & RequiredModelInputs.MarketData) == RequiredModelInputs.MarketData;
            _panels.InputPanel.ShowTechnologies = (reqInputs & RequiredModelInputs.Technologies) == RequiredModelInputs.Technologies;
            _panels.InputPanel.ShowParameters = (reqInputs & RequiredModelInputs.Parameters) == RequiredModelInputs.Parameters;
            _panels.InputPanel.ShowTailpipeEmissions = (reqInputs & RequiredModelInputs.TailpipeEmissions) == RequiredModelInputs.TailpipeEmissions;
            _panels.InputPanel.ShowScenarios = (reqInputs & RequiredModelInputs.Scenarios) == RequiredModelInputs.Scenarios;

            Application.Idle += new EventHandler(ModelingSettings_Idle);
        }

        protected override void OnClosing( CancelEventArgs e )
        {
            // Cancelling keeps the form open while a save or an input parse is in progress. In
            // that case the event handlers stay hooked and the runtime settings stay registered.
            if( this._saving || this._inputParsing || this._inputSaving )
            {
                e.Cancel = true;

                return;
            }

            // Removing a newly created delegate works because delegates compare equal by target
            // and method. Application.Idle is static, so without the unhook below it would keep
            // calling into the closed form.
            _panels.InputPanel.ParsingChanged -= new EventHandler(InputPanel_ParsingChanged);

            Application.Idle -= new EventHandler(ModelingSettings_Idle);

            // Decided by the session's compliance model, which is the one last saved, not the
            // panel's current selection. A selection that was never saved does not keep its
            // model's settings.
            bool optModel = _session.Compliance is Optimization.Model.OptimizationModel;
            bool eisModel = _session.Compliance is EIS.Model.EISModel;
            bool mcModel = _session.Compliance is MC.Model.MonteCarloModel;

            if (!optModel)
            {
                _session.Settings.RemoveCustomRuntimeSettings(typeof(Optimization.Settings.OptimizationSettings));
            }

            if (!eisModel)
            {
                _session.Settings.RemoveCustomRuntimeSettings(typeof(EIS.Settings.EISSettings));
            }

            if (!mcModel)
            {
                _session.Settings.RemoveCustomRuntimeSettings(typeof(MC.Settings.MonteCarloSettings));
            }

            base.OnClosing( e );
        }

        #endregion

        #region Class PanelItem

        /// <summary>
        /// Represents an item in the Panels collection.
        /// </summary>
        private class PanelItem
        {
            /// <summary>
            /// Panels sets Enabled to true for each item. SelectPanel and the refresh and
            /// validation loops skip any item where it is false.
            /// </summary>
            public string Title;
            public TreeNode Node;
            public CafeUserControl Panel;
            public bool Enabled;

            public PanelItem( string title, TreeNode node, CafeUserControl panel, bool enabled )
            {
                Title = title;
                Node = node;
                Panel = panel;
                Enabled = enabled;
            }
        }

        #endregion

        #region Class Panels

        /// <summary>
        /// Provides access to the panels that are a part of the TreeView.
        /// </summary>
        private class Panels
        {
            //
            // Panel Names
            //
            public static readonly string[] PanelNames = new string[] 
            { 
                "General Compliance Settings", 
                "Input Settings", 
                "Output Settings", 
                "Runtime Settings"
            };

            /// <summary>
            /// Each item's index follows PanelNames: 0 compliance, 1 input, 2 output, 3 runtime.
            /// The switch below and the typed accessors both depend on this order.
            /// </summary>
            private PanelItem[] _items;
            private int _itemCount;

            public Panels( Point panelLocation, Size panelSize )
            {
                _itemCount = PanelNames.Length;
                _items = new PanelItem[_itemCount];

                //
                // Create the panels
                //
                for( int i = 0; i < _itemCount; i++ )
                {
                    TreeNode node = new TreeNode( PanelNames[i] );
                    CafeUserControl panel = null;
                    bool enabled = true;

                    // A name added to PanelNames needs a matching case here; otherwise panel stays
                    // null and setting Location throws.
                    switch( i )
                    {
                        case 0:
                            panel = new CompliancePanel();
                            break;
                        case 1:
                            panel = new InputPanel();
                            break;
                        case 2:
                            panel = new OutputPanel();
                            break;
                        case 3:
                            panel = new RuntimeSettingsPanel();
                            break;
                    }

                    // Every panel gets the same location and size, so they overlap and only the
                    // one brought to front is visible.
                    panel.Location = panelLocation;
                    // A panel scrolls within the area, so none keeps a minimum width beyond it.
                    panel.MinimumSize = Size.Empty;
                    panel.Size = panelSize;

                    _items[i] = new PanelItem( PanelNames[i], node, panel, enabled );
                }
            }

            /// <summary>
            /// There is no bounds check: an index outside 0 to ItemCount-1 throws from the array.
            /// </summary>
            public PanelItem this[int index]
            {
                get
                {
                    return _items[index];
                }
            }

            public int ItemCount
            {
                get
                {
                    return _itemCount;
                }
            }

            public PanelItem GeneralComplianceSettingsPanelItem
            {
                get
                {
                    return _items[0];
                }
            }

            public PanelItem InputSettingsPanelItem
            {
                get
                {
                    return _items[1];
                }
            }

            public PanelItem OutputSettingsPanelItem
            {
                get
                {
                    return _items[2];
                }
            }

            public PanelItem RuntimeSettingsPanelItem
            {
                get
                {
                    return _items[3];
                }
            }

            /// <summary>
            /// These casts hold only while the constructor's switch creates these types at these
            /// indexes.
            /// </summary>
            public CompliancePanel GeneralCompliancePanel
            {
                get
                {
                    return (CompliancePanel)_items[0].Panel;
                }
            }

            public InputPanel InputPanel
            {
                get
                {
                    return (InputPanel)_items[1].Panel;
                }
            }

            public OutputPanel OutputPanel
            {
                get
                {
                    return (OutputPanel)_items[2].Panel;
                }
            }

            public RuntimeSettingsPanel RuntimeSettingsPanel
            {
                get
                {
                    return (RuntimeSettingsPanel)_items[3].Panel;
                }
            }
        }

        #endregion

        #region Methods

        #region InitializeUI

        /// <summary>
        /// Initializes the user interface with the correct options and settings.
        /// </summary>
        private void InitializeUI()
        {
            // Panels start at y=24, while the title label spans y=8 to 32, so the two overlap by 8
            // pixels; SelectPanel therefore brings the label to front after the panel. Taking 32
            // off the height leaves 8 pixels free below each panel.
            _panels = new Panels( new Point( 0, 24 ), new Size( this.ux_settingsPanel.Width, this.ux_settingsPanel.Height - 32 ) );

            for( int i = 0; i < _panels.ItemCount; i++ )
            {
                ux_settingsPanel.Controls.Add( _panels[i].Panel );
            }

            // Nodes of disabled items are left out of the tree.
            RefreshNavigationTree();
        }

        #endregion

        #region RefreshNavigationTree
        /// <summary>
        /// Refreshes the navigation tree.
        /// </summary>
        private void RefreshNavigationTree()
        {
            // BeginUpdate and EndUpdate stop the tree from redrawing after each node change.
            ux_navigation.BeginUpdate();

            // The tree is rebuilt from scratch, so calling this again after Enabled values change
            // shows the current set of panels.
            this.ux_navigation.Nodes.Clear();

            //
            // Add all of the enabled nodes
            //
            for( int i = 0; i < _panels.ItemCount; i++ )
            {
                if( _panels[i].Enabled )
                {
                    this.ux_navigation.Nodes.Add( _panels[i].Node );
                }
            }

            ux_navigation.EndUpdate();
        } 
        #endregion

        #region RefreshStatusTextBox
        /// <summary>
        /// Refreshes the status text box.
        /// </summary>
        private void RefreshStatusTextBox()
        {
            string newText;
            Color color;

            int messagesCount = 0;
            int changedCount = 0;

            //
            // Pass one -- Determine if we have any messages
            //

            for( int i = 0; i < _panels.ItemCount; i++ )
            {
                if( _panels[i].Enabled )
                {
                    // A panel with messages is counted only as having messages, not also as
                    // changed.
                    if( _panels[i].Panel.Messages.HasMessages )
                    {
                        messagesCount++;
                    }
                    else if( _panels[i].Panel.SettingsChanged )
                    {
                        changedCount++;
                    }
                }
            }

            //
            // Pass Two - Display all of the messages in the status box
            //

            if( messagesCount > 0 )
            {
                // Each enabled panel's messages form one block ending in a newline.
                StringBuilder sb = new StringBuilder();

                for( int i = 0; i < _panels.ItemCount; i++ )
                {
                    if( _panels[i].Enabled && _panels[i].Panel.Messages.HasMessages )
                    {
                        sb.Append( _panels[i].Panel.Messages.ToString() );
                        sb.Append( '\n' );
                    }
                }

                newText = sb.ToString();
                color = Color.Red;
            }
            else
            {
                newText = string.Empty;
                color = Color.Black;
            }

            //
            // Assign the status box
            //

            if( ux_status.Text != newText )
            {
                // The text is assigned only when it differs, because this runs on every idle pass.
                // The colour always matches the text: red when there are messages, black when the
                // box is empty.
                ux_status.Text = newText;
                ux_status.ForeColor = color;
            }
        }

        #endregion

        #endregion

        #region Event Watchers

        /// <summary>
        /// Occurs when the application is in an idle state
        /// </summary>
        private void ModelingSettings_Idle( object sender, EventArgs e )
        {
            // Runs on every Application.Idle event while the form is open, so properties are
            // written only when their value must change. Save ends up enabled only when the
            // session is not running, no enabled panel has messages, and at least one enabled
            // panel has changes.
            bool isValid = true;
            bool settingsChanged = false;

            //
            // Enable or disable panels depending on the required
            // model inputs.
            //
            ICompliance comp = _panels.GeneralCompliancePanel.SelectedCompliance;
            bool showEISPanels = comp is EIS.Model.EISModel;

            if (showEISPanels && !_panels.InputPanel.ShowEISParameters)
            {
                _panels.InputPanel.ShowEISParameters = true;
            }
            else if( !showEISPanels && _panels.InputPanel.ShowEISParameters )
            {
                _panels.InputPanel.ShowEISParameters = false;
            }

            if (showEISPanels && !_panels.InputPanel.ShowEISTailpipeEmissions)
            {
                _panels.InputPanel.ShowEISTailpipeEmissions = true;
            }
            else if( !showEISPanels && _panels.InputPanel.ShowEISTailpipeEmissions )
            {
                _panels.InputPanel.ShowEISTailpipeEmissions = false;
            }

            RequiredModelInputs reqInputs = comp.RequiredModelInputs;
            bool showMarketData = (reqInputs & RequiredModelInputs.MarketData) == RequiredModelInputs.MarketData;
            bool showTechnologies = (reqInputs & RequiredModelInputs.Technologies) == RequiredModelInputs.Technologies;
            bool showParameters = (reqInputs & RequiredModelInputs.Parameters) == RequiredModelInputs.Parameters;
            bool showTailpipeEmissions = (reqInputs & RequiredModelInputs.TailpipeEmissions) == RequiredModelInputs.TailpipeEmissions;
            bool showScenarios = (reqInputs & RequiredModelInputs.Scenarios) == RequiredModelInputs.Scenarios;

            //
            // Update the tab page status
            //
            if( showMarketData && !_panels.InputPanel.ShowMarketData )
            {
                _panels.InputPanel.ShowMarketData = true;
            }
            else if( !showMarketData && _panels.InputPanel.ShowMarketData )
            {
                _panels.InputPanel.ShowMarketData = false;
            }

            if( showTechnologies && !_panels.InputPanel.ShowTechnologies )
            {
                _panels.InputPanel.ShowTechnologies = true;
            }
            else if( !showTechnologies && _panels.InputPanel.ShowTechnologies )
            {
                _panels.InputPanel.ShowTechnologies = false;
            }

            if( showParameters && !_panels.InputPanel.ShowParameters )
            {
                _panels.InputPanel.ShowParameters = true;
            }
            else if( !showParameters && _panels.InputPanel.ShowParameters )
            {
                _panels.InputPanel.ShowParameters = false;
            }

            if( showTailpipeEmissions && !_panels.InputPanel.ShowTailpipeEmissions )
            {
                _panels.InputPanel.ShowTailpipeEmissions = true;
            }
            else if( !showTailpipeEmissions && _panels.InputPanel.ShowTailpipeEmissions )
            {
                _panels.InputPanel.ShowTailpipeEmissions = false;
            }

            if( showScenarios && !_panels.InputPanel.ShowScenarios )
            {
                _panels.InputPanel.ShowScenarios = true;
            }
            else if( !showScenarios && _panels.InputPanel.ShowScenarios )
            {
                _panels.InputPanel.ShowScenarios = false;
            }

            //
            // Run through all of the panels and determine the 
            // validity of all of the panels
            //
            for( int i = 0; i < _panels.ItemCount; i++ )
            {
                // The loop stops at the first enabled panel with messages. settingsChanged no
                // longer matters then, since an invalid state keeps Save disabled.
                if( _panels[i].Enabled )
                {
                    if( _panels[i].Panel.Messages.HasMessages )
                    {
                        isValid = false;

                        break;
                    }
                    else if( _panels[i].Panel.SettingsChanged )
                    {
                        settingsChanged = true;
                    }
                }
            }

            //
            // Enable or Disable the OK & Save button
            //
            this.ux_save.Enabled = ( this._session.Running || !isValid ) ? false : settingsChanged;
            this.RefreshStatusTextBox();
        }

        #region Navigation Panel Movement
        /// <summary>
        /// Occurs when the user selects an item in the navigation tree.
        /// </summary>
        private void Navigation_AfterSelect( object sender, TreeViewEventArgs e )
        {
            // IndexOf returns -1 for a node that belongs to no panel, and SelectPanel ignores that
            // index.
            SelectPanel( IndexOf( e.Node ) );
        }
        #endregion

        private void InputPanel_ParsingChanged( object sender, EventArgs e )
        {
            // ParsingChanged can be raised on another thread. Invoke re-runs the handler on the UI
            // thread and waits for it to finish.
            if( this.InvokeRequired )
            {
                this.Invoke( new EventHandler( InputPanel_ParsingChanged ), sender, e );

                return;
            }

            InputPanel inputPanel = (InputPanel)_panels.InputSettingsPanelItem.Panel;

            _inputParsing = inputPanel.Parsing;

            // While parsing, the tree, the toolbar (Save and Close) and the window's control box
            // are disabled, so the user can neither switch panels nor close the form.
            bool enable = !_inputParsing;

            //
            // Do not allow the user to change panels during the Parsing() call
            //
            this.ux_navigation.Enabled = enable;

            //
            // Do not allow the form to close
            //
            this.ux_toolbarPanel.Enabled = enable;
            this.ControlBox = enable;

            //
            // Are we saving the input service?
            //
            if( _inputSaving && enable )
            {
                // This block runs only when Save marked the input panel for saving and parsing has
                // ended. Each parsed item that is non-null replaces the session's copy; a null
                // item leaves the session's value as it was.
                if (inputPanel.MarketData != null)
                {
                    this._session.Data = inputPanel.MarketData;
                }
                if (inputPanel.Technologies != null)
                {
                    _session.Settings.Technologies = inputPanel.Technologies;
                }
                if (inputPanel.Parameters != null)
                {
                    _session.Settings.Parameters = inputPanel.Parameters;
                }
                if (inputPanel.TailpipeEmissions != null)
                {
                    _session.Settings.TailpipeEmissions = inputPanel.TailpipeEmissions;
                }
                if (inputPanel.Scenarios != null)
                {
                    _session.Settings.Scenarios = inputPanel.Scenarios;
                }

                // EIS inputs go into the EIS runtime settings object, and only when the compliance
                // panel currently selects the EIS model.
                bool eis = 
                    ((CompliancePanel)_panels.GeneralComplianceSettingsPanelItem.Panel).SelectedCompliance is EIS.Model.EISModel;

                if (eis)
                {
                    EIS.Settings.EISSettings settings = (EIS.Settings.EISSettings)_session.Settings.GetRuntimeSettings(typeof(EIS.Settings.EISSettings));

                    if (inputPanel.EISParameters != null)
                    {
                        settings.EISParameters = inputPanel.EISParameters;
                    }
                    if (inputPanel.EISTailpipeEmissions != null)
                    {
                        settings.EISTailpipeEmissions = inputPanel.EISTailpipeEmissions;
                    }
                }

                //
                // Turn of saving service.
                //
                this._inputSaving = false;
            }
        }

        #region Save/Close Button Events
        /// <summary>
        /// Saves all of the user resources.
        /// </summary>
        private void Save_Click( object sender, EventArgs e )
        {
            // _saving blocks closing until the loop and the session update below have finished.
            this._saving = true;

            for( int i = 0; i < _panels.ItemCount; i++ )
            {
                // Unlike the idle checks, this loop does not test Enabled, so every panel with
                // changes is saved.
                if( _panels[i].Panel.SettingsChanged )
                {
                    if( _panels[i].Panel is InputPanel )
                    {
                        // Set before SaveChanges, so a ParsingChanged raised during or after the
                        // save sees the flag and copies the input data into the session.
                        this._inputSaving = true;
                    }

                    _panels[i].Panel.SaveChanges();
                }
            }

            // The compliance model is written back and SaveRequired is set on every Save, whether
            // or not any panel had changes.
            this._session.Compliance = ((CompliancePanel)_panels.GeneralComplianceSettingsPanelItem.Panel).Compliance;
            this._session.SaveRequired = true;

            this._saving = false;
        }

        /// <summary>
        /// Occurs when the user wants to close attempts to close the form.
        /// </summary>
        private void Close_Click( object sender, EventArgs e )
        {
            Close();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Selects the panel at the specified index.
        /// </summary>
        /// <param name="index">The index of the panel to select</param>
        public void SelectPanel( int index )
        {
            // Out-of-range indexes, including -1 from IndexOf, are ignored.
            if( index < 0 || index >= _panels.ItemCount )
            {
                return;
            }

            SelectPanel( _panels[index] );
        }

        /// <summary>
        /// Selects the specified panel.
        /// </summary>
        private void SelectPanel( PanelItem item )
        {
            //
            // Only enabled panels can be manipulated
            //
            if( item.Enabled == false )
            {
                return;
            }

            // Bringing the panel to front hides the other overlapping panels. The title label is
            // brought to front next so it stays above the panel's top edge.
            item.Panel.BringToFront();
            this.ux_titleLabel.BringToFront();

            // Keeps the tree selection in step when a panel is chosen by index, as OnLoad does.
            this.ux_navigation.SelectedNode = item.Node;
            this.ux_titleLabel.Text = item.Title;
        }

        /// <summary>
        /// Gets the index of the panel containing the node.
        /// </summary>
        /// <param name="node">The node to search for.</param>
        /// <returns>The index of the panel containing the specified node.</returns>
        private int IndexOf( TreeNode node )
        {
            // Compares node references, not node text, and returns -1 when no item owns the node.
            for( int i = 0; i < _panels.ItemCount; i++ )
            {
                if( _panels[i].Node == node )
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns the index of the panel in the Panels collection.
        /// </summary>
        /// <param name="panel">The panel to search for in the Panels.</param>
        /// <returns>The index of the specified panel.</returns>
        private int IndexOf( CafeUserControl panel )
        {
            // Compares panel references and returns -1 when the panel is not in the collection.
            for( int i = 0; i < _panels.ItemCount; i++ )
            {
                if( _panels[i].Panel == panel )
                {
                    return i;
                }
            }

            return -1;
        }

        #endregion
        #endregion
    }
}
