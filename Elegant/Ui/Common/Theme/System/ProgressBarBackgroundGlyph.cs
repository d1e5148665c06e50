/*
 * Paints the trough of a progress bar. With a progress theme handle it draws the theme's bar part,
 * except for a marquee-style bar on Vista or later, which gets a shared texture glyph instead.
 * Without a theme handle it falls back to a Window-colored fill inside a ControlDark border.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using Elegant.Ui.Properties;

using Elegant.Ui.Native;
using Elegant.Ui.Types;


namespace Elegant.Ui.Common.Theme.System
{
    #region Theme: System / Glyph: ProgressBarBackground

    [Serializable]
    public class ProgressBarBackgroundGlyph : Glyph
    {
        /// <summary>
        /// Created on the first read of MarqueeBackgroundTg and then shared by every instance,
        /// since the field is static.
        /// </summary>
        private static TextureGlyph _marqueeBackgroundTg;
        public static TextureGlyph MarqueeBackgroundTg
        {
            get
            {
                if (_marqueeBackgroundTg == null)
                    _marqueeBackgroundTg = new TextureGlyph(Resources.MarqueeBackground, new Padding(9, 10, 9, 6));

                return _marqueeBackgroundTg;
            }
        }

        #region Methods

        public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
        {
            IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(control, WinApi.VSCLASS_PROGRESS);
            if (hTheme != IntPtr.Zero)
            {
                if (SystemInfo.IsWindowsVistaOrHigher)
                {
                    // The cast is reached only on the themed Vista-or-later path, so only there
                    // must the control be a ProgressBar.
                    ProgressBar progressBar = (ProgressBar)control;
                    if (progressBar.Style == ProgressBarStyle.Marquee)
                    {
                        MarqueeBackgroundTg.Render(control, g, bounds);
                        // Returning here skips the themed bar part, so a marquee bar gets the
                        // texture alone.
                        return;
                    }
                }

                UxThemeUtilities.DrawThemeBackground(hTheme, g, Convert.ToInt32(UxThemePart.PP_BAR),
                    0, Control.RectangleToWindowfulParent(control, bounds));
            }
            else
                this.RenderNonThemed(g, bounds);
        }

        private void RenderNonThemed(Graphics g, Rectangle bounds)
        {
            g.FillRectangle(SystemBrushes.Window, bounds);
            ControlPaint.DrawBorder(g, bounds, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }
        #endregion
    }
    #endregion
}
