using System;
using System.Windows.Forms;

namespace Garvirel.Cafe.UI
{
	/// <summary>
	/// The main window: the MDI parent that holds the session windows.
	/// </summary>
	public class Cafe2d : Form
	{
		#region WindowsFormsDesigner
		private MenuStrip ux_menu;
		private ToolStripMenuItem ux_file;
		private ToolStripMenuItem ux_fileExit;
		private ToolStripMenuItem ux_window;
		private StatusStrip ux_statusBar;
		private ToolStripStatusLabel ux_status;

		private void InitializeComponent()
		{
			this.ux_menu = new MenuStrip();
			this.ux_file = new ToolStripMenuItem("&File");
			this.ux_fileExit = new ToolStripMenuItem("E&xit", null, (s, e) => Close());
			this.ux_window = new ToolStripMenuItem("&Window");
			this.ux_statusBar = new StatusStrip();
			this.ux_status = new ToolStripStatusLabel("Ready");
			// 
			// ux_menu
			// 
			this.ux_file.DropDownItems.Add(this.ux_fileExit);
			this.ux_menu.Items.AddRange(new ToolStripItem[] { this.ux_file, this.ux_window });
			this.ux_menu.MdiWindowListItem = this.ux_window;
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
		}
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the main window.
		/// </summary>
		public Cafe2d()
		{
			InitializeComponent();
		}

		#endregion

		/// <summary>
		/// The entry point of the program.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new Cafe2d());
		}
	}
}
