#region Using

using System;
using System.Drawing;
using System.Xml.Serialization;

# endregion

namespace Elegant.Ui.Common.Theme.System
{
	/// <summary>
	/// Represents System paint information for <see cref="NavigationBarToggleButton"/> in pressed state
	/// </summary>
	[Serializable]
	public class SystemNavigationBarToggleButtonPressedPaintInformation : ToggleButtonPaintInformation
	{
		#region Public properties

		/// <summary>
		/// Gets or sets the foreground color of toggle button. Use <see cref="Color.Transparent"/> to apply default value
		/// </summary>
		[XmlIgnore]
		public override Color ForegroundColor
		{
			// The stored color is never returned. Themed menus get the menu text color, classic
			// ones the highlight text color.
			get
			{
				IntPtr themeHandle = UxThemeHandleCache.GetThemeHandle(Control.InvisibleDummyWindow, "MENU");
				if (themeHandle != IntPtr.Zero)
				{
					return SystemColors.MenuText;
				}
				return SystemColors.HighlightText;
			}
			set
			{
				// Stored in the base but not read by the getter above.
				base.ForegroundColor = value;
			}
		}
		#endregion
	}
}
