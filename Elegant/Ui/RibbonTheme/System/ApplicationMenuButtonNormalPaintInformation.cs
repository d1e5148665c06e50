/*
 * Chooses the text color of a normal application menu button. When a MENU theme handle can be
 * opened, the stored base color is used, and otherwise the classic SystemColors.MenuText.
 */
using System;
using System.Xml.Serialization;
using System.Drawing;

namespace Elegant.Ui.RibbonTheme.System
{
	[SerializableAttribute]
	public class ApplicationMenuButtonNormalPaintInformation : PopupMenuButtonPaintInformation
	{
		[XmlIgnore()]
		public override Color ForegroundColor
		{
			get
			{
				IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(Control.InvisibleDummyWindow, "MENU");
				if (hTheme != IntPtr.Zero)
					return base.ForegroundColor;
				return SystemColors.MenuText;
			}
			// An assigned value is kept in the base but only shows when a theme is available.
			set
			{
				base.ForegroundColor = value;
			}
		}
	}
}
