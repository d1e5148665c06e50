/*
 * The disabled ribbon group button uses the TSB_NORMAL_DISABLED toolbar state. Without themes it
 * adds nothing to the background already filled by the base.
 */
using System;
using System.Windows.Forms.VisualStyles;
using System.Drawing;

namespace Elegant.Ui.RibbonTheme.System
{
    [SerializableAttribute]
    public class RibbonGroupButtonGlyphDisabled : RibbonGroupButtonGlyphBase
    {
        protected override void RenderNonThemed(Graphics g, Rectangle bounds)
        {
        }

        protected override UxThemeState ThemeState
        {
            get { return UxThemeState.TSB_NORMAL_DISABLED; }
        }
    }
}
