/*
 * The disabled ribbon group drop-down uses the TSB_DROPDOWN_DISABLED toolbar state. Without themes
 * it draws nothing at all, since this base fills no background.
 */
using System;
using System.Windows.Forms.VisualStyles;
using System.Drawing;

namespace Elegant.Ui.RibbonTheme.System
{
    [SerializableAttribute]
    public class RibbonGroupDropDownGlyphDisabled : RibbonGroupDropDownGlyphBase
    {
        protected override void RenderNonThemed(Graphics g, Rectangle bounds)
        {
        }

        protected override UxThemeState ThemeState
        {
            get { return UxThemeState.TSB_DROPDOWN_DISABLED; }
        }
    }
}
