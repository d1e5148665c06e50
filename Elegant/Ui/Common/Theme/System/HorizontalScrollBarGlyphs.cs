/*
 * Glyphs for a horizontal scroll bar. The two track glyphs draw the right-hand (next) track, one
 * in the normal state and one in the hot state. With a SCROLLBAR theme handle they draw
 * SBP_RIGHTTRACKHORZ. Without one, they fill the bounds with a blended brush of ControlLight and
 * ControlLightLight. For right-to-left controls the Graphics is shifted by
 * Control.RtlCorrectionOffset around that fill. The thumb class only supplies the NORMAL state to
 * its base.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Elegant.Ui.Common.Theme.System
{
	[Serializable]
	public class HorizontalScrollBarNextNormalTrackGlyph : Glyph
	{
		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			IntPtr themeHandle = UxThemeHandleCache.GetThemeHandle(control, "SCROLLBAR");
			if(themeHandle != IntPtr.Zero)
			{
				UxThemeUtilities.DrawThemeBackground(themeHandle, g, Convert.ToInt32(UxThemePart.SBP_RIGHTTRACKHORZ), Convert.ToInt32(UxThemeState.NORMAL), Control.RectangleToWindowfulParent(control, bounds));
			}
			else
			{
				if (control.RightToLeft == RightToLeft.Yes)
				{
					// The shift is undone right after the fill, so later drawing on the same
					// Graphics is not offset; both tests read control.RightToLeft, so they always
					// pair up.
					g.TranslateTransform(Control.RtlCorrectionOffset, 0);
				}
				RenderNonThemed(g, bounds);
				if (control.RightToLeft == RightToLeft.Yes)
				{
					g.TranslateTransform(-Control.RtlCorrectionOffset, 0);
				}
			}
		}

		protected void RenderNonThemed(Graphics g, Rectangle bounds)
		{
			Color backColor = SystemColors.ControlLight;
			Color disposingColor = SystemColors.ControlLightLight;
			// The brush is disposed once the fill is done.
			using (Brush brush = GraphicsUtilities.GetBlendedBrush(backColor, disposingColor))
			{
				g.FillRectangle(brush, bounds);
			}
		}
	}

	[Serializable]
	public class HorizontalScrollBarNextHoveredTrackGlyph : Glyph
	{
		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			IntPtr themeHandle = UxThemeHandleCache.GetThemeHandle(control, "SCROLLBAR");
			if(themeHandle != IntPtr.Zero)
			{
				// Same as the normal track glyph except for the HOT state.
				UxThemeUtilities.DrawThemeBackground(themeHandle, g, Convert.ToInt32(UxThemePart.SBP_RIGHTTRACKHORZ), Convert.ToInt32(UxThemeState.HOT), Control.RectangleToWindowfulParent(control, bounds));
			}
			else
			{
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

		/// <summary>
		/// Same fill as the normal track, so hovering changes the look only when themed.
		/// </summary>
		protected void RenderNonThemed(Graphics g, Rectangle bounds)
		{
			Color backColor = SystemColors.ControlLight;
			Color disposingColor = SystemColors.ControlLightLight;
			using (Brush brush = GraphicsUtilities.GetBlendedBrush(backColor, disposingColor))
			{
				g.FillRectangle(brush, bounds);
			}
		}
	}

	[Serializable]
	public class HorizontalScrollBarNormalThumbGlyph : HorizontalScrollBarThumbBaseGlyph
	{
		/// <summary>
		/// The only thing this class supplies; the drawing itself comes from
		/// HorizontalScrollBarThumbBaseGlyph.
		/// </summary>
		protected override UxThemeState ThemeState
		{
			get { return UxThemeState.NORMAL; }
		}
	}
}
