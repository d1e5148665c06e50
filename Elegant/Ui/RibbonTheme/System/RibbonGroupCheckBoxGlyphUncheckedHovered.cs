/*
 * Unchecked, hovered check box: it uses the unchecked-hot theme state when themed, and
 * CheckBoxRenderer's unchecked-hot state otherwise.
 */
namespace Elegant.Ui.RibbonTheme.System {
    using global::System;
    using global::System.Drawing;
    using global::System.Windows.Forms;
    using global::System.Windows.Forms.VisualStyles;

    [Serializable]
    public class RibbonGroupCheckBoxGlyphUncheckedHovered : RibbonGroupCheckBoxGlyphBase {
        protected override void RenderNonThemed(Graphics g, Rectangle bounds) {
            // Only the top-left corner of bounds is used, so the renderer's own glyph size
            // applies.
            CheckBoxRenderer.DrawCheckBox(g, bounds.Location, CheckBoxState.UncheckedHot);
        }

        protected override UxThemeState ThemeState {
            get {
                return UxThemeState.CBUncheckedHot;
            }
        }
    }
}
