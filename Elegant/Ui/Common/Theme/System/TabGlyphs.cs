/*
 * Tab glyphs for the system theme. Most classes only supply a UxTheme tab state to a base class
 * for top, left or bottom placement. TabGlyphTopSelected also enlarges its bounds before drawing,
 * making the selected top tab taller. If the tab overlaps its parent's display rectangle, it is
 * also widened by two pixels on each side. This applies on both the themed and the non-themed
 * path.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;

namespace Elegant.Ui.Common.Theme.System
{
	
	[Serializable]
	public class TabGlyphTopSelected : TabGlyphTopBase
	{
		protected override UxThemeState ThemeState
		{
			get { return UxThemeState.TIS_SELECTED; }
		}

		/// <summary>
		/// Compares control.Bounds with the parent's DisplayRectangle; a control with no parent
		/// gives false.
		/// </summary>
		internal static bool IntersectsWithParentDisplayRectangle(global::System.Windows.Forms.Control control)
		{
			if(control.Parent != null)
			{
				Rectangle displayRect = control.Parent.DisplayRectangle;
				return control.Bounds.IntersectsWith(displayRect);
			}
			return false;
		}

		protected override void RenderThemed(global::System.Windows.Forms.Control control, IntPtr themeHandle, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			// Themed example with an overlap: (10,0,60,20) becomes (8,0,64,22).
			bounds.Height += 2;			
			if (IntersectsWithParentDisplayRectangle(control))
			{
				bounds.X -= 2;
				bounds.Width += 4;
			}
			base.RenderThemed(control, themeHandle, g, bounds, rtlCorrection);
		}

		protected override void RenderNonThemed(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			// The non-themed path grows by one pixel in height, not two.
			++bounds.Height;
			if (IntersectsWithParentDisplayRectangle(control))
			{
				bounds.X -= 2;
				bounds.Width += 4;
			}
			TabGlyphBase.PaintNonThemedTab(control, true, g, bounds, rtlCorrection, Placement);	
		}
	}

	[Serializable]
	public class TabGlyphLeftDisabled : TabGlyphLeftBase
	{
		protected override UxThemeState ThemeState
		{
			get { return UxThemeState.TIS_DISABLED;}
		}
	}

	[Serializable]
	public class TabGlyphBottomNormal : TabGlyphBottomBase
	{
		protected override UxThemeState ThemeState
		{
			get { return UxThemeState.TIS_NORMAL; }
		}
	}

	[Serializable]
	public class TabGlyphBottomHovered : TabGlyphBottomBase
	{
		protected override UxThemeState ThemeState
		{
			get { return UxThemeState.TIS_HOT; }
		}
	}

	[Serializable]
	public class TabGlyphBottomDisabled : TabGlyphBottomBase
	{
		protected override UxThemeState ThemeState
		{
			get { return UxThemeState.TIS_DISABLED; }
		}
	}
}
