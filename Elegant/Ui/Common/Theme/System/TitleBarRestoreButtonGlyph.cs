/*
 * Draws the title bar restore button for the System theme, supplying the caption button type and
 * the window theme part to TitleBarButtonGlyphBase. When no theme is active, both render overloads
 * shift the bounds one pixel left before passing them on.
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
    #region Theme: System / Glyph: TitleBarRestoreButton

    [Serializable]
    public class TitleBarRestoreButtonGlyph : TitleBarButtonGlyphBase
    {
        #region Methods

        public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
        {
            // Rectangle is a struct passed by value, so the shift affects only this call. A button
            // at X = 10 is drawn at X = 9.
            if (!UxThemeUtilities.IsThemed())
                bounds.X--;

            base.Render(control, g, bounds, rtlCorrection);
        }

        public override void Render(global::System.Windows.Forms.Control control, IntPtr hdc, Rectangle bounds)
        {
            // The device-context overload applies the same one-pixel shift, so both paths place
            // the button alike.
            if (!UxThemeUtilities.IsThemed())
                bounds.X--;

            base.Render(control, hdc, bounds);
        }
        #endregion

        #region Properties

        protected override CaptionButton CaptionButtonType
        {
            get
            {
                return CaptionButton.Restore;
            }
        }

        protected override UxThemePart ThemePart
        {
            get
            {
                return UxThemePart.WP_RESTOREBUTTON;
            }
        }
        #endregion
    }
    #endregion
}
