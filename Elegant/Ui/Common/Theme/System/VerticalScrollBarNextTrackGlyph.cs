using System;
using System.Drawing;
using System.Windows.Forms;

namespace Elegant.Ui.Common.Theme.System
{
	/// <summary>
	/// Represents the theme (system) glyph of the bottom vertical scroll bar track.
	/// </summary>
	[Serializable()]
	public abstract class VerticalScrollBarNextTrackBaseGlyph : Glyph
	{
		/// <summary>
		/// Same split as the scroll button glyphs: theme drawing when a "SCROLLBAR" handle exists,
		/// otherwise RenderNonThemed shifted for right-to-left controls.
		/// </summary>
		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			IntPtr themeHandle = UxThemeHandleCache.GetThemeHandle(control, "SCROLLBAR");

			if (themeHandle != IntPtr.Zero)
			{
				UxThemeUtilities.DrawThemeBackground(themeHandle, g, Convert.ToInt32(UxThemePart.SCROLLBARDNTRACKVERT), Convert.ToInt32(ThemeState), Control.RectangleToWindowfulParent(control, bounds));
				return;
			}

			if (control.RightToLeft == RightToLeft.Yes)
			{
				// Paired with the reverse translation after RenderNonThemed. Removing either one
				// leaves g offset for later drawing.
				g.TranslateTransform(Control.RtlCorrectionOffset, 0);
			}

			RenderNonThemed(g, bounds);

			if (control.RightToLeft == RightToLeft.Yes)
			{
				g.TranslateTransform(-Control.RtlCorrectionOffset, 0);
			}
		}

		protected abstract void RenderNonThemed(Graphics g, Rectangle bounds);

		protected abstract UxThemeState ThemeState { get; }
	}

	/// <summary>
	/// Represents the theme (system) glyph of the normal bottom vertical scroll bar track.
	/// </summary>
	[Serializable()]
	public class VerticalScrollBarNextNormalTrackGlyph : VerticalScrollBarNextTrackBaseGlyph
	{
		protected override UxThemeState ThemeState { get { return UxThemeState.DNTRACKHORZ_NORMAL; } }

		/// <summary>
		/// The classic track is one fill with a brush blended from ControlLight and
		/// ControlLightLight. The brush is disposed right after the fill.
		/// </summary>
		protected override void RenderNonThemed(Graphics g, Rectangle bounds)
		{
			Color color1 = SystemColors.ControlLight;
			Color color2 = SystemColors.ControlLightLight;

			using (Brush brush = GraphicsUtilities.GetBlendedBrush(color1, color2))
			{
				g.FillRectangle(brush, bounds);
			}
		}
	}

	/// <summary>
	/// Represents the theme (system) glyph of the hovered bottom vertical scroll bar track.
	/// </summary>
	[Serializable()]
	public class VerticalScrollBarNextHoveredTrackGlyph : VerticalScrollBarNextTrackBaseGlyph
	{
		protected override UxThemeState ThemeState { get { return UxThemeState.DNTRACKHORZ_HOVER; } }

		/// <summary>
		/// The classic hovered look is identical to the normal one; only the themed state differs.
		/// </summary>
		protected override void RenderNonThemed(Graphics g, Rectangle bounds)
		{
			Color color1 = SystemColors.ControlLight;
			Color color2 = SystemColors.ControlLightLight;

			using (Brush brush = GraphicsUtilities.GetBlendedBrush(color1, color2))
			{
				g.FillRectangle(brush, bounds);
			}
		}
	}
}
