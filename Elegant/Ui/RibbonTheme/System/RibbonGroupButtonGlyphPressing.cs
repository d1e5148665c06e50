/*
 * Glyph for a ribbon group button while it is being pressed. Without themes it draws a pressed
 * push button; with themes it uses the Pressed state.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Elegant.Ui.RibbonTheme.System
{
	/// <summary>
	/// RibbonGroupButton glyph in pressing state.
	/// </summary>
	[global::System.Serializable()]
	public class RibbonGroupButtonGlyphPressing : RibbonGroupButtonGlyphBase
	{
		protected override void RenderNonThemed(Graphics g, Rectangle bounds)
		{
			ButtonRenderer.DrawButton(g, bounds, PushButtonState.Pressed);
		}

		protected override UxThemeState ThemeState
		{
			// Uses Pressed alone, unlike the pressed glyph, which combines Checked with Normal.
			get { return UxThemeState.Pressed; }
		}
	}
}
