/*
 * Hosts one modeling session in its own window: it loads and saves the session as a
 * gzip-compressed binary-serialized file, runs the selected compliance model on copies of the
 * industry data and settings, and shows the run's progress as text. A session file holds four
 * values in a fixed order: the compliance model, the industry data, the modeling settings and the
 * refresh interval. OpenSession and SaveSession_Internal must keep that order. While a run is
 * active, a background thread calls RefreshSession every refresh interval, and compliance events
 * call it too. UpdateSessionProgress therefore moves itself onto the UI thread before it touches
 * any control. Every change to the model, data, settings or interval goes through SaveRequired,
 * which marks the session unsaved and refreshes both this window and the parent window.
 */
using System;
using Garvirel.Cafe.Settings;
using Garvirel.Cafe.Utils;
using Garvirel.Cafe.Data;
using Garvirel.Cafe.Model;

namespace Garvirel.Cafe.UI
{
	/// <summary>
	/// A form whose title is the session name, so its title changes whenever the file path changes
	/// on open or save.
	/// </summary>
	public class Session : System.Windows.Forms.Form
	{
		#region WindowsFormsDesigner
		private System.Windows.Forms.RichTextBox ux_progress;
		private System.Windows.Forms.Splitter ux_splitter;
		private System.Windows.Forms.Panel ux_statusPanel;
		private System.Windows.Forms.Label ux_runtime;
		private System.Windows.Forms.RichTextBox ux_additionalInfo;

