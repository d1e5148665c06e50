/*
 * A focused ribbon tab uses the TIS_FOCUSED tab state from its base and overrides the
 * contextual-color painting to do nothing, so focused tabs never get a colored overlay.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Elegant.Ui.RibbonTheme.System
{
    [SerializableAttribute]
    public class RibbonTabGlyphFocused : RibbonTabGlyphBase
    {
        protected override UxThemeState ThemeState
        {
            get { return UxThemeState.TIS_FOCUSED; }
        }

        protected override void PaintContextualColor(Graphics g, Rectangle bounds)
        {
        }
    }
}
