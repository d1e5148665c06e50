/*
 * Paints a text box border with the combo box theme's border part, choosing the state from the
 * control's enabled, focus and hover status. When no such theme handle exists, it draws a sunken
 * 3D border instead.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Xml.Serialization;

using Elegant.Ui.Types;
using Elegant.Ui.Native;

namespace Elegant.Ui.Common.Theme.System
{
    #region Theme: System / Glyph: TextBoxBorder

    [Serializable]
    public class TextBoxBorderGlyph : Glyph
    {
        #region Methods

        public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
        {
            IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(control, WinApi.VSCLASS_COMBOBOX);
            if (hTheme != IntPtr.Zero)
            {
                UxThemeState themeState = UxThemeState.BorderNormal;

                // The control must cast to the unqualified Control type, which provides Hovered.
                // Any other control throws InvalidCastException here.
                Control baseControl = (Control)control;
            
                // The checks run in priority order: disabled beats focused, focused beats hovered,
                // and the normal state stays when none applies.
                if (!control.Enabled)
                    themeState = UxThemeState.ControlDisabled;
                else if (control.Focused)
                    themeState = UxThemeState.BorderFocused;
                else if (baseControl.Hovered == true)
                    themeState = UxThemeState.ControlHot;

                UxThemeUtilities.DrawThemeBackground(hTheme, g, Convert.ToInt32(UxThemePart.CP_BORDER),
                    Convert.ToInt32(themeState), Control.RectangleToWindowfulParent(control, bounds));
            }
            else
                Border3DPainter.Draw(control, g, bounds, Border3DStyle.Sunken);
        }
        #endregion
    }
    #endregion
}
