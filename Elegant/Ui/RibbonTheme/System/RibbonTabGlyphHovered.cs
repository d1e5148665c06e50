/*
 * Hovered ribbon tab: the base drawing with the hot theme state, keeping the base's edge trims and
 * color overlay.
 */
namespace Elegant.Ui.RibbonTheme.System {
    using global::System;
    using global::System.Drawing;
    using global::System.Windows.Forms;

    [Serializable]
    public class RibbonTabGlyphHovered : RibbonTabGlyphBase {
        protected override UxThemeState ThemeState {
            get {
                return UxThemeState.TSHot;
            }
        }
    }
}
