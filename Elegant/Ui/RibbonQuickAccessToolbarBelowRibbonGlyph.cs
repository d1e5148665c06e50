using System;
using System.Drawing;
using Elegant.Ui.Common.Theme.System;
using System.Windows.Forms;

namespace Elegant.Ui
{
    namespace RibbonTheme.System
    {
        /// <summary>
        /// Represents a quick access toolbar glyph (displayed below the ribbon).
        /// </summary>
        [Serializable]
        public class RibbonQuickAccessToolbarBelowRibbonGlyph : Glyph
        {
            /// <summary>
            /// Renders the glyph.
            /// </summary>
            /// <param name="control">
            /// Control whose glyph is being rendered.
            /// </param>
            /// <param name="g">
            /// Graphics to draw on.
            /// </param>
            /// <param name="bounds">
            /// Glyph bounds.
            /// </param>
            /// <param name="rtlCorrection">
            /// Indicates whether to reverse glyph layout in case of
            /// RTL localization.
            /// </param>
            public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
            {
                // The toolbar gets a control-coloured fill with an etched 3D border on top, the
                // same whether or not visual styles are active.
                Color baseColor = SystemColors.Control;
                using (Brush brush = new SolidBrush(baseColor))
                {
                    g.FillRectangle(brush, bounds);
                }
                // The border is painted after the fill, so it stays visible.
                Border3DPainter.Draw(control, g, bounds, Border3DStyle.Etched);
            }
        }
    }
}
