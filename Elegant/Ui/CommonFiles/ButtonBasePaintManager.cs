/*
 * Paint-manager bases for buttons. ButtonBasePaintManager sets image and description spacing and
 * adds a design-time outline for flat buttons after the normal background.
 * ToggleButtonWithCheckMarkPaintManagerBase adds check-mark margin and size. It turns the bitmap
 * from the abstract GetCheckMark into a glyph that fills its bounds, caching one glyph per bitmap.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Elegant.Ui.CommonFiles {
	public abstract class ButtonBasePaintManager : ControlPaintManagerBase, IButtonBasePaintManager {
		protected ButtonBasePaintManager() {
		}

		public virtual int GetImageToTextSpace(ButtonBase buttonBase) {
			return 3;
		}
		public virtual int GetDescriptionToTextSpace(ButtonBase buttonBase) {
			return 2;
		}

		/// <summary>
		/// The base background is painted first, so the designer outline is drawn on top of it.
		/// </summary>
		public override void PaintBackground(System.Windows.Forms.Control control, Rectangle bounds, PaintEventArgs e) {
			base.PaintBackground(control, bounds, e);
			if(Control.IsInDesignMode) {
				// The cast requires the control to be a ButtonBase; any other control throws here
				// in design mode.
				this.DrawDesignerOutline((ButtonBase)control, bounds, e);
			}
		}

		protected virtual void DrawDesignerOutline(ButtonBase buttonBase, Rectangle bounds, PaintEventArgs e) {
			if(buttonBase.FlatStyle == FlatStyle.Flat) {
				GraphicsUtilities.DrawOutline(buttonBase, e.Graphics);
			}
		}
	}

	public abstract class ToggleButtonWithCheckMarkPaintManagerBase : ButtonBasePaintManager, IToggleButtonWithCheckMarkPaintManager {
		protected ToggleButtonWithCheckMarkPaintManagerBase() {
		}

		protected abstract Bitmap GetCheckMark(ToggleButtonBase toggleButton);

		public virtual Padding GetCheckMarkToContentMargin(ToggleButtonBase toggleButton) {
			return new Padding(4);
		}
		public virtual Size GetCheckMarkSize(ToggleButtonBase toggleButton) {
			// The 13 by 13 size goes through Control.ScaleSize before it is returned.
			return Control.ScaleSize(new Size(13, 13));
		}
		public virtual Glyph GetCheckMarkGlyph(ToggleButtonBase toggleButton) {
			Bitmap bm = GetCheckMark(toggleButton);
			Glyph glyph;
			// A cache miss wraps the bitmap once with DockStyle.Fill; later calls with the same
			// bitmap reuse that glyph.
			if(!_glyphs.TryGetValue(bm, out glyph)) {
				TextureGlyph impl = new TextureGlyph(bm);
				impl.GlyphAlignment = DockStyle.Fill;
				glyph = impl;
				_glyphs[bm] = glyph;
			}
			return glyph;
		}

		private readonly System.Collections.Generic.Dictionary<Bitmap, Glyph> _glyphs = new System.Collections.Generic.Dictionary<Bitmap, Glyph>();
	}
}
