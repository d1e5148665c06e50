using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Elegant.Ui
{
    namespace RibbonTheme.System
    {
        /// <summary>
        /// Represents a ribbon group check box glyph in indeterminated disabled state.
        /// </summary>
        [Serializable]
        public class RibbonGroupCheckBoxGlyphIndeterminatedDisabled : RibbonGroupCheckBoxGlyphBase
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
                // In classic mode the box is drawn at bounds.Location at the renderer's own glyph
                // size, so the bounds width and height are ignored. The mixed state shows the
                // indeterminate mark.
                CheckBoxRenderer.DrawCheckBox(g, bounds.Location, CheckBoxState.MixedDisabled);
            }

            /// <summary>
            /// Gets the theme state corresponding to this glyph.
            /// </summary>
            protected override UxThemeState ThemeState
            {
                // The themed state must match the classic state above, mixed and disabled, so both
                // paths show the same meaning.
                get
                {
                    return UxThemeState.CheckBoxMixedDisabled;
                }
            }
        }
    }
}
