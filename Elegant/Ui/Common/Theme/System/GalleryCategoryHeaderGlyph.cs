/*
 * Paints a gallery category header as a ControlLight band with a ControlDark line along its bottom
 * edge.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Xml.Serialization;

using Elegant.Ui.Types;

namespace Elegant.Ui.Common.Theme.System
{
    #region Theme: System / Glyph: GalleryCategoryHeader

    [Serializable]
    public class GalleryCategoryHeaderGlyph : Glyph
    {
        #region Methods

        public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
        {
            g.FillRectangle(SystemBrushes.ControlLight, bounds);
            // Rectangle.Bottom is one past the last filled row, so this line falls on the row just
            // below the fill and stops one pixel short of Right.
            g.DrawLine(SystemPens.ControlDark, bounds.Left, bounds.Bottom, bounds.Right - 1, bounds.Bottom);
        }
        #endregion
    }
    #endregion
}
