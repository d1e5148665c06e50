using System;
using System.Drawing;
using System.Windows.Forms;

namespace Elegant.Ui
{
    namespace RibbonTheme.System
    {
        /// <summary>
        /// Represents an application menu toolbar glyph.
        /// </summary>
        [Serializable]
        public class RibbonApplicationMenuToolbarGlyph : Glyph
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
                Rectangle rect = bounds;
                // The background is inset by 2 px on each side and 2 px at the bottom. For
                // example, bounds of 100 x 30 give a 96 x 28 area starting at x + 2.
                rect.X += 2;
                rect.Width -= 4;
                rect.Height -= 2;

                IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(control, "MENU");
                if (hTheme != IntPtr.Zero)
                {
                    // The state is 0 because the popup background is drawn without a state. The
                    // rectangle is mapped to the first parent with a window so the pattern lines
                    // up.
                    UxThemeUtilities.DrawThemeBackground(
                        hTheme,
                        g,
                        Convert.ToInt32(UxThemePart.PopupBackground),
                        0,
                        Control.RectangleToWindowfulParent(control, rect));
                }
                else
                {
                    RenderNonThemed(control, g, rect);
                }

                // The top line spans the ApplicationMenu skin's padding rather than the inset
                // rectangle. It is drawn on the full bounds after the background, so it stays on
                // top.
                ControlSkin skin = SkinManager.GetSkin("ApplicationMenu");
                using (Pen pen = new Pen(SystemColors.ControlDark))
                {
                    g.DrawLine(
                        pen,
                        bounds.Left + skin.Padding.Left - 1,
                        bounds.Top,
                        bounds.Right - skin.Padding.Right,
                        bounds.Top);
                }
            }

            /// <summary>
            /// Renders the glyph when the system does not use themes.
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
            protected virtual void RenderNonThemed(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds)
            {
                // This is reached when the MENU theme handle is zero, but visual styles may still
                // be on; in that case the window colour is used instead of the control colour.
                if (UxThemeUtilities.IsThemed())
                {
                    g.FillRectangle(SystemBrushes.Window, bounds);
                }
                else
                {
                    using (Brush brush = new SolidBrush(SystemColors.Control))
                    {
                        g.FillRectangle(brush, bounds);
                    }
                }
            }
        }
    }
}
