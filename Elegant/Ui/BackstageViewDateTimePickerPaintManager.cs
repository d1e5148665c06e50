/*
 * Chooses colors, bitmaps and spacing for the date-time picker in the backstage view, based on the
 * picker's current state. The editor area, border, drop-down button and up-down buttons each take
 * their own bitmap for the state, and some states have no button bitmap at all. The border,
 * drop-down button and up-down button methods wrap their bitmap in a TextureGlyph and share one
 * cache, so each distinct bitmap object is wrapped only once. The base class calls the protected
 * getters while painting the buttons, and draws the arrow even when no button background applies.
 */
#region Using

using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Elegant.Ui.CommonFiles;
using Elegant.Ui.Properties;

#endregion

namespace Elegant.Ui
{
	/// <summary>
	/// Implementation of <see cref="IDateTimePickerPaintManager"/> for the backstage view
	/// </summary>
	public class BackstageViewDateTimePickerPaintManager : DateTimePickerPaintManagerBase
	{

		/// <inheritdoc />
		public override Color GetEditorAreaBackColor(InputControlWithLabel control)
		{
			// Only the Disabled state gets the tinted editor background; every other state,
			// including the dropped-down ones, gets white.
			if ((DateTimePickerState)control.State == DateTimePickerState.Disabled)
			{
				return Color.FromArgb(235, 236, 237);
			}
			return Color.White;
		}

		/// <inheritdoc />
		public override Color GetTextColor(global::System.Windows.Forms.Control control)
		{
			if (control.Enabled)
				return Color.FromArgb(38, 38, 38);
			return Color.FromArgb(160, 160, 160);
		}

		/// <inheritdoc />
		public override Glyph GetBorderGlyph(InputControlWithLabel control)
		{
			Bitmap bitmap;

			// Focused, selected, hovered and dropped-down states all share the hovered border,
			// Disabled has its own bitmap, and any other state falls back to the normal border.
			switch ((DateTimePickerState)control.State)
			{
				default:
					bitmap = Resources.BVTextBoxNormalBackground;
					break;
				case DateTimePickerState.DroppedDown:
				case DateTimePickerState.DroppedDownHovered:
				case DateTimePickerState.NormalFieldSelected:
				case DateTimePickerState.NormalFieldSelectedFocuse:
				case DateTimePickerState.NormalFieldFocused:
				case DateTimePickerState.NormalFieldFocusedHovered:
				case DateTimePickerState.FieldSelectedHovered:
					bitmap = Resources.BVTextBoxHoveredBackground;
					break;
				case DateTimePickerState.Disabled:
					bitmap = Resources.BVTextBoxDisabledBackground;
					break;
			}

			Glyph glyph;

			// The padding given here is fixed the first time a bitmap is wrapped, and later calls
			// reuse that glyph from the shared cache.
			if (!_glyphs.TryGetValue(bitmap, out glyph))
			{
				glyph = new TextureGlyph(bitmap, new Padding(3));
				_glyphs[bitmap] = glyph;
			}

			return glyph;
		}

		/// <inheritdoc />
		public override Padding GetBorderThickness(InputControlWithLabel control)
		{
			return new Padding(3, 1, 1, 1);
		}

		/// <inheritdoc />
		public override Padding GetEditorAreaSpace(InputControlWithLabel control)
		{
			return new Padding(0, 3, 2, 3);
		}

