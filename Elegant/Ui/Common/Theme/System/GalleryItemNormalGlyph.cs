/*
 * Fills a gallery item's area with the system window color, shifting the drawing by
 * RtlCorrectionOffset for right-to-left controls.
 */
namespace Elegant.Ui.Common.Theme.System
{
    using global::System.Windows.Forms;
    using global::System.Drawing;

    /// <summary>
    ///   Represents a glyph for paining specific element of gallery item in normal state.
    /// </summary>
    [global::System.Serializable]
    public class GalleryItemNormalGlyph: Glyph
    {
        // METHODS //////////////////////////////////////////////////////////////////

        public override void Render( Control control, Graphics g, Rectangle bounds, bool rtlCorrection )
        {
            if ( control.RightToLeft == RightToLeft.Yes )
                g.TranslateTransform( (float)Elegant.Ui.Control.RtlCorrectionOffset, 0 );

            g.FillRectangle( SystemBrushes.Window, bounds );

            // Undoes the earlier translation so the Graphics leaves with the transform it arrived
            // with.
            if ( control.RightToLeft == RightToLeft.Yes )
                g.TranslateTransform( (float) ( -Elegant.Ui.Control.RtlCorrectionOffset ), 0 );
        }
    }
}
