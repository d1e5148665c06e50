/*
 * Draws a ribbon group radio button through the "BUTTON" theme's radio part, in the subclass's
 * state. When no theme handle exists it calls RenderNonThemed, which is empty by default.
 */
namespace Elegant.Ui.RibbonTheme.System {
    using global::System;
    using global::System.Drawing;
    using global::System.Windows.Forms;
    using global::System.Windows.Forms.VisualStyles;

    [Serializable]
    public abstract class RibbonGroupRadioButtonGlyphBase : Glyph {
        protected abstract UxThemeState ThemeState {
            get;
        }

        public override void Render(Control control, Graphics g, Rectangle bounds, bool rtlCorrection) {
            IntPtr themeHandle = UxThemeHandleCache.GetThemeHandle(control, "BUTTON");
            if (themeHandle != IntPtr.Zero) {
                // The mirror flag is true for every RightToLeft value except Yes, including
                // Inherit; rtlCorrection is not consulted.
                bool mirrorImage = !(control.RightToLeft == RightToLeft.Yes);
                UxThemeUtilities.DrawThemeBackground(control, themeHandle, g, Convert.ToInt32(UxThemePart.RadioButton), Convert.ToInt32(ThemeState), bounds, mirrorImage);
            } else {
                RenderNonThemed(g, bounds);
            }
        }

        protected virtual void RenderNonThemed(Graphics g, Rectangle bounds) {
        }
    }
}
