#region Using

using System;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace Elegant.Ui.Common.Theme.System
{

	/// <summary>
	/// Implements glyph for top part of <see cref="TabLineToolBar"/> that active tab is connected to
	/// </summary>
	[Serializable]
	public class TabLineToolBarTopGlyph : Glyph
	{

		/// <inheritdoc />
		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			// The same plain control-color fill whether visual styles are on or off.
			g.FillRectangle(SystemBrushes.Control, bounds);
		}
	}
}
