/*
 * Maximize caption button glyph: it names CaptionButton.Maximize and the WP_MAXBUTTON theme part
 * for TitleBarButtonGlyphBase to draw. Both Render overloads move bounds one pixel left when
 * visual styles are off, then hand off to the base class.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using System.ComponentModel.Design;
using Elegant.Ui.RibbonTheme.System;

namespace Elegant.Ui.Common.Theme.System
{
    [Serializable]
    public class TitleBarMaximizeButtonGlyph : TitleBarButtonGlyphBase
    {
        public override void Render( global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection )
        {
            if ( !UxThemeUtilities.IsThemed() )
            {
                // Rectangle is a struct passed by value, so the shift changes only this call's
                // copy, never the caller's rectangle.
                bounds.X -= 1;
            }
            base.Render( control, g, bounds, rtlCorrection );
        }

        public override void Render( global::System.Windows.Forms.Control control, IntPtr hdc, Rectangle bounds )
        {
            if ( !UxThemeUtilities.IsThemed() )
            {
                bounds.X -= 1;
            }
            base.Render( control, hdc, bounds );
        }

        protected override CaptionButton CaptionButtonType
        {
            get
            {
                return CaptionButton.Maximize;
            }
        }

        protected override UxThemePart ThemePart
        {
            get
            {
                return UxThemePart.WP_MAXBUTTON;
            }
        }
    }
}
