/*
 * Reports the radio button glyph size from RadioButtonRenderer, measured with graphics created for
 * Control.InvisibleDummyWindow. On Windows XP or later, when the control scale factor exceeds 1,
 * the size is divided by that factor.
 */
namespace Elegant.Ui.RibbonTheme.System {
    using global::System;
    using global::System.Drawing;
    using Mag = global::System.Windows.Forms;
    using global::System.Windows.Forms.VisualStyles;
    using Elegant.Ui.Common.Theme.System;

    [Serializable]
    public class SystemRibbonGroupRadioButtonSkin : RadioButtonSkin {
        public override Size CheckSize {
            get {
                using (Graphics g = Control.InvisibleDummyWindow.CreateGraphics()) {
                    Size size = Mag::RadioButtonRenderer.GetGlyphSize(g, RadioButtonState.UncheckedNormal);
                    if (Control.ScaleFactor.Width > 1 && SystemInfo.IsWindowsXPOrHigher) {
                        // Each dimension is divided by its own factor and rounded; a 20-pixel
                        // width at a factor of 1.25 gives 16.
                        size.Width = (int)Math.Round((double)(size.Width / Control.ScaleFactor.Width));
                        size.Height = (int)Math.Round((double)(size.Height / Control.ScaleFactor.Height));
                    }
                    return size;
                }
            }
            // Ignores assigned values, so CheckSize is always computed.
            set {
            }
        }
    }
}
