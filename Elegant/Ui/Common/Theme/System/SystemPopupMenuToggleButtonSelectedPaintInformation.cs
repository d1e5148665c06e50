/*
 * Selected menu toggle button foreground: MenuText when a MENU theme handle exists for the
 * invisible dummy window, and HighlightText otherwise. The getter returns only these system
 * colors, while the setter stores to the base.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Xml.Serialization;

namespace Elegant.Ui.Common.Theme.System
{
	[Serializable]
	public class SystemPopupMenuToggleButtonSelectedPaintInformation : PopupMenuToggleButtonPaintInformation
	{
		[XmlIgnore]
		public override Color ForegroundColor
		{
			get
			{
				IntPtr menuHandle = UxThemeHandleCache.GetThemeHandle(Control.InvisibleDummyWindow, "MENU");
				if (menuHandle != IntPtr.Zero)
				{
					return SystemColors.MenuText;
				}
				return SystemColors.HighlightText;
			}
			set
			{
				base.ForegroundColor = value;
			}
		}
	}
}
