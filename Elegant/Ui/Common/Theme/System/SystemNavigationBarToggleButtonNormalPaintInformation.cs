#region Using

using System;
using System.Drawing;
using System.Xml.Serialization;

# endregion

namespace Elegant.Ui.Common.Theme.System
{
	/// <summary>
	/// Represents System paint information for <see cref="NavigationBarToggleButton"/> in normal state
	/// </summary>
	[Serializable]
	public class SystemNavigationBarToggleButtonNormalPaintInformation : ToggleButtonPaintInformation
	{
		#region Public properties

		/// <summary>
		/// Gets or sets the foreground color of toggle button. Use <see cref="Color.Transparent"/> to apply default value
		/// </summary>
		[XmlIgnore]
		public override Color ForegroundColor
		{
			// With a MENU theme the base color is returned. Without one, the system menu text
			// color is forced and any assigned value is not used.
			get
			{
				IntPtr themeHandle = UxThemeHandleCache.GetThemeHandle(Control.InvisibleDummyWindow, "MENU");
				if (themeHandle != IntPtr.Zero)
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
		#endregion
	}
}
