/*
 * Paints the popup that opens from the quick access toolbar chevron. With a MENU theme it layers
 * the popup background and then the popup borders. Without one it chooses between a flat bordered
 * look and a classic raised 3D panel.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Elegant.Ui.Common.Theme.System;
using System.Resources;
using System.Security.Permissions;
using Elegant.Ui.Properties;

namespace Elegant.Ui.RibbonTheme.System
{
    [SerializableAttribute]
    public class RibbonQuickAccessToolbarShevronPopupGlyph : Glyph
    {
        public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
        {
            IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(control, "MENU");
            if (hTheme != IntPtr.Zero)
            {
                // The background is drawn before the borders so the borders stay visible on top;
                // both calls pass state 0.
                UxThemeUtilities.DrawThemeBackground(hTheme, g, Convert.ToInt32(UxThemePart.MENU_POPUPBACKGROUND), 0, Control.RectangleToWindowfulParent(control, bounds));
                UxThemeUtilities.DrawThemeBackground(hTheme, g, Convert.ToInt32(UxThemePart.MENU_POPUPBORDERS), 0, Control.RectangleToWindowfulParent(control, bounds));
            }
            else
                RenderNonThemed(control, g, bounds);
        }

        /// <summary>
        /// This runs when no MENU handle was obtained, but the branch depends on
        /// UxThemeUtilities.IsThemed(), which is checked separately.
        /// </summary>
        protected virtual void RenderNonThemed(Control control, Graphics g, Rectangle bounds)
        {
            if (UxThemeUtilities.IsThemed())
            {
                g.FillRectangle(SystemBrushes.Window, bounds);
                // The size shrinks by one because DrawRectangle covers width+1 by height+1 pixels,
                // which keeps the ControlDark frame inside bounds.
                bounds.Width -= 1;
                bounds.Height -= 1;
                g.DrawRectangle(SystemPens.ControlDark, bounds);
            }
            else
            {
                using (Brush brush = new SolidBrush(SystemColors.Control))
                    g.FillRectangle(brush, bounds);
                // In classic mode the Control fill is painted first, and the raised border is then
                // drawn over its edge.
                Border3DPainter.Draw(control, g, bounds, Border3DStyle.Raised);
            }
        }
    }
}
