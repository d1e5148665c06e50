using System;
using System.Drawing;
using System.Windows.Forms;

namespace Elegant.Ui
{
    namespace RibbonTheme.System
    {
        /// <summary>
        /// Represents a ribbon tab glyph in normal state.
        /// </summary>
        [Serializable]
        public class RibbonTabGlyphNormal : RibbonTabGlyphBase
        {
            /// <summary>
            /// Gets the theme state corresponding to this glyph.
            /// </summary>
            protected override UxThemeState ThemeState
            {
                // A normal tab uses the plain normal theme state.
                get
                {
                    // An empty PaintContextualColor below means no contextual colour is painted in
                    // this state.
                    return UxThemeState.Normal;
                }
            }

            /// <summary>
            /// Paints contextual color.
            /// </summary>
            /// <param name="g">
            /// Graphics to draw on.
            /// </param>
            /// <param name="bounds">
            /// Bounds to draw in.
            /// </param>
            protected override void PaintContextualColor(Graphics g, Rectangle bounds)
            {
            }
        }
    }
}
