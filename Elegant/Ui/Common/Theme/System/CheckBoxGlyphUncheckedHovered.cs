/*
 * Gives CheckBoxGlyphBase the hovered unchecked look: the UncheckedHot theme state, or
 * CheckBoxRenderer in the UncheckedHot state placed at the top-left of the bounds.
 */
namespace Elegant.Ui.Common.Theme.System {
    using global::System;
    using global::System.Drawing;
    using global::System.Windows.Forms.VisualStyles;

    [Serializable]
    public class CheckBoxGlyphUncheckedHovered : CheckBoxGlyphBase {
        protected override void RenderNonThemed(Graphics g, Rectangle bounds) {
            global::System.Windows.Forms.CheckBoxRenderer.DrawCheckBox(g, bounds.Location, CheckBoxState.UncheckedHot);
        }

        protected override UxThemeState ThemeState {
            get {
                return UxThemeState.UncheckedHot;
            }
        }
    }
}