		/// <summary>
		/// Lays out a read-only progress box that fills the window, a splitter, and a bottom status
		/// panel holding the runtime label and the additional-info box.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Session));
			this.ux_splitter = new System.Windows.Forms.Splitter();
			this.ux_progress = new System.Windows.Forms.RichTextBox();
			this.ux_statusPanel = new System.Windows.Forms.Panel();
			this.ux_additionalInfo = new System.Windows.Forms.RichTextBox();
			this.ux_runtime = new System.Windows.Forms.Label();
			this.ux_statusPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// ux_splitter
			// 
			this.ux_splitter.BackColor = System.Drawing.SystemColors.HotTrack;
			this.ux_splitter.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.ux_splitter.Location = new System.Drawing.Point(0, 209);
			this.ux_splitter.Name = "ux_splitter";
			this.ux_splitter.Size = new System.Drawing.Size(472, 4);
			this.ux_splitter.TabIndex = 5;
			this.ux_splitter.TabStop = false;
			// 
			// ux_progress
			// 
			this.ux_progress.BackColor = System.Drawing.SystemColors.Window;
			this.ux_progress.DetectUrls = false;
			this.ux_progress.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ux_progress.Font = new System.Drawing.Font("Lucida Console", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.ux_progress.Location = new System.Drawing.Point(0, 0);
			this.ux_progress.Name = "ux_progress";
			this.ux_progress.ReadOnly = true;
			this.ux_progress.Size = new System.Drawing.Size(472, 213);
			this.ux_progress.TabIndex = 1;
			this.ux_progress.Text = "Ready";
			this.ux_progress.WordWrap = false;
			// 
			// ux_statusPanel
			// 
			this.ux_statusPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.ux_statusPanel.Controls.Add(this.ux_additionalInfo);
			this.ux_statusPanel.Controls.Add(this.ux_runtime);
			this.ux_statusPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.ux_statusPanel.Location = new System.Drawing.Point(0, 213);
			this.ux_statusPanel.Name = "ux_statusPanel";
			this.ux_statusPanel.Size = new System.Drawing.Size(472, 80);
			this.ux_statusPanel.TabIndex = 2;
			// 
			// ux_additionalInfo
			// 
			this.ux_additionalInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ux_additionalInfo.BackColor = System.Drawing.SystemColors.Control;
			this.ux_additionalInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.ux_additionalInfo.Location = new System.Drawing.Point(8, 32);
			this.ux_additionalInfo.Name = "ux_additionalInfo";
			this.ux_additionalInfo.ReadOnly = true;
			this.ux_additionalInfo.Size = new System.Drawing.Size(456, 40);
			this.ux_additionalInfo.TabIndex = 1;
			this.ux_additionalInfo.TabStop = false;
			this.ux_additionalInfo.Text = "";
			this.ux_additionalInfo.WordWrap = false;
			// 
			// ux_runtime
			// 
			this.ux_runtime.AutoSize = true;
			this.ux_runtime.Location = new System.Drawing.Point(8, 8);
			this.ux_runtime.Name = "ux_runtime";
			this.ux_runtime.Size = new System.Drawing.Size(59, 17);
			this.ux_runtime.TabIndex = 0;
			this.ux_runtime.Text = "Runtime: 0";
			// 
			// Session
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(472, 293);
			this.Controls.Add(this.ux_splitter);
			this.Controls.Add(this.ux_progress);
			this.Controls.Add(this.ux_statusPanel);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Session";
			this.Text = "Session";
			this.ux_statusPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Class Members
		// constants
		public const int MinRefreshInterval = 125;
		
		// static fields
		private static int SessionCount = 1;

		// private fields (instance)
		private Cafe2d _parent;
		/// <summary>
		/// Number used in the generic "Session N" name; taken from SessionCount at construction, so
		/// each new session in the process gets the next number.
		/// </summary>
		private int _index;
		/// <summary>
		/// Path of the session file; null until the session is opened from disk or first saved.
		/// </summary>
		private string _path;

		private ICompliance _compliance;
		private Garvirel.Cafe.Data.Industry _data;
		private ModelingSettings _settings;

		private string _status;
		/// <summary>
		/// Milliseconds between automatic refreshes during a run; the setter rounds it to a
		/// multiple of MinRefreshInterval, and -1 means refreshing is paused.
		/// </summary>
		private int _refreshInterval;

		/// <summary>
		/// True when there are changes that have not been written to disk; SaveSession_Internal
		/// returns early without it unless Save As is asked for.
		/// </summary>
		private bool _saveRequired;
		/// <summary>
		/// Set by the first stop press; while it is set, a second press aborts at once instead of
		/// asking for a graceful stop.
		/// </summary>
		private bool _stopRequested;

		/// <summary>
		/// User-facing texts for message boxes and status lines, grouped by the operation that
		/// shows them.
		/// </summary>
		private sealed class SessionMessages
		{
			// SessionMessages::Common
			public const string CAFEModelError = "CAFE Model Error";
			public const string CAFEModel = "CAFE Model";

			// SessionMessages::Open
			public const string OPEN_FileNotFound = "Error opening session file.\n\nThe specified file cannot be found on disk.";
			public const string OPEN_SessionNotValid = "Error opening session file.\n\nThe specified file may not represent a valid session, or the session format is no longer supported.";
			public const string OPEN_STATUS_LoadingSession = "Loading session ...";
			public const string OPEN_STATUS_SessionLoadingFailed = "Session loading failed.";
			public const string OPEN_STATUS_SessionLoaded = "Session loaded.";

			// SessionMessages::Save
			public const string SAVE_SessionRunning = "The session is currently running.\n\n" +
				"Please wait for modeling to complete, or stop the session before saving again.";
			public const string SAVE_STATUS_SavingSession = "Saving session ...";
			public const string SAVE_STATUS_SessionSaved = "Session saved.";

			// SessionMessages::Close
			public const string CLOSE_SessionRunning = "The session is currently running.\n\n" +
				"Please wait for modeling to complete, or stop the session before closing.";
			public const string CLOSE_SessionNotSaved = "The session has not been saved yet.\n\n" +
				"Would you like to save the changes before closing?";

			// SessionMessages::Start
			public const string START_SessionRunning = "The session is already running.";
			public const string START_NoComplianceModel = "The session cannot be run since no valid compliance model has been selected.\n\n" +
				"Please open the Modeling Settings window to select a compliance model you wish to run.";

			// SessionMessages::Stop
			public const string STOP_SessionNotRunning = "The session is not currently running.";

			// SessionMessages::Reports
			public const string REPORTS_SessionReporting = "The reports for the session are already being generated.";
			public const string REPORTS_ComplianceModelNotRun = "The reports for the session cannot be generated because the compliance model was not run or did not complete successfully.";
			public const string REPORTS_Error = "Error generating reports.\n\nOne or more of the modeling reports could not be generated.  Please restart the application and try again.";
			public const string REPORTS_STATUS_Starting = "Preparing to generate reports ...";
			public const string REPORTS_STATUS_GeneratingReports = "Generating Reports ...";
			public const string REPORTS_STATUS_Stopped = "Reporting Stopped.";
			public const string REPORTS_STATUS_Completed = "Reporting Completed!";

			// SessionMessages::CancelReports
			public const string REPORTS_SessionNotReporting = "The reports for the session are not currently being generated.";
			public const string REPORTS_STATUS_CancelReports = "Canceling Reports (this may take some time) ...";

			// SessionMessages::UpdateStatus_Compliance
			public const string COMPLIANCE_STATUS_StartRequested = "Starting the Modeling Process ...";
			public const string COMPLIANCE_STATUS_Running = "Model Running ...";
			public const string COMPLIANCE_STATUS_StopRequested = "Stopping the Modeling Process ...";
			public const string COMPLIANCE_STATUS_Stopped = "Modeling Stopped.";
			public const string COMPLIANCE_STATUS_Completed = "Modeling Completed!";
			public const string COMPLIANCE_STATUS_Unstarted = "The Modeling Process has not Started.";
		}

		/// <summary>
		/// Lets a session file create only the program's own types and the framework types that they
		/// hold (primitives, strings, types and the holder they are written in, lists, dictionaries and
		/// their comparers); any other type refuses the file.
		/// </summary>
		private sealed class SessionBinder : System.Runtime.Serialization.SerializationBinder
		{
			/// <summary>
			/// Open generic definitions are listed so that closed forms such as List&lt;string&gt;
			/// are matched through their definition; a name lookup that finds no type leaves a null
			/// entry, which no real type matches.
			/// </summary>
			private static readonly Type[] FrameworkTypes = new Type[] {
				typeof(object), typeof(string), typeof(Type), typeof(System.Collections.Generic.List<>),
				typeof(System.Collections.Generic.Dictionary<,>), typeof(System.Collections.Generic.KeyValuePair<,>),
				typeof(object).Assembly.GetType("System.Collections.Generic.GenericEqualityComparer`1"),
				typeof(object).Assembly.GetType("System.Collections.Generic.ObjectEqualityComparer`1"),
				typeof(object).Assembly.GetType("System.UnitySerializationHolder") };

			public override Type BindToType(string assemblyName, string typeName)
			{
				// Builds an assembly-qualified name; Type.GetType returns null when the type
				// cannot be resolved, and the file is then refused like a type that is not
				// allowed.
				Type type = Type.GetType(typeName + ", " + assemblyName);
				if (type == null || !IsAllowed(type))
					throw new System.Runtime.Serialization.SerializationException("The type " + typeName + " cannot be read from a session file.");
				return type;
			}

			private static bool IsAllowed(Type type)
			{
				// Arrays are judged by their element type, so ModelingSettings[] passes exactly
				// when ModelingSettings does.
				if (type.IsArray) return IsAllowed(type.GetElementType());
				// A closed generic passes only when its definition and every type argument pass;
				// for example, List<Dictionary<string,int>> checks List<>, then Dictionary<,>,
				// then string, then int.
				if (type.IsGenericType && !type.IsGenericTypeDefinition)
					return IsAllowed(type.GetGenericTypeDefinition()) && Array.TrueForAll(type.GetGenericArguments(), IsAllowed);
				// Anything left passes only as a primitive, a listed framework type, or a type
				// defined in the same assembly as Session.
				return type.IsPrimitive || Array.IndexOf(FrameworkTypes, type) != -1 || type.Assembly == typeof(Session).Assembly;
			}
		}
		#endregion

		#region Construction

		#region Public

		public Session(Cafe2d parent)
		{
			InitializeComponent();			
			_parent = parent;
			// Starts dirty so that closing a new session asks whether to save it.
			_index = SessionCount++;
			_saveRequired = true;
			this.Text = SessionName;
			_settings = new ModelingSettings();
		}

		/// <summary>
		/// Opens an existing session file; OpenSession's exceptions propagate out of this
		/// constructor, so callers must be ready for a failed open.
		/// </summary>
		public Session(Cafe2d parent, string path) : this(parent)
		{
			_path = path;
			// Cleared before loading because OpenSession assigns the fields directly and does not
			// go through the setters that would mark the session dirty.
			_saveRequired = false;

			OpenSession();
		}

		#endregion

		#region Disposal

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
		#endregion

		#endregion

		#region Events
		protected override void OnSizeChanged(System.EventArgs e)
		{
			// The zoom follows the window width relative to 400 pixels; an 800-pixel window gives
			// 2, and a 200-pixel window gives 0.5, which is then raised to 0.75.
			float zf = (float)this.Width / 400;
			
			// Limit zoom levels to between 75% and 300%.
			if (zf < 3f / 4) zf = 3f / 4;
			else if (zf > 3) zf = 3;

			if (ux_progress.ZoomFactor != zf)
			{
				ux_progress.ZoomFactor = zf;
			}

			base.OnSizeChanged(e);
		}
		#endregion

		#region File Open/Save
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// A session with an active run can never be closed; the user must wait or stop it
			// first.
			if (Running)
			{
				System.Windows.Forms.MessageBox.Show(
					SessionMessages.CLOSE_SessionRunning,
					SessionMessages.CAFEModel,
					System.Windows.Forms.MessageBoxButtons.OK,
					System.Windows.Forms.MessageBoxIcon.Information);

				e.Cancel = true;
				return;
			}
			else if (_saveRequired)
			{
				// Cancel is the default button, so pressing Enter keeps the session open.
				System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(
					SessionMessages.CLOSE_SessionNotSaved,
					SessionMessages.CAFEModel,
					System.Windows.Forms.MessageBoxButtons.YesNoCancel,
					System.Windows.Forms.MessageBoxIcon.Question,
					System.Windows.Forms.MessageBoxDefaultButton.Button3);

				// A save whose dialog is cancelled keeps the session open, as Cancel does.
				if (result == System.Windows.Forms.DialogResult.Cancel ||
					(result == System.Windows.Forms.DialogResult.Yes && !SaveSession()))
				{
					e.Cancel = true;
				}
				else
				{
					// Reached both for No (close without saving) and for a successful save.
					e.Cancel = false;

					// Null out unmanaged components to avoid RCW ExternalExceptions
					_compliance = null;
					_data = null;
					_settings = null;

					// Force a full garbage collection after closing the session
					GC.Collect();
					// Waiting for finalizers between the two collections lets the second one
					// reclaim objects that were only freed by finalization.
					GC.WaitForPendingFinalizers();
					GC.Collect();
				}
			}

			base.OnClosing(e);
		}

