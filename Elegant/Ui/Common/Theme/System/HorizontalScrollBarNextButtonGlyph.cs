/*
 * Draws the right-pointing arrow button of a horizontal scroll bar, with the state supplied by a
 * small subclass. Both Render overloads first ask for a theme handle for the scroll bar class.
 * When one exists, they draw the right-arrow theme part and return; otherwise they fall back to
 * classic drawing, through ControlPaint on a Graphics or DrawFrameControl on a device context.
 * Subclasses only pick the theme state, an optional right-to-left theme state and the classic
 * ButtonState.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Elegant.Ui.Common.Theme.System
{
	/// <summary>
	/// Represents the theme (system) glyph of the right horizontal scroll bar button.
	/// </summary>
	[Serializable()]
	public abstract class HorizontalScrollBarNextButtonBaseGlyph : Glyph
	{
		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			// A zero handle means no theme is available for this control, which selects the
			// classic path below.
			IntPtr themeHandle = UxThemeHandleCache.GetThemeHandle(control, "SCROLLBAR");

			if (themeHandle != IntPtr.Zero)
			{
				// The rectangle passes through RectangleToWindowfulParent before drawing; the
				// device-context overload instead uses bounds as given.
				UxThemeUtilities.DrawThemeBackground(themeHandle, g, Convert.ToInt32(UxThemePart.SCROLLBARRIGHTARROW), Convert.ToInt32(ThemeState), Control.RectangleToWindowfulParent(control, bounds));
				return;
			}

			// In right-to-left layout, the Graphics is shifted by RtlCorrectionOffset for the
			// classic drawing and shifted back afterwards. The Graphics belongs to the caller, so
			// leaving the shift in place would move everything painted after this glyph.
			if (control.RightToLeft == RightToLeft.Yes)
			{
				g.TranslateTransform(Control.RtlCorrectionOffset, 0);
			}

			ControlPaint.DrawScrollButton(g, bounds, ScrollButton.Right, ButtonState);

			if (control.RightToLeft == RightToLeft.Yes)
			{
				g.TranslateTransform(-Control.RtlCorrectionOffset, 0);
			}
		}

		protected abstract UxThemeState ThemeState { get; }

		/// <summary>
		/// Defaults to ThemeState. Within this class, only the device-context Render reads it, and
		/// only when the control is right-to-left.
		/// </summary>
		protected virtual UxThemeState RtlThemeState { get { return ThemeState; } }

		protected abstract ButtonState ButtonState { get; }

		public override void Render(global::System.Windows.Forms.Control control, IntPtr hdc, Rectangle bounds)
		{
			IntPtr themeHandle = UxThemeHandleCache.GetThemeHandle(control, "SCROLLBAR");
			// The same RECT is passed as both the drawing rectangle and the clip rectangle, so the
			// theme draws only inside bounds.
			WinApi.RECT bufferBounds = new WinApi.RECT(bounds);

			if (themeHandle != IntPtr.Zero)
			{
				UxThemeState themeState = control.RightToLeft == RightToLeft.Yes ? RtlThemeState : ThemeState;
				UxThemeUtilities.DrawThemeBackground(themeHandle, hdc, Convert.ToInt32(UxThemePart.SCROLLBARRIGHTARROW), Convert.ToInt32(themeState), ref bufferBounds, ref bufferBounds);
				return;
			}

			WinApi.DrawFrameControl(hdc, ref bufferBounds, WinApi.DFC_SCROLL, WinApi.DFC_SCROLL | (int)ButtonState);
		}
	}

	/// <summary>
	/// Represents the theme (system) glyph of the pressed right horizontal scroll bar button.
	/// </summary>
	[Serializable()]
	public class HorizontalScrollBarPressedNextButtonGlyph : HorizontalScrollBarNextButtonBaseGlyph
	{
		/// <summary>
		/// Pressed state; in right-to-left layout the device-context path uses the left-arrow
		/// pressed state instead.
		/// </summary>
		protected override UxThemeState ThemeState { get { return UxThemeState.ARROWBTN_PRESSED; } }
		protected override UxThemeState RtlThemeState { get { return UxThemeState.LEFTPRESSED; } }
		protected override ButtonState ButtonState { get { return ButtonState.Pushed; } }
	}

	/// <summary>
	/// Represents the theme (system) glyph of the disabled right horizontal scroll bar button.
	/// </summary>
	[Serializable()]
	public class HorizontalScrollBarDisabledNextButtonGlyph : HorizontalScrollBarNextButtonBaseGlyph
	{
		/// <summary>
		/// Disabled state; the classic fallback draws an inactive button.
		/// </summary>
		protected override UxThemeState ThemeState { get { return UxThemeState.ARROWBTN_DISABLED; } }
		protected override UxThemeState RtlThemeState { get { return UxThemeState.LEFTDISABLED; } }
		protected override ButtonState ButtonState { get { return ButtonState.Inactive; } }
	}
}
