/*
 * Paints slider parts for the system theme. Buttons are circles with a minus or plus sign drawn by
 * hand, while the track, thumb and ticks use the TRACKBAR visual style when a theme handle is
 * available and classic lines or resource images otherwise. The glyph getters return null and
 * painting happens in the Paint methods, and the size getters scale fixed pixel sizes with
 * ContentScale. Horizontal thumb images go through virtual properties so a subclass can swap them.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Elegant.Ui.CommonFiles;

namespace Elegant.Ui.Common.Theme.System
{
	public class SliderPaintManager : SliderPaintManagerBase
	{
		#region Paint

		public override void PaintButton(SliderButton button, PaintEventArgs e)
		{
			Rectangle bounds = button.ClientRectangle;
			// Shrinks the rectangle by one pixel each way because an ellipse outline covers width
			// + 1 by height + 1 pixels; for a 20 by 20 button the circle spans 0 to 19.
			bounds.Size -= new Size(1, 1);
			// The caller's smoothing mode is saved and restored in finally, so the high-quality
			// setting applies only to the circle, including on the early return for a disabled
			// button.
			SmoothingMode smoothingMode = e.Graphics.SmoothingMode;
			try
			{
				e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
				// A disabled button gets a dark grey circle and no sign.
				if (!button.Enabled)
				{
					using (SolidBrush brush = new SolidBrush(Color.DarkGray))
					{
						e.Graphics.FillEllipse(brush, bounds);
					}
					e.Graphics.DrawEllipse(SystemPens.ControlDarkDark, bounds);
					return;
				}
				Brush b;
				// Pressing wins over hovering, so a pressed hovered button shows ControlLight.
				if (button.MousePressing)
				{
					b = SystemBrushes.ControlLight;
				}
				else if (button.Hovered)
				{
					b = SystemBrushes.ControlLightLight;
				}
				else
				{
					b = SystemBrushes.Control;
				}
				e.Graphics.FillEllipse(b, bounds);
				e.Graphics.DrawEllipse(SystemPens.ControlDarkDark, bounds);
			}
			finally
			{
				e.Graphics.SmoothingMode = smoothingMode;
			}
			// The sign is drawn after smoothing is restored. With 19 by 19 bounds the bar runs at
			// y = 19 / 2 + 1 = 10 from x = 5 to 15; Previous stops there as a minus, and any other
			// direction adds the vertical stroke at x = 10 to make a plus.
			using (Pen p = new Pen(SystemColors.ControlDarkDark, 2))
			{
				e.Graphics.DrawLine(p, new Point(bounds.Left + 5, bounds.Height / 2 + 1), new Point(bounds.Right - 4, bounds.Height / 2 + 1));
				if (button.Direction == PreviousNextDirection.Previous)
				{
					return;
				}
				e.Graphics.DrawLine(p, new Point(bounds.Width / 2 + 1, bounds.Top + 5), new Point(bounds.Width / 2 + 1, bounds.Bottom - 4));
			}
		}

		/// <summary>
		/// No glyphs are supplied for buttons, track, thumb or ticks; those parts are drawn by the
		/// Paint and DrawTick methods instead.
		/// </summary>
		public override Glyph GetButtonGlyph(SliderButton button)
		{
			return null;
		}

		public override Size GetButtonSize(SliderButton button)
		{
			return ContentScale.ScaleSize(new Size(20, 20));
		}

		public override Glyph GetTrackGlyph(SliderTrack track)
		{
			return null;
		}

		public override Glyph GetThumbGlyph(SliderThumb thumb)
		{
			return null;
		}

		public override Glyph GetTickGlyph(Slider slider)
		{
			return null;
		}

		public override void PaintTrack(SliderTrack track, PaintEventArgs e)
		{
			// With a theme, only a 4-pixel band centred across the client area is drawn, always in
			// the Normal state; a 21-pixel-high horizontal track gets Y = (21 - 4) / 2 = 8 and
			// height 4.
			IntPtr themeHandle = UxThemeHandleCache.GetThemeHandle(track, "TRACKBAR");
			if (themeHandle != IntPtr.Zero)
			{
				int part;
				int state;
				Rectangle bounds = track.ClientRectangle;
				if (track.Slider.Orientation == Orientation.Horizontal)
				{
					part = Convert.ToInt32(UxThemePart.TKP_TRACK);
					state = Convert.ToInt32(UxThemeState.Normal);
					bounds.Y = (bounds.Height - 4) / 2;
					bounds.Height = 4;
				}
				else
				{
					part = Convert.ToInt32(UxThemePart.TKP_TRACKVERT);
					state = Convert.ToInt32(UxThemeState.Normal);
					bounds.X = (bounds.Width - 4) / 2;
					bounds.Width = 4;
				}
				UxThemeUtilities.DrawThemeBackground(track, themeHandle, e.Graphics, part, state, bounds, true);
			}
			else
			{
				PaintTrackNonThemed(track, e);
			}
		}

		/// <summary>
		/// Same 4 pixels as the themed band, used to centre the classic track.
		/// </summary>
		protected override int GetTrackThickness(SliderTrack track)
		{
			return 4;
		}

		/// <summary>
		/// Draws the classic track as three one-pixel lines at offsets 0, 1 and 3 from the centred
		/// start, leaving offset 2 unpainted; the start is (client height or width - 4) / 2.
		/// </summary>
		private void PaintTrackNonThemed(SliderTrack track, PaintEventArgs e)
		{
			int trackThickness = GetTrackThickness(track);
			Rectangle bounds = track.ClientRectangle;
			if (track.Slider.Orientation == Orientation.Horizontal)
			{
				Rectangle tr = track.ClientRectangle;
				int y = (tr.Height - trackThickness) / 2;
				e.Graphics.DrawLine(SystemPens.ControlDark, bounds.Left, y, bounds.Right, y);
				e.Graphics.DrawLine(SystemPens.ControlDarkDark, bounds.Left, y + 1, bounds.Right, y + 1);
				e.Graphics.DrawLine(SystemPens.ControlLightLight, bounds.Left, y + 3, bounds.Right, y + 3);
			}
			else
			{
				int x = (track.ClientRectangle.Width - trackThickness) / 2;
				e.Graphics.DrawLine(SystemPens.ControlDark, x, bounds.Top, x, bounds.Bottom);
				e.Graphics.DrawLine(SystemPens.ControlDarkDark, x + 1, bounds.Top, x + 1, bounds.Bottom + 1);
				e.Graphics.DrawLine(SystemPens.ControlLightLight, x + 3, bounds.Top, x + 3, bounds.Bottom);
			}
		}

		public override void PaintThumb(SliderThumb thumb, PaintEventArgs e)
		{
			// themed follows whether a TRACKBAR handle can be opened for this thumb; it decides
			// both the state value and whether an image and padding are chosen.
			IntPtr hThemeHandle = UxThemeHandleCache.GetThemeHandle(thumb, "TRACKBAR");
			bool themed = (hThemeHandle != IntPtr.Zero);
			int part;
			int state = 0;
			Rectangle bounds = thumb.ClientRectangle;
			Image themelessImage = null;
			Padding themelessPadding = default(Padding);
			// The part follows orientation and tick style: TopLeft gives the top or left thumb,
			// Both the two-sided thumb, and every other style, None included, the bottom or right
			// thumb.
			if (thumb.Slider.Orientation == Orientation.Horizontal)
			{
				TickStyle tickStyle = thumb.Slider.TickStyle;
				switch (tickStyle)
				{
					case TickStyle.TopLeft:
						if (!themed)
						{
							themelessPadding = new Padding(2, 1, 2, 2);
						}
						part = Convert.ToInt32(UxThemePart.TKP_THUMBTOP);
						// A disabled thumb is not painted at all; the method returns before any
						// drawing.
						if (!thumb.Enabled)
						{
							return;
						}
						// Capture counts as pressing, so the pressed look stays while the thumb
						// holds mouse capture.
						if (thumb.MousePressing || thumb.Capture)
						{
							if (themed)
							{
								state = Convert.ToInt32(UxThemeState.Pressed);
							}
							else
							{
								themelessImage = this.SliderThumbTopPressing;
							}
						}
						else if (thumb.Hovered)
						{
							// Classic drawing has no hot image, so hovering shows the normal
							// image.
							if (themed)
							{
								state = Convert.ToInt32(UxThemeState.Hot);
							}
							else
							{
								themelessImage = this.SliderThumbTopNormal;
							}
						}
						else if (themed)
						{
							state = Convert.ToInt32(UxThemeState.Normal);
						}
						else
						{
							themelessImage = this.SliderThumbTopNormal;
						}
						break;
					default:
						part = Convert.ToInt32(UxThemePart.TKP_THUMBBOTTOM);
						if (!themed)
						{
							themelessPadding = new Padding(2, 2, 2, 1);
						}
						if (!thumb.Enabled)
						{
							return;
						}
						if (thumb.MousePressing || thumb.Capture)
						{
							if (themed)
							{
								state = Convert.ToInt32(UxThemeState.Pressed);
							}
							else
							{
								themelessImage = this.SliderThumbBottomPressing;
							}
						}
						else if (thumb.Hovered)
						{
							if (themed)
							{
								state = Convert.ToInt32(UxThemeState.Hot);
							}
							else
							{
								themelessImage = this.SliderThumbBottomNormal;
							}
						}
						else if (themed)
						{
							state = Convert.ToInt32(UxThemeState.Normal);
						}
						else
						{
							themelessImage = this.SliderThumbBottomNormal;
						}
						break;
					case TickStyle.Both:
						part = Convert.ToInt32(UxThemePart.TKP_THUMB);
						if (!themed)
						{
							themelessPadding = new Padding(2);
						}
						if (!thumb.Enabled)
						{
							return;
						}
						if (thumb.MousePressing || thumb.Capture)
						{
							if (themed)
							{
								state = Convert.ToInt32(UxThemeState.Pressed);
							}
							else
							{
								themelessImage = this.SliderThumbHorizontalBothPressing;
							}
						}
						else if (thumb.Hovered)
						{
							if (themed)
							{
								state = Convert.ToInt32(UxThemeState.Hot);
							}
							else
							{
								themelessImage = this.SliderThumbHorizontalBothNormal;
							}
						}
						else if (themed)
						{
							state = Convert.ToInt32(UxThemeState.Normal);
						}
						else
						{
							themelessImage = this.SliderThumbHorizontalBothNormal;
						}
						break;
				}
			}
			else
			{
				// Vertical thumb images come straight from the resources rather than the virtual
				// properties, so subclasses cannot replace them.
				switch (thumb.Slider.TickStyle)
				{
					case TickStyle.TopLeft:
						part = Convert.ToInt32(UxThemePart.TKP_THUMBLEFT);
						if (!themed)
						{
							themelessPadding = new Padding(1, 2, 2, 2);
						}
						if (!thumb.Enabled)
						{
							return;
						}
						if (thumb.MousePressing || thumb.Capture)
						{
							if (themed)
							{
								state = Convert.ToInt32(UxThemeState.Pressed);
							}
							else
							{
								themelessImage = Properties.Resources.SliderThumbLeftPressing;
							}
						}
						else if (thumb.Hovered)
						{
							if (themed)
							{
								state = Convert.ToInt32(UxThemeState.Hot);
							}
							else
							{
								themelessImage = Properties.Resources.SliderThumbLeftNormal;
							}
						}
						else if (themed)
						{
							state = Convert.ToInt32(UxThemeState.Normal);
						}
						else
						{
							themelessImage = Properties.Resources.SliderThumbLeftNormal;
						}
						break;
					default:
						part = Convert.ToInt32(UxThemePart.TKP_THUMBRIGHT);
						if (!themed)
						{
							themelessPadding = new Padding(2, 2, 1, 2);
						}
						if (!thumb.Enabled)
						{
							return;
						}
						if (thumb.MousePressing || thumb.Capture)
						{
							if (themed)
							{
								state = Convert.ToInt32(UxThemeState.Pressed);
							}
							else 
							{
								themelessImage = Properties.Resources.SliderThumbRightPressing;
							}
						}
						else if (thumb.Hovered)
						{
							if (themed)
							{
								state = Convert.ToInt32(UxThemeState.Hot);
							}
							else
							{
								themelessImage = Properties.Resources.SliderThumbRightNormal;
							}
						}
						else if (themed)
						{
							state = Convert.ToInt32(UxThemeState.Normal);
						}
						else
						{
							themelessImage = Properties.Resources.SliderThumbRightNormal;
						}
						break;
					case TickStyle.Both:
						part = Convert.ToInt32(UxThemePart.TKP_THUMBVERT);
						if (!themed)
						{
							themelessPadding = new Padding(2);
						}
						if (!thumb.Enabled)
						{
							return;
						}
						if (thumb.MousePressing || thumb.Capture)
						{
							if (themed)
							{
								state = Convert.ToInt32(UxThemeState.Pressed);
							}
							else
							{
								themelessImage = Properties.Resources.SliderThumbVerticalBothPressing;
							}
						}
						else if (thumb.Hovered)
						{
							if (themed)
							{
								state = Convert.ToInt32(UxThemeState.Hot);
							}
							else
							{
								themelessImage = Properties.Resources.SliderThumbVerticalBothNormal;
							}
						}
						else if (themed)
						{
							state = Convert.ToInt32(UxThemeState.Normal);
						}
						else
						{
							themelessImage = Properties.Resources.SliderThumbVerticalBothNormal;
						}
						break;
				}
			}

			if (themed)
			{
				// Render.
				if (thumb.RightToLeft == RightToLeft.Yes)
				{
					// For right-to-left thumbs the theme part is drawn at the origin of an
					// offscreen bitmap, with false as the last flag, and that bitmap is then
					// copied onto bounds; left-to-right thumbs draw straight onto e.Graphics.
					using (Bitmap bm = new Bitmap(bounds.Width, bounds.Height))
					{
						using (Graphics g = Graphics.FromImage(bm))
						{
							UxThemeUtilities.DrawThemeBackground(thumb, hThemeHandle, g, part, state, new Rectangle(Point.Empty, bounds.Size), false);
						}
						e.Graphics.DrawImage(bm, bounds);
					}
				}
				else
				{
					UxThemeUtilities.DrawThemeBackground(thumb, hThemeHandle, e.Graphics, part, state, bounds, true);
				}
			}
			else
			{
				// A new TextureGlyph is built on every paint from the chosen image, with the
				// padding picked above for this tick style.
				TextureGlyph tg = new TextureGlyph(themelessImage as Bitmap, themelessPadding);
				tg.Render(thumb, e.Graphics, thumb.ClientRectangle);
			}
		}

		/// <summary>
		/// Overridable hooks for the classic horizontal thumb images read by PaintThumb; each
		/// default returns the matching resource.
		/// </summary>
		protected virtual Image SliderThumbBottomNormal
		{
			get
			{
				return Properties.Resources.SliderThumbBottomNormal;
			}
		}

		protected virtual Image SliderThumbBottomPressing
		{
			get
			{
				return Properties.Resources.SliderThumbBottomPressing;
			}
		}

		protected virtual Image SliderThumbHorizontalBothNormal
		{
			get
			{
				return Properties.Resources.SliderThumbHorizontalBothNormal;
			}
		}

		protected virtual Image SliderThumbHorizontalBothPressing
		{
			get
			{
				return Properties.Resources.SliderThumbHorizontalBothPressing;
			}
		}

		protected virtual Image SliderThumbTopNormal
		{
			get
			{
				return Properties.Resources.SliderThumbTopNormal;
			}
		}

		protected virtual Image SliderThumbTopPressing
		{
			get
			{
				return Properties.Resources.SliderThumbTopPressing;
			}
		}

		#endregion Paint

		public override Size GetThumbSize(SliderThumb thumb)
		{
			Size tmp;
			// Uses the global themed flag rather than this thumb's theme handle; themed thumbs are
			// 12 by 19 horizontally and 19 by 12 vertically, classic ones 10 by 15 and 15 by 10,
			// before ContentScale.
			if (UxThemeUtilities.IsThemed())
			{
				if (thumb.Slider.Orientation == Orientation.Horizontal)
				{
					tmp = new Size(12, 19);
				}
				else
				{
					tmp = new Size(19, 12);
				}
			}
			else
			{
				if (thumb.Slider.Orientation == Orientation.Horizontal)
				{
					tmp = new Size(10, 15);
				}
				else
				{
					tmp = new Size(15, 10);
				}
			}
			return ContentScale.ScaleSize(tmp);
		}

		public override int GetThumbOffset(SliderThumb thumb)
		{
			return 0;
		}

		public override void DrawTick(Slider slider, Rectangle bounds, PaintEventArgs e)
		{
			if (slider.TickStyle == TickStyle.None)
			{
				return;
			}
			// The tick is cut to one pixel across the slider's direction: a vertical line for a
			// horizontal slider, a horizontal line for a vertical one.
			if (slider.Orientation == Orientation.Horizontal)
			{
				bounds.Width = 1;
			}
			else
			{
				bounds.Height = 1;
			}
			IntPtr themeHandle = UxThemeHandleCache.GetThemeHandle(slider, "TRACKBAR");
			bool themed = (themeHandle != IntPtr.Zero);
			// Themed ticks use a fixed light grey rather than a system colour.
			if (themed)
			{
				using (Brush b = new SolidBrush(Color.FromArgb(255, 195, 195, 195)))
				{
					e.Graphics.FillRectangle(b, bounds);
				}
			}
			else
			{
				using (Brush b = new SolidBrush(SystemColors.ControlDarkDark))
				{
					e.Graphics.FillRectangle(b, bounds);
				}
			}
		}

		public override int GetTrackWithButtonOverlappingSize(SliderButton button)
		{
			// Reports zero overlap between button and track.
			return 0;
		}

		public override Size GetTickSize(Slider slider)
		{
			// A vertical slider's tick is 4 wide and 1 tall, a horizontal one 1 wide and 4 tall,
			// one pixel thick as DrawTick cuts its bounds.
			if (slider.Orientation == Orientation.Vertical)
			{
				return new Size(4, 1);
			}
			else
			{
				return new Size(1, 4);
			}
		}
	}
}
