/*
 * Base for MDI caption button glyphs. Subclasses name the caption button kind and the theme part.
 * Two helpers translate the library's unqualified ButtonState into a Windows Forms button state
 * and into a theme state.
 */
namespace Elegant.Ui.RibbonTheme.System {
    using global::System;
    using global::System.Drawing;
    using Mag = global::System.Windows.Forms;

    [Serializable]
    public abstract class RibbonMdiButtonGlyphBase : Glyph {
        protected abstract Mag::CaptionButton CaptionButtonType {
            get;
        }

        protected abstract UxThemePart ThemePart {
            get;
        }

        /// <summary>
        /// Hot maps to Normal because the Windows Forms ButtonState enum has no hover value, and
        /// Pressed maps to Pushed. Any other value becomes Inactive.
        /// </summary>
        private static Mag::ButtonState GetButtonState(ButtonState state) {
            switch (state) {
            case ButtonState.Normal:
            case ButtonState.Hot:
                return Mag::ButtonState.Normal;
            case ButtonState.Pressed:
                return Mag::ButtonState.Pushed;
            default:
                return Mag::ButtonState.Inactive;
            }
        }

        /// <summary>
        /// Normal, Hot and Pressed each get their own SB state; every other value falls through to
        /// SBDisabled.
        /// </summary>
        private static UxThemeState GetThemeState(ButtonState state) {
            switch (state) {
            case ButtonState.Normal:
                return UxThemeState.SBNormal;
            case ButtonState.Hot:
                return UxThemeState.SBHot;
            case ButtonState.Pressed:
                return UxThemeState.SBPushed;
            default:
                return UxThemeState.SBDisabled;
            }
        }
    }
}