		private void OpenSession()
		{
			// A missing file is reported with its own message before any stream is opened.
			if (!System.IO.File.Exists(_path))
				throw new System.IO.IOException(SessionMessages.OPEN_FileNotFound);

			UpdateStatus(SessionMessages.OPEN_STATUS_LoadingSession);
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bFormat = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			// Deserialization goes through SessionBinder, so a file naming any type outside its
			// allowed set fails here and is reported as an invalid session.
			bFormat.Binder = new SessionBinder();
			System.IO.Stream decompStream = null;
			System.IO.Compression.GZipStream gzStream = null;

			try
			{
				// The whole file is decompressed into memory first, and only that in-memory copy
				// is deserialized.
				decompStream = new System.IO.MemoryStream();
				gzStream = new System.IO.Compression.GZipStream(
					new System.IO.FileStream(_path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read), 
					System.IO.Compression.CompressionMode.Decompress);

				byte[] buffer = new byte[4096];
				int n = 0;
				do
				{
					// Writes nothing on the first pass because n starts at 0; each later pass
					// writes the bytes read on the pass before, and the loop ends when Read
					// returns 0.
					decompStream.Write(buffer, 0, n);
					n = gzStream.Read(buffer, 0, buffer.Length);
				}
				while (n > 0);
				// Rewinds to the start so the formatter reads from the first decompressed byte.
				decompStream.Seek(0, System.IO.SeekOrigin.Begin);

				// The indexes must match the array built in SaveSession_Internal; a file whose
				// array is shorter or holds other types fails with a cast or index error and lands
				// in the catch below.
				object[] res = (object[]) bFormat.Deserialize(decompStream);
				_compliance = (ICompliance) res[0];
				_data = (Garvirel.Cafe.Data.Industry) res[1];
				_settings = (ModelingSettings) res[2];
				// Unboxes the refresh interval saved by SaveSession_Internal; it is not rounded
				// again here.
				_refreshInterval = (int) res[3];
			}
			catch(Exception ex)
			{
				UpdateStatus(SessionMessages.OPEN_STATUS_SessionLoadingFailed);
				System.Console.WriteLine(ex.ToString());
				// Every failure, including a binder refusal, is replaced by the same generic
				// message; the original exception is only written to the console.
				throw new Exception(SessionMessages.OPEN_SessionNotValid);
			}
			finally
			{
				if (decompStream != null) decompStream.Close();
				// Closing the GZipStream also closes the FileStream it wraps, which releases the
				// file.
				if (gzStream != null) gzStream.Close();
			}

			// Update session info
			this.Text = SessionName;			
			UpdateStatus(SessionMessages.OPEN_STATUS_SessionLoaded);
			// Runs only after a successful load, so the parent window sees the new title and data.
			RefreshSession();
		}

