using System;
using System.Windows.Forms;

namespace Elegant.Ui
{
    namespace RibbonTheme.System
    {
        /// <summary>
        /// Represents a minimized ribbon group glyph in normal state.
        /// </summary>
        [Serializable]
        public class RibbonGroupCollapsedGlyphNormal : RibbonGroupCollapsedGlyphBase
        {
            /// <summary>
            /// Gets the theme state corresponding to this glyph.
            /// </summary>
            protected override UxThemeState ThemeState
            {
                // Both the theme state and the classic button state are the normal ones; the base
                // class picks which to use.
                get
                {
                    return UxThemeState.ToolBarButtonNormal;
                }
            }

            /// <summary>
            /// Gets the button state.
            /// </summary>
            protected override ButtonState State
            {
                // This is the classic ButtonState counterpart of the themed state above.
                get
                {
                    return ButtonState.Normal;
                }
            }
        }
    }
}
