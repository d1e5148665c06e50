/*
 * Checked-and-pressed check box glyph that supplies a theme state and a non-themed fallback to
 * CheckBoxGlyphBase.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Elegant.Ui.CommonFiles;
using System.Drawing;

namespace Elegant.Ui.Common.Theme.System
{
	[Serializable]
	public class CheckBoxGlyphCheckedPressed : CheckBoxGlyphBase
	{
		protected override void RenderNonThemed(Graphics g, Rectangle bounds)
		{
			// Draws at the natural check box size from bounds.Location; the bounds size is not
			// used.
			CheckBoxRenderer.DrawCheckBox(g, bounds.Location, global::System.Windows.Forms.VisualStyles.CheckBoxState.CheckedPressed);
		}

		protected override UxThemeState ThemeState
		{
			get { return UxThemeState.CheckedPressed; }
		}
	}
}
