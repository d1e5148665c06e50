/*
 * Supplies the text color for the normal application menu drop-down. It returns the stored color
 * when a "MENU" theme handle exists, and the system menu text color otherwise.
 */
namespace Elegant.Ui.RibbonTheme.System {
    using global::System;
    using global::System.Drawing;
    using global::System.Xml.Serialization;

    [Serializable]
    public class ApplicationMenuDropDownNormalPaintInformation : PopupMenuDropDownPaintInformation {
        /// <summary>
        /// Kept out of XML serialization; the setter stores into the base value, which the getter
        /// returns only in the themed case.
        /// </summary>
        [XmlIgnore]
        public override Color ForegroundColor {
            get {
                // The handle is looked up for Control.InvisibleDummyWindow, so no real menu
                // control is needed.
                IntPtr handle = UxThemeHandleCache.GetThemeHandle(Control.InvisibleDummyWindow, "MENU");
                if (handle != IntPtr.Zero) {
                    return base.ForegroundColor;
                } else {
                    return SystemColors.MenuText;
                }
            }
            set {
                base.ForegroundColor = value;
            }
        }
    }
}
