/*
 * Draws the hovered scroll button of a popup menu. It paints a ControlLightLight fill, then the
 * hot push-button part of the button theme, or a ButtonRenderer button when no button theme handle
 * is available.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Xml.Serialization;

using Elegant.Ui.Types;
using Elegant.Ui.Native;

namespace Elegant.Ui.Common.Theme.System
{
    #region Theme: System / Glyph: PopupMenuScrollButtonHovered

    [Serializable]
    public class PopupMenuScrollButtonGlyphHovered : Glyph
    {
        #region Methods

        public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
        {
            // The fill comes first, so any area the themed button leaves undrawn shows the light
            // background instead of earlier content.
            g.FillRectangle(SystemBrushes.ControlLightLight, bounds);

            IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(control, WinApi.VSCLASS_BUTTON);
            if (hTheme != IntPtr.Zero)
            {
                UxThemeUtilities.DrawThemeBackground(hTheme, g, Convert.ToInt32(UxThemePart.BP_PUSHBUTTON),
                    Convert.ToInt32(UxThemeState.PBS_HOT), Control.RectangleToWindowfulParent(control, bounds));
            }
            else
                this.RenderNonThemed(control, g, bounds);
        }

        /// <summary>
        /// Subclasses may override this non-themed look. This one draws the Pressed state of
        /// PushButtonState over the whole of bounds.
        /// </summary>
        protected virtual void RenderNonThemed(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds)
        {
            ButtonRenderer.DrawButton(g, bounds, PushButtonState.Pressed);
        }
        #endregion
    }
    #endregion
}
