/*
 * Gives the vertical scroll bar thumb its pressed look: the Pressed theme state, and
 * ButtonState.Normal for the non-themed drawing.
 */
namespace Elegant.Ui.Common.Theme.System {
    using global::System;
    using global::System.Windows.Forms;

    [Serializable]
    public class VerticalScrollBarPressedThumbGlyph : VerticalScrollBarThumbBaseGlyph {
        protected override UxThemeState ThemeState {
            get {
                return UxThemeState.Pressed;
            }
        }
        protected override ButtonState ButtonState {
            get {
                return ButtonState.Normal;
            }
        }
    }
}
