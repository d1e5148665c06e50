/*
 * Disabled-state glyph for the track area before a vertical scroll bar's thumb. Without visual
 * styles, it is filled with a blend running from the light to the lightest control color.
 */
namespace Elegant.Ui.Common.Theme.System
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Text;
    using global::System.Windows.Forms;
    using global::System.Drawing;
    using global::System.ComponentModel;

    [global::System.Serializable]
    public class VerticalScrollBarPreviousDisabledTrackGlyph : VerticalScrollBarPreviousTrackBaseGlyph
    {
        protected override UxThemeState ThemeState { get { return UxThemeState.Disabled; } }

        protected override void RenderNonThemed(Graphics g, Rectangle bounds)
        {
            Color begin = global::System.Drawing.SystemColors.ControlLight;
            Color end = global::System.Drawing.SystemColors.ControlLightLight;
            // The blended brush is created here and disposed by the using block once the fill is
            // done.
            using (Brush brush = GraphicsUtilities.GetBlendedBrush(begin, end))
                g.FillRectangle(brush, bounds);
        }
    }
}
