using System;
using System.Drawing;
using System.Windows.Forms;

namespace Elegant.Ui
{
    namespace RibbonTheme.System
    {
        /// <summary>
        /// Represents a ribbon group gallery glyph.
        /// </summary>
        [Serializable]
        public class RibbonGroupGalleryGlyph : Glyph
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
                // The gallery is drawn as a control-coloured fill with a one-pixel solid border in
                // the dark control colour. It looks the same whether or not visual styles are
                // active.
                using (Brush brush = new SolidBrush(SystemColors.Control))
                {
                    g.FillRectangle(brush, bounds);
                }
                ControlPaint.DrawBorder(g, bounds, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            }
        }
    }
}
