/*
 * Draws a vertical scroll-bar thumb using the "SCROLLBAR" theme. On the Graphics path it falls
 * back to ControlPaint when no theme is available, and on the HDC path to a Win32 frame control.
 * Subclasses choose a theme state and a classic button state; the hovered subclass uses Hot and
 * Normal.
 */
namespace Elegant.Ui.Common.Theme.System {
	using global::System;
	using global::System.Windows.Forms;
	using global::System.Windows.Forms.VisualStyles;
	using global::System.Drawing;
	using global::System.Globalization;

	[Serializable]
	public abstract class VerticalScrollBarThumbBaseGlyph : Glyph {
		public override void Render(Control control, Graphics g, Rectangle bounds, bool rtlCorrection) {
			IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(control, "SCROLLBAR");
			if (hTheme != IntPtr.Zero) {

				UxThemeUtilities.DrawThemeBackground(hTheme, g,
					Convert.ToInt32((UxThemePart.ThumbButtonVertical)),
					Convert.ToInt32((this.ThemeState)), Elegant.Ui.Control.RectangleToWindowfulParent(control, bounds));
			} else {
				// rtl correction
				if (control.RightToLeft == RightToLeft.Yes) {
					// The fallback is shifted for right-to-left controls and shifted back
					// afterwards, so the caller's transform is unchanged.
					g.TranslateTransform(Elegant.Ui.Control.RtlCorrectionOffset, 0);
				}
				// ButtonState is used only here; the HDC path ignores it, so hovered and normal
				// thumbs look alike there without a theme.
				ControlPaint.DrawButton(g, bounds, this.ButtonState);
				// rtl correction
				if (control.RightToLeft == RightToLeft.Yes) {
					g.TranslateTransform(-Elegant.Ui.Control.RtlCorrectionOffset, 0);
				}
			}
		}
		public override void Render(Control control, IntPtr hdc, Rectangle bounds) {
			IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(control, "SCROLLBAR");
			// The same RECT, built straight from bounds without conversion to parent coordinates,
			// is passed by reference for both rectangle arguments.
			WinApi.RECT rect = new WinApi.RECT(bounds);
			if (hTheme != IntPtr.Zero) {
				UxThemeUtilities.DrawThemeBackground(hTheme, hdc,
					Convert.ToInt32((UxThemePart.ThumbButtonVertical)),
					Convert.ToInt32((this.ThemeState)), ref rect, ref rect);
			} else {
				// The frame-control type and state are fixed values, so every subclass looks the
				// same on this path.
				WinApi.DrawFrameControl(hdc, ref rect, 4, 16);
			}
		}

		protected abstract UxThemeState ThemeState { get; }
		protected abstract ButtonState ButtonState { get; }
	}
	/// <summary>
	/// Hovered thumb: Hot in themed drawing, Normal button state in the classic fallback.
	/// </summary>
	[Serializable]
	public class VerticalScrollBarHoveredThumbGlyph : VerticalScrollBarThumbBaseGlyph {
		protected override UxThemeState ThemeState {
			get { return UxThemeState.Hot; }
		}
		protected override ButtonState ButtonState {
			get { return ButtonState.Normal; }
		}
	}
}
