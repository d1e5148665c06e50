/*
 * Check box skin whose check size comes from the system check box renderer. The size is measured
 * on a graphics of the invisible dummy window and divided back down when the display scale factor
 * is above one on Windows XP or later.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Xml.Serialization;

namespace Elegant.Ui.RibbonTheme.System
{
	/// <summary>
	/// CheckBox skin for Ribbon.
	/// </summary>
	[global::System.Serializable()]
	public class SystemRibbonGroupCheckBoxSkin : CheckBoxSkin
	{
		/// <summary>
		/// Gets or sets size of checkbox according to theme.
		/// </summary>
		public override Size CheckSize
		{
			get
			{
				using (Graphics g =
					Elegant.Ui.Control.InvisibleDummyWindow.CreateGraphics())
				{
					// The unchecked normal glyph serves as the size for every check state.
					Size size = CheckBoxRenderer.GetGlyphSize(g, global::System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal);

					if (Elegant.Ui.Control.ScaleFactor.Width > 1 && SystemInfo.IsWindowsXPOrHigher)
					{
						// Example: a 26-pixel glyph at scale factor 2 reports 13.
						size.Width = (int)Math.Round((double)(size.Width / Elegant.Ui.Control.ScaleFactor.Width));
						size.Height = (int)Math.Round((double)(size.Height / Elegant.Ui.Control.ScaleFactor.Height));
					}
					return size;
				}
			}
			// Assignments are ignored; the getter always measures the size again.
			set { }
		}
	}
}
