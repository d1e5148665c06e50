/*
 * Paints the disabled look of a gallery item, using the TOOLBAR visual-style button part when a
 * theme handle is available and a classic inactive button otherwise.
 */
#region Using

using System;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace Elegant.Ui.Common.Theme.System
{

	/// <summary>
	/// Implements disabled state glyph for <see cref="GalleryItem"/>
	/// </summary>
	[Serializable]
	public class GalleryItemDisabledGlyph : Glyph
	{
		#region Public methods

		/// <inheritdoc />
		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			IntPtr themeHandle = UxThemeHandleCache.GetThemeHandle(control, "TOOLBAR");
			if (themeHandle != IntPtr.Zero)
			{
				// The themed call takes bounds converted into the coordinates of the nearest
				// parent that owns a window.
				UxThemeUtilities.DrawThemeBackground(themeHandle, g, Convert.ToInt32(UxThemePart.TP_BUTTON), Convert.ToInt32(UxThemeState.TS_DISABLED),
				                                     Control.RectangleToWindowfulParent(control, bounds));
			}
			else
			{
				// In right-to-left layout the classic drawing is shifted by the correction offset,
				// and the shift is undone afterwards so the caller's Graphics transform is left as
				// it was.
				if (control.RightToLeft == RightToLeft.Yes)
				{
					g.TranslateTransform(Control.RtlCorrectionOffset, 0);
				}
				RenderNonThemed(g, bounds);
				if (control.RightToLeft == RightToLeft.Yes)
				{
					g.TranslateTransform(-Control.RtlCorrectionOffset, 0);
				}
			}
		}
		#endregion

		#region Protected methods

		/// <summary>
		/// Renders glyph when visual styles are disabled
		/// </summary>
		/// <param name="g">Graphics context</param>
		/// <param name="bounds">Bounds of the glyph</param>
		protected void RenderNonThemed(Graphics g, Rectangle bounds)
		{
			ControlPaint.DrawButton(g, bounds, ButtonState.Inactive);
		}
		#endregion
	}
}
