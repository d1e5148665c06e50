/*
 * Draws the up arrow button of a vertical scroll bar, either onto a Graphics or onto a device
 * context handle. The abstract base draws the scroll bar theme's arrow button part with a theme
 * state supplied by the subclass. Without a theme, it uses ControlPaint or DrawFrameControl with a
 * ButtonState supplied by the subclass. The hovered subclass picks its theme state from the
 * operating system version.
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
    #region Theme: System / Glyph: VerticalScrollBarNormalPreviousButton

    [Serializable]
    public abstract class VerticalScrollBarPreviousButtonBaseGlyph : Glyph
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
                // Right-to-left controls are shifted by Control.RtlCorrectionOffset for this one
                // call and then shifted back, so the Graphics transform is left as it was.
                if (control.RightToLeft == RightToLeft.Yes)
                    g.TranslateTransform(Control.RtlCorrectionOffset, 0);

                ControlPaint.DrawScrollButton(g, bounds, ScrollButton.Up, this.ButtonState);

                if (control.RightToLeft == RightToLeft.Yes)
                    g.TranslateTransform(-Control.RtlCorrectionOffset, 0);
            }
        }

        public override void Render(global::System.Windows.Forms.Control control, IntPtr hdc, Rectangle bounds)
        {
            IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(control, WinApi.VSCLASS_SCROLLBAR);
            // As in the Graphics overload, the theme part and state come from the same properties,
            // but bounds are used as given and serve as both drawing and clipping rectangle.
            WinApi.RECT rect = new WinApi.RECT(bounds);

            if (hTheme != IntPtr.Zero)
            {
                UxThemeUtilities.DrawThemeBackground(hTheme, hdc, Convert.ToInt32(UxThemePart.SBP_ARROWBTN),
                Convert.ToInt32(this.ThemeState), ref rect, ref rect);
            }
            else
            {
                // ButtonState values double as DFCS_ flags, so the cast combines directly with
                // DFCS_SCROLLUP.
                WinApi.DrawFrameControl(hdc, ref rect, WinApi.DFC_SCROLL, WinApi.DFCS_SCROLLUP | (int)this.ButtonState);
            }
        }
        #endregion

        #region Properties

        protected abstract UxThemeState ThemeState
        {
            get;
        }


        protected abstract ButtonState ButtonState
        {
            get;
        }
        #endregion
    }
    #endregion

    #region Theme: System / Glyph: VerticalScrollBarScrollBarHoveredPreviousButton

    [Serializable]
    public class VerticalScrollBarScrollBarHoveredPreviousButtonGlyph : VerticalScrollBarPreviousButtonBaseGlyph
    {
        #region Properties

        protected override UxThemeState ThemeState
        {
            get
            {
                // Major version 5 or lower, the XP generation and earlier, gets SCRBS_HOT. Version
                // 6 and later get ABS_UPHOVER.
                if (Environment.OSVersion.Version.Major <= 5)
                    return UxThemeState.SCRBS_HOT;
                else
                    return UxThemeState.ABS_UPHOVER;
            }
        }

        protected override ButtonState ButtonState
        {
            get
            {
                // This stays Normal, so without a theme the hovered button looks like an unhovered
                // one.
                return ButtonState.Normal;
            }
        }
        #endregion
    }
    #endregion
}
