/*
 * Unchecked, pressed radio button: it uses the unchecked-pressed theme state when themed, and
 * RadioButtonRenderer's unchecked-pressed state otherwise.
 */
namespace Elegant.Ui.RibbonTheme.System {
    using global::System;
    using global::System.Drawing;
    using global::System.Windows.Forms;
    using global::System.Windows.Forms.VisualStyles;

    [Serializable]
    public class RibbonGroupRadioButtonGlyphUncheckedPressed : RibbonGroupRadioButtonGlyphBase {
        protected override void RenderNonThemed(Graphics g, Rectangle bounds) {
            // Only the top-left corner of bounds is used, so the renderer's own glyph size
            // applies.
            RadioButtonRenderer.DrawRadioButton(g, bounds.Location, RadioButtonState.UncheckedPressed);
        }

        protected override UxThemeState ThemeState {
            get {
                return UxThemeState.RBUncheckedPressed;
            }
        }
    }
}
