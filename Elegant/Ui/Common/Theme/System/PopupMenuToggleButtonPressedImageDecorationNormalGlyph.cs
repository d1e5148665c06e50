/*
 * Paints the background behind the image of a pressed popup-menu toggle button. With a theme it
 * draws the MENU popup check background in its normal state, on bounds converted by
 * Control.RectangleToWindowfulParent. Without one it draws a ControlLightLight fill with a
 * ControlDark outline.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using System.ComponentModel.Design;
using Elegant.Ui.RibbonTheme.System;

namespace Elegant.Ui.Common.Theme.System
{
    [Serializable]
    public class PopupMenuToggleButtonPressedImageDecorationNormalGlyph : Glyph
    {
        public override void Render( global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection )
        {
            IntPtr menuHandle = UxThemeHandleCache.GetThemeHandle( control, "MENU" );
            if ( menuHandle != IntPtr.Zero )
            {
                UxThemeUtilities.DrawThemeBackground( menuHandle, g, Convert.ToInt32( UxThemePart.MENU_POPUPCHECKBACKGROUND ), Convert.ToInt32( UxThemeState.MCB_NORMAL ), Control.RectangleToWindowfulParent( control, bounds ) );
            }
            else
            {
                RenderNonThemed( g, bounds );
            }
        }

        /// <summary>
        /// Virtual, so a subclass can replace only the non-themed look. Width and height drop by
        /// one so that DrawRectangle's outline stays inside bounds.
        /// </summary>
        protected virtual void RenderNonThemed( Graphics g, Rectangle bounds )
        {
            g.FillRectangle( SystemBrushes.ControlLightLight, bounds );
            bounds.Width -= 1;
            bounds.Height -= 1;
            g.DrawRectangle( SystemPens.ControlDark, bounds );
        }
    }
}
