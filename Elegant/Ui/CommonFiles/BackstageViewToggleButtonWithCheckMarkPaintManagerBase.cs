/*
 * Base for backstage toggle buttons with check marks. It returns no background glyph, so the
 * inherited PaintBackground draws nothing, and uses the backstage grey text colours.
 */
namespace Elegant.Ui.CommonFiles {
	using System.Drawing;
	using System.Windows.Forms;

	public abstract class BackstageViewToggleButtonWithCheckMarkPaintManagerBase : ToggleButtonWithCheckMarkPaintManagerBase {
		public override Glyph GetBackgroundGlyph(Control control) {
			return null;
		}
		public override Color GetTextColor(Control control) {
			if(control.Enabled) {
				return Color.FromArgb(38, 38, 38);
			}
			return Color.FromArgb(177, 177, 177);
		}
	}
}
