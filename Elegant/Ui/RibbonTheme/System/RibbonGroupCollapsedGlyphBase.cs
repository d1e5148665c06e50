/*
 * Paints a collapsed ribbon group as a push button. It uses the "BUTTON" theme's push-button part
 * in the subclass's theme state when a handle exists, and ControlPaint's classic button in the
 * subclass's ButtonState otherwise. In both cases it then stretches a contextual color image,
 * chosen by ContextualTabType, over the same bounds. For a type with no matching image, nothing
 * more is drawn.
 */
namespace Elegant.Ui.RibbonTheme.System {
    using global::System;
    using global::System.Drawing;
    using Mag = global::System.Windows.Forms;

    [Serializable]
    public abstract class RibbonGroupCollapsedGlyphBase : Glyph {
        /// <summary>
        /// Selects the overlay image in PaintContextualColor; it is read on every render, so a
        /// change shows on the next paint.
        /// </summary>
        private RibbonContextualTabType _ContextualTabType;
        protected abstract UxThemeState ThemeState {
            get;
        }

        protected abstract Mag::ButtonState State {
            get;
        }

        public override void Render(Mag::Control control, Graphics g, Rectangle bounds, bool rtlCorrection) {
            IntPtr themeHandle = UxThemeHandleCache.GetThemeHandle(control, "BUTTON");
            if (themeHandle != IntPtr.Zero) {
                // The theme call gets bounds translated by Control.RectangleToWindowfulParent; the
                // classic button and the overlay use the raw bounds.
                UxThemeUtilities.DrawThemeBackground(
                    themeHandle,
                    g,
                    Convert.ToInt32(UxThemePart.PushButton),
                    Convert.ToInt32(ThemeState),
                    Control.RectangleToWindowfulParent(control, bounds)
                );
            } else {
                Mag::ControlPaint.DrawButton(g, bounds, State);
            }
            // Drawn after the background so the image lies on top of either look.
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
        /// Maps each of the seven colors to its tab-page image and returns without drawing for any
        /// other value, such as None.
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
            // Scales the whole image to fill bounds, whatever the image's own size.
            g.DrawImage(image, bounds);
        }
    }
}
