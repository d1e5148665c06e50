/*
 * Draws the disabled drop-down arrow bitmap centred in the given bounds. It shrinks the arrow on
 * any axis where the bounds are smaller than the bitmap; control and rtlCorrection are not used.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using Elegant.Ui.RibbonTheme.System;
using Elegant.Ui.Properties;

namespace Elegant.Ui.Common.Theme.System
{
    [Serializable]
    public class DropDownArrowGlyphDisabled : Glyph
    {
        public override void Render( global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection )
        {
            Bitmap arrow = Resources.DropDownArrowDisabled;
            Size arrowSize = arrow.Size;
            if ( bounds.Width < arrowSize.Width )
            {
                arrowSize.Width = bounds.Width;
            }
            if ( bounds.Height < arrowSize.Height )
            {
                arrowSize.Height = bounds.Height;
            }

            // This is half the leftover space on each axis, rounded down by integer division. For
            // bounds of 20x10 and a 7x4 arrow the delta is (6,3), so the arrow lands at offset 6,3
            // with size 7x4.
            Size delta = new Size( ( bounds.Width - arrowSize.Width ) / 2, ( bounds.Height - arrowSize.Height ) / 2 );
            bounds.Offset( delta.Width, delta.Height );
            bounds.Height = arrowSize.Height < bounds.Height ? arrowSize.Height : bounds.Height;
            bounds.Width = arrowSize.Width < bounds.Width ? arrowSize.Width : bounds.Width;

            // The whole source bitmap is stretched into the destination, so a clamped size
            // squeezes the arrow rather than cropping it.
            g.DrawImage( arrow, bounds, 0, 0, arrow.Width, arrow.Height, GraphicsUnit.Pixel );
        }
    }
}
