/*
 * Gives VerticalScrollBarPreviousButtonBaseGlyph the up-arrow hot state ABS_UPHOT, and Normal for
 * non-themed drawing because ButtonState has no hover member; no right-to-left state is overridden
 * here.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using System.ComponentModel.Design;
using Elegant.Ui.RibbonTheme.System;

namespace Elegant.Ui.Common.Theme.System
{
    [Serializable]
    public class VerticalScrollBarHoveredPreviousButtonGlyph : VerticalScrollBarPreviousButtonBaseGlyph
    {
        protected override UxThemeState ThemeState
        {
            get
            {
                return UxThemeState.ABS_UPHOT;
            }
        }

        protected override ButtonState ButtonState
        {
            get
            {
                return ButtonState.Normal;
            }
        }
    }
}
