/*
 * Draws the gripper mark of a horizontal scroll bar thumb in its normal state, using the SCROLLBAR
 * theme. When no theme handle is available, nothing is drawn.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using Elegant.Ui.CommonFiles;

namespace Elegant.Ui.Common.Theme.System
{
	[Serializable]
	public class HorizontalScrollBarNormalThumbGripperGlyph : Glyph
	{
		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			IntPtr themeHandle = UxThemeHandleCache.GetThemeHandle(control, "SCROLLBAR");
			// There is no else branch, so unthemed thumbs show no gripper.
			if(themeHandle != IntPtr.Zero)
			{
				UxThemeUtilities.DrawThemeBackground(themeHandle, g, Convert.ToInt32(UxThemePart.SBP_GRIPPERHORZ), Convert.ToInt32(UxThemeState.NORMAL), Control.RectangleToWindowfulParent(control, bounds));
			}
		}
	}
}
