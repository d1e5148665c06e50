/*
 * Paints a key tip background. When the "TOOLTIP" theme is available it draws the standard tooltip
 * part straight onto bounds; otherwise it draws an Info-coloured box with a ControlDark outline.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using System.ComponentModel.Design;
using Elegant.Ui.RibbonTheme.System;

namespace Elegant.Ui.Common.Theme.System
{
    /// <summary>
    /// Represents a key tip window glyph that matches windows color theme.
    /// </summary>
    [Serializable]
    public class KeyTipGlyph : Glyph
    {
        public override void Render( global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection )
        {
            IntPtr tooltipHandle = UxThemeHandleCache.GetThemeHandle( control, "TOOLTIP" );
            if ( tooltipHandle != IntPtr.Zero )
            {
                UxThemeUtilities.DrawThemeBackground( tooltipHandle, g, Convert.ToInt32( UxThemePart.TTP_STANDARD ), Convert.ToInt32( UxThemeState.TTSS_NORMAL ), bounds );
            }
            else
            {
                RenderNonThemed( g, bounds );
            }
        }

        protected void RenderNonThemed( Graphics g, Rectangle bounds )
        {
            g.FillRectangle( SystemBrushes.Info, bounds );
            // DrawRectangle puts its right and bottom edges at X + Width and Y + Height, so
            // shrinking by one keeps the outline inside bounds. For example, a 40-pixel-wide box
            // gets its border on columns 0 and 39.
            bounds.Width -= 1;
            bounds.Height -= 1;
            g.DrawRectangle( SystemPens.ControlDark, bounds );
        }
    }
}
