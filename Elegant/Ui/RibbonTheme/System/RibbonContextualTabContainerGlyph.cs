using System.Drawing;
using System.Windows.Forms;

namespace Elegant.Ui.RibbonTheme.System
{
	/// <summary>
	/// Container of contextual tabs group glpyh.
	/// </summary>
	[global::System.Serializable()]
	public class RibbonContextualTabContainerGlyph : Glyph
	{
		/// <summary>
		/// Paints themed or non themed container of contextual tabs group glpyh
		/// </summary>
		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			// Draw left and right edge.
			using (Pen pen = new Pen(SystemColors.ControlDark))
			{
				// Right - 1 and Bottom - 1 are used because Rectangle.Right and Bottom lie just
				// outside the painted area.
				g.DrawLine(pen, bounds.Left, bounds.Bottom - 1, bounds.Left, bounds.Top);
				g.DrawLine(pen, bounds.Right - 1, bounds.Bottom - 1, bounds.Right - 1, bounds.Top);
			}
		}
	}
}
