/*
 * A checked, pressed ribbon group check box maps to the CBCheckedPressed theme state, or to
 * CheckBoxRenderer's CheckedPressed glyph without themes.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;

namespace Elegant.Ui.RibbonTheme.System
{
    [SerializableAttribute]
    public class RibbonGroupCheckBoxGlyphCheckedPressed : RibbonGroupCheckBoxGlyphBase
    {
        protected override void RenderNonThemed(Graphics g, Rectangle bounds)
        {
            // Only bounds.Location is used: the renderer draws its glyph at its own fixed size.
            CheckBoxRenderer.DrawCheckBox(g, bounds.Location, CheckBoxState.CheckedPressed);
        }

        protected override UxThemeState ThemeState
        {
            get { return UxThemeState.CBCheckedPressed; }
        }
    }
}
