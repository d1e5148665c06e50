/*
 * Paints a masked text box border with the COMBOBOX theme's EditText part, or a sunken 3D border
 * when no theme handle is available.
 */
using System;
using Elegant.Ui.CommonFiles;
using System.Windows.Forms;
using System.Drawing;

namespace Elegant.Ui.Common.Theme.System
{
	[Serializable]
	public class MaskedTextBoxBorderGlyph : Glyph
	{
		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(control, "COMBOBOX");
			if (hTheme != IntPtr.Zero)
			{
				// State precedence is Disabled, then Focused, then Hovered, else Normal, so a box
				// that is both focused and hovered draws as Focused.
				UxThemeState state = UxThemeState.Normal;
				Control c = (Control)control;
				if (!c.Enabled)
				{
					state = UxThemeState.Disabled;
				}
				else if (c.Focused)
				{
					state = UxThemeState.Focused;
				}
				else if (c.Hovered)
				{
					state = UxThemeState.Hovered;
				}

				UxThemeUtilities.DrawThemeBackground(hTheme, g, Convert.ToInt32(UxThemePart.EditText), Convert.ToInt32(state), Control.RectangleToWindowfulParent(control, bounds));
				return;
			}

			Border3DPainter.Draw(control, g, bounds, Border3DStyle.Sunken);
		}
	}
}
