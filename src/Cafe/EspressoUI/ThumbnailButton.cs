using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.ComponentModel;

using Garvirel.Cafe.EspressoUI.Utils;

namespace Garvirel.Cafe.EspressoUI
{
	/// <summary>
	/// Displays an image with an optional hidden text label.
	/// </summary>
	/// <remarks>
	/// <para>This control displays an image and a label as in a Windows XP/Vista navigation tile. However, this button does not have special colorings for the different states. There are no icons or images displayed based on the states of the control.</para>
	/// <para>Additionally, the whole control goes into a hidden state where only the image is displayed. When the mouse hovers over the control, the control expands to fit the text.</para>
	/// </remarks>
	public class ThumbnailButton : Control
	{
		#region Private Fields

		private bool _showText = true;
		private bool _trimText;
		private bool _textLeftAlign = true;

		private Image _image;
		private bool _showImage = true;
		private bool _imageLeftAlign = true;

		private ButtonBorderStyle _borderStyle = ButtonBorderStyle.Solid;
		private Color _borderColor = Color.Empty;
		private ButtonBorderStyle _hoverBorderStyle = ButtonBorderStyle.Outset;
		private Color _hoverBorderColor = Color.Empty;
		private Color _hoverBackColor = Color.Empty;

		private bool _animateButton;
		private FlowDirection _animationDirection;
		private int _animationExpandedWidth;
		private bool _isExpanded = true;
		private bool _isExpanding;
		private bool _isCollapsing;

		private bool _tabStop;
		private bool _actKeyDown;
		private bool _mouseDown;
		private bool _mouseHover;

		private int _updateCount;
		private int _eventMask;

		#endregion Private Fields

		#region Public Constructors / Destructors

		/// <summary>
		/// Constructor.
		/// </summary>
		public ThumbnailButton()
		{
			// Standard click handling is off because clicks are raised by hand in ProcessLMouseUp
			// and OnKeyUp. Leaving it on would fire Click twice.
			SetStyle(ControlStyles.StandardClick | ControlStyles.StandardDoubleClick, false);

			DoubleBuffered = true;

			InitializeComponent();
		}

		/// <summary>
		/// Dispose code.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		#endregion Public Constructors / Destructors

		#region Initialization

		private void InitializeComponent()
		{
			Size = new Size(88, 22);
			Text = Name;
		}

		#endregion Initialization

		#region Base Methods and Events Overriders

		/// <summary>
		/// The method used to capture window messages.
		/// </summary>
		/// <param name="m">The message being passed to the control.</param>
		protected override void WndProc(ref Message m)
		{
			// Coordinates come from lParam: the low word is x and the high word is y, both
			// relative to the client area.
			int x, y;
			IntPtr lParam = m.LParam;

			switch ((Win32.Messages)m.Msg)
			{
				case Win32.Messages.WM_MOUSEFIRST:
					x = Win32.LoWord(lParam.ToInt32());
					y = Win32.HiWord(lParam.ToInt32());
					ProcessMouseMove(x, y);
					break;

				case Win32.Messages.WM_MOUSELEAVE:
					ProcessMouseLeave();
					break;

				case Win32.Messages.WM_LBUTTONDOWN:
					x = Win32.LoWord(lParam.ToInt32());
					y = Win32.HiWord(lParam.ToInt32());
					ProcessLMouseDown(x, y);
					break;

				case Win32.Messages.WM_LBUTTONUP:
					x = Win32.LoWord(lParam.ToInt32());
					y = Win32.HiWord(lParam.ToInt32());
					ProcessLMouseUp(x, y);
					break;

				case Win32.Messages.WM_SETFOCUS:
					ProcessSetFocus();
					break;

				case Win32.Messages.WM_KILLFOCUS:
					ProcessKillFocus();
					break;
			}

			// Any exception from the base handler is written to the console and then passed on.
			try
			{
				base.WndProc(ref m);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
				throw;
			}
		}

		/// <summary>
		/// The method used to refresh the control's appearance.
		/// </summary>
		public override void Refresh()
		{
			// Clearing hover before repainting keeps a hover highlight from staying painted. It
			// also collapses an animated button when nothing holds it open.
			ProcessMouseLeave();
			base.Refresh();
		}

		/// <summary>
		/// The event handler for the control size changed event, which allows an invalidate to be called.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			Invalidate();
			base.OnSizeChanged(e);
		}

