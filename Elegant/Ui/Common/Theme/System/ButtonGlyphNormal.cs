/*
 * Supplies the normal-state pieces for a button glyph: the Normal theme state and a
 * ControlPaint.DrawButton fallback for unthemed drawing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Elegant.Ui.Common.Theme.System
{
	[Serializable]
	public class ButtonGlyphNormal : ButtonGlyphBase
	{
		protected override void RenderNonThemed(Graphics g, Rectangle bounds)
		{
			ControlPaint.DrawButton(g, bounds, ButtonState.Normal);
		}

		protected override UxThemeState ThemeState
		{
			get
			{
				return UxThemeState.Normal;
			}
		}
	}
}
