/*
 * Draws the gallery expand drop-down arrow bitmap at its natural size, with its top-left corner on
 * bounds.Location. The bounds size, control and rtlCorrection are ignored, so the image is never
 * scaled to fit.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using System.ComponentModel.Design;
using Elegant.Ui.RibbonTheme.System;
using Elegant.Ui.Properties;

namespace Elegant.Ui.Common.Theme.System
{
    [Serializable]
    public class GalleryExpandDropDownArrowGlyph : Glyph
    {
        public override void Render( global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection )
        {
            g.DrawImage( Resources.GalleryExpandDropDownArrow, bounds.Location );
        }
    }
}
