/*
 * Selected left tab glyph. Before delegating, themed drawing adds 2 pixels of height, plus 2
 * pixels on each side when the tab's bounds intersect the parent's display rectangle. Unthemed
 * drawing adds 1 pixel of height.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Elegant.Ui.CommonFiles;

namespace Elegant.Ui.Common.Theme.System
{
	[Serializable]
	public class TabGlyphLeftSelected : TabGlyphLeftBase
	{
		protected override UxThemeState ThemeState
		{
			get { return UxThemeState.Selected; }
		}

		protected override void RenderThemed(global::System.Windows.Forms.Control control, IntPtr themeHandle, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			// No parent means no side growth.
			bool intersects = false;
			if (control.Parent != null)
			{
				Rectangle rect = control.Parent.DisplayRectangle;
				intersects = control.Bounds.IntersectsWith(rect);
			}
			bounds.Height += 2;
			if (intersects)
			{
				bounds.X -= 2;
				bounds.Width += 4;
			}
			base.RenderThemed(control, themeHandle, g, bounds, rtlCorrection);
		}
		/// <summary>
		/// Each overflow of 2 matches the 2-pixel growth in RenderThemed and widens the temporary
		/// bitmap used by TabGlyphLeftBase.Render.
		/// </summary>
		protected override int BottomOverflow
		{
			get
			{
				return 2;
			}
		}

		protected override int LeftOverflow
		{
			get
			{
				return 2;
			}
		}

		protected override int RightOverflow
		{
			get
			{
				return 2;
			}
		}
		protected override void RenderNonThemed(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			bounds.Height += 1;
			if (TabGlyphTopSelected.IntersectsWithParentDisplayRectangle(control))
			{
				bounds.X -= 2;
				bounds.Width += 4;
			}
			TabGlyphBase.PaintNonThemedTab(control, true, g, bounds, rtlCorrection, Placement);
		}
	}
}
