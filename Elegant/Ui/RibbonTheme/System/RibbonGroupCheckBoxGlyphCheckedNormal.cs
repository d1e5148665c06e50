/*
 * Glyph for a ribbon group check box that is checked and not hovered or pressed. It gives the
 * Checked and Normal theme flags and a classic fallback.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Elegant.Ui.RibbonTheme.System
{
	/// <summary>
	/// RibbonGroupCheckBoxSkin in CheckCheckedNormal state.
	/// </summary>
	[global::System.Serializable()]
	public class RibbonGroupCheckBoxGlyphCheckedNormal : RibbonGroupCheckBoxGlyphBase
	{
		protected override void RenderNonThemed(Graphics g, Rectangle bounds)
		{
			// Only the location is passed, so the box is drawn at its natural glyph size whatever
			// the size of bounds.
			CheckBoxRenderer.DrawCheckBox(g, bounds.Location, global::System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal);
		}

		protected override UxThemeState ThemeState
		{
			get { return UxThemeState.Checked | UxThemeState.Normal; }
		}
	}
}
