using Elegant.Ui.Common.Theme.System;
using System;
using System.Drawing;
using System.Windows.Forms;
namespace Elegant.Ui.RibbonTheme.System
{
	/// <summary>
	/// RibbonGroupImageBox glyph.
	/// </summary>
	[global::System.Serializable()]
	public class RibbonGroupImageBoxGlyph : Glyph
	{
		/// <summary>
		/// Paints themed or non themed RibbonGroupImageBox.
		/// </summary>
		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			// The same etched border is used whether or not visual styles are active.
			Border3DPainter.Draw(control, g, bounds, Border3DStyle.Etched);
		}
	}
}
