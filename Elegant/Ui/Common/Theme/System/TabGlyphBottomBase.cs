/*
 * Draws a bottom tab by rendering the top-tab drawing of the base glyph into an offscreen bitmap
 * and flipping it vertically before painting it at the tab's place.
 */
#region Using

using System;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace Elegant.Ui.Common.Theme.System
{

	/// <summary>
	/// Implements base glyph for bottom tab
	/// </summary>
	[Serializable]
	public abstract class TabGlyphBottomBase : TabGlyphBase
	{

		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			// The bitmap is widened by the left and right overflow and heightened by the bottom
			// overflow, so the tab can paint past its bounds; with all overflows at 0 it matches
			// the bounds.
			using (Bitmap bitmap = new Bitmap(bounds.Width + LeftOverflow + RightOverflow, bounds.Height + BottomOverflow))
			{
				using (Graphics bitmapGraphics = Graphics.FromImage(bitmap))
				{
					base.Render(control, bitmapGraphics, new Rectangle(new Point(LeftOverflow, 0), bounds.Size), rtlCorrection);
				}
				// Rotate180 followed by FlipX amounts to a vertical flip, so left and right stay
				// in place.
				bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
				// After the flip, the extra bottom rows sit at the top, so the target moves up by
				// BottomOverflow and left by LeftOverflow. For example bounds (10,20,60,24) with
				// overflows 2, 3 and 1 draw a 65x25 bitmap at (8,19).
				bounds.X = bounds.X - LeftOverflow;
				bounds.Width = bounds.Width + LeftOverflow + RightOverflow;
				bounds.Y = bounds.Y - BottomOverflow;
				bounds.Height = bounds.Height + BottomOverflow;
				g.DrawImageUnscaledAndClipped(bitmap, bounds);
			}
		}

		protected virtual int BottomOverflow
		{
			get
			{
				return 0;
			}
		}

		protected virtual int LeftOverflow
		{
			get
			{
				return 0;
			}
		}

		protected virtual int RightOverflow
		{
			get
			{
				return 0;
			}
		}

		protected override void RenderThemed(global::System.Windows.Forms.Control control, IntPtr themeHandle, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			UxThemeUtilities.DrawThemeBackground(themeHandle, g, Convert.ToInt32(UxThemePart.TABP_TABITEM), Convert.ToInt32(ThemeState), bounds);
		}

		protected override TabsPlacement Placement
		{
			get
			{
				return TabsPlacement.Bottom;
			}
		}
	}
}
