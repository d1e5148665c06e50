/*
 * The ribbon group drop-down being pressed uses TSB_PUSHED, or a pressed push button without
 * themes.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;

namespace Elegant.Ui.RibbonTheme.System
{
    [SerializableAttribute]
    public class RibbonGroupDropDownGlyphPressing : RibbonGroupDropDownGlyphBase
    {
        protected override void RenderNonThemed(Graphics g, Rectangle bounds)
        {
            // This is the same state and fallback as RibbonGroupDropDownGlyphDropDown, so pressing
            // and open look identical.
            ButtonRenderer.DrawButton(g, bounds, PushButtonState.Pressed);
        }

        protected override UxThemeState ThemeState
        {
            get { return UxThemeState.TSB_PUSHED; }
        }
    }
}
