/*
 * Gives combo box drop-down items in the normal state their text colour, using the stored colour
 * only while a MENU visual style handle can be opened for the hidden dummy window, and the system
 * menu text colour otherwise.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;

namespace Elegant.Ui.Common.Theme.System
{
	[Serializable]
	public class ComboBoxDropDownListItemNormalPaintInformation : ComboBoxDropDownListItemPaintInformation
	{
		[XmlIgnore]
		public override Color ForegroundColor
		{
			get
			{
				IntPtr hTheme_MENU = UxThemeHandleCache.GetThemeHandle(Control.InvisibleDummyWindow, "MENU");
				if (hTheme_MENU != IntPtr.Zero)
				{
					return base.ForegroundColor;
				}
				else
				{
					return SystemColors.MenuText;
				}
			}
			set
			{
				base.ForegroundColor = value;
			}
		}
	}
}
