/*
 * Paints a dialog launcher button. When a "TOOLBAR" theme handle exists it draws the theme's
 * button part in the subclass's state; otherwise it calls the subclass's RenderNonThemed. In both
 * cases the launcher image is then drawn over bounds. Subclasses pick the state, the fallback and
 * optionally the image.
 */
namespace Elegant.Ui.RibbonTheme.System {
    using global::System;
    using global::System.Drawing;
    using Mag = global::System.Windows.Forms;

    [Serializable]
    public abstract class DialogLauncherButtonGlyphBase : Glyph {
        protected abstract void RenderNonThemed(Graphics g, Rectangle bounds);

        protected abstract UxThemeState ThemeState {
            get;
        }

        public override void Render(Mag::Control control, Graphics g, Rectangle bounds, bool rtlCorrection) {
            IntPtr themeHandle = UxThemeHandleCache.GetThemeHandle(control, "TOOLBAR");
            if (themeHandle != IntPtr.Zero) {
                // Bounds pass through Control.RectangleToWindowfulParent for the theme call, while
                // the image below uses the untranslated bounds.
                UxThemeUtilities.DrawThemeBackground(
                    themeHandle,
                    g,
                    Convert.ToInt32(UxThemePart.Button),
                    Convert.ToInt32(ThemeState),
                    Control.RectangleToWindowfulParent(control, bounds)
                );
            } else {
                RenderNonThemed(g, bounds);
            }

            Bitmap image = this.DialogLauncherButtonImage;
            // The whole source image is scaled into bounds, so an image whose size differs from
            // bounds is stretched.
            g.DrawImage(image, bounds, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel);
        }

        protected virtual Bitmap DialogLauncherButtonImage {
            get {
                return Properties.Resources.DialogLauncherButtonNormal;
            }
        }

        /// <summary>
        /// Taken from the normal image, so a subclass that overrides the image does not change the
        /// reported size.
        /// </summary>
        public override Size DesiredSize {
            get {
                return Properties.Resources.DialogLauncherButtonNormal.Size;
            }
        }
    }
}
