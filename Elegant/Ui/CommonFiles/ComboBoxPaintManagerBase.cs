/*
 * Shared combo box painting: computes the drop-down button width and arrow size, and paints the
 * drop-down button background and a centered arrow through two abstract hooks. It also fetches the
 * list item selection glyph from the item's skin.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using Elegant.Ui;

namespace Elegant.Ui.CommonFiles
{
	public abstract class ComboBoxPaintManagerBase : InputControlWithLabelPaintManager, IComboBoxPaintManager
	{
		#region Get Methods

        public virtual int GetDropDownButtonWidth(ComboBox comboBox)
        {
            int buttonStandardWidth = SystemInformation.VerticalScrollBarWidth;
            SizeF size = Control.ScaleFactor;
            // Above 100% scale on Windows XP or later, the scroll bar width is divided by the
            // horizontal scale factor and rounded; for example, 17 at 1.25 gives 13.6, returned as
            // 14.
            if (size.Width > 1.0 && SystemInfo.IsWindowsXPOrHigher) buttonStandardWidth = (int)Math.Round((double)(buttonStandardWidth / Control.ScaleFactor.Width));
            return buttonStandardWidth;
        }

        public virtual Size GetDropDownArrowSize(DropDown dropDown)
        {
            return ContentScale.ScalePartSize(new Size(5, 4), PartType.Arrow);
        }

        protected abstract Glyph GetDropDownButtonGlyph(DropDown dropDown);
        protected abstract Image GetDropDownArrow(DropDown dropDown);

		#endregion

		#region Paint Methods

		public virtual void PaintDropDownButton(DropDown dropDown, PaintEventArgs e)
		{
			Glyph backgroundGlyph = GetDropDownButtonGlyph(dropDown);
			if (backgroundGlyph != null) backgroundGlyph.Render(dropDown, e.Graphics, ((Control)dropDown).ClientRectangle);

            Rectangle displayRectangle = dropDown.DisplayRectangle;
			{
				Image image = GetDropDownArrow(dropDown);
				Size imageSize = GetDropDownArrowSize(dropDown);
				if (image != null)
				{
					// Centers the arrow in the display rectangle with integer division. For
					// example, a 5x4 arrow in 16x20 sits at offset (5,8), with the odd remainder
					// going to the right.
					Rectangle imageBounds = new Rectangle(displayRectangle.Left + (displayRectangle.Width - imageSize.Width) / 2,
																displayRectangle.Top + (displayRectangle.Height - imageSize.Height) / 2,
																imageSize.Width,
																imageSize.Height);
					e.Graphics.DrawImage(image, imageBounds);
				}
			}
		}

		#endregion

		#region IComboBoxPaintManager Members

		public virtual Glyph GetDropDownPopupItemSelectionGlyph(ComboBoxDropDownListItem item)
		{
			ComboBoxDropDownListItemSkin skin = ((Control)item).Skin as ComboBoxDropDownListItemSkin;
			// Items whose skin is not a ComboBoxDropDownListItemSkin get Glyph.Empty.
			if (skin == null) return Glyph.Empty;
			return skin.SelectionGlyph;
		}

		#endregion
	}
}
