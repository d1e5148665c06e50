/*
 * Chooses the text color of a selected application menu toggle button: MenuText when a MENU theme
 * handle exists, HighlightText otherwise. The getter never returns the stored base value.
 */
using System;
using System.Xml.Serialization;
using System.Drawing;

namespace Elegant.Ui.RibbonTheme.System
{
	[SerializableAttribute]
	public class ApplicationMenuToggleButtonSelectedPaintInformation : PopupMenuToggleButtonPaintInformation
	{
		[XmlIgnore()]
		public override Color ForegroundColor
		{
			get
			{
				IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(Control.InvisibleDummyWindow, "MENU");
				if (hTheme != IntPtr.Zero)
					return SystemColors.MenuText;
				return SystemColors.HighlightText;
			}
			set
			{
				base.ForegroundColor = value;
			}
		}
	}
}
