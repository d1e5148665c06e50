/*
 * Gives ButtonGlyphBase the default push-button look: the Default theme state, and a
 * ButtonRenderer call with PushButtonState.Default for the non-themed drawing.
 */
namespace Elegant.Ui.Common.Theme.System {
    using global::System;
    using global::System.Drawing;
    using global::System.Windows.Forms;
    using global::System.Windows.Forms.VisualStyles;

    [Serializable]
    public class ButtonGlyphDefault : ButtonGlyphBase {
        protected override void RenderNonThemed(Graphics g, Rectangle bounds) {
            global::System.Windows.Forms.ButtonRenderer.DrawButton(g, bounds, PushButtonState.Default);
        }

        protected override UxThemeState ThemeState {
            get {
                return UxThemeState.Default;
            }
        }
    }
}
