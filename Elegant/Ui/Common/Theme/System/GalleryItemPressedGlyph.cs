/*
 * Paints a gallery item in its pressed state. Render draws the pressed toolbar-button part of the
 * control's "TOOLBAR" theme when a theme handle exists. Otherwise it draws a classic pushed button
 * through RenderNonThemed, temporarily shifting the Graphics for right-to-left controls.
 */
namespace Elegant.Ui.Common.Theme.System
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Text;
    using global::System.Windows.Forms;
    using global::System.Drawing;

    /// <summary>
    ///   Represents a glyph for paining specific element of gallery item in pressed state.
    /// </summary>
    [Serializable]
    public class GalleryItemPressedGlyph: Glyph
    {
        // METHODS //////////////////////////////////////////////////////////////////

        public override void Render( Control control, Graphics g, Rectangle bounds, bool rtlCorrection )
        {
            IntPtr theme = UxThemeHandleCache.GetThemeHandle( control, "TOOLBAR" );
            if ( theme != IntPtr.Zero )
            {
                UxThemeUtilities.DrawThemeBackground( theme, g, Convert.ToInt32( UxThemePart.ToolBarButton ), Convert.ToInt32( UxThemeState.Pressed ), Elegant.Ui.Control.RectangleToWindowfulParent( control, bounds ) );

            }
            else
            {
                // The translation is applied only on the fallback path and reversed right after
                // drawing, so the caller's transform is unchanged on return.
                if ( control.RightToLeft == RightToLeft.Yes )
                    g.TranslateTransform( (float) Elegant.Ui.Control.RtlCorrectionOffset, 0 );

                RenderNonThemed( g, bounds );

                if ( control.RightToLeft == RightToLeft.Yes )
                    g.TranslateTransform( (float) ( -Elegant.Ui.Control.RtlCorrectionOffset ), 0 );
            }
        }

        protected void RenderNonThemed( Graphics g, Rectangle bounds )
        {
            // ButtonState.Pushed gives the sunken classic look, in contrast to the Normal state
            // used by the hovered glyph.
            ControlPaint.DrawButton( g, bounds, ButtonState.Pushed );
        }
    }
}
