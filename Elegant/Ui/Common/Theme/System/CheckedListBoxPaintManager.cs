/*
 * Paints the check box part of checked list box items by choosing a skin glyph name from the check
 * state and hover. It also reports the check size and the text gap used for layout.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Elegant.Ui.Common.Theme.System
{
	public class CheckedListBoxPaintManager : ListBoxPaintManager, ICheckedListBoxPaintManager
	{
		public void PaintItemCheckBox(CheckedListBox listBox, CheckedListBoxItemControl itemControl, object item, int itemIndex, bool isSelected, bool isHovered, CheckState checkState, Graphics g, Rectangle rect)
		{
			// For example, Indeterminate while hovered picks
			// "CheckBox.SmallImage.IndeterminatedHovered.Check"; isSelected does not affect the
			// choice.
			string glyphName;
			if (checkState == CheckState.Checked)
			{
				if (isHovered)
				{
					glyphName = "CheckBox.SmallImage.CheckedHovered.Check";
				}
				else
				{
					glyphName = "CheckBox.SmallImage.Checked.Check";
				}
			}
			else if (checkState == CheckState.Indeterminate)
			{
				if (isHovered)
				{
					glyphName = "CheckBox.SmallImage.IndeterminatedHovered.Check";
				}
				else
				{
					glyphName = "CheckBox.SmallImage.Indeterminated.Check";
				}
			}
			else
			{
				glyphName = "CheckBox.SmallImage.Normal.Check";
				if (isHovered)
				{
					glyphName = "CheckBox.SmallImage.Hovered.Check";
				}
			}
			SkinManager.GetGlyph(glyphName).Render(itemControl, g, rect);
		}

		public Size GetItemCheckBoxSize(CheckedListBox listBox)
		{
			// The explicit cast throws InvalidCastException if the "CheckBox.SmallImage" skin is
			// not a CheckBoxSkin.
			return ((CheckBoxSkin)SkinManager.GetSkin("CheckBox.SmallImage")).CheckSize;
		}

		public int DistanceBetweenCheckBoxAndText
		{
			get { return 2; }
		}
	}
}
