/*
 * Glyph for an unchecked ribbon group radio button under the mouse. It gives the Hot theme state
 * and a classic UncheckedHot drawing.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Elegant.Ui.RibbonTheme.System
{
	/// <summary>
	/// Ribbon group radio button skin UncheckedHovered state.
	/// </summary>
	[global::System.Serializable()]
	public class RibbonGroupRadioButtonGlyphUncheckedHovered : RibbonGroupRadioButtonGlyphBase
	{
		protected override void RenderNonThemed(Graphics g, Rectangle bounds)
		{
			RadioButtonRenderer.DrawRadioButton(g, bounds.Location, RadioButtonState.UncheckedHot);
		}

		protected override UxThemeState ThemeState
		{
			// Hot alone, without Checked, matches the UncheckedHot fallback.
			get { return UxThemeState.Hot; }
		}
	}
}
