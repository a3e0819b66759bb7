using System;
using System.Windows.Forms;
using Garvirel.Cafe.Model;

namespace Garvirel.Cafe.UI
{
	/// <summary>
	/// The main window: the MDI parent that holds the session windows, with the commands that act on
	/// the active session.
	/// </summary>
	public class Cafe2d : Form
	{
		#region WindowsFormsDesigner
		private MenuStrip ux_menu;
		private ToolStripMenuItem ux_file, ux_modeling, ux_view, ux_window;
		private ToolStripMenuItem ux_save, ux_saveAs, ux_close, ux_settings, ux_start, ux_stop, ux_refresh, ux_refreshInterval;
		private StatusStrip ux_statusBar;
		private ToolStripStatusLabel ux_status;

		private void InitializeComponent()
		{
			this.ux_menu = new MenuStrip();
			this.ux_statusBar = new StatusStrip();
			this.ux_status = new ToolStripStatusLabel("Ready");
			// 
			// ux_file
			// 
			this.ux_file = new ToolStripMenuItem("&File");
			this.ux_save = new ToolStripMenuItem("&Save", null, (s, e) => ActiveSession.SaveSession(), Keys.Control | Keys.S);
			this.ux_saveAs = new ToolStripMenuItem("Save &As...", null, (s, e) => ActiveSession.SaveSessionAs());
			this.ux_close = new ToolStripMenuItem("&Close", null, (s, e) => ActiveSession.CloseSession());
			this.ux_file.DropDownItems.AddRange(new ToolStripItem[] {
				new ToolStripMenuItem("&New Session", null, (s, e) => NewSession(), Keys.Control | Keys.N),
				new ToolStripMenuItem("&Open Session...", null, (s, e) => OpenSession(), Keys.Control | Keys.O),
				this.ux_save, this.ux_saveAs, this.ux_close, new ToolStripSeparator(),
				new ToolStripMenuItem("E&xit", null, (s, e) => Close()) });
			// 
			// ux_modeling
			// 
			this.ux_modeling = new ToolStripMenuItem("&Modeling");
			this.ux_settings = new ToolStripMenuItem("Modeling &Settings...", null, (s, e) => new ManageModelingSettings(ActiveSession).ShowDialog(this));
			this.ux_start = new ToolStripMenuItem("S&tart Modeling", null, (s, e) => ActiveSession.StartModeling());
			this.ux_stop = new ToolStripMenuItem("St&op Modeling", null, (s, e) => ActiveSession.StopModeling());
			this.ux_modeling.DropDownItems.AddRange(new ToolStripItem[] { this.ux_settings, new ToolStripSeparator(), this.ux_start, this.ux_stop });
			// 
			// ux_view
			// 
			this.ux_view = new ToolStripMenuItem("&View");
			this.ux_refresh = new ToolStripMenuItem("&Refresh", null, (s, e) => ActiveSession.RefreshSession(), Keys.F5);
			this.ux_refreshInterval = new ToolStripMenuItem("Refresh &Interval");
			foreach (int ms in new int[] { 500, 1000, 2000, 5000, -1 })
			{
				int interval = ms;
				ToolStripMenuItem item = new ToolStripMenuItem(ms == -1 ? "&Pause" : (ms / 1000.0) + " s", null, (s, e) => ActiveSession.RefreshInterval = interval);
				item.Tag = ms;
				this.ux_refreshInterval.DropDownItems.Add(item);
			}
			this.ux_view.DropDownItems.AddRange(new ToolStripItem[] { this.ux_refresh, this.ux_refreshInterval });
			// 
			// ux_window
			// 
			this.ux_window = new ToolStripMenuItem("&Window");
			this.ux_window.DropDownItems.AddRange(new ToolStripItem[] {
				new ToolStripMenuItem("&Cascade", null, (s, e) => LayoutMdi(MdiLayout.Cascade)),
				new ToolStripMenuItem("Tile &Horizontally", null, (s, e) => LayoutMdi(MdiLayout.TileHorizontal)),
				new ToolStripMenuItem("Tile &Vertically", null, (s, e) => LayoutMdi(MdiLayout.TileVertical)) });
			// 
			// ux_menu
			// 
			this.ux_menu.Items.AddRange(new ToolStripItem[] { this.ux_file, this.ux_modeling, this.ux_view, this.ux_window });
			this.ux_menu.MdiWindowListItem = this.ux_window;
			this.ux_file.DropDownOpening += (s, e) => RefreshSession();
			this.ux_modeling.DropDownOpening += (s, e) => RefreshSession();
			this.ux_view.DropDownOpening += (s, e) => RefreshSession();
			// 
			// ux_statusBar
			// 
			this.ux_statusBar.Items.Add(this.ux_status);
			// 
			// Cafe2d
			// 
			this.ClientSize = new System.Drawing.Size(800, 560);
			this.Controls.Add(this.ux_statusBar);
			this.Controls.Add(this.ux_menu);
			this.IsMdiContainer = true;
			this.MainMenuStrip = this.ux_menu;
			this.Name = "Cafe2d";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "CAFE Model";
			this.MdiChildActivate += (s, e) => { SetStatus(ActiveSession, ActiveSession == null ? "Ready" : ActiveSession.Status); RefreshSession(); };
		}
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the main window.
		/// </summary>
		public Cafe2d()
		{
			InitializeComponent();
			RefreshSession();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Opens a new session window.
		/// </summary>
		public Session NewSession()
		{
			Session session = new Session(this);
			session.RefreshInterval = 1000;
			ShowSession(session);
			return session;
		}

		/// <summary>
		/// Shows a session window; when it closes, the status bar and commands follow the window
		/// that is then active.
		/// </summary>
		private void ShowSession(Session session)
		{
			session.MdiParent = this;
			session.FormClosed += (s, e) => BeginInvoke(new MethodInvoker(() =>
			{
				ux_status.Text = ActiveSession == null ? "Ready" : ActiveSession.Status;
				RefreshSession();
			}));
			session.Show();
		}

		/// <summary>
		/// Asks for a session file and opens it in a new session window.
		/// </summary>
		private void OpenSession()
		{
			using (OpenFileDialog dlg = new OpenFileDialog())
			{
				dlg.Filter = "CAFE Model Session Data (*.cmsd)|*.cmsd";
				if (dlg.ShowDialog(this) != DialogResult.OK)
					return;
				try
				{
					ShowSession(new Session(this, dlg.FileName));
				}
				catch (Exception ex)
				{
					MessageBox.Show(this, ex.Message, "CAFE Model Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Brings the commands up to date with the active session; safe to call from any thread.
		/// </summary>
		public void RefreshSession()
		{
			if (IsDisposed || (InvokeRequired && !IsHandleCreated))
				return;
			if (InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(RefreshSession));
				return;
			}
			Session session = ActiveSession;
			bool hasSession = session != null, running = hasSession && session.Running;
			ux_save.Enabled = hasSession && session.SaveRequired && !running;
			ux_saveAs.Enabled = ux_close.Enabled = ux_settings.Enabled = ux_refresh.Enabled = ux_refreshInterval.Enabled = hasSession;
			ux_start.Enabled = hasSession && !running;
			ux_stop.Enabled = running;
			foreach (ToolStripMenuItem item in ux_refreshInterval.DropDownItems)
				item.Checked = hasSession && (int)item.Tag == session.RefreshInterval;
		}

		/// <summary>
		/// Shows a session's status in the status bar when that session is the active one; safe to
		/// call from any thread, and for a session that is not yet shown.
		/// </summary>
		public void SetStatus(Session session, string status)
		{
			if (IsDisposed || (InvokeRequired && !IsHandleCreated))
				return;
			if (InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(() => SetStatus(session, status)));
				return;
			}
			if (session == ActiveSession)
				ux_status.Text = status ?? "Ready";
		}

		/// <summary>
		/// The entry point of the program.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new Cafe2d());
		}

		#endregion

		#region Properties

		/// <summary>Gets the session of the active window, or null.</summary>
		public Session ActiveSession
		{
			get { return ActiveMdiChild as Session; }
		}

		/// <summary>Gets the compliance models a session can run.</summary>
		public static ICompliance[] ComplianceTypes
		{
			get { return new ICompliance[] { new ComplianceModel(), new EIS.Model.EISModel() }; }
		}

		#endregion
	}
}
