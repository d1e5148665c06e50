#region Using

using System.Windows.Forms.VisualStyles;
using System;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace Elegant.Ui.Common.Theme.System
{

	/// <summary>
	/// Implements base glyph for <see cref="RadioButton"/>
	/// </summary>
	[Serializable]
	public abstract class RadioButtonGlyphBase : Glyph
	{
		#region Public methods

		/// <inheritdoc />
		public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
		{
			// The native BUTTON radio part is used when a theme handle exists. A zero handle means
			// visual styles are off, so the classic fallback is drawn instead.
			IntPtr themeHandle = UxThemeHandleCache.GetThemeHandle(control, "BUTTON");
			if (themeHandle != IntPtr.Zero)
			{
				bool mirrored = control.RightToLeft != RightToLeft.Yes;
				UxThemeUtilities.DrawThemeBackground(control, themeHandle, g, Convert.ToInt32(UxThemePart.BP_RADIOBUTTON), Convert.ToInt32(ThemeState), bounds, mirrored);
			}
			else
			{
				RenderNonThemed(g, bounds);
			}
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// Renders glyph in when visual styles are disabled
		/// </summary>
		/// <param name="g">Graphics context</param>
		/// <param name="bounds">Bounds of the glyph</param>
		protected virtual void RenderNonThemed(Graphics g, Rectangle bounds)
		{

		}
		#endregion

		#region Protected properties
		/// <summary>
		/// Gets <see cref="UxThemeState"/> which repsresents current <see cref="RadioButton"/> state  
		/// </summary>
		protected abstract UxThemeState ThemeState
		{
			// Each concrete state glyph supplies this value; here it is read only on the themed
			// path.
			get;
		}
		#endregion
	}
}
