/*
 * Draws a checked, hot check box: the themed path uses the CheckedHot theme state, and the
 * non-themed path calls CheckBoxRenderer.
 */
namespace Elegant.Ui.Common.Theme.System {
	using global::System;
	using global::System.Windows.Forms;
	using global::System.Drawing;

	[Serializable]
	public class CheckBoxGlyphCheckedHovered : CheckBoxGlyphBase {
		protected override void RenderNonThemed(Graphics g, Rectangle bounds) {
			// Only the location of the bounds is used, so the renderer's own check-box size
			// applies.
			CheckBoxRenderer.DrawCheckBox(g, bounds.Location, global::System.Windows.Forms.VisualStyles.CheckBoxState.CheckedHot);
		}
		protected override UxThemeState ThemeState {
			get { return UxThemeState.CheckedHot; }
		}
	}
}
