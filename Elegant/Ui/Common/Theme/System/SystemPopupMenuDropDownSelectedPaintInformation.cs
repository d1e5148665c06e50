/*
 * Gives the foreground colour of a selected popup-menu drop-down: MenuText when a MENU theme
 * handle is available for the invisible dummy window, HighlightText otherwise.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using System.ComponentModel.Design;
using Elegant.Ui.RibbonTheme.System;

namespace Elegant.Ui.Common.Theme.System
{
    [Serializable]
    public class SystemPopupMenuDropDownSelectedPaintInformation : PopupMenuDropDownPaintInformation
    {
        /// <summary>
        /// Worked out on every read and left out of XML serialization; the setter stores into the
        /// base class, but the getter never reads that value back.
        /// </summary>
        [XmlIgnore]
        public override Color ForegroundColor
        {
            get
            {
                IntPtr menuHandle = UxThemeHandleCache.GetThemeHandle( Control.InvisibleDummyWindow, "MENU" );
                if ( menuHandle != IntPtr.Zero )
                {
                    return SystemColors.MenuText;
                }
                else
                {
                    return SystemColors.HighlightText;
                }
            }
            set
            {
                base.ForegroundColor = value;
            }
        }
    }
}
