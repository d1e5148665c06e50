/*
 * Supplies the Help caption button type and the WP_HELPBUTTON window theme part to
 * TitleBarButtonGlyphBase.
 */
using System;
using System.Windows.Forms;
using Elegant.Ui;

namespace Elegant.Ui.Common.Theme.System
{
	[Serializable]
	public class TitleBarHelpButtonGlyph : TitleBarButtonGlyphBase
	{
		protected override CaptionButton CaptionButtonType
		{
			get { return CaptionButton.Help; }
		}

		protected override UxThemePart ThemePart
		{
			get { return UxThemePart.WP_HELPBUTTON; }
		}
	}
}
