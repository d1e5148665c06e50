#region Using

using System;

#endregion

namespace Elegant.Ui.Common.Theme.System
{

	/// <summary>
	/// Implements base glyph for top tab
	/// </summary>
	[Serializable]
	public abstract class TabGlyphTopBase : TabGlyphBase
	{
		protected override TabsPlacement Placement
		{
			get
			{
				// Only the placement is set here; drawing is inherited unchanged.
				return TabsPlacement.Top;
			}
		}
	}
}
