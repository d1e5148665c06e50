/*
 * Paints the background of an expanded ribbon group. It fills bounds with the control color, or
 * the lighter control color while Hovered is set, then draws an etched 3D border and a contextual
 * color image for ContextualTabType. It never asks for a theme handle, so it paints the same way
 * with or without visual styles.
 */
namespace Elegant.Ui.RibbonTheme.System {
    using global::System;
    using global::System.Drawing;
    using global::System.Windows.Forms;
    using Elegant.Ui.Common.Theme.System;

    [Serializable]
    public class RibbonGroupExpandedGlyph : Glyph {
        /// <summary>
        /// Read on each render to pick the fill color; setting it before a paint switches the same
        /// instance between hover and normal.
        /// </summary>
        private bool _Hovered;
        private RibbonContextualTabType _ContextualTabType;

        public override void Render(Control control, Graphics g, Rectangle bounds, bool rtlCorrection) {
            // For example, Hovered true fills with SystemColors.ControlLight, and false fills with
            // SystemColors.Control.
            Color color = this.Hovered ? SystemColors.ControlLight : SystemColors.Control;
            using (Brush brush2 = new SolidBrush(color)){
                g.FillRectangle(brush2, bounds);
            }
            // The border goes over the fill and under the color image; the control is passed along
            // with the graphics.
            Border3DPainter.Draw(control, g, bounds, Border3DStyle.Etched);
            this.PaintContextualColor(g, bounds);
        }

        public bool Hovered {
            get {
                return this._Hovered;
            }
            set {
                this._Hovered = value;
            }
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
        /// Maps each of the seven colors to its tab-page image, the same mapping the collapsed
        /// group glyph uses; any other value draws nothing.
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
            // Stretched across the whole bounds, so an opaque image would cover the etched border.
            g.DrawImage(image, bounds);
        }
    }
}
