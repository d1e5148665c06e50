using System.Drawing;
using System.Windows.Forms;

namespace Elegant.Ui.RibbonTheme.System
{
	/// <summary>
	/// Application menu toggle button pressed mark image in disabled state.
	/// </summary>
	[global::System.Serializable()]
	public class ApplicationMenuToggleButtonPressedMarkImageDisabledGlyph : Glyph
	{
		/// <summary>
		/// Paints themed or non themed application menu toggle button pressed mark image in disabled state.
		/// </summary>
		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			global::System.IntPtr hTheme =
				 UxThemeHandleCache.GetThemeHandle(control, "MENU");
			if (hTheme != global::System.IntPtr.Zero)
			{
				// The disabled check mark is drawn with the Hot theme state.
				UxThemeUtilities.DrawThemeBackground(hTheme, g,
					global::System.Convert.ToInt32(UxThemePart.MENU_POPUPCHECK),
					global::System.Convert.ToInt32(UxThemeState.Hot),
					Control.RectangleToWindowfulParent(control, bounds));
			}
			else
			{
				RenderNonThemed(g, bounds, control);
			}
		}

		/// <summary>
		/// The bitmap is drawn at the bounds origin at its own size.
		/// </summary>
		protected virtual void RenderNonThemed(Graphics g, Rectangle bounds, global::System.Windows.Forms.Control control)
		{
			g.DrawImage(global::Elegant.Ui.Properties.Resources.CheckmarkDisabled, bounds.Location);
		}

		/// <summary>
		/// Gets or sets size of toggle button pressed mark.
		/// </summary>
		public override global::System.Drawing.Size DesiredSize
		{
			get
			{
				// The size is measured against the hidden window so it does not depend on a
				// particular control.
				global::System.IntPtr hTheme =
					 UxThemeHandleCache.GetThemeHandle(Control.InvisibleDummyWindow, "MENU");
				if (hTheme != global::System.IntPtr.Zero)
				{
					using (global::System.Drawing.Graphics g =
						Control.InvisibleDummyWindow.CreateGraphics())
					{
						// The part size is asked for with the default, zero, state.
						return UxThemeUtilities.GetThemePartSize(hTheme, g,
							UxThemePart.MENU_POPUPCHECK, default(UxThemeState));
					}
				}
				else
				{
					// Without the theme, the desired size matches the bitmap drawn by
					// RenderNonThemed.
					return global::Elegant.Ui.Properties.Resources.CheckmarkDisabled.Size;
				}
			}
		}


	}

}
