/*
 * Two vertical scroll bar button glyphs. The previous button reports PRESSED and
 * ButtonState.Pushed. The next button reports DOWNDISABLED and ButtonState.Inactive to its base
 * class.
 */
using System;
using System.Windows.Forms;

using Elegant.Ui;

namespace Elegant.Ui.Common.Theme.System
{
	[Serializable]
	public class VerticalScrollBarPressedPreviousButtonGlyph : VerticalScrollBarPreviousButtonBaseGlyph
	{
		protected override UxThemeState ThemeState
		{
			get
			{		
				return UxThemeState.PRESSED;									
			}
		}

		protected override ButtonState ButtonState
		{
			get { return ButtonState.Pushed; }
		}
	}

	[Serializable]
	public class VerticalScrollBarDisabledNextButtonGlyph : VerticalScrollBarNextButtonBaseGlyph
	{
		protected override UxThemeState ThemeState
		{
			get 
			{				
				// The theme state and ButtonState.Inactive must stay in step, so themed and
				// unthemed drawing both show the button as disabled.
				return UxThemeState.DOWNDISABLED;							
			}
		}

		protected override ButtonState ButtonState
		{
			get { return ButtonState.Inactive; }
		}
	}
}
