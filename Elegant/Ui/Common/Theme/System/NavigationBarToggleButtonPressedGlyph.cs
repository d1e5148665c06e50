/*
 * Paints the pressed navigation bar toggle button as a MENU theme item in its Hovered state, or
 * fills it with the menu highlight brush when unthemed.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Elegant.Ui.CommonFiles;

namespace Elegant.Ui.Common.Theme.System
{
	[Serializable]
	public class NavigationBarToggleButtonPressedGlyph : Glyph
	{
		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(control, "MENU");
			if (hTheme != IntPtr.Zero)
			{
				UxThemeUtilities.DrawThemeBackground(hTheme, g, Convert.ToInt32(UxThemePart.MENUITEM), Convert.ToInt32(UxThemeState.Hovered), Control.RectangleToWindowfulParent(control, bounds));
				return;
			}

			RenderNonThemed(g, bounds);
		}

		/// <summary>
		/// Virtual, so derived glyphs can replace only the unthemed fill.
		/// </summary>
		protected virtual void RenderNonThemed(Graphics g, Rectangle bounds)
		{
			g.FillRectangle(SystemBrushes.MenuHighlight, bounds);
		}
	}
}
