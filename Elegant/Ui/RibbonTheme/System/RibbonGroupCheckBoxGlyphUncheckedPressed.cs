/*
 * An unchecked, pressed ribbon group check box maps to the CBUncheckedPressed theme state, or to
 * CheckBoxRenderer's UncheckedPressed glyph without themes.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;

namespace Elegant.Ui.RibbonTheme.System
{
    [SerializableAttribute]
    public class RibbonGroupCheckBoxGlyphUncheckedPressed : RibbonGroupCheckBoxGlyphBase
    {
        protected override void RenderNonThemed(Graphics g, Rectangle bounds)
        {
            // Only bounds.Location is used: the renderer draws its glyph at its own fixed size.
            CheckBoxRenderer.DrawCheckBox(g, bounds.Location, CheckBoxState.UncheckedPressed);
        }

        protected override UxThemeState ThemeState
        {
            get { return UxThemeState.CBUncheckedPressed; }
        }
    }
}
