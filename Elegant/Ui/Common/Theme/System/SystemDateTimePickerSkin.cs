/*
 * Date-time picker skin whose border thickness, editor spacing and drop-down button width are
 * worked out from system metrics each time they are read. The setters hand values to the base
 * class, but these getters never read them back, so assigned values do not show through here.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using System.ComponentModel.Design;

namespace Elegant.Ui.Common.Theme.System
{
    [Serializable]
    public class SystemDateTimePickerSkin : DateTimePickerSkin
    {
        private Padding _EditorToTextBoxBoundsArea;
        public Padding EditorToTextBoxBoundsArea
        {
            get
            {
                return _EditorToTextBoxBoundsArea;
            }
            set
            {
                _EditorToTextBoxBoundsArea = value;
            }
        }

        public override Padding BorderThickness
        {
            get
            {
                Size border3DSize = SystemInformation.Border3DSize;
                return new Padding( border3DSize.Width, border3DSize.Height, 0, border3DSize.Height );
            }
            set
            {
                base.BorderThickness = value;
            }
        }

        public override Padding EditorAreaSpace
        {
            get
            {
                // The subtraction is per side. With a 2x2 Border3DSize the border is (2,2,0,2), so
                // an EditorToTextBoxBoundsArea of (3,3,1,3) yields (1,1,1,1).
                return Padding.Subtract( EditorToTextBoxBoundsArea, BorderThickness );
            }
            set
            {
                base.EditorAreaSpace = value;
            }
        }

        public override int DropDownButtonWidth
        {
            get
            {
                return base.DefaultDropDownButtonWidth + SystemInformation.Border3DSize.Width;
            }
            set
            {
                base.DropDownButtonWidth = value;
            }
        }
    }
}
