/*
 * Draws the expanded-arrow bitmap of a gallery category, centered in the bounds and shrunk to fit
 * when the bounds are smaller than the bitmap.
 */
namespace Elegant.Ui.Common.Theme.System {
    using global::System;
    using global::System.Drawing;
    using global::System.Windows.Forms;
    using Elegant.Ui.Properties;

    [Serializable]
    public class GalleryCategoryExpandedArrowGlyph : Glyph {
        public override void Render(Control control, Graphics g, Rectangle bounds, bool rtlCorrection) {
            Bitmap bitmap = Resources.GalleryCategoryExpandButtonExpanded;
            Size size = bitmap.Size;
            // Each dimension is clamped to the bounds, so the image never draws outside them.
            if(bounds.Width < size.Width) {
                size.Width = bounds.Width;
            }
            if(bounds.Height < size.Height) {
                size.Height = bounds.Height;
            }
            // Centering example: bounds 20x10 and bitmap 8x6 give an offset of (6, 2), and the
            // image fills 8x6 from there. Integer division rounds odd gaps down.
            Size delta = new Size((bounds.Width - size.Width) / 2, (bounds.Height - size.Height) / 2);
            bounds.Offset(delta.Width, delta.Height);
            bounds.Height = size.Height < bounds.Height ? size.Height : bounds.Height;
            bounds.Width = size.Width < bounds.Width ? size.Width : bounds.Width;
            // The whole source bitmap is drawn into the clamped rectangle, so it is scaled down
            // when clamping occurred.
            g.DrawImage(bitmap, bounds, 0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel);
        }
    }
}
