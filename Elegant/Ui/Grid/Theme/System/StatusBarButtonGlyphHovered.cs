/*
 * Draws the hovered status bar button for the grid's System theme. It supplies the hot push-button
 * theme state and a hot ButtonRenderer button as the non-themed look.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Xml.Serialization;

using Elegant.Ui.Types;
using Elegant.Ui.Native;

namespace Elegant.Ui.Grid.Theme.System
{
    [Serializable]
    public class StatusBarButtonGlyphHovered : StatusBarButtonGlyphBase
    {
        #region Methods

        protected override void RenderNonThemed(Graphics g, Rectangle bounds)
        {
            ButtonRenderer.DrawButton(g, bounds, PushButtonState.Hot);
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
}
