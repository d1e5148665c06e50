/*
 * Menu toggle button foreground color: the stored color when a MENU theme handle exists for the
 * invisible dummy window, otherwise system MenuText. The setter always writes to the base.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Xml.Serialization;

namespace Elegant.Ui.Common.Theme.System
{
	[Serializable]
	public class SystemPopupMenuToggleButtonNormalPaintInformation : PopupMenuToggleButtonPaintInformation
	{
		[XmlIgnore]
		public override Color ForegroundColor
		{
			get
			{
				IntPtr menuHandle = UxThemeHandleCache.GetThemeHandle(Control.InvisibleDummyWindow, "MENU");
				if (menuHandle != IntPtr.Zero)
				{
					return base.ForegroundColor;
				}
				return SystemColors.MenuText;
			}
			set
			{
				base.ForegroundColor = value;
			}
		}
	}
}
