/*
 * Gives the horizontal scroll bar's next button its normal look: the RightNormal theme state,
 * LeftNormal when mirrored for right-to-left layout, and ButtonState.Normal without themes.
 */
namespace Elegant.Ui.Common.Theme.System {
    using global::System;
    using global::System.Windows.Forms;

    [Serializable]
    public class HorizontalScrollBarNormalNextButtonGlyph : HorizontalScrollBarNextButtonBaseGlyph {
        protected override UxThemeState ThemeState {
            get {
                return UxThemeState.RightNormal;
            }
        }
        protected override UxThemeState RtlThemeState {
            get {
                return UxThemeState.LeftNormal;
            }
        }
        protected override ButtonState ButtonState {
            get {
                return ButtonState.Normal;
            }
        }
    }
}
