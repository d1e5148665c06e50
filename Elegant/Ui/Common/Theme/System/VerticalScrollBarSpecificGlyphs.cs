/*
 * Two vertical scroll bar button glyphs that supply states to their bases. The previous button
 * uses NORMAL with ButtonState.Normal. The next button uses DOWNPRESSED with ButtonState.Pushed.
 */
using System;
using System.Windows.Forms;

using Elegant.Ui;
using Elegant.Ui.CommonFiles;

namespace Elegant.Ui.Common.Theme.System
{
	[Serializable]
	public class VerticalScrollBarNormalPreviousButtonGlyph : VerticalScrollBarPreviousButtonBaseGlyph
	{
		protected override UxThemeState ThemeState
		{
			get
			{		
				return UxThemeState.NORMAL;				
			}
		}

		protected override ButtonState ButtonState
		{
			get { return ButtonState.Normal; }
		}
	}

	[Serializable]
	public class VerticalScrollBarPressedNextButtonGlyph : VerticalScrollBarNextButtonBaseGlyph
	{
		protected override UxThemeState ThemeState
		{
			get 
			{				
				// Uses the arrow-specific DOWNPRESSED state, not the generic PRESSED used by the
				// previous button.
				return UxThemeState.DOWNPRESSED;							
			}
		}

		protected override ButtonState ButtonState
		{
			get { return ButtonState.Pushed; }
		}
	}
}
