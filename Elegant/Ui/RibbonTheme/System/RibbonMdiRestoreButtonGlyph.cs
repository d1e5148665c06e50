using System;
using System.Windows.Forms;

namespace Elegant.Ui.RibbonTheme.System
{
	/// <summary>
	/// Elegant.Ui.RibbonTheme.System.RibbonMdiRestoreButtonGlyph class.
	/// </summary>
	[global::System.Serializable()]
	public class RibbonMdiRestoreButtonGlyph : RibbonMdiButtonGlyphBase
	{
		/// <summary>
		/// Paints themed or non themed RibbonMdiRestoreButton.
		/// </summary>
		public override void Render(global::System.Windows.Forms.Control control, global::System.Drawing.Graphics g,
			global::System.Drawing.Rectangle bounds, bool rtlCorrection)
		{
			// Without visual styles the button is moved one pixel left, opposite to the minimize
			// button.
			if (!UxThemeUtilities.IsThemed())
			{
				// Modify bounding rectangle.
				bounds.X -= 1;
			}

			base.Render(control, g, bounds, rtlCorrection);
		}

		/// <summary>
		/// Paints themed or non themed RibbonMdiRestoreButton.
		/// </summary>
		public override void Render(global::System.Windows.Forms.Control control, IntPtr hdc,
			global::System.Drawing.Rectangle bounds)
		{
			// The overload that draws to a device context applies the same one-pixel shift, so
			// both paths stay aligned.
			if (!UxThemeUtilities.IsThemed())
			{
				// Modify bounding rectangle.
				bounds.X -= 1;
			}

			base.Render(control, hdc, bounds);
		}

		protected override CaptionButton CaptionButtonType
		{
			get { return CaptionButton.Restore; }
		}

		protected override UxThemePart ThemePart
		{
			get { return UxThemePart.WP_RESTOREBUTTON; }
		}
	}
}
