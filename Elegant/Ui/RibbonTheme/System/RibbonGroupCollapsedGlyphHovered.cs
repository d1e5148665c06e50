/*
 * Glyph for a collapsed ribbon group under the mouse. It gives the Hot theme state and the Normal
 * classic button state.
 */
using System;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Elegant.Ui.RibbonTheme.System
{
	/// <summary>
	/// RibbonGroupCollapsedGlyphHovered.
	/// </summary>
	[global::System.Serializable()]
	public class RibbonGroupCollapsedGlyphHovered : RibbonGroupCollapsedGlyphBase
	{
		protected override UxThemeState ThemeState
		{
			get { return UxThemeState.Hot; }
		}

		/// <summary>
		/// ButtonState has no hover value, so the classic look stays Normal.
		/// </summary>
		protected override ButtonState State
		{
			get { return ButtonState.Normal; }
		}
	}
}
