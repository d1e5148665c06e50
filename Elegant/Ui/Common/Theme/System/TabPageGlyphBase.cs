/*
 * Paints a tab page body. It draws an upright page, with no line along its top edge, into an
 * off-screen bitmap, then flips or rotates the bitmap to match the placement a subclass reports.
 * DrawTabPage has two styles. The themed style is a Window-colored fill framed in ControlDark on
 * the left, bottom and right. The classic style is a Control fill with a three-dimensional border.
 * A page only one pixel wide or high is filled solid in either style. DrawTabPage is public and
 * static and can be called without an instance.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Elegant.Ui.Common.Theme.System
{
	/// <summary>
	/// Represents the theme glyph of the tab page.
	/// </summary>
	[Serializable()]
	public abstract class TabPageGlyphBase : Glyph
	{
		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			Size bufferSize;

			// For side placements the buffer swaps width and height so the page can be drawn
			// upright and turned afterwards. For example, a 100x50 page placed Left is drawn into
			// a 50x100 buffer, and Rotate90FlipX turns it back to 100x50.
			if (TabsPlacement == TabsPlacement.Top || TabsPlacement == TabsPlacement.Bottom)
			{
				bufferSize = bounds.Size;
			}
			else
			{
				bufferSize = new Size(bounds.Height, bounds.Width);
			}

			using (Bitmap buffer = new Bitmap(bufferSize.Width, bufferSize.Height))
			{
				using (Graphics bufferGraphics = Graphics.FromImage(buffer))
				{
					DrawTabPage(control, bufferGraphics, new Rectangle(Point.Empty, bufferSize));
				}

				// Top needs no transform. Bottom uses Rotate180FlipX, which amounts to a vertical
				// flip and moves the open edge to the bottom. Left and Right rotate a quarter
				// turn, with Left also mirrored.
				switch (TabsPlacement)
				{
					case TabsPlacement.Bottom:
						buffer.RotateFlip(RotateFlipType.Rotate180FlipX);
						break;
					case TabsPlacement.Left:
						buffer.RotateFlip(RotateFlipType.Rotate90FlipX);
						break;
					case TabsPlacement.Right:
						buffer.RotateFlip(RotateFlipType.Rotate90FlipNone);
						break;
				}

				g.DrawImageUnscaledAndClipped(buffer, bounds);
			}
		}

		protected abstract TabsPlacement TabsPlacement { get; }

		public static void DrawTabPage(global::System.Windows.Forms.Control control, Graphics bufferGraphics, Rectangle bufferBounds)
		{
			IntPtr themeHandle = UxThemeHandleCache.GetThemeHandle(control, "TAB");

			if (themeHandle != IntPtr.Zero)
			{
				// A one-pixel dimension has no room for both a fill and a border, so it is filled
				// solid in the border color instead.
				if (bufferBounds.Height == 1 || bufferBounds.Width == 1)
				{
					using (Brush brush = new SolidBrush(SystemColors.ControlDark))
					{
						bufferGraphics.FillRectangle(brush, bufferBounds);
					}
					
					return;
				}

				using (Brush brush = new SolidBrush(SystemColors.Window))
				{
					bufferGraphics.FillRectangle(brush, bufferBounds);
				}

				// No top line is drawn, which leaves open the edge that meets the tabs.
				bufferGraphics.DrawLine(SystemPens.ControlDark, bufferBounds.Left, bufferBounds.Top, bufferBounds.Left, bufferBounds.Bottom - 1);
				bufferGraphics.DrawLine(SystemPens.ControlDark, bufferBounds.Left, bufferBounds.Bottom - 1, bufferBounds.Right - 1, bufferBounds.Bottom - 1);
				bufferGraphics.DrawLine(SystemPens.ControlDark, bufferBounds.Right - 1, bufferBounds.Bottom - 1, bufferBounds.Right - 1, bufferBounds.Top);

				return;
			}

			// The classic style handles a one-pixel dimension the same way, but with the highlight
			// color.
			if (bufferBounds.Height == 1 || bufferBounds.Width == 1)
			{
				bufferGraphics.FillRectangle(SystemBrushes.ControlLightLight, bufferBounds);
				return;
			}

			using (Brush brush = new SolidBrush(SystemColors.Control))
			{
				bufferGraphics.FillRectangle(brush, bufferBounds);
			}

			using (Pen pen = new Pen(SystemColors.ControlLightLight, 1))
			{
				// Classic border: a highlight on the left, a ControlDark inner shadow one pixel
				// inside the right and bottom, and a ControlDarkDark outer shadow on the right and
				// bottom edges.
				bufferGraphics.DrawLine(pen, bufferBounds.Left, bufferBounds.Top, bufferBounds.Left, bufferBounds.Bottom - 2);
			}

			using (Pen pen = new Pen(SystemColors.ControlDark, 1))
			{
				bufferGraphics.DrawLine(pen, bufferBounds.Right - 2, bufferBounds.Top + 1, bufferBounds.Right - 2, bufferBounds.Bottom - 2);
				bufferGraphics.DrawLine(pen, bufferBounds.Left + 1, bufferBounds.Bottom - 2, bufferBounds.Right - 2, bufferBounds.Bottom - 2);
			}

			using (Pen pen = new Pen(SystemColors.ControlDarkDark, 1))
			{
				bufferGraphics.DrawLine(pen, bufferBounds.Right - 1, bufferBounds.Top, bufferBounds.Right - 1, bufferBounds.Bottom - 1);
				bufferGraphics.DrawLine(pen, bufferBounds.Left, bufferBounds.Bottom - 1, bufferBounds.Right - 1, bufferBounds.Bottom - 1);
			}
		}
	}

	/// <summary>
	/// Represents the theme glyph of the bottom tab page.
	/// </summary>
	[Serializable()]
	public class TabPageBottomGlyph : TabPageGlyphBase
	{
		/// <summary>
		/// Bottom placement reuses the upright drawing, flipped vertically by Render.
		/// </summary>
		protected override TabsPlacement TabsPlacement { get { return TabsPlacement.Bottom; } }
	}
}
