/*
 * A settings panel that lets the user pick seven spreadsheet input files and an optional shared
 * password, checks each choice by opening the workbook and matching its title, and on save parses
 * the chosen files into model data. Each slot is an index from 0 to 6 into parallel arrays for
 * visibility, parsed data, load failures and accepted titles. SetInitialState must run before
 * editing, because the change handlers compare against the settings objects it stores. Typing,
 * browsing and dropping all end in a text change that verifies the file. SaveChanges then loads it
 * and writes path and timestamp back, while a BeginParse/EndParse counter locks the inputs and
 * raises ParsingChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using Garvirel.Cafe.Data;
using Garvirel.Cafe.EIS.IO.InputParsers;
using Garvirel.Cafe.EIS.Settings;
using Garvirel.Cafe.IO;
using Garvirel.Cafe.IO.InputParsers;
using Garvirel.Cafe.Settings;
using Garvirel.Cafe.Utils;

namespace Garvirel.Cafe.UI.Panels
{
    /// <summary>
    /// The message list, the visual-tracking colour and flag, and the change snapshot behind
    /// base.SettingsChanged are not declared here and come from CafeUserControl; this class adds
    /// file checks and loading on top of them.
    /// </summary>
    public class InputPanel : CafeUserControl
    {
        #region Constants

        /// <summary>
        /// Number of input slots; every per-slot array is sized by it, and the slot IDs below must
        /// run from 0 to FileCount - 1.
        /// </summary>
        private const int FileCount = 7;

        /// <summary>
        /// Slot IDs double as array indexes and as row positions: ShowHideFilePaths stacks the rows
        /// in ID order, so renumbering a slot also moves its row on screen.
        /// </summary>
        private const int MarketDataID = 0;
        private const int TechnologiesID = 1;
        private const int ParametersID = 2;
        private const int TailpipeEmissionsID = 3;
        private const int ScenariosID = 4;
        private const int EISParametersID = 5;
        private const int EISTailpipeEmissionsID = 6;

        /// <summary>
        /// Accepted workbook titles per slot, indexed by slot ID; a file is taken for a slot when
        /// Interaction.StringCompareAny matches its title against the entries of that row. Both
        /// tailpipe rows accept two wordings.
        /// </summary>
        private static readonly string[][] DesiredTitles = new string[][]
        {
            new string[] { "CAFE Market Data",       },
            new string[] { "CAFE Technologies",      },
            new string[] { "CAFE Parameters",        },
            new string[] { "CAFE Tailpipe Emission Rates", "CAFE Tailpipe Emissions", },
            new string[] { "CAFE Scenarios",         },
            new string[] { "EIS Parameters",         },
            new string[] { "EIS Tailpipe Emission Rates",  "EIS Tailpipe Emissions", },
        };

        /// <summary>
        /// Slot names used in dialog titles and status messages, indexed by slot ID; slot 3, for
        /// example, gives "The specified Tailpipe Emission Rates file does not exist on disk."
        /// </summary>
        private static readonly string[] FriendlyTitles = new string[]
        {
            "Market-Data",
            "Technologies",
            "Parameters",
            "Tailpipe Emission Rates",
            "Scenarios",
            "EIS Parameters",
            "EIS Tailpipe Emission Rates",
        };

        #endregion

        #region Events

        /// <summary>
        /// Raised when the parse counter goes from 0 to 1 and again when it returns to 0, so
        /// listeners see one pair of events per outer parse however deeply the BeginParse calls
        /// nest.
        /// </summary>
        public event EventHandler ParsingChanged;

        #endregion

        #region Designer Members

        /// <summary>
        /// Each file slot has a caption label, a gray italic outdated label, a path box and a
        /// Browse button; the shared handlers tell the slots apart by comparing the sender with
        /// these fields.
        /// </summary>
        private Label ux_encryptionLabel;
        private Panel ux_encryptionPanel;
        private RadioButton ux_encryptInput;
        private RadioButton ux_doNotEncryptInput;
        private TextBox ux_inputPassword;
        private Label ux_inputPasswordLabel1;
        private TextBox ux_inputPasswordVerfiy;
        private Label ux_inputPasswordLabel2;
        private Label ux_inputPasswordLabel3;
        private Label ux_inputFilesLabel;
        private Panel ux_inputFilesPanel;
        private Label ux_marketDataFileLabel;
        private Label ux_marketDataFileOutdatedLabel;
        private TextBox ux_marketDataFile;
        private Button ux_marketDataFileBrowse;
        private Label ux_technologiesFileLabel;
        private Label ux_technologiesFileOutdatedLabel;
        private TextBox ux_technologiesFile;
        private Button ux_technologiesFileBrowse;
        private Label ux_parametersFileLabel;
        private Label ux_parametersFileOutdatedLabel;
        private TextBox ux_parametersFile;
        private Button ux_parametersFileBrowse;
        private Label ux_tailpipeEmissionsFileLabel;
        private Label ux_tailpipeEmissionsFileOutdatedLabel;
        private TextBox ux_tailpipeEmissionsFile;
        private Button ux_tailpipeEmissionsFileBrowse;
        private Label ux_scenariosFileLabel;
        private Label ux_scenariosFileOutdatedLabel;
        private TextBox ux_scenariosFile;
        private Button ux_scenariosFileBrowse;
        private Label ux_eisParametersFileLabel;
        private Label ux_eisParametersFileOutdatedLabel;
        private TextBox ux_eisParametersFile;
        private Button ux_eisParametersFileBrowse;
        private Label ux_eisTailpipeEmissionsFileLabel;
        private Label ux_eisTailpipeEmissionsFileOutdatedLabel;
        private TextBox ux_eisTailpipeEmissionsFile;
        private Button ux_eisTailpipeEmissionsFileBrowse;
        /// <summary>
        /// When ticked, every visible file is reparsed on save even if its path is unchanged;
        /// ChangeInputState clears it each time parsing ends.
        /// </summary>
        private CheckBox ux_reloadAllFromDisk;

        #endregion

        #region Instance Members

        /// <summary>
        /// Nesting counter for BeginParse/EndParse; any value above zero means a parse is running
        /// and the inputs are locked.
        /// </summary>
        private int _parsing;

        /// <summary>
        /// Holds the thread started by the latest SaveChanges call.
        /// </summary>
        private Thread _saveThread;

        /// <summary>
        /// Which slots are shown; hidden slots are skipped by the save checks, drop matching,
        /// loading and layout.
        /// </summary>
        private bool[] _visibleFiles;
        private bool[] _verifiedFiles;

        /// <summary>
        /// Per slot, whether the last attempted load failed; PostSave leaves the red colouring on
        /// those boxes. A slot that LoadFile skips keeps its earlier value.
        /// </summary>
        private bool[] _loadFailed;

        /// <summary>
        /// Parsed data per slot, stored as object and cast back by the typed properties; null until
        /// a load succeeds, and set back to null when a load fails.
        /// </summary>
        private object[] _data;

        /// <summary>
        /// The settings objects handed to SetInitialState. SaveChanges and LoadFile write the
        /// password, paths and timestamps straight back into these same objects.
        /// </summary>
        private InputSettings _inputSettings;
        private EISSettings _eisSettings;

        #endregion

        #region Constructors

        /// <summary>
        /// PostInitialize must follow InitializeComponent, since it wires handlers to the controls
        /// created there and sizes the per-slot arrays.
        /// </summary>
        public InputPanel()
        {
            InitializeComponent();
            PostInitialize();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion

        #region Designer Generated Code

        /// <summary>
        /// Slot rows sit 40 pixels apart from a top of 8, with the caption and outdated label on
        /// the row line and the box and Browse button 16 pixels below; ShowHideFilePaths recomputes
        /// this grid when slots are hidden. The password boxes and their labels start disabled to
        /// match the preselected no-password option.
        /// </summary>
        private void InitializeComponent()
        {
            ux_encryptionLabel = new Label();
            ux_encryptionPanel = new Panel();
            ux_inputPasswordLabel3 = new Label();
            ux_inputPasswordLabel2 = new Label();
            ux_inputPasswordVerfiy = new TextBox();
            ux_inputPasswordLabel1 = new Label();
            ux_inputPassword = new TextBox();
            ux_encryptInput = new RadioButton();
            ux_doNotEncryptInput = new RadioButton();
            ux_inputFilesLabel = new Label();
            ux_inputFilesPanel = new Panel();
            ux_eisTailpipeEmissionsFileBrowse = new Button();
            ux_eisTailpipeEmissionsFile = new TextBox();
            ux_eisTailpipeEmissionsFileOutdatedLabel = new Label();
            ux_eisTailpipeEmissionsFileLabel = new Label();
            ux_eisParametersFileBrowse = new Button();
            ux_eisParametersFile = new TextBox();
            ux_eisParametersFileOutdatedLabel = new Label();
            ux_eisParametersFileLabel = new Label();
            ux_reloadAllFromDisk = new CheckBox();
            ux_scenariosFileBrowse = new Button();
            ux_scenariosFile = new TextBox();
            ux_tailpipeEmissionsFileBrowse = new Button();
            ux_tailpipeEmissionsFile = new TextBox();
            ux_parametersFileBrowse = new Button();
            ux_parametersFile = new TextBox();
            ux_technologiesFileBrowse = new Button();
            ux_technologiesFile = new TextBox();
            ux_marketDataFileBrowse = new Button();
            ux_marketDataFile = new TextBox();
            ux_marketDataFileOutdatedLabel = new Label();
            ux_scenariosFileOutdatedLabel = new Label();
            ux_tailpipeEmissionsFileOutdatedLabel = new Label();
            ux_parametersFileOutdatedLabel = new Label();
            ux_technologiesFileOutdatedLabel = new Label();
            ux_technologiesFileLabel = new Label();
            ux_parametersFileLabel = new Label();
            ux_tailpipeEmissionsFileLabel = new Label();
            ux_scenariosFileLabel = new Label();
            ux_marketDataFileLabel = new Label();
            ux_encryptionPanel.SuspendLayout();
            ux_inputFilesPanel.SuspendLayout();
            SuspendLayout();
            //
            // ux_encryptionLabel
            //
            ux_encryptionLabel.Location = new Point(8, 8);
            ux_encryptionLabel.Name = "ux_encryptionLabel";
            ux_encryptionLabel.Size = new Size(240, 16);
            ux_encryptionLabel.TabIndex = 0;
            ux_encryptionLabel.Text = "Are any of the input files password protected?";
            //
            // ux_encryptionPanel
            //
            ux_encryptionPanel.Controls.Add(ux_inputPasswordLabel3);
            ux_encryptionPanel.Controls.Add(ux_inputPasswordLabel2);
            ux_encryptionPanel.Controls.Add(ux_inputPasswordVerfiy);
            ux_encryptionPanel.Controls.Add(ux_inputPasswordLabel1);
            ux_encryptionPanel.Controls.Add(ux_inputPassword);
            ux_encryptionPanel.Controls.Add(ux_encryptInput);
            ux_encryptionPanel.Controls.Add(ux_doNotEncryptInput);
            ux_encryptionPanel.Location = new Point(8, 16);
            ux_encryptionPanel.Name = "ux_encryptionPanel";
            ux_encryptionPanel.Size = new Size(368, 80);
            ux_encryptionPanel.TabIndex = 1;
            //
            // ux_inputPasswordLabel3
            //
            ux_inputPasswordLabel3.Enabled = false;
            ux_inputPasswordLabel3.ForeColor = Color.DarkRed;
            ux_inputPasswordLabel3.Location = new Point(24, 64);
            ux_inputPasswordLabel3.Name = "ux_inputPasswordLabel3";
            ux_inputPasswordLabel3.Size = new Size(336, 16);
            ux_inputPasswordLabel3.TabIndex = 7;
            ux_inputPasswordLabel3.Text = "Note:  The same password will be used for opening all input files.";
            //
            // ux_inputPasswordLabel2
            //
            ux_inputPasswordLabel2.Enabled = false;
            ux_inputPasswordLabel2.Location = new Point(360, 44);
            ux_inputPasswordLabel2.Name = "ux_inputPasswordLabel2";
            ux_inputPasswordLabel2.Size = new Size(8, 16);
            ux_inputPasswordLabel2.TabIndex = 5;
            ux_inputPasswordLabel2.Text = ")";
            //
            // ux_inputPasswordVerfiy
            //
            ux_inputPasswordVerfiy.BorderStyle = BorderStyle.FixedSingle;
            ux_inputPasswordVerfiy.Enabled = false;
            ux_inputPasswordVerfiy.Location = new Point(238, 40);
            ux_inputPasswordVerfiy.Name = "ux_inputPasswordVerfiy";
            ux_inputPasswordVerfiy.PasswordChar = '*';
            ux_inputPasswordVerfiy.Size = new Size(120, 21);
            ux_inputPasswordVerfiy.TabIndex = 4;
            //
            // ux_inputPasswordLabel1
            //
            ux_inputPasswordLabel1.Enabled = false;
            ux_inputPasswordLabel1.Location = new Point(148, 44);
            ux_inputPasswordLabel1.Name = "ux_inputPasswordLabel1";
            ux_inputPasswordLabel1.Size = new Size(96, 16);
            ux_inputPasswordLabel1.TabIndex = 3;
            ux_inputPasswordLabel1.Text = "(verify password:";
            //
            // ux_inputPassword
            //
            ux_inputPassword.BorderStyle = BorderStyle.FixedSingle;
            ux_inputPassword.Enabled = false;
            ux_inputPassword.Location = new Point(24, 40);
            ux_inputPassword.Name = "ux_inputPassword";
            ux_inputPassword.PasswordChar = '*';
            ux_inputPassword.Size = new Size(120, 21);
            ux_inputPassword.TabIndex = 2;
            //
            // ux_encryptInput
            //
            ux_encryptInput.FlatStyle = FlatStyle.Popup;
            ux_encryptInput.Location = new Point(8, 24);
            ux_encryptInput.Name = "ux_encryptInput";
            ux_encryptInput.Size = new Size(320, 16);
            ux_encryptInput.TabIndex = 1;
            ux_encryptInput.Text = "The input files are protected using the specified password:";
            //
            // ux_doNotEncryptInput
            //
            ux_doNotEncryptInput.Checked = true;
            ux_doNotEncryptInput.FlatStyle = FlatStyle.Popup;
            ux_doNotEncryptInput.Location = new Point(8, 8);
            ux_doNotEncryptInput.Name = "ux_doNotEncryptInput";
            ux_doNotEncryptInput.Size = new Size(272, 16);
            ux_doNotEncryptInput.TabIndex = 0;
            ux_doNotEncryptInput.TabStop = true;
            ux_doNotEncryptInput.Text = "The input files do not require a password to open,";
            //
            // ux_inputFilesLabel
            //
            ux_inputFilesLabel.Location = new Point(8, 100);
            ux_inputFilesLabel.Name = "ux_inputFilesLabel";
            ux_inputFilesLabel.Size = new Size(344, 16);
            ux_inputFilesLabel.TabIndex = 2;
            ux_inputFilesLabel.Text = "Please specify the input files you would like to use with the model:";
            //
            // ux_inputFilesPanel
            //
            ux_inputFilesPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ux_inputFilesPanel.Controls.Add(ux_eisTailpipeEmissionsFileBrowse);
            ux_inputFilesPanel.Controls.Add(ux_eisTailpipeEmissionsFile);
            ux_inputFilesPanel.Controls.Add(ux_eisTailpipeEmissionsFileOutdatedLabel);
            ux_inputFilesPanel.Controls.Add(ux_eisTailpipeEmissionsFileLabel);
            ux_inputFilesPanel.Controls.Add(ux_eisParametersFileBrowse);
            ux_inputFilesPanel.Controls.Add(ux_eisParametersFile);
            ux_inputFilesPanel.Controls.Add(ux_eisParametersFileOutdatedLabel);
            ux_inputFilesPanel.Controls.Add(ux_eisParametersFileLabel);
            ux_inputFilesPanel.Controls.Add(ux_reloadAllFromDisk);
            ux_inputFilesPanel.Controls.Add(ux_scenariosFileBrowse);
            ux_inputFilesPanel.Controls.Add(ux_scenariosFile);
            ux_inputFilesPanel.Controls.Add(ux_tailpipeEmissionsFileBrowse);
            ux_inputFilesPanel.Controls.Add(ux_tailpipeEmissionsFile);
            ux_inputFilesPanel.Controls.Add(ux_parametersFileBrowse);
            ux_inputFilesPanel.Controls.Add(ux_parametersFile);
            ux_inputFilesPanel.Controls.Add(ux_technologiesFileBrowse);
            ux_inputFilesPanel.Controls.Add(ux_technologiesFile);
            ux_inputFilesPanel.Controls.Add(ux_marketDataFileBrowse);
            ux_inputFilesPanel.Controls.Add(ux_marketDataFile);
            ux_inputFilesPanel.Controls.Add(ux_marketDataFileOutdatedLabel);
            ux_inputFilesPanel.Controls.Add(ux_scenariosFileOutdatedLabel);
            ux_inputFilesPanel.Controls.Add(ux_tailpipeEmissionsFileOutdatedLabel);
            ux_inputFilesPanel.Controls.Add(ux_parametersFileOutdatedLabel);
            ux_inputFilesPanel.Controls.Add(ux_technologiesFileOutdatedLabel);
            ux_inputFilesPanel.Controls.Add(ux_technologiesFileLabel);
            ux_inputFilesPanel.Controls.Add(ux_parametersFileLabel);
            ux_inputFilesPanel.Controls.Add(ux_tailpipeEmissionsFileLabel);
            ux_inputFilesPanel.Controls.Add(ux_scenariosFileLabel);
            ux_inputFilesPanel.Controls.Add(ux_marketDataFileLabel);
            ux_inputFilesPanel.Location = new Point(8, 108);
            ux_inputFilesPanel.Name = "ux_inputFilesPanel";
            ux_inputFilesPanel.Size = new Size(384, 308);
            ux_inputFilesPanel.TabIndex = 3;
            //
            // ux_eisTailpipeEmissionsFileBrowse
            //
            ux_eisTailpipeEmissionsFileBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ux_eisTailpipeEmissionsFileBrowse.FlatStyle = FlatStyle.Popup;
            ux_eisTailpipeEmissionsFileBrowse.Location = new Point(304, 264);
            ux_eisTailpipeEmissionsFileBrowse.Name = "ux_eisTailpipeEmissionsFileBrowse";
            ux_eisTailpipeEmissionsFileBrowse.Size = new Size(80, 21);
            ux_eisTailpipeEmissionsFileBrowse.TabIndex = 27;
            ux_eisTailpipeEmissionsFileBrowse.Text = "Browse";
            //
            // ux_eisTailpipeEmissionsFile
            //
            ux_eisTailpipeEmissionsFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ux_eisTailpipeEmissionsFile.BorderStyle = BorderStyle.FixedSingle;
            ux_eisTailpipeEmissionsFile.Location = new Point(8, 264);
            ux_eisTailpipeEmissionsFile.Name = "ux_eisTailpipeEmissionsFile";
            ux_eisTailpipeEmissionsFile.Size = new Size(295, 21);
            ux_eisTailpipeEmissionsFile.TabIndex = 26;
            //
            // ux_eisTailpipeEmissionsFileOutdatedLabel
            //
            ux_eisTailpipeEmissionsFileOutdatedLabel.AutoEllipsis = true;
            ux_eisTailpipeEmissionsFileOutdatedLabel.AutoSize = true;
            ux_eisTailpipeEmissionsFileOutdatedLabel.Font = new Font("Tahoma", 8.25f, FontStyle.Italic, GraphicsUnit.Point, (byte)0);
            ux_eisTailpipeEmissionsFileOutdatedLabel.ForeColor = Color.Gray;
            ux_eisTailpipeEmissionsFileOutdatedLabel.Location = new Point(140, 248);
            ux_eisTailpipeEmissionsFileOutdatedLabel.Name = "ux_eisTailpipeEmissionsFileOutdatedLabel";
            ux_eisTailpipeEmissionsFileOutdatedLabel.Size = new Size(235, 13);
            ux_eisTailpipeEmissionsFileOutdatedLabel.TabIndex = 25;
            ux_eisTailpipeEmissionsFileOutdatedLabel.Text = "(The file on disk is newer than data in memory.)";
            ux_eisTailpipeEmissionsFileOutdatedLabel.Visible = false;
            //
            // ux_eisTailpipeEmissionsFileLabel
            //
            ux_eisTailpipeEmissionsFileLabel.AutoSize = true;
            ux_eisTailpipeEmissionsFileLabel.Location = new Point(8, 248);
            ux_eisTailpipeEmissionsFileLabel.Name = "ux_eisTailpipeEmissionsFileLabel";
            ux_eisTailpipeEmissionsFileLabel.Size = new Size(131, 13);
            ux_eisTailpipeEmissionsFileLabel.TabIndex = 24;
            ux_eisTailpipeEmissionsFileLabel.Text = "EIS Tailpipe Emissions file:";
            //
            // ux_eisParametersFileBrowse
            //
            ux_eisParametersFileBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ux_eisParametersFileBrowse.FlatStyle = FlatStyle.Popup;
            ux_eisParametersFileBrowse.Location = new Point(304, 224);
            ux_eisParametersFileBrowse.Name = "ux_eisParametersFileBrowse";
            ux_eisParametersFileBrowse.Size = new Size(80, 21);
            ux_eisParametersFileBrowse.TabIndex = 23;
            ux_eisParametersFileBrowse.Text = "Browse";
            //
            // ux_eisParametersFile
            //
            ux_eisParametersFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ux_eisParametersFile.BorderStyle = BorderStyle.FixedSingle;
            ux_eisParametersFile.Location = new Point(8, 224);
            ux_eisParametersFile.Name = "ux_eisParametersFile";
            ux_eisParametersFile.Size = new Size(295, 21);
            ux_eisParametersFile.TabIndex = 22;
            //
            // ux_eisParametersFileOutdatedLabel
            //
            ux_eisParametersFileOutdatedLabel.AutoEllipsis = true;
            ux_eisParametersFileOutdatedLabel.AutoSize = true;
            ux_eisParametersFileOutdatedLabel.Font = new Font("Tahoma", 8.25f, FontStyle.Italic, GraphicsUnit.Point, (byte)0);
            ux_eisParametersFileOutdatedLabel.ForeColor = Color.Gray;
            ux_eisParametersFileOutdatedLabel.Location = new Point(110, 208);
            ux_eisParametersFileOutdatedLabel.Name = "ux_eisParametersFileOutdatedLabel";
            ux_eisParametersFileOutdatedLabel.Size = new Size(235, 13);
            ux_eisParametersFileOutdatedLabel.TabIndex = 21;
            ux_eisParametersFileOutdatedLabel.Text = "(The file on disk is newer than data in memory.)";
            ux_eisParametersFileOutdatedLabel.Visible = false;
            //
            // ux_eisParametersFileLabel
            //
            ux_eisParametersFileLabel.AutoSize = true;
            ux_eisParametersFileLabel.Location = new Point(8, 208);
            ux_eisParametersFileLabel.Name = "ux_eisParametersFileLabel";
            ux_eisParametersFileLabel.Size = new Size(102, 13);
            ux_eisParametersFileLabel.TabIndex = 20;
            ux_eisParametersFileLabel.Text = "EIS Parameters file:";
            //
            // ux_reloadAllFromDisk
            //
            ux_reloadAllFromDisk.FlatStyle = FlatStyle.Popup;
            ux_reloadAllFromDisk.Location = new Point(8, 288);
            ux_reloadAllFromDisk.Name = "ux_reloadAllFromDisk";
            ux_reloadAllFromDisk.Size = new Size(192, 16);
            ux_reloadAllFromDisk.TabIndex = 99;
            ux_reloadAllFromDisk.Text = "Reload all selected files from disk.";
            //
            // ux_scenariosFileBrowse
            //
            ux_scenariosFileBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ux_scenariosFileBrowse.FlatStyle = FlatStyle.Popup;
            ux_scenariosFileBrowse.Location = new Point(304, 184);
            ux_scenariosFileBrowse.Name = "ux_scenariosFileBrowse";
            ux_scenariosFileBrowse.Size = new Size(80, 21);
            ux_scenariosFileBrowse.TabIndex = 19;
            ux_scenariosFileBrowse.Text = "Browse";
            //
            // ux_scenariosFile
            //
            ux_scenariosFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ux_scenariosFile.BorderStyle = BorderStyle.FixedSingle;
            ux_scenariosFile.Location = new Point(8, 184);
            ux_scenariosFile.Name = "ux_scenariosFile";
            ux_scenariosFile.Size = new Size(295, 21);
            ux_scenariosFile.TabIndex = 18;
            //
            // ux_tailpipeEmissionsFileBrowse
            //
            ux_tailpipeEmissionsFileBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ux_tailpipeEmissionsFileBrowse.FlatStyle = FlatStyle.Popup;
            ux_tailpipeEmissionsFileBrowse.Location = new Point(304, 144);
            ux_tailpipeEmissionsFileBrowse.Name = "ux_tailpipeEmissionsFileBrowse";
            ux_tailpipeEmissionsFileBrowse.Size = new Size(80, 21);
            ux_tailpipeEmissionsFileBrowse.TabIndex = 15;
            ux_tailpipeEmissionsFileBrowse.Text = "Browse";
            //
            // ux_tailpipeEmissionsFile
            //
            ux_tailpipeEmissionsFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ux_tailpipeEmissionsFile.BorderStyle = BorderStyle.FixedSingle;
            ux_tailpipeEmissionsFile.Location = new Point(8, 144);
            ux_tailpipeEmissionsFile.Name = "ux_tailpipeEmissionsFile";
            ux_tailpipeEmissionsFile.Size = new Size(295, 21);
            ux_tailpipeEmissionsFile.TabIndex = 14;
            //
            // ux_parametersFileBrowse
            //
            ux_parametersFileBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ux_parametersFileBrowse.FlatStyle = FlatStyle.Popup;
            ux_parametersFileBrowse.Location = new Point(304, 104);
            ux_parametersFileBrowse.Name = "ux_parametersFileBrowse";
            ux_parametersFileBrowse.Size = new Size(80, 21);
            ux_parametersFileBrowse.TabIndex = 11;
            ux_parametersFileBrowse.Text = "Browse";
            //
            // ux_parametersFile
            //
            ux_parametersFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ux_parametersFile.BorderStyle = BorderStyle.FixedSingle;
            ux_parametersFile.Location = new Point(8, 104);
            ux_parametersFile.Name = "ux_parametersFile";
            ux_parametersFile.Size = new Size(295, 21);
            ux_parametersFile.TabIndex = 10;
            //
            // ux_technologiesFileBrowse
            //
            ux_technologiesFileBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ux_technologiesFileBrowse.FlatStyle = FlatStyle.Popup;
            ux_technologiesFileBrowse.Location = new Point(304, 64);
            ux_technologiesFileBrowse.Name = "ux_technologiesFileBrowse";
            ux_technologiesFileBrowse.Size = new Size(80, 21);
            ux_technologiesFileBrowse.TabIndex = 7;
            ux_technologiesFileBrowse.Text = "Browse";
            //
            // ux_technologiesFile
            //
            ux_technologiesFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ux_technologiesFile.BorderStyle = BorderStyle.FixedSingle;
            ux_technologiesFile.Location = new Point(8, 64);
            ux_technologiesFile.Name = "ux_technologiesFile";
            ux_technologiesFile.Size = new Size(295, 21);
            ux_technologiesFile.TabIndex = 6;
            //
            // ux_marketDataFileBrowse
            //
            ux_marketDataFileBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ux_marketDataFileBrowse.FlatStyle = FlatStyle.Popup;
            ux_marketDataFileBrowse.Location = new Point(304, 24);
            ux_marketDataFileBrowse.Name = "ux_marketDataFileBrowse";
            ux_marketDataFileBrowse.Size = new Size(80, 21);
            ux_marketDataFileBrowse.TabIndex = 3;
            ux_marketDataFileBrowse.Text = "Browse";
            //
            // ux_marketDataFile
            //
            ux_marketDataFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ux_marketDataFile.BorderStyle = BorderStyle.FixedSingle;
            ux_marketDataFile.Location = new Point(8, 24);
            ux_marketDataFile.Name = "ux_marketDataFile";
            ux_marketDataFile.Size = new Size(295, 21);
            ux_marketDataFile.TabIndex = 2;
            //
            // ux_marketDataFileOutdatedLabel
            //
            ux_marketDataFileOutdatedLabel.AutoEllipsis = true;
            ux_marketDataFileOutdatedLabel.AutoSize = true;
            ux_marketDataFileOutdatedLabel.Font = new Font("Tahoma", 8.25f, FontStyle.Italic, GraphicsUnit.Point, (byte)0);
            ux_marketDataFileOutdatedLabel.ForeColor = Color.Gray;
            ux_marketDataFileOutdatedLabel.Location = new Point(96, 8);
            ux_marketDataFileOutdatedLabel.Name = "ux_marketDataFileOutdatedLabel";
            ux_marketDataFileOutdatedLabel.Size = new Size(235, 13);
            ux_marketDataFileOutdatedLabel.TabIndex = 1;
            ux_marketDataFileOutdatedLabel.Text = "(The file on disk is newer than data in memory.)";
            ux_marketDataFileOutdatedLabel.Visible = false;
            //
            // ux_scenariosFileOutdatedLabel
            //
            ux_scenariosFileOutdatedLabel.AutoEllipsis = true;
            ux_scenariosFileOutdatedLabel.AutoSize = true;
            ux_scenariosFileOutdatedLabel.Font = new Font("Tahoma", 8.25f, FontStyle.Italic, GraphicsUnit.Point, (byte)0);
            ux_scenariosFileOutdatedLabel.ForeColor = Color.Gray;
            ux_scenariosFileOutdatedLabel.Location = new Point(80, 168);
            ux_scenariosFileOutdatedLabel.Name = "ux_scenariosFileOutdatedLabel";
            ux_scenariosFileOutdatedLabel.Size = new Size(235, 13);
            ux_scenariosFileOutdatedLabel.TabIndex = 17;
            ux_scenariosFileOutdatedLabel.Text = "(The file on disk is newer than data in memory.)";
            ux_scenariosFileOutdatedLabel.Visible = false;
            //
            // ux_tailpipeEmissionsFileOutdatedLabel
            //
            ux_tailpipeEmissionsFileOutdatedLabel.AutoEllipsis = true;
            ux_tailpipeEmissionsFileOutdatedLabel.AutoSize = true;
            ux_tailpipeEmissionsFileOutdatedLabel.Font = new Font("Tahoma", 8.25f, FontStyle.Italic, GraphicsUnit.Point, (byte)0);
            ux_tailpipeEmissionsFileOutdatedLabel.ForeColor = Color.Gray;
            ux_tailpipeEmissionsFileOutdatedLabel.Location = new Point(120, 128);
            ux_tailpipeEmissionsFileOutdatedLabel.Name = "ux_tailpipeEmissionsFileOutdatedLabel";
            ux_tailpipeEmissionsFileOutdatedLabel.Size = new Size(235, 13);
            ux_tailpipeEmissionsFileOutdatedLabel.TabIndex = 13;
            ux_tailpipeEmissionsFileOutdatedLabel.Text = "(The file on disk is newer than data in memory.)";
            ux_tailpipeEmissionsFileOutdatedLabel.Visible = false;
            //
            // ux_parametersFileOutdatedLabel
            //
            ux_parametersFileOutdatedLabel.AutoEllipsis = true;
            ux_parametersFileOutdatedLabel.AutoSize = true;
            ux_parametersFileOutdatedLabel.Font = new Font("Tahoma", 8.25f, FontStyle.Italic, GraphicsUnit.Point, (byte)0);
            ux_parametersFileOutdatedLabel.ForeColor = Color.Gray;
            ux_parametersFileOutdatedLabel.Location = new Point(88, 88);
            ux_parametersFileOutdatedLabel.Name = "ux_parametersFileOutdatedLabel";
            ux_parametersFileOutdatedLabel.Size = new Size(235, 13);
            ux_parametersFileOutdatedLabel.TabIndex = 9;
            ux_parametersFileOutdatedLabel.Text = "(The file on disk is newer than data in memory.)";
            ux_parametersFileOutdatedLabel.Visible = false;
            //
            // ux_technologiesFileOutdatedLabel
            //
            ux_technologiesFileOutdatedLabel.AutoEllipsis = true;
            ux_technologiesFileOutdatedLabel.AutoSize = true;
            ux_technologiesFileOutdatedLabel.Font = new Font("Tahoma", 8.25f, FontStyle.Italic, GraphicsUnit.Point, (byte)0);
            ux_technologiesFileOutdatedLabel.ForeColor = Color.Gray;
            ux_technologiesFileOutdatedLabel.Location = new Point(96, 48);
            ux_technologiesFileOutdatedLabel.Name = "ux_technologiesFileOutdatedLabel";
            ux_technologiesFileOutdatedLabel.Size = new Size(235, 13);
            ux_technologiesFileOutdatedLabel.TabIndex = 5;
            ux_technologiesFileOutdatedLabel.Text = "(The file on disk is newer than data in memory.)";
            ux_technologiesFileOutdatedLabel.Visible = false;
            //
            // ux_technologiesFileLabel
            //
            ux_technologiesFileLabel.AutoSize = true;
            ux_technologiesFileLabel.Location = new Point(8, 48);
            ux_technologiesFileLabel.Name = "ux_technologiesFileLabel";
            ux_technologiesFileLabel.Size = new Size(90, 13);
            ux_technologiesFileLabel.TabIndex = 4;
            ux_technologiesFileLabel.Text = "Technologies file:";
            //
            // ux_parametersFileLabel
            //
            ux_parametersFileLabel.AutoSize = true;
            ux_parametersFileLabel.Location = new Point(8, 88);
            ux_parametersFileLabel.Name = "ux_parametersFileLabel";
            ux_parametersFileLabel.Size = new Size(83, 13);
            ux_parametersFileLabel.TabIndex = 8;
            ux_parametersFileLabel.Text = "Parameters file:";
            //
            // ux_tailpipeEmissionsFileLabel
            //
            ux_tailpipeEmissionsFileLabel.AutoSize = true;
            ux_tailpipeEmissionsFileLabel.Location = new Point(8, 128);
            ux_tailpipeEmissionsFileLabel.Name = "ux_tailpipeEmissionsFileLabel";
            ux_tailpipeEmissionsFileLabel.Size = new Size(112, 13);
            ux_tailpipeEmissionsFileLabel.TabIndex = 12;
            ux_tailpipeEmissionsFileLabel.Text = "Tailpipe Emissions file:";
            //
            // ux_scenariosFileLabel
            //
            ux_scenariosFileLabel.AutoSize = true;
            ux_scenariosFileLabel.Location = new Point(8, 168);
            ux_scenariosFileLabel.Name = "ux_scenariosFileLabel";
            ux_scenariosFileLabel.Size = new Size(74, 13);
            ux_scenariosFileLabel.TabIndex = 16;
            ux_scenariosFileLabel.Text = "Scenarios file:";
            //
            // ux_marketDataFileLabel
            //
            ux_marketDataFileLabel.AutoSize = true;
            ux_marketDataFileLabel.Location = new Point(8, 8);
            ux_marketDataFileLabel.Name = "ux_marketDataFileLabel";
            ux_marketDataFileLabel.Size = new Size(88, 13);
            ux_marketDataFileLabel.TabIndex = 0;
            ux_marketDataFileLabel.Text = "Market-Data file:";
            //
            // InputPanel
            //
            Controls.Add(ux_inputFilesLabel);
            Controls.Add(ux_encryptionLabel);
            Controls.Add(ux_encryptionPanel);
            Controls.Add(ux_inputFilesPanel);
            Name = "InputPanel";
            Size = new Size(400, 432);
            ux_encryptionPanel.ResumeLayout(false);
            ux_encryptionPanel.PerformLayout();
            ux_inputFilesPanel.ResumeLayout(false);
            ux_inputFilesPanel.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        #region Properties

        [
        Category("Appearance"),
        DefaultValue(true),
        Browsable(true),
        Description("Specifies whether to display the Market-Data file prompt.")
        ]
        public bool ShowMarketData
        {
            // The getter reads the visibility flag; the setter also re-lays out the rows, which
            // ShowHideFilePaths does only while the panel is visible.
            get { return _visibleFiles[MarketDataID]; }

            set
            {
                // Market data is slot 0, so hiding it shifts every later row up by 40 pixels.
                _visibleFiles[MarketDataID] = value;
                ShowHideFilePaths();
            }
        }

        [
        Category("Appearance"),
        DefaultValue(true),
        Browsable(true),
        Description("Specifies whether to display the Technologies file prompt.")
        ]
        public bool ShowTechnologies
        {
            get { return _visibleFiles[TechnologiesID]; }

            set
            {
                // Hiding this slot also hides its outdated note and pulls the rows below it up by
                // one row.
                _visibleFiles[TechnologiesID] = value;
                ShowHideFilePaths();
            }
        }

        [
        Category("Appearance"),
        DefaultValue(true),
        Browsable(true),
        Description("Specifies whether to display the Parameters file prompt.")
        ]
        public bool ShowParameters
        {
            get { return _visibleFiles[ParametersID]; }

            set
            {
                // A hidden Parameters slot is not checked in SettingsChanged and not loaded by
                // LoadFile.
                _visibleFiles[ParametersID] = value;
                ShowHideFilePaths();
            }
        }

        [
        Category("Appearance"),
        DefaultValue(true),
        Browsable(true),
        Description("Specifies whether to display the Tailpipe Emission Rates file prompt.")
        ]
        public bool ShowTailpipeEmissions
        {
            get { return _visibleFiles[TailpipeEmissionsID]; }

            set
            {
                // The tailpipe slot accepts either of its two titles when files are matched by
                // title.
                _visibleFiles[TailpipeEmissionsID] = value;
                ShowHideFilePaths();
            }
        }

        [
        Category("Appearance"),
        DefaultValue(true),
        Browsable(true),
        Description("Specifies whether to display the Scenarios file prompt.")
        ]
        public bool ShowScenarios
        {
            get { return _visibleFiles[ScenariosID]; }

            set
            {
                // Like the other Show properties, this only records the flag while the panel is
                // not visible; the layout is applied later by SetInitialState.
                _visibleFiles[ScenariosID] = value;
                ShowHideFilePaths();
            }
        }

        [
        Category("Appearance"),
        DefaultValue(true),
        Browsable(true),
        Description("Specifies whether to display the EIS Parameters file prompt.")
        ]
        public bool ShowEISParameters
        {
            get { return _visibleFiles[EISParametersID]; }

            set
            {
                // SetInitialState sets this and ShowEISTailpipeEmissions to false when no EIS
                // settings are given, which keeps LoadFiles and the guarded path checks away from
                // the missing settings object.
                _visibleFiles[EISParametersID] = value;
                ShowHideFilePaths();
            }
        }

        [
        Category("Appearance"),
        DefaultValue(true),
        Browsable(true),
        Description("Specifies whether to display the EIS Tailpipe Emission Rates file prompt.")
        ]
        public bool ShowEISTailpipeEmissions
        {
            get { return _visibleFiles[EISTailpipeEmissionsID]; }

            set
            {
                // Together with ShowEISParameters, this flag guards the ref arguments into
                // _eisSettings in LoadFiles.
                _visibleFiles[EISTailpipeEmissionsID] = value;
                ShowHideFilePaths();
            }
        }

        [Browsable(false)]
        public Industry MarketData
        {
            // Null until the Market-Data file has loaded, and again after its latest load failed;
            // the cast relies on LoadFile storing the result of XlParser.ParseMarketData in this
            // slot.
            get { return (_data[MarketDataID] == null) ? null : (Industry)(_data[MarketDataID]); }
        }

        [Browsable(false)]
        public List<Technology> Technologies
        {
            // Holds the list from XlParser.ParseTechnologies, or null when nothing is loaded.
            get { return (_data[TechnologiesID] == null) ? null : (List<Technology>)(_data[TechnologiesID]); }
        }

        [Browsable(false)]
        public Garvirel.Cafe.Settings.Parameters Parameters
        {
            // Holds the result of XlParser.ParseParameters, or null when nothing is loaded.
            get { return (_data[ParametersID] == null) ? null : (Garvirel.Cafe.Settings.Parameters)(_data[ParametersID]); }
        }

        [Browsable(false)]
        public Garvirel.Cafe.Settings.TailpipeEmissions TailpipeEmissions
        {
            // Holds the result of XlParser.ParseTailpipeEmissions, or null when nothing is loaded.
            get { return (_data[TailpipeEmissionsID] == null) ? null : (Garvirel.Cafe.Settings.TailpipeEmissions)(_data[TailpipeEmissionsID]); }
        }

        [Browsable(false)]
        public List<Scenario> Scenarios
        {
            // Holds the list from XlParser.ParseScenarios, or null when nothing is loaded.
            get { return (_data[ScenariosID] == null) ? null : (List<Scenario>)(_data[ScenariosID]); }
        }

        [Browsable(false)]
        public EISParameters EISParameters
        {
            // Holds the result of XlEISParser.ParseEISParameters; it stays null when the EIS slots
            // are hidden.
            get { return (_data[EISParametersID] == null) ? null : (EISParameters)(_data[EISParametersID]); }
        }

        [Browsable(false)]
        public EISTailpipeEmissions EISTailpipeEmissions
        {
            // Holds the result of XlEISParser.ParseEISTailpipeEmissions; it stays null when the
            // EIS slots are hidden.
            get { return (_data[EISTailpipeEmissionsID] == null) ? null : (EISTailpipeEmissions)(_data[EISTailpipeEmissionsID]); }
        }

        [Browsable(false)]
        public bool Parsing
        {
            // True while at least one BeginParse has no matching EndParse yet.
            get { return (_parsing > 0); }
        }

        [Browsable(false)]
        public override bool SettingsChanged
        {
            get
            {
                // While parsing, nothing counts as changed, so a save cannot start over a parse
                // that is still running.
                if (Parsing)
                    return false;

                // each file has changed, or an input password has changed

                if (ux_encryptInput.Checked)
                {
                    // With encryption on, an empty password or one that differs from the verify
                    // box blocks saving.
                    if (ux_inputPassword.Text == string.Empty || ux_inputPassword.Text != ux_inputPasswordVerfiy.Text)
                        return false;
                }

                // Verify file paths all exist
                if ((_visibleFiles[MarketDataID]             && !File.Exists(ux_marketDataFile.Text))        ||
                    (_visibleFiles[TechnologiesID]           && !File.Exists(ux_technologiesFile.Text))      ||
                    (_visibleFiles[ParametersID]             && !File.Exists(ux_parametersFile.Text))        ||
                    (_visibleFiles[TailpipeEmissionsID]      && !File.Exists(ux_tailpipeEmissionsFile.Text)) ||
                    (_visibleFiles[ScenariosID]              && !File.Exists(ux_scenariosFile.Text))         ||
                    (_visibleFiles[EISParametersID]          && !File.Exists(ux_eisParametersFile.Text))     ||
                    (_visibleFiles[EISTailpipeEmissionsID]   && !File.Exists(ux_eisTailpipeEmissionsFile.Text)))
                {
                    // Any visible slot whose box names no existing file blocks saving; hidden
                    // slots are not checked.
                    return false;
                }

                // Verify NO file paths have changed
                if (!base.SettingsChanged)
                {
                    // Verify input password has not changed
                    if (!ux_encryptInput.Checked || ux_inputPassword.Text == _inputSettings.InputPassword)
                    {
                        // The reload checkbox is taken out of the change detector in
                        // PostInitialize, so it is tested here instead: ticking it makes a save
                        // happen even when every path is identical.
                        if (!ux_reloadAllFromDisk.Checked)
                        {
                            // Each visible slot's box is compared with its saved path through
                            // CompareFilePaths, so a relative form of an existing file equals its
                            // saved full path; a hidden slot passes without a check.
                            if (!_visibleFiles[MarketDataID] ||
                                CompareFilePaths(_inputSettings.MarketDataFile, ux_marketDataFile.Text))
                            {
                                if (!_visibleFiles[TechnologiesID] ||
                                    CompareFilePaths(_inputSettings.TechnologiesFile, ux_technologiesFile.Text))
                                {
                                    if (!_visibleFiles[ParametersID] ||
                                        CompareFilePaths(_inputSettings.ParametersFile, ux_parametersFile.Text))
                                    {
                                        if (!_visibleFiles[TailpipeEmissionsID] ||
                                            CompareFilePaths(_inputSettings.TailpipeEmissionsFile, ux_tailpipeEmissionsFile.Text))
                                        {
                                            if (!_visibleFiles[ScenariosID] ||
                                                CompareFilePaths(_inputSettings.ScenariosFile, ux_scenariosFile.Text))
                                            {
                                                if (!_visibleFiles[EISParametersID] ||
                                                    CompareFilePaths(_eisSettings.EISParametersFile, ux_eisParametersFile.Text))
                                                {
                                                    if (!_visibleFiles[EISTailpipeEmissionsID] ||
                                                        CompareFilePaths(_eisSettings.EISTailpipeEmissionsFile, ux_eisTailpipeEmissionsFile.Text))
                                                    {
                                                        // Reached only when the detector, the password, the
                                                        // reload box and all visible paths show no change,
                                                        // so there is nothing to save.
                                                        return false;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Example: encryption off, all paths exist, detector quiet, reload unticked, but
                // the Scenarios box names another file; the Scenarios check fails, the nesting
                // falls through, and the getter returns true.
                return true;
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Called from ChangeInputState on the thread that moved the parse counter.
        /// </summary>
        protected virtual void OnParsingChanged(EventArgs e)
        {
            if (ParsingChanged != null)
                ParsingChanged(this, e);
        }

        #endregion

        #region Utils

        private void PostInitialize()
        {
            // Drag-and-drop is wired first; then all child controls join the change detector,
            // except the reload checkbox, which SettingsChanged reads directly.
            InitializeInputPanelDragDrop();
            AutoInitializeCheckChangesDetector(Controls);
            DeInitializeCheckChangesDetector(ux_reloadAllFromDisk);

            // Password boxes are revalidated on text edits and when their enabled state changes,
            // so checking the encrypt option at once shows whether a password is missing.
            ux_encryptInput.CheckedChanged += EncryptInput_CheckedChanged;
            ux_inputPassword.TextChanged += InputPassword_TextChanged;
            ux_inputPasswordVerfiy.TextChanged += InputPassword_TextChanged;

            ux_inputPassword.EnabledChanged += InputPassword_EnabledChanged;
            ux_inputPasswordVerfiy.EnabledChanged += InputPassword_EnabledChanged;

            // Every path box shares one text handler, which works out its slot from the sender.
            ux_marketDataFile.TextChanged += InputFile_TextChanged;
            ux_technologiesFile.TextChanged += InputFile_TextChanged;
            ux_parametersFile.TextChanged += InputFile_TextChanged;
            ux_tailpipeEmissionsFile.TextChanged += InputFile_TextChanged;
            ux_scenariosFile.TextChanged += InputFile_TextChanged;
            ux_eisParametersFile.TextChanged += InputFile_TextChanged;
            ux_eisTailpipeEmissionsFile.TextChanged += InputFile_TextChanged;

            // Hiding or disabling a path box clears its message; showing or enabling it runs the
            // text check again.
            ux_marketDataFile.VisibleChanged += InputFile_VisibleOrEnabledChanged;
            ux_technologiesFile.VisibleChanged += InputFile_VisibleOrEnabledChanged;
            ux_parametersFile.VisibleChanged += InputFile_VisibleOrEnabledChanged;
            ux_tailpipeEmissionsFile.VisibleChanged += InputFile_VisibleOrEnabledChanged;
            ux_scenariosFile.VisibleChanged += InputFile_VisibleOrEnabledChanged;
            ux_eisParametersFile.VisibleChanged += InputFile_VisibleOrEnabledChanged;
            ux_eisTailpipeEmissionsFile.VisibleChanged += InputFile_VisibleOrEnabledChanged;

            ux_marketDataFile.EnabledChanged += InputFile_VisibleOrEnabledChanged;
            ux_technologiesFile.EnabledChanged += InputFile_VisibleOrEnabledChanged;
            ux_parametersFile.EnabledChanged += InputFile_VisibleOrEnabledChanged;
            ux_tailpipeEmissionsFile.EnabledChanged += InputFile_VisibleOrEnabledChanged;
            ux_scenariosFile.EnabledChanged += InputFile_VisibleOrEnabledChanged;
            ux_eisParametersFile.EnabledChanged += InputFile_VisibleOrEnabledChanged;
            ux_eisTailpipeEmissionsFile.EnabledChanged += InputFile_VisibleOrEnabledChanged;

            ux_marketDataFileBrowse.Click += InputFileBrowse_Click;
            ux_technologiesFileBrowse.Click += InputFileBrowse_Click;
            ux_parametersFileBrowse.Click += InputFileBrowse_Click;
            ux_tailpipeEmissionsFileBrowse.Click += InputFileBrowse_Click;
            ux_scenariosFileBrowse.Click += InputFileBrowse_Click;
            ux_eisParametersFileBrowse.Click += InputFileBrowse_Click;
            ux_eisTailpipeEmissionsFileBrowse.Click += InputFileBrowse_Click;

            // Setting a single space fires InputFile_TextChanged before any settings exist; the
            // trimmed path is empty, so each box starts flagged with its "Please select" message
            // without reading _inputSettings.
            ux_marketDataFile.Text = " ";
            ux_technologiesFile.Text = " ";
            ux_parametersFile.Text = " ";
            ux_tailpipeEmissionsFile.Text = " ";
            ux_scenariosFile.Text = " ";
            ux_eisParametersFile.Text = " ";
            ux_eisTailpipeEmissionsFile.Text = " ";

            // The arrays are created after the text assignments above; the text handler only uses
            // the static title tables on that empty-path branch, so it does not need them.
            _data = new object[FileCount];
            _verifiedFiles = new bool[FileCount];
            _visibleFiles = new bool[FileCount];

            _loadFailed = new bool[FileCount];

            // All slots start visible, matching the DefaultValue(true) on the Show properties.
            for (int i = 0; i < FileCount; i++)
                _visibleFiles[i] = true;

            _parsing = 0;

            _saveThread = null;
        }

        #endregion

        #region Encryption UI

        /// <summary>
        /// Checking or unchecking the encrypt option enables or disables the two password boxes
        /// together with their three labels.
        /// </summary>
        private void EncryptInput_CheckedChanged(object sender, EventArgs e)
        {
            bool enabled = ux_encryptInput.Checked;
            ux_inputPassword.Enabled = enabled;
            ux_inputPasswordVerfiy.Enabled = enabled;
            ux_inputPasswordLabel1.Enabled = enabled;
            ux_inputPasswordLabel2.Enabled = enabled;
            ux_inputPasswordLabel3.Enabled = enabled;
        }

        /// <summary>
        /// The two password boxes share one message, keyed on ux_inputPassword. Both empty gives a
        /// prompt, equal values clear the error, and differing values give a mismatch error.
        /// </summary>
        private void InputPassword_TextChanged(object sender, EventArgs e)
        {
            string password1 = ux_inputPassword.Text;
            string password2 = ux_inputPasswordVerfiy.Text;

            string message = string.Empty;

            if (password1 == "" && password2 == "")
                message = "Please enter an input password and verify.";
            else if (password1 == password2)
            {
                // Reads the saved password, so this needs _inputSettings; SetInitialState assigns
                // it before setting the encrypt option, which is what first enables and so
                // validates these boxes.
                bool changed = (password1 != _inputSettings.InputPassword);

                // Matching passwords use the tracking colour only when they differ from the saved
                // one and tracking is on.
                Color c = (changed && _visualTracking) ? _visualTrackingColor : DefaultForeColor;

                ux_inputPassword.ForeColor = c;
                ux_inputPassword.BackColor = Color.Empty;

                ux_inputPasswordVerfiy.ForeColor = c;
                ux_inputPasswordVerfiy.BackColor = Color.Empty;

                _messages.RemoveMessage(ux_inputPassword);
            }
            else
                message = "The specified input and \"verify\" passwords do not match.";

            if (message != string.Empty)
            {
                // The red text on a light background is undone by the equal-password branch above,
                // by disabling the boxes, or by PostSave.
                _messages.AddMessage(message, null, Color.Red, ux_inputPassword);

                ux_inputPassword.BackColor = Color.Honeydew;
                ux_inputPassword.ForeColor = Color.Red;

                ux_inputPasswordVerfiy.BackColor = Color.Honeydew;
                ux_inputPasswordVerfiy.ForeColor = Color.Red;
            }
        }

        private void InputPassword_EnabledChanged(object sender, EventArgs e)
        {
            TextBox tb = (TextBox)sender;

            // Re-enabling runs the full check again; disabling drops the message and the
            // highlight, since GetCurrentPassword ignores the boxes while encryption is off.
            if (tb.Enabled)
                InputPassword_TextChanged(sender, e);
            else
            {
                _messages.RemoveMessage(ux_inputPassword);

                ux_inputPassword.BackColor = Color.Empty;

                ux_inputPasswordVerfiy.BackColor = Color.Empty;
            }
        }

        #endregion

        #region Input File UI

        private void InputFile_TextChanged(object sender, EventArgs e)
        {
            TextBox tb = (TextBox)sender;

            // The sender is mapped to its slot ID and outdated label; an unrecognised sender
            // yields -1 and null, and the handler returns without doing anything.
            bool market = (tb == ux_marketDataFile);
            bool tech = (tb == ux_technologiesFile);
            bool para = (tb == ux_parametersFile);
            bool tail = (tb == ux_tailpipeEmissionsFile);
            bool scen = (tb == ux_scenariosFile);
            bool eisp = (tb == ux_eisParametersFile);
            bool eist = (tb == ux_eisTailpipeEmissionsFile);

            int fileID = (market ? MarketDataID :
                         (tech ? TechnologiesID :
                         (para ? ParametersID :
                         (tail ? TailpipeEmissionsID :
                         (scen ? ScenariosID :
                         (eisp ? EISParametersID :
                         (eist ? EISTailpipeEmissionsID :

                         -1)))))));

            Label outdatedLbl = (market ? ux_marketDataFileOutdatedLabel :
                                (tech ? ux_technologiesFileOutdatedLabel :
                                (para ? ux_parametersFileOutdatedLabel :
                                (tail ? ux_tailpipeEmissionsFileOutdatedLabel :
                                (scen ? ux_scenariosFileOutdatedLabel :
                                (eisp ? ux_eisParametersFileOutdatedLabel :
                                (eist ? ux_eisTailpipeEmissionsFileOutdatedLabel :

                                null)))))));

            if (fileID == -1 || outdatedLbl == null)
                return;

            // Paths are trimmed, so the single space set in PostInitialize counts as empty.
            string path = tb.Text.Trim();

            // path exists
            if (path != string.Empty && File.Exists(path))
            {
                // newly changed path that differs from original
                bool changed = ((market && !CompareFilePaths(_inputSettings.MarketDataFile, path)) ||
                    (tech && !CompareFilePaths(_inputSettings.TechnologiesFile, path)) ||
                    (para && !CompareFilePaths(_inputSettings.ParametersFile, path)) ||
                    (tail && !CompareFilePaths(_inputSettings.TailpipeEmissionsFile, path)) ||
                    (scen && !CompareFilePaths(_inputSettings.ScenariosFile, path)) ||
                    (eisp && !CompareFilePaths(_eisSettings.EISParametersFile, path)) ||
                    (eist && !CompareFilePaths(_eisSettings.EISTailpipeEmissionsFile, path)));

                // Only the flag for the sending slot can be true, so changed reduces to comparing
                // this box with its own saved path; the EIS slots compare with _eisSettings
                // instead.
                Color c = (_visualTracking && changed == true) ? _visualTrackingColor : DefaultForeColor;

                tb.ForeColor = c;
                tb.BackColor = Color.Empty;

                // The path exists, so any earlier empty-path or missing-file message for this box
                // is removed.
                _messages.RemoveMessage(tb);

                if (changed == true)
                {
                    // A changed path is opened at once to check its title, inside a parse session
                    // that keeps the inputs locked. When the change comes from ParseFilesHelper,
                    // the counter goes from 1 to 2 and back to 1, so the panel is not unlocked in
                    // the middle of a drop.
                    BeginParse();

                    if (VerifyFile(tb, fileID, GetCurrentPassword()) == true)
                    {
                        // On a title match the box keeps the tracking colour; on failure
                        // VerifyFile has already turned it red and added a message.
                        tb.ForeColor = (_visualTracking) ? _visualTrackingColor : DefaultForeColor;
                        tb.BackColor = Color.Empty;
                    }

                    EndParse();

                    // A newly chosen file replaces the stale one, so the outdated note is hidden
                    // whatever the check found.
                    outdatedLbl.Visible = false;
                }
            }
            else
            {
                // path isn't set
                if (path == string.Empty)
                    _messages.AddMessage("Please select a " + FriendlyTitles[fileID] + " file you would like to use with the model.", null, Color.Red, tb);
                else // path doesn't exist
                    _messages.AddMessage("The specified " + FriendlyTitles[fileID] + " file does not exist on disk.", null, Color.Red, tb);

                tb.BackColor = Color.Honeydew;
                tb.ForeColor = Color.Red;
            }
        }

        private void InputFile_VisibleOrEnabledChanged(object sender, EventArgs e)
        {
            TextBox tb = (TextBox)sender;

            // Only a box that is both enabled and visible is validated; otherwise its message and
            // highlight are removed, so a hidden slot does not keep a leftover error.
            if (tb.Enabled && tb.Visible)
                InputFile_TextChanged(sender, e);
            else
            {
                _messages.RemoveMessage(sender);
                tb.BackColor = Color.Empty;
            }
        }

        private void InputFileBrowse_Click(object sender, EventArgs e)
        {
            TextBox textbox = null;
            int fileID = -1;

            // Browse buttons are matched to their slot and path box by reference.
            if (sender == ux_marketDataFileBrowse)
            {
                fileID = MarketDataID;
                textbox = ux_marketDataFile;
            }
            else if (sender == ux_technologiesFileBrowse)
            {
                fileID = TechnologiesID;
                textbox = ux_technologiesFile;
            }
            else if (sender == ux_parametersFileBrowse)
            {
                fileID = ParametersID;
                textbox = ux_parametersFile;
            }
            else if (sender == ux_tailpipeEmissionsFileBrowse)
            {
                fileID = TailpipeEmissionsID;
                textbox = ux_tailpipeEmissionsFile;
            }
            else if (sender == ux_scenariosFileBrowse)
            {
                fileID = ScenariosID;
                textbox = ux_scenariosFile;
            }
            else if (sender == ux_eisParametersFileBrowse)
            {
                fileID = EISParametersID;
                textbox = ux_eisParametersFile;
            }
            else if (sender == ux_eisTailpipeEmissionsFileBrowse)
            {
                fileID = EISTailpipeEmissionsID;
                textbox = ux_eisTailpipeEmissionsFile;
            }

            OpenFileDialog ofd = new OpenFileDialog();

            if (fileID != -1)
                ofd.Title = "Please select the " + FriendlyTitles[fileID] + " file you would like to use with the model:";

            // An existing path preselects that file in the dialog; any other text is ignored.
            if (File.Exists(textbox.Text))
                ofd.FileName = textbox.Text;

            ofd.Multiselect = false;
            // Only .xls workbooks are offered; a confirmed choice is written to the box, which
            // runs InputFile_TextChanged and its verification.
            ofd.Filter = "Microsoft Excel Workbook Files (*.xls)|*.xls";

            if (ofd.ShowDialog() == DialogResult.OK)
                textbox.Text = ofd.FileName;
        }

        /// <summary>
        /// Paths that name existing files are expanded to full paths before the comparison, so
        /// relative and absolute forms of one file match; paths to missing files are compared as
        /// given.
        /// </summary>
        private bool CompareFilePaths(string path1, string path2)
        {
            if (File.Exists(path1))
                path1 = Path.GetFullPath(path1);
            if (File.Exists(path2))
                path2 = Path.GetFullPath(path2);

            return Interaction.StringCompare(path1, path2, false);
        }

        #endregion

        #region Input File Drag & Drop

        private void InitializeInputPanelDragDrop()
        {
            // Only the files panel accepts drops, and ChangeInputState turns this off while a
            // parse runs.
            ux_inputFilesPanel.AllowDrop = true;

            ux_inputFilesPanel.DragEnter += InputFilePanel_DragEnter;
            ux_inputFilesPanel.DragDrop += InputFilePanel_DragDrop;
        }

        private void InputFilePanel_DragEnter(object sender, DragEventArgs e)
        {
            // Only file-list drops are accepted; any other data leaves the effect unset.
            if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
                e.Effect = DragDropEffects.All;
        }

        private void InputFilePanel_DragDrop(object sender, DragEventArgs e)
        {
            string[] drops = (string[])e.Data.GetData(DataFormats.FileDrop, false);
            // keepExisting is false, so dropped files may replace any slot, including ones already
            // set, when their title matches.
            ParseFiles(drops, GetCurrentPassword(), false);
        }

        #endregion

        #region File Parsing

        private void BeginParse()
        {
            // Only the outer call, taking the count from 0 to 1, locks the inputs and raises the
            // event.
            _parsing++;
            if (_parsing == 1)
                ChangeInputState(this, EventArgs.Empty);
        }

        private void EndParse()
        {
            // Calls at zero are ignored, so the counter never goes negative; the last call, from 1
            // to 0, unlocks the inputs and raises the event again.
            if (_parsing > 0)
            {
                _parsing--;
                if (_parsing == 0)
                    ChangeInputState(this, EventArgs.Empty);
            }
        }

        private void ChangeInputState(object sender, EventArgs e)
        {
            // A null sender marks the call marshalled below, whose event the calling thread has
            // already raised.
            if (sender != null)
                OnParsingChanged(e);

            // The UI is only switched when the control is shown and has a handle. Calls from
            // another thread are marshalled to the UI thread.
            if (Visible && IsHandleCreated)
            {
                if (InvokeRequired)
                {
                    Invoke(new EventHandler(ChangeInputState), null, e);
                }
                else
                {
                    // While parsing, the path boxes become read-only, the Browse buttons and drop
                    // targets are disabled, and the encryption panel is disabled as a whole.
                    bool enabled = (_parsing == 0);

                    AllowDrop = enabled;

                    ux_encryptionPanel.Enabled = enabled;

                    ux_inputFilesPanel.AllowDrop = enabled;

                    ux_marketDataFile.ReadOnly = !enabled;
                    ux_technologiesFile.ReadOnly = !enabled;
                    ux_parametersFile.ReadOnly = !enabled;
                    ux_tailpipeEmissionsFile.ReadOnly = !enabled;
                    ux_scenariosFile.ReadOnly = !enabled;
                    ux_eisParametersFile.ReadOnly = !enabled;
                    ux_eisTailpipeEmissionsFile.ReadOnly = !enabled;

                    ux_marketDataFileBrowse.Enabled = enabled;
                    ux_technologiesFileBrowse.Enabled = enabled;
                    ux_parametersFileBrowse.Enabled = enabled;
                    ux_tailpipeEmissionsFileBrowse.Enabled = enabled;
                    ux_scenariosFileBrowse.Enabled = enabled;
                    ux_eisParametersFileBrowse.Enabled = enabled;
                    ux_eisTailpipeEmissionsFileBrowse.Enabled = enabled;

                    // The reload checkbox is cleared at the end of every parse, including the one
                    // run by a save.
                    if (enabled)
                        ux_reloadAllFromDisk.Checked = false;
                }
            }
        }

        private void ParseFile(string path, string password, bool keepExisting)
        {
            // Wraps a single path for ParseFiles.
            ParseFiles(new string[] { path }, password, keepExisting);
        }

        private void ParseFiles(string[] paths, string password, bool keepExisting)
        {
            // Null or empty input returns before BeginParse, so no session is opened without its
            // EndParse.
            if (paths == null || paths.Length == 0)
                return;

            BeginParse();

            StringCollection files = new StringCollection();
            StringCollection dirs = new StringCollection();
            int i;

            // extract files and dirs
            for (i = 0; i < paths.Length; i++)
            {
                // Entries that are neither a folder nor an existing file are dropped.
                if (Directory.Exists(paths[i]))
                    dirs.Add(paths[i]);

                else if (File.Exists(paths[i]))
                    files.Add(paths[i]);
            }

            string[] f = new string[files.Count];
            files.CopyTo(f, 0);

            string[] d = new string[dirs.Count];
            dirs.CopyTo(d, 0);

            // see what our initial requirements are
            bool[] found = new bool[FileCount];

            // With keepExisting, slots whose box already names an existing file are marked found,
            // so the search leaves them alone and can stop sooner.
            if (keepExisting)
            {
                if (File.Exists(ux_marketDataFile.Text))
                    found[MarketDataID] = true;
                if (File.Exists(ux_technologiesFile.Text))
                    found[TechnologiesID] = true;
                if (File.Exists(ux_parametersFile.Text))
                    found[ParametersID] = true;
                if (File.Exists(ux_tailpipeEmissionsFile.Text))
                    found[TailpipeEmissionsID] = true;
                if (File.Exists(ux_scenariosFile.Text))
                    found[ScenariosID] = true;
                if (File.Exists(ux_eisParametersFile.Text))
                    found[EISParametersID] = true;
                if (File.Exists(ux_eisTailpipeEmissionsFile.Text))
                    found[EISTailpipeEmissionsID] = true;
            }

            // Depth 3 means files are read from the dropped folders and from up to three levels of
            // subfolders below them. A folder that cannot be listed still ends the parse.
            try
            {
                ParseFilesHelper(f, d, found, password, 3);
            }
            finally
            {
                // EndParse sits in finally so that the inputs unlock even when listing a folder
                // throws.
                EndParse();
            }
        }

        private void ParseFilesHelper(string[] files, string[] dirs, bool[] found, string password, int recurseDepth)
        {
            // The count is rebuilt from the shared found array on every call, so slots filled at a
            // deeper level also count toward the early stop.
            int fileCount = 0;

            for (int i = 0; i < found.Length; i++)
            {
                if (found[i])
                    fileCount++;
            }

            for (int i = 0; i < files.Length; i++)
            {
                // Once all seven slots are marked found, the whole call returns, folders included.
                // Drops pass keepExisting as false, so with any slot hidden this stop is not
                // reached for them.
                if (fileCount == FileCount)              // if all the input files were found
                    return;

                // The blue message is keyed on the path itself and removed once the file has been
                // checked.
                _messages.AddMessage("Checking input file:  \"" + files[i] + "\"", null, Color.Blue, files[i]);
                // Processes pending window messages so that the message just added is drawn before
                // the blocking open.
                Application.DoEvents();

                // open the file
                string title;

                // The workbook is opened only to read its title. A file that cannot be opened, or
                // that fails with the current password, is skipped without a message, and its
                // checking message is removed.
                try
                {
                    Input input = new Input(files[i], password);
                    input.Close();
                    title = input.Title;
                }
                catch
                {
                    _messages.RemoveMessage(files[i]);
                    continue;
                }

                // The file fills the first visible, still-open slot whose accepted titles match,
                // and the loop then stops; one file fills at most one slot, and a later file with
                // the same title is ignored.
                for (int j = 0; j < FileCount; j++)
                {
                    if (_visibleFiles[j] && 
                        !found[j] && 
                        Interaction.StringCompareAny(title, DesiredTitles[j], true) == true)
                    {
                        found[j] = true;
                        fileCount++;

                        switch (j)
                        {
                            // Setting the box text runs InputFile_TextChanged, which verifies the
                            // file again inside a nested parse session.
                            case MarketDataID:             ux_marketDataFile.Text = files[i];      break;
                            case TechnologiesID:           ux_technologiesFile.Text = files[i];    break;
                            case ParametersID:             ux_parametersFile.Text = files[i];      break;
                            case TailpipeEmissionsID:      ux_tailpipeEmissionsFile.Text = files[i]; break;
                            case ScenariosID:              ux_scenariosFile.Text = files[i];       break;
                            case EISParametersID:          ux_eisParametersFile.Text = files[i];   break;
                            case EISTailpipeEmissionsID:   ux_eisTailpipeEmissionsFile.Text = files[i]; break;
                        }

                        break;
                    }
                }

                _messages.RemoveMessage(files[i]);

                Application.DoEvents();
            }

            for (int i = 0; i < dirs.Length; i++)
            {
                // Each folder contributes its .xls files and, while depth remains, its subfolders,
                // all sharing the same found array.
                string[] f = Directory.GetFiles(dirs[i], "*.xls");
                string[] d = (recurseDepth > 0) ? Directory.GetDirectories(dirs[i]) : new string[0];

                ParseFilesHelper(f, d, found, password, recurseDepth - 1);
            }
        }

        private void VerifyFiles()
        {
            // All seven boxes are checked inside one session, so the inputs lock and unlock once;
            // hidden slots are checked as well.
            BeginParse();

            string password = GetCurrentPassword();

            VerifyFile(ux_marketDataFile, MarketDataID, password);             // load Market Data
            VerifyFile(ux_technologiesFile, TechnologiesID, password);           // load Technologies
            VerifyFile(ux_parametersFile, ParametersID, password);             // load parameters
            VerifyFile(ux_tailpipeEmissionsFile, TailpipeEmissionsID, password);      // load tailpipe emissions
            VerifyFile(ux_scenariosFile, ScenariosID, password);              // load scenarios
            VerifyFile(ux_eisParametersFile, EISParametersID, password);
            VerifyFile(ux_eisTailpipeEmissionsFile, EISTailpipeEmissionsID, password);

            EndParse();
        }

        private bool VerifyFile(TextBox tb, int fileID, string password)
        {
            // The message is keyed on the box, so it replaces any earlier message for that box.
            _messages.AddMessage(@"Checking " + FriendlyTitles[fileID] + " input file ...", null, Color.Blue, tb);
            Application.DoEvents();

            bool ret = false;

            try
            {
                Input input = new Input(tb.Text, password);
                input.Close();

                // The workbook is opened with the given password only to read its title; any
                // exception while opening counts as a mismatch.
                ret = Interaction.StringCompareAny(input.Title, DesiredTitles[fileID], true);
            }
            catch
            {
                ret = false;
            }

            _messages.RemoveMessage(tb);
            Application.DoEvents();

            // On failure the box turns red and gets a message; on success nothing is coloured here
            // and the caller decides.
            if (!ret)
            {
                _messages.AddMessage("The selected " + FriendlyTitles[fileID] + " file could not be opened.", null, Color.Red, tb);
                tb.BackColor = Color.Honeydew;
                tb.ForeColor = Color.Red;

                Application.DoEvents();
            }

            return ret;
        }

        private void LoadFiles()
        {
            BeginParse();

            // One password, from GetCurrentPassword, is used for every file.
            string password = GetCurrentPassword();

            // Paths and timestamps are passed by ref to the settings fields, so a successful load
            // writes the new path and its write time straight into the stored settings.
            LoadFile(MarketDataID, ux_marketDataFile, password, ref _inputSettings.MarketDataFile, ref _inputSettings.MarketDataTimestamp);             // load Market Data
            LoadFile(TechnologiesID, ux_technologiesFile, password, ref _inputSettings.TechnologiesFile, ref _inputSettings.TechnologiesTimestamp);           // load Technologies
            LoadFile(ParametersID, ux_parametersFile, password, ref _inputSettings.ParametersFile, ref _inputSettings.ParametersTimestamp);             // load parameters
            LoadFile(TailpipeEmissionsID, ux_tailpipeEmissionsFile, password, ref _inputSettings.TailpipeEmissionsFile, ref _inputSettings.TailpipeEmissionsTimestamp); // load tailpipe emissions
            LoadFile(ScenariosID, ux_scenariosFile, password, ref _inputSettings.ScenariosFile, ref _inputSettings.ScenariosTimestamp);              // load scenarios

            // The EIS calls are guarded because taking a ref to a field of a null _eisSettings
            // would throw; SetInitialState hides both slots when no EIS settings exist.
            if (ShowEISParameters)
                LoadFile(EISParametersID, ux_eisParametersFile, password, ref _eisSettings.EISParametersFile, ref _eisSettings.EISParametersTimestamp);

            if (ShowEISTailpipeEmissions)
                LoadFile(EISTailpipeEmissionsID, ux_eisTailpipeEmissionsFile, password, ref _eisSettings.EISTailpipeEmissionsFile, ref _eisSettings.EISTailpipeEmissionsTimestamp);

            EndParse();
        }

        private bool LoadFile(int fileID, TextBox tb, string password, ref string file, ref DateTime timestamp)
        {
            // Hidden slots are not loaded and keep their data and their _loadFailed flag.
            if (!_visibleFiles[fileID])
                return false;

            // Unless reload is ticked, a slot whose box still matches the saved path is skipped,
            // so only changed files are reparsed.
            if (!ux_reloadAllFromDisk.Checked)
            {
                if (CompareFilePaths(file, tb.Text))
                    return false;
            }

            _messages.AddMessage("Loading " + FriendlyTitles[fileID] + " input file ...", null, Color.Blue, tb);
            Application.DoEvents();

            bool result = false;
            string message = string.Empty;

            try
            {
                // Each slot has its own parser, and the result goes into _data under the same ID
                // that the typed property reads.
                switch (fileID)
                {
                    case MarketDataID:
                        _data[fileID] = XlParser.ParseMarketData(tb.Text, password);
                        break;
                    case TechnologiesID:
                        _data[fileID] = XlParser.ParseTechnologies(tb.Text, password);
                        break;
                    case ParametersID:
                        _data[fileID] = XlParser.ParseParameters(tb.Text, password);
                        break;
                    case TailpipeEmissionsID:
                        _data[fileID] = XlParser.ParseTailpipeEmissions(tb.Text, password);
                        break;
                    case ScenariosID:
                        _data[fileID] = XlParser.ParseScenarios(tb.Text, password);
                        break;

                    case EISParametersID:
                        _data[fileID] = XlEISParser.ParseEISParameters(tb.Text, password);
                        break;

                    case EISTailpipeEmissionsID:
                        _data[fileID] = XlEISParser.ParseEISTailpipeEmissions(tb.Text, password);
                        break;
                }

                // The saved path is trimmed and stamped with the file's last write time;
                // SetInitialState later compares that stamp to flag the file as outdated.
                file = tb.Text.Trim();
                timestamp = File.GetLastWriteTime(file);

                result = true;
            }
            catch (Exception e)
            {
                // The exception text becomes the detail of the error message added below.
                message = e.Message;
                result = false;
            }

            _messages.RemoveMessage(tb);
            Application.DoEvents();

            if (!result)
            {
                // A failed load clears the slot's data, so its property returns null, and leaves
                // the saved path and timestamp as they were.
                _data[fileID] = null;

                _messages.AddMessage("The selected " + FriendlyTitles[fileID] + " file could not be opened.", message, Color.Red, tb);

                tb.BackColor = Color.Honeydew;
                tb.ForeColor = Color.Red;
            }

            // PostSave reads this flag to keep failed boxes red.
            _loadFailed[fileID] = !result;

            return result;
        }

        private string GetCurrentPassword()
        {
            // Encryption off, or two boxes that differ, give null; for example "abc" and "abd"
            // give null even with encryption checked.
            return (ux_encryptInput.Checked && ux_inputPassword.Text == ux_inputPasswordVerfiy.Text) ?
                ux_inputPassword.Text : null;
        }

        #endregion

        #region Show/Hide File Paths

        private void ShowHideFilePaths()
        {
            // if we aren't visible yet, don't do this -- i.e. we're being initialized
            if (!Visible)
                return;

            int[] offsets = new int[FileCount + 1];
            offsets[0] = 8;

            int i;

            // offsets[i] is the top of slot i's row, and offsets[FileCount] is the top of the
            // reload checkbox.
            for (i = 0; i < FileCount + 1; i++)
                offsets[i] = 8 + i * 40;

            bool visible = false;

            for (i = 1; i < FileCount + 1; i++)
            {
                // Each visible slot pushes the next row down by 40 and a hidden one does not. All
                // visible gives 8, 48, ... 248 and 288 for the checkbox, so the panel is 312 high;
                // with Technologies hidden, Parameters moves up to 48, the checkbox to 248 and the
                // panel to 272.
                offsets[i] = _visibleFiles[i - 1] ? offsets[i - 1] + 40 : offsets[i - 1];

                if (_visibleFiles[i - 1])
                    visible = true;
            }

            // A hidden slot's outdated note is hidden too, and showing the slot again does not
            // bring it back.
            if (!_visibleFiles[MarketDataID])
                ux_marketDataFileOutdatedLabel.Visible = false;

            // Market data is slot 0, whose row top stays at 8, so only its visibility is set.
            ux_marketDataFileLabel.Visible = _visibleFiles[MarketDataID];
            ux_marketDataFile.Visible = _visibleFiles[MarketDataID];
            ux_marketDataFileBrowse.Visible = _visibleFiles[MarketDataID];

            if (!_visibleFiles[TechnologiesID])
                ux_technologiesFileOutdatedLabel.Visible = false;

            ux_technologiesFileLabel.Visible = _visibleFiles[TechnologiesID];
            ux_technologiesFile.Visible = _visibleFiles[TechnologiesID];
            ux_technologiesFileBrowse.Visible = _visibleFiles[TechnologiesID];

            // The caption and outdated note sit on the row line, and the box and Browse button 16
            // pixels below it, as in the designer layout.
            ux_technologiesFileLabel.Top = offsets[TechnologiesID];
            ux_technologiesFileOutdatedLabel.Top = offsets[TechnologiesID];
            ux_technologiesFile.Top = offsets[TechnologiesID] + 16;
            ux_technologiesFileBrowse.Top = offsets[TechnologiesID] + 16;

            if (!_visibleFiles[ParametersID])
                ux_parametersFileOutdatedLabel.Visible = false;

            ux_parametersFileLabel.Visible = _visibleFiles[ParametersID];
            ux_parametersFile.Visible = _visibleFiles[ParametersID];
            ux_parametersFileBrowse.Visible = _visibleFiles[ParametersID];

            ux_parametersFileLabel.Top = offsets[ParametersID];
            ux_parametersFileOutdatedLabel.Top = offsets[ParametersID];
            ux_parametersFile.Top = offsets[ParametersID] + 16;
            ux_parametersFileBrowse.Top = offsets[ParametersID] + 16;

            if (!_visibleFiles[TailpipeEmissionsID])
                ux_tailpipeEmissionsFileOutdatedLabel.Visible = false;

            ux_tailpipeEmissionsFileLabel.Visible = _visibleFiles[TailpipeEmissionsID];
            ux_tailpipeEmissionsFile.Visible = _visibleFiles[TailpipeEmissionsID];
            ux_tailpipeEmissionsFileBrowse.Visible = _visibleFiles[TailpipeEmissionsID];

            ux_tailpipeEmissionsFileLabel.Top = offsets[TailpipeEmissionsID];
            ux_tailpipeEmissionsFileOutdatedLabel.Top = offsets[TailpipeEmissionsID];
            ux_tailpipeEmissionsFile.Top = offsets[TailpipeEmissionsID] + 16;
            ux_tailpipeEmissionsFileBrowse.Top = offsets[TailpipeEmissionsID] + 16;

            if (!_visibleFiles[ScenariosID])
                ux_scenariosFileOutdatedLabel.Visible = false;

            ux_scenariosFileLabel.Visible = _visibleFiles[ScenariosID];
            ux_scenariosFile.Visible = _visibleFiles[ScenariosID];
            ux_scenariosFileBrowse.Visible = _visibleFiles[ScenariosID];

            ux_scenariosFileLabel.Top = offsets[ScenariosID];
            ux_scenariosFileOutdatedLabel.Top = offsets[ScenariosID];
            ux_scenariosFile.Top = offsets[ScenariosID] + 16;
            ux_scenariosFileBrowse.Top = offsets[ScenariosID] + 16;

            if (!_visibleFiles[EISParametersID])
                ux_eisParametersFileOutdatedLabel.Visible = false;

            ux_eisParametersFileLabel.Visible = _visibleFiles[EISParametersID];
            ux_eisParametersFile.Visible = _visibleFiles[EISParametersID];
            ux_eisParametersFileBrowse.Visible = _visibleFiles[EISParametersID];

            ux_eisParametersFileLabel.Top = offsets[EISParametersID];
            ux_eisParametersFileOutdatedLabel.Top = offsets[EISParametersID];
            ux_eisParametersFile.Top = offsets[EISParametersID] + 16;
            ux_eisParametersFileBrowse.Top = offsets[EISParametersID] + 16;

            if (!_visibleFiles[EISTailpipeEmissionsID])
                ux_eisTailpipeEmissionsFileOutdatedLabel.Visible = false;

            ux_eisTailpipeEmissionsFileLabel.Visible = _visibleFiles[EISTailpipeEmissionsID];
            ux_eisTailpipeEmissionsFile.Visible = _visibleFiles[EISTailpipeEmissionsID];
            ux_eisTailpipeEmissionsFileBrowse.Visible = _visibleFiles[EISTailpipeEmissionsID];

            ux_eisTailpipeEmissionsFileLabel.Top = offsets[EISTailpipeEmissionsID];
            ux_eisTailpipeEmissionsFileOutdatedLabel.Top = offsets[EISTailpipeEmissionsID];
            ux_eisTailpipeEmissionsFile.Top = offsets[EISTailpipeEmissionsID] + 16;
            ux_eisTailpipeEmissionsFileBrowse.Top = offsets[EISTailpipeEmissionsID] + 16;

            // The reload checkbox is shown only when at least one slot is.
            ux_reloadAllFromDisk.Visible = visible;
            ux_reloadAllFromDisk.Top = offsets[FileCount];

            // The extra 24 pixels below the checkbox row leave room for the checkbox itself.
            ux_inputFilesPanel.Height = offsets[FileCount] + 24;
        }

        #endregion

        #region Initial State

        public void SetInitialState(InputSettings inputSettings, EISSettings eisSettings)
        {
            // The settings objects are stored first, because setting the encrypt option and the
            // path boxes below fires handlers that read them.
            _inputSettings = inputSettings;
            _eisSettings = eisSettings;

            bool forceReload = false;

            // Setting both radio buttons raises EncryptInput_CheckedChanged, which enables the
            // password boxes and so validates them against the stored password.
            ux_doNotEncryptInput.Checked = !inputSettings.EncryptInput;
            ux_encryptInput.Checked = inputSettings.EncryptInput;
            // Both boxes get the stored password, so they match and are not shown as changed.
            ux_inputPassword.Text = inputSettings.InputPassword;
            ux_inputPasswordVerfiy.Text = inputSettings.InputPassword;

            // Each file is put in its box and checked for being newer on disk; any stale file sets
            // forceReload.
            SetInitialState_ProcessFile(inputSettings.MarketDataFile, inputSettings.MarketDataTimestamp, MarketDataID,
                ux_marketDataFile, ux_marketDataFileOutdatedLabel, ref forceReload);

            SetInitialState_ProcessFile(inputSettings.TechnologiesFile, inputSettings.TechnologiesTimestamp, TechnologiesID,
                ux_technologiesFile, ux_technologiesFileOutdatedLabel, ref forceReload);

            SetInitialState_ProcessFile(inputSettings.ParametersFile, inputSettings.ParametersTimestamp, ParametersID,
                ux_parametersFile, ux_parametersFileOutdatedLabel, ref forceReload);

            SetInitialState_ProcessFile(inputSettings.TailpipeEmissionsFile, inputSettings.TailpipeEmissionsTimestamp, TailpipeEmissionsID,
                ux_tailpipeEmissionsFile, ux_tailpipeEmissionsFileOutdatedLabel, ref forceReload);

            SetInitialState_ProcessFile(inputSettings.ScenariosFile, inputSettings.ScenariosTimestamp, ScenariosID,
                ux_scenariosFile, ux_scenariosFileOutdatedLabel, ref forceReload);

            // Without EIS settings the two EIS slots are hidden and never processed.
            if (eisSettings == null)
            {
                ShowEISParameters = false;
                ShowEISTailpipeEmissions = false;
            }
            else
            {
                SetInitialState_ProcessFile(eisSettings.EISParametersFile, eisSettings.EISParametersTimestamp, EISParametersID,
                    ux_eisParametersFile, ux_eisParametersFileOutdatedLabel, ref forceReload);

                SetInitialState_ProcessFile(eisSettings.EISTailpipeEmissionsFile, eisSettings.EISTailpipeEmissionsTimestamp, EISTailpipeEmissionsID,
                    ux_eisTailpipeEmissionsFile, ux_eisTailpipeEmissionsFileOutdatedLabel, ref forceReload);
            }
            
            // Ticking reload when any file is stale makes SettingsChanged true, so the next save
            // reparses every visible file.
            ux_reloadAllFromDisk.Checked = forceReload;

            ShowHideFilePaths();

            base.SaveChanges();         // make the base class reset snapshot
        }

        private void SetInitialState_ProcessFile(string file, DateTime timestamp, int fileID, 
            TextBox tb, Label outdatedLbl, ref bool forceReload)
        {
            // Hidden slots leave their box untouched.
            if (!_visibleFiles[fileID])
                return;

            // Because the stored settings already hold this path, the text handler finds it
            // unchanged and does not reopen the file.
            tb.Text = file;

            // Lets the text change and its message repaint before the next file is processed.
            Application.DoEvents();

            if (File.Exists(file))
            {
                DateTime lastwrite = File.GetLastWriteTime(file);

                // For example, a stored stamp of 10:00 and a last write of 10:05 shows the
                // outdated note; a missing file leaves the note as it is.
                if (timestamp < lastwrite)
                {
                    outdatedLbl.Visible = true;
                    forceReload = true;
                }
            }
        }

        #endregion

        #region Save Changes

        public override void SaveChanges()
        {
            // Nothing happens unless SettingsChanged reports a valid change.
            if (SettingsChanged)
            {
                _inputSettings.EncryptInput = ux_encryptInput.Checked;

                // The password is only overwritten when encryption is on, so turning encryption
                // off keeps the old password in the settings.
                if (_inputSettings.EncryptInput)
                    _inputSettings.InputPassword = ux_inputPassword.Text;

                // Loading is started from a new thread, which hands it to the UI thread that owns
                // the boxes, and Parsing stays true until it finishes. The thread field is replaced
                // on each save.
                _saveThread = new Thread(SaveChangesThread);
                _saveThread.Name = "InputPanelSaveThread";
                _saveThread.Start();
            }
        }

        private void SaveChangesThread()
        {
            // The loading reads and colours the panel's controls, so it runs on the UI thread.
            if (InvokeRequired)
            {
                // Invoke waits, so this thread is held until the UI thread has finished the whole
                // load.
                Invoke(new EmptyEventHandler(SaveChangesThread));
                return;
            }
            // Files load before the base snapshot is reset and before PostSave, which reads the
            // _loadFailed flags that LoadFile has just written.
            LoadFiles();
            base.SaveChanges();
            PostSave();
        }

        private void PostSave()
        {
            // Colour resets are marshalled to the UI thread when called from another thread.
            if (InvokeRequired)
                Invoke(new EmptyEventHandler(PostSave));
            else
            {
                // Colours are reset only under visual tracking, and boxes whose load failed stay
                // red.
                if (_visualTracking)
                {
                    ux_inputPassword.ForeColor = DefaultForeColor;
                    ux_inputPassword.BackColor = Color.Empty;

                    ux_inputPasswordVerfiy.ForeColor = DefaultForeColor;
                    ux_inputPasswordVerfiy.BackColor = Color.Empty;

                    if (!_loadFailed[MarketDataID])
                    {
                        ux_marketDataFile.ForeColor = DefaultForeColor;
                        ux_marketDataFile.BackColor = Color.Empty;
                    }

                    if (!_loadFailed[TechnologiesID])
                    {
                        ux_technologiesFile.ForeColor = DefaultForeColor;
                        ux_technologiesFile.BackColor = Color.Empty;
                    }

                    if (!_loadFailed[ParametersID])
                    {
                        ux_parametersFile.ForeColor = DefaultForeColor;
                        ux_parametersFile.BackColor = Color.Empty;
                    }

                    if (!_loadFailed[TailpipeEmissionsID])
                    {
                        ux_tailpipeEmissionsFile.ForeColor = DefaultForeColor;
                        ux_tailpipeEmissionsFile.BackColor = Color.Empty;
                    }

                    if (!_loadFailed[ScenariosID])
                    {
                        ux_scenariosFile.ForeColor = DefaultForeColor;
                        ux_scenariosFile.BackColor = Color.Empty;
                    }

                    if (!_loadFailed[EISParametersID])
                    {
                        ux_eisParametersFile.ForeColor = DefaultForeColor;
                        ux_eisParametersFile.BackColor = Color.Empty;
                    }

                    if (!_loadFailed[EISTailpipeEmissionsID])
                    {
                        ux_eisTailpipeEmissionsFile.ForeColor = DefaultForeColor;
                        ux_eisTailpipeEmissionsFile.BackColor = Color.Empty;
                    }

                    // After a save every outdated note is hidden, including those of slots that
                    // were skipped or failed.
                    ux_marketDataFileOutdatedLabel.Visible = false;
                    ux_technologiesFileOutdatedLabel.Visible = false;
                    ux_parametersFileOutdatedLabel.Visible = false;
                    ux_tailpipeEmissionsFileOutdatedLabel.Visible = false;
                    ux_scenariosFileOutdatedLabel.Visible = false;
                    ux_eisParametersFileOutdatedLabel.Visible = false;
                    ux_eisTailpipeEmissionsFileOutdatedLabel.Visible = false;
                }
            }
        } 
        #endregion
    }
}
