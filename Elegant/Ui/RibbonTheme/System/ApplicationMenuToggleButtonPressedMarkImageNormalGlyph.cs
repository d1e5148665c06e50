/*
 * Draws the check mark of a pressed toggle item and reports how large that mark is. Both rendering
 * and DesiredSize test for a MENU theme handle: the themed popup-check part is used when there is
 * one, and the Checkmark bitmap when there is not.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Security.Permissions;
using Elegant.Ui.Properties;

namespace Elegant.Ui.RibbonTheme.System
{
    [SerializableAttribute]
    public class ApplicationMenuToggleButtonPressedMarkImageNormalGlyph : Glyph
    {
        public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
        {
            IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(control, "MENU");
            if (hTheme != IntPtr.Zero)
                UxThemeUtilities.DrawThemeBackground(hTheme, g, Convert.ToInt32(UxThemePart.MENU_POPUPCHECK), Convert.ToInt32(UxThemeState.MC_CHECKMARKNORMAL), Control.RectangleToWindowfulParent(control, bounds));
            else
                RenderNonThemed(g, bounds, control);
        }

        protected virtual void RenderNonThemed(Graphics g, Rectangle bounds, Control control)
        {
            // The bitmap is drawn at its natural size from the top-left of bounds; bounds is not
            // used to scale it.
            g.DrawImage(Resources.Checkmark, bounds.Location);
        }

        /// <summary>
        /// DesiredSize and Render make the same theme-or-bitmap choice, so layout sizes the mark
        /// the way it will later be painted.
        /// </summary>
        public override Size DesiredSize
        {
            get
            {
                IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(Control.InvisibleDummyWindow, "MENU");
                if (hTheme != IntPtr.Zero)
                {
                    // A temporary Graphics from the hidden window is needed to measure the part,
                    // and the using block disposes it once the size is returned.
                    using (Graphics g = Control.InvisibleDummyWindow.CreateGraphics())
                    {
                        // The size is queried with state None rather than the checkmark state used
                        // when drawing.
                        return UxThemeUtilities.GetThemePartSize(hTheme, g, UxThemePart.MENU_POPUPCHECK, UxThemeState.None);
                    }
                }
                else
                    return Resources.Checkmark.Size;
            }
        }
    }
}
