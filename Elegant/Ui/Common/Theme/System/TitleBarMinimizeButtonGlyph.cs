/*
 * Title-bar minimize button glyph: it supplies the Minimize caption button and MinimizeButton
 * theme part. On both Graphics and HDC rendering paths it shifts the bounds one unit right when
 * theming is off.
 */
namespace Elegant.Ui.Common.Theme.System {
	using global::System;
	using global::System.Windows.Forms;
	using global::System.Drawing;

	[Serializable]
	public class TitleBarMinimizeButtonGlyph : TitleBarButtonGlyphBase {
		public override void Render(Control control, Graphics g, Rectangle bounds, bool rtlCorrection) {
			// bounds is a struct parameter, so the shift changes only this call's copy and not the
			// caller's rectangle.
			if(!UxThemeUtilities.IsThemed()) {
				// hack : ControlPaint.DrawCaptionButton is not well align
				bounds.X += 1;
			}
			base.Render(control, g, bounds, rtlCorrection);
		}
		/// <summary>
		/// The same shift is repeated here so the HDC path lines up with the Graphics path.
		/// </summary>
		public override void Render(Control control, IntPtr hdc, Rectangle bounds) {
			if(!UxThemeUtilities.IsThemed()) {
				// hack : ControlPaint.DrawCaptionButton is not well align
				bounds.X += 1;
			}
			base.Render(control, hdc, bounds);
		}

		protected override CaptionButton CaptionButtonType {
			get { return CaptionButton.Minimize; }
		}
		protected override UxThemePart ThemePart {
			get { return UxThemePart.MinimizeButton; }
		}
	}
}