		public void CloseSession()
		{
			// Does nothing while a run is active; OnClosing would refuse the close anyway.
			if (!Running) this.Close();
		}

		public bool SaveSession()
		{
			return SaveSession_Internal(false, null);
		}

		public bool SaveSession(string name)
		{
			// A non-blank name that differs from the current one forces a save even when nothing
			// else changed, so the rename is not skipped.
			if (name != null && name.Trim() != string.Empty && name != SessionName)
			{
				_saveRequired = true;
			}

			return SaveSession_Internal(false, name);
		}

		public bool SaveSessionAs()
		{
			return SaveSession_Internal(true, null);
		}

		private bool SaveSession_Internal(bool displaySaveAs, string name)
		{
			// With no pending changes a plain save is a no-op and returns false; OnClosing only
			// calls this when changes are pending.
			if (!(displaySaveAs || _saveRequired)) return false;

			if (Running)
			{
				System.Windows.Forms.MessageBox.Show(
					SessionMessages.SAVE_SessionRunning,
					SessionMessages.CAFEModel,
					System.Windows.Forms.MessageBoxButtons.OK,
					System.Windows.Forms.MessageBoxIcon.Information);
				return false;
			}

			bool renamed = false;

			if (name != null)
			{
				name = name.Trim();
				// A rename moves the file within its current folder and only applies once the
				// session has a file on disk; "Run 2" saved from C:\data\old.cmsd goes to
				// C:\data\Run 2.cmsd.
				if (System.IO.File.Exists(_path) && name != string.Empty)
				{
					_path = System.IO.Path.GetDirectoryName(_path) + @"\" + name + @".cmsd";
					renamed = true;
				}
			}

			// The dialog is shown for Save As, for a session never saved, or, when not renamed,
			// for a missing or read-only file; a renamed path skips the read-only check.
			if ((displaySaveAs || _path == null) ||
				(!renamed && (!System.IO.File.Exists(_path) ||
					(System.IO.File.GetAttributes(_path) & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly)))
			{
				//requires save as
					System.Windows.Forms.SaveFileDialog dlgSave = new System.Windows.Forms.SaveFileDialog();
					// Suggests the existing path, or otherwise the given name or the session name
					// with the .cmsd extension.
					dlgSave.FileName = System.IO.File.Exists(_path) ? _path : name == null ? SessionName + ".cmsd" : name + ".cmsd";
					dlgSave.Filter = "CAFE Model Session Data (*.cmsd)|*.cmsd";
					dlgSave.Title = "Please specify the location where you would like to save the '" + (name != null ? name : SessionName) + "' session:";

					// Cancelling returns false without writing anything, which OnClosing treats
					// the same as choosing Cancel.
					if (dlgSave.ShowDialog() == System.Windows.Forms.DialogResult.OK)
					{
						_path = dlgSave.FileName;
					}
					else return false;
			}
					
			UpdateStatus(SessionMessages.SAVE_STATUS_SavingSession);

			// Null out unmanaged components to avoid RCW ExternalExceptions
			object[] output = new object[] { 
				_compliance == null ? null : _compliance.CreateNew(), 
				_data, _settings, _refreshInterval };

			// Serializes the same four-value layout that OpenSession reads back by index; here no
			// binder is set, so only reading applies the type restriction.
			System.IO.MemoryStream compStream = new System.IO.MemoryStream();
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bFormat = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			bFormat.Serialize(compStream, output);

			compStream.Seek(0, System.IO.SeekOrigin.Begin);
			// FileMode.Create truncates an existing file, so a failure during the write can leave
			// a partial file at _path.
			System.IO.Compression.GZipStream gzStream = new System.IO.Compression.GZipStream(
				new System.IO.FileStream(_path, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None),
				System.IO.Compression.CompressionMode.Compress);

			// Compress the stream one buffer at a time; the file is closed even when a write fails
			try
			{
				byte[] buffer = new byte[4096];
				int n = 0;
				do
				{
					// Same zero-first copy loop as in OpenSession, this time from the serialized
					// memory stream into the compressor.
					gzStream.Write(buffer, 0, n);
					n = compStream.Read(buffer, 0, buffer.Length);
				}
				while (n > 0);
			}
			finally
			{
				gzStream.Close();
				compStream.Close();
			}

			// Update session info
			this.Text = SessionName;
			// Goes through the property so the parent window is refreshed with the saved state.
			SaveRequired = false;
			UpdateStatus(SessionMessages.SAVE_STATUS_SessionSaved);
			RefreshSession();

			return true;
		}

		#endregion

		#region Modeling
		public void StartModeling()
		{
			// If compliance is already running, there is nothing to be done.
			if (this.Running)
			{
				System.Windows.Forms.MessageBox.Show(
					SessionMessages.START_SessionRunning,
					SessionMessages.CAFEModel,
					System.Windows.Forms.MessageBoxButtons.OK,
					System.Windows.Forms.MessageBoxIcon.Information);
				return;
			}

			// If a valid compliance model has not been selected, prevent the user from running the model.
			if (_compliance == null)
			{
				System.Windows.Forms.MessageBox.Show(
					SessionMessages.START_NoComplianceModel,
					SessionMessages.CAFEModelError,
					System.Windows.Forms.MessageBoxButtons.OK,
					System.Windows.Forms.MessageBoxIcon.Exclamation);
				return;
			}

			// Reset the stop requested flag to false.
			_stopRequested = false;
			
			// Register event handler for first half of Modeling process.
			_compliance.ModelingChanged += new ModelingEventHandler(Compliance_ModelingChanged);

			// And Prompt event handler
			_compliance.Prompt += new PromptEventHandler(Compliance_Prompt);

			// Create clones of the currently selected compliance model, industry data, and settings.
			Garvirel.Cafe.Data.Industry ind = (_data == null) ? null : _data.Clone();
			// The run works on clones, so edits made to the session's data or settings while it
			// runs do not affect it.
			ModelingSettings settings = (_settings == null) ? null : _settings.Clone();

			// Update output path in ModelingSettings copy to point to a session-specific folder.
			if (settings != null)
			{
				OutputSettings os = settings.OutputSettings;
                // Each session writes its output to a subfolder named after the session inside the
                // configured output path.
                os.OutputPath = os.OutputPath + @"\" + SessionName;
			}

            // Start modeling and update form while it is running.
		    _compliance.Start(ind, settings);
			RefreshSession();					
			InitRefreshSessionThread();
		}

		public void StopModeling()
		{
			// Check to see if the compliance model can be stopped.
			if (!this.Running)
			{
				System.Windows.Forms.MessageBox.Show(
					SessionMessages.STOP_SessionNotRunning,
					SessionMessages.CAFEModel,
					System.Windows.Forms.MessageBoxButtons.OK,
					System.Windows.Forms.MessageBoxIcon.Information);
				return;
			}

			// Stop or abort?
			if (_stopRequested)
			{
				// A second press while a stop is pending calls Abort(false) and clears the flag;
				// the shown code takes this as ending the run at once.
				_compliance.Abort(false);
				_stopRequested = false;
			}
			else
			{
				// The first press calls Abort(true) and sets the flag; the display then shows the
				// waiting text, and a watchdog clears the flag after about five seconds.
				_compliance.Abort(true);

				_stopRequested = true;
				InitWaitToStopThread();
			}
		}

		/// <summary>
		/// Raised by the compliance model; maps its state to a status line, and on Stopped or
		/// Completed detaches both handlers that StartModeling attached.
		/// </summary>
		private void Compliance_ModelingChanged(object sender, ModelingEventArgs e)
		{
			ModelingState state = e.State;
			// A state not listed below leaves the status empty.
			string status = string.Empty;

			// Update status from event
			if (state == ModelingState.Unstarted)
				status = SessionMessages.COMPLIANCE_STATUS_Unstarted;
			else if (state == ModelingState.StartRequested)
				status = SessionMessages.COMPLIANCE_STATUS_StartRequested;
			else if (state == ModelingState.Running)
				status = SessionMessages.COMPLIANCE_STATUS_Running;
			else if (state == ModelingState.StopRequested)
				status = SessionMessages.COMPLIANCE_STATUS_StopRequested;
			else if (state == ModelingState.Stopped)
				status = SessionMessages.COMPLIANCE_STATUS_Stopped;
			else if (state == ModelingState.Completed)
				status = SessionMessages.COMPLIANCE_STATUS_Completed;

			// Unregister event handler and correctly update session properties.
			if (state == ModelingState.Stopped || state == ModelingState.Completed)
			{
			    // Removing the handlers here keeps the next StartModeling, which adds them again,
			    // from receiving each event twice.
			    _compliance.ModelingChanged -= Compliance_ModelingChanged;
                _compliance.Prompt -= Compliance_Prompt;
			}

			// Update session properly.
			UpdateStatus(status);
			RefreshSession();
		}

		/// <summary>
		/// Shows a compliance-model question to the user and returns the answer through the event
		/// arguments.
		/// </summary>
		private void Compliance_Prompt(object sender, PromptEventArgs e)
		{
			System.Windows.Forms.MessageBoxButtons mbb = e.PromptOption == PromptOption.OkCancel ? System.Windows.Forms.MessageBoxButtons.OKCancel :
				e.PromptOption == PromptOption.YesNoCancel ? System.Windows.Forms.MessageBoxButtons.YesNoCancel :
				e.PromptOption == PromptOption.YesNo ? System.Windows.Forms.MessageBoxButtons.YesNo :
				System.Windows.Forms.MessageBoxButtons.OK;

			// The last button is the default, so Enter picks Cancel for YesNoCancel and No or
			// Cancel for the two-button forms.
			System.Windows.Forms.MessageBoxDefaultButton mbdb = e.PromptOption == PromptOption.YesNoCancel ? System.Windows.Forms.MessageBoxDefaultButton.Button3 :
				e.PromptOption == PromptOption.YesNo || e.PromptOption == PromptOption.OkCancel ? System.Windows.Forms.MessageBoxDefaultButton.Button2 :
				System.Windows.Forms.MessageBoxDefaultButton.Button1;

			System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(e.Message, e.Title, mbb, 
				System.Windows.Forms.MessageBoxIcon.Information, mbdb);

			// Any dialog result other than OK, Cancel, Yes or No is reported as PromptResult.None.
			e.PromptResult = result == System.Windows.Forms.DialogResult.OK ? PromptResult.OK :
				result == System.Windows.Forms.DialogResult.Cancel ? PromptResult.Cancel :
				result == System.Windows.Forms.DialogResult.Yes ? PromptResult.Yes :
				result == System.Windows.Forms.DialogResult.No ? PromptResult.No : PromptResult.None;
		}

		/// <summary>
		/// Named after the session so the thread can be identified; it ends by itself once Running
		/// turns false.
		/// </summary>
		private void InitRefreshSessionThread()
		{
			System.Threading.Thread refreshThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.RefreshSessionThread));
			refreshThread.Name = "Session-" + this.SessionName + "::SessionRefreshThread";
			refreshThread.Start();
		}

