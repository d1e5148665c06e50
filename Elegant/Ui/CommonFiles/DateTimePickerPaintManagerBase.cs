#region Using

using System;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace Elegant.Ui.CommonFiles
{

	/// <summary>
	/// A base class for all <see cref="IDateTimePickerPaintManager"/> implementations.
	/// </summary>
	public abstract class DateTimePickerPaintManagerBase : InputControlWithLabelPaintManager, IDateTimePickerPaintManager
	{
		#region Public methods

		/// <inheritdoc />
		public virtual int GetDropDownButtonWidth(DateTimePicker comboBox)
		{
			// Starts from the system scroll bar width. When content is scaled up on XP or later,
			// the width is divided by the horizontal scale factor. Example: 26 px at factor 1.5
			// gives 17.
			int width = SystemInformation.VerticalScrollBarWidth;
			SizeF scaleFactor = Control.ScaleFactor;
			// A factor of 1 or below leaves the width unchanged.
			if (scaleFactor.Width > 1f && SystemInfo.IsWindowsXPOrHigher)
			{
				width = (int)Math.Round(width / Control.ScaleFactor.Width);
			}
			return width;
		}

		/// <inheritdoc />
		public virtual Size GetDropDownArrowSize(DropDown dropDown)
		{
			// A 5x4 arrow at 100 %, scaled through ContentScale as an image part.
			return ContentScale.ScalePartSize(new Size(5, 4), PartType.Image);
		}

		/// <inheritdoc />
		public virtual void PaintDropDownButton(DropDown dropDown, PaintEventArgs e)
		{
			// Background first, arrow on top. A null glyph skips only the background; the arrow is
			// still drawn.
			Glyph buttonGlyph = GetDropDownButtonGlyph(dropDown);
			if (buttonGlyph != null)
			{
				buttonGlyph.Render(dropDown, e.Graphics, dropDown.ClientRectangle);
			}

			Rectangle displayRectangle = dropDown.DisplayRectangle;
			Image arrow = GetDropDownArrow(dropDown);
			Size arrowSize = GetDropDownArrowSize(dropDown);
			if (arrow != null)
			{
				// The arrow is centered in DisplayRectangle, while the background uses
				// ClientRectangle. Example: a 17x20 area with a 5x4 arrow gives left+6, top+8.
				Rectangle arrowBounds = new Rectangle(displayRectangle.Left + (displayRectangle.Width - arrowSize.Width) / 2,
					displayRectangle.Top + (displayRectangle.Height - arrowSize.Height) / 2, arrowSize.Width, arrowSize.Height);
				e.Graphics.DrawImage(arrow, arrowBounds);
			}
		}

		/// <inheritdoc />
		public virtual int GetUpDownButtonWidth(DateTimePicker dateTimePicker)
		{
			// Same width rule as the drop-down button.
			int width = SystemInformation.VerticalScrollBarWidth;
			SizeF scaleFactor = Control.ScaleFactor;
			if (scaleFactor.Width > 1f && SystemInfo.IsWindowsXPOrHigher)
			{
				width = (int)Math.Round(width / Control.ScaleFactor.Width);
			}
			return width;
		}

		/// <inheritdoc />
		public virtual Size GetUpDownButtonArrowSize(DateTimePickerUpDownButton button)
		{
			return ContentScale.ScalePartSize(new Size(5, 4), PartType.Image);
		}

		/// <inheritdoc />
		public virtual void PaintUpDownButton(DateTimePickerUpDownButton button, PaintEventArgs e)
		{
			// Same order as the drop-down button: background glyph, then a centered arrow.
			Glyph buttonGlyph = GetUpDownButtonGlyph(button);
			if (buttonGlyph != null)
			{
				buttonGlyph.Render(button, e.Graphics, button.ClientRectangle);
			}

			Rectangle displayRectangle = button.DisplayRectangle;
			Image arrow = GetUpDownButtonArrow(button);
			Size arrowSize = GetUpDownButtonArrowSize(button);
			if (arrow != null)
			{
				Rectangle arrowBounds = new Rectangle(displayRectangle.Left + (displayRectangle.Width - arrowSize.Width) / 2,
					displayRectangle.Top + (displayRectangle.Height - arrowSize.Height) / 2, arrowSize.Width, arrowSize.Height);
				e.Graphics.DrawImage(arrow, arrowBounds);
			}
		}

		/// <inheritdoc />
		public virtual bool IsUpDownButtonsIntersectWithBorder(DateTimePicker dateTimePicker)
		{
			// By default the up-down buttons stay clear of the border; the backstage manager
			// returns true.
			return false;
		}

		/// <inheritdoc />
		public virtual Color GetFieldTextColor(DateTimePicker dateTimePicker)
		{
			// Both field colors fall back to the general text color until a successor overrides
			// them.
			return GetTextColor(dateTimePicker);
		}

		/// <inheritdoc />
		public virtual Color GetSelectedFieldTextColor(DateTimePicker dateTimePicker)
		{
			return GetTextColor(dateTimePicker);
		}

		/// <inheritdoc />
		public Color GetSelectedFieldBackgroundColor(DateTimePicker dateTimePicker)
		{
			// Fixed light blue for every theme and state; the method is not virtual, so successors
			// cannot replace it.
			return Color.FromArgb(136, 195, 255);
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// Returns the glyph which is used to paint the drop down button background.
		/// </summary>
		/// <param name="dropDown">The drop down button</param>
		protected abstract Glyph GetDropDownButtonGlyph(DropDown dropDown);

		/// <summary>
		/// Returns the arrow image of the drop down button.
		/// </summary>
		/// <param name="dropDown">The drop down button</param>
		protected abstract Image GetDropDownArrow(DropDown dropDown);

		/// <summary>
		/// Returns the glyph which is used to paint the up-down button background.
		/// </summary>
		/// <param name="button">The up-down button</param>
		protected abstract Glyph GetUpDownButtonGlyph(DateTimePickerUpDownButton button);

		/// <summary>
		/// Returns the arrow image of the up-down button.
		/// </summary>
		/// <param name="button">The up-down button</param>
		protected abstract Image GetUpDownButtonArrow(DateTimePickerUpDownButton button);

		#endregion
	}
}
