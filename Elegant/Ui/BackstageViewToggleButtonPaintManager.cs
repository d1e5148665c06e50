/*
 * Maps a toggle button's state to a backstage-view background bitmap and wraps it in a padded
 * texture glyph, which is cached per bitmap in a dictionary. Compared with a plain button, it adds
 * pressed-in looks for the checked states. Flat-style buttons get Glyph.Empty in the normal and
 * disabled states.
 */
namespace Elegant.Ui {
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using Elegant.Ui.CommonFiles;
    using Elegant.Ui.Properties;

    public class BackstageViewToggleButtonPaintManager : BackstageViewButtonBasePaintManager, IToggleButtonPaintManager {
        /// <summary>
        /// Holds one glyph per bitmap instance, created the first time that bitmap is requested.
        /// </summary>
        private readonly Dictionary<Bitmap, Glyph> _glyphs = new Dictionary<Bitmap, Glyph>();

        public override Glyph GetBackgroundGlyph(System.Windows.Forms.Control control) {
            ToggleButton button = (ToggleButton)control;
            Bitmap bitmap;
            switch((ToggleButtonState)button.State) {
                case ToggleButtonState.Hovered:
                case ToggleButtonState.PressingOut:
                    bitmap = Resources.BVButtonHovered;
                    break;

                case ToggleButtonState.Pressed:
                case ToggleButtonState.PressingIn:
                    bitmap = Resources.BVButtonPressing;
                    break;

                // A checked button that is not hovered shows the pressed bitmap.
                case ToggleButtonState.Depressed:
                    bitmap = Resources.BVButtonPressed;
                    break;

                case ToggleButtonState.DepressingOut:
                // A checked button under the pointer, or one leaving the checked state, shows the
                // pressed-hovered bitmap.
                case ToggleButtonState.DepressedAndHovered:
                    bitmap = Resources.BVButtonPressedHovered;
                    break;

                case ToggleButtonState.Disabled:
                // A disabled button looks the same whether or not it is checked.
                case ToggleButtonState.DepressedAndDisabled:
                    bitmap = button.FlatStyle == FlatStyle.Flat ? null : Resources.BVButtonDisabled;
                    break;

                default:
                    bitmap = button.FlatStyle == FlatStyle.Flat ? null : Resources.BVButtonNormal;
                    break;
            }
            // Flat style with a null bitmap means no background at all.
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
