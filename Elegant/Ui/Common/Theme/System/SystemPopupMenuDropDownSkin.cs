/*
 * Reports the popup menu drop-down arrow size from the MENU chevron part of the current visual
 * style, falling back to the base size when no theme is available.
 */
#region Using

using System;
using System.Drawing;

#endregion

namespace Elegant.Ui.Common.Theme.System
{

	/// <summary>
	/// System popup menu drop down button skin
	/// </summary>
	[Serializable]
	public class SystemPopupMenuDropDownSkin : PopupMenuDropDownSkin
	{
		#region Public properties

		public override Size DropDownArrowSize
		{
			get
			{
				// The temporary Graphics from the hidden window is needed only to measure the
				// part, and it is disposed on both return paths.
				using (Graphics g = Control.InvisibleDummyWindow.CreateGraphics())
				{
					IntPtr themeHandle = UxThemeHandleCache.GetThemeHandle(Control.InvisibleDummyWindow, "MENU");
					if (themeHandle != IntPtr.Zero)
					{
						return UxThemeUtilities.GetThemePartSize(themeHandle, g, UxThemePart.MP_CHEVRON, UxThemeState.MSYSC_NORMAL);
					}
					return base.DropDownArrowSize;
				}
			}
			// A stored value is read back only when no MENU theme handle is found.
			set 
			{
				base.DropDownArrowSize = value;
			}
		}
		#endregion
	}
}
