/*
 * Configures the left scroll-bar arrow in its normal state: LEFTNORMAL when themed, RIGHTNORMAL
 * for right-to-left controls on the device-context path, and ButtonState.Normal unthemed.
 */
using System;
using System.Windows.Forms;

namespace Elegant.Ui.Common.Theme.System
{
	[Serializable]
	public class HorizontalScrollBarNormalPreviousButtonGlyph : HorizontalScrollBarPreviousButtonBaseGlyph
	{
		protected override UxThemeState ThemeState
		{
			get
			{
				return UxThemeState.LEFTNORMAL;
			}
		}

		protected override UxThemeState RtlThemeState
		{
			get
			{
				return UxThemeState.RIGHTNORMAL;
			}
		}

		protected override ButtonState ButtonState
		{
			get
			{
				return ButtonState.Normal;
			}
		}
	}
}
