/*
 * A ribbon group button that is both pressed and hovered uses TSB_PUSHED_HOT when themed. Without
 * themes it falls back to a pressed push button.
 */
using System;
using System.Windows.Forms.VisualStyles;
using System.Windows.Forms;
using Elegant.Ui.Common.Theme.System;
using System.Drawing;

namespace Elegant.Ui.RibbonTheme.System
{
    [SerializableAttribute]
    public class RibbonGroupButtonGlyphPressedHovered : RibbonGroupButtonGlyphBase
    {
        protected override void RenderNonThemed(Graphics g, Rectangle bounds)
        {
            // The classic renderer has no pressed-and-hot state, so hover makes no difference to
            // this fallback.
            ButtonRenderer.DrawButton(g, bounds, PushButtonState.Pressed);
        }

        protected override UxThemeState ThemeState
        {
            get { return UxThemeState.TSB_PUSHED_HOT; }
        }
    }
}
