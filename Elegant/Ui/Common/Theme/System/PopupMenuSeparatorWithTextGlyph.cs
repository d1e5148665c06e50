/*
 * Draws a popup-menu separator band: a Control-coloured fill, a dark line with a light line just
 * beneath it at the top, and dark lines at the bottom and on both sides.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Elegant.Ui.RibbonTheme.System;

namespace Elegant.Ui.Common.Theme.System
{
    [Serializable]
    public class PopupMenuSeparatorWithTextGlyph : Glyph
    {
        public override void Render( global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection )
        {
            g.FillRectangle( SystemBrushes.Control, bounds );
            g.DrawLine( SystemPens.ControlDark, bounds.X, bounds.Y, bounds.Right, bounds.Y );
            g.DrawLine( SystemPens.ControlLight, bounds.X, bounds.Y + 1, bounds.Right, bounds.Y + 1 );
            g.DrawLine( SystemPens.ControlDark, bounds.X, bounds.Bottom, bounds.Right, bounds.Bottom );
            g.DrawLine( SystemPens.ControlDark, bounds.X, bounds.Y, bounds.X, bounds.Bottom );
            // Right - 1 puts the right-hand line on the last column inside bounds, while the
            // horizontal lines run to Right itself.
            g.DrawLine( SystemPens.ControlDark, bounds.Right - 1, bounds.Y, bounds.Right - 1, bounds.Bottom );
        }
    }
}
