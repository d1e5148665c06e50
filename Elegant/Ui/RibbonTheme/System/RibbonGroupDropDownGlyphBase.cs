/*
 * Base for ribbon group drop-down glyphs. It draws the TOOLBAR theme's drop-down button part in
 * the state a subclass supplies, or calls the subclass fallback when no theme handle is available.
 */
using System;
using Elegant.Ui.Common.Theme.System;
using System.Drawing;
using System.Windows.Forms;

namespace Elegant.Ui.RibbonTheme.System
{
    [SerializableAttribute]
    public abstract class RibbonGroupDropDownGlyphBase : Glyph
    {
        public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
        {
            // Unlike the button base, nothing fills the background first, so a fallback that draws
            // nothing leaves the area untouched.
            IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(control, "TOOLBAR");
            if (hTheme != IntPtr.Zero)
                UxThemeUtilities.DrawThemeBackground(hTheme, g, Convert.ToInt32(UxThemePart.TP_DROPDOWNBUTTON), Convert.ToInt32(ThemeState), Control.RectangleToWindowfulParent(control, bounds));
            else
                RenderNonThemed(g, bounds);
        }

        protected abstract void RenderNonThemed(Graphics g, Rectangle bounds);

        protected abstract UxThemeState ThemeState
        {
            get;
        }
    }
}
