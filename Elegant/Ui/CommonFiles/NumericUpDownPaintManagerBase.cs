/*
 * Holds the shared painting logic for numeric up-down buttons. Subclasses supply a glyph and an
 * arrow image for each button. PaintUpDownButton draws the glyph over the button and then the
 * arrow, centered on it. The button width follows the system vertical scroll bar width, and the
 * arrow size is a scaled 5 by 4.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Elegant.Ui.CommonFiles
{
    public abstract class NumericUpDownPaintManagerBase : InputControlWithLabelPaintManager, INumericUpDownPaintManager
    {
        protected abstract Glyph GetUpDownButtonGlyph(NumericUpDownButton button);

        protected abstract Image GetUpDownButtonArrow(NumericUpDownButton button);

        public virtual int GetUpDownButtonWidth(NumericUpDown numericUpDown)
        {
            int sbExWidth = SystemInformation.VerticalScrollBarWidth;
            SizeF scaleFactor = Control.ScaleFactor;
            // On XP or later with a scale factor above 1, the width is divided back by the factor.
            // For example, 17 pixels at 1.25 gives 13.6, which rounds to 14.
            if (scaleFactor.Width > 1 && SystemInfo.IsWindowsXPOrHigher)
                sbExWidth = (int)Math.Round(sbExWidth / Control.ScaleFactor.Width);

            return sbExWidth;
        }

        public virtual Size GetUpDownButtonArrowSize(NumericUpDownButton button)
        {
            // The 5x4 base size goes through ContentScale as an embedded-control part, so the
            // arrow grows with content scaling.
            return this.ContentScale.ScalePartSize(new Size(5, 4), PartType.EmbeddedControl);
        }

        public virtual void PaintUpDownButton(NumericUpDownButton button, PaintEventArgs e)
        {
            Glyph upDownButtonGlyph = this.GetUpDownButtonGlyph(button);
            // A null glyph skips the background, but the arrow is still drawn.
            if (upDownButtonGlyph != null)
                upDownButtonGlyph.Render(button, e.Graphics, button.ClientRectangle);

            Rectangle buttonBounds = button.DisplayRectangle;

            Image arrowImage = this.GetUpDownButtonArrow(button);
            Size sizeOfArrow = this.GetUpDownButtonArrowSize(button);

            if (arrowImage != null)
            {
                // The arrow is centered in DisplayRectangle and stretched to the scaled size. For
                // example, a 17x10 area and a 5x4 arrow give (6, 3, 5, 4).
                Rectangle arrowRect = new Rectangle(buttonBounds.Left + (buttonBounds.Width - sizeOfArrow.Width) / 2, buttonBounds.Top + (buttonBounds.Height - sizeOfArrow.Height) / 2, sizeOfArrow.Width, sizeOfArrow.Height);
                e.Graphics.DrawImage(arrowImage, arrowRect);
            }
        }

        public virtual bool IsUpDownButtonsIntersectWithBorder(NumericUpDown numericUpDown)
        {
            // Returns false by default. Subclasses override this to report an overlap.
            return false;
        }
    }
}
