/*
 * Numeric up-down skin whose border follows the system 3D border size. Its editor spacing is the
 * configurable editor-to-text-box area minus that border.
 */
namespace Elegant.Ui.RibbonTheme.System {
	using global::System;
	using global::System.Windows.Forms;
	using global::System.Windows.Forms.VisualStyles;
	using global::System.Drawing;
	using global::System.Drawing.Drawing2D;

	[Serializable]
	public class SystemNumericUpDownSkin : NumericUpDownSkin {
		private Padding _EditorToTextBoxBoundsArea;

		public Padding EditorToTextBoxBoundsArea {
			get { return _EditorToTextBoxBoundsArea; }
			set { _EditorToTextBoxBoundsArea = value; }
		}

		public override Padding BorderThickness {
			get { 
				// Read on every get, so a value passed to the setter is sent to the base but never
				// returned by this getter.
				Size border3dSize = SystemInformation.Border3DSize;
				return new Padding(border3dSize.Width, border3dSize.Height,
									border3dSize.Width, border3dSize.Height);
			}
			set { base.BorderThickness = value; }
		}

		public override Padding EditorAreaSpace {
			// Subtracted side by side; for example, an area of 4 on every side and a 2 by 2 border
			// give 2 on every side.
			get { return Padding.Subtract(this.EditorToTextBoxBoundsArea, this.BorderThickness); }
			set { base.EditorAreaSpace = value; }
		}
	}
}
