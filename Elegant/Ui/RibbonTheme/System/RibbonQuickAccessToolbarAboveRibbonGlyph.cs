/*
 * Glyph for the quick access toolbar above the ribbon; it overrides Render with an empty body, so
 * nothing is painted.
 */
namespace Elegant.Ui.RibbonTheme.System {
    using global::System;
    using global::System.Drawing;
    using global::System.Windows.Forms;

    [Serializable]
    public class RibbonQuickAccessToolbarAboveRibbonGlyph : TextureGlyph {
        public override void Render(Control control, Graphics g, Rectangle bounds, bool rtlCorrection) {
        }
    }
}
