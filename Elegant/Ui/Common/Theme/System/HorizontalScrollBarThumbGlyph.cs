/*
 * Draws a horizontal scroll bar thumb with the system scroll bar theme, either onto a Graphics or
 * directly onto a device context handle. The abstract base picks the themed part and asks each
 * subclass only for the theme state, and the pressed subclass supplies the pressed state. When no
 * scroll bar theme handle is available, both paths fall back to a plain push-button look that
 * ignores the state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Xml.Serialization;

using Elegant.Ui.Types;
using Elegant.Ui.Native;

namespace Elegant.Ui.Common.Theme.System
{
    #region Theme: System / Glyph: HorizontalScrollBarThumb

    [Serializable]
    public abstract class HorizontalScrollBarThumbBaseGlyph : Glyph
    {
        #region Methods

        /// <summary>
        /// The themed draw converts bounds with Control.RectangleToWindowfulParent, while the
        /// fallback uses the unconverted bounds.
        /// </summary>
        public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
        {
            IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(control, WinApi.VSCLASS_SCROLLBAR);
            if (hTheme != IntPtr.Zero)
            {
                UxThemeUtilities.DrawThemeBackground(hTheme, g, Convert.ToInt32(UxThemePart.SBP_THUMBBTNHORZ),
                    Convert.ToInt32(this.ThemeState), Control.RectangleToWindowfulParent(control, bounds));
            }
            else
                this.RenderNonThemed(g, bounds);
        }

        /// <summary>
        /// Unlike the Graphics overload, this one uses bounds as given and passes the same RECT as
        /// both the drawing rectangle and the clipping rectangle.
        /// </summary>
        public override void Render(global::System.Windows.Forms.Control control, IntPtr hdc, Rectangle bounds)
        {
            IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(control, WinApi.VSCLASS_SCROLLBAR);
            WinApi.RECT rect = new WinApi.RECT(bounds);

            if (hTheme != IntPtr.Zero)
            {
                UxThemeUtilities.DrawThemeBackground(hTheme, hdc, Convert.ToInt32(UxThemePart.SBP_THUMBBTNHORZ),
                Convert.ToInt32(this.ThemeState), ref rect, ref rect);
            }
            else
            {
                WinApi.DrawFrameControl(hdc, ref rect, WinApi.DFC_BUTTON, WinApi.DFCS_BUTTONPUSH);
            }
        }

        /// <summary>
        /// Always draws a normal-state button, whatever ThemeState returns.
        /// </summary>
        protected void RenderNonThemed(Graphics g, Rectangle bounds)
        {
            ControlPaint.DrawButton(g, bounds, ButtonState.Normal);
        }
        #endregion

        #region Properties

        protected abstract UxThemeState ThemeState
        {
            get;
        }
        #endregion
    }
    #endregion

    #region Theme: System / Glyph: HorizontalScrollBarPressedThumb

    /// <summary>
    /// The pressed look of the thumb. Only the theme state differs from the base.
    /// </summary>
    [Serializable]
    public class HorizontalScrollBarPressedThumbGlyph : HorizontalScrollBarThumbBaseGlyph
    {
        #region Properties

        protected override UxThemeState ThemeState
        {
            get
            {
                return UxThemeState.SCRBS_PRESSED;
            }
        }
        #endregion
    }
    #endregion
}
