using System.Drawing;
using System.Windows.Forms;

namespace Elegant.Ui.RibbonTheme.System
{
	/// <summary>
	/// RibbonGroupCheckBoxSkin in UncheckedDisabled state.
	/// </summary>
	[global::System.Serializable()]
	public class RibbonGroupCheckBoxGlyphUncheckedDisabled : RibbonGroupCheckBoxGlyphBase
	{
		protected override void RenderNonThemed(Graphics g, Rectangle bounds)
		{
			CheckBoxRenderer.DrawCheckBox(g, bounds.Location, global::System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedDisabled);
		}

		protected override UxThemeState ThemeState
		{
			// This is the unchecked disabled theme state.
			get { return UxThemeState.CBUncheckedDisabled; }
		}
	}
}
