#region Using

using System;

#endregion

namespace Elegant.Ui.Common.Theme.System
{

	/// <summary>
	/// Implements glyph for left tabs page
	/// </summary>
	[Serializable]
	public class TabPageLeftGlyph : TabPageGlyphBase
	{
		#region Protected properties

		/// <inheritdoc />
		protected override TabsPlacement TabsPlacement
		{
			// Only the placement differs from the base page glyph; all drawing is inherited.
			get { return TabsPlacement.Left; }
		}
		#endregion
	}
}