		/// <inheritdoc />
		protected override Glyph GetDropDownButtonGlyph(DropDown dropDown)
		{
			// The button is only styled through its parent picker's state; for any other parent no
			// background is chosen, but the base painter still draws the arrow.
			DateTimePicker dateTimePicker = dropDown.Parent as DateTimePicker;
			if (dateTimePicker == null)
				return Glyph.Empty;

			Bitmap bitmap;

			// Unlike the border, DroppedDownHovered and NormalFieldSelected share the plain
			// hovered image here, while DroppedDown alone gets the pressed one.
			switch ((DateTimePickerState)dateTimePicker.State)
			{
				case DateTimePickerState.NormalFieldFocused:
				case DateTimePickerState.NormalFieldFocusedHovered:
				case DateTimePickerState.FieldSelectedHovered:
				case DateTimePickerState.NormalFieldSelectedFocuse:
					bitmap = Resources.BVComboBoxButtonEditorHovered;
					break;
				case DateTimePickerState.DroppedDown:
					bitmap = Resources.BVComboBoxButtonPressing;
					break;
				case DateTimePickerState.DroppedDownHovered:
				case DateTimePickerState.NormalFieldSelected:
					bitmap = Resources.BVComboBoxButtonHovered;
					break;
				// Normal, Disabled and any state not listed get no button background.
				default:
					return Glyph.Empty;
			}

			Glyph glyph;

			if (!_glyphs.TryGetValue(bitmap, out glyph))
			{
				glyph = new TextureGlyph(bitmap, new Padding(2, 3, 3, 3));
				_glyphs[bitmap] = glyph;
			}

			return glyph;
		}

		/// <inheritdoc />
		protected override Image GetDropDownArrow(DropDown dropDown)
		{
			if (!dropDown.Enabled)
			{
				return Resources.DropDownArrowDisabled;
			}
			return Resources.DropDownArrowNormal;
		}

		/// <inheritdoc />
		protected override Glyph GetUpDownButtonGlyph(DateTimePickerUpDownButton button)
		{
			Bitmap bitmap;

			// The button's own state picks the image set, and IsUpButton then chooses between the
			// up and down variant of that set.
			switch ((DateTimePickerUpDownButtonState)button.State)
			{
				case DateTimePickerUpDownButtonState.Hot:
					bitmap = button.IsUpButton ? Resources.BVDateTimeUpButtonHovered : Resources.BVDateTimeDownButtonHovered;
					break;
				case DateTimePickerUpDownButtonState.Pressed:
					bitmap = button.IsUpButton ? Resources.BVDateTimeUpButtonPressed : Resources.BVDateTimeDownButtonPressed;
					break;
				case DateTimePickerUpDownButtonState.EditorFocused:
				case DateTimePickerUpDownButtonState.EditorFocusedHovered:
				case DateTimePickerUpDownButtonState.EditorInFocusedState:
				case DateTimePickerUpDownButtonState.EditorInFocusedStateHovered:
					bitmap = button.IsUpButton ? Resources.BVDateTimeUpButtonEditorHovered : Resources.BVDateTimeDownButtonEditorHovered;
					break;
				default:
					return Glyph.Empty;
			}

			Glyph glyph;

			if (!_glyphs.TryGetValue(bitmap, out glyph))
			{
				glyph = new TextureGlyph(bitmap, new Padding(3));
				_glyphs[bitmap] = glyph;
			}

			return glyph;
		}

		/// <summary>
		/// The down button reuses the drop-down arrow images rather than having its own.
		/// </summary>
		protected override Image GetUpDownButtonArrow(DateTimePickerUpDownButton button)
		{
			if (button.IsUpButton)
			{
				if (!button.Enabled)
				{
					return Resources.UpArrowDisabled;
				}
				return Resources.UpArrowNormal;
			}
			if (!button.Enabled)
			{
				return Resources.DropDownArrowDisabled;
			}
			return Resources.DropDownArrowNormal;
		}

		/// <inheritdoc />
		public override bool IsUpDownButtonsIntersectWithBorder(DateTimePicker dateTimePicker)
		{
			// Overrides the base default of false, so this theme reports that the up-down buttons
			// intersect the border.
			return true;
		}

		/// <summary>
		/// Cache shared by the three glyph getters, keyed by bitmap object; it is never cleared, so
		/// it grows with each new bitmap object it receives.
		/// </summary>
		readonly Dictionary<Bitmap, Glyph> _glyphs = new Dictionary<Bitmap, Glyph>();
	}
}
