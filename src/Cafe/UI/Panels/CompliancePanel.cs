using System;
using System.Drawing;
using System.Windows.Forms;
using Garvirel.Cafe.Model;

namespace Garvirel.Cafe.UI.Panels
{
    /// <summary>
    /// Settings panel for choosing the session's compliance model.
    /// </summary>
    public class CompliancePanel : CafeUserControl
    {
        #region WindowsFormsDesigner
        private Label ux_label;
        private ListBox ux_complianceTypes;

        private void InitializeComponent()
        {
            this.ux_label = new Label();
            this.ux_complianceTypes = new ListBox();
            this.SuspendLayout();
            // 
            // ux_label
            // 
            this.ux_label.AutoSize = true;
            this.ux_label.Location = new Point(8, 8);
            this.ux_label.Name = "ux_label";
            this.ux_label.Text = "Select the compliance model to run:";
            // 
            // ux_complianceTypes
            // 
            this.ux_complianceTypes.Location = new Point(8, 32);
            this.ux_complianceTypes.Name = "ux_complianceTypes";
            this.ux_complianceTypes.Size = new Size(400, 120);
            this.ux_complianceTypes.TabIndex = 0;
            // 
            // CompliancePanel
            // 
            this.Controls.Add(this.ux_complianceTypes);
            this.Controls.Add(this.ux_label);
            this.Name = "CompliancePanel";
            this.Size = new Size(426, 263);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private ICompliance _current;
        private int _savedIndex;

        public CompliancePanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Lists the compliance models and selects the session's, or the first if the session has
        /// none.
        /// </summary>
        public void SetInitialState(ICompliance[] types, ICompliance current)
        {
            _current = current;
            ux_complianceTypes.Items.Clear();
            ux_complianceTypes.Items.AddRange(types);
            int index = (current == null) ? -1 : Array.FindIndex(types, t => t.GetType() == current.GetType());
            ux_complianceTypes.SelectedIndex = _savedIndex = Math.Max(0, index);
        }

        public override bool SettingsChanged
        {
            get { return ux_complianceTypes.SelectedIndex != _savedIndex || _current == null; }
        }

        public override void SaveChanges()
        {
            _savedIndex = ux_complianceTypes.SelectedIndex;
            base.SaveChanges();
        }

        /// <summary>Gets the compliance model selected; never null.</summary>
        public ICompliance SelectedCompliance
        {
            get { return (ICompliance)ux_complianceTypes.SelectedItem; }
        }

        /// <summary>
        /// Gets the session's model if its type is still selected, so its results are kept, or else
        /// a new instance of the model selected, which becomes the session's.
        /// </summary>
        public ICompliance Compliance
        {
            get
            {
                ICompliance selected = SelectedCompliance;
                if (_current == null || _current.GetType() != selected.GetType())
                {
                    _current = selected.CreateNew();
                }
                return _current;
            }
        }
    }
}
