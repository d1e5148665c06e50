/*
 * Glyphs for a vertical scroll bar. The two track classes supply a theme state to their bases.
 * They also fill an unthemed track with a blended brush: ControlLight and ControlLightLight for
 * the normal previous track, black and ControlDarkDark for the pressed next track. The thumb class
 * supplies the NORMAL theme state and ButtonState.Normal. The pressed gripper draws only when a
 * SCROLLBAR theme handle exists.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Elegant.Ui.Common.Theme.System
{
	[Serializable]
	public class VerticalScrollBarPreviousNormalTrackGlyph : VerticalScrollBarPreviousTrackBaseGlyph
	{
		protected override UxThemeState ThemeState
		{
			get { return UxThemeState.NORMAL; }
		}

		protected override void RenderNonThemed(Graphics g, Rectangle bounds)
		{
			// Same colors as the horizontal track glyphs, so both orientations look alike
			// unthemed.
			Color backColor = SystemColors.ControlLight;
			Color disposingColor = SystemColors.ControlLightLight;
			using (Brush brush = GraphicsUtilities.GetBlendedBrush(backColor, disposingColor))
			{
				g.FillRectangle(brush, bounds);
			}
		}
	}

	[Serializable]
	public class VerticalScrollBarNextPressedTrackGlyph : VerticalScrollBarNextTrackBaseGlyph
	{
		protected override UxThemeState ThemeState
		{
			get { return UxThemeState.PRESSED; }
		}

		protected override void RenderNonThemed(Graphics g, Rectangle bounds)
		{
			// Black blended with ControlDarkDark marks a pressed track as much darker than a
			// normal one.
			Color backColor = Color.Black;
			Color disposingColor = SystemColors.ControlDarkDark;
			using (Brush brush = GraphicsUtilities.GetBlendedBrush(backColor, disposingColor))
			{
				g.FillRectangle(brush, bounds);
			}
		}
	}

	[Serializable]
	public class VerticalScrollBarNormalThumbGlyph : VerticalScrollBarThumbBaseGlyph
	{
		protected override UxThemeState ThemeState
		{
			get { return UxThemeState.NORMAL; }
		}

		protected override ButtonState ButtonState
		{
			get { return ButtonState.Normal; }
		}
	}

	[Serializable]
	public class VerticalScrollBarPressedThumbGripperGlyph : Glyph
	{
		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			IntPtr themeHandle = UxThemeHandleCache.GetThemeHandle(control, "SCROLLBAR");
			if(themeHandle != IntPtr.Zero)
			{
				// No else branch: without a theme handle the gripper is not drawn.
				UxThemeUtilities.DrawThemeBackground(themeHandle, g, Convert.ToInt32(UxThemePart.SBP_GRIPPERVERT), Convert.ToInt32(UxThemeState.PRESSED), Control.RectangleToWindowfulParent(control, bounds));
			}
		}
	}
}
