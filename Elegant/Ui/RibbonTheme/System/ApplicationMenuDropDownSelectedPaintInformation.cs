/*
 * Supplies the text color for a selected application menu drop-down item. It returns system menu
 * text when a "MENU" theme handle exists, and highlight text otherwise.
 */
namespace Elegant.Ui.RibbonTheme.System {
    using global::System;
    using global::System.Drawing;
    using global::System.Xml.Serialization;

    [Serializable]
    public class ApplicationMenuDropDownSelectedPaintInformation : PopupMenuDropDownPaintInformation {
        [XmlIgnore]
        public override Color ForegroundColor {
            get {
                IntPtr handle = UxThemeHandleCache.GetThemeHandle(Control.InvisibleDummyWindow, "MENU");
                if (handle != IntPtr.Zero) {
                    return SystemColors.MenuText;
                } else {
                    return SystemColors.HighlightText;
                }
            }
            // The value is stored in the base property; the getter above returns a system color in
            // both branches.
            set {
                base.ForegroundColor = value;
            }
        }
    }
}
