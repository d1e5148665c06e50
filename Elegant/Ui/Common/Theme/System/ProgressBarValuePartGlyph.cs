/*
 * Paints the filled value part of a progress bar, and draws nothing for empty or negative bounds.
 * With a progress theme handle the bounds grow by 2 pixels on each side. Vista or later then draws
 * the theme's fill part once, while XP-generation systems tile a pre-rendered chunk across the
 * width, and an older themed system draws nothing. Without a theme handle the original bounds are
 * filled with the Highlight color.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;

using Elegant.Ui.Native;
using Elegant.Ui.Types;

namespace Elegant.Ui.Common.Theme.System
{
    #region Theme: System / Glyph: ProgressBarValuePart

    [Serializable]
    public class ProgressBarValuePartGlyph : Glyph
    {
        #region Methods

        public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
        {
            if ((bounds.Width > 0) && (bounds.Height > 0))
            {
                IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(control, WinApi.VSCLASS_PROGRESS);
                if (hTheme != IntPtr.Zero)
                {
                    // Example: bounds of (10, 5, 100, 12) become (8, 3, 104, 16).
                    bounds.X = bounds.X - 2;
                    bounds.Y = bounds.Y - 2;
                    bounds.Height = bounds.Height + 4;
                    bounds.Width = bounds.Width + 4;

                    if (SystemInfo.IsWindowsVistaOrHigher)
                    {
                        UxThemeUtilities.DrawThemeBackground(hTheme, g, Convert.ToInt32(UxThemePart.PP_FILL),
                            0, Control.RectangleToWindowfulParent(control, bounds));
                    }
                    else
                    {
                        if (SystemInfo.IsWindowsXPOrHigher)
                        {
                            // The bitmap holds one chunk plus its gap. Its height is the inflated
                            // height minus 6, which is the original height minus 2, so 10 pixels
                            // in the example.
                            using (Bitmap barChunk = new Bitmap(
                                ProgressBarRenderer.ChunkThickness + ProgressBarRenderer.ChunkSpaceThickness,
                                bounds.Height - 6))
                            {
                                using (Graphics chunkGraphics = Graphics.FromImage(barChunk))
                                {
                                    // Only the left ChunkThickness columns are painted, which
                                    // leaves the gap columns of the bitmap unpainted.
                                    UxThemeUtilities.DrawThemeBackground(hTheme, chunkGraphics,
                                        Convert.ToInt32(UxThemePart.PP_CHUNK), 0,
                                        new Rectangle(0, 0, ProgressBarRenderer.ChunkThickness, barChunk.Height));
                                }

                                // Graphics.Clip returns a copy, so the saved region belongs to
                                // this method and is disposed once it has been put back.
                                Region oldClip = g.Clip;
                                g.SetClip(new Rectangle(4, 0, control.Width - 5, control.Height));

                                // Chunks start 4 pixels into the inflated bounds and step by one
                                // chunk plus its gap. In the example they start at x = 12 and y =
                                // 6, one pixel below the original top.
                                for (int xCoordinate = 4; xCoordinate < bounds.Width; xCoordinate += barChunk.Width)
                                {
                                    int xDrawCoordinate = bounds.X + xCoordinate;
                                    g.DrawImage(barChunk, xDrawCoordinate, bounds.Y + 3);
                                }
                                g.Clip = oldClip;
                                oldClip.Dispose();
                            }
                        }
                    }
                }
                else
                    this.RenderNonThemed(g, bounds);
            }
        }

        private void RenderNonThemed(Graphics g, Rectangle bounds)
        {
            g.FillRectangle(SystemBrushes.Highlight, bounds);
        }
        #endregion
    }
    #endregion
}
