/*
 * A Windows Forms button that clips itself to a rounded outline and draws a border, with the
 * corner size and border style picked from the active terminal's theme. On every paint, OnPaint
 * lets the base button draw, builds the outline with GetRoundPath, sets it as the control's Region
 * and then strokes it with an inset pen.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MiraLor
{
    internal class PosButton : Button
    {
        /// <summary>
        /// Joins four corner arcs, each drawn in a radius-by-radius box, with straight edges; the
        /// edges use Width and Height as absolute coordinates, so the outline fits a rectangle that
        /// starts at 0,0, which is what OnPaint passes.
        /// </summary>
        GraphicsPath GetRoundPath(RectangleF Rect, int radius)
        {
            // r sets where each straight edge begins and ends; for radius 17 it is 3.4.
            float r = radius / 5F;
            GraphicsPath roundedRect = new GraphicsPath()
            ;
            roundedRect.AddArc(Rect.X, Rect.Y, radius, radius, 180, 90);
            roundedRect.AddLine(Rect.X + r, Rect.Y, Rect.Width - r, Rect.Y);
            roundedRect.AddArc(Rect.X + Rect.Width - radius, Rect.Y, radius, radius, 270, 90);
            roundedRect.AddLine(Rect.Width, Rect.Y + r, Rect.Width, Rect.Height - r);
            roundedRect.AddArc(Rect.X + Rect.Width - radius, Rect.Y + Rect.Height - radius, radius, radius, 0, 90);
            roundedRect.AddLine(Rect.Width - r, Rect.Height, Rect.X + r, Rect.Height);
            roundedRect.AddArc(Rect.X, Rect.Y + Rect.Height - radius, radius, radius, 90, 90);
            roundedRect.AddLine(Rect.X, Rect.Height - r, Rect.X, Rect.Y + r);
            roundedRect.CloseFigure();
            return roundedRect;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            int theme = 0;

            // If the terminal or its theme cannot be read, the exception is swallowed and theme
            // stays 0, so the default rounded look is used.
            try
            {
                theme = JalvaVel.SdlCache.ActiveTerminal.PosTheme;
            }
            catch
            {
            }
            // Theme 0 uses radius 17 corners and a 1.6-wide dark blue border drawn inset.
            if (theme == 0)
            {
                base.OnPaint(e);
                RectangleF Rect = new RectangleF(0, 0, this.Width, this.Height);
                GraphicsPath labelRegion = GetRoundPath(Rect, 17);
                // Region clips both drawing and mouse hits to the outline; it is rebuilt on each
                // paint, so it follows size changes.
                this.Region = new Region(labelRegion);
                using (Pen borderColor = new Pen(Color.FromArgb(26, 78, 133), 1.6F))
                {
                    borderColor.Alignment = PenAlignment.Inset;
                    e.Graphics.DrawPath(borderColor, labelRegion);
                }
            }
            else if (theme == 1)
            {
                // Theme 1 keeps the rounded clip but uses a transparent zero-width pen, so no
                // border shows.
                base.OnPaint(e);
                RectangleF Rect = new RectangleF(0, 0, this.Width, this.Height);
                GraphicsPath labelRegion = GetRoundPath(Rect, 17);
                this.Region = new Region(labelRegion);
                using (Pen borderColor = new Pen(Color.Transparent, 0))
                {
                    borderColor.Alignment = PenAlignment.Inset;
                    e.Graphics.DrawPath(borderColor, labelRegion);
                }
            }
            else
            {
                // Any other theme value uses radius 1, giving nearly square corners with the blue
                // border.
                base.OnPaint(e);
                RectangleF Rect = new RectangleF(0, 0, this.Width, this.Height);
                GraphicsPath labelRegion = GetRoundPath(Rect, 1);
                this.Region = new Region(labelRegion);
                using (Pen borderColor = new Pen(Color.FromArgb(26, 78, 133), 1.6F))
                {
                    borderColor.Alignment = PenAlignment.Inset;
                    e.Graphics.DrawPath(borderColor, labelRegion);
                }
            }
        }
    }
}
