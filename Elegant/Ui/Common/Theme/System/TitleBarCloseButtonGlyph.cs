/*
 * Draws a title bar close button with the window close-button theme part and the Close caption
 * button type. Both Render overloads, for Graphics and for a device context handle, shift the
 * button one pixel left when visual styles are inactive before handing it to the base class.
 */
namespace Elegant.Ui.Common.Theme.System
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Text;
    using global::System.Windows.Forms;
    using global::System.Drawing;

    /// <summary>
    ///   Represents a glyph to be used to paint a close button in a title bar.
    /// </summary>
    [global::System.Serializable]
    public class TitleBarCloseButtonGlyph: TitleBarButtonGlyphBase
    {
        // METHODS //////////////////////////////////////////////////////////////////

        public override void Render( Control control, Graphics g, Rectangle bounds, bool rtlCorrection )
        {
            // Rectangle is a struct, so moving X alters only this local copy and never the
            // caller's bounds.
            if ( !UxThemeUtilities.IsThemed() )
            {
                bounds.X -= 1;
            }

            base.Render( control, g, bounds, rtlCorrection );
        }

        /// <summary>
        /// The device context overload applies the same shift, so both drawing paths place the
        /// button alike.
        /// </summary>
        public override void Render( Control control, IntPtr hdc, Rectangle bounds )
        {
            if ( !UxThemeUtilities.IsThemed() )
            {
                bounds.X -= 1;
            }

            base.Render( control, hdc, bounds );
        }

        protected override CaptionButton CaptionButtonType { get { return CaptionButton.Close; } }
        protected override UxThemePart ThemePart { get { return UxThemePart.WindowCloseButton; } }
    }
}
