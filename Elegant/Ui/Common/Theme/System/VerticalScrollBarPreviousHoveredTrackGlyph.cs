/*
 * Gives the upper track of a vertical scroll bar its hovered look: the UpHot theme state, or a
 * fill that blends two light system colors.
 */
namespace Elegant.Ui.Common.Theme.System {
    using global::System;
    using global::System.Drawing;

    [Serializable]
    public class VerticalScrollBarPreviousHoveredTrackGlyph : VerticalScrollBarPreviousTrackBaseGlyph {
        protected override UxThemeState ThemeState {
            get {
                return UxThemeState.UpHot;
            }
        }

        protected override void RenderNonThemed(Graphics g, Rectangle bounds) {
            Color colorBackground = SystemColors.ControlLight;
            Color colorForeground = SystemColors.ControlLightLight;
            // The brush comes from blending ControlLight with ControlLightLight and is disposed
            // after the fill.
            using(Brush brush = GraphicsUtilities.GetBlendedBrush(colorBackground, colorForeground)) {
                g.FillRectangle(brush, bounds);
            }
        }
    }
}
