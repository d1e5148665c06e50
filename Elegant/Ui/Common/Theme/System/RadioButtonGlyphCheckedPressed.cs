/*
 * Gives the checked-pressed radio button state: the base glyph draws it with this theme state when
 * visual styles are on, and through RenderNonThemed otherwise.
 */
#region Using

using System.Windows.Forms.VisualStyles;
using System;
using System.Drawing;
using System.Windows.Forms;

# endregion

namespace Elegant.Ui.Common.Theme.System
{

	/// <summary>
	/// Implements glyph for pressed <see cref="RadioButton"/> in checked state
	/// </summary>
	[Serializable]
	public class RadioButtonGlyphCheckedPressed : RadioButtonGlyphBase
	{
		#region Protected methods

		/// <inheritdoc />
		protected override void RenderNonThemed(Graphics g, Rectangle bounds)
		{
			// The classic renderer only takes the location, so the glyph draws at its natural size
			// from the top-left of the bounds.
			RadioButtonRenderer.DrawRadioButton(g, bounds.Location, RadioButtonState.CheckedPressed);
		}
		#endregion

		#region Protected properties

		/// <inheritdoc />
		protected override UxThemeState ThemeState
		{
			get { return UxThemeState.RBS_CHECKEDPRESSED; }
		}
		#endregion
	}
}
