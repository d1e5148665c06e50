/*
 * Close variant of the MDI button glyph. Both Render overloads shift bounds one pixel left when
 * visual styles are off, then pass the call to the base drawing.
 */
namespace Elegant.Ui.RibbonTheme.System {
    using global::System;
    using global::System.Drawing;
    using global::System.Windows.Forms;

    [Serializable]
    public class RibbonMdiCloseButtonGlyph : RibbonMdiButtonGlyphBase {
        public override void Render(Control control, Graphics g, Rectangle bounds, bool rtlCorrection) {
            if (!UxThemeUtilities.IsThemed()) {
                // Rectangle is a struct passed by value, so this shift changes only what is handed
                // to the base, not the caller's rectangle.
                bounds.X -= 1;
            }
            base.Render(control, g, bounds, rtlCorrection);
        }

        public override void Render(Control control, IntPtr hdc, Rectangle bounds) {
            if (!UxThemeUtilities.IsThemed()) {
                bounds.X -= 1;
            }
            base.Render(control, hdc, bounds);
        }

        protected override CaptionButton CaptionButtonType {
            get {
                return CaptionButton.Close;
            }
        }

        protected override UxThemePart ThemePart {
            get {
                return UxThemePart.WindowCloseButton;
            }
        }
    }
}
