/*
 * Paints a disabled round application button as a dark gray ellipse with a system dark-dark
 * outline, drawn with high-quality smoothing.
 */
namespace Elegant.Ui.RibbonTheme.System {
    using global::System;
    using global::System.Drawing;
    using global::System.Drawing.Drawing2D;
    using global::System.Windows.Forms;

    [Serializable]
    public class ApplicationButtonGlyphDisabled : Glyph {
        public override void Render(Control control, Graphics g, Rectangle bounds, bool rtlCorrection) {
            SmoothingMode smoothingMode = g.SmoothingMode;
            try {
                g.SmoothingMode = SmoothingMode.HighQuality;
                // The ellipse is one pixel smaller in each direction so the outline stays inside
                // bounds; for example, a 20x20 bounds gives a 19x19 ellipse.
                Rectangle ellipseBounds = new Rectangle(
                    bounds.Location,
                    bounds.Size - new Size(1, 1)
                );
                using (SolidBrush fillBrush = new SolidBrush(Color.DarkGray)) {
                    g.FillEllipse(fillBrush, ellipseBounds);
                }
                g.DrawEllipse(SystemPens.ControlDarkDark, ellipseBounds);
            } finally {
                g.SmoothingMode = smoothingMode;
            }
        }
    }
}
