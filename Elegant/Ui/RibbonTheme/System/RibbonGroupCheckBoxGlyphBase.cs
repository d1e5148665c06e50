/*
 * Draws a ribbon group check box through the "BUTTON" theme's check box part, in the state a
 * subclass supplies. It passes the control and the raw bounds. When no theme handle exists it
 * calls RenderNonThemed instead.
 */
namespace Elegant.Ui.RibbonTheme.System {
    using global::System;
    using global::System.Drawing;
    using global::System.Windows.Forms;
    using global::System.Windows.Forms.VisualStyles;

    [Serializable]
    public abstract class RibbonGroupCheckBoxGlyphBase : Glyph {
        protected abstract UxThemeState ThemeState {
            get;
        }

        public override void Render(Control control, Graphics g, Rectangle bounds, bool rtlCorrection) {
            IntPtr themeHandle = UxThemeHandleCache.GetThemeHandle(control, "BUTTON");
            if (themeHandle != IntPtr.Zero) {
                // The mirror flag follows rtlCorrection, so the glyph is mirrored only when the
                // caller asks for right-to-left correction.
                bool mirrorImage = rtlCorrection;
                UxThemeUtilities.DrawThemeBackground(control, themeHandle, g, Convert.ToInt32(UxThemePart.CheckBox), Convert.ToInt32(ThemeState), bounds, mirrorImage);
            } else {
                RenderNonThemed(g, bounds);
            }
        }

        /// <summary>
        /// Draws nothing by default, so an unthemed subclass without an override leaves the area
        /// empty.
        /// </summary>
        protected virtual void RenderNonThemed(Graphics g, Rectangle bounds) {
        }
    }
}
