#region Using

using System;
using System.Drawing;

# endregion

namespace Elegant.Ui.Common.Theme.System
{

	/// <summary>
	/// System popup menu separator skin
	/// </summary>
	[Serializable]
	public class SystemPopupMenuSeparatorSkin : PopupMenuSeparatorSkin
	{
		/// <summary>
		/// Gets or sets height of the separator
		/// </summary>
		public override int SeparatorHeight
		{
			get
			{
				// The height comes from the MENU theme separator part at state 0, measured on the
				// hidden dummy window. Without a theme the base height is used.
				using (Graphics g = Control.InvisibleDummyWindow.CreateGraphics())
				{
					IntPtr themeHandle = UxThemeHandleCache.GetThemeHandle(Control.InvisibleDummyWindow, "MENU");
					if (themeHandle != IntPtr.Zero)
					{
						Size size = UxThemeUtilities.GetThemePartSize(themeHandle, g, UxThemePart.MP_SEPARATOR, 0);
						return size.Height;
					}
					return base.SeparatorHeight;
				}
			}
			// Assigned values are discarded here.
			set
			{
				
			}
		}
	}
}
