#region Using

using System;
using System.Drawing;
using System.Xml.Serialization;

# endregion

namespace Elegant.Ui.Common.Theme.System
{
	/// <summary>
	/// Represents System paint information for button in highlighted state
	/// </summary>
	[Serializable]
	public class SystemPopupMenuButtonSelectedPaintInformation : PopupMenuButtonPaintInformation
	{
		#region Public properties

		/// <summary>
		/// Gets or sets the foreground color of the control. Use <see cref="Color.Transparent"/> to apply default value
		/// </summary>
		[XmlIgnore]
		public override Color ForegroundColor
		{
			get
			{
				// The stored color is never returned: menu text with a MENU theme, highlight text
				// without one. The setter still stores to the base.
				IntPtr themeHandle = UxThemeHandleCache.GetThemeHandle(Control.InvisibleDummyWindow, "MENU");
				if (themeHandle != IntPtr.Zero)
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
		#endregion
	}
}
