/*
 * Styles backstage-view separators with the backstage grey text colours, fixed padding, and a bold
 * font two points larger than the default control font. The background is the separator bitmap
 * tiled as a texture, built once per bitmap and then cached. It also reports support for a
 * transparent back colour.
 */
namespace Elegant.Ui {
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;
	using Elegant.Ui.CommonFiles;
	using Elegant.Ui.Properties;

	public class BackstageViewSeparatorPaintManager : ControlPaintManagerBase, ISeparatorPaintManager {
		/// <summary>
		/// Keyed by the bitmap object, so each distinct bitmap is wrapped in a TextureGlyph only
		/// once per manager instance.
		/// </summary>
		private readonly Dictionary<Bitmap, Glyph> _glyphs = new Dictionary<Bitmap, Glyph>();

		public override Color GetTextColor(System.Windows.Forms.Control control) {
			if(control.Enabled) {
				return Color.FromArgb(38, 38, 38);
			}
			return Color.FromArgb(177, 177, 177);
		}

		public override Padding GetPadding(System.Windows.Forms.Control control) {
			return new Padding(1, 0, 1, 3);
		}

		protected override NativeFont ModifyTextFontCore(System.Windows.Forms.Control control, Font font) {
			FontStyle fontStyle = FontStyle.Regular;
			// Falls back to Regular when the family has no bold face, so constructing the Font
			// does not fail on a missing style.
			if(font.FontFamily.IsStyleAvailable(FontStyle.Bold)) {
				fontStyle = FontStyle.Bold;
			}
			// The incoming size is ignored; for example, a default font size of 8.25 gives 10.25
			// whatever size the original font had.
			return new NativeFont(new Font(font.FontFamily, System.Windows.Forms.Control.DefaultFont.Size + 2.0F, fontStyle));
		}

		public override Glyph GetBackgroundGlyph(System.Windows.Forms.Control control) {
			Bitmap originalGlyph = Resources.BvSeparator;
			Glyph glyph;
			if(!_glyphs.TryGetValue(originalGlyph, out glyph)) {
				TextureGlyph impl = new TextureGlyph(originalGlyph, GetGlyphLayoutPadding());
				impl.WrapMode = System.Drawing.Drawing2D.WrapMode.Tile;
				glyph = impl;
				_glyphs[originalGlyph] = glyph;
			}
			return glyph;
		}
		/// <summary>
		/// One unit of bottom layout padding is given to the texture glyph. Since glyphs are
		/// cached, an override takes effect only when the glyph is first built.
		/// </summary>
		protected virtual Padding GetGlyphLayoutPadding() {
			return new Padding(0, 0, 0, 1);
		}

		public override bool SupportsTransparentBackColor {
			get { return true; }
		}
	}
}
