/*
 * Supplies the normal-state foreground color of the application menu toggle button: the stored
 * color when a MENU theme handle can be obtained, and the system menu text color otherwise.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;

namespace Elegant.Ui
{
    namespace RibbonTheme.System
    {
        /// <summary>
        /// Represents paint information for application menu toggle button in normal state.
        /// </summary>
        [Serializable]
        public class ApplicationMenuToggleButtonNormalPaintInformation : PopupMenuToggleButtonPaintInformation
        {
            /// <summary>
            /// ForegroundColor.
            /// </summary>
            [XmlIgnore]
            public override Color ForegroundColor
            {
                get
                {
                    // The handle is looked up for the invisible dummy window, because the getter
                    // has no control of its own to query.
                    IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(Control.InvisibleDummyWindow, "MENU");
                    if (hTheme != IntPtr.Zero)
                        return base.ForegroundColor;
                    return SystemColors.MenuText;
                }
                set
                {
                    // The value is stored even without a theme, but the getter returns it only
                    // once a MENU theme handle is available.
                    base.ForegroundColor = value;
                }
            }
        }
    }
}
