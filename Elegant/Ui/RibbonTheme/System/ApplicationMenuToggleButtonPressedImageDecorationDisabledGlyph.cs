/*
 * Paints the background square behind a checked toggle item's image when the item is disabled. It
 * uses the MENU theme's disabled check-background part, or a light fill with a dark one-pixel
 * frame when no theme is available.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using Elegant.Ui.Common.Theme.System;
using System.Resources;
using System.Security.Permissions;
using Elegant.Ui.Properties;

namespace Elegant.Ui.RibbonTheme.System
{
    [SerializableAttribute]
    public class ApplicationMenuToggleButtonPressedImageDecorationDisabledGlyph : Glyph
    {
        public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
        {
            IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(control, "MENU");
            if (hTheme != IntPtr.Zero)
                UxThemeUtilities.DrawThemeBackground(hTheme, g, Convert.ToInt32(UxThemePart.MENU_POPUPCHECKBACKGROUND), Convert.ToInt32(UxThemeState.MCB_DISABLED), Control.RectangleToWindowfulParent(control, bounds));
            else
                RenderNonThemed(g, bounds);
        }

        protected virtual void RenderNonThemed(Graphics g, Rectangle bounds)
        {
            g.FillRectangle(SystemBrushes.ControlLight, bounds);
            // DrawRectangle with a one-pixel pen covers width+1 by height+1 pixels. Shrinking
            // first keeps the frame inside the fill: for a 16x16 area the frame spans pixels 0
            // through 15.
            bounds.Width -= 1;
            bounds.Height -= 1;
            g.DrawRectangle(SystemPens.ControlDark, bounds);
        }
    }
}
