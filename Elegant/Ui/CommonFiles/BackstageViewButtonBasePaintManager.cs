/*
 * Sets the text colors and inner padding for button-style controls in the backstage view, on top
 * of the common button painter.
 */
#region Using

using System.Windows.Forms;
using System.Drawing;

#endregion

namespace Elegant.Ui.CommonFiles
{
	/// <summary>
	/// Implementation of <see cref="IButtonBasePaintManager"/> for the backstage view
	/// </summary>
	public abstract class BackstageViewButtonBasePaintManager : ButtonBasePaintManager
	{

		/// <inheritdoc />
		public override Color GetTextColor(global::System.Windows.Forms.Control control)
		{
			// Enabled controls get dark text and disabled ones a lighter gray.
			if (control.Enabled)
			{
				return Color.FromArgb(38, 38, 38);
			}
			return Color.FromArgb(177, 177, 177);
		}

		/// <inheritdoc />
		public override Padding GetPadding(global::System.Windows.Forms.Control control)
		{
			// The bottom padding is one pixel larger than the other three sides.
			return new Padding(4, 4, 4, 5);
		}
	}
}
