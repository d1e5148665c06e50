/*
 * Glyph for a ribbon group radio button that is checked and pressed. It gives the combined Checked
 * and Pressed theme flags and a classic fallback drawing.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Elegant.Ui.RibbonTheme.System
{
	/// <summary>
	/// Ribbon group radio button skin Checked|Pressed state.
	/// </summary>
	[global::System.Serializable()]
	public class RibbonGroupRadioButtonGlyphCheckedPressed : RibbonGroupRadioButtonGlyphBase
	{
		protected override void RenderNonThemed(Graphics g, Rectangle bounds)
		{
			// Only the top-left point of bounds is used, so the radio glyph keeps its natural
			// size.
			RadioButtonRenderer.DrawRadioButton(g, bounds.Location, RadioButtonState.CheckedPressed);
		}

		protected override UxThemeState ThemeState
		{
			get { return UxThemeState.Checked | UxThemeState.Pressed; }
		}
	}
}
