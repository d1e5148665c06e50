/*
 * Copies the reader's grey bytes into a new 24-bit bitmap, shows it in pbImage, then disposes of
 * the bitmap shown before and keeps the new one in m_bmp.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace iScannerInterface
{
    public partial class BioNetACS
    {
        /// <summary>
        /// Shows the reader's grey image (one byte a pixel, the library's width by height) in the picture box.
        /// </summary>
        private void _LoadImage(byte[] pImage)
        {
            int w = BioNetACSLib.BioNetACSDLL._GetImgWidth(), h = BioNetACSLib.BioNetACSDLL._GetImgHeight();
            Bitmap bmp = new Bitmap(w, h, PixelFormat.Format24bppRgb);
            BitmapData data = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            // GDI+ pads each bitmap row to a multiple of four bytes, so a 3-pixel row of 9 bytes
            // has a Stride of 12. The buffer is built with that padding, and each grey byte is
            // written to blue, green and red alike.
            byte[] rgb = new byte[data.Stride * h];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    rgb[y * data.Stride + x * 3] = rgb[y * data.Stride + x * 3 + 1] = rgb[y * data.Stride + x * 3 + 2] = pImage[y * w + x];
            Marshal.Copy(rgb, 0, data.Scan0, rgb.Length);
            bmp.UnlockBits(data);
            pbImage.Image = bmp;
            // The old bitmap is disposed only after the picture box holds the new one, so the box
            // never shows a disposed bitmap.
            if (m_bmp != null) m_bmp.Dispose();
            m_bmp = bmp;
        }
    }
}
