/*
 * Disabled dialog launcher: it uses the disabled theme state and the disabled image, and draws no
 * background when unthemed.
 */
namespace Elegant.Ui.RibbonTheme.System {
    using global::System;
    using global::System.Drawing;

    [Serializable]
    public class DialogLauncherButtonGlyphDisabled : DialogLauncherButtonGlyphBase {
        /// <summary>
        /// Draws nothing, so without a theme only the disabled image appears.
        /// </summary>
        protected override void RenderNonThemed(Graphics g, Rectangle bounds) {
        }

        protected override UxThemeState ThemeState {
            get {
                return UxThemeState.TSDisabled;
            }
        }

        protected override Bitmap DialogLauncherButtonImage {
            get {
                return Properties.Resources.DialogLauncherButtonDisabled;
            }
        }
    }
}
