/*
 * Paints the moving marquee of a progress bar. With a PROGRESS theme on Vista or later it
 * stretches a shared marquee texture over bounds grown one pixel up and down; on older themed
 * systems it tiles copies of one theme chunk; without a theme it fills the bounds with the
 * highlight colour.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Elegant.Ui.Common.Theme.System
{
	[Serializable]
	public class ProgressBarMarqueeGlyph : Glyph
	{
		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			IntPtr themeHandle = UxThemeHandleCache.GetThemeHandle(control, "PROGRESS");
			if (themeHandle != IntPtr.Zero)
			{
				if (SystemInfo.IsWindowsVistaOrHigher)
				{
					bounds.Y -= 1;
					bounds.Height += 2;
					MarqueeTg.Render(control, g, bounds);
				}
				else
				{
					// The tile is one chunk plus one gap wide and two pixels shorter than bounds;
					// the chunk is drawn once into it, then copied from x = 4 in steps of the tile
					// width, moved down one pixel.
					using (Bitmap bm = new Bitmap(ProgressBarRenderer.ChunkThickness + ProgressBarRenderer.ChunkSpaceThickness, bounds.Height - 2))
					{
						using (Graphics gBitmap = Graphics.FromImage(bm))
						{
							UxThemeUtilities.DrawThemeBackground(themeHandle, gBitmap, Convert.ToInt32(UxThemePart.PP_CHUNK), 0, new Rectangle(0, 0, ProgressBarRenderer.ChunkThickness, bm.Height));
						}
						bounds.Y += 1;
						for (int x = 4; x < bounds.Width; x += bm.Width)
						{
							int drewX = bounds.X + x;
							g.DrawImage(bm, drewX, bounds.Y);
						}
					}
				}
			}
			else
			{
				RenderNonThemed(g, bounds);
			}
		}

		private void RenderNonThemed(Graphics g, Rectangle bounds)
		{
			g.FillRectangle(SystemBrushes.Highlight, bounds);
		}

		private static TextureGlyph _marqueeTg;
		public static TextureGlyph MarqueeTg
		{
			get
			{
				if (_marqueeTg == null)
				{
					_marqueeTg = new TextureGlyph(Properties.Resources.Marquee, new Padding(0, 9, 0, 5));
				}
				return _marqueeTg;
			}
		}
	}
}
