using System;
using Elegant.Ui.CommonFiles;
using System.Drawing;
using System.Windows.Forms;

namespace Elegant.Ui.Common.Theme.System
{
	[Serializable]
	public class HorizontalScrollBarPreviousNormalTrackGlyph : Glyph
	{
		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(control, "SCROLLBAR");
			if (hTheme != IntPtr.Zero)
			{
				// Same path as the pressed track, but with the Normal state. Bounds are mapped
				// through RectangleToWindowfulParent first.
				// Part 4 is SBP_LOWERTRACKHORZ in the SCROLLBAR theme class.
				UxThemeUtilities.DrawThemeBackground(hTheme, g, 4, Convert.ToInt32(UxThemeState.Normal), Control.RectangleToWindowfulParent(control, bounds));
				return;
			}
			RenderNonThemed(g, bounds);
		}

		/// <summary>
		/// Used when there is no SCROLLBAR theme handle. This blends the two lightest control
		/// colours, so it reads lighter than the pressed variant.
		/// </summary>
		protected void RenderNonThemed(Graphics g, Rectangle bounds)
		{
			Color c1 = SystemColors.ControlLight;
			Color c2 = SystemColors.ControlLightLight;
			
			using (Brush b = GraphicsUtilities.GetBlendedBrush(c1, c2))
			{
				g.FillRectangle(b, bounds);
			}
		}
	}
}
