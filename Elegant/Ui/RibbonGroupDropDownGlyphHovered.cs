using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Elegant.Ui
{
    namespace RibbonTheme.System
    {
        /// <summary>
        /// Represents a ribbon group drop-down glyph in hovered state.
        /// </summary>
        [Serializable]
        public class RibbonGroupDropDownGlyphHovered : RibbonGroupDropDownGlyphBase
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
                // In classic mode the hovered drop-down is drawn as a hot push button, with
                // Windows Forms choosing its look.
                ButtonRenderer.DrawButton(g, bounds, PushButtonState.Hot);
            }

            /// <summary>
            /// Gets the theme state corresponding to this glyph.
            /// </summary>
            protected override UxThemeState ThemeState
            {
                // Themed drawing uses the toolbar-button hovered state, the same as hovered group
                // buttons.
                get
                {
                    return UxThemeState.ToolBarButtonHovered;
                }
            }
        }
    }
}