		private void RefreshSessionThread()
		{
			// With an interval of 250 the inner loop sleeps twice for 125 ms, checking Running
			// after each sleep; with -1 it does not sleep at all and falls through to the 500 ms
			// pause.
			while (this.Running)
			{
				// Intelligent waiting procedure with minimum refresh interval of MinRefreshInterval.
				for (int i = 0; i < _refreshInterval / MinRefreshInterval; i++)
				{
					System.Threading.Thread.Sleep(MinRefreshInterval);
					if (!this.Running) break;
				}

				// Pausing or resuming the refresh is done with constant polling of _refreshInterval.
				if (_refreshInterval == -1)
				{
					System.Threading.Thread.Sleep(500);
				}
				else
				{
					// Refresh the Session display
					RefreshSession();
				}
			}
		}

		private void InitWaitToStopThread()
		{
			System.Threading.Thread waitToStop = new System.Threading.Thread(new System.Threading.ThreadStart(this.WaitToStopThread));
			waitToStop.Name = "Session-" + this.SessionName + "::WaitToStopThread";
			waitToStop.Start();
		}

		/// <summary>
		/// Waits at most ten times 500 ms, about five seconds, and leaves early if the run ends or
		/// the second stop press has already cleared the flag.
		/// </summary>
		private void WaitToStopThread()
		{
			// Since the refresh thread might not run often + _refreshInterval may be -1 (i.e., paused), we don't want to wait forever ...
			for (int i = 0; i < 10; i++)
			{
				System.Threading.Thread.Sleep(500);
				if (!_stopRequested || !Running) return;
			}

			// Looks like the refresh thread isn't going to work anytime soon ...  So... Just reset the stopRequested flag ...
			_stopRequested = false;
		}
		#endregion

