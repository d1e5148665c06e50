/*
 * Gives the horizontal scroll bar's previous button its disabled look: the LeftDisabled theme
 * state, RightDisabled in right-to-left layout, and ButtonState.Inactive for non-themed drawing.
 */
namespace Elegant.Ui.Common.Theme.System {
    using global::System;
    using global::System.Windows.Forms;

    [Serializable]
    public class HorizontalScrollBarDisabledPreviousButtonGlyph : HorizontalScrollBarPreviousButtonBaseGlyph {
        protected override UxThemeState ThemeState {
            get {
                return UxThemeState.LeftDisabled;
            }
        }
        /// <summary>
        /// In right-to-left layout the previous button points right, so the mirrored state is used.
        /// </summary>
        protected override UxThemeState RtlThemeState {
            get {
                return UxThemeState.RightDisabled;
            }
        }
        protected override ButtonState ButtonState {
            get {
                return ButtonState.Inactive;
            }
        }
    }
}
