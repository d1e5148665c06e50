/*
 * Glyph for a ribbon group button in the pressed state. Without themes it draws a pressed push
 * button; with themes it uses the Checked and Normal state flags together.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Elegant.Ui.RibbonTheme.System
{
	/// <summary>
	/// Ribbon group button glyph in pressed state.
	/// </summary>
	[global::System.Serializable()]
	public class RibbonGroupButtonGlyphPressed : RibbonGroupButtonGlyphBase
	{
		protected override void RenderNonThemed(Graphics g, Rectangle bounds)
		{
			// This is the same unthemed look as the pressing glyph, so only the theme state tells
			// the two apart.
			ButtonRenderer.DrawButton(g, bounds, PushButtonState.Pressed);
		}

		protected override UxThemeState ThemeState
		{
			get { return UxThemeState.Checked | UxThemeState.Normal; }
		}
	}
}