		#region Session Status
		/// <summary>
		/// Safe to call from any thread for this window's part, because UpdateSessionProgress moves
		/// itself to the UI thread; _parent must already be set.
		/// </summary>
		public void RefreshSession()
		{
			UpdateSessionProgress();
			_parent.RefreshSession();
		}

		private void UpdateSessionProgress()
		{
			// Calls from the refresh thread or from compliance events are re-run synchronously on
			// the UI thread, because controls may only be touched there.
			if (InvokeRequired)
			{
				Invoke(new EmptyEventHandler(UpdateSessionProgress));
				return;
			}

			if (this.Running)
			{
				IModelingProgress mcp = _compliance.Progress;
				System.Text.StringBuilder sb = new System.Text.StringBuilder();

				if (_refreshInterval == -1)
				{
					sb.Append("Automatic refreshing is currently paused.\n(Press F5 to refresh manually.)\n\n");
				}

				// No progress object, or one with neither a progress string nor a scenario, shows
				// a placeholder text, or nothing at all while refreshing is paused.
				if (mcp == null || (mcp.ProgressString == null && mcp.Scenario == null))
				{
					if (_refreshInterval != -1)
					{
						sb.Append("Refreshing compliance model progress ...");
					}
				}
				else
				{
					if (_stopRequested)
					{
						sb.Append("Waiting to stop ...\n(Press stop again to terminate immediately.)\n\n");
					}

				    // A progress string from the model replaces the structured scenario, model
				    // year and manufacturer view.
				    if (mcp.ProgressString != null)
				    {
				        sb.Append(mcp.ProgressString);
				    }
				    else
				    {
				        sb.Append("Scenario: ");
				        sb.Append(Garvirel.Cafe.Utils.Interaction.GetTitleCase(mcp.Scenario.ToString()));
				        sb.Append("\n");

				        if (mcp.ModelYear == null)
				        {
				            sb.Append("Model Year: N/A\n");
				        }
				        else
				        {
				            sb.Append("Model Year: ");
				            sb.Append(mcp.ModelYear);
				            sb.Append("\n");
				        }

				        Manufacturer man = mcp.Manufacturer;
				        if (man == null)
				        {
				            sb.Append("Manufacturer: N/A\n");
				        }
				        else
				        {
				            Manufacturer.CModelData mmd = mcp.Manufacturer.ModelData;
				#region Build ModelData Output
				            sb.Append("Manufacturer: ");
				            sb.Append(Garvirel.Cafe.Utils.Interaction.GetTitleCase(mcp.Manufacturer.Description.Name, 4));
				            sb.Append("\n");
				            // Header for the per-class rows; each row below is filled in the same
				            // column order.
				            sb.Append("         pSTND  STND  CAFE  Credits  Fines  Costs\n");
				            sb.Append("    RC0:  ");
				            UpdateSessionProgress_Helper_UpdateRC(sb, mmd, RegulatoryClass.Unregulated);
				            sb.Append("    RC1:  ");
				            UpdateSessionProgress_Helper_UpdateRC(sb, mmd, RegulatoryClass.DomesticAuto);
				            sb.Append("    RC2:  ");
				            UpdateSessionProgress_Helper_UpdateRC(sb, mmd, RegulatoryClass.ImportedAuto);
				            sb.Append("    RC3:  ");
				            UpdateSessionProgress_Helper_UpdateRC(sb, mmd, RegulatoryClass.LightTruck);
				#endregion
				        }
				        
				    }
				}

				this.ux_progress.Text = sb.ToString();
				// Additional info is cleared when the model gives none, so stale text from an
				// earlier refresh does not stay on screen.
				this.ux_additionalInfo.Text = mcp == null || mcp.AdditionalInfo == null ? string.Empty : mcp.AdditionalInfo.ToString();
				// The runtime label is only updated while the run is active, so after the run it
				// keeps the last value shown.
				this.ux_runtime.Text = Garvirel.Cafe.Utils.Interaction.GetTimeString(_compliance.Runtime);
			}
			else
			{
				// When no run is active, only the additional-info box is cleared; the progress
				// text keeps its last content.
				ux_additionalInfo.Clear();
			}
		}

