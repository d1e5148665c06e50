/*
 * Collapsed group in its dropped-down look: it uses the pressed push-button theme state when
 * themed and a pushed classic button when not, plus the base's contextual color overlay.
 */
namespace Elegant.Ui.RibbonTheme.System {
    using global::System;
    using global::System.Drawing;
    using Mag = global::System.Windows.Forms;

    [Serializable]
    public class RibbonGroupCollapsedGlyphDropDown : RibbonGroupCollapsedGlyphBase {
        protected override UxThemeState ThemeState {
            get {
                return UxThemeState.PBPressed;
            }
        }

        protected override Mag::ButtonState State {
            get {
                return Mag::ButtonState.Pushed;
            }
        }
    }
}
