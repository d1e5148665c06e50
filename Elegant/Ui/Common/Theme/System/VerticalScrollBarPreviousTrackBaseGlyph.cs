/*
 * Draws the upper track area of a vertical scroll bar with the "SCROLLBAR" theme, in a state
 * chosen by each subclass. Without a theme handle, subclasses draw it themselves through
 * RenderNonThemed. For right-to-left controls that fallback is shifted by the RTL correction
 * offset.
 */
namespace Elegant.Ui.Common.Theme.System {
	using global::System;
	using global::System.Windows.Forms;
	using global::System.Windows.Forms.VisualStyles;
	using global::System.Drawing;

	[Serializable]
	public abstract class VerticalScrollBarPreviousTrackBaseGlyph : Glyph {
		public override void Render(Control control, Graphics g, Rectangle bounds, bool rtlCorrection) {
			IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(control, "SCROLLBAR");
			if (hTheme != IntPtr.Zero) {
				UxThemeUtilities.DrawThemeBackground(hTheme, g,
					Convert.ToInt32((UxThemePart.PreviousTrackVertical)),
					Convert.ToInt32((this.ThemeState)), Elegant.Ui.Control.RectangleToWindowfulParent(control, bounds));
			} else {
				//	rtl correction
				if(control.RightToLeft == RightToLeft.Yes) {
					// Shifts the transform before the fallback drawing; the matching negative
					// shift below restores it, so the two must stay paired.
					g.TranslateTransform(Elegant.Ui.Control.RtlCorrectionOffset, 0);
				}

				RenderNonThemed(g, bounds);

				//	rtl correction
				if(control.RightToLeft == RightToLeft.Yes) {
					g.TranslateTransform(-Elegant.Ui.Control.RtlCorrectionOffset, 0);
				}
			}
		}

		protected abstract void RenderNonThemed(Graphics g, Rectangle bounds);
		protected abstract UxThemeState ThemeState { get; }
	}
}
