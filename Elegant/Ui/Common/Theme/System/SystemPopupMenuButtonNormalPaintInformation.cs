/*
 * Menu button foreground color: the stored color when a MENU theme handle is available for the
 * invisible dummy window, otherwise the system MenuText color. Setting always stores to the base.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Xml.Serialization;

namespace Elegant.Ui.Common.Theme.System
{
	[Serializable]
	public class SystemPopupMenuButtonNormalPaintInformation : PopupMenuButtonPaintInformation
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