		/// <summary>
		/// Appends one table row for a regulatory class: three fuel-economy figures padded to four
		/// characters each, followed by credits, fines and costs in a short form.
		/// </summary>
		private void UpdateSessionProgress_Helper_UpdateRC(System.Text.StringBuilder sb, Manufacturer.CModelData mmd, RegulatoryClass regClass)
		{
			// A NaN CAFE value marks the class as having no data, so the row shows only dashes.
			if (double.IsNaN(mmd.CAFE[regClass]))
			{
				sb.Append(" -     -     -        -      -      -\n");
				return;
			}

			double fv = mmd.PreliminaryStandard[regClass];

			// Pads values to four characters: 8.3 becomes " 8.3", 27.5 stays "27.5", and 150
			// becomes " 150".
			if ((fv < 10) || ((fv >= 100) && (fv < 1000)))
				sb.Append(" ");

			sb.Append((fv < 100) ? fv.ToString("0.0") : fv.ToString("0"));
			sb.Append("  ");

			fv = mmd.Standard[regClass];

			if ((fv < 10) || ((fv >= 100) && (fv < 1000)))
				sb.Append(" ");

			sb.Append((fv < 100) ? fv.ToString("0.0") : fv.ToString("0"));
			sb.Append("  ");

			fv = mmd.CAFE[regClass];

			if ((fv < 10) || ((fv >= 100) && (fv < 1000)))
				sb.Append(" ");

			sb.Append((fv < 100) ? fv.ToString("0.0") : fv.ToString("0"));
			sb.Append("   ");

			UpdateSessionProgress_Helper_FormatValue(sb, mmd.Credits[regClass]);
			UpdateSessionProgress_Helper_FormatValue(sb, mmd.Fines[regClass]);
			UpdateSessionProgress_Helper_FormatValue(sb, mmd.TechCost[regClass]);

			sb.Append("\n");
		}

