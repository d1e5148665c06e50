/*
 * Picks the backstage-view check-mark bitmap that matches a check box's current state. The
 * inherited GetCheckMarkGlyph turns the returned bitmap into a glyph and caches it per bitmap.
 * Several hover-like states share one image for each check value (unchecked, checked or
 * indeterminate). Transition states such as Checking, Unchecking and Determinating each have their
 * own image.
 */
namespace Elegant.Ui {
	using System.Drawing;
	using Elegant.Ui.CommonFiles;
	using System.Windows.Forms;
	using Elegant.Ui.Properties;

	public class BackstageViewCheckBoxPaintManager : BackstageViewToggleButtonWithCheckMarkPaintManagerBase, ICheckBoxPaintManager {
		protected override Bitmap GetCheckMark(ToggleButtonBase toggleButton) {
			Bitmap bm = null;
			// The control's State is read as a CheckBoxState, so toggleButton must be a Control
			// whose State holds those values. The Hovered and Determinate variants of one check
			// value return the same bitmap.
			switch((CheckBoxState)((Control)toggleButton).State) {
				#region CheckBoxNormal
				case CheckBoxState.Normal: {
					return Resources.BVCheckBoxNormal;
				}
				#endregion
				#region CheckBoxHovered
				case CheckBoxState.HoveredAndUnchecked:
				case CheckBoxState.DeterminateAndUnchecked: {
					return Resources.BVCheckBoxHovered;
				}
				#endregion
				#region CheckBoxDisabled
				case CheckBoxState.Disabled: {
					return Resources.BVCheckBoxDisabled;
				}
				#endregion
				#region CheckBoxChecking
				case CheckBoxState.Checking: {
					return Resources.BVCheckBoxChecking;
				}
				#endregion
				#region CheckBoxCheckedNormal
				case CheckBoxState.Checked: {
					return Resources.BVCheckBoxCheckedNormal;
				}
				#endregion
				#region CheckBoxCheckedHovered
				case CheckBoxState.HoveredAndChecked:
				case CheckBoxState.DeterminateAndChecked: {
					return Resources.BVCheckBoxCheckedHovered;
				}
				#endregion
				#region CheckBoxCheckedDisabled
				case CheckBoxState.DisabledAndChecked: {
					return Resources.BVCheckBoxCheckedDisabled;
				}
				#endregion
				#region CheckBoxUnchecking
				case CheckBoxState.Unchecking: {
					return Resources.BVCheckBoxUnchecking;
				}
				#endregion
				#region CheckBoxIndeterminatedNormal
				case CheckBoxState.Indeterminated: {
					return Resources.BVCheckBoxIndeterminated;
				}
				#endregion
				#region CheckBoxIndeterminatedHovered
				case CheckBoxState.HoveredAndIndeterminated:
				case CheckBoxState.DeterminateAndIndeterminated: {
					return Resources.BVCheckBoxIndeterminatedHovered;
				}
				#endregion
				#region CheckBoxIndeterminatedDisabled
				case CheckBoxState.DisabledAndIndeterminated: {
					return Resources.BVCheckBoxIndeterminatedDisabled;
				}
				#endregion
				#region CheckBoxDeterminating
				case CheckBoxState.Determinating: {
					return Resources.BVCheckBoxDeterminating;
				}
				#endregion
			}
			// Reached only for a state with no case above; bm is still null here, so null is
			// returned.
			return bm;
		}
	}
}
