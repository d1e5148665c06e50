/*
 * Draws a push-button background through the visual-styles "BUTTON" theme, using a state chosen by
 * each subclass. Nothing is drawn for a control whose parent is a SplitButton while theming is on.
 * Without a theme handle it falls back to RenderNonThemed, which draws nothing unless overridden.
 */
namespace Elegant.Ui.Common.Theme.System {
	using global::System;
	using global::System.Windows.Forms;
	using global::System.Windows.Forms.VisualStyles;
	using global::System.Drawing;

	[Serializable]
	public abstract class ButtonGlyphBase : Glyph {
		public override void Render(Control control, Graphics g, Rectangle bounds, bool rtlCorrection) {
			//	If button is "fake" rendering is ignored.
			if(control.Parent is SplitButton && UxThemeUtilities.IsThemed()) {
				return;
			}

			// Bounds are converted to the windowed parent's coordinates before the themed draw;
			// the non-themed path uses them unchanged.
			IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(control, "BUTTON");
			if(hTheme != IntPtr.Zero) {
				UxThemeUtilities.DrawThemeBackground(hTheme, g, Convert.ToInt32(UxThemePart.Button),
					Convert.ToInt32(ThemeState), Elegant.Ui.Control.RectangleToWindowfulParent(control, bounds));
			} else {
				RenderNonThemed(g, bounds);
			}
		}

		protected virtual void RenderNonThemed(Graphics g, Rectangle bounds) { }

		protected abstract UxThemeState ThemeState { get; }
	}
}