		/// <summary>
		/// Scales a money amount to thousands, millions or billions, pads it to four characters and
		/// adds a suffix; 4,200,000 becomes 4.2, is padded with three spaces and prints as "   4 m
		/// ".
		/// </summary>
		private void UpdateSessionProgress_Helper_FormatValue(System.Text.StringBuilder sb, double d)
		{
			double ad = Math.Abs(d);
			string suffix = "  ";

			// The comparison uses the absolute value, so negative amounts such as fines are scaled
			// the same way as positive ones.
			if ((ad > 1e9))
			{
				d /= 1e9;
				suffix = " b";
			}
			else if ((ad > 1e6))
			{
				d /= 1e6;
				suffix = " m";
			}
			else if ((ad > 1e3))
			{
				d /= 1e3;
				suffix = " k";
			}

			// Values below -100 already fill the width with their sign and digits, so they get no
			// padding.
			if (d < -100) { }
			else if (d < -10) sb.Append(" ");
			else if (d < 0) sb.Append("  ");
			else if (d < 10) sb.Append("   ");
			else if (d < 100) sb.Append("  ");
			else sb.Append(" ");
			
			// The "0" format rounds to a whole number, so scaled amounts lose their fraction.
			sb.Append(d.ToString("0"));
			sb.Append(suffix);
			sb.Append(' ');
		}

		private void UpdateStatus(string value)
		{
			_status = value;
			// Also passes the status to the parent window, together with this session.
			_parent.SetStatus(this, value);
		}
		#endregion

		#region Accessor Functions
		private string GetGenericSessionName()
		{
			return "Session " + _index;
		}

		public string SessionName
		{
			// A saved or opened session is named after its file without the extension; otherwise
			// it is "Session" plus the number from the constructor.
			get { return _path != null ? System.IO.Path.GetFileNameWithoutExtension(_path) : this.GetGenericSessionName(); }
		}

		public string SessionPath
		{
			get { return _path; }
		}

		public ICompliance Compliance
		{
			get { return _compliance; }
			// Setting any of these parts marks the session unsaved and, through SaveRequired,
			// refreshes the display.
			set { _compliance = value; SaveRequired = true; }
		}

		public Garvirel.Cafe.Data.Industry Data
		{
			get { return _data; }
			set { _data = value; SaveRequired = true; }
		}

		public ModelingSettings Settings
		{
			get { return _settings; }
			set { _settings = value; SaveRequired = true; }
		}

		public bool Running
		{
			// Defined only by the compliance model's own state, so without a model there is never
			// an active run.
			get { return _compliance != null && _compliance.Running; }
		}

		public string Status
		{
			get { return _status; }
		}

		public int RefreshInterval
		{
			get { return _refreshInterval; }
			set
			{
				if (value == -1)
				{
					_refreshInterval = -1;
				}
				else
				{
					// -1 is kept as the pause marker; any other value is rounded down to a
					// multiple of 125 with 125 as the minimum, so 300 becomes 250 and 100 or any
					// negative value other than -1 becomes 125.
					_refreshInterval = (value < Session.MinRefreshInterval) ? Session.MinRefreshInterval : value - (value % Session.MinRefreshInterval);
				}

				SaveRequired = true;
			}
		}

		public bool SaveRequired
		{
			get { return _saveRequired; }
			// Every change of the flag refreshes this window and the parent window, so the parent
			// is called even when the flag is cleared after a save.
			set { _saveRequired = value; RefreshSession(); }
		}
		#endregion
	}
}
