/*
 * Draws left-placed tabs by rendering through the base Render into a temporary bitmap with width
 * and height swapped, transposing it, and drawing it unscaled into the target bounds. The overflow
 * properties, zero here, enlarge both the bitmap and the target so derived glyphs can draw past
 * the tab's bounds.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Elegant.Ui.Common.Theme.System
{
	[Serializable]
	public abstract class TabGlyphLeftBase : TabGlyphBase
	{
		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			using (Bitmap temp = new Bitmap(bounds.Height + LeftOverflow + RightOverflow, bounds.Width + BottomOverflow))
			{
				using (Graphics gr = global::System.Drawing.Graphics.FromImage(temp))
				{
					base.Render(control, gr, new Rectangle(LeftOverflow, 0, bounds.Height, bounds.Width), rtlCorrection);
				}

				// Rotate90FlipX transposes x and y, so the left overflow offset becomes a vertical
				// shift. For example, 20x60 bounds with overflows of 2 use a 64x22 bitmap and a
				// target at Y-2 sized 22x64.
				temp.RotateFlip(RotateFlipType.Rotate90FlipX);
				bounds.Width += BottomOverflow;
				bounds.Y -= LeftOverflow;
				bounds.Height += LeftOverflow + RightOverflow;
				g.DrawImageUnscaledAndClipped(temp, bounds);
			}
		}

		protected virtual int BottomOverflow
		{
			get { return 0; }
		}

		protected virtual int LeftOverflow
		{
			get { return 0; }
		}

		protected virtual int RightOverflow
		{
			get { return 0; }
		}

		protected override void RenderThemed(global::System.Windows.Forms.Control control, IntPtr themeHandle, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			UxThemeUtilities.DrawThemeBackground(themeHandle, g, Convert.ToInt32(UxThemePart.TABP_TABITEM), Convert.ToInt32(ThemeState), bounds);
		}

		protected override TabsPlacement Placement
		{
			get { return TabsPlacement.Left; }
		}
	}
}
