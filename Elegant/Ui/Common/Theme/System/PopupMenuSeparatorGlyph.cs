/*
 * Draws a popup-menu separator, using the MENU theme's separator part when themes are on, or
 * otherwise a plain Control-colored fill.
 */
namespace Elegant.Ui.Common.Theme.System {
    using global::System;
    using global::System.Drawing;
    using global::System.Windows.Forms;

    [Serializable]
    public class PopupMenuSeparatorGlyph : Glyph {
        public override void Render(Control control, Graphics g, Rectangle bounds, bool rtlCorrection) {
            IntPtr handle = UxThemeHandleCache.GetThemeHandle(control, "MENU");
            if(handle != IntPtr.Zero) {
                // State 0 is passed, and the bounds are converted into the coordinates of the
                // nearest parent that owns a window handle, which is where the theme draws.
                UxThemeUtilities.DrawThemeBackground(handle, g, Convert.ToInt32(UxThemePart.MenuItemSeparator), 0, Elegant.Ui.Control.RectangleToWindowfulParent(control, bounds));
            } else {
                this.RenderNonThemed(g, bounds);
            }
        }

        /// <summary>
        /// Subclasses can replace the fallback drawing used when no MENU theme is available.
        /// </summary>
        protected virtual void RenderNonThemed(Graphics g, Rectangle bounds) {
            g.FillRectangle(SystemBrushes.Control, bounds);
        }
    }
}
