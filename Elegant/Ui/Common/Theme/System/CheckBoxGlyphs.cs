/*
 * Fixed-state check box glyphs. Each class pairs one UxTheme check box state with the matching
 * CheckBoxRenderer state, so the themed and non-themed paths show the same state. The classes
 * cover mixed pressed, unchecked normal, unchecked pressed and mixed normal. CheckBoxGlyphBase
 * decides when each member is used.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Elegant.Ui.Common.Theme.System
{
	[Serializable]
	public class CheckBoxGlyphIndeterminatedPressed : CheckBoxGlyphBase
	{
		protected override void RenderNonThemed(Graphics g, Rectangle bounds)
		{
			// Only bounds.Location is passed, so the glyph is drawn at the renderer's own size and
			// the width and height of bounds are not used.
			CheckBoxRenderer.DrawCheckBox(g, bounds.Location, CheckBoxState.MixedPressed);
		}

		protected override UxThemeState ThemeState
		{
			get { return UxThemeState.CBS_MIXEDPRESSED; }
		}
	}

	[Serializable]
	public class CheckBoxGlyphUncheckedNormal : CheckBoxGlyphBase
	{
		protected override void RenderNonThemed(Graphics g, Rectangle bounds)
		{
			CheckBoxRenderer.DrawCheckBox(g, bounds.Location, CheckBoxState.UncheckedNormal);
		}

		protected override UxThemeState ThemeState
		{
			get { return UxThemeState.CBS_UNCHECKEDNORMAL; }
		}
	}

	[Serializable]
	public class CheckBoxGlyphUncheckedPressed : CheckBoxGlyphBase
	{
		protected override void RenderNonThemed(Graphics g, Rectangle bounds)
		{
			CheckBoxRenderer.DrawCheckBox(g, bounds.Location, CheckBoxState.UncheckedPressed);
		}

		protected override UxThemeState ThemeState
		{
			get { return UxThemeState.CBS_UNCHECKEDPRESSED; }
		}
	}

	[Serializable]
	public class CheckBoxGlyphIndeterminatedNormal : CheckBoxGlyphBase
	{
		protected override void RenderNonThemed(Graphics g, Rectangle bounds)
		{
			CheckBoxRenderer.DrawCheckBox(g, bounds.Location, CheckBoxState.MixedNormal);
		}

		protected override UxThemeState ThemeState
		{
			get { return UxThemeState.CBS_MIXEDNORMAL; }
		}
	}
}
