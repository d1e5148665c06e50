/*
 * Fills the gallery item area with the window color and draws a ControlDark line along its bottom.
 */
namespace Elegant.Ui.Common.Theme.System {
    using global::System;
    using global::System.Drawing;
    using global::System.Windows.Forms;

    [Serializable]
    public class GalleryItemsContainerBackgroundGlyph : Glyph {
        public override void Render(Control control, Graphics g, Rectangle bounds, bool rtlCorrection) {
            g.FillRectangle(SystemBrushes.Window, bounds);
            // The line sits at y = Bottom, which is one row below the filled area, because
            // FillRectangle stops at Bottom - 1.
            g.DrawLine(SystemPens.ControlDark, bounds.X, bounds.Bottom, bounds.Right, bounds.Bottom);
        }
    }
}
