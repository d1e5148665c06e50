#region Using

using System;

#endregion

namespace Elegant.Ui.Common.Theme.System
{

	/// <summary>
	/// Implements hovered state glyph for right tab
	/// </summary>
	[Serializable]
	public class TabGlyphRightHovered : TabGlyphRightBase
	{

		#region Protected properties

		/// <inheritdoc />
		protected override UxThemeState ThemeState
		{
			// Hot tab item state; placement and drawing come from TabGlyphRightBase.
			get { return UxThemeState.TIS_HOT; }
		}
		#endregion
	}
}
