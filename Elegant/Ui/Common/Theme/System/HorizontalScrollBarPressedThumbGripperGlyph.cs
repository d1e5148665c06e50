/*
 * Draws the gripper of a pressed horizontal scroll bar thumb with the SCROLLBAR theme, in the
 * PRESSED state. When themes are unavailable, it draws nothing at all.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Elegant.Ui.Common.Theme.System
{
	[Serializable]
	public class HorizontalScrollBarPressedThumbGripperGlyph : Glyph
	{
		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			IntPtr themeHandle = UxThemeHandleCache.GetThemeHandle(control, "SCROLLBAR");
			if(themeHandle != IntPtr.Zero)
			{
				UxThemeUtilities.DrawThemeBackground(themeHandle, g, Convert.ToInt32(UxThemePart.SBP_GRIPPERHORZ), Convert.ToInt32(UxThemeState.PRESSED), Control.RectangleToWindowfulParent(control, bounds));
			}
		}
	}
}
