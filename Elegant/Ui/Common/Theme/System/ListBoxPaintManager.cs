#region Using

using System.Drawing;

#endregion

namespace Elegant.Ui.Common.Theme.System
{
	/// <summary>
	/// This class implements System version of <see cref="IListBoxPaintManager"/> interface and
	/// is used for <see cref="ListBox"/> painting in System themes.
	/// </summary>
	public class ListBoxPaintManager : ListBoxPaintManagerBase
	{
		#region Public properties

		/// <inheritdoc />
		public override int BorderSize
		{
			get
			{
				// One pixel, matching the single line PaintBorder draws.
				return 1;
			}
		}

		/// <inheritdoc />
		public override Color ListBoxBackgroundColor
		{
			get
			{
				return SystemColors.Window;
			}
		}

		/// <inheritdoc />
		public override Color ItemSelectedBackgroundColor
		{
			get
			{
				// Selected items use the system highlight pair for background and text.
				return SystemColors.Highlight;
			}
		}

		/// <inheritdoc />
		public override Color ItemHoveredBackgroundColor
		{
			get
			{
				// Same as the list background, so a hovered item shows no fill change.
				return SystemColors.Window;
			}
		}

		/// <inheritdoc />
		public override Color ItemSelectedTextColor
		{
			get
			{
				return SystemColors.HighlightText;
			}
		}

		/// <inheritdoc />
		public override Color ItemHoveredTextColor
		{
			get
			{
				return SystemColors.ControlText;
			}
		}

		/// <inheritdoc />
		public override Color ItemNormalTextColor
		{
			get
			{
				return SystemColors.ControlText;
			}
		}
		#endregion
	}
}
