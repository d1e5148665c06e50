/*
 * Draws a status-bar button background with the "TOOLBAR" theme's Button part in a subclass-chosen
 * state. Without a theme handle, subclasses draw it through RenderNonThemed.
 */
namespace Elegant.Ui.Grid.Theme.System {
	using global::System;
	using global::System.Windows.Forms;
	using global::System.Windows.Forms.VisualStyles;
	using global::System.Drawing;
	using global::System.Globalization;

	[Serializable]
	public abstract class StatusBarButtonGlyphBase : Glyph {
		public override void Render(Control control, Graphics g, Rectangle bounds, bool rtlCorrection) {
			IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(control, "TOOLBAR");

			if (hTheme != IntPtr.Zero) {

				UxThemeUtilities.DrawThemeBackground(hTheme, g, Convert.ToInt32((UxThemePart.Button)),
					Convert.ToInt32((this.ThemeState)), Elegant.Ui.Control.RectangleToWindowfulParent(control, bounds));
			} else {
				RenderNonThemed(g, bounds);
			}
		}

		protected abstract void RenderNonThemed(Graphics g, Rectangle bounds);
		protected abstract UxThemeState ThemeState { get; }
	}
}
