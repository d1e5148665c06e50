/*
 * Fills the given bounds with the system control color, ignoring the control and the right-to-left
 * flag.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Elegant.Ui.CommonFiles;

namespace Elegant.Ui.Common.Theme.System
{
	[Serializable]
	public class TabLineToolBarBottomGlyph : Glyph
	{
		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			g.FillRectangle(SystemBrushes.Control, bounds);
		}
	}
}
