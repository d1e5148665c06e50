/*
 * Styles backstage-view labels with no background and dark grey text when enabled, light grey when
 * disabled, and returns a spacing of 3 between image and text.
 */
namespace Elegant.Ui {
	using System.Drawing;
	using System.Windows.Forms;
	using Elegant.Ui.CommonFiles;

	public class BackstageViewLabelPaintManager : ControlPaintManagerBase, ILabelPaintManager {
		public override Color GetTextColor(System.Windows.Forms.Control control) {
			if(control.Enabled) {
				return Color.FromArgb(38, 38, 38);
			}
			return Color.FromArgb(177, 177, 177);
		}

		public override Glyph GetBackgroundGlyph(System.Windows.Forms.Control control) {
			return Glyph.Empty;
		}

		public int GetImageToTextSpace(Label control) {
			return 3;
		}
	}
}
