using System.Windows.Forms;

namespace Elegant.Ui.RibbonTheme.System
{
	/// <summary>
	/// Ribbon up down arrow glyph.
	/// </summary>
	[global::System.Serializable()]
	public class DropDownArrowGlyph : Glyph
	{
		/// <summary>
		/// Paints themed or non themed arrow.
		/// </summary>
		public override void Render(global::System.Windows.Forms.Control control, global::System.Drawing.Graphics g, global::System.Drawing.Rectangle bounds, bool rtlCorrection)
		{
			// Choose right image for any states.
			global::System.Drawing.Bitmap image = Enabled
				? (Down ? global::Elegant.Ui.Properties.Resources.DropDownArrowNormal : global::Elegant.Ui.Properties.Resources.DropDownArrowUpNormal)
				: (Down ? global::Elegant.Ui.Properties.Resources.DropDownArrowDisabled : global::Elegant.Ui.Properties.Resources.DropDownArrowUpDisabled);

			// If the bounds are smaller than the bitmap, the size is clipped so the image shrinks
			// to fit instead of overflowing.
			global::System.Drawing.Size imageSize = image.Size;
			// Fix width.
			if (bounds.Width < imageSize.Width)
			{
				imageSize.Width = bounds.Width;
			}
			// Fix height.
			if (bounds.Height < imageSize.Height)
			{
				imageSize.Height = bounds.Height;
			}

			// Calculate nearest position.
			global::System.Drawing.Size difference =
				new global::System.Drawing.Size((bounds.Width - imageSize.Width) / 2, (bounds.Height - imageSize.Height) / 2);
			// Position image.
			bounds.Offset(difference.Width, difference.Height);
			// After the clamps above, imageSize never exceeds the bounds, so these just take the
			// image size.
			bounds.Height = imageSize.Height < bounds.Height ? imageSize.Height : bounds.Height;
			bounds.Width = imageSize.Width < bounds.Width ? imageSize.Width : bounds.Width;

			// Draw image.
			g.DrawImage(image, bounds, 0, 0, image.Width, image.Height, global::System.Drawing.GraphicsUnit.Pixel);
		}

		/// <summary>
		/// Gets or sets value indicating if control is enabled.
		/// </summary>
		public bool Enabled
		{
			get { return _Enabled; }
			set { _Enabled = value; }
		}
		/// <summary>
		/// By default the arrow is enabled and points down.
		/// </summary>
		private bool _Enabled = true;

		/// <summary>
		/// Gets or sets value indicating if pointing up or down.
		/// </summary>
		public bool Down
		{
			get { return _Down; }
			set { _Down = value; }
		}
		private bool _Down = true;

	}
}
