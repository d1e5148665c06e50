/*
 * Supplies the colours, border glyph and spacing for a text box drawn in the backstage view,
 * choosing each from the control's TextBoxState. Border glyphs are built from resource bitmaps
 * with a fixed 3-pixel padding and cached per bitmap, so repeated paints in the same state reuse
 * one TextureGlyph.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Elegant.Ui.CommonFiles;

namespace Elegant.Ui.Common
{
	public class BackstageViewTextBoxPaintManager : TextBoxPaintManagerBase
	{
		/// <summary>
		/// Cache of border glyphs keyed by the bitmap instance that GetBorderGlyph picks; entries
		/// are only added, never removed.
		/// </summary>
		private readonly Dictionary<Bitmap, Glyph> _glyphs = new Dictionary<Bitmap, Glyph>();

		public override Color GetEditorAreaBackColor(InputControlWithLabel control)
		{
			// InvalidReadOnly is not listed here, so it falls through to the white default below.
			switch ((TextBoxState)control.State)
			{
				case TextBoxState.Normal:
				case TextBoxState.Focused:
				case TextBoxState.Hovered:
				case TextBoxState.Invalid:
				case TextBoxState.InvalidHovered:
				case TextBoxState.InvalidFocused:
					{
						return Color.White;
					}
				case TextBoxState.Disabled:
				case TextBoxState.ReadOnly:
					{
						return Color.FromArgb(235, 236, 237);
					}
			}
			return Color.White;
		}

		public override Color GetTextColor(System.Windows.Forms.Control control)
		{
			// The state is read through the cast to this namespace's Control type, so the argument
			// must be of that type or the cast throws; Normal, Focused, Hovered and Invalid fall
			// to the dark default.
			switch ((TextBoxState)((Control)control).State)
			{
				case TextBoxState.ReadOnly:
				case TextBoxState.InvalidHovered:
				case TextBoxState.InvalidFocused:
				case TextBoxState.InvalidReadOnly:
					{
						return Color.FromArgb(141, 141, 141);
					}
				case TextBoxState.Disabled:
					{
						return Color.FromArgb(160, 160, 160);
					}
			}
			return Color.FromArgb(38, 38, 38);
		}

		public override Glyph GetBorderGlyph(InputControlWithLabel control)
		{
			Bitmap bitmap;
			switch ((TextBoxState)control.State)
			{
				case TextBoxState.Focused:
				case TextBoxState.Hovered:
				case TextBoxState.Invalid:
					{
						bitmap = Properties.Resources.BVTextBoxHoveredBackground;
						break;
					}
				case TextBoxState.ReadOnly:
					{
						bitmap = Properties.Resources.BVTextBoxReadonlyBackground;
						break;
					}
				case TextBoxState.InvalidHovered:
				case TextBoxState.InvalidFocused:
				case TextBoxState.InvalidReadOnly:
					{
						bitmap = Properties.Resources.BVTextBoxReadonlyHoveredBackground;
						break;
					}
				case TextBoxState.Disabled:
					{
						bitmap = Properties.Resources.BVTextBoxDisabledBackground;
						break;
					}
				default:
					{
						bitmap = Properties.Resources.BVTextBoxNormalBackground;
						break;
					}
			}
			Glyph g;
			// Looks up a glyph for this exact bitmap object; on a miss a TextureGlyph with 3-pixel
			// padding is made and stored, matching the 3-pixel border that GetBorderThickness
			// reports.
			if (!_glyphs.TryGetValue(bitmap, out g))
			{
				g = new TextureGlyph(bitmap, new Padding(3));
				_glyphs[bitmap] = g;
			}
			return g;
		}

		public override Padding GetBorderThickness(InputControlWithLabel control)
		{
			return new Padding(3);
		}

		public override Padding GetEditorAreaSpace(InputControlWithLabel control)
		{
			return new Padding(0, 1, 0, 1);
		}
	}
}
