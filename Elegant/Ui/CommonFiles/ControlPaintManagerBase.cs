/*
 * Shared base for control paint managers. Background painting renders whatever glyph
 * GetBackgroundGlyph returns, if any. ModifyTextFont returns fonts from ModifyTextFontCore through
 * a cache of up to ten entries keyed by the original font; the oldest entry is evicted first.
 * Dispose empties the cache.
 */
namespace Elegant.Ui.CommonFiles {
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Collections.Generic;

	public abstract class ControlPaintManagerBase : IControlPaintManager {
		private const int FontCacheSize = 10;

		/// <summary>
		/// The list records insertion order for the dictionary, so both must always be changed
		/// together.
		/// </summary>
		private readonly List<Font> _fontCacheKeys = new List<Font>(FontCacheSize);
		private readonly Dictionary<Font, NativeFont> _fontCache = new Dictionary<Font, NativeFont>(FontCacheSize);

		protected ControlPaintManagerBase() {
		}

		public abstract Color GetTextColor(Control control);
		public abstract Glyph GetBackgroundGlyph(Control control);

		public virtual void Dispose() {
			_fontCache.Clear();
			_fontCacheKeys.Clear();
		}

		public virtual void PaintBackground(Control control, Rectangle bounds, PaintEventArgs e) {
			if(control == null) {
				throw new ArgumentNullException("control");
			}
			Glyph backgroundGlyph = GetBackgroundGlyph(control);
			if(backgroundGlyph != null) {
				backgroundGlyph.Render(control, e.Graphics, bounds);
			}
		}

		public virtual Padding GetPadding(Control control) {
			if(control == null) {
				throw new ArgumentNullException("control");
			}
			return Padding.Empty;
		}

		public bool ModifyTextFont(Control control, Font originalFont, out NativeFont modifiedFont) {
			if(control == null) {
				throw new ArgumentNullException("control");
			}
			if(originalFont == null) {
				throw new ArgumentNullException("originalFont");
			}
			// On a hit, the stored font is returned without calling ModifyTextFontCore again.
			if(_fontCache.TryGetValue(originalFont, out modifiedFont)) {
				return true;
			}
			modifiedFont = ModifyTextFontCore(control, originalFont);
			// A null result is not cached, so the core method runs again on every call for that
			// font and the result is false.
			if(modifiedFont == null) {
				return false;
			}
			// With ten entries, the first one added is dropped; for example, the eleventh distinct
			// font evicts the first.
			if(_fontCacheKeys.Count == FontCacheSize) {
				_fontCache.Remove(_fontCacheKeys[0]);
				_fontCacheKeys.RemoveAt(0);
			}
			_fontCache[originalFont] = modifiedFont;
			_fontCacheKeys.Add(originalFont);
			return true;
		}
		/// <summary>
		/// The default makes no change, so ModifyTextFont returns false unless a subclass overrides
		/// this.
		/// </summary>
		protected virtual NativeFont ModifyTextFontCore(Control control, Font font) {
			return null;
		}

		public virtual bool SupportsTransparentBackColor {
			get { return false; }
		}
	}
}
