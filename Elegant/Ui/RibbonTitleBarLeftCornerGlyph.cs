/*
 * Paints the left corner of the ribbon title bar so that it blends with the window caption. When
 * the control is a RibbonTitleBarLeftCorner linked to a custom title bar and a WINDOW theme
 * exists, the full-width themed caption is drawn offscreen and the slice under the corner is
 * copied. Without a theme, a solid caption color is used, and any other control gets the plain
 * control color. A two-line bottom edge is drawn in every case.
 */
using System;
using System.Drawing;

using System.Windows.Forms;
namespace Elegant.Ui
{
    namespace RibbonTheme.System
    {
        /// <summary>
		/// Represents a left corner of the ribbon title bar.
		/// </summary>
		[Serializable]
        public class RibbonTitleBarLeftCornerGlyph : Glyph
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
                RibbonTitleBarLeftCorner ribbonTitleBarLeftCorner = control as RibbonTitleBarLeftCorner;
                // The caption comes from the corner's RibbonCustomTitleBar, not from the control
                // itself; for a control of another type, or one with no title bar, the plain fill
                // branch runs.
                FormFrameCaption formFrameCaption = (ribbonTitleBarLeftCorner != null) ? ribbonTitleBarLeftCorner.RibbonCustomTitleBar : null;
                if (formFrameCaption != null)
                {
                    bool isMaximized = formFrameCaption.FormFrame.Form.WindowState == FormWindowState.Maximized;
                    IntPtr hTheme = UxThemeHandleCache.GetThemeHandle(control, "WINDOW");
                    if (hTheme != IntPtr.Zero)
                    {
                        Size formSize = formFrameCaption.FormFrame.Form.Size;
                        // The bitmap covers the whole form width and the caption height plus the
                        // top border, so any part of the caption row can be sliced from it.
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

                            // In right-to-left layout the rendered caption is mirrored
                            // horizontally before the slice is taken.
                            if (control.RightToLeft == RightToLeft.Yes)
                                image.RotateFlip(RotateFlipType.RotateNoneFlipX);

                            Rectangle srcRect = control.ClientRectangle;
                            if (!Control.IsInDesignMode)
                            {
                                srcRect = Control.RectangleToScreen(control, srcRect);
                                // Mapping the corner's own client rectangle to the screen and
                                // subtracting the form location gives the corner's position inside
                                // the form, and therefore inside the bitmap.
                                srcRect.Location -= new Size(formFrameCaption.FormFrame.Form.Location);
                            }
                            else
                            {
                                // Design mode instead offsets the client rectangle by the frame's
                                // left and top border sizes.
                                srcRect.Location += new Size(formFrameCaption.FormFrame.LeftBorder.Width,
                                                             formFrameCaption.FormFrame.TopBorder.Height);
                            }
                            g.DrawImage(image, bounds, srcRect, GraphicsUnit.Pixel);
                        }
                    }
                    else
                    {
                        // Without a theme, the corner is filled with a solid active or inactive
                        // caption color, with no gradient.
                        using (Brush brush = new SolidBrush(Active ? SystemColors.ActiveCaption : SystemColors.InactiveCaption))
                        {
                            g.FillRectangle(brush, bounds);
                        }
                    }
                }
                else
                {
                    using (Brush brush = new SolidBrush(SystemColors.Control))
                    {
                        g.FillRectangle(brush, bounds);
                    }
                }
                // This edge has no on/off switch: a dark line goes on row Height-2 and a light
                // line on row Height-1, both measured from bounds.Height.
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

            #region Public Properties

            /// <summary>
            /// Defaults to true; it selects the Active or Inactive theme state and the caption
            /// color.
            /// </summary>
            private bool _Active = true;
			/// <summary>
			/// Gets or sets a value indicating whether
			/// this title bar is active.
			/// </summary>
			public bool Active
			{
				get
				{
					return _Active;
				}
				set
				{
					_Active = value;
				}
			}

			#endregion
		}
	}
}
