/*
 * Disabled ribbon tab: it uses the disabled tab theme state, and its empty PaintContextualColor
 * leaves out the color overlay on both paths.
 */
namespace Elegant.Ui.RibbonTheme.System {
    using global::System;
    using global::System.Drawing;
    using global::System.Windows.Forms;

    [Serializable]
    public class RibbonTabGlyphDisabled : RibbonTabGlyphBase {
        protected override UxThemeState ThemeState {
            get {
                return UxThemeState.TSDisabled;
            }
        }

        protected override void PaintContextualColor(Graphics g, Rectangle bounds) {
        }
    }
}
