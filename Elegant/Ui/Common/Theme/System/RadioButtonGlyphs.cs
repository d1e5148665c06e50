/*
 * Fixed-state radio button glyphs. Each class pairs one UxTheme radio state with the matching
 * RadioButtonRenderer state for the non-themed path. The classes cover unchecked normal, unchecked
 * pressed, unchecked disabled and checked hot. RadioButtonGlyphBase chooses between the two paths.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Forms.VisualStyles;

namespace Elegant.Ui.Common.Theme.System
{
	[Serializable]
	public class RadioButtonGlyphUncheckedNormal : RadioButtonGlyphBase
	{
		protected override void RenderNonThemed(Graphics g, Rectangle bounds)
		{
			// Only the top-left corner of bounds is used; the renderer draws at its own glyph
			// size.
			RadioButtonRenderer.DrawRadioButton(g, bounds.Location, RadioButtonState.UncheckedNormal);
		}

		protected override UxThemeState ThemeState
		{
			get { return UxThemeState.RBS_UNCHECKEDNORMAL; }
		}
	}

	[Serializable]
	public class RadioButtonGlyphUncheckedPressed : RadioButtonGlyphBase
	{
		protected override void RenderNonThemed(Graphics g, Rectangle bounds)
		{
			RadioButtonRenderer.DrawRadioButton(g, bounds.Location, RadioButtonState.UncheckedPressed);
		}
		
		protected override UxThemeState ThemeState
		{
			get { return UxThemeState.RBS_UNCHECKEDPRESSED; }
		}
	}

	[Serializable]
	public class RadioButtonGlyphUncheckedDisabled : RadioButtonGlyphBase
	{
		protected override void RenderNonThemed(Graphics g, Rectangle bounds)
		{			
			// The disabled look comes from the renderer state alone; nothing here reads the
			// control's Enabled value.
			RadioButtonRenderer.DrawRadioButton(g, bounds.Location, RadioButtonState.UncheckedDisabled);
		}
		
		protected override UxThemeState ThemeState
		{
			get { return UxThemeState.RBS_UNCHECKEDDISABLED; }
		}
	}

	[Serializable]
	public class RadioButtonGlyphCheckedHovered : RadioButtonGlyphBase
	{
		protected override void RenderNonThemed(Graphics g, Rectangle bounds)
		{
			RadioButtonRenderer.DrawRadioButton(g, bounds.Location, RadioButtonState.CheckedHot);
		}

		protected override UxThemeState ThemeState
		{
			get { return UxThemeState.RBS_CHECKEDHOT; }
		}
	}
}
