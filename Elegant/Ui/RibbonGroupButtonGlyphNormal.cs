using System;
using System.Drawing;

namespace Elegant.Ui
{
    namespace RibbonTheme.System
    {
        /// <summary>
        /// Represents a ribbon group button glyph in normal state.
        /// </summary>
        [Serializable]
        public class RibbonGroupButtonGlyphNormal : RibbonGroupButtonGlyphBase
        {
            /// <summary>
            /// Renders the glyph when the system does not use themes.
            /// </summary>
            /// <param name="g">
            /// Graphics to draw on.
            /// </param>
            /// <param name="bounds">
            /// Glyph bounds.
            /// </param>
            protected override void RenderNonThemed(Graphics g, Rectangle bounds)
            {
            }

            /// <summary>
            /// Gets the theme state corresponding to this glyph.
            /// </summary>
            protected override UxThemeState ThemeState
            {
                // The normal state draws nothing in classic mode and returns the normal
                // toolbar-button state for themed drawing, so a resting button stays flat.
                get
                {
                    return UxThemeState.ToolBarButtonNormal;
                }
            }
        }
    }
}
