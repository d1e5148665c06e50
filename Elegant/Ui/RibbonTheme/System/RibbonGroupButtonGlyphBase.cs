/*
 * Base for ribbon group button glyphs. Render first fills the background, then draws the TOOLBAR
 * theme's button part in the state a subclass supplies, or asks the subclass to paint itself when
 * no theme handle exists.
 */
using System;
using Elegant.Ui.Common.Theme.System;
using System.Drawing;
using System.Windows.Forms;

namespace Elegant.Ui.RibbonTheme.System
{
    [SerializableAttribute]
    public abstract class RibbonGroupButtonGlyphBase : Glyph
    {
        public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
        {
            // The background is filled before either branch, so both the themed part and the
            // classic drawing land on top of it.
            base.FillBackground(control, g, bounds, rtlCorrection);
            IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(control, "TOOLBAR");
            if (hTheme != IntPtr.Zero)
                UxThemeUtilities.DrawThemeBackground(hTheme, g, Convert.ToInt32(UxThemePart.TP_BUTTON), Convert.ToInt32(ThemeState), Control.RectangleToWindowfulParent(control, bounds));
            else
                RenderNonThemed(g, bounds);
        }

        /// <summary>
        /// Subclasses implement this fallback, which runs only when the TOOLBAR theme handle is
        /// zero.
        /// </summary>
        protected abstract void RenderNonThemed(Graphics g, Rectangle bounds);

        /// <summary>
        /// This value is converted to an int and passed as the theme state id for TP_BUTTON.
        /// </summary>
        protected abstract UxThemeState ThemeState
        {
            get;
        }
    }
}
