/*
 * Draws the calendar right-arrow bitmap centred in the bounds. If the bounds are smaller than the
 * bitmap, the bitmap is shrunk to fit.
 */
namespace Elegant.Ui.Common.Theme.System {
	using global::System;
	using global::System.Drawing;

	[Serializable]
	public class CalendarRightArrowGlyphNormal : Glyph {
		public override void Render(global::System.Windows.Forms.Control control, global::System.Drawing.Graphics g, global::System.Drawing.Rectangle bounds, bool rtlCorrection) {
			Bitmap btm = Elegant.Ui.Properties.Resources.CalendarRightArrow;
			Size bitmapSize = btm.Size;
			if(bounds.Width < bitmapSize.Width)
				bitmapSize.Width = bounds.Width;
			if(bounds.Height < bitmapSize.Height)
				bitmapSize.Height = bounds.Height;
			// For a 7x7 bitmap in 20x10 bounds the offset is ((20-7)/2, (10-7)/2) = (6, 1), and
			// the bitmap is drawn at 7x7 there.
			Size offset = new Size((bounds.Width - bitmapSize.Width) / 2, (bounds.Height - bitmapSize.Height) / 2);
			bounds.Offset(offset.Width, offset.Height);
			bounds.Height = bitmapSize.Height < bounds.Height ? bitmapSize.Height : bounds.Height;
			bounds.Width = bitmapSize.Width < bounds.Width ? bitmapSize.Width : bounds.Width;
			// The whole source bitmap is drawn into the clamped rectangle, so it is scaled down
			// only when the bounds were smaller.
			g.DrawImage(btm, bounds, 0, 0, btm.Width, btm.Height, GraphicsUnit.Pixel);
		}
	}
}
