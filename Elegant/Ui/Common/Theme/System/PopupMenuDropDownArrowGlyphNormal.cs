/*
 * Draws the submenu arrow of a popup menu drop-down. When themed, it draws the menu theme's popup
 * submenu part in its normal state. Otherwise it draws one of two bitmaps, chosen from the
 * control's focus and popup state.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Xml.Serialization;

using Elegant.Ui.Properties;
using Elegant.Ui.Types;
using Elegant.Ui.Native;

namespace Elegant.Ui.Common.Theme.System
{
    #region Theme: System / Glyph: PopupMenusDropDownArrowGlyphNormal

    [Serializable]
    public class PopupMenuDropDownArrowGlyphNormal : Glyph
    {
        #region Methods

        public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
        {

            IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(control, WinApi.VSCLASS_MENU);
            if (hTheme != IntPtr.Zero)
            {
                UxThemeUtilities.DrawThemeBackground(hTheme, g, Convert.ToInt32(UxThemePart.MENU_POPUPSUBMENU),
                    Convert.ToInt32(UxThemeState.MENU_NORMAL), Control.RectangleToWindowfulParent(control, bounds));
            }
            else
            {
                this.RenderNonThemed(g, bounds, control);
            }
        }

        /// <summary>
        /// The control must be a DropDown, and any other control makes the cast throw
        /// InvalidCastException. The bitmap is drawn at bounds.Location at its own size, so the
        /// width and height of bounds are ignored.
        /// </summary>
        protected virtual void RenderNonThemed(Graphics g, Rectangle bounds, global::System.Windows.Forms.Control control)
        {
            DropDown dropDown = (DropDown)control;
            // The selected bitmap is used when the control is focused or its popup is open. The
            // normal bitmap is used only when neither holds.
            g.DrawImage(dropDown.Focused || dropDown.IsPopupOpen ? Resources.PopupMenuDropDownArrowSelected : Resources.PopupMenuDropDownArrowNormal, bounds.Location);
        }
        #endregion
    }
    #endregion
}
