using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Elegant.Ui.RibbonTheme.System
{
	/// <summary>
	/// Application menu drop down skin.
	/// </summary>
	[global::System.Serializable()]
	public class ApplicationMenuDropDownSkin : PopupMenuDropDownSkin
	{
		/// <summary>
		/// Gets or sets drop down arrow of MENU theme.
		/// </summary>
		public override Size DropDownArrowSize
		{
			// A temporary Graphics on the hidden window measures the theme part, so no real
			// control is needed.
			get
			{
				using (Graphics g =
					Elegant.Ui.Control.InvisibleDummyWindow.CreateGraphics())
				{
					IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(Control.InvisibleDummyWindow, "MENU");
					if (hTheme != IntPtr.Zero)
					{

						return UxThemeUtilities.GetThemePartSize(hTheme, g,
							UxThemePart.MENU_POPUPSUBMENU, UxThemeState.Normal);
					}
					else
					{
						// Without the MENU theme, the size set on the base class is used.
						return base.DropDownArrowSize;
					}
				}
			}
			// When the theme is available, the getter ignores the value stored here.
			set { base.DropDownArrowSize = value; }
		}

	}
}
