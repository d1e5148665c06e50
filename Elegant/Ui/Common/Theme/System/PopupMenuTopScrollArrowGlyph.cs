/*
 * Draws the top scroll arrow bitmap of a popup menu, centered in the given bounds. If the bounds
 * are smaller than the bitmap in either direction, that dimension is reduced to fit, and the whole
 * image is scaled into the reduced area rather than cropped.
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
    using Elegant.Ui.Properties;

    /// <summary>
    ///   Renders the top scroll arrow for a popup menu.
    /// </summary>
    [global::System.Serializable]
    public class PopupMenuTopScrollArrowGlyph: Glyph
    {
        // METHODS //////////////////////////////////////////////////////////////////

        public override void Render( Control control, Graphics g, Rectangle bounds, bool rtlCorrection )
        {
            Bitmap arrowImage = Resources.PopupMenuTopScrollArrow;
            Size arrowSize = arrowImage.Size;

            // Clamping each dimension keeps the offsets below non-negative.
            if ( bounds.Width < arrowSize.Width )
                arrowSize.Width = bounds.Width;
            if ( bounds.Height < arrowSize.Height )
                arrowSize.Height = bounds.Height;

            // Halves of the leftover space center the arrow. With 20x10 bounds and a 7x4 image,
            // the offsets are 3 and 3, so bounds move to x 6, y 3.
            Size centerOffset = new Size( (bounds.Width - arrowSize.Width) / 2, (bounds.Height - arrowSize.Height) / 2 );
            bounds.Offset( centerOffset.Width, centerOffset.Height );
            // After clamping, arrowSize never exceeds bounds, so bounds become exactly the arrow
            // size: 7x4 in the example.
            bounds.Height = (arrowSize.Height < bounds.Height ? arrowSize.Height : bounds.Height);
            bounds.Width = (arrowSize.Width < bounds.Width ? arrowSize.Width : bounds.Width);
            // The source rectangle is always the full image, so a clamped destination shrinks the
            // arrow instead of cutting it off.
            g.DrawImage( arrowImage, bounds, 0, 0, arrowImage.Width, arrowImage.Height, GraphicsUnit.Pixel );
        }
    }
}
