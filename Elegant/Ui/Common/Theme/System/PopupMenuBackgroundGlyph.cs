/*
 * Renders a popup menu background. With a "MENU" theme handle, it draws the menu part and then the
 * drop-down part into the parent-mapped rectangle. Without one, RenderNonThemed picks between two
 * classic looks depending on whether visual styles are reported as active.
 */
namespace Elegant.Ui.Common.Theme.System
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Text;
    using global::System.Windows.Forms;
    using global::System.Drawing;
    using global::System.Drawing.Imaging;
    using global::System.Drawing.Drawing2D;

    /// <summary>
    ///   Renders the background of a popup menu.
    /// </summary>
    [global::System.Serializable]
    public class PopupMenuBackgroundGlyph: Glyph
    {
        // METHODS //////////////////////////////////////////////////////////////////

        public override void Render( Control control, Graphics g, Rectangle bounds, bool rtlCorrection )
        {
            IntPtr theme = UxThemeHandleCache.GetThemeHandle( control, "MENU" );
            if ( theme != IntPtr.Zero )
            {
                // Both parts use state 0. The drop-down part is painted second, on top of the menu
                // part.
                UxThemeUtilities.DrawThemeBackground( theme, g, Convert.ToInt32( UxThemePart.Menu ), 0, Elegant.Ui.Control.RectangleToWindowfulParent( control, bounds ) );
                UxThemeUtilities.DrawThemeBackground( theme, g, Convert.ToInt32( UxThemePart.MenuDropDown ), 0, Elegant.Ui.Control.RectangleToWindowfulParent( control, bounds ) );
            }
            else
                RenderNonThemed( control, g, bounds );
        }

        protected virtual void RenderNonThemed( Control control, Graphics g, Rectangle bounds )
        {
            // This method runs only when the MENU handle lookup failed, yet IsThemed may still
            // report true. In that case a flat window-colored fill with a one-pixel dark border is
            // drawn.
            if ( UxThemeUtilities.IsThemed() )
            {
                g.FillRectangle( SystemBrushes.Window, bounds );
                Rectangle borderBounds = bounds;
                // Shrinks by one so the DrawRectangle outline, which covers width+1 by height+1
                // pixels, stays inside bounds.
                borderBounds.Width -= 1;
                borderBounds.Height -= 1;
                g.DrawRectangle( SystemPens.ControlDark, borderBounds );
            }
            else
            {
                // Without visual styles, the background is filled with the control color and
                // finished with a raised 3D border. The brush is created here, so the using block
                // disposes it.
                using ( Brush brush = new SolidBrush( SystemColors.Control ) )
                    g.FillRectangle( brush, bounds );
                Border3DPainter.Draw( control, g, bounds, Border3DStyle.Raised );
            }
        }
    }
}
