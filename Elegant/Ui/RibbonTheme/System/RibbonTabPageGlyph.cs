/*
 * Paints the body of a ribbon tab page. With a "TAB" theme handle it draws the theme's pane part;
 * otherwise it draws a control-colored fill with a raised 3D border. In both cases it then
 * stretches a contextual color image for ContextualTabType over the page. Unlike the tab header
 * glyph, it does not trim bounds.
 */
namespace Elegant.Ui.RibbonTheme.System {
    using global::System;
    using global::System.Drawing;
    using Mag = global::System.Windows.Forms;
    using Elegant.Ui.Common.Theme.System;

    [Serializable]
    public class RibbonTabPageGlyph : Glyph {
        /// <summary>
        /// Picks the overlay image on each render; None, or any value without a case, draws no
        /// overlay.
        /// </summary>
        private RibbonContextualTabType _ContextualTabType;
        public override void Render(Mag::Control control, Graphics g, Rectangle bounds, bool rtlCorrection) {
            IntPtr themeHandle = UxThemeHandleCache.GetThemeHandle(control, "TAB");
            if (themeHandle != IntPtr.Zero) {
                // State is passed as a fixed 0 rather than taken from a subclass. Bounds go
                // through RectangleToWindowfulParent for the theme call only.
                UxThemeUtilities.DrawThemeBackground(themeHandle, g, Convert.ToInt32(UxThemePart.TabPane), 0, Control.RectangleToWindowfulParent(control, bounds));
            } else {
                using (Brush fillBrush = new SolidBrush(SystemColors.Control)) {
                    g.FillRectangle(fillBrush, bounds);
                }
                // The raised border is drawn over the fill, passing the control and an extra
                // argument of 10.
                Border3DPainter.Draw(control, g, bounds, Mag::Border3DStyle.Raised, 10);
            }
            // Drawn last, with untranslated bounds, so the image sits over either background.
            this.PaintContextualColor(g, bounds);

        }

        public RibbonContextualTabType ContextualTabType {
            get {
                return this._ContextualTabType;
            }
            set {
                this._ContextualTabType = value;
            }
        }

        /// <summary>
        /// Uses the same tab-page images as the group glyphs, not the tab-header images.
        /// </summary>
        protected void PaintContextualColor(Graphics g, Rectangle bounds) {
            Image image;
            switch (this.ContextualTabType) {
                case RibbonContextualTabType.Blue: {
                    image = Elegant.Ui.Properties.Resources.RibbonTabPageBlue;
                    break;
                }
                case RibbonContextualTabType.Cyan: {
                    image = Elegant.Ui.Properties.Resources.RibbonTabPageCyan;
                    break;
                }
                case RibbonContextualTabType.Green: {
                    image = Elegant.Ui.Properties.Resources.RibbonTabPageGreen;
                    break;
                }
                case RibbonContextualTabType.Orange: {
                    image = Elegant.Ui.Properties.Resources.RibbonTabPageOrange;
                    break;
                }
                case RibbonContextualTabType.Violet: {
                    image = Elegant.Ui.Properties.Resources.RibbonTabPageViolet;
                    break;
                }
                case RibbonContextualTabType.Yellow: {
                    image = Elegant.Ui.Properties.Resources.RibbonTabPageYellow;
                    break;
                }
                case RibbonContextualTabType.Red: {
                    image = Elegant.Ui.Properties.Resources.RibbonTabPageRed;
                    break;
                }
                default: {
                    return;
                }
            }
            // Scales the entire image to the page size.
            g.DrawImage(image, bounds);
        }
    }
}
