/*
 * A WinForms button that paints its own face, an optional icon or image, and its caption. The
 * constructor turns on user painting and double buffering and stores the screen DPI as multipliers
 * of the 96-DPI baseline, which OnPaint and the resize handler use to scale insets and sizes. The
 * mouse handlers only flip two flags and invalidate, so each paint reads those flags to choose a
 * pressed, hot or resting look. When themes are available and ThemeAware is on, faces come from
 * XPThemes; otherwise ControlPaint draws them. Setting Icon, DisabledIcon or AutoSize can resize
 * the control to fit the picture.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Caltanex
{
	/// <summary>
	/// Designer attributes: Text is the default property, Click the default event, and the toolbox
	/// bitmap is looked up as a resource named HiButton.bmp next to this type.
	/// </summary>
	[DefaultProperty("Text")]
	[ToolboxBitmap(typeof(HiButton), "HiButton.bmp")]
	[DefaultEvent("Click")]
	public class HiButton : Button
	{
		/// <summary>
		/// When set, this icon is drawn and Image is ignored for layout and drawing.
		/// </summary>
		private Icon pIcon = null;
		/// <summary>
		/// ButtonToIcon sizes the button to the picture; IconToButton stretches the picture to the
		/// button; None places it by ImageAlign.
		/// </summary>
		private AutoSizeTypes pAutoSize = AutoSizeTypes.None;
		/// <summary>
		/// Set by MouseEnter and cleared by MouseLeave; OnPaint uses it for the hot look.
		/// </summary>
		private bool pIsMouseOver = false;
		/// <summary>
		/// Set by MouseDown and cleared by MouseUp or MouseLeave; OnPaint uses it for the pressed
		/// look.
		/// </summary>
		private bool pIsMouseDown = false;
		/// <summary>
		/// User switch; themed drawing needs both this and pSupportsThemes.
		/// </summary>
		private bool pThemeAware = true;
		/// <summary>
		/// Drawn instead of pIcon while disabled; if null, a greyed copy of pIcon is drawn.
		/// </summary>
		private Icon pDisabledIcon = null;
		/// <summary>
		/// Horizontal DPI divided by 96, e.g. 1.25 at 120 DPI; zero until the constructor measures
		/// it.
		/// </summary>
		private float pDPIWidthMult = 0f;
		private float pDPIHeightMult = 0f;
		/// <summary>
		/// Cached theme availability, read in the constructor and refreshed on WM_THEMECHANGED so
		/// OnPaint needn't query it each time.
		/// </summary>
		private bool pSupportsThemes = false;
		private System.ComponentModel.Container components = null;

		public HiButton()
		{
			// Hooks the resize and mouse handlers before anything else is set up.
			InitializeComponent();

			pSupportsThemes = XPThemes.SupportsThemes;

			// Lets BackColor be Color.Transparent, which OnPaint checks before filling.
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			// OnPaint draws everything; DoubleBuffer with AllPaintingInWmPaint paints off-screen
			// in one pass to avoid flicker.
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			// Repaints on every size change so the centred and right-aligned layouts are
			// recomputed.
			SetStyle(ControlStyles.ResizeRedraw, true);

			// A temporary Graphics is created only to read the DPI and is disposed right after.
			Graphics TempGraphics = CreateGraphics();

			// Float division, e.g. 144 / 96 gives 1.5; at 96 DPI both multipliers are 1.
			pDPIWidthMult = TempGraphics.DpiX / 96;
			pDPIHeightMult = TempGraphics.DpiY / 96;

			TempGraphics.Dispose();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Size used when the control is created without an explicit size.
		/// </summary>
		protected override Size DefaultSize 
		{
			get { return new Size(32, 32); }
		}

		protected override void WndProc(ref Message m)
		{
			// The base handles the message first; a theme change then re-reads support and
			// repaints with the new look.
			base.WndProc (ref m);
			if ((m.Msg == Messages.WM_THEMECHANGED))
			{
				pSupportsThemes = XPThemes.SupportsThemes;
				Invalidate();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Two pixels scaled by DPI; Convert.ToInt32 rounds to nearest even, so 2.5 at 120 DPI
			// gives 2 and 3.0 at 144 DPI gives 3.
			int inset = Convert.ToInt32(2 * pDPIWidthMult);
			bool pThemedDraw = false;

			if (pThemeAware && pSupportsThemes)
			{
				pThemedDraw = true;
			}

			Rectangle ForegroundIconRect = Rectangle.Empty;
			Rectangle TextRect = Rectangle.Empty;

			// Unthemed with an opaque back color: fill it. Unthemed and transparent: no fill here.
			if (BackColor != Color.Transparent && !pThemedDraw)
			{
				using (SolidBrush sb = new SolidBrush(BackColor))
				{
					e.Graphics.FillRectangle(sb,ClientRectangle );
				}
			}
			else if (pThemedDraw)
			{
				// Themed: the parent's background is painted first so areas the themed face leaves
				// uncovered show the parent.
				XPThemes.DrawParentBackground (Handle, e.Graphics, ControlClass.Button, ClientRectangle);
			}

			Rectangle BackgroundRect;
			// With a transparent parent the face rectangle reaches one pixel past each edge, e.g.
			// a 32x32 button gets (-1, -1, 34, 34).
			if (Parent != null && Parent.BackColor == Color.Transparent)
			{
				BackgroundRect = new Rectangle(-1, -1, Width + 2, Height + 2);
			}
			else
			{
				BackgroundRect = new Rectangle(0, 0, Width, Height);
			}

			// Themed standard button: pressed while the mouse is down, hot while hovered,
			// otherwise a resting state; a default button at rest and a disabled button both use
			// ButtonCheckBoxCheckedNormal.
			if (FlatStyle == FlatStyle.Standard && pThemedDraw != false)
			{
				if (Enabled)
				{
					if (IsDefault)
					{
						if (pIsMouseDown)
						{
							XPThemes.DrawXPControl(Handle, e.Graphics, ControlClass.Button, ControlPart.ButtonPushButton, ControlState.ButtonCheckBoxUncheckedPressed, BackgroundRect);
						}
						else if (pIsMouseOver)
						{
							XPThemes.DrawXPControl(Handle, e.Graphics, ControlClass.Button, ControlPart.ButtonPushButton, ControlState.ButtonCheckBoxUncheckedHot, BackgroundRect);
						}
						else
						{
							XPThemes.DrawXPControl(Handle, e.Graphics, ControlClass.Button, ControlPart.ButtonPushButton, ControlState.ButtonCheckBoxCheckedNormal, BackgroundRect);
						}
					}
					else
					{
						if (pIsMouseDown)
						{
							XPThemes.DrawXPControl(Handle, e.Graphics, ControlClass.Button, ControlPart.ButtonPushButton, ControlState.ButtonCheckBoxUncheckedPressed, BackgroundRect);
						}
						else if (pIsMouseOver)
						{
							XPThemes.DrawXPControl(Handle, e.Graphics, ControlClass.Button, ControlPart.ButtonPushButton, ControlState.ButtonCheckBoxUncheckedHot, BackgroundRect);
						}
						else
						{
							XPThemes.DrawXPControl(Handle, e.Graphics, ControlClass.Button, ControlPart.ButtonPushButton, ControlState.Normal, BackgroundRect);
						}
					}
				}
				else
				{
					XPThemes.DrawXPControl(Handle, e.Graphics, ControlClass.Button, ControlPart.ButtonPushButton, ControlState.ButtonCheckBoxCheckedNormal, BackgroundRect);
				}
			}
			else if (FlatStyle == FlatStyle.Popup && pIsMouseDown | pIsMouseOver && pThemedDraw != false)
			{
				if (Enabled)
				{
					if (IsDefault)
					{
						if (pIsMouseDown)
						{
							XPThemes.DrawXPControl(Handle, e.Graphics, ControlClass.Button, ControlPart.ButtonPushButton, ControlState.ButtonCheckBoxUncheckedPressed, BackgroundRect);
						}
						else if (pIsMouseOver)
						{
							XPThemes.DrawXPControl(Handle, e.Graphics, ControlClass.Button, ControlPart.ButtonPushButton, ControlState.ButtonCheckBoxUncheckedHot, BackgroundRect);
						}
					}
					else
					{
						if (pIsMouseDown)
						{
							XPThemes.DrawXPControl(Handle, e.Graphics, ControlClass.Button, ControlPart.ButtonPushButton, ControlState.ButtonCheckBoxUncheckedPressed, BackgroundRect);
						}
						else if (pIsMouseOver)
						{
							XPThemes.DrawXPControl(Handle, e.Graphics, ControlClass.Button, ControlPart.ButtonPushButton, ControlState.ButtonCheckBoxUncheckedHot, BackgroundRect);
						}
					}
				}
				else
				{
					// A disabled themed popup uses the ButtonUserButton part rather than
					// ButtonPushButton.
					XPThemes.DrawXPControl(Handle, e.Graphics, ControlClass.Button, ControlPart.ButtonUserButton, ControlState.Normal, BackgroundRect);
				}
			}
			else
			{
				// At design time a Flat or Popup button would otherwise show no face, so a light
				// grey frame marks its bounds.
				if (DesignMode && (FlatStyle == FlatStyle.Popup || FlatStyle == FlatStyle.Flat))
				{
					using (Pen p = new Pen(Color.LightGray, 1))
					{
						// Top and left edges.
						e.Graphics.DrawLine(p, 0, 0, Width - 1, 0);
						e.Graphics.DrawLine(p, 0, 0, 0, Height - 1);
					}
					using (Pen p = new Pen(Color.LightGray, 1))
					{
						// Bottom and right edges sit at Width - 1 and Height - 1, the last pixel
						// inside the control.
						e.Graphics.DrawLine(p, 0, Height - 1, Width - 1, Height - 1);
						e.Graphics.DrawLine(p, Width - 1, 0, Width - 1, Height - 1);
					}
				}
				else
				{
					// Flat has no case here, so an unthemed flat button at run time gets no face
					// or border.
					switch (FlatStyle)
					{
						case FlatStyle.Standard:
							// Unthemed standard button has only pushed and normal looks; hovering
							// changes nothing.
							if (pIsMouseDown)
							{
								ControlPaint.DrawButton(e.Graphics, BackgroundRect, ButtonState.Pushed);
							}
							else
							{
								ControlPaint.DrawButton(e.Graphics, BackgroundRect, ButtonState.Normal);
							}
							break;

						case FlatStyle.Popup:
							// Unthemed popup button gets a raised face only while hovered, pushed
							// if also pressed.
							if (pIsMouseOver)
							{
								if (pIsMouseDown)
								{
									ControlPaint.DrawButton(e.Graphics, BackgroundRect, ButtonState.Pushed);
								}
								else
								{
									ControlPaint.DrawButton(e.Graphics, BackgroundRect, ButtonState.Normal);
								}
							}
							break;
					}
				}
			}

			// Layout step: compute where the picture goes and what rectangle is left for the
			// caption.
			if (pIcon != null)
			{
				switch (pAutoSize)
				{
					case AutoSizeTypes.ButtonToIcon:
					{
						// Icon rectangle scaled by DPI minus the inset, e.g. a 32-pixel icon at 96
						// DPI gives (2, 2, 30, 30); the caption is limited to a strip of the
						// icon's height.
						ForegroundIconRect = new Rectangle(inset, inset, Convert.ToInt32(Convert.ToSingle(pIcon.Width) * pDPIWidthMult - inset), Convert.ToInt32(Convert.ToSingle(pIcon.Height) * pDPIHeightMult - inset));
						TextRect = new Rectangle(inset, inset, Width - inset, Convert.ToInt32(Convert.ToSingle(pIcon.Height) * pDPIHeightMult - inset));
						break;
					}
					case AutoSizeTypes.IconToButton:
					{
						// The icon fills the button minus the inset; the caption strip uses the
						// icon's unscaled height.
						ForegroundIconRect = new Rectangle(inset, inset, Width - inset, Height - inset);
						TextRect = new Rectangle(inset, inset, Width - inset, pIcon.Height - inset);
						break;
					}
					case AutoSizeTypes.None:
					{
						// Picture placed by ImageAlign; the caption takes the space beside, above
						// or below it, or Rectangle.Empty when no room is left, which suppresses
						// the caption.
						switch (ImageAlign)
						{
							case ContentAlignment.TopLeft://1
							{
								// E.g. Width 100, 32-pixel icon, inset 2: icon at (2, 2, 32, 32),
								// Right is 34, caption from x 34 with width 100 - 2 - 34 = 64.
								ForegroundIconRect = new Rectangle(inset, inset, pIcon.Width, pIcon.Height);
								if (pIcon.Width < Width - inset * 2)
								{
									TextRect = new Rectangle(ForegroundIconRect.Right, inset, Width - inset - ForegroundIconRect.Right, Height - inset);
								}
								else
								{
									TextRect = Rectangle.Empty;
								}
								break;
							}
							case ContentAlignment.MiddleLeft://16
							{
								ForegroundIconRect = new Rectangle(inset, (Height - pIcon.Height) / 2, pIcon.Width, pIcon.Height);
								if (pIcon.Width < (Width - inset) * 2)
								{
									TextRect = new Rectangle(ForegroundIconRect.Right, inset, Width - inset - ForegroundIconRect.Right, Height - inset);
								}
								else
								{
									TextRect = Rectangle.Empty;
								}
								break;
							}
							case ContentAlignment.BottomLeft://256
							{
								ForegroundIconRect = new Rectangle(0, Height - inset - pIcon.Height, pIcon.Width, pIcon.Height);
								if (pIcon.Width < Width - inset * 2)
								{
									TextRect = new Rectangle(ForegroundIconRect.Right, inset, Width - inset - ForegroundIconRect.Right, Height - inset);
								}
								else
								{
									TextRect = Rectangle.Empty;
								}
								break;
							}
							case ContentAlignment.TopCenter://2
							{
								// Centred horizontally within the width less both insets; the
								// caption goes below the icon.
								ForegroundIconRect = new Rectangle((Width - inset * 2 - pIcon.Width) / 2, inset, pIcon.Width, pIcon.Height);
								if (pIcon.Height < Height - inset * 2)
								{
									TextRect = new Rectangle(inset, ForegroundIconRect.Bottom, Width - inset, Height - inset - ForegroundIconRect.Bottom);
								}
								else
								{
									TextRect = Rectangle.Empty;
								}
								break;
							}
							case ContentAlignment.MiddleCenter://32
							{
								// The caption covers the whole button and is drawn over the
								// centred icon.
								ForegroundIconRect = new Rectangle((Width - pIcon.Width) / 2, (Height - pIcon.Height) / 2, pIcon.Width, pIcon.Height);
								TextRect = new Rectangle(inset, inset, Width - inset, Height - inset);
								break;
							}
							case ContentAlignment.BottomCenter://512
							{
								ForegroundIconRect = new Rectangle((Width - pIcon.Width) / 2, Height - inset - pIcon.Height, pIcon.Width, pIcon.Height);
								// The caption sits above the icon, ending an inset above its top.
								TextRect = new Rectangle(inset, inset, Width - inset, ForegroundIconRect.Top - inset);
								break;
							}
							case ContentAlignment.TopRight://4
							{
								// Right-aligned icons leave the caption the area to their left.
								ForegroundIconRect = new Rectangle(Width - inset - pIcon.Width, inset, pIcon.Width, pIcon.Height);
								TextRect = new Rectangle(inset, inset, ForegroundIconRect.Left - inset, Height - inset);
								break;
							}
							case ContentAlignment.MiddleRight://64
							{
								ForegroundIconRect = new Rectangle(Width - inset - pIcon.Width, (Height - pIcon.Height) / 2, pIcon.Width, pIcon.Height);
								TextRect = new Rectangle(inset, inset, ForegroundIconRect.Left - inset, Height - inset);
								break;
							}
							case ContentAlignment.BottomRight://1024
							{
								ForegroundIconRect = new Rectangle(Width - inset - pIcon.Width, Height - inset - pIcon.Height, pIcon.Width, pIcon.Height);
								TextRect = new Rectangle(inset, inset, ForegroundIconRect.Left - inset, Height - inset);
								break;
							}
						}
						break;
					}
				}

				// Graphics.DrawIcon scales the icon to ForegroundIconRect.
				if (Enabled)
				{
					if (pAutoSize == AutoSizeTypes.IconToButton)
					{
						e.Graphics.DrawIcon(pIcon, ForegroundIconRect);
					}
					else
					{
						e.Graphics.DrawIcon(pIcon, ForegroundIconRect);
					}
				}
				else if (!Enabled && pDisabledIcon != null)
				{
					if (pAutoSize == AutoSizeTypes.IconToButton)
					{
						e.Graphics.DrawIcon(pDisabledIcon, ForegroundIconRect);
					}
					else
					{
						e.Graphics.DrawIcon(pDisabledIcon, ForegroundIconRect);
					}
				}
				else
				{
					// No disabled icon: a greyed bitmap of pIcon is drawn at the rectangle's
					// top-left at its own size.
					ControlPaint.DrawImageDisabled(e.Graphics, pIcon.ToBitmap(), ForegroundIconRect.Left, ForegroundIconRect.Top, Color.Transparent);
				}
			}
			else if (Image != null)
			{
				// Same layout for Image, but most caption rectangles start at 1 rather than at the
				// inset.
				switch (pAutoSize)
				{
					case AutoSizeTypes.ButtonToIcon:
					{
						// The image rectangle shrinks by the inset on both sides.
						ForegroundIconRect = new Rectangle(inset, inset, Image.Width - inset * 2, Image.Height - inset * 2);
						TextRect = new Rectangle(1, 1, Width - inset, Image.Height - inset);
						break;
					}
					case AutoSizeTypes.IconToButton:
					{
						ForegroundIconRect = new Rectangle(inset, inset, Width - inset * 2, Height - inset * 2);
						TextRect = new Rectangle(1, 1, Width - inset, Image.Height - inset);
						break;
					}
					case AutoSizeTypes.None:
					{
						switch (ImageAlign)
						{
							case ContentAlignment.TopLeft://1
							{
								ForegroundIconRect = new Rectangle(inset, inset, Image.Width, Image.Height);
								if (Image.Width < Width - inset * 2)
								{
									TextRect = new Rectangle(ForegroundIconRect.Right, 1, Width - inset - ForegroundIconRect.Right, Height - inset);
								}
								else
								{
									TextRect = Rectangle.Empty;
								}
								break;
							}
							case ContentAlignment.MiddleLeft://16
							{
								ForegroundIconRect = new Rectangle(inset, (Height - Image.Height) / 2, Image.Width, Image.Height);
								if (Image.Width < (Width - inset) * 2)
								{
									TextRect = new Rectangle(ForegroundIconRect.Right, 1, Width - inset - ForegroundIconRect.Right, Height - inset);
								}
								else
								{
									TextRect = Rectangle.Empty;
								}
								break;
							}
							case ContentAlignment.BottomLeft://256
							{
								ForegroundIconRect = new Rectangle(0, Height - inset - Image.Height, Image.Width, Image.Height);
								if (Image.Width < Width - inset * 2)
								{
									TextRect = new Rectangle(ForegroundIconRect.Right, 1, Width - inset - ForegroundIconRect.Right, Height - inset);
								}
								else
								{
									TextRect = Rectangle.Empty;
								}
								break;
							}
							case ContentAlignment.TopCenter://2
							{
								ForegroundIconRect = new Rectangle((Width - inset * 2 - Image.Width) / 2, inset, Image.Width, Image.Height);
								if (Image.Height < Height - inset * 2)
								{
									TextRect = new Rectangle(1, ForegroundIconRect.Bottom, Width - inset, Height - inset - ForegroundIconRect.Bottom);
								}
								else
								{
									TextRect = Rectangle.Empty;
								}
								break;
							}
							case ContentAlignment.MiddleCenter://32
							{
								ForegroundIconRect = new Rectangle((Width - Image.Width) / 2, (Height - Image.Height) / 2, Image.Width, Image.Height);
								TextRect = new Rectangle(1, 1, Width - inset, Height - inset);
								break;
							}
							case ContentAlignment.BottomCenter://512
							{
								ForegroundIconRect = new Rectangle((Width - Image.Width) / 2, Height - inset - Image.Height, Image.Width, Image.Height);
								TextRect = new Rectangle(1, 1, Width - inset, ForegroundIconRect.Top - inset);
								break;
							}
							case ContentAlignment.TopRight://4
							{
								ForegroundIconRect = new Rectangle(Width - inset - Image.Width, inset, Image.Width, Image.Height);
								TextRect = new Rectangle(1, 1, ForegroundIconRect.Left - inset, Height - inset);
								break;
							}
							case ContentAlignment.MiddleRight://64
							{
								ForegroundIconRect = new Rectangle(Width - inset - Image.Width, (Height - Image.Height) / 2, Image.Width, Image.Height);
								TextRect = new Rectangle(1, 1, ForegroundIconRect.Left - inset, Height - inset);
								break;
							}
							case ContentAlignment.BottomRight://1024
							{
								ForegroundIconRect = new Rectangle(Width - inset - Image.Width, Height - inset - Image.Height, Image.Width, Image.Height);
								TextRect = new Rectangle(1, 1, ForegroundIconRect.Left - inset, Height - inset);
								break;
							}
						}
						break;
					}
				}

				if (Enabled)
				{
					// Only IconToButton stretches the image; the other modes draw it at its own
					// size at the rectangle's position.
					if (pAutoSize == AutoSizeTypes.IconToButton)
					{
						e.Graphics.DrawImage(Image, ForegroundIconRect);
					}
					else
					{
						e.Graphics.DrawImageUnscaled(Image, ForegroundIconRect);
					}
				}
				else
				{
					ControlPaint.DrawImageDisabled(e.Graphics, Image, ForegroundIconRect.Left, ForegroundIconRect.Top, Color.Transparent);
				}
			}
			else
			{
				// No picture: the caption gets the whole button less the inset.
				TextRect = new Rectangle(1, 1, Width - inset, Height - inset);
			}

			// Layout cases that left TextRect as Rectangle.Empty skip the caption here.
			if (Text != null && Text != string.Empty && !TextRect.IsEmpty)
			{
				// Brush and StringFormat are disposed in finally blocks even if drawing throws.
				Brush b = null;
				try
				{
					if (Enabled)
					{
						b = new SolidBrush(ForeColor);
					}
					else
					{
						// Disabled captions use a fixed dim grey rather than ForeColor.
						b = new SolidBrush(Color.DimGray);
					}
					StringFormat sf = new StringFormat();
					try
					{
						// Maps each of the nine TextAlign values to horizontal (Alignment) and
						// vertical (LineAlignment) Near, Center or Far.
						switch (TextAlign)
						{
							case ContentAlignment.TopLeft://1
							{
								sf.Alignment = StringAlignment.Near;
								sf.LineAlignment = StringAlignment.Near;
								break;
							}
							case ContentAlignment.TopCenter://2
							{
								sf.Alignment = StringAlignment.Center;
								sf.LineAlignment = StringAlignment.Near;
								break;
							}
							case ContentAlignment.TopRight://4
							{
								sf.Alignment = StringAlignment.Far;
								sf.LineAlignment = StringAlignment.Near;
								break;
							}
							case ContentAlignment.MiddleLeft://16
							{
								sf.Alignment = StringAlignment.Near;
								sf.LineAlignment = StringAlignment.Center;
								break;
							}
							case ContentAlignment.MiddleCenter://32
							{
								sf.Alignment = StringAlignment.Center;
								sf.LineAlignment = StringAlignment.Center;
								break;
							}
							case ContentAlignment.MiddleRight://64
							{
								sf.Alignment = StringAlignment.Far;
								sf.LineAlignment = StringAlignment.Center;
								break;
							}
							case ContentAlignment.BottomLeft://256
							{
								sf.Alignment = StringAlignment.Near;
								sf.LineAlignment = StringAlignment.Far;
								break;
							}
							case ContentAlignment.BottomCenter://512
							{
								sf.Alignment = StringAlignment.Center;
								sf.LineAlignment = StringAlignment.Far;
								break;
							}
							case ContentAlignment.BottomRight://1024
							{
								sf.Alignment = StringAlignment.Far;
								sf.LineAlignment = StringAlignment.Far;
								break;
							}
						}
						e.Graphics.DrawString(Text, Font, b, TextRect, sf);
					}
					finally
					{
						if (sf != null)
						{
							sf.Dispose();
						}
					}
				}
				finally
				{
					if (b != null)
					{
						b.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Raises Click from code, running the same handlers as a real click.
		/// </summary>
		public void RaiseClick()
		{
			OnClick(EventArgs.Empty);
		}

		/// <summary>
		/// In ButtonToIcon mode the size becomes the larger of the two icons plus 4 pixels,
		/// unscaled; assigning Width or Height raises Resize when the size changes, so
		/// HiButton_Resize then applies the DPI-scaled size.
		/// </summary>
		[DefaultValue(null)]
		public Icon Icon
		{
			get { return pIcon; }
			set
			{
				pIcon = value;

				if (pAutoSize == AutoSizeTypes.ButtonToIcon)
				{
					if (pDisabledIcon != null && pIcon != null)
					{
						Width = Math.Max(pDisabledIcon.Width, pIcon.Width) + 4;
						Height = Math.Max(pDisabledIcon.Height, pIcon.Height) + 4;
					}
					else if (pIcon != null)
					{
						Width = pIcon.Width + 4;
						Height = pIcon.Height + 4;
					}
					else if (pDisabledIcon != null)
					{
						Width = pDisabledIcon.Width + 4;
						Height = pDisabledIcon.Height + 4;
					}
				}

				Invalidate();
			}
		}

		/// <summary>
		/// Same resize rule as Icon, since either icon can set the larger size.
		/// </summary>
		[DefaultValue(null)]
		public Icon DisabledIcon
		{
			get { return pDisabledIcon; }
			set
			{
				pDisabledIcon = value;

				if (pAutoSize == AutoSizeTypes.ButtonToIcon)
				{
					if (pDisabledIcon != null && pIcon != null)
					{
						Width = Math.Max(pDisabledIcon.Width, pIcon.Width) + 4;
						Height = Math.Max(pDisabledIcon.Height, pIcon.Height) + 4;
					}
					else if (pIcon != null)
					{
						Width = pIcon.Width + 4;
						Height = pIcon.Height + 4;
					}
					else if (pDisabledIcon != null)
					{
						Width = pDisabledIcon.Width + 4;
						Height = pDisabledIcon.Height + 4;
					}
				}

				Invalidate();
			}
		}

		/// <summary>
		/// Calls the resize handler directly so a switch to ButtonToIcon takes effect at once, even
		/// with no size change to raise Resize.
		/// </summary>
		[DefaultValue(AutoSizeTypes.None)]
		[Description("Gets/Sets if the button will size to the icon. Text will not be rendered in this case.")]
		public AutoSizeTypes AutoSize
		{
			get { return pAutoSize; }
			set
			{
				pAutoSize = value;
				HiButton_Resize(this, EventArgs.Empty);
				Invalidate();
			}
		}

		/// <summary>
		/// Turning this off forces the ControlPaint path even where themes exist.
		/// </summary>
		[DefaultValue(true)]
		public bool ThemeAware
		{
			get {return pThemeAware;}
			set
			{
				pThemeAware = value;
				Invalidate();
			}
		}

		private void InitializeComponent()
		{
			this.Resize += new EventHandler(HiButton_Resize);
			this.MouseUp += new MouseEventHandler(HiButton_MouseUp);
			this.MouseEnter += new EventHandler(HiButton_MouseEnter);
			this.MouseLeave += new EventHandler(HiButton_MouseLeave);
			this.MouseDown += new MouseEventHandler(HiButton_MouseDown);
		}

		/// <summary>
		/// In ButtonToIcon mode the size is fixed to the picture plus 4 pixels, both scaled by DPI:
		/// the larger of both icons, else the icon, else the disabled icon, else Image. E.g. a
		/// 32-pixel icon at 120 DPI gives 32 * 1.25 + 5 = 45. Its own Width and Height assignments
		/// raise Resize again, but the same values are computed, so it settles.
		/// </summary>
		private void HiButton_Resize(object sender, System.EventArgs e)
		{
			if (pAutoSize == AutoSizeTypes.ButtonToIcon)
			{
				if (pDisabledIcon != null && pIcon != null)
				{
					Width = Convert.ToInt32(Math.Max(pDisabledIcon.Width, pIcon.Width) * pDPIWidthMult + (4 * pDPIWidthMult));
					Height = Convert.ToInt32(Math.Max(pDisabledIcon.Height, pIcon.Height) * pDPIHeightMult + (4 * pDPIHeightMult));
				}
				else if (pIcon != null)
				{
					Width = Convert.ToInt32(pIcon.Width * pDPIWidthMult + (4 * pDPIWidthMult));
					Height = Convert.ToInt32(pIcon.Height * pDPIHeightMult + (4 * pDPIHeightMult));
				}
				else if (pDisabledIcon != null)
				{
					Width = Convert.ToInt32(pDisabledIcon.Width * pDPIWidthMult + (4 * pDPIWidthMult));
					Height = Convert.ToInt32(pDisabledIcon.Height * pDPIHeightMult + (4 * pDPIHeightMult));
				}
				else if (Image != null)
				{
					Width = Convert.ToInt32(Image.Width * pDPIWidthMult + (4 * pDPIWidthMult));
					Height = Convert.ToInt32(Image.Height * pDPIHeightMult + (4 * pDPIHeightMult));
				}
			}
			Invalidate();
		}
		/// <summary>
		/// Clears both flags so leaving while a mouse button is held stops the pressed look.
		/// </summary>
		private void HiButton_MouseLeave(object sender, System.EventArgs e)
		{
			pIsMouseOver = false;
			pIsMouseDown = false;

			Invalidate();
		}
		private void HiButton_MouseEnter(object sender, System.EventArgs e)
		{
			pIsMouseOver = true;

			Invalidate();
		}
		/// <summary>
		/// Set for any mouse button, not just the left one.
		/// </summary>
		private void HiButton_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			pIsMouseDown = true;

			Invalidate();
		}
		private void HiButton_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			pIsMouseDown = false;

			Invalidate();
		}
	}
}
