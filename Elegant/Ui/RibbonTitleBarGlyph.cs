/*
 * Paints the ribbon's custom title bar so that it matches the window caption, and paints other
 * controls as a plain control-colored strip. When a WINDOW theme is available, the themed form
 * caption is drawn into an offscreen bitmap as wide as the whole form, and the slice lying under
 * this control is copied out. Without a theme, a horizontal caption gradient is drawn instead.
 * Active chooses the active or inactive look, DrawBottomBorder adds a two-line edge, and Render
 * reads both on each call.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Elegant.Ui
{
    namespace RibbonTheme.System
    {
        /// <summary>
        /// Represents a title bar glyph.
        /// </summary>
        [Serializable]
        public class RibbonTitleBarGlyph : Glyph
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
                // In right-to-left layout the destination is widened by
                // Control.RtlCorrectionOffset; the rtlCorrection argument is not consulted.
                if (control.RightToLeft == RightToLeft.Yes)
                    bounds.Width += Control.RtlCorrectionOffset;

                RibbonCustomTitleBar ribbonCustomTitleBar = control as RibbonCustomTitleBar;
                if (ribbonCustomTitleBar != null)
                {
                    // The FormFrameCaption view supplies FormFrame, from which the hosting form's
                    // size, location, window state and border sizes are read.
                    FormFrameCaption formFrameCaption = (FormFrameCaption)control;
                    bool isMaximized = formFrameCaption.FormFrame.Form.WindowState == FormWindowState.Maximized;
                    IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(control, "WINDOW");
                    if (hTheme != IntPtr.Zero)
                    {
                        Size formSize = formFrameCaption.FormFrame.Form.Size;
                        // The bitmap spans the full form width and the caption height plus the top
                        // frame border; for example, an 800-pixel form, 30-pixel bounds and a
                        // 4-pixel top border give an 800 by 34 bitmap.
                        Rectangle imageBounds = new Rectangle(Point.Empty,
                            new Size(formSize.Width,
                                     bounds.Height + formFrameCaption.FormFrame.TopBorder.Height));
                        using (Bitmap image = new Bitmap(imageBounds.Width, imageBounds.Height))
                        {
                            using (Graphics graphics = Graphics.FromImage(image))
                            {
                                UxThemeUtilities.DrawThemeBackground(
                                    hTheme,
                                    graphics,
                                    Convert.ToInt32(isMaximized ? UxThemePart.CaptionMaximized : UxThemePart.CaptionNormal),
                                    Convert.ToInt32(Active ? UxThemeState.Active : UxThemeState.Inactive),
                                    imageBounds);
                            }

                            Rectangle srcRect = formFrameCaption.ClientRectangle;
                            if (!Control.IsInDesignMode)
                            {
                                srcRect = formFrameCaption.RectangleToScreen(srcRect);
                                // Screen coordinates minus the form's location give the caption's
                                // offset inside the form; for example, a caption at screen (110,
                                // 208) on a form at (100, 200) copies from point (10, 8) of the
                                // bitmap.
                                srcRect.Location -= new Size(formFrameCaption.FormFrame.Form.Location);
                            }
                            else
                            {
                                // Screen mapping is not used in design mode; the client rectangle
                                // is instead shifted by the left and top frame border sizes to
                                // reach the same form-relative position.
                                srcRect.Location += new Size(formFrameCaption.FormFrame.LeftBorder.Width,
                                                             formFrameCaption.FormFrame.TopBorder.Height);
                            }
                            // Copying a slice, rather than drawing the theme part straight into
                            // bounds, keeps this control's background in line with the caption
                            // painted around it.
                            g.DrawImage(image, bounds, srcRect, GraphicsUnit.Pixel);
                        }
                    }
                    else
                    {
                        using (Bitmap image = new Bitmap(bounds.Width, bounds.Height))
                        {
                            using (Graphics graphics = Graphics.FromImage(image))
                            {
                                Color color1 = Active ?
                                    SystemColors.ActiveCaption :
                                    SystemColors.InactiveCaption;
                                Color color2 = Active ?
                                    SystemColors.GradientActiveCaption :
                                    SystemColors.GradientInactiveCaption;
                                using (Brush brush = new LinearGradientBrush(bounds, color1, color2, LinearGradientMode.Horizontal))
                                {
                                    graphics.FillRectangle(brush, bounds);
                                }
                            }
                            g.DrawImage(image, bounds);
                        }
                    }
                }
                else
                {
                    // Controls that are not a RibbonCustomTitleBar get a flat control-colored
                    // fill.
                    using (Brush brush = new SolidBrush(SystemColors.Control))
                    {
                        g.FillRectangle(brush, bounds);
                    }
                }
                // The edge is a dark line above a light line; the y positions come from
                // bounds.Height alone, so they sit at the bottom of bounds when bounds.Top is 0.
                if (DrawBottomBorder)
                {
                    using (Pen pen = new Pen(SystemColors.ControlDark))
                    {
                        g.DrawLine(pen,
                            new Point(0, bounds.Height - 2),
                            new Point(bounds.Right - 1, bounds.Height - 2));
                    }
                    using (Pen pen = new Pen(SystemColors.ControlLightLight))
                    {
                        g.DrawLine(pen,
                            new Point(0, bounds.Height - 1),
                            new Point(bounds.Right - 1, bounds.Height - 1));
                    }
                }
            }

            #region Public Properties

            /// <summary>
            /// Defaults to true, so a new glyph draws the active caption until a caller clears it.
            /// </summary>
            bool active = true;
            /// <summary>
            /// Gets or sets a value indicating whether
            /// this title bar is active.
            /// </summary>
            public bool Active
            {
                get
                {
                    return active;
                }
                set
                {
                    active = value;
                }
            }

            /// <summary>
            /// Defaults to true; when it is false, Render skips the two-line bottom edge.
            /// </summary>
            bool drawBottomBorder = true;
            /// <summary>
            /// Gets or sets a value indicating whether the bottom border
            /// is to be drawn.
            /// </summary>
            public bool DrawBottomBorder
            {
                get
                {
                    return drawBottomBorder;
                }
                set
                {
                    drawBottomBorder = value;
                }
            }

            #endregion
        }
    }
}
