/*
 * Draws the submenu arrow of an application menu drop-down. With a MENU theme it draws the themed
 * popup-submenu part in its normal state; otherwise it falls back to bitmaps that reflect focus
 * and popup state.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using Elegant.Ui.Properties;

namespace Elegant.Ui.RibbonTheme.System
{
    [SerializableAttribute]
    public class ApplicationMenuDropDownArrowGlyphNormal : Glyph
    {
        public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
        {
            IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(control, "MENU");
            if (hTheme != IntPtr.Zero)
                UxThemeUtilities.DrawThemeBackground(hTheme, g, Convert.ToInt32(UxThemePart.MENU_POPUPSUBMENU), Convert.ToInt32(UxThemeState.MSM_NORMAL), Control.RectangleToWindowfulParent(control, bounds));
            else
                RenderNonThemed(g, bounds, control);
        }

        protected virtual void RenderNonThemed(Graphics g, Rectangle bounds, Control control)
        {
            // The cast requires the control to be a DropDown; any other control throws
            // InvalidCastException here.
            DropDown ddl = (DropDown)control;
            // The selected arrow is shown while the drop-down has focus or its popup is open. The
            // image is drawn at its own size, anchored at the top-left of bounds.
            g.DrawImage(ddl.Focused || ddl.IsPopupOpen ? Resources.PopupMenuDropDownArrowSelected : Resources.PopupMenuDropDownArrowNormal, bounds.Location);
        }
    }
}
