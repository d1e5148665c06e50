/*
 * Paints a tab on the right side. It draws the ordinary tab into an off-screen bitmap with width
 * and height swapped, then rotates that bitmap a quarter turn clockwise onto the target. Overflow
 * properties, zero by default, let a subclass enlarge the buffer beyond the tab on three sides,
 * and the drawn image is widened to match.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Elegant.Ui.Common.Theme.System
{
	/// <summary>
	/// Represents the theme (system) glyph of the right tab.
	/// </summary>
	[Serializable()]
	public abstract class TabGlyphRightBase : TabGlyphBase
	{
		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			// Example: bounds 20x80 at (100,10) with LeftOverflow 2, RightOverflow 1 and
			// BottomOverflow 3 give an 83x23 buffer with the tab drawn at (2,0,80,20). After
			// rotation the image is 23x83 and lands at (97,8,23,83). The rotation turns the
			// buffer's left edge into the top and its bottom edge into the left, which is why Y
			// moves by LeftOverflow and X by BottomOverflow.
			using (Bitmap buffer = new Bitmap(bounds.Height + LeftOverflow + RightOverflow, bounds.Width + BottomOverflow))
			{
				using (Graphics bufferGraphics = Graphics.FromImage(buffer))
				{
					// Calling the base Render keeps the themed-or-classic choice, but the drawing
					// goes into the buffer's Graphics.
					base.Render(control, bufferGraphics, new Rectangle(LeftOverflow, 0, bounds.Height, bounds.Width), rtlCorrection);
				}

				buffer.RotateFlip(RotateFlipType.Rotate90FlipNone);

				bounds.X -= BottomOverflow;
				bounds.Width += BottomOverflow;
				bounds.Y -= LeftOverflow;
				bounds.Height = bounds.Height + LeftOverflow + RightOverflow;

				g.DrawImageUnscaledAndClipped(buffer, bounds);
			}
		}

		protected virtual int BottomOverflow { get { return 0; } }

		protected virtual int LeftOverflow { get { return 0; } }

		protected virtual int RightOverflow { get { return 0; } }

		/// <summary>
		/// Draws straight at the given bounds with no parent mapping, because here bounds are
		/// coordinates inside the bitmap buffer.
		/// </summary>
		protected override void RenderThemed(global::System.Windows.Forms.Control control, IntPtr themeHandle, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			UxThemeUtilities.DrawThemeBackground(themeHandle, g, Convert.ToInt32(UxThemePart.TAB_ITEM), Convert.ToInt32(ThemeState), bounds);
		}

		protected override TabsPlacement Placement { get { return TabsPlacement.Right; } }
	}

	/// <summary>
	/// Represents the theme (system) glyph of the right disabled tab.
	/// </summary>
	[Serializable()]
	public class TabGlyphRightDisabled : TabGlyphRightBase
	{
		protected override UxThemeState ThemeState { get { return UxThemeState.TILRIGHTEDGE_DISABLED; } }
	}
}
