/*
 * Supplies hover states to HorizontalScrollBarPreviousButtonBaseGlyph for the left scroll arrow.
 * ABS_LEFTHOT is the theme state, and its mirror ABS_RIGHTHOT is the right-to-left state.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using System.ComponentModel.Design;
using Elegant.Ui.RibbonTheme.System;

namespace Elegant.Ui.Common.Theme.System
{
    [Serializable]
    public class HorizontalScrollBarHoveredPreviousButtonGlyph : HorizontalScrollBarPreviousButtonBaseGlyph
    {
        protected override UxThemeState ThemeState
        {
            get
            {
                return UxThemeState.ABS_LEFTHOT;
            }
        }

        protected override UxThemeState RtlThemeState
        {
            get
            {
                return UxThemeState.ABS_RIGHTHOT;
            }
        }

        /// <summary>
        /// The WinForms ButtonState enumeration has no hover member, so Normal is given for the
        /// non-themed state.
        /// </summary>
        protected override ButtonState ButtonState
        {
            get
            {
                return ButtonState.Normal;
            }
        }
    }
}
