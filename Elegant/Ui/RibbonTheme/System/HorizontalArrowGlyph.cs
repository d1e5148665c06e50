/*
 * Draws a left or right scroll arrow bitmap centered in bounds. Enabled picks the normal or
 * disabled set and Right picks the direction, giving four possible images.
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
    public class HorizontalArrowGlyph : Glyph
    {
        public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
        {
            Bitmap image = Enabled
                ? (Right ? Resources.HorizontalRightArrowNormal : Resources.HorizontalLeftArrowNormal)
                : (Right ? Resources.HorizontalRightArrowDisabled : Resources.HorizontalLeftArrowDisabled);
            Size imageSize = image.Size;

            // Oversized images are clamped per axis. An 8x8 arrow in a 5x12 area becomes 5x8,
            // which is squeezed horizontally only.
            if (bounds.Width < imageSize.Width)
                imageSize.Width = bounds.Width;

            if (bounds.Height < imageSize.Height)
                imageSize.Height = bounds.Height;

            // Continuing the 5x12 example, the offset is ((5-5)/2, (12-8)/2) = (0,2), so the arrow
            // is drawn 5x8 starting two pixels down.
            Size imageOffset = new Size((bounds.Width - imageSize.Width) / 2, (bounds.Height - imageSize.Height) / 2);
            bounds.Offset(imageOffset.Width, imageOffset.Height);
            bounds.Height = imageSize.Height < bounds.Height ? imageSize.Height : bounds.Height;
            bounds.Width = imageSize.Width < bounds.Width ? imageSize.Width : bounds.Width;

            // The full source image is mapped into the adjusted rectangle, so clamping scales the
            // arrow down rather than cutting it off.
            g.DrawImage(image, bounds, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel);
        }

        public bool Enabled
        {
            get { return _Enabled; }
            set { _Enabled = value; }
        }
        /// <summary>
        /// The default is true, so a new glyph shows the normal, right-pointing arrow.
        /// </summary>
        private bool _Enabled = true;

        public bool Right
        {
            get { return _Right; }
            set { _Right = value; }
        }
        private bool _Right = true;
    }
}
