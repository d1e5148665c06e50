/*
 * Supplies colors, spacings and glyphs for a combo box shown inside a popup menu. Colors come from
 * system colors, and layout values are fixed constants. The border, drop-down button, selection
 * and image-box glyphs are created on first request and then reused by the same manager instance
 * on later calls. DrawSelection and DrawImageBox paint directly into the supplied PaintEventArgs.
 */
namespace Elegant.Ui.Common.Theme.System
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Text;
    using global::System.Drawing;
    using global::System.Windows.Forms;
    using Elegant.Ui.Common.Theme.System;
    using Elegant.Ui.CommonFiles;

    /// <summary>
    ///   Represents a paint manager for a popup menu combo box.
    /// </summary>
    public class PopupMenuComboBoxPaintManager: ComboBoxPaintManagerBase, IPopupMenuComboBoxPaintManager
    {
        // FIELDS ///////////////////////////////////////////////////////////////////

        private Glyph _borderGlyph = null;
        /// <summary>
        /// Each glyph field stays null until its getter or draw method first needs it, and is kept
        /// for the manager's lifetime.
        /// </summary>
        private Glyph _dropDownButtonGlyph = null;
        private Glyph _selectionGlyph = null;
        private Glyph _imageBoxGlyph = null;

        public override Color GetEditorAreaBackColor( InputControlWithLabel control )
        {
            // The control's State is cast to ComboBoxState. Disabled gets the control color; every
            // other state gets the window color.
            if ( (ComboBoxState)control.State == ComboBoxState.Disabled )
                return SystemColors.Control;
            else
                return SystemColors.Window;
        }

        public override Color GetTextColor( Control control )
        {
            // The control is cast to Elegant.Ui.Control, so any other control type throws
            // InvalidCastException here. Disabled text uses a fixed gray of RGB 141,141,141.
            if ( (ComboBoxState)((Elegant.Ui.Control)control).State == ComboBoxState.Disabled )
                return Color.FromArgb( 141, 141, 141 );
            else
                return SystemColors.ControlText;
        }

        /// <summary>
        /// The first call creates the TextBoxBorderGlyph, and later calls return that same object
        /// whatever control is passed.
        /// </summary>
        public override Glyph GetBorderGlyph( InputControlWithLabel control )
        {
            if ( _borderGlyph == null )
            {
                _borderGlyph = new TextBoxBorderGlyph();
            }
            return _borderGlyph;
        }

        /// <summary>
        /// The drop-down argument is ignored; one ComboBoxDropDownGlyph is shared by all callers.
        /// </summary>
        protected override Glyph GetDropDownButtonGlyph( DropDown dropDown )
        {
            if ( _dropDownButtonGlyph == null )
            {
                _dropDownButtonGlyph = new ComboBoxDropDownGlyph();
            }
            return _dropDownButtonGlyph;
        }

        /// <summary>
        /// No separate arrow image is supplied.
        /// </summary>
        protected override Image GetDropDownArrow(DropDown dropDown)
        {
            return null;
        }

        /// <summary>
        /// One pixel left and right, two pixels top and bottom.
        /// </summary>
        public override Padding GetEditorAreaSpace( InputControlWithLabel control )
        {
            return new Padding(1, 2, 1, 2);
        }

        /// <summary>
        /// Fixed width of 25 pixels.
        /// </summary>
        public int DefaultImageBoxWidth
        {
            get { return 25; }
        }

        /// <summary>
        /// Left 2, top 2, right 7, bottom 1 pixels.
        /// </summary>
        public Padding ImageMargin
        {
            get { return new Padding( 2, 2, 7, 1 ); }
        }

        public int ImageBoxRightMargin
        {
            get { return 9; }
        }

        /// <summary>
        /// Left 9, top 1, right 3, bottom 0 pixels.
        /// </summary>
        public override Padding GetPadding( Control control )
        {
            return new Padding( 9, 1, 3, 0 );
        }

        public void DrawSelection( Elegant.Ui.Control control, PaintEventArgs e )
        {
            if ( _selectionGlyph == null )
            {
                _selectionGlyph = new PopupMenuItemSelectionGlyph();
            }
            // The selection starts one pixel below the top edge but keeps the bottom edge. A
            // 0,0,120,22 client area becomes 0,1,120,21.
            Rectangle bounds = control.ClientRectangle;
            bounds.Y += 1;
            bounds.Height -= 1;
            _selectionGlyph.Render( control, e.Graphics, bounds );
        }

        /// <summary>
        /// Unlike DrawSelection, the caller supplies the bounds, which are passed through
        /// unchanged.
        /// </summary>
        public void DrawImageBox( Elegant.Ui.Control control, PaintEventArgs e, Rectangle bounds )
        {
            if ( _imageBoxGlyph == null )
            {
                _imageBoxGlyph = new PopupMenuImageBoxGlyph();
            }
            _imageBoxGlyph.Render( control, e.Graphics, bounds );
        }
    }
}
