/*
 * Dialog launcher glyph for the normal state. It reports the Normal theme state and draws nothing
 * when visual styles are off.
 */
using System;
using System.Windows.Forms;
namespace Elegant.Ui.RibbonTheme.System
{
	/// <summary>
	/// Dialog launcher button glyph in normal state.
	/// </summary>
	[global::System.Serializable()]
	public class DialogLauncherButtonGlyphNormal : DialogLauncherButtonGlyphBase
	{
		/// <summary>
		/// Left empty, so without themes the normal-state launcher shows no glyph.
		/// </summary>
		protected override void RenderNonThemed(global::System.Drawing.Graphics g, global::System.Drawing.Rectangle bounds)
		{
		}

		protected override UxThemeState ThemeState
		{
			get { return UxThemeState.Normal; }
		}
	}
}
