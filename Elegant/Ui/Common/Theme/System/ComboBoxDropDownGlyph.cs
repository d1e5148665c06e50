/*
 * Draws the drop-down arrow button of a combo box. When themes are off, the bounds are first
 * shrunk by the 3D border size. Then the drop-down button is drawn from the COMBOBOX theme handle,
 * with a state chosen from enabled, pressed and hovered. With no theme handle, it falls back to a
 * ControlPaint scroll button pointing down.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using Elegant.Ui;

namespace Elegant.Ui.Common.Theme.System
{
	[Serializable]
	public class ComboBoxDropDownGlyph : Glyph
	{
		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			// Example: unthemed with a 2x2 border, bounds (0,0,20,20) become (0,2,18,16).
			Size borderSize = UxThemeUtilities.IsThemed() ? Size.Empty : SystemInformation.Border3DSize;

			bounds.Width -= borderSize.Width;
			bounds.Y += borderSize.Height;
			bounds.Height -= 2 * borderSize.Height;

			Ui.Control comboBox = (Ui.Control)control;
			// Highlighted is treated like Pressed, so hovering over the open drop-down still draws
			// the pushed look.
			bool dropDownPressed = comboBox.State.Equals(DropDownState.Pressed) || comboBox.State.Equals(DropDownState.Highlighted);
			IntPtr themeHandle = UxThemeHandleCache.GetThemeHandle(control, "COMBOBOX");
			if(themeHandle != IntPtr.Zero)
			{
				int part = Convert.ToInt32(UxThemePart.CP_DROPDOWNBUTTON);
				bool supportsComboBox6 = VisualStyleRenderer.IsElementDefined(VisualStyleElement.CreateElement("COMBOBOX", Convert.ToInt32(UxThemePart.CP_DROPDOWNBUTTON), Convert.ToInt32(UxThemeState.NORMAL)));
				// If the theme does not define CP_DROPDOWNBUTTON, the read-only combo part is
				// drawn instead.
				if (!supportsComboBox6)
				{
					part = Convert.ToInt32(UxThemePart.CP_READONLY);
				}

				if (part == Convert.ToInt32(UxThemePart.CP_READONLY))
				{
					// The read-only part is drawn one pixel narrower and inset by one pixel at top
					// and bottom.
					bounds.Width -= 1;
					bounds.Y += 1;
					bounds.Height -= 2;
				}

				// Order of checks: disabled wins over pressed, and pressed wins over hot.
				UxThemeState state = UxThemeState.NORMAL;
				if (!comboBox.Enabled)
				{
					state = UxThemeState.DISABLED;
				}
				else if (dropDownPressed)
				{
					state = UxThemeState.PRESSED;
				}
				else if (comboBox.Hovered)
				{
					state = UxThemeState.HOT;
				}

				UxThemeUtilities.DrawThemeBackground(themeHandle, g, Convert.ToInt32(part), Convert.ToInt32(state), Control.RectangleToWindowfulParent(control, bounds));
			}
			else
			{
				// Here pressed is tested before enabled, so a pressed control draws Pushed
				// whatever its Enabled value.
				ControlPaint.DrawScrollButton(g, bounds, ScrollButton.Down, dropDownPressed ? ButtonState.Pushed : control.Enabled ? ButtonState.Normal : ButtonState.Inactive);
			}
		}
	}
}
