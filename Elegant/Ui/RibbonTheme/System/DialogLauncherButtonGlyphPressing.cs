/*
 * Supplies the pressed look for the dialog launcher button: the TSB_PUSHED theme state, or a
 * pressed ButtonRenderer push button without themes.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;

namespace Elegant.Ui.RibbonTheme.System
{
    [SerializableAttribute]
    public class DialogLauncherButtonGlyphPressing : DialogLauncherButtonGlyphBase
    {
        protected override void RenderNonThemed(Graphics g, Rectangle bounds)
        {
            // ButtonRenderer stretches the push button over all of bounds.
            ButtonRenderer.DrawButton(g, bounds, PushButtonState.Pressed);
        }

        protected override UxThemeState ThemeState
        {
            get { return UxThemeState.TSB_PUSHED; }
        }
    }
}
