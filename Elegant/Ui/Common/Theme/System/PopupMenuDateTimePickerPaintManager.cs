/*
 * Paint manager for a date-time picker hosted in a popup menu under the system theme. It picks
 * colours from the control's DateTimePickerState, giving read-only pickers a Control background
 * and gray text, and returns fixed paddings and image-box metrics. Its border, drop-down, up,
 * down, selection and image-box glyphs are each created on first use and kept for the life of the
 * manager. Every control it paints therefore shares them; DrawSelection and DrawImageBox draw
 * popup-menu item visuals with those cached glyphs.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Elegant.Ui.CommonFiles;
using Elegant.Ui.RibbonTheme.System;
using Elegant.Ui.Properties;

namespace Elegant.Ui.Common.Theme.System
{
    public class PopupMenuDateTimePickerPaintManager : Elegant.Ui.CommonFiles.DateTimePickerPaintManagerBase, IPopupMenuDateTimePickerPaintManager
    {
        private Glyph _borderGlyph;
        private Glyph _dropDownButtonGlyph;
        private Elegant.Ui.RibbonTheme.System.NumericUpDownButtonGlyph _upDownButtonGlyph;
        private Elegant.Ui.RibbonTheme.System.NumericUpDownButtonGlyph _downDownButtonGlyph;
        private Glyph _selectionGlyph;
        private Glyph _imageBoxGlyph;

        public override Color GetEditorAreaBackColor( InputControlWithLabel control )
        {
            // Only the ReadOnly state changes the background; every other state gets the Window
            // colour.
            if ( ( DateTimePickerState ) ( ( Control ) control ).State == DateTimePickerState.ReadOnly )
            {
                return SystemColors.Control;
            }
            else
            {
                return SystemColors.Window;
            }
        }

        public override Color GetTextColor( global::System.Windows.Forms.Control control )
        {
            if ( ( DateTimePickerState ) ( ( Control ) control ).State == DateTimePickerState.ReadOnly )
            {
                // A fixed gray of (141,141,141) rather than a system colour, so read-only text
                // keeps this shade under any colour scheme.
                return Color.FromArgb( 141, 141, 141 );
            }
            else
            {
                return SystemColors.ControlText;
            }
        }

        /// <summary>
        /// One TextBoxBorderGlyph is created once and returned for every control this manager
        /// paints.
        /// </summary>
        public override Glyph GetBorderGlyph( InputControlWithLabel control )
        {
            if ( _borderGlyph == null )
            {
                _borderGlyph = new TextBoxBorderGlyph();
            }
            return _borderGlyph;
        }

        protected override Glyph GetDropDownButtonGlyph( DropDown dropDown )
        {
            if ( _dropDownButtonGlyph == null )
            {
                _dropDownButtonGlyph = new ComboBoxDropDownGlyph();
            }
            return _dropDownButtonGlyph;
        }

        /// <summary>
        /// No arrow image is supplied; the cached ComboBoxDropDownGlyph is the only drop-down
        /// visual this manager provides.
        /// </summary>
        protected override Image GetDropDownArrow( DropDown dropDown )
        {
            return null;
        }

        /// <summary>
        /// Up and down buttons need different glyphs, so each has its own cached instance, with
        /// UpButton set once when it is created.
        /// </summary>
        protected override Glyph GetUpDownButtonGlyph( DateTimePickerUpDownButton button )
        {
            if ( button.IsUpButton )
            {
                if ( _upDownButtonGlyph == null )
                {
                    _upDownButtonGlyph = new Elegant.Ui.RibbonTheme.System.NumericUpDownButtonGlyph();
                    _upDownButtonGlyph.UpButton = true;
                }
                return _upDownButtonGlyph;
            }
            else
            {
                if ( _downDownButtonGlyph == null )
                {
                    _downDownButtonGlyph = new Elegant.Ui.RibbonTheme.System.NumericUpDownButtonGlyph();
                    _downDownButtonGlyph.UpButton = false;
                }
                return _downDownButtonGlyph;
            }
        }

        protected override Image GetUpDownButtonArrow( DateTimePickerUpDownButton button )
        {
            return null;
        }

        /// <summary>
        /// The editor spacing is fixed at 1 pixel left and right and 2 pixels top and bottom, the
        /// same for every control.
        /// </summary>
        public override Padding GetEditorAreaSpace( InputControlWithLabel control )
        {
            return new Padding( 1, 2, 1, 2 );
        }

        /// <summary>
        /// The image-box metrics here are constants, identical for every control this manager
        /// serves.
        /// </summary>
        public int DefaultImageBoxWidth
        {
            get
            {
                return 25;
            }
        }

        public Padding ImageMargin
        {
            get
            {
                return new Padding( 2, 2, 7, 1 );
            }
        }

        public int ImageBoxRightMargin
        {
            get
            {
                return 9;
            }
        }

        public override Padding GetPadding( global::System.Windows.Forms.Control control )
        {
            return new Padding( 9, 1, 3, 0 );
        }

        public void DrawSelection( Control control, PaintEventArgs e )
        {
            if ( _selectionGlyph == null )
            {
                _selectionGlyph = new PopupMenuItemSelectionGlyph();
            }
            // The selection skips the top row of the client area. A 100x22 item is highlighted
            // from y 1 with height 21, so its bottom edge is unchanged.
            Rectangle selection = control.ClientRectangle;
            selection.Y += 1;
            selection.Height -= 1;
            _selectionGlyph.Render( control, e.Graphics, selection );
        }

        /// <summary>
        /// Renders the cached image-box glyph into the caller's bounds without adjusting them.
        /// </summary>
        public void DrawImageBox( Control control, PaintEventArgs e, Rectangle bounds )
        {
            if ( _imageBoxGlyph == null )
            {
                _imageBoxGlyph = new PopupMenuImageBoxGlyph();
            }
            _imageBoxGlyph.Render( control, e.Graphics, bounds );
        }
    }
}
