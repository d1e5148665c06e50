using System;
using System.Drawing;

using System.Windows.Forms;
namespace Elegant.Ui
{
    namespace RibbonTheme.System
    {
        /// <summary>
        /// Represents a ribbon group separator glyph.
        /// </summary>
        [Serializable]
        public class RibbonGroupSeparatorGlyph : Glyph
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
                using (Pen pen = new Pen(SystemColors.ControlDark))
                {
                    // A dark line at the left edge with a light line one pixel to its right gives
                    // an etched look, so the separator needs at least 2 px of width. Both lines
                    // run from Bottom, which lies one pixel below the bounds.
                    g.DrawLine(
                        pen,
                        bounds.Left,
                        bounds.Bottom,
                        bounds.Left,
                        bounds.Top);
                }
                using (Pen pen = new Pen(SystemColors.ControlLightLight))
                {
                    g.DrawLine(
                        pen,
                        bounds.Left + 1,
                        bounds.Bottom,
                        bounds.Left + 1,
                        bounds.Top);
                }
            }
        }
    }
}
