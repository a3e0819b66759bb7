using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Garvirel.Cafe.Utils;

namespace Garvirel.Cafe.UI
{
    /// <summary>
    /// The base of the settings panels: it tracks whether the panel's controls differ from the
    /// values last saved, keeps the panel's messages (one per key), and checks the numeric text
    /// boxes a panel registers against their limits.
    /// </summary>
    public class CafeUserControl : UserControl
    {
        #region Nested types

        /// <summary>
        /// A panel's messages, one per key; a panel with messages is not valid.
        /// </summary>
        public class MessageList
        {
            private List<object> _keys = new List<object>();
            private List<string> _texts = new List<string>();

            /// <summary>Adds a message, replacing the one the key had.</summary>
            public void AddMessage(string message, string details, Color color, object key)
            {
                RemoveMessage(key);
                _keys.Add(key);
                _texts.Add(details == null ? message : message + "\n" + details);
            }

            /// <summary>Removes the message of a key, if it has one.</summary>
            public void RemoveMessage(object key)
            {
                int i = _keys.IndexOf(key);
                if (i >= 0)
                {
                    _keys.RemoveAt(i);
                    _texts.RemoveAt(i);
                }
            }

            public bool HasMessages { get { return _keys.Count > 0; } }

            public override string ToString() { return string.Join("\n", _texts); }
        }

        /// <summary>
        /// A registered numeric text box and its limits; NaN means no limit.
        /// </summary>
        protected class NumericTextControl
        {
            public TextBox TextBox;
            public double DefaultValue;
            public string Message, Format;
            public bool Required;
            public double MinValue { get; set; }
            public double MaxValue { get; set; }
            /// <summary>Gets whether the box holds a number within the limits.</summary>
            public bool ValueValid
            {
                get
                {
                    double value = TextBox.Text.Trim() == string.Empty && !Required ? DefaultValue : Interaction.GetDouble(TextBox.Text, double.NaN);
                    return !double.IsNaN(value) && (double.IsNaN(MinValue) || value >= MinValue) && (double.IsNaN(MaxValue) || value <= MaxValue);
                }
            }
        }

        #endregion

        #region Fields

        protected MessageList _messages = new MessageList();
        protected bool _visualTracking = true;
        protected Color _visualTrackingColor = Color.Blue;
        private Dictionary<Control, object> _snapshot = new Dictionary<Control, object>();
        private List<NumericTextControl> _numeric = new List<NumericTextControl>();

        #endregion

        /// <summary>
        /// Lets the panel scroll to the controls lying outside the area it is given; set once the
        /// panel is loaded, so that the controls anchored to its right edge stay beside the scroll bar.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            AutoScroll = true;
        }

        #region Change tracking

        private static object GetValue(Control c)
        {
            return (c is CheckBox) ? (object)((CheckBox)c).Checked : (c is RadioButton) ? (object)((RadioButton)c).Checked : c.Text;
        }

        /// <summary>
        /// Starts tracking every text box, check box and radio button in the controls and their
        /// children, from their values now.
        /// </summary>
        protected void AutoInitializeCheckChangesDetector(Control.ControlCollection controls)
        {
            foreach (Control c in controls)
            {
                if (c is TextBoxBase || c is CheckBox || c is RadioButton)
                {
                    _snapshot[c] = GetValue(c);
                }
                AutoInitializeCheckChangesDetector(c.Controls);
            }
        }

        /// <summary>Stops tracking a control.</summary>
        protected void DeInitializeCheckChangesDetector(Control control)
        {
            _snapshot.Remove(control);
        }

        /// <summary>
        /// Gets whether any tracked control differs from its value when the changes were last saved.
        /// </summary>
        public virtual bool SettingsChanged
        {
            get
            {
                foreach (KeyValuePair<Control, object> entry in _snapshot)
                {
                    if (!Equals(GetValue(entry.Key), entry.Value)) { return true; }
                }
                return false;
            }
        }

        /// <summary>
        /// Takes the tracked controls' values as the saved ones; a derived panel writes its settings
        /// first.
        /// </summary>
        public virtual void SaveChanges()
        {
            TakeSnapshot();
        }

        /// <summary>
        /// Records the tracked controls' values, on the UI thread when called from another.
        /// </summary>
        private void TakeSnapshot()
        {
            if (InvokeRequired)
            {
                Invoke(new EmptyEventHandler(TakeSnapshot));
                return;
            }
            foreach (Control c in new List<Control>(_snapshot.Keys))
            {
                _snapshot[c] = GetValue(c);
            }
        }

        #endregion

        #region Numeric text boxes

        /// <summary>
        /// Registers a text box that must hold a number between the limits (NaN for none), and shows
        /// the message, with {MIN} and {MAX} written in the format, while it does not. The text is
        /// left as it is.
        /// </summary>
        protected void RegisterNumericTextControl(TextBox tb, double defaultValue, double minValue, double maxValue, string message, bool required, string format)
        {
            NumericTextControl ntc = new NumericTextControl { TextBox = tb, DefaultValue = defaultValue, MinValue = minValue, MaxValue = maxValue,
                Message = message, Required = required, Format = format };
            _numeric.Add(ntc);
            tb.TextChanged += (sender, e) => RefreshRegisteredTextControl(tb);
            tb.EnabledChanged += (sender, e) => RefreshRegisteredTextControl(tb);
            RefreshRegisteredTextControl(tb);
        }

        /// <summary>Returns the registration of a text box, or null if it is not registered.</summary>
        protected NumericTextControl FindNumericTextControl(TextBox tb)
        {
            return _numeric.Find(n => n.TextBox == tb);
        }

        /// <summary>
        /// Checks a registered text box again, as after its limits change; a disabled box has no
        /// message.
        /// </summary>
        protected void RefreshRegisteredTextControl(TextBox tb)
        {
            NumericTextControl ntc = FindNumericTextControl(tb);
            if (ntc == null)
            {
                return;
            }
            if (!tb.Enabled || ntc.ValueValid)
            {
                _messages.RemoveMessage(tb);
                tb.ForeColor = DefaultForeColor;
            }
            else
            {
                string text = ntc.Message.Replace("{MIN}", ntc.MinValue.ToString(ntc.Format, CultureInfo.InvariantCulture))
                    .Replace("{MAX}", ntc.MaxValue.ToString(ntc.Format, CultureInfo.InvariantCulture));
                _messages.AddMessage(text, null, Color.Red, tb);
                tb.ForeColor = Color.Red;
            }
        }

        #endregion

        /// <summary>Gets the panel's messages.</summary>
        public MessageList Messages { get { return _messages; } }
    }
}
