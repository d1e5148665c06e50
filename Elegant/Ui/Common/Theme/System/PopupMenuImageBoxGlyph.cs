/*
 * Draws the image box background of a popup menu item. With a MENU theme handle it draws the popup
 * check background part. Without one it calls RenderNonThemed, which does nothing here.
 */
using System;
using System.Drawing;
using System.Windows.Forms.VisualStyles;
using System.Windows.Forms;

namespace Elegant.Ui.Common.Theme.System
{
	[Serializable]
	public class PopupMenuImageBoxGlyph : Glyph
	{
		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			IntPtr themeHandle = UxThemeHandleCache.GetThemeHandle(control, "MENU");

			if(themeHandle != IntPtr.Zero)
			{
				// State 0 is passed directly rather than a named UxThemeState.
				UxThemeUtilities.DrawThemeBackground(themeHandle, g, Convert.ToInt32(UxThemePart.MP_POPUPCHECKBACKGROUND), 0, Control.RectangleToWindowfulParent(control, bounds));
			}
			else
			{
				RenderNonThemed(g, bounds);
			}
		}

		/// <summary>
		/// Empty on purpose as a hook, so unthemed drawing is blank unless a subclass overrides it.
		/// </summary>
		protected virtual void RenderNonThemed(Graphics g, Rectangle bounds){}		
	}
}
