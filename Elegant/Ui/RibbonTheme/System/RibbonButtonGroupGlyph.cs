/*
 * Draws the frame around a group of ribbon buttons. With visual styles it draws a control-dark
 * outline with one-pixel notched corners. Without them it draws a control-colored fill and a solid
 * control-dark border.
 */
namespace Elegant.Ui.RibbonTheme.System {
    using global::System;
    using global::System.Drawing;
    using global::System.Windows.Forms;

    [Serializable]
    public class RibbonButtonGroupGlyph : Glyph {
        public override void Render(Control control, Graphics g, Rectangle bounds, bool rtlCorrection) {
            if (UxThemeUtilities.IsThemed()) {
                using (Pen pen = new Pen(SystemColors.ControlDark)) {
                    // Traces a closed path with each corner cut by one pixel. For bounds at (0,0)
                    // sized 10x10, the top runs (1,0) to (8,0), steps down to (8,1) and across to
                    // (9,1), and the right side then runs at X 9. Using Right-1 and Bottom-1 keeps
                    // the lines inside bounds. Nothing is filled, so the background behind stays
                    // visible.
                    g.DrawLines(pen, new Point[] {
                        new Point(bounds.Left + 1, bounds.Top),
                        new Point(bounds.Right - 2, bounds.Top),
                        new Point(bounds.Right - 2, bounds.Top + 1),
                        new Point(bounds.Right - 1, bounds.Top + 1),
                        new Point(bounds.Right - 1, bounds.Bottom - 2),
                        new Point(bounds.Right - 2, bounds.Bottom - 2),
                        new Point(bounds.Right - 2, bounds.Bottom - 1),
                        new Point(bounds.Left + 1, bounds.Bottom - 1),
                        new Point(bounds.Left + 1, bounds.Bottom - 2),
                        new Point(bounds.Left, bounds.Bottom - 2),
                        new Point(bounds.Left, bounds.Top + 1),
                        new Point(bounds.Left + 1, bounds.Top + 1),
                        new Point(bounds.Left + 1, bounds.Top)
                    });
                }
                return;
            } else {
                // The unthemed look fills the whole area with the control color before the border
                // is drawn on top.
                using (Brush brush2 = new SolidBrush(SystemColors.Control)) {
                    g.FillRectangle(brush2, bounds);
                }
                ControlPaint.DrawBorder(g, bounds, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            }
        }
    }
}
