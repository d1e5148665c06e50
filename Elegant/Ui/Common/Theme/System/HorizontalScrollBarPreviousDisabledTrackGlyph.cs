/*
 * Paints the lower track of a horizontal scroll bar in its disabled state. With a "SCROLLBAR"
 * theme handle it draws the SBP_LOWERTRACKHORZ part on bounds passed through
 * Control.RectangleToWindowfulParent; without one it falls back to a blended fill.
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
    public class HorizontalScrollBarPreviousDisabledTrackGlyph : Glyph
    {
        public override void Render( global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection )
        {
            IntPtr scrollbarHandle = UxThemeHandleCache.GetThemeHandle( control, "SCROLLBAR" );
            if ( scrollbarHandle != IntPtr.Zero )
            {
                UxThemeUtilities.DrawThemeBackground( scrollbarHandle, g, Convert.ToInt32( UxThemePart.SBP_LOWERTRACKHORZ ), Convert.ToInt32( UxThemeState.SCRBS_DISABLED ), Control.RectangleToWindowfulParent( control, bounds ) );
            }
            else
            {
                RenderNonThemed( g, bounds );
            }
        }

        protected void RenderNonThemed( Graphics g, Rectangle bounds )
        {
            Color first = SystemColors.ControlLight;
            Color second = SystemColors.ControlLightLight;
            // The blended brush mixes ControlLight and ControlLightLight, and the using block
            // disposes it as soon as the fill is done.
            using ( Brush b = GraphicsUtilities.GetBlendedBrush( first, second ) )
            {
                g.FillRectangle( b, bounds );
            }
        }
    }
}
