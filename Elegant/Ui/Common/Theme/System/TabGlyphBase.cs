/*
 * Paints a tab item. It uses the theme's tab part when a theme handle for the tab class exists,
 * and a hand-drawn classic bevel otherwise. Render only chooses between two virtual hooks, so
 * derived glyphs can replace either path while keeping that choice. The theme state and tab
 * placement are abstract and come from subclasses. The classic bevel is public and static and can
 * be called without a glyph instance.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Elegant.Ui.Common.Theme.System
{
	/// <summary>
	/// Represents the theme (system) glyph of the tab.
	/// </summary>
	[Serializable()]
	public abstract class TabGlyphBase : Glyph
	{
		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			IntPtr themeHandle = UxThemeHandleCache.GetThemeHandle(control, "TAB");

			if (themeHandle != IntPtr.Zero)
			{
				RenderThemed(control, themeHandle, g, bounds, rtlCorrection);
				return;
			}

			RenderNonThemed(control, g, bounds, rtlCorrection);
		}

		protected abstract UxThemeState ThemeState { get; }

		/// <summary>
		/// Draws at the rectangle returned by RectangleToWindowfulParent. The right-tab glyph,
		/// which draws into its own bitmap, overrides this.
		/// </summary>
		protected virtual void RenderThemed(global::System.Windows.Forms.Control control, IntPtr themeHandle, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			UxThemeUtilities.DrawThemeBackground(themeHandle, g, Convert.ToInt32(UxThemePart.TAB_ITEM), Convert.ToInt32(ThemeState), Control.RectangleToWindowfulParent(control, bounds));
		}

		protected virtual void RenderNonThemed(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			// The classic path passes selected as false here, so this hook draws the unselected
			// look.
			PaintNonThemedTab(control, false, g, bounds, rtlCorrection, this.Placement);
		}

		protected abstract TabsPlacement Placement { get; }

		/// <summary>
		/// Draws a raised border: a two-column left highlight, a top highlight, a two-column dark
		/// right edge and a bottom line, with single pixels rounding the top corners. The interior
		/// is not filled. For bounds (0,0,60,20), the left lines run on x=0 and x=1 from y=19 up to
		/// y=2, the top line runs on y=0 from x=2 to x=57, and the right shadow lines run on x=58
		/// and x=59.
		/// </summary>
		public static void PaintNonThemedTab(global::System.Windows.Forms.Control control, bool selected, Graphics g, Rectangle bounds, bool rtlCorrection, TabsPlacement placement)
		{
			g.DrawLine(SystemPens.ControlLightLight, bounds.Left, bounds.Bottom - 1, bounds.Left, bounds.Top + 2);
			g.DrawLine(SystemPens.Control, bounds.Left + 1, bounds.Bottom - 1, bounds.Left + 1, bounds.Top + 2);

			// A one-pixel highlight at (Left+1, Top+1) joins the left and top lines diagonally.
			g.FillRectangle(SystemBrushes.ControlLightLight, new Rectangle(bounds.Left + 1, bounds.Top + 1, 1, 1));

			g.DrawLine(SystemPens.ControlLightLight, bounds.Left + 2, bounds.Top, bounds.Right - 3, bounds.Top);

			// A matching dark pixel at (Right-2, Top+1) joins the top line to the right shadow.
			g.FillRectangle(SystemBrushes.ControlDarkDark, new Rectangle(bounds.Right - 2, bounds.Top + 1, 1, 1));

			g.DrawLine(SystemPens.ControlDark, bounds.Right - 2, bounds.Top + 2, bounds.Right - 2, bounds.Bottom - 1);
			g.DrawLine(SystemPens.ControlDarkDark, bounds.Right - 1, bounds.Top + 2, bounds.Right - 1, bounds.Bottom - 1);
			g.DrawLine(SystemPens.Control, bounds.Left + 1, bounds.Bottom - 1, bounds.Right - 3, bounds.Bottom - 1);
		}
	}
}
