#region Using

using System;
using System.Drawing;
using System.Windows.Forms;
using Elegant.Ui.Properties;

#endregion

namespace Elegant.Ui.Common.Theme.System
{

	/// <summary>
	/// Implements glyph for vertical decoration of gripper area in <see cref="GalleryColumnDropDown"/> control
	/// </summary>
	[Serializable]
	public class GalleryPopupGripperDecorationVGlyph : Glyph
	{
		#region Public methods

		/// <inheritdoc />
		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			// Draws the bitmap at its natural size from the top-left of bounds, with no theme
			// lookup and no fitting to bounds.
			g.DrawImage(Resources.GalleryPopupGripperDecorationV, bounds.Location);
		}
		#endregion
	}
}
