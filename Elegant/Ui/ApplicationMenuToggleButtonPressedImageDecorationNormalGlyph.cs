using System;
using System.Drawing;
using System.Windows.Forms;

namespace Elegant.Ui
{
    namespace RibbonTheme.System
    {
        /// <summary>
        /// Represents an application menu toggle button pressed image decoration glyph in normal state.
        /// </summary>
        [Serializable]
        public class ApplicationMenuToggleButtonPressedImageDecorationNormalGlyph : Glyph
        {
            /// <summary>
            /// Renders the glyph.
            /// </summary>
            /// <param name="control">
            /// Control whose glyph is being rendered.
            /// </param>
            /// <param name="g">
            /// Graphics to draw on.
            /// </param>
            /// <param name="bounds">
            /// Glyph bounds.
            /// </param>
            /// <param name="rtlCorrection">
            /// Indicates whether to reverse glyph layout in case of
            /// RTL localization.
            /// </param>
            public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
            {
                // This uses the "MENU" theme class. A zero handle sends drawing to the classic
                // fill and border.
                IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(control, "MENU");
                if (hTheme != IntPtr.Zero)
                {
                    // The theme part is drawn in the coordinates of the first parent that owns a
                    // window, so the menu background stays continuous across windowless child
                    // controls.
                    UxThemeUtilities.DrawThemeBackground(
                        hTheme,
                        g,
                        Convert.ToInt32(UxThemePart.PopupCheckBackground),
                        Convert.ToInt32(UxThemeState.MenuItemPressed),
                        Control.RectangleToWindowfulParent(control, bounds));
                }
                else
                {
                    RenderNonThemed(g, bounds);
                }
            }

            /// <summary>
            /// Renders the glyph when the system does not use themes.
            /// </summary>
            /// <param name="g">
            /// Graphics to draw on.
            /// </param>
            /// <param name="bounds">
            /// Glyph bounds.
            /// </param>
            protected virtual void RenderNonThemed(Graphics g, Rectangle bounds)
            {
                g.FillRectangle(SystemBrushes.ControlLightLight, bounds);
                Rectangle rectangle = bounds;
                // Width and height are reduced by one because DrawRectangle draws one pixel past
                // its size. For example, 20 x 20 bounds give a 19 x 19 rectangle whose border
                // stays inside the fill.
                --rectangle.Width;
                --rectangle.Height;
                g.DrawRectangle(SystemPens.ControlDark, rectangle);
            }
        }
    }
}
