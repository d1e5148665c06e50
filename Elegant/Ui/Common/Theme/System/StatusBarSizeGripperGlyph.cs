/*
 * Draws a status-bar size grip: the STATUS theme's SP_GRIPPER part with state 0 on converted
 * bounds, or, with no theme, ControlPaint.DrawSizeGrip.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Elegant.Ui.RibbonTheme.System;

namespace Elegant.Ui.Common.Theme.System
{
    [Serializable]
    public class StatusBarSizeGripperGlyph : Glyph
    {
        public override void Render( global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection )
        {
            IntPtr statusHandle = UxThemeHandleCache.GetThemeHandle( control, "STATUS" );
            if ( statusHandle != IntPtr.Zero )
            {
                UxThemeUtilities.DrawThemeBackground( statusHandle, g, Convert.ToInt32( UxThemePart.SP_GRIPPER ), 0, Control.RectangleToWindowfulParent( control, bounds ) );
            }
            else
            {
                RenderNonThemed( g, bounds );
            }
        }

        protected void RenderNonThemed( Graphics g, Rectangle bounds )
        {
            // The grip fills the whole bounds, with Color.Transparent passed as its background
            // colour.
            ControlPaint.DrawSizeGrip( g, Color.Transparent, bounds );
        }
    }
}
