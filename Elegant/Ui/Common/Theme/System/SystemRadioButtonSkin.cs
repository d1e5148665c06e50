/*
 * Radio button skin whose CheckSize is measured from the system RadioButtonRenderer on each read.
 * On Windows XP or later, when the horizontal scale factor is above 1, the size is divided back by
 * the scale factor. Assigning CheckSize has no effect.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;

namespace Elegant.Ui.Common.Theme.System
{
	[Serializable]
	public class SystemRadioButtonSkin : RadioButtonSkin
	{
		public override Size CheckSize
		{
			get
			{			
				Size glyphSize;

				// Uses a Graphics of the invisible dummy window only for measuring, and disposes
				// it afterwards.
				using (Graphics g = Control.InvisibleDummyWindow.CreateGraphics())
				{
					glyphSize = RadioButtonRenderer.GetGlyphSize(g, RadioButtonState.UncheckedNormal);
					SizeF scalingFactor = Control.ScaleFactor;

					// Only the width factor is tested, yet both dimensions are divided; a 26x26
					// glyph at factor 2.0 becomes 13x13.
					if (scalingFactor.Width > 1 && SystemInfo.IsWindowsXPOrHigher)
					{
						glyphSize.Width = (int)Math.Round((double)glyphSize.Width  / Control.ScaleFactor.Width);
						glyphSize.Height = (int)Math.Round((double)glyphSize.Height / Control.ScaleFactor.Height);						
					}
				}

				return glyphSize;
			}
			set { }
		}
	}
}
