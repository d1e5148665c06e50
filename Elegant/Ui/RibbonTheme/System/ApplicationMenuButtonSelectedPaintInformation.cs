/*
 * Returns the foreground colour for a selected application menu button. It uses MenuText when a
 * MENU visual-style theme can be opened and HighlightText otherwise.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Elegant.Ui.RibbonTheme.System
{
	/// <summary>
	/// ApplicationMenuButton Selected paint information.
	/// </summary>
	[global::System.Serializable()]
	public class ApplicationMenuButtonSelectedPaintInformation : PopupMenuButtonPaintInformation
	{
		/// <summary>
		/// Forecolor.
		/// </summary>
		[XmlIgnore()]
		public override Color ForegroundColor
		{
			get
			{
				// The invisible dummy window owns the theme handle here because the property has
				// no control to ask.
				IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(Control.InvisibleDummyWindow, "MENU");
				if (hTheme != IntPtr.Zero)
				{
					return SystemColors.MenuText;
				}
				else
				{
					return SystemColors.HighlightText;
				}
			}
			set { base.ForegroundColor = value; }
		}
	}
}
