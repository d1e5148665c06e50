/*
 * Paints the status bar controls area by filling it with the system control color and then drawing
 * a sunken 3D border over the same bounds.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Elegant.Ui.Common.Theme.System
{
	[Serializable]
	public class StatusBarControlsAreaGlyph : Glyph
	{
		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			// The fill must come first, or it would cover the border.
			g.FillRectangle(SystemBrushes.Control, bounds);
			Border3DPainter.Draw(control, g, bounds, Border3DStyle.Sunken);
		}	
	}
}
