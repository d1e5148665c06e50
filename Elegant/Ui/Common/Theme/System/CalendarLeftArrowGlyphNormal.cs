/*
 * Draws the left calendar arrow bitmap centered in the given bounds, shrinking the target when the
 * bounds are smaller than the image.
 */
using System;
using System.Drawing;
using Elegant.Ui.CommonFiles;

namespace Elegant.Ui.Common.Theme.System
{
	[Serializable]
    public class CalendarLeftArrowGlyphNormal : Glyph
	{
		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			Bitmap image = Elegant.Ui.Properties.Resources.CalendarLeftArrow;
			Size imageSize = image.Size;
			if (bounds.Width < imageSize.Width)
			{
				imageSize.Width = bounds.Width;
			}

			if (bounds.Height < imageSize.Height)
			{
				imageSize.Height = bounds.Height;
			}

			// Centering offset. For example, bounds of 20x10 and a 7x11 image clamp to 7x10 with
			// offset (6,0), and the full image is drawn squeezed into 7x10.
			Size s = new Size((bounds.Width - imageSize.Width) / 2, (bounds.Height - imageSize.Height) / 2);
			bounds.Offset(s.Width, s.Height);
			bounds.Height = imageSize.Height < bounds.Height ? imageSize.Height : bounds.Height;
			bounds.Width = imageSize.Width < bounds.Width ? imageSize.Width : bounds.Width;
			g.DrawImage(image, bounds, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel);
		}
	}
}
