/*
 * Draws the pressed track segment of a horizontal scroll bar. With a SCROLLBAR theme handle it
 * draws the themed SBP_LOWERTRACKHORZ part in the Pressed state; without one it fills the bounds
 * with a brush blended from black and ControlDarkDark.
 */
using System;
using System.Drawing;
using Elegant.Ui.CommonFiles;
using System.Windows.Forms;

namespace Elegant.Ui.Common.Theme.System
{
	[Serializable]
	public class HorizontalScrollBarPreviousPressedTrackGlyph : Glyph
	{
		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(control, "SCROLLBAR");
			if (hTheme != IntPtr.Zero)
			{
				UxThemeUtilities.DrawThemeBackground(hTheme, g, Convert.ToInt32(UxThemePart.SBP_LOWERTRACKHORZ), Convert.ToInt32(UxThemeState.Pressed), Control.RectangleToWindowfulParent(control, bounds));
				return;
			}

			RenderNonThemed(g, bounds);
		}

		protected void RenderNonThemed(Graphics g, Rectangle bounds)
		{
			Color c1 = Color.Black;
			Color c2 = SystemColors.ControlDarkDark;
			
			// The using block disposes the brush after the single fill.
			using (Brush b = GraphicsUtilities.GetBlendedBrush(c1, c2))
			{
				g.FillRectangle(b, bounds);
			}
		}
	}
}
