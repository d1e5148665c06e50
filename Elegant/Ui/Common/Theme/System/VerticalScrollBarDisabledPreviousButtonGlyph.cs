/*
 * Gives the vertical scroll bar's previous button its disabled look: the UpDisabled theme state
 * and ButtonState.Inactive without themes.
 */
namespace Elegant.Ui.Common.Theme.System {
    using global::System;
    using global::System.Windows.Forms;

    [Serializable]
    public class VerticalScrollBarDisabledPreviousButtonGlyph : VerticalScrollBarPreviousButtonBaseGlyph {
        protected override UxThemeState ThemeState {
            get {
                return UxThemeState.UpDisabled;
            }
        }

        protected override ButtonState ButtonState {
            get {
                return ButtonState.Inactive;
            }
        }
    }
}
