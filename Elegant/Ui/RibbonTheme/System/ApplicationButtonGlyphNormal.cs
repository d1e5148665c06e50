using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Elegant.Ui.RibbonTheme.System
{
	/// <summary>
	/// Application button glyph in normal state.
	/// </summary>
	[global::System.Serializable()]
	public class ApplicationButtonGlyphNormal : Glyph
	{
		/// <summary>
		/// Paints themed or non themed application button in normal state.
		/// </summary>
		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			// The smoothing mode is restored in finally so callers sharing this Graphics are not
			// left with high-quality smoothing.
			SmoothingMode oldSmoothingMode = g.SmoothingMode;
			try
			{
				g.SmoothingMode = SmoothingMode.HighQuality;
				// The size is reduced by one so the pen of the outline stays inside the bounds.
				Rectangle boundsInternal = new Rectangle(bounds.Location, bounds.Size - new Size(1, 1));
				g.FillEllipse(SystemBrushes.Control, boundsInternal);
				g.DrawEllipse(SystemPens.ControlDarkDark, boundsInternal);
			}
			finally
			{
				g.SmoothingMode = oldSmoothingMode;
			}
		}
	}
}
