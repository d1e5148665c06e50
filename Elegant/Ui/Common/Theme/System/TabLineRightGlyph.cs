/*
 * Draws the right end of a tab line. The area is filled with the Control color, and then a
 * one-pixel-wide column of the tab-page drawing is copied to the left edge of the bounds.
 */
namespace Elegant.Ui.Common.Theme.System {
    using global::System;
    using global::System.Drawing;
    using global::System.Windows.Forms;

    [Serializable]
    public class TabLineRightGlyph : Glyph {
        public override void Render(Control control, Graphics g, Rectangle bounds, bool rtlCorrection) {
            g.FillRectangle(SystemBrushes.Control, bounds);
            // The tab page is drawn into a 1-pixel-wide bitmap of full height, which keeps only
            // its first column.
            Rectangle glyphBounds = new Rectangle(0, 0, 1, bounds.Height);
            using(Bitmap bitmap = new Bitmap(glyphBounds.Width, glyphBounds.Height)) {
                using(Graphics gm = Graphics.FromImage(bitmap)) {
                    TabPageGlyphBase.DrawTabPage(control, gm, glyphBounds);
                }
                // The column is placed at the left edge of bounds; the rest of the area keeps the
                // plain fill.
                bounds = new Rectangle(bounds.Left, bounds.Top, 1, bounds.Height);
                g.DrawImageUnscaledAndClipped(bitmap, bounds);
            }
        }
    }
}
