#region Using

using System;
using System.Drawing;
using System.Windows.Forms;
using Elegant.Ui.Properties;

# endregion

namespace Elegant.Ui.Common.Theme.System
{
	/// <summary>
	/// Implements disabled glyph for drop down arrow of <see cref="PopupMenu"/>
	/// </summary>
	[Serializable]
	public class PopupMenuDropDownArrowGlyphDisabled : Glyph
	{
		#region Public methods

		/// <inheritdoc />
		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			// Themed path: disabled MENU chevron, with bounds passed through
			// Control.RectangleToWindowfulParent. A zero handle falls back to the bitmap.
			IntPtr themeHandle = UxThemeHandleCache.GetThemeHandle(control, "MENU");
			if (themeHandle != IntPtr.Zero)
			{
				UxThemeUtilities.DrawThemeBackground(themeHandle, g, Convert.ToInt32(UxThemePart.MP_CHEVRON), Convert.ToInt32(UxThemeState.MS_DISABLED), Control.RectangleToWindowfulParent(control, bounds));
			}
			else
			{
				RenderNonThemed(g, bounds);
			}
		}
		#endregion

		#region Protected methods

		/// <summary>
		/// Renders the glyph when visual styles are disabled
		/// </summary>
		/// <param name="g">The graphics context</param>
		/// <param name="bounds">Location of the glyph</param>
		protected virtual void RenderNonThemed(Graphics g, Rectangle bounds)
		{
			// Draws the bitmap at its natural size from the top-left of bounds; the bounds size is
			// ignored.
			g.DrawImage(Resources.PopupMenuDropDownArrowDisabled, bounds.Location);
		}
		#endregion
	}
}
