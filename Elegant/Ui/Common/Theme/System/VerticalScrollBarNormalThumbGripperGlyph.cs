/*
 * Draws the vertical scroll bar thumb gripper in its normal state using the scroll bar theme.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Xml.Serialization;

using Elegant.Ui.Types;
using Elegant.Ui.Native;

namespace Elegant.Ui.Common.Theme.System
{
    #region Theme: System / Glyph: VerticalScrollBarNormalThumbGripper

    [Serializable]
    public class VerticalScrollBarNormalThumbGripperGlyph : Glyph
    {
        #region Methods

        public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
        {
            IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(control, WinApi.VSCLASS_SCROLLBAR);
            // Without a scroll bar theme handle nothing is drawn, since there is no non-themed
            // branch. The bounds are converted through Control.RectangleToWindowfulParent before
            // the themed draw.
            if (hTheme != IntPtr.Zero)
            {
                UxThemeUtilities.DrawThemeBackground(hTheme, g, Convert.ToInt32(UxThemePart.SBP_GRIPPERVERT),
                    Convert.ToInt32(UxThemeState.SCRBS_NORMAL), Control.RectangleToWindowfulParent(control, bounds));
            }
        }
        #endregion
    }
    #endregion
}
