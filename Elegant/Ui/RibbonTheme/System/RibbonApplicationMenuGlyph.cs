using Elegant.Ui.Common.Theme.System;
using System;
using System.Drawing;
using System.Windows.Forms;
namespace Elegant.Ui.RibbonTheme.System
{
	/// <summary>
	/// Application menu skin glyph.
	/// </summary>
	[global::System.Serializable()]
	public class RibbonApplicationMenuGlyph : Glyph
	{
		/// <summary>
		/// Paints themed or non themed application menu.
		/// </summary>
		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			// Draw themed background
			IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(control, "MENU");
			// A zero handle means the MENU theme class could not be opened, so the classic drawing
			// path is used instead.
			if (hTheme != IntPtr.Zero)
			{
				// The popup background is painted before the borders so the borders stay on top;
				// both use coordinates mapped to the nearest parent that owns a window.
				UxThemeUtilities.DrawThemeBackground(hTheme, g,
					Convert.ToInt32(UxThemePart.MENU_POPUPBACKGROUND),
					0,
					Control.RectangleToWindowfulParent(control, bounds));
				UxThemeUtilities.DrawThemeBackground(hTheme, g,
					Convert.ToInt32(UxThemePart.MENU_POPUPBORDERS),
					0,
					Control.RectangleToWindowfulParent(control, bounds));
			}
			else
			{
				// Draw non themed background.
				RenderNonThemed(control, g, bounds);
			}
			// Draw border.
			ApplicationMenuSkin AppMenuSkin = (ApplicationMenuSkin)((Control)control).Skin;
			// The border is drawn inside the client area, inset by the skin padding, and is drawn
			// whether or not the theme is active.
			Rectangle drawingRectangle = control.ClientRectangle;
			// With a left padding of 3, the border starts at x = 2, one pixel outside the padded
			// content.
			drawingRectangle.X += (AppMenuSkin.Padding.Left - 1);
			drawingRectangle.Width -= (AppMenuSkin.Padding.Horizontal - 2);

			drawingRectangle.Y += (AppMenuSkin.Padding.Top - 1);
			// With a vertical padding of 6, the rectangle loses 4 pixels of height in total.
			drawingRectangle.Height -= (AppMenuSkin.Padding.Vertical - 2);


			ControlPaint.DrawBorder(g, drawingRectangle,
				SystemColors.ControlDark, ButtonBorderStyle.Solid);

		}

		/// <summary>
		/// Paints non themed application menu.
		/// </summary>
		protected virtual void RenderNonThemed(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds)
		{
			// This path is reached when the MENU theme handle is unavailable even though theming
			// is reported as active.
			if (UxThemeUtilities.IsThemed())
			{
				g.FillRectangle(SystemBrushes.Window, bounds);
				Rectangle borderBounds = bounds;
				// The width and height are reduced by one because DrawRectangle paints one pixel
				// past the given width and height.
				borderBounds.Width -= 1;
				borderBounds.Height -= 1;
				g.DrawRectangle(SystemPens.ControlDark, borderBounds);
			}
			else
			{
				using (Brush brush = new SolidBrush(SystemColors.Control))
				{
					g.FillRectangle(brush, bounds);
				}
				// With classic styling, the control-coloured fill is finished with a raised 3D
				// border.
				Border3DPainter.Draw(control, g, bounds, Border3DStyle.Raised);
			}

		}
	}
}
