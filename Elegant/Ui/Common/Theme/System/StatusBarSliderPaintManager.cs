/*
 * Narrows the system slider painting for use in a status bar: no padding, smaller 16 by 16
 * buttons, and thumbs of 10 by 16 when themed or 10 by 13 otherwise, all scaled by ContentScale.
 * The classic horizontal thumb images are swapped for status-bar versions through the base class's
 * virtual image properties; vertical thumbs keep the base images.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Elegant.Ui.Common.Theme.System
{
	public class StatusBarSliderPaintManager : SliderPaintManager
	{
		public override Padding GetPadding(Slider slider)
		{
			return Padding.Empty;
		}

		public override Size GetButtonSize(SliderButton button)
		{
			return ContentScale.ScaleSize(new Size(16, 16));
		}

		public override Size GetThumbSize(SliderThumb thumb)
		{
			// Unlike the base, the thumb size here does not depend on orientation.
			if (UxThemeUtilities.IsThemed())
			{
				return ContentScale.ScaleSize(new Size(10, 16));
			}
			return ContentScale.ScaleSize(new Size(10, 13));
		}

		protected override Image SliderThumbBottomNormal
		{
			get
			{
				return Properties.Resources.StatusBarSliderThumbBottomNormal;
			}
		}

		protected override Image SliderThumbBottomPressing
		{
			get
			{
				return Properties.Resources.StatusBarSliderThumbBottomPressing;
			}
		}

		protected override Image SliderThumbHorizontalBothNormal
		{
			get
			{
				return Properties.Resources.StatusBarSliderThumbBothNormal;
			}
		}

		protected override Image SliderThumbHorizontalBothPressing
		{
			get
			{
				return Properties.Resources.StatusBarSliderThumbBothPressing;
			}
		}

		protected override Image SliderThumbTopNormal
		{
			get
			{
				return Properties.Resources.StatusBarSliderThumbTopNormal;
			}
		}

		protected override Image SliderThumbTopPressing
		{
			get
			{
				return Properties.Resources.StatusBarSliderThumbTopPressing;
			}
		}
	}
}
