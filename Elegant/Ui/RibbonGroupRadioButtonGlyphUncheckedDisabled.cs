using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Elegant.Ui
{
    namespace RibbonTheme.System
    {
        /// <summary>
        /// Represents a ribbon group radio button glyph (unchecked disabled state).
        /// </summary>
        [Serializable]
        public class RibbonGroupRadioButtonGlyphUncheckedDisabled : RibbonGroupRadioButtonGlyphBase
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
                // Only bounds.Location is used; the renderer draws the radio glyph at its standard
                // size from that point.
                RadioButtonRenderer.DrawRadioButton(g, bounds.Location, RadioButtonState.UncheckedDisabled);
            }

            /// <summary>
            /// Gets the theme state corresponding to this glyph.
            /// </summary>
            protected override UxThemeState ThemeState
            {
                // This must stay in step with UncheckedDisabled above, so the themed and classic
                // paths show the same state.
                get
                {
                    return UxThemeState.RadioButtonUncheckedDisabled;
                }
            }
        }
    }
}
