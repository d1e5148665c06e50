/*
 * Draws the normal drop-down arrow bitmap centered inside the given bounds, shrinking it to fit
 * when the bounds are smaller than the image.
 */
#region Using

using System;
using System.Drawing;
using System.Windows.Forms;
using Elegant.Ui.Properties;

#endregion

namespace Elegant.Ui.Common.Theme.System
{

	/// <summary>
	/// Represents normal state glyph for gallery scroll down arrow
	/// </summary>
	[Serializable]
	public class DropDownArrowGlyphNormal : Glyph
	{
		#region Public methods

		/// <inheritdoc />
		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			Bitmap image = Resources.DropDownArrowNormal;
			Size imageSize = image.Size;
			// Clamps each dimension to the bounds, so the image can be drawn smaller but never
			// larger than its natural size.
			if (bounds.Width < imageSize.Width)
			{
				imageSize.Width = bounds.Width;
			}

			if (bounds.Height < imageSize.Height)
			{
				imageSize.Height = bounds.Height;
			}

			// Integer division puts any odd leftover pixel on the right or bottom, e.g. bounds
			// 10x8 and image 7x4 give an offset of (1,2).
			Size offset = new Size((bounds.Width - imageSize.Width) / 2, (bounds.Height - imageSize.Height) / 2);
			bounds.Offset(offset.Width, offset.Height);
			bounds.Height = imageSize.Height < bounds.Height ? imageSize.Height : bounds.Height;
			bounds.Width = imageSize.Width < bounds.Width ? imageSize.Width : bounds.Width;

			// The whole source image is scaled into the clamped rectangle.
			g.DrawImage(image, bounds, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel);
		}
		#endregion
	}
}
