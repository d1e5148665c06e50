/*
 * Provides default layout and colours for input controls that carry a label: 3-pixel gaps between
 * image, label and content, centred image and label, a 1-pixel border, editor area insets of 2
 * horizontally and 3 vertically, and grey banner text. No background glyph is returned. Subclasses
 * must supply the editor back colour and the border glyph, and may override any of the virtual
 * spacing.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Elegant.Ui.CommonFiles
{
	public abstract class InputControlWithLabelPaintManager : ControlPaintManagerBase, IInputControlWithLabelPaintManager
	{
		#region Paint

		public override Glyph GetBackgroundGlyph(System.Windows.Forms.Control control)
		{
			return null;
		}

		public abstract Color GetEditorAreaBackColor(InputControlWithLabel control);

		#endregion Paint

		#region Layout

		public virtual int GetLabelToContentSpace(ControlWithLabel control)
		{
			return 3;
		}

		public virtual int GetImageToLabelSpace(ControlWithLabel control)
		{
			return 3;
		}

		public virtual int GetImageToContentSpace(ControlWithLabel control)
		{
			return 3;
		}

		public virtual StringAlignment GetImageVerticalAlignment(ControlWithLabel control)
		{
			return StringAlignment.Center;
		}

		public virtual StringAlignment GetLabelVerticalAlignment(ControlWithLabel control)
		{
			return StringAlignment.Center;
		}

		public virtual Padding GetBorderThickness(InputControlWithLabel control)
		{
			return new Padding(1);
		}

		public abstract Glyph GetBorderGlyph(InputControlWithLabel control);

		public virtual Padding GetEditorAreaSpace(InputControlWithLabel control)
		{
			return new Padding(2, 3, 2, 3);
		}

		public virtual int GetInnerImageToEditorSpace(InputControlWithLabel control)
		{
			return 3;
		}

		#endregion Layout

		#region Specific Parts Properties

		public virtual Color GetBannerTextColor(InputControlWithLabel control)
		{
			return SystemColors.GrayText;
		}

		#endregion Specific Parts Properties
	}
}
