#region Using

using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

#endregion

namespace Elegant.Ui.Common.Theme.System
{

	/// <summary>
	/// Implements normal state glyph for the popup menu scroll button
	/// </summary>
	[Serializable]
	public class PopupMenuScrollButtonGlyphNormal : Glyph
	{

		/// <summary>
		/// Renders glyph for the control
		/// </summary>
		/// <param name="control">The control</param>
		/// <param name="g">Graphics context</param>
		/// <param name="bounds">Bounds of the glyph</param>
		/// <param name="rtlCorrection">Shows if <see cref="Graphics"/> object is using right-to-left correction</param>
		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			// The light fill goes under both paths, so any transparent edges of the button show
			// this color.
			g.FillRectangle(SystemBrushes.ControlLightLight, bounds);
			IntPtr themeHandle = UxThemeHandleCache.GetThemeHandle(control, "BUTTON");
			if (themeHandle != IntPtr.Zero)
			{
				// Only the themed path passes bounds through Control.RectangleToWindowfulParent;
				// the classic path uses them as given.
				UxThemeUtilities.DrawThemeBackground(themeHandle, g, Convert.ToInt32(UxThemePart.BP_PUSHBUTTON), Convert.ToInt32(UxThemeState.PBS_NORMAL),
				                                     Control.RectangleToWindowfulParent(control, bounds));
			}
			else
			{
				RenderNonThemed(control, g, bounds);
			}

		}

		/// <summary>
		/// Renders scroll button when visual styles are disabled
		/// </summary>
		/// <param name="control">Control which owns scroll button</param>
		/// <param name="g">Graphics context</param>
		/// <param name="bounds">Bounds of the scroll button</param>
		protected virtual void RenderNonThemed(Control control, Graphics g, Rectangle bounds)
		{
			// Overridable so successors can change only the classic look.
			ButtonRenderer.DrawButton(g, bounds, PushButtonState.Normal);
		}
	}
}
