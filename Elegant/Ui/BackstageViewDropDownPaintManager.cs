/*
 * Supplies a backstage-view drop-down with its scaled arrow size, the gap between text and arrow,
 * an arrow glyph and a background glyph that depends on state. Both glyph methods first choose a
 * bitmap resource and then look it up in one shared cache, so a glyph is built only when that
 * bitmap is not yet a key. Flat-style drop-downs in the normal or disabled state get Glyph.Empty,
 * so no background is drawn for them.
 */
namespace Elegant.Ui {
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using Elegant.Ui.CommonFiles;
    using Elegant.Ui.Properties;

    public class BackstageViewDropDownPaintManager : BackstageViewButtonBasePaintManager, IDropDownPaintManager {
        /// <summary>
        /// Arrow and background glyphs share this cache, keyed by bitmap instance. Arrow entries
        /// use Fill alignment and background entries carry padding.
        /// </summary>
        private readonly Dictionary<Bitmap, Glyph> _glyphs = new Dictionary<Bitmap, Glyph>();

        public virtual Size GetArrowSize(DropDown dropDown) {
            // A 5x4 base size is passed through the content scale as a vector-graphic part, so the
            // result grows with the display scale.
            return this.ContentScale.ScalePartSize(new Size(5, 4), PartType.VectorGraphic);
        }

        public virtual int GetTextToDropDownArrowSpace(DropDown dropDown) {
            return 3;
        }

        public Glyph GetArrowGlyph(DropDown dropDown) {
            // Only the Enabled flag picks the arrow bitmap, so hover and press states do not
            // change the arrow.
            Bitmap bitmap = dropDown.Enabled ? Resources.DropDownArrowNormal : Resources.DropDownArrowDisabled;
            Glyph glyph;
            if(!this._glyphs.TryGetValue(bitmap, out glyph)) {
                TextureGlyph textureGlyph = new TextureGlyph(bitmap);
                textureGlyph.GlyphAlignment = DockStyle.Fill;
                glyph = textureGlyph;
                this._glyphs[bitmap] = glyph;
            }
            return glyph;
        }

        public override Glyph GetBackgroundGlyph(System.Windows.Forms.Control control) {
            DropDown button = (DropDown)control;
            Bitmap bitmap;
            // Transitional states share a bitmap with their neighbours: PressingOut looks hovered
            // and PressingIn looks pressed.
            switch((DropDownState)button.State) {
                case DropDownState.Hovered:
                case DropDownState.PressingOut:
                    bitmap = Resources.BVButtonHovered;
                    break;

                case DropDownState.Pressed:
                case DropDownState.PressingIn:
                    bitmap = Resources.BVButtonPressing;
                    break;

                case DropDownState.Disabled:
                    bitmap = button.FlatStyle == FlatStyle.Flat ? null : Resources.BVButtonDisabled;
                    break;

                default:
                    bitmap = button.FlatStyle == FlatStyle.Flat ? null : Resources.BVButtonNormal;
                    break;
            }
            // A null bitmap only comes from the flat-style branches.
            if(bitmap == null) {
                return Glyph.Empty;
            }
            Glyph glyph;
            if(!this._glyphs.TryGetValue(bitmap, out glyph)) {
                glyph = new TextureGlyph(bitmap, new Padding(3, 3, 3, 5));
                this._glyphs[bitmap] = glyph;
            }
            return glyph;
        }
    }
}
