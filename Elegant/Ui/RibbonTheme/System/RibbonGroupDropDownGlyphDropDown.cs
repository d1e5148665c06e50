/*
 * The ribbon group drop-down shown while its list is open uses the TSB_PUSHED toolbar state.
 * Without themes it uses a pressed push button.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;

namespace Elegant.Ui.RibbonTheme.System
{
    [SerializableAttribute]
    public class RibbonGroupDropDownGlyphDropDown : RibbonGroupDropDownGlyphBase
    {
        protected override void RenderNonThemed(Graphics g, Rectangle bounds)
        {
            // The pressed push button is stretched across the whole bounds.
            ButtonRenderer.DrawButton(g, bounds, PushButtonState.Pressed);
        }

        protected override UxThemeState ThemeState
        {
            get { return UxThemeState.TSB_PUSHED; }
        }
    }
}
