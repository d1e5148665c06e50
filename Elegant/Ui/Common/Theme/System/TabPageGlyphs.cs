/*
 * Tab page glyphs. TabPageRightGlyph only sets a right-hand tab placement for its base.
 * TabLineLeftGlyph fills the bounds with the control color. It then paints a tab page into an
 * offscreen bitmap one pixel wide and as tall as the bounds, and copies that single column to the
 * right edge of the bounds.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Forms.VisualStyles;

namespace Elegant.Ui.Common.Theme.System
{
	[Serializable]
	public class TabPageRightGlyph : TabPageGlyphBase
	{
		protected override TabsPlacement TabsPlacement
		{
			get { return TabsPlacement.Right; }
		}
	}

	[Serializable]
	public class TabLineLeftGlyph : Glyph
	{
		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			g.FillRectangle(SystemBrushes.Control, bounds);

			// The line is drawn at the origin of the buffer, not at the bounds position; a zero
			// bounds height makes the Bitmap constructor throw.
			Rectangle lineRect = new Rectangle(0, 0, 1, bounds.Height);
			using (Bitmap buffer = new Bitmap(lineRect.Width, lineRect.Height))
			{
				using (Graphics bufferG = Graphics.FromImage(buffer))
				{
					TabPageGlyphBase.DrawTabPage(control, bufferG, lineRect);		
				}
				// Moves the target to the last pixel column of the original bounds.
				bounds = new Rectangle(bounds.Right - 1, bounds.Top, 1, bounds.Height);
				g.DrawImageUnscaledAndClipped(buffer, bounds);
			}
		}
	}
}
