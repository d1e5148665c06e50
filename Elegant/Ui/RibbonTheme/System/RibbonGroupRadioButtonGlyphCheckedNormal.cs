/*
 * Checked, normal radio button: it uses the checked-normal theme state when themed, and
 * RadioButtonRenderer's checked-normal state otherwise.
 */
namespace Elegant.Ui.RibbonTheme.System {
    using global::System;
    using global::System.Drawing;
    using global::System.Windows.Forms;
    using global::System.Windows.Forms.VisualStyles;

    [Serializable]
    public class RibbonGroupRadioButtonGlyphCheckedNormal : RibbonGroupRadioButtonGlyphBase {
        protected override void RenderNonThemed(Graphics g, Rectangle bounds) {
            // Only the top-left corner of bounds is used, so the renderer's own glyph size
            // applies.
            RadioButtonRenderer.DrawRadioButton(g, bounds.Location, RadioButtonState.CheckedNormal);
        }

        protected override UxThemeState ThemeState {
            get {
                return UxThemeState.RBCheckedNormal;
            }
        }
    }
}
