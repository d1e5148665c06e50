/*
 * Selected combo-box list items take their text color from the system at each read, not from a
 * stored value.
 */
namespace Elegant.Ui.Common.Theme.System {
    using global::System;
    using global::System.Drawing;
    using global::System.Xml.Serialization;
    using Elegant.Ui;

    [Serializable]
    public class ComboBoxDropDownListItemSelectedPaintInformation : ComboBoxDropDownListItemPaintInformation {
        [XmlIgnore]
        public override Color ForegroundColor {
            get {
                // If the MENU theme class opens, MenuText is used; otherwise the classic
                // HighlightText is used. The setter passes values to the base property, which this
                // getter does not read.
                if(UxThemeHandleCache.GetThemeHandle(Control.InvisibleDummyWindow, "MENU") != IntPtr.Zero) {
                    return SystemColors.MenuText;
                }
                return SystemColors.HighlightText;
            }
            set {
                base.ForegroundColor = value;
            }
        }
    }
}
