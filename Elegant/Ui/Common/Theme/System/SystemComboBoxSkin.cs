/*
 * Adjusts combo box metrics for the System theme from the system's 3D border size. The border has
 * no right side. The editor's inner space is what remains of EditorToTextBoxBoundsArea after the
 * border is removed. The drop-down button is one border width wider than its default.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Elegant.Ui.Common.Theme.System
{
    #region Theme: System / Skin: ComboBox

    [Serializable]
    public class SystemComboBoxSkin : ComboBoxSkin
    {
        #region Fields

        private Padding _EditorToTextBoxBoundsArea;
        #endregion

        #region Properties

        public Padding EditorToTextBoxBoundsArea
        {
            get
            {
                return this._EditorToTextBoxBoundsArea;
            }
            set
            {
                this._EditorToTextBoxBoundsArea = value; 
            }
        }
           
        /// <summary>
        /// The getter ignores any value given to the setter, so the border always follows
        /// SystemInformation.Border3DSize. With a 2x2 size it is (2, 2, 0, 2).
        /// </summary>
        public override Padding BorderThickness
        {
            get
            {
                Size border3DSize = SystemInformation.Border3DSize;
                return new Padding(border3DSize.Width , border3DSize.Height, 0, border3DSize.Height); 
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
                // Padding.Subtract works one side at a time. For example, an area of (3, 3, 3, 3)
                // minus a (2, 2, 0, 2) border gives (1, 1, 3, 1).
                return Padding.Subtract(this.EditorToTextBoxBoundsArea, this.BorderThickness);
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

        public override int ScaledDropDownButtonWidth
        {
            get
            {
                // Only the default width is scaled, and the border width is added unscaled.
                return this.ContentScale.ScaleWidth(this.DefaultDropDownButtonWidth) + SystemInformation.Border3DSize.Width;
            }
        }

        #endregion
    }
    #endregion
}
