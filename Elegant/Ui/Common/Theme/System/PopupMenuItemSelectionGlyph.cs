/*
 * Paints the highlight behind a selected popup menu item. It uses the hot menu-item part of the
 * "MENU" theme when a handle exists, and otherwise a plain fill with the system menu highlight
 * brush.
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
    ///   Renders the selection of a popup menu item.
    /// </summary>
    [global::System.Serializable]
    public class PopupMenuItemSelectionGlyph: Glyph
    {
        // METHODS //////////////////////////////////////////////////////////////////

        public override void Render( Control control, Graphics g, Rectangle bounds, bool rtlCorrection )
        {
            IntPtr theme = UxThemeHandleCache.GetThemeHandle( control, "MENU" );
            if ( theme != IntPtr.Zero )
            {
                // Hot is the only state drawn, and the bounds are first mapped to the windowed
                // parent's coordinates.
                UxThemeUtilities.DrawThemeBackground( theme, g, Convert.ToInt32( UxThemePart.MenuItem ), Convert.ToInt32( UxThemeState.Hot ), Elegant.Ui.Control.RectangleToWindowfulParent( control, bounds ) );
            }
            else
                RenderNonThemed( g, bounds );
        }

        /// <summary>
        /// The virtual fallback ignores the control and fills bounds exactly, with no border.
        /// </summary>
        protected virtual void RenderNonThemed( Graphics g, Rectangle bounds )
        {
            g.FillRectangle( SystemBrushes.MenuHighlight, bounds );
        }
    }
}
