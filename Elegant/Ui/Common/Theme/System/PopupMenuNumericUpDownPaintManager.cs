/*
 * Paint manager for a numeric up-down hosted in a popup menu, using system colors and system-theme
 * glyphs. Border, spin-button, selection and image-box glyphs are each created on first use and
 * then reused by later calls. Fixed paddings and margins lay out the editor, the image box and the
 * control. DrawSelection and DrawImageBox are called by the menu item to paint its highlight and
 * icon column.
 */
namespace Elegant.Ui.Common.Theme.System {
    using global::System;
    using global::System.Drawing;
    using global::System.Windows.Forms;
    using Elegant.Ui.CommonFiles;
    using Elegant.Ui.RibbonTheme.System;

    public class PopupMenuNumericUpDownPaintManager : NumericUpDownPaintManagerBase, IPopupMenuNumericUpDownPaintManager {
        private Glyph _borderGlyph;
        /// <summary>
        /// One glyph per spin direction is held, because the UpButton flag is set once at creation.
        /// </summary>
        private NumericUpDownButtonGlyph _upDownButtonGlyph;
        private NumericUpDownButtonGlyph _downDownButtonGlyph;
        private Glyph _selectionGlyph;
        private Glyph _imageBoxGlyph;

        public override Color GetEditorAreaBackColor(InputControlWithLabel control) {
            NumericUpDownState state = (NumericUpDownState)control.State;
            // Disabled controls get the Control color behind the editor; all other states get the
            // Window color.
            return state == NumericUpDownState.Disabled ? SystemColors.Control : SystemColors.Window;
        }

        public override Color GetTextColor(Control control) {
            NumericUpDownState state = (NumericUpDownState)((Elegant.Ui.Control)control).State;
            // Disabled text uses a fixed mid-gray (141, 141, 141) instead of a system color.
            return state == NumericUpDownState.Disabled ? Color.FromArgb(141, 141, 141) : SystemColors.ControlText;
        }

        public override Glyph GetBorderGlyph(InputControlWithLabel control) {
            if(this._borderGlyph == null) {
                this._borderGlyph = new TextBoxBorderGlyph();
            }
            return this._borderGlyph;
        }

        protected override Glyph GetUpDownButtonGlyph(NumericUpDownButton button) {
            // The up and down buttons each get their own cached glyph, built on first request.
            if(button.IsUpButton) {
                if(this._upDownButtonGlyph == null) {
                    this._upDownButtonGlyph = new NumericUpDownButtonGlyph();
                    this._upDownButtonGlyph.UpButton = true;
                }
                return this._upDownButtonGlyph;
            }
            if(this._downDownButtonGlyph == null) {
                this._downDownButtonGlyph = new NumericUpDownButtonGlyph();
                this._downDownButtonGlyph.UpButton = false;
            }
            return this._downDownButtonGlyph;
        }

        protected override Image GetUpDownButtonArrow(NumericUpDownButton button) {
            // No separate arrow image is supplied.
            return null;
        }

        public override Padding GetEditorAreaSpace(InputControlWithLabel control) {
            // Leaves 1 pixel on the left and right and 2 pixels above and below the editor area.
            return new Padding(1, 2, 1, 2);
        }

        /// <summary>
        /// The image box column is 25 pixels wide by default.
        /// </summary>
        public int DefaultImageBoxWidth {
            get {
                return 25;
            }
        }

        /// <summary>
        /// Margins around the item image: 2 left, 2 top, 7 right, 1 bottom.
        /// </summary>
        public Padding ImageMargin {
            get {
                return new Padding(2, 2, 7, 1);
            }
        }

        /// <summary>
        /// Control padding: 9 left, 1 top, 3 right, 0 bottom.
        /// </summary>
        public override Padding GetPadding(Control control) {
            return new Padding(9, 1, 3, 0);
        }

        public int ImageBoxRightMargin {
            get {
                return 9;
            }
        }

        public void DrawSelection(Elegant.Ui.Control control, PaintEventArgs e) {
            if(this._selectionGlyph == null) {
                this._selectionGlyph = new PopupMenuItemSelectionGlyph();
            }
            Rectangle bounds = control.ClientRectangle;
            // The selection starts one pixel below the top and loses that pixel from its height,
            // which keeps the bottom edge where it was. For example, a height of 20 becomes Y = 1
            // with a height of 19.
            bounds.Y += 1;
            bounds.Height -= 1;
            this._selectionGlyph.Render(control, e.Graphics, bounds);
        }

        /// <summary>
        /// Unlike DrawSelection, the caller supplies the bounds of the image box.
        /// </summary>
        public void DrawImageBox(Elegant.Ui.Control control, PaintEventArgs e, Rectangle bounds) {
            if(this._imageBoxGlyph == null) {
                this._imageBoxGlyph = new PopupMenuImageBoxGlyph();
            }
            this._imageBoxGlyph.Render(control, e.Graphics, bounds);
        }
    }
}
