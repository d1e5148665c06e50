/*
 * Supplies the normal checkmark for a pressed toggle item in a popup menu: the Normal theme state,
 * or the Checkmark bitmap drawn at its natural size at the top-left corner of the bounds.
 */
namespace Elegant.Ui.Common.Theme.System {
    using global::System;
    using global::System.Drawing;
    using global::System.Windows.Forms;

    [Serializable]
    public class PopupMenuToggleButtonPressedMarkImageNormalGlyph : PopupMenuToggleButtonPressedMarkImageGlyphBase {
        protected override void RenderNonThemed(Graphics g, Rectangle bounds, Control control) {
            g.DrawImage(Elegant.Ui.Properties.Resources.Checkmark, bounds.Location);
        }

        protected override UxThemeState ThemeState {
            get {
                return UxThemeState.Normal;
            }
        }
    }
}
