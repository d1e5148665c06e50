/*
 * Draws the left arrow button of a horizontal scroll bar from the SCROLLBAR visual style when one
 * is available, falling back to classic drawing otherwise. Subclasses only supply the theme state,
 * an optional right-to-left theme state and the classic ButtonState, and both Render overloads
 * pick among them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Elegant.Ui.Common.Theme.System
{
	[Serializable]
	public abstract class HorizontalScrollBarPreviousButtonBaseGlyph : Glyph
	{
		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			IntPtr hTheme_SCROLLBAR = UxThemeHandleCache.GetThemeHandle(control, "SCROLLBAR");
			if (hTheme_SCROLLBAR != IntPtr.Zero)
			{
				// Bounds are mapped into the windowed parent's coordinates before drawing; this
				// overload always uses ThemeState, not RtlThemeState.
				UxThemeUtilities.DrawThemeBackground(hTheme_SCROLLBAR, g, Convert.ToInt32(UxThemePart.SBP_ARROWBTN), Convert.ToInt32(ThemeState), Control.RectangleToWindowfulParent(control, bounds));
				return;
			}
			// For right-to-left controls the classic button is drawn shifted by
			// RtlCorrectionOffset, and the shift is undone afterwards so later drawing on g is
			// unaffected.
			if (control.RightToLeft == RightToLeft.Yes)
			{
				g.TranslateTransform(Control.RtlCorrectionOffset, 0);
			}
			ControlPaint.DrawScrollButton(g, bounds, ScrollButton.Left, ButtonState);
			if (control.RightToLeft == RightToLeft.Yes)
			{
				g.TranslateTransform(-Control.RtlCorrectionOffset, 0);
			}
		}

		public override void Render(global::System.Windows.Forms.Control control, IntPtr hdc, Rectangle bounds)
		{
			IntPtr hTheme_SCROLLBAR = UxThemeHandleCache.GetThemeHandle(control, "SCROLLBAR");
			WinApi.RECT rect = new WinApi.RECT(bounds);
			if (hTheme_SCROLLBAR != IntPtr.Zero)
			{
				var s = (control.RightToLeft != RightToLeft.Yes) ? ThemeState : RtlThemeState;
				UxThemeUtilities.DrawThemeBackground(hTheme_SCROLLBAR, hdc, Convert.ToInt32(UxThemePart.SBP_ARROWBTN), Convert.ToInt32(s), ref rect, ref rect);
				return;
			}
			// 3 = DFC_SCROLL, 2 = DFCS_SCROLLLEFT
			WinApi.DrawFrameControl(hdc, ref rect, 3, 2 | (int)ButtonState);
		}

		protected abstract UxThemeState ThemeState
		{
			get;
		}

		protected virtual UxThemeState RtlThemeState
		{
			get
			{
				return ThemeState;
			}
		}

		protected abstract ButtonState ButtonState
		{
			get;
		}
	}
}
