/*
 * Minimize caption button for MDI windows in the ribbon. It is identified by the Minimize caption
 * type and the WP_MINBUTTON window part, and the base glyph does the drawing.
 */
using System;
using System.Windows.Forms;
namespace Elegant.Ui.RibbonTheme.System
{
	/// <summary>
	/// Elegant.Ui.RibbonTheme.System.RibbonMdiMinimizeButtonGlyph class.
	/// </summary>
	[global::System.Serializable()]
	public class RibbonMdiMinimizeButtonGlyph : RibbonMdiButtonGlyphBase
	{
		/// <summary>
		/// Paints themed or non themed RibbonMdiMinimizeButton.
		/// </summary>
		public override void Render(global::System.Windows.Forms.Control control, global::System.Drawing.Graphics g,
			global::System.Drawing.Rectangle bounds, bool rtlCorrection)
		{
			// Without visual styles the button moves one pixel right; the restore glyph moves one
			// pixel left in the same case.
			if (!UxThemeUtilities.IsThemed())
			{
				// bounds is a struct passed by value, so the caller's rectangle stays unchanged.
				bounds.X += 1;
			}
			base.Render(control, g, bounds, rtlCorrection);
		}

		protected override CaptionButton CaptionButtonType
		{
			get { return CaptionButton.Minimize; }
		}

		protected override UxThemePart ThemePart
		{
			get { return UxThemePart.WP_MINBUTTON; }
		}
	}
}
