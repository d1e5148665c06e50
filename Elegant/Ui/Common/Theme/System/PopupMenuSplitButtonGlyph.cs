/*
 * Paints a popup menu split button. The base glyph drawing runs first. Then, only when visual
 * styles are active and the control is a SplitButton, two vertical separator lines are drawn
 * between its button and drop-down parts: a light line on the button's right edge and a dark line
 * on the drop-down's left edge.
 */
namespace Elegant.Ui.Common.Theme.System
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Text;
    using global::System.Drawing;
    using global::System.Windows.Forms;

    /// <summary>
    ///   Represents a glyph to be used to paint the PopupMenuSplitButton control.
    /// </summary>
    [Serializable]
    public class PopupMenuSplitButtonGlyph: Glyph
    {
        // METHODS //////////////////////////////////////////////////////////////////

        public override void Render( Control control, Graphics g, Rectangle bounds, bool rtlCorrection )
        {
            // The base render happens first, so the separator lines are drawn over it.
            base.Render( control, g, bounds, rtlCorrection );

            // Without visual styles, no separator is added.
            if ( !UxThemeUtilities.IsThemed() )
                return;

            // Controls of any other type get only the base drawing.
            SplitButton splitButton = control as SplitButton;
            if ( splitButton == null )
                return;

            using ( Pen pen = new Pen( SystemColors.ControlLightLight ) )
            {
                Rectangle buttonRectangle = splitButton.Button.Bounds;
                // The line sits on the button's last pixel column and is inset 4 pixels at the top
                // and 5 at the bottom. With a 24-pixel client height it runs from y 4 to y 19.
                g.DrawLine( pen, buttonRectangle.Right - 1, splitButton.ClientRectangle.Top + 4, buttonRectangle.Right - 1, splitButton.ClientRectangle.Bottom - 5 );
            }
            using ( Pen pen = new Pen( SystemColors.ControlDarkDark ) )
            {
                Rectangle dropDownRectangle = splitButton.DropDown.Bounds;
                // The same vertical span, but on the drop-down's first column in the darkest
                // control color, so the two lines form a light/dark pair.
                g.DrawLine( pen, dropDownRectangle.Left, splitButton.ClientRectangle.Top + 4, dropDownRectangle.Left, splitButton.ClientRectangle.Bottom - 5 );
            }
        }
    }
}
