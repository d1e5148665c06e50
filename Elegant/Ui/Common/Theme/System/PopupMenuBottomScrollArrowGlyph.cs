/*
 * Draws the popup menu's bottom scroll arrow bitmap centered in the bounds, shrinking it to fit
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
	/// Implementation of bottom scroll glyph
	/// </summary>
	[Serializable]
	public class PopupMenuBottomScrollArrowGlyph : Glyph
	{
		#region Public methods

		/// <inheritdoc />
		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			Bitmap image = Resources.PopupMenuBottomScrollArrow;
			Size imageSize = image.Size;
			if (bounds.Width < imageSize.Width)
			{
				imageSize.Width = bounds.Width;
			}

			if (bounds.Height < imageSize.Height)
			{
				imageSize.Height = bounds.Height;
			}

			// For example bounds 5x20 and an image of 9x6 clamp to 5x6, giving an offset of (0,7);
			// the full image is then squeezed into that 5x6 rectangle.
			Size offset = new Size((bounds.Width - imageSize.Width) / 2, (bounds.Height - imageSize.Height) / 2);
			bounds.Offset(offset.Width, offset.Height);
			bounds.Height = imageSize.Height < bounds.Height ? imageSize.Height : bounds.Height;
			bounds.Width = imageSize.Width < bounds.Width ? imageSize.Width : bounds.Width;
			
			g.DrawImage(image,  bounds, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel);
		}
		#endregion
	}
}
