/*
 * Draws a check-box image from the "BUTTON" visual-styles theme in a state chosen by each
 * subclass, passing a mirroring flag to the themed draw. Without a theme handle it calls
 * RenderNonThemed, which draws nothing unless overridden.
 */
namespace Elegant.Ui.Common.Theme.System {
	using global::System;
	using global::System.Windows.Forms;
	using global::System.Windows.Forms.VisualStyles;
	using global::System.Drawing;

	[Serializable]
	public abstract class CheckBoxGlyphBase : Glyph {
		public override void Render(Control control, Graphics g, Rectangle bounds, bool rtlCorrection) {
			IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(control, "BUTTON");
			if(hTheme != IntPtr.Zero) {
				// Mirroring stays on for every control except a ToggleButtonBase laid out right to
				// left.
				bool mirror = true;
				if(control is ToggleButtonBase) {
					mirror = control.RightToLeft != RightToLeft.Yes;
				}
				UxThemeUtilities.DrawThemeBackground(control, hTheme, g, Convert.ToInt32(UxThemePart.CheckBox),
					Convert.ToInt32(ThemeState), bounds, mirror);
			} else {
				RenderNonThemed(g, bounds);
			}
		}

		protected virtual void RenderNonThemed(Graphics g, Rectangle bounds) { }

		protected abstract UxThemeState ThemeState { get; }
	}
}
