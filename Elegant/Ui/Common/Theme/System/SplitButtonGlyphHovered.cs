/*
 * Draws split buttons for the System theme. The abstract base lets ButtonGlyphBase paint the
 * button body first. Then, only on a themed system and only for a SplitButton, it draws two
 * one-pixel vertical divider lines between the button part and the drop-down part. The hovered and
 * disabled subclasses differ only in the theme state and the non-themed button they supply.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Xml.Serialization;

using Elegant.Ui.Types;
using Elegant.Ui.Native;

namespace Elegant.Ui.Common.Theme.System
{
    #region Theme: System / Glyph: SplitButton

    [Serializable]
    public abstract class SplitButtonGlyphBase : ButtonGlyphBase
    {
        #region Methods

        public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
        {
            // The body is drawn first so that the divider lines end up on top of it.
            base.Render(control, g, bounds, rtlCorrection);

            if (!UxThemeUtilities.IsThemed())
                return;

            SplitButton splitButton = control as SplitButton;
            // Any other control type gets the plain button body without dividers.
            if (splitButton == null)
                return;

            #region LightLight splitting line

            using (Pen pen = new Pen(SystemColors.ControlLightLight))
            {
                Rectangle buttonBounds = splitButton.Button.Bounds;
                // The light line sits on the last column of the button part. Both lines leave 4
                // pixels at the top and 5 at the bottom, so a client area 22 pixels high gives
                // lines from y = 4 to y = 17.
                g.DrawLine(pen, Convert.ToInt32(buttonBounds.Right - 1), splitButton.ClientRectangle.Top + 4,
                    Convert.ToInt32(buttonBounds.Right - 1), splitButton.ClientRectangle.Bottom - 5);
            }
            #endregion

            #region DarkDark splitting line

            using (Pen pen = new Pen(SystemColors.ControlDarkDark))
            {
                Rectangle dropDownBounds = splitButton.DropDown.Bounds;
                // The dark line sits on the first column of the drop-down part and uses the same
                // vertical insets.
                g.DrawLine(pen, dropDownBounds.Left, splitButton.ClientRectangle.Top + 4,
                    dropDownBounds.Left, splitButton.ClientRectangle.Bottom - 5);
            }
            #endregion
        }
        #endregion
    }
    #endregion

    #region Theme: System / Glyph: SplitButtonHovered

    [Serializable]
    public class SplitButtonGlyphHovered : SplitButtonGlyphBase
    {
        #region Methods

        /// <summary>
        /// Draws the Normal push-button state over the whole of bounds.
        /// </summary>
        protected override void RenderNonThemed(Graphics g, Rectangle bounds)
        {
            ButtonRenderer.DrawButton(g, bounds, PushButtonState.Normal);
        }
        #endregion

        #region Properties

        protected override UxThemeState ThemeState
        {
            get
            {
                return UxThemeState.PBS_HOT;
            }
        }
        #endregion
    }
    #endregion

    #region Theme: System / Glyph: SplitButtonDisabled

    [Serializable]
    public class SplitButtonGlyphDisabled : SplitButtonGlyphBase
    {
        #region Methods

        /// <summary>
        /// Draws the Disabled push-button state over the whole of bounds.
        /// </summary>
        protected override void RenderNonThemed(Graphics g, Rectangle bounds)
        {
            ButtonRenderer.DrawButton(g, bounds, PushButtonState.Disabled);
        }
        #endregion

        #region Properties

        protected override UxThemeState ThemeState
        {
            get
            {
                return UxThemeState.PBS_DISABLED;
            }
        }
        #endregion
    }
    #endregion
}
