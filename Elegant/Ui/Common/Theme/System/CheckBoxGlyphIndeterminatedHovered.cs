/*
 * Gives CheckBoxGlyphBase the hovered indeterminate look: the IndeterminateHot theme state, or
 * CheckBoxRenderer in the MixedHot state drawn at the top-left of the bounds.
 */
namespace Elegant.Ui.Common.Theme.System {
    using global::System;
    using global::System.Drawing;
    using global::System.Windows.Forms.VisualStyles;

    [Serializable]
    public class CheckBoxGlyphIndeterminatedHovered : CheckBoxGlyphBase {
        protected override void RenderNonThemed(Graphics g, Rectangle bounds) {
            // Only the location of bounds is used; the renderer decides the glyph size.
            global::System.Windows.Forms.CheckBoxRenderer.DrawCheckBox(g, bounds.Location, CheckBoxState.MixedHot);
        }

        protected override UxThemeState ThemeState {
            get {
                return UxThemeState.IndeterminateHot;
            }
        }
    }
}
