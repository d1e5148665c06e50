/*
 * Draws the down arrow button of a vertical scroll bar, either onto a Graphics or onto a device
 * context handle. The abstract base always uses the scroll bar theme's arrow button part and asks
 * subclasses for a theme state and a ButtonState. Without a theme, it uses ControlPaint or
 * DrawFrameControl with that ButtonState. The normal and hovered subclasses differ only in theme
 * state, so they look the same without a theme.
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
    #region Theme: System / Glyph: VerticalScrollBarNextButton

    [Serializable]
    public abstract class VerticalScrollBarNextButtonBaseGlyph : Glyph
    {
        #region Methods

        public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
        {
            IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(control, WinApi.VSCLASS_SCROLLBAR);
            if (hTheme != IntPtr.Zero)
            {
                UxThemeUtilities.DrawThemeBackground(hTheme, g, Convert.ToInt32(UxThemePart.SBP_ARROWBTN),
                    Convert.ToInt32(this.ThemeState), Control.RectangleToWindowfulParent(control, bounds));
            }
            else
            {
                // For right-to-left controls the drawing is shifted by Control.RtlCorrectionOffset
                // and then shifted back, so later drawing on the same Graphics is not moved.
                if (control.RightToLeft == RightToLeft.Yes)
                    g.TranslateTransform(Control.RtlCorrectionOffset, 0);

                ControlPaint.DrawScrollButton(g, bounds, ScrollButton.Down, this.ButtonState);

                if (control.RightToLeft == RightToLeft.Yes)
                    g.TranslateTransform(-Control.RtlCorrectionOffset, 0);
            }
        }

        public override void Render(global::System.Windows.Forms.Control control, IntPtr hdc, Rectangle bounds)
        {
            IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(control, WinApi.VSCLASS_SCROLLBAR);
            // The device-context path uses bounds as given, with no parent conversion and no
            // right-to-left shift. It passes the same RECT as both the drawing and the clipping
            // rectangle.
            WinApi.RECT rect = new WinApi.RECT(bounds);

            if (hTheme != IntPtr.Zero)
            {
                UxThemeUtilities.DrawThemeBackground(hTheme, hdc, Convert.ToInt32(UxThemePart.SBP_ARROWBTN),
                Convert.ToInt32(this.ThemeState), ref rect, ref rect);
            }
            else
            {
                // ButtonState members have the same numeric values as the DFCS_ state flags, so
                // the cast can be OR-ed with DFCS_SCROLLDOWN. ButtonState.Normal adds nothing.
                WinApi.DrawFrameControl(hdc, ref rect, WinApi.DFC_SCROLL, WinApi.DFCS_SCROLLDOWN | (int)this.ButtonState);
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// The theme state for SBP_ARROWBTN, used by both themed paths.
        /// </summary>
        protected abstract UxThemeState ThemeState
        {
            get;
        }


        /// <summary>
        /// The state for the non-themed paths. It goes to ControlPaint.DrawScrollButton and, as
        /// flags, to DrawFrameControl.
        /// </summary>
        protected abstract ButtonState ButtonState
        {
            get;
        }
        #endregion
    }
    #endregion

    #region Theme: System / Glyph: VerticalScrollBarNormalNextButton

    [Serializable]
    public class VerticalScrollBarNormalNextButtonGlyph : VerticalScrollBarNextButtonBaseGlyph
    {
        #region Properties

        protected override UxThemeState ThemeState
        {
            get
            {
                // The down-arrow normal state, used only when a scroll bar theme handle exists.
                return UxThemeState.ABS_DOWNNORMAL;
            }
        }

        protected override ButtonState ButtonState
        {
            get
            {
                return ButtonState.Normal;
            }
        }
        #endregion
    }
    #endregion

    #region Theme: System / Glyph: VerticalScrollBarHoveredNextButton

    [Serializable]
    public class VerticalScrollBarHoveredNextButtonGlyph : VerticalScrollBarNextButtonBaseGlyph
    {
        #region Properties

        protected override UxThemeState ThemeState
        {
            get
            {
                // The down-arrow hot state. Without a theme, the Normal ButtonState below makes
                // this button look like the unhovered one.
                return UxThemeState.ABS_DOWNHOT;
            }
        }

        protected override ButtonState ButtonState
        {
            get
            {
                return ButtonState.Normal;
            }
        }
        #endregion
    }
    #endregion
}
