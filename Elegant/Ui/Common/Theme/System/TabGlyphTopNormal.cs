/*
 * Top-placed tab drawn in the Normal theme state; all drawing comes from TabGlyphTopBase.
 */
using System;
using Elegant.Ui.CommonFiles;
using System.Windows.Forms;

namespace Elegant.Ui.Common.Theme.System
{
	[Serializable]
	public class TabGlyphTopNormal : TabGlyphTopBase
	{
		protected override UxThemeState ThemeState
		{
			get { return UxThemeState.Normal; }
		}
	}
}
