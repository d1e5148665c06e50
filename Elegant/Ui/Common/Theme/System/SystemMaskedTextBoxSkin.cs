/*
 * Masked text box skin for the system theme. Border thickness always comes from the current system
 * 3D border size. The editor area space is derived from EditorToTextBoxBoundsArea minus that
 * border. Example: an area of 3 on every side with a 2x2 border gives 1 on every side.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Elegant.Ui.Common.Theme.System
{
	[Serializable]
	public class SystemMaskedTextBoxSkin : MaskedTextBoxSkin
	{

		private Padding _EditorToTextBoxBoundsArea;
		public Padding EditorToTextBoxBoundsArea
		{
			get
			{
				return _EditorToTextBoxBoundsArea;
			}
			set
			{
				_EditorToTextBoxBoundsArea = value;
			}
		}
		public override Padding BorderThickness
		{
			get
			{
				// Recomputed on each read, so a value assigned through the setter goes only to the
				// base property and is not returned here.
				Size systemBorderSize = SystemInformation.Border3DSize;						
				return new Padding(systemBorderSize.Width, systemBorderSize.Height, systemBorderSize.Width, systemBorderSize.Height);
			}
			set
			{
				base.BorderThickness = value;
			}
		}
		public override Padding EditorAreaSpace
		{
			get
			{
				// Padding.Subtract works side by side; an area smaller than the border gives
				// negative values.
				return Padding.Subtract(EditorToTextBoxBoundsArea, BorderThickness);
			}
			set
			{
				base.EditorAreaSpace = value;
			}
		}
	}	
}
