/*
 * Paints the pressed application button as a darker filled ellipse with the same dark outline as
 * the hovered state. The caller's smoothing mode is saved and restored around the antialiased
 * drawing.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Windows.Forms;

namespace Elegant.Ui.RibbonTheme.System
{
    [SerializableAttribute]
    public class ApplicationButtonGlyphPressed : Glyph
    {
        public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
        {
            SmoothingMode oldSmoothingMode = g.SmoothingMode;
            try
            {
                g.SmoothingMode = SmoothingMode.HighQuality;
                // This uses the same one-pixel inset as the hovered glyph, so the two states
                // outline exactly the same ellipse when the button switches between them.
                Rectangle hoveredBounds = new Rectangle(bounds.Location, bounds.Size - new Size(1, 1));
                g.FillEllipse(SystemBrushes.ControlDark, hoveredBounds);
                g.DrawEllipse(SystemPens.ControlDarkDark, hoveredBounds);
            }
            finally
            {
                g.SmoothingMode = oldSmoothingMode;
            }
        }
    }
}
