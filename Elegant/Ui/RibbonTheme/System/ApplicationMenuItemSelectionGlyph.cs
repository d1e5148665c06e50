/*
 * Paints the highlight behind a selected application menu item. It draws the MENU theme's hot
 * popup-item part when a theme handle exists, otherwise a flat MenuHighlight rectangle.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Security.Permissions;
using Elegant.Ui.Properties;

namespace Elegant.Ui.RibbonTheme.System
{
    [SerializableAttribute]
    public class ApplicationMenuItemSelectionGlyph : Glyph
    {
        public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
        {
            // A zero handle means no MENU theme could be opened, which routes drawing to the
            // overridable classic fallback.
            IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(control, "MENU");
            if (hTheme != IntPtr.Zero)
                UxThemeUtilities.DrawThemeBackground(hTheme, g, Convert.ToInt32(UxThemePart.MENU_POPUPITEM), Convert.ToInt32(UxThemeState.MPI_HOT), Control.RectangleToWindowfulParent(control, bounds));
            else
                RenderNonThemed(g, bounds);
        }

        /// <summary>
        /// The fallback fills the whole bounds with no border, so subclasses can override it to add
        /// one.
        /// </summary>
        protected virtual void RenderNonThemed(Graphics g, Rectangle bounds)
        {
            g.FillRectangle(SystemBrushes.MenuHighlight, bounds);
        }
    }
}
