/*
 * Gives HorizontalScrollBarThumbBaseGlyph the hot scroll-bar state SCRBS_HOT so the horizontal
 * thumb is drawn as hovered; the base class does all the drawing.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using System.ComponentModel.Design;
using Elegant.Ui.RibbonTheme.System;

namespace Elegant.Ui.Common.Theme.System
{
    [Serializable]
    public class HorizontalScrollBarHoveredThumbGlyph : HorizontalScrollBarThumbBaseGlyph
    {
        protected override UxThemeState ThemeState
        {
            get
            {
                return UxThemeState.SCRBS_HOT;
            }
        }
    }
}
