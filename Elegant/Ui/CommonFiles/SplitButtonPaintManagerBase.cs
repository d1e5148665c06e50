/*
 * Shared split button painting: the background plus a design-mode outline, the child button
 * background, and the drop-down background with its centered arrow. Derived managers supply the
 * glyphs and arrow image through three abstract hooks. Paddings and arrow size are virtual
 * defaults that also feed GetDropDownWidth.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Elegant.Ui.CommonFiles
{
	public abstract class SplitButtonPaintManagerBase : ControlPaintManagerBase, ISplitButtonPaintManager
	{
		protected abstract Glyph GetButtonBackgroundGlyph(SplitButtonChildButton button);
		protected abstract Glyph GetDropDownBackgroundGlyph(SplitButtonChildDropDown dropDown);
		protected abstract Image GetDropDownArrow(SplitButtonChildDropDown dropDown);

		#region ISplitButtonPaintManager Members

		public int GetImageToTextSpace(SplitButton splitButton)
		{
			return 3;
		}

		#endregion

		#region IControlPaintManager Members

		public override void PaintBackground(System.Windows.Forms.Control control, Rectangle bounds, PaintEventArgs e)
		{
			base.PaintBackground(control, bounds, e);

			// The outline is drawn only in design mode, and DrawDesignerOutline then draws it only
			// for FlatStyle.Flat.
			if (Control.IsInDesignMode)
			{
				DrawDesignerOutline((SplitButton)control, bounds, e);
			}
		}

		protected virtual void DrawDesignerOutline(SplitButton splitButton, Rectangle bounds, PaintEventArgs e)
		{
			if (splitButton.FlatStyle == FlatStyle.Flat)
			{
				GraphicsUtilities.DrawOutline(splitButton, e.Graphics);
			}
		}

		#endregion

		#region ISplitButtonPaintManager Members

		public virtual void PaintButtonBackground(SplitButtonChildButton button, Rectangle bounds, PaintEventArgs e)
		{
			Glyph backgroundGlyph = GetButtonBackgroundGlyph(button);
			// A null glyph skips the background; Glyph.Empty is still passed to Render.
			if (backgroundGlyph != null) backgroundGlyph.Render(button, e.Graphics, bounds);
		}

		public virtual void PaintDropDownBackground(SplitButtonChildDropDown dropDown, Rectangle bounds, PaintEventArgs e)
		{
			Glyph backgroundGlyph = GetDropDownBackgroundGlyph(dropDown);
			if (backgroundGlyph != null) backgroundGlyph.Render(dropDown, e.Graphics, bounds);

            Rectangle displayRectangle = dropDown.DisplayRectangle;
			{
				Image image = GetDropDownArrow(dropDown);
				Size imageSize = GetDropDownArrowSize(dropDown);
				if (image != null)
				{
					// Same centering as the combo box arrow; for example, a 5x4 arrow in a 13x20
					// display rectangle lands at offset (4,8).
					Rectangle imageBounds = new Rectangle(displayRectangle.Left + (displayRectangle.Width - imageSize.Width) / 2,
																displayRectangle.Top + (displayRectangle.Height - imageSize.Height) / 2,
																imageSize.Width,
																imageSize.Height);
					e.Graphics.DrawImage(image, imageBounds);
				}
			}
		}

		public virtual int GetDropDownWidth(SplitButton splitButton)
		{
			SplitButtonChildDropDown dropDown = (SplitButtonChildDropDown)splitButton.DropDown;
			// Arrow width plus horizontal padding; for example, a 5-pixel arrow with the default
			// (4,3,4,3) padding gives 13.
			return GetDropDownArrowSize(dropDown).Width + GetDropDownPadding(splitButton).Horizontal;
		}

		public virtual Padding GetButtonPadding(SplitButton splitButton)
		{
			return new Padding(3, 3, 2, 3);
		}

		#endregion

		#region Get Methods

		protected virtual Size GetDropDownArrowSize(SplitButtonChildDropDown dropDown)
		{
			return ContentScale.ScalePartSize(new Size(5, 4), PartType.Arrow);
		}

		public virtual Padding GetDropDownPadding(SplitButton splitButton)
		{
			return new Padding(4, 3, 4, 3);
		}

		public virtual Color GetDescriptionTextColor(SplitButton splitButton)
		{
			// Reads the color from the child drop-down, which must be a ButtonBase or the cast
			// throws.
			return ((ButtonBase)splitButton.DropDown).DescriptionTextColor;
		}

		#endregion
	}
}
