/*
 * Draws the chevron arrow of the quick access toolbar centered in bounds. Enabled picks the normal
 * or disabled bitmap, and the image is scaled down only along an axis where it is larger than the
 * area.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Security.Permissions;
using Elegant.Ui.Properties;

namespace Elegant.Ui.RibbonTheme.System
{
    [SerializableAttribute]
    public class RibbonQuickAccessToolbarShevronDropDownArrowGlyph : Glyph
    {
        public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
        {
            Bitmap image = Enabled ? Resources.ShevronDropDownArrowNormal : Resources.ShevronDropDownArrowDisabled;
            Size imageSize = image.Size;

            // The image is clamped per axis: a 9x6 chevron in a 7x20 area becomes 7x6.
            if (bounds.Width < imageSize.Width)
                imageSize.Width = bounds.Width;

            if (bounds.Height < imageSize.Height)
                imageSize.Height = bounds.Height;

            // Continuing the 7x20 example, the offset is (0,(20-6)/2) = (0,7), so the chevron is
            // drawn 7x6 starting seven pixels down.
            Size imageOffset = new Size((bounds.Width - imageSize.Width) / 2, (bounds.Height - imageSize.Height) / 2);
            bounds.Offset(imageOffset.Width, imageOffset.Height);
            bounds.Height = imageSize.Height < bounds.Height ? imageSize.Height : bounds.Height;
            bounds.Width = imageSize.Width < bounds.Width ? imageSize.Width : bounds.Width;

            // The whole source image is mapped into the adjusted rectangle, so clamping squeezes
            // the image rather than cropping it.
            g.DrawImage(image, bounds, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel);
        }

        public bool Enabled
        {
            get { return _Enabled; }
            set { _Enabled = value; }
        }
        /// <summary>
        /// The default is true, so a new glyph shows the normal chevron.
        /// </summary>
        private bool _Enabled = true;
    }
}
