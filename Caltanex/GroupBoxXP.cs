/*
 * Replaces GroupBox drawing with the current visual theme's frame and caption, drawn through
 * XPThemes, when ThemeAware is on and themes are supported. Otherwise the base GroupBox paints
 * itself. Theme support is cached at construction and re-read when a theme-change message arrives.
 * Changing ThemeAware, creating the control or moving it triggers a full repaint.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Caltanex
{
	/// <summary>
	/// A GroupBox that draws itself with the visual styles of the current theme.
	/// </summary>
	[DefaultProperty("Text"), DefaultEvent("Click"), ToolboxBitmap(typeof(GroupBoxXP), "GroupBoxXP.bmp")]
	public class GroupBoxXP : System.Windows.Forms.GroupBox
	{
		#region Event stuff

		/// <summary>
		/// Hides the inherited Paint event; OnPaint raises this one after drawing, on both the
		/// themed and the default path.
		/// </summary>
		public event PaintEventHandler Paint;
		#endregion
		private System.ComponentModel.Container components = null;
		private bool pThemeAware = true;
		/// <summary>
		/// Cached so OnPaint does not query XPThemes on every paint; WndProc refreshes it.
		/// </summary>
		private bool pSupportsThemes = false;

		public GroupBoxXP()
		{
			InitializeComponent();

			pSupportsThemes = XPThemes.SupportsThemes;

			// SupportsTransparentBackColor lets BackColor be Transparent, which selects the
			// parent-background branch when the caption is drawn.
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		/// <summary>
		/// Sets a value indicating whether the GroupBoxXP is Theme Aware.
		/// </summary>
		[DefaultValue(true)]
		public bool ThemeAware
		{
			get { return pThemeAware; }
			set 
			{ 
				pThemeAware = value;
				Invalidate();
			}
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl ();
			Invalidate();
		}

		protected override void OnMove(EventArgs e)
		{
			base.OnMove (e);
			// A transparent caption shows the parent's background, which differs after a move.
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			if( pThemeAware && pSupportsThemes ) 
			{
				using(StringFormat format = new StringFormat( StringFormatFlags.NoWrap ))
				{
					SizeF textSize = pe.Graphics.MeasureString(this.Text, this.Font);
					// The caption starts 7 px from the left and is capped at Width - 14; for
					// example, a Width of 100 with 120 px of text gives an 86 px caption.
					RectangleF textRect = new RectangleF(7, 0, Math.Min(textSize.Width, Convert.ToSingle(Width) - 14), textSize.Height);
					// The frame's top is half the text height minus 1, so the caption straddles
					// the line: a text height of 13 gives 13/2 - 1 = 5.
					Rectangle boxRect = new Rectangle(2, (Convert.ToInt32(textSize.Height)/2)-1, ClientRectangle.Width-4, ClientRectangle.Height - ((Convert.ToInt32(textSize.Height)/ 2) - 1) - 2);
		
					if (Enabled)
					{
						XPThemes.DrawXPControl (Handle, 
							pe.Graphics, 
							ControlClass.Button, 
							ControlPart.ButtonGroupBox, 
							ControlState.Normal,
							boxRect,
							pe.ClipRectangle );

						// The caption is redrawn only when the clip area overlaps it, so
						// partial repaints elsewhere leave it as it was.
						if( textRect.IntersectsWith(pe.ClipRectangle) )
						{
							// Painting under the caption hides the frame line behind the text.
							if( BackColor == Color.Transparent )
							{
								XPThemes.DrawParentBackground(Handle, pe.Graphics, ControlClass.Button, textRect );
							}
							else
							{
								using (SolidBrush fillBrush = new SolidBrush(BackColor))
									pe.Graphics.FillRectangle (fillBrush, textRect);
							}

							using (SolidBrush textBrush = new SolidBrush(ForeColor))
								pe.Graphics.DrawString(this.Text, this.Font, textBrush, textRect, format);
						}
					}
				
					else 
					{
						// A disabled box uses another theme state and always paints the parent
						// background under the caption, whatever BackColor is.
						XPThemes.DrawXPControl (Handle, 
							pe.Graphics, 
							ControlClass.Button, 
							ControlPart.ButtonGroupBox, 
							ControlState.ButtonCheckBoxUncheckedHot,
							boxRect,
							pe.ClipRectangle );

						if( textRect.IntersectsWith(pe.ClipRectangle) )
						{
							XPThemes.DrawParentBackground(Handle, pe.Graphics, ControlClass.Button, textRect );

							using (SolidBrush textBrush = new SolidBrush(ForeColor))
								pe.Graphics.DrawString(this.Text, this.Font, textBrush, textRect, format);
						}
				
					}
				}
			}
			else
				base.OnPaint (pe);

			if (Paint != null)
				Paint(this, pe);
		}

		protected override void WndProc(ref Message m)
		{
			base.WndProc (ref m);
			// The base class handles the message first; theme support is then re-read and the box
			// repainted.
			if( m.Msg == Messages.WM_THEMECHANGED )
			{
				pSupportsThemes = XPThemes.SupportsThemes;
				Invalidate();
			}
		}
    }
}