		/// <summary>
		/// The event handler for the control's text changed event, which will refresh the control.
		/// </summary>
		protected override void OnTextChanged(EventArgs e)
		{
			if (_showText)
			{
				base.Refresh();
			}
			base.OnTextChanged(e);
		}

		/// <summary>
		/// The event handler for the control paint event.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			PaintImage(e.Graphics);
			PaintText(e.Graphics);
			PaintBorder(e.Graphics);
		}

		/// <summary>
		/// The event handler for the background paint event, handling the background color when hovering.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);

			Graphics g = e.Graphics;
			Rectangle rc = new Rectangle(0, 0, Width, Height);

			using (Brush sb = new SolidBrush(_mouseHover ? HoverBackColor : BackColor))
			{
				g.FillRectangle(sb, rc);
			}
		}

		#endregion Base Methods and Events Overriders

		#region Support Methods

		private void PaintImage(Graphics g)
		{
			if (_showImage)
			{
				ButtonBorderStyle bs = _mouseDown ? ButtonBorderStyle.Inset : _mouseHover ? _hoverBorderStyle : _borderStyle;
				// The image is inset by the border thickness: 1 px for single-line styles, 2 px
				// for 3D styles, 0 otherwise.
				int off = bs == ButtonBorderStyle.Dotted || bs == ButtonBorderStyle.Dashed || bs == ButtonBorderStyle.Solid ? 1 : bs == ButtonBorderStyle.Outset || bs == ButtonBorderStyle.Inset ? 2 : 0;

				int w = Width;
				int h = Height;

				if (_image == null)
				{
					// When there is no image, the placeholder hatch is inset 3 px further inside
					// the border.
					off += 3;
					// The image cell is a square the height of the control. When right-aligned, it
					// starts at w - h.
					Rectangle rc = new Rectangle(_imageLeftAlign ? off : w - h + off, off, h - (off * 2), h - (off * 2));
					Color lt = ControlPaint.Light(BackColor);
					Color dk = ControlPaint.Dark(BackColor);

					using (Brush sb = new HatchBrush(HatchStyle.Shingle, dk, lt))
					using (Pen pen = new Pen(dk))
					{
						pen.DashStyle = DashStyle.Dash;
						g.FillRectangle(sb, rc);
						g.DrawRectangle(pen, rc);
					}
				}
				else
				{
					Rectangle rc = new Rectangle(_imageLeftAlign ? off : w - h + off, off, h - (off * 2), h - (off * 2));
					g.DrawImage(_image, rc);
				}
			}
		}

		private void PaintText(Graphics g)
		{
			if (_showText)
			{
				int w = Width;
				int h = Height;

				// The text starts after the image square when the image is on the left. The width
				// given to the text excludes the image square whenever an image is shown.
				int left = _showImage && _imageLeftAlign ? h : 0;
				int imgWidth = _showImage ? w - h : w;

				// A 2 px margin is kept on every side of the text.
				RectangleF rc = new RectangleF(left + 2, 2, imgWidth - 4, h - 4);
				StringFormat format = new StringFormat();
				if (!_textLeftAlign)
				{
					format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
				}
				if (_trimText)
				{
					format.FormatFlags |= StringFormatFlags.LineLimit;
					format.Trimming |= StringTrimming.EllipsisCharacter;
				}

				using (Brush sb = new SolidBrush(ForeColor))
				{
					g.DrawString(Text, Font, sb, rc, format);
				}
				format.Dispose();
			}
		}

		private void PaintBorder(Graphics g)
		{
			Rectangle rc = new Rectangle(0, 0, Width, Height);

			// A pressed state, whether from the mouse or a key, always draws an inset border and
			// overrides the hover styling.
			if (_mouseDown || _actKeyDown)
			{
				ControlPaint.DrawBorder(g, rc, BackColor, ButtonBorderStyle.Inset);
			}
			else if (_mouseHover)
			{
				ControlPaint.DrawBorder(g, rc, HoverBorderColor, _hoverBorderStyle);
			}
			else
			{
				ControlPaint.DrawBorder(g, rc, BorderColor, _borderStyle);
			}

			// A dotted rectangle 2 px inside the edge marks keyboard focus.
			if (_tabStop)
			{
				Rectangle dashRect = new Rectangle(2, 2, Width - 4, Height - 4);
				ControlPaint.DrawBorder(g, dashRect, BorderColor, ButtonBorderStyle.Dotted);
			}
		}

		private void ProcessMouseMove(int x, int y)
		{
			// Leaving the bounds is treated as a leave, so the hover state and any pending press
			// are cleared.
			if (IsOutOfBounds(x, y))
			{
				// When SetCapture() is used, mouse move events are still processed outside the boundaries of the control
				ProcessMouseLeave();
				return;
			}

			if (!_mouseHover)
			{
				BeginUpdate();
				_mouseHover = true;
				EndUpdate();

				if (_animateButton)
				{
					ExpandToText(true);
				}
			}
		}

		private void ProcessMouseLeave()
		{
			if (_mouseHover)
			{
				BeginUpdate();
				_mouseHover = false;
				_mouseDown = false;
				EndUpdate();

				if (_animateButton)
				{
					CollapseToImage(true);
				}
			}
		}

		private void ProcessLMouseDown(int x, int y)
		{
			if (!_mouseDown)
			{
				BeginUpdate();
				_mouseDown = true;
				EndUpdate();
			}
		}

		private void ProcessLMouseUp(int x, int y)
		{
			if (_mouseDown)
			{
				BeginUpdate();
				_mouseDown = false;
				EndUpdate();

				// Click and MouseClick are raised only on a release that follows a press seen by
				// this control.
				MouseEventArgs mea = new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
				OnClick(mea);
				OnMouseClick(mea);
			}
		}

		/// <summary>
		/// The event handler to handle the actions for key down.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Space || e.KeyCode == Keys.Return)
			{
				BeginUpdate();
				_actKeyDown = true;
				EndUpdate();
			}
			// Every key is marked handled, not just Space and Return.
			e.Handled = true;
			base.OnKeyDown(e);
		}

		/// <summary>
		/// The event handler to handle the actions for key up.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override void OnKeyUp(KeyEventArgs e)
		{
			if (_actKeyDown)
			{
				BeginUpdate();
				_actKeyDown = false;
				EndUpdate();
				// The key click is raised only if Space or Return went down while the control had
				// focus. ProcessKillFocus clears the pending press.
				OnClick(e);
			}
			e.Handled = true;
			base.OnKeyUp(e);
		}

		private void ProcessSetFocus()
		{
			if (!_tabStop)
			{
				BeginUpdate();
				_tabStop = true;
				EndUpdate();

				if (_animateButton)
				{
					ExpandToText(true);
				}
			}
		}

		private void ProcessKillFocus()
		{
			if (_tabStop)
			{
				BeginUpdate();
				_tabStop = false;
				// Losing focus cancels a pending key press, so no click fires on a later key up.
				_actKeyDown = false;
				EndUpdate();

				if (_animateButton)
				{
					CollapseToImage(true);
				}
			}
		}

		private void CollapseToImage()
		{
			CollapseToImage(false);
		}

		private void CollapseToImage(bool userInvoke)
		{
			// Collapsing needs the image, because the collapsed width is only the image square.
			if (!_isExpanded || !_showImage)
			{
				return;
			}

			// Calls from mouse or focus handlers are dropped while the pointer or focus is still
			// on the control. Calls from the AnimateButton setter always proceed.
			if (userInvoke)
			{
				if (_mouseHover || _tabStop)
				{
					return;
				}
			}

			if (_isCollapsing)
			{
				return;
			}
			_isCollapsing = true;

			int w = Width;
			int h = Height;
			int x = Left;
			// Collapse runs in 10 steps toward a width equal to Height, the square image. Example:
			// width 120, height 20 gives a step of 10 px, so the widths are 110, 100, ... 20. Each
			// delta is measured against the current Width, so a resize made during DoEvents is
			// corrected rather than added to.
			double iW = ((double)w - h) / (double)(10);
			int dW = 0;
			int dX = 0;

			for (int i = 1; i <= 10; i++)
			{
				int iCumlW = (int)(iW * i);

				dW = (w - iCumlW) - Width;
				// For right-to-left, the right edge stays fixed and Left moves right by the same
				// amount the width shrinks. x holds the Left value from before the loop.
				dX = _animationDirection == FlowDirection.LeftToRight ? 0 : (x + iCumlW) - Left;

				Animate(dW, dX);
				// DoEvents pumps messages between steps so each width is painted. It also
				// re-enters WndProc, which is why _isCollapsing guards against a nested collapse.
				Application.DoEvents();
			}

			dW = h - Width;
			// The final step snaps to exactly Height wide. This removes the rounding lost by the
			// int casts in the loop.
			dX = _animationDirection == FlowDirection.LeftToRight ? 0 : (x + w - h) - Left;
			Animate(dW, dX);

			_isExpanded = false;
			_isCollapsing = false;
		}

		private void ExpandToText()
		{
			ExpandToText(false);
		}

		private void ExpandToText(bool userInvoke)
		{
			// Expanding needs text; without it, the expanded width would hold nothing.
			if (_isExpanded || !_showText)
			{
				return;
			}

			if (userInvoke)
			{
				if (!_mouseHover && !_tabStop)
				{
					return;
				}
			}

			if (_isExpanding || !CanExpand())
			{
				return;
			}
			_isExpanding = true;

			int newW = AnimationExpandedWidth;
			int h = Height;
			int x = Left;
			// Expand runs in 25 steps up to the target width. Example: target 120, height 20 gives
			// a step of 4 px, so the widths are 24, 28, ... 120.
			double iW = ((double)newW - h) / (double)(25);
			int dW = 0;
			int dX = 0;

			for (int i = 1; i <= 25; i++)
			{
				int iCumlW = (int)(iW * i);

				dW = (h + iCumlW) - Width;
				dX = _animationDirection == FlowDirection.LeftToRight ? 0 : (x - iCumlW) - Left;

				Animate(dW, dX);
				Application.DoEvents();

				// DoEvents lets mouse-leave or kill-focus run during the loop. Those handlers call
				// CollapseToImage(true), which returns while _isExpanding is still set, so this
				// check performs the collapse once the pointer or focus has gone. _isExpanded is
				// set first because CollapseToImage returns early when it is false.
				if (userInvoke && !_mouseHover && !_tabStop)
				{
					_isExpanded = true;
					_isExpanding = false;
					CollapseToImage();
					return;
				}
			}

			dW = newW - Width;
			dX = _animationDirection == FlowDirection.LeftToRight ? 0 : (x - newW + h) - Left;
			Animate(dW, dX);

			_isExpanded = true;
			_isExpanding = false;
		}

		private void Animate(int deltaW, int deltaX)
		{
			BeginUpdate();
			if (deltaW != 0)
			{
				// The width and position are changed inside an update block so the two changes are
				// painted once, together.
				Width = Width + deltaW;
			}
			if (deltaX != 0)
			{
				Left = Left + deltaX;
			}
			EndUpdate();
		}

		private bool CanExpand()
		{
			return true;
		}

		/// <summary>
		/// BeginUpdate causes the Control to stop processing all 
		/// of the Windows messages/events related (such as repainting).
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected void BeginUpdate()
		{
			Win32.BeginUpdate(this, ref _updateCount, ref _eventMask);
		}

		/// <summary>
		/// The EndUpdate method restores event handling and causes Windows
		/// to also repaint the control.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected void EndUpdate()
		{
			Win32.EndUpdate(this, ref _updateCount, ref _eventMask);
			// A repaint follows every EndUpdate, even when it closes a nested block.
			base.Refresh();
		}

		private bool IsOutOfBounds(Point pt)
		{
			return IsOutOfBounds(pt.X, pt.Y);
		}

		private bool IsOutOfBounds(int x, int y)
		{
			int xMin = 0;
			int yMin = 0;
			int xMax = Width;
			int yMax = Height;
			// The comparison uses > rather than >=, so a point exactly at Width or Height still
			// counts as inside.
			return (x < xMin || y < yMin || x > xMax || y > yMax);
		}

		private int GetPreferredWidth()
		{
			using (Graphics g = CreateGraphics())
			using (StringFormat format = new StringFormat())
			{
				if (!_textLeftAlign)
				{
					format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
				}

				// The width is the measured text plus one image square (Height) plus 4 px of margin,
				// rounded up.
				return (int)Math.Ceiling(g.MeasureString(Text, Font, int.MaxValue, format).Width + (Height + 4));
			}
		}

		/// <summary>
		/// An empty colour means automatic. Line styles get a darker shade of the background; 3D
		/// styles and None use the background itself.
		/// </summary>
		private Color CalcBorderColor(Color borderColor, Color backColor, ButtonBorderStyle borderStyle)
		{
			if (borderColor.IsEmpty)
			{
				if (borderStyle == ButtonBorderStyle.Dashed || borderStyle == ButtonBorderStyle.Dotted || borderStyle == ButtonBorderStyle.Solid)
				{
					return ControlPaint.Dark(backColor);
				}
				return backColor;
			}
			return borderColor;
		}

		#endregion Support Methods

		#region Properties

		/// <summary>
		/// Indicates whether the text should be displayed on the control.
		/// </summary>
		[Category("Appearance")]
		[Description("Indicates whether the text should be displayed on the control.")]
		[DefaultValue(true)]
		public bool ShowText
		{
			get { return _showText; }
			set
			{
				if (_showText != value)
				{
					if (!value)
					{
						// Animation needs both text and image, so hiding either one turns
						// animation off.
						AnimateButton = false;
					}

					_showText = value;
					base.Refresh();
				}
			}
		}

		/// <summary>
		/// Indicates whether the text should be left-aligned (true), or right-aligned (false).
		/// </summary>
		[Category("Appearance")]
		[Description("Indicates whether the text should be left-aligned (true), or right-aligned (false).")]
		[DefaultValue(true)]
		public bool TextLeftAlign
		{
			get { return _textLeftAlign; }
			set
			{
				if (_textLeftAlign != value)
				{
					_textLeftAlign = value;
					base.Refresh();
				}
			}
		}

		/// <summary>
		/// Indicates whether the text should be trimmed if it does not fit within the bounds of the control, and an ellipsis inserted at the end of a trimmed line.
		/// </summary>
		[Category("Appearance")]
		[Description("Indicates whether the text should be trimmed if it does not fit within the bounds of the control, and an ellipsis inserted at the end of a trimmed line.")]
		[DefaultValue(false)]
		public bool TrimText
		{
			get { return _trimText; }
			set
			{
				if (_trimText != value)
				{
					_trimText = value;
					base.Refresh();
				}
			}
		}

		/// <summary>
		/// The image associated with the control.
		/// </summary>
		[Category("Appearance")]
		[Description("The image associated with the control.")]
		[DefaultValue(null)]
		public Image Image
		{
			get { return _image; }
			set
			{
				if (_image != value)
				{
					_image = value;
					base.Refresh();
				}
			}
		}

		/// <summary>
		/// Indicates whether an image should be displayed on the control.
		/// </summary>
		[Category("Appearance")]
		[Description("Indicates whether an image should be displayed on the control.")]
		[DefaultValue(true)]
		public bool ShowImage
		{
			get { return _showImage; }
			set
			{
				if (_showImage != value)
				{
					if (!value)
					{
						AnimateButton = false;
					}

					_showImage = value;
					base.Refresh();
				}
			}
		}

		/// <summary>
		/// Indicates whether an image should be left-aligned (true), or right-aligned (false).
		/// </summary>
		[Category("Appearance")]
		[Description("Indicates whether an image should be left-aligned (true), or right-aligned (false).")]
		[DefaultValue(true)]
		public bool ImageLeftAlign
		{
			get { return _imageLeftAlign; }
			set
			{
				if (_imageLeftAlign != value)
				{
					_imageLeftAlign = value;
					base.Refresh();
				}
			}
		}

		/// <summary>
		/// Determines whether the control has a border.
		/// </summary>
		[Category("Appearance")]
		[Description("Determines whether the control has a border.")]
		[DefaultValue(typeof(ButtonBorderStyle), "Solid")]
		public ButtonBorderStyle BorderStyle
		{
			get { return _borderStyle; }
			set
			{
				if (_borderStyle != value)
				{
					_borderStyle = value;
					base.Refresh();
				}
			}
		}

		/// <summary>
		/// If the control has a visible border, indicates the border color for the control.
		/// </summary>
		[Category("Appearance")]
		[Description("If the control has a visible border, indicates the border color for the control.")]
		[DefaultValue(typeof(Color), "ControlDark")]
		public Color BorderColor
		{
			get { return CalcBorderColor(_borderColor, BackColor, BorderStyle); }
			set
			{
				if (_borderColor != value)
				{
					_borderColor = value;
					base.Refresh();
				}
			}
		}

		/// <summary>
		/// The border style for the control, when the mouse is hovering over it.
		/// </summary>
		[Category("Appearance")]
		[Description("The border style for the control, when the mouse is hovering over it.")]
		[DefaultValue(typeof(ButtonBorderStyle), "Outset")]
		public ButtonBorderStyle HoverBorderStyle
		{
			get { return _hoverBorderStyle; }
			// Unlike the other setters, this one does not repaint.
			set { _hoverBorderStyle = value; }
		}

		/// <summary>
		/// The border color of the control, when the mouse is hovering over it.
		/// </summary>
		[Category("Appearance")]
		[Description("The border color of the control, when the mouse is hovering over it.")]
		[DefaultValue(typeof(Color), "Control")]
		public Color HoverBorderColor
		{
			get { return CalcBorderColor(_hoverBorderColor, HoverBackColor, HoverBorderStyle); }
			set
			{
				if (_hoverBorderColor != value)
				{
					_hoverBorderColor = value;
					base.Refresh();
				}
			}
		}

		/// <summary>
		/// The background color of the control, when the mouse is hovering over it.
		/// </summary>
		[Category("Appearance")]
		[Description("The background color of the control, when the mouse is hovering over it.")]
		[DefaultValue(typeof(Color), "Control")]
		public Color HoverBackColor
		{
			get { return !_hoverBackColor.IsEmpty ? _hoverBackColor : BackColor; }
			set
			{
				if (_hoverBackColor != value)
				{
					_hoverBackColor = value;
					base.Refresh();
				}
			}
		}

		/// <summary>
		/// Indicates whether the control should be animated.
		/// When enabled, the control initially starts in a collapsed state (with the image visable) and automatically expands when the mouse is hovering over it.
		/// </summary>
		[Category("Animation")]
		[Description("Indicates whether the control should be animated. When enabled, the control initially starts in a collapsed state (with the image visable) and automatically expands when the mouse is hovering over it.")]
		[DefaultValue(false)]
		public bool AnimateButton
		{
			get { return _animateButton; }
			set
			{
				if (_animateButton != value)
				{
					_animateButton = value;
					if (value)
					{
						// Animation forces both parts on and starts collapsed. Turning it off
						// expands the control back to full width.
						ShowImage = true;
						ShowText = true;
						CollapseToImage();
					}
					else
					{
						ExpandToText();
					}
				}
			}
		}

		/// <summary>
		/// Indicates whether the control should be expanded from left-to-right or right-to-left whenever animation is enabled.
		/// </summary>
		[Category("Animation")]
		[Description("Indicates whether the control should be expanded from left-to-right or right-to-left whenever animation is enabled.")]
		[DefaultValue(FlowDirection.LeftToRight)]
		public FlowDirection AnimationDirection
		{
			get { return _animationDirection; }
			set
			{
				switch (value)
				{
					case FlowDirection.LeftToRight:
					case FlowDirection.RightToLeft:
						break;
					default:
						// Any direction other than the two horizontal ones falls back to
						// LeftToRight.
						value = FlowDirection.LeftToRight;
						break;
				}

				if (_animationDirection != value)
				{
					// The running animation is switched off and on again so the control
					// re-collapses under the new direction.
					if (_animateButton)
					{
						BeginUpdate();
						AnimateButton = false;
						_animationDirection = value;
						AnimateButton = true;
						EndUpdate();
						Refresh();
					}
					else
					{
						_animationDirection = value;
					}
				}
			}
		}

		/// <summary>
		/// Indicates the expanded width of the control whenever animation is enabled and the mouse is hovering over the control.
		/// </summary>
		[Category("Animation")]
		[Description("Indicates the expanded width of the control whenever animation is enabled and the mouse is hovering over the control.")]
		[DefaultValue(0)]
		public int AnimationExpandedWidth
		{
			// Zero means automatic: the text is measured each time the value is read. Negative
			// input is clamped to zero.
			get { return _animationExpandedWidth == 0 ? GetPreferredWidth() : _animationExpandedWidth; }
			set
			{
				if (value < 0)
				{
					value = 0;
				}

				if (_animationExpandedWidth != value)
				{
					_animationExpandedWidth = value;
				}
			}
		}

		/// <summary>
		/// Indicates whether the control is expanded.
		/// </summary>
		[Browsable(false)]
		public bool IsExpanded
		{
			get { return _isExpanded; }
		}

		/// <summary>
		/// Indicates whether the control is collapsed.
		/// </summary>
		[Browsable(false)]
		public bool IsCollapsed
		{
			get { return !_isExpanded; }
		}

		/// <summary>
		/// Indicates whether the control is currently inside a begin/end update block.
		/// </summary>
		[Browsable(false)]
		public virtual bool IsUpdating
		{
			get { return _updateCount > 0; }
		}

		#endregion Properties
	}
}
