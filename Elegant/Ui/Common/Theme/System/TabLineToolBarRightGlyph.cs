/*
 * Fills the right end of a toolbar tab line with the system Control color and nothing else.
 */
namespace Elegant.Ui.Common.Theme.System {
    using global::System;
    using global::System.Drawing;
    using global::System.Windows.Forms;

    [Serializable]
    public class TabLineToolBarRightGlyph : Glyph {
        public override void Render(Control control, Graphics g, Rectangle bounds, bool rtlCorrection) {
            g.FillRectangle(SystemBrushes.Control, bounds);
        }
    }
}
