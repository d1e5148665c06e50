/*
 * Paints the hovered application button as a light ellipse with a dark outline. It uses system
 * colors, so the look follows the active Windows color scheme.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Elegant.Ui.RibbonTheme.System
{
    [SerializableAttribute]
    public class ApplicationButtonGlyphHovered : Glyph
    {
        public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
        {
            // The caller's smoothing mode is saved here and restored in finally, so the
            // antialiasing switched on below does not carry over to later drawing on the same
            // Graphics.
            SmoothingMode oldSmoothingMode = g.SmoothingMode;
            try
            {
                // The size shrinks by one pixel so the outline stays inside bounds: for a 20x20
                // area the ellipse is 19x19 and its edge ends on pixel 19.
                Rectangle hoveredBounds = new Rectangle(bounds.Location, bounds.Size - new Size(1, 1));
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.FillEllipse(SystemBrushes.ControlLightLight, hoveredBounds);
                g.DrawEllipse(SystemPens.ControlDarkDark, hoveredBounds);
            }
            finally
            {
                g.SmoothingMode = oldSmoothingMode;
            }
        }
    }
}
