/*
 * Paints the background of a gallery's controls container as a Control-colored fill framed by a
 * one-pixel ControlDark border.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Xml.Serialization;

using Elegant.Ui.Types;
using Elegant.Ui.Native;

namespace Elegant.Ui.Common.Theme.System
{
    #region Theme: System / Glyph: GalleryControlsContainerBackground

    [Serializable]
    public class GalleryControlsContainerBackgroundGlyph : Glyph
    {
        #region Methods

        public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
        {
            g.FillRectangle(SystemBrushes.Control, bounds);
            // The border is drawn after the fill so that it stays visible, and with a solid style
            // DrawBorder keeps it inside bounds.
            ControlPaint.DrawBorder(g, bounds, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }
        #endregion
    }
    #endregion
}
