/*
 * Paint information for the normal state of a popup menu drop-down. Its foreground color follows
 * the stored value only when a "MENU" theme is available, and otherwise reports the system menu
 * text color.
 */
namespace Elegant.Ui.Common.Theme.System
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Text;
    using global::System.Drawing;
    using global::System.Windows.Forms;
    using global::System.Xml.Serialization;
    using global::System.Windows.Forms.VisualStyles;
    using global::System.Xml;
    using global::System.Collections;
    using global::System.Reflection;
    using global::System.Diagnostics;
    using global::System.Diagnostics.CodeAnalysis;

    /// <summary>
    ///   Represents paint information for a popup menu drop-down in the normal state.
    /// </summary>
    [global::System.Serializable]
    public class SystemPopupMenuDropDownNormalPaintInformation: PopupMenuDropDownPaintInformation
    {
        /// <summary>
        /// Kept out of XML serialization, so only the in-memory value is used.
        /// </summary>
        [XmlIgnore]
        public override Color ForegroundColor
        {
            // There is no control to ask, so the theme lookup uses the shared
            // InvisibleDummyWindow.
            get
            {
                // check if the theme is supported
                IntPtr theme = UxThemeHandleCache.GetThemeHandle( Elegant.Ui.Control.InvisibleDummyWindow, "MENU" );
                if ( theme != IntPtr.Zero )
                    return base.ForegroundColor;
                return SystemColors.MenuText;
            }
            set
            {
                // The value is always stored in the base class. Without a MENU theme it is kept
                // but not returned until a theme handle becomes available.
                base.ForegroundColor = value;
            }
        }
    }
}
