/*
 * Gives RadioButtonGlyphBase the hovered unchecked look: the UncheckedHot theme state, or
 * RadioButtonRenderer in UncheckedHot drawn at the top-left of the bounds with its own size.
 */
namespace Elegant.Ui.Common.Theme.System {
    using global::System;
    using global::System.Drawing;
    using global::System.Windows.Forms.VisualStyles;
    using global::System.Windows.Forms;

    [Serializable]
    public class RadioButtonGlyphUncheckedHovered : RadioButtonGlyphBase {
        protected override void RenderNonThemed(Graphics g, Rectangle bounds) {
            global::System.Windows.Forms.RadioButtonRenderer.DrawRadioButton(g, bounds.Location, RadioButtonState.UncheckedHot);
        }

        protected override UxThemeState ThemeState {
            get {
                return UxThemeState.UncheckedHot;
            }
        }
    }
}
