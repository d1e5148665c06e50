/*
 * Indeterminate, hovered check box: it uses the mixed-hot theme state when themed, and
 * CheckBoxRenderer's mixed-hot state otherwise.
 */
namespace Elegant.Ui.RibbonTheme.System {
    using global::System;
    using global::System.Drawing;
    using global::System.Windows.Forms;
    using global::System.Windows.Forms.VisualStyles;

    [Serializable]
    public class RibbonGroupCheckBoxGlyphIndeterminatedHovered : RibbonGroupCheckBoxGlyphBase {
        protected override void RenderNonThemed(Graphics g, Rectangle bounds) {
            // Only the top-left corner of bounds is used, so the renderer's own glyph size
            // applies.
            CheckBoxRenderer.DrawCheckBox(g, bounds.Location, CheckBoxState.MixedHot);
        }

        protected override UxThemeState ThemeState {
            get {
                return UxThemeState.CBMixedHot;
            }
        }
    }
}
