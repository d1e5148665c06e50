using System.Drawing;
using System.Windows.Forms;

namespace Elegant.Ui.RibbonTheme.System
{
	/// <summary>
	/// Application menu drop down arrow glyph in disabled state.
	/// </summary>
	[global::System.Serializable()]
	public class ApplicationMenuDropDownArrowGlyphDisabled : Glyph
	{
		/// <summary>
		/// Paints themed or non themed application menu drop down arrow in disabled state.
		/// </summary>
		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			global::System.IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(control, "MENU");
			if (hTheme != global::System.IntPtr.Zero)
			{
				// Draws the submenu arrow in the disabled theme state.
				UxThemeUtilities.DrawThemeBackground(hTheme, g,
					global::System.Convert.ToInt32(UxThemePart.MENU_POPUPSUBMENU),
					global::System.Convert.ToInt32(UxThemeState.MSM_DISABLED),
					Control.RectangleToWindowfulParent(control, bounds));
			}
			else
			{
				// Draw non themed background.
				RenderNonThemed(g, bounds);
			}
		}

		protected virtual void RenderNonThemed(Graphics g, Rectangle bounds)
		{
			// The bitmap is drawn at its own size at the bounds origin and is not scaled to fit
			// the bounds.
			g.DrawImage(global::Elegant.Ui.Properties.Resources.PopupMenuDropDownArrowDisabled, bounds.Location);
		}
	}
}
