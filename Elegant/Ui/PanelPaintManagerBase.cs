/*
 * Panel paint manager. It sizes and draws a single-line border, takes text and border colors from
 * the common paint manager of the Ribbon factory, and gets the background from the panel itself.
 */
namespace Elegant.Ui {
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Elegant.Ui.CommonFiles;
    using Elegant.Ui.Common.Theme.System;

    public class PanelPaintManagerBase : ControlPaintManagerBase, IPanelPaintManager {
        public Size GetBorderSize(Panel panel) {
            switch(panel.BorderStyle) {
                case PanelBorderStyle.None:
                    return Size.Empty;
                case PanelBorderStyle.FixedSingle:
                    int borderWidth = this.BorderWidth;
                    return new Size(borderWidth, borderWidth);
                default:
                    // Only None and FixedSingle are handled; any other border style throws.
                    throw new ApplicationException();
            }
        }

        public void PaintBorder(Panel panel, Graphics g, Rectangle rect) {
            int borderWidth = this.BorderWidth;
            // The width and height shrink by the pen width so that the outline stays inside rect.
            // For example, 100x50 with width 1 draws from x 0 to 99 and y 0 to 49.
            rect.Size = new Size(rect.Width - borderWidth, rect.Height - borderWidth);
            using(Pen pen = new Pen(this.BorderColor, borderWidth)) {
                g.DrawRectangle(pen, rect);
            }
        }

        public override Color GetTextColor(System.Windows.Forms.Control control) {
            // The color is looked up through the Ribbon paint manager factory at each call.
            return ((ICommonPaintManagerFactory)SkinManager.GetPaintManagerFactory(Product.Ribbon)).CommonPaintManager.ForegroundColor;
        }

        public virtual Color BorderColor {
            get {
                return ((ICommonPaintManagerFactory)SkinManager.GetPaintManagerFactory(Product.Ribbon)).CommonPaintManager.BorderColor;
            }
        }

        public virtual int BorderWidth {
            get {
                return 1;
            }
        }

        public override Glyph GetBackgroundGlyph(System.Windows.Forms.Control control) {
            Panel panel = (Panel)control;
            // The panel builds its own background glyph from its paint information.
            return panel.GetBackgroundGlyph(panel.PaintInformation);
        }
    }
}
