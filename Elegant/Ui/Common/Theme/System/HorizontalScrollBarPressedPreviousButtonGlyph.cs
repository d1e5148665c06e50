/*
 * Supplies pressed states for the horizontal scroll bar's previous button to its base class:
 * LSP_PRESSED for ThemeState, RSP_PRESSED for RtlThemeState, and ButtonState.Pushed.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using Elegant.Ui;
using Elegant.Ui.CommonFiles;

namespace Elegant.Ui.Common.Theme.System
{
	[Serializable]
	public class HorizontalScrollBarPressedPreviousButtonGlyph : HorizontalScrollBarPreviousButtonBaseGlyph
	{
		protected override UxThemeState ThemeState
		{
			get
			{		
				return UxThemeState.LSP_PRESSED;								
			}
		}

		protected override UxThemeState RtlThemeState
		{
			get
			{			
				return UxThemeState.RSP_PRESSED;;
			}
		}

		protected override ButtonState ButtonState
		{
			get { return ButtonState.Pushed; }
		}
	}
}
