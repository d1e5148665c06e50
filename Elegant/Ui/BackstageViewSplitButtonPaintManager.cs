/*
 * Supplies the backstage-view look for split buttons: text colors, paddings, arrow images and
 * background glyphs, chosen from the button's state and FlatStyle. The three glyph methods each
 * map a state to a resource bitmap and a margin. They share one dictionary, so a bitmap is wrapped
 * in a TextureGlyph on first use and that glyph is returned on later paints. Under a FlatStyle
 * other than Standard, idle and disabled states get no background, and only hover and press states
 * draw one.
 */
using System.Collections.Generic;
using System.Drawing;
using Elegant.Ui.CommonFiles;
using System.Windows.Forms;
using Elegant.Ui.Properties;

namespace Elegant.Ui
{
	public class BackstageViewSplitButtonPaintManager : SplitButtonPaintManagerBase
	{
		/// <summary>
		/// Glyph cache keyed by bitmap instance and shared by all three glyph methods; a cached
		/// glyph keeps the margin from the call that created it.
		/// </summary>
		private readonly Dictionary<Bitmap, Glyph> _glyphs = new Dictionary<Bitmap, Glyph>();

		public override Color GetTextColor(System.Windows.Forms.Control control)
		{
			// Dark gray (38,38,38) when enabled, lighter gray (160,160,160) when disabled.
			if (control.Enabled) return Color.FromArgb(38, 38, 38);

			return Color.FromArgb(160, 160, 160);
		}

		public override Glyph GetBackgroundGlyph(System.Windows.Forms.Control control)
		{
			SplitButton c = (SplitButton)control;
			Bitmap image;
			// Every hovered or pressed combination shares the hovered image. Disabled and all
			// remaining states get an image only under FlatStyle.Standard; otherwise Glyph.Empty
			// is returned.
			switch ((SplitButtonState)c.State)
			{
				case SplitButtonState.Hovered:
				case SplitButtonState.HoveredAndFocused:
				case SplitButtonState.HoveredAndFocusedAndDefault:
				case SplitButtonState.Pressed:
				case SplitButtonState.PressedAndFocused:
				case SplitButtonState.PressedAndFocusedAndDefault:
				case SplitButtonState.PressedAndDefault:
				case SplitButtonState.HoveredAndDefault:
					image = Resources.BVSplitButtonHovered;
					break;
				case SplitButtonState.Disabled:
					if (c.FlatStyle == FlatStyle.Standard)
						image = Resources.BVSplitButtonDisabled;
					else
						image = null;
					break;
				default:
					if (c.FlatStyle == FlatStyle.Standard)
						image = Resources.BVSplitButtonNormal;
					else
						image = null;
					break;
			}

			if (image == null)
				return Glyph.Empty;

			Glyph glyph;
			if (!_glyphs.TryGetValue(image, out glyph))
			{
				glyph = new TextureGlyph(image, new Padding(3, 3, 3, 5));
				_glyphs[image] = glyph;
			}

			return glyph;
		}

		protected override Glyph GetButtonBackgroundGlyph(SplitButtonChildButton button)
		{
			Bitmap image;
			Padding margin;
			// Only the plain Pressed value gets the pressing image and its wider margin; any state
			// not listed here falls to default.
			switch ((SplitButtonChildButtonState)button.State)
			{
				case SplitButtonChildButtonState.Hovered:
				case SplitButtonChildButtonState.DefaultAndHovered:
				case SplitButtonChildButtonState.FocusedAndHovered:
				case SplitButtonChildButtonState.FocusedAndDefaultAndHovered:
					margin = new Padding(0, 1, 2, 3);
					image = Resources.BVSplitButtonChildButtonHovered;
					break;

				case SplitButtonChildButtonState.Pressed:
					margin = new Padding(3, 3, 2, 5);
					image = Resources.BVSplitButtonChildButtonPressing;
					break;

				case SplitButtonChildButtonState.Disabled:
					margin = new Padding(0, 1, 2, 3);
					if (button.SplitButton.FlatStyle == FlatStyle.Standard)
						image = Resources.BVSplitButtonChildButtonDisabled;
					else
						image = null;
					break;

				default:
					margin = new Padding(0, 1, 2, 3);
					if (button.SplitButton.FlatStyle == FlatStyle.Standard)
						image = Resources.BVSplitButtonChildButtonNormal;
					else
						image = null;
					break;
			}

			if (image == null)
				return Glyph.Empty;

			Glyph glyph;
			if (!_glyphs.TryGetValue(image, out glyph))
			{
				glyph = new TextureGlyph(image, margin);
				_glyphs[image] = glyph;
			}

			return glyph;
		}

		protected override Glyph GetDropDownBackgroundGlyph(SplitButtonChildDropDown dropDown)
		{
			Bitmap image;
			Padding margin;
			// The drop-down part draws a background only while pressed; every other state returns
			// Glyph.Empty before the cache is touched.
			switch ((SplitButtonChildDropDownState)dropDown.State)
			{
				case SplitButtonChildDropDownState.Pressed:
				case SplitButtonChildDropDownState.PressedAndDefault:
					margin = new Padding(0, 2, 2, 5);
					image = Resources.BVSplitButtonChildDropDownPressing;
					break;

				default:
					return Glyph.Empty;
			}

			Glyph glyph;
			if (!_glyphs.TryGetValue(image, out glyph))
			{
				glyph = new TextureGlyph(image, margin);
				_glyphs[image] = glyph;
			}

			return glyph;
		}

		protected override Image GetDropDownArrow(SplitButtonChildDropDown dropDown)
		{
			if (!dropDown.Enabled) return Resources.DropDownArrowDisabled;
			return Resources.DropDownArrowNormal;
		}

		public override Padding GetButtonPadding(SplitButton splitButton)
		{
			// Overrides the base default (3,3,2,3) with a 5-pixel bottom.
			return new Padding(3, 3, 2, 5);
		}

		public override Padding GetDropDownPadding(SplitButton splitButton)
		{
			// Overrides the base default (4,3,4,3); with a 5-pixel-wide arrow, GetDropDownWidth
			// gives 5 + 3 + 4 = 12.
			return new Padding(3, 4, 4, 5);
		}
	}
}
