/*
 * Check-box skin whose check size is measured from the system renderer at each read.
 */
namespace Elegant.Ui.Common.Theme.System {
    using global::System;
    using global::System.Drawing;
    using Elegant.Ui;

    [Serializable]
    public class SystemCheckBoxSkin : CheckBoxSkin {
        public override Size CheckSize {
            get {
                Size size;
                // A graphics object from a hidden dummy window is used for measuring, because no
                // real control is needed.
                using(Graphics g = Control.InvisibleDummyWindow.CreateGraphics()) {
                    size = global::System.Windows.Forms.CheckBoxRenderer.GetGlyphSize(g, global::System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal);
                    SizeF scaleFactor = global::Elegant.Ui.Control.ScaleFactor;
                    // Above 100% scaling on Windows XP or later, the measured size is divided back
                    // by the scale factor. For example, 26 pixels at a factor of 2 becomes 13.
                    if(scaleFactor.Width > 1 && SystemInfo.IsWindowsXPOrHigher) {
                        size.Width = (int)Math.Round(size.Width / global::Elegant.Ui.Control.ScaleFactor.Width);
                        size.Height = (int)Math.Round(size.Height / global::Elegant.Ui.Control.ScaleFactor.Height);
                    }
                }
                return size;
            }
            // Assignments are ignored, because the size is always measured.
            set {
            }
        }
    }
}
