/*
 * Hovered next (down) button of a vertical scroll bar. It picks the theme state by the OS major
 * version and uses ButtonState.Normal.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Elegant.Ui.Common.Theme.System
{
	[Serializable]
	public class VerticalScrollBarScrollBarHoveredNextButtonGlyph : VerticalScrollBarNextButtonBaseGlyph
	{
		protected override UxThemeState ThemeState
		{
			get
			{		
				// Major version 5 or below gets DOWNHOT; anything newer gets DOWNHOVER.
				if(Environment.OSVersion.Version.Major <= 5)
				{
					return UxThemeState.DOWNHOT;
				}
				else
				{
					return UxThemeState.DOWNHOVER;
				}
			}
		}

		protected override ButtonState ButtonState
		{
			get { return ButtonState.Normal; }
		}
	}
}
