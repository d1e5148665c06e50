/*
 * MDI button skin whose size is the system caption button size when visual styles are off, and the
 * base skin's size otherwise.
 */
namespace Elegant.Ui.RibbonTheme.System {
    using global::System;
    using global::System.Drawing;
    using global::System.Windows.Forms;

    [Serializable]
    public class SystemRibbonMdiButtonSkin : RibbonMdiButtonSkin {
        public override Size Size {
            get {
                if (!UxThemeUtilities.IsThemed()) {
                    return SystemInformation.CaptionButtonSize;
                }
                return base.Size;
            }
        }
    }
}
