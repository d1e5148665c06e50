/*
 * Glyph for a ribbon group check box that is unchecked and idle. It pairs the Normal theme state
 * with the classic UncheckedNormal drawing.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Elegant.Ui.RibbonTheme.System
{
	/// <summary>
	/// RibbonGroupCheckBoxSkin in UncheckedNormal state.
	/// </summary>
	[global::System.Serializable()]
	public class RibbonGroupCheckBoxGlyphUncheckedNormal : RibbonGroupCheckBoxGlyphBase
	{
		protected override void RenderNonThemed(Graphics g, Rectangle bounds)
		{
			CheckBoxRenderer.DrawCheckBox(g, bounds.Location,
				global::System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal);
		}

		protected override UxThemeState ThemeState
		{
			// Normal without the Checked flag is what separates this glyph from the checked-normal
			// one.
			get { return UxThemeState.Normal; }
		}
	}
}
