/*
 * Draws the pressed state of the upper track of a vertical scroll bar. It supplies the theme state
 * to VerticalScrollBarPreviousTrackBaseGlyph and provides its own non-themed fill.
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
    #region Theme: System / Glyph: VerticalScrollBarPreviousPressedTrack

    [Serializable]
    public class VerticalScrollBarPreviousPressedTrackGlyph : VerticalScrollBarPreviousTrackBaseGlyph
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

        #region Methods

        protected override void RenderNonThemed(Graphics g, Rectangle bounds)
        {
            Color color1 = Color.Black;
            Color color2 = SystemColors.ControlDarkDark;

            // GraphicsUtilities.GetBlendedBrush builds the brush from black and ControlDarkDark,
            // and the brush is disposed once the track is filled.
            using (Brush blendedBrush = GraphicsUtilities.GetBlendedBrush(color1, color2))
            {
                g.FillRectangle(blendedBrush, bounds);
            }
        }
        #endregion
    }
    #endregion
}
