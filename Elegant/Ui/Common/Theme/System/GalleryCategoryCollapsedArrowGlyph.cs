/*
 * Draws the collapsed-category arrow bitmap centered in the given bounds, and shrinks it only when
 * the bounds are smaller than the image.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using Elegant.Ui.Properties;
using Elegant.Ui.Types;

namespace Elegant.Ui.Common.Theme.System
{
    #region Theme: System / Glyph: GalleryCategoryCollapsedArrow

    [Serializable]
    public class GalleryCategoryCollapsedArrowGlyph : Glyph
    {
        #region Methods

        public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
        {
            Bitmap image = Resources.GalleryCategoryExpandButtonCollapsed;
            Size selectImageSize = image.Size;

            // The drawn size is clamped per axis to the bounds, so a large image is scaled down
            // while a small one keeps its natural size.
            if (bounds.Width < selectImageSize.Width)
                selectImageSize.Width = bounds.Width;
            if (bounds.Height < selectImageSize.Height)
                selectImageSize.Height = bounds.Height;

            // Example: bounds of 20x16 and a 9x9 image give an offset of (5, 3), so the image
            // lands at (5, 3) with size 9x9. Integer division drops an odd leftover pixel toward
            // the right and bottom.
            Size offset = new Size((bounds.Width - selectImageSize.Width) / 2, (bounds.Height - selectImageSize.Height) / 2);

            bounds.Offset(offset.Width, offset.Height);

            bounds.Height = selectImageSize.Height < bounds.Height ? selectImageSize.Height : bounds.Height;
            bounds.Width = selectImageSize.Width < bounds.Width ? selectImageSize.Width : bounds.Width;

            g.DrawImage(image, bounds, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel);
        }
        #endregion
    }
    #endregion
}
