/*
 * Paints the drop-down list area of a combo box. When the control has a "MENU" visual-style theme
 * handle, Render draws the menu background part and then the menu drop-down part over the same
 * rectangle. Otherwise it falls back to RenderNonThemed, which uses plain system colors and, being
 * virtual, can be overridden.
 */
namespace Elegant.Ui.Common.Theme.System
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Text;
    using global::System.Windows.Forms;
    using global::System.Drawing;

    /// <summary>
    ///   Represents a glyph to be used to paint a drop-down list of a combo box.
    /// </summary>
    [global::System.Serializable]
    public class ComboBoxDropDownListGlyph: Glyph
    {
        // METHODS //////////////////////////////////////////////////////////////////

        public override void Render( Control control, Graphics g, Rectangle bounds, bool rtlCorrection )
        {
            // A zero handle from the cache is taken to mean no usable theme, which sends drawing
            // to the non-themed fallback.
            IntPtr theme = UxThemeHandleCache.GetThemeHandle( control, "MENU" );
            if ( theme != IntPtr.Zero )
            {
                // Both parts use state 0 and bounds mapped into the windowed parent's coordinates.
                // The drop-down part is drawn second, so it lands on top of the menu background.
                UxThemeUtilities.DrawThemeBackground( theme, g, Convert.ToInt32( UxThemePart.Menu ), 0, Elegant.Ui.Control.RectangleToWindowfulParent( control, bounds ) );
                UxThemeUtilities.DrawThemeBackground( theme, g, Convert.ToInt32( UxThemePart.MenuDropDown ), 0, Elegant.Ui.Control.RectangleToWindowfulParent( control, bounds ) );
            }
            else
                RenderNonThemed( control, g, bounds );
        }

        protected virtual void RenderNonThemed( Control control, Graphics g, Rectangle bounds )
        {
            g.FillRectangle( SystemBrushes.Window, bounds );

            Rectangle borderBounds = bounds;
            // DrawRectangle outlines width+1 by height+1 pixels. Shrinking by one keeps the right
            // and bottom edges inside bounds: a 100x20 area at 0,0 gets an outline on pixels 0..99
            // and 0..19.
            borderBounds.Width -= 1;
            borderBounds.Height -= 1;
            g.DrawRectangle( SystemPens.ControlDark, borderBounds );
        }
    }
}
