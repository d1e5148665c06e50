/*
 * Base painting for a group box: a background fill, a three-piece bitmap border broken where the
 * caption sits, and the caption text. Layout hinges on GetTextSize, which measures the caption and
 * adds the horizontal text margin. GetPadding uses half its height as the top inset, PaintBorder
 * uses its width for the middle border piece, and GetTextRectangle uses it for the text area.
 * Colors come from the control's own BackColor and ForeColor unless its visual-theme flags are
 * set; then subclasses supply them through the two abstract methods.
 */
namespace Elegant.Ui
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Elegant.Ui.CommonFiles;
    using Elegant.Ui.Properties;

    /// <summary>
    ///   Represents a base class for a paint manager for a group box.
    /// </summary>
    public abstract class GroupBoxPaintManagerBase: ControlPaintManagerBase, IGroupBoxPaintManager
    {
        /// <summary>
        /// No background glyph is used; PaintBackground fills the area directly.
        /// </summary>
        public override Glyph GetBackgroundGlyph(System.Windows.Forms.Control control)
        {
            return null;
        }

        /// <summary>
        /// The control is cast to GroupBox, so any other type throws InvalidCastException.
        /// </summary>
        public override void PaintBackground(System.Windows.Forms.Control control, Rectangle bounds, PaintEventArgs e)
        {
            GroupBox groupBox = (GroupBox)control;

            using (Brush backgroundBrush = new SolidBrush(GetBackgroundColor(groupBox)))
            {
                Rectangle controlBounds = Rectangle.Empty;
                // The whole client rectangle is filled; the bounds parameter is not used.
                controlBounds = groupBox.ClientRectangle;
                e.Graphics.FillRectangle(backgroundBrush, controlBounds);
            }
        }

        public virtual void PaintBorder(GroupBox groupBox, Graphics g)
        {
            TextureGlyph leftBorderGlyph = GetLeftBorderGlyph();
            TextureGlyph rightBorderGlyph = GetRightBorderGlyph();
            TextureGlyph textPlaceBorderGlyph = GetTextPlaceBorderGlyph();
            Size textSize = GetTextSize(groupBox);
            Rectangle bounds = groupBox.ClientRectangle;

            // The border starts halfway down the caption, so the caption sits across the top line.
            // With a 16-pixel text height, the inset is 8, so bounds.Y is 8 and the height shrinks
            // by 8.
            bounds.Y = GetPadding(groupBox).Top;
            bounds.Height = bounds.Height - GetPadding(groupBox).Top;
           
            Rectangle leftBorderBounds = bounds;
            // The left piece runs from the left edge up to the text left offset, 7 pixels by
            // default.
            leftBorderBounds.Width = GetTextLeftOffset();
            leftBorderGlyph.Render(groupBox, g, leftBorderBounds);

            Rectangle textPlaceBorderBounds = bounds;
            textPlaceBorderBounds.X += leftBorderBounds.Width;
            // The middle piece spans the caption plus its margins. For a 200-pixel client and a
            // 50-pixel caption, it is 54 wide, running from 7 to 61; the right piece then starts
            // at 61 and is 139 wide. With an empty caption, the middle piece is zero wide.
            textPlaceBorderBounds.Width = textSize.Width;
            textPlaceBorderGlyph.Render(groupBox, g, textPlaceBorderBounds);
            
            Rectangle rightBorderBounds = bounds;
            // Right is used as both the offset and the amount removed, which assumes the client
            // rectangle starts at x 0.
            rightBorderBounds.X += textPlaceBorderBounds.Right;
            rightBorderBounds.Width -= textPlaceBorderBounds.Right;
            rightBorderGlyph.Render(groupBox, g, rightBorderBounds);
        }

        public virtual void PaintText(GroupBox groupBox, Graphics g)
        {
            // ToHfont creates a GDI font handle that must be freed with DeleteObject once drawing
            // is finished.
            IntPtr font = groupBox.Font.ToHfont();
            Rectangle textBounds = GetTextRectangle(groupBox);
            GdiUtilities.DrawText(groupBox, g, textBounds, font, GetTextColor(groupBox), 16, groupBox.Text);
            WinApi.DeleteObject(font);
        }

        protected Rectangle GetTextRectangle(GroupBox groupBox)
        {
            // Y stays 0, and the width includes both margins. With the defaults and a 50-pixel
            // caption, the rectangle spans x 9 to 63.
            Rectangle textRectangle = Rectangle.Empty;
            textRectangle.Size = GetTextSize(groupBox);
            textRectangle.X = GetTextLeftOffset() + GetTextMargin().Left;
            return textRectangle;
        }

        public override Padding GetPadding(System.Windows.Forms.Control control)
        {
            GroupBox groupBox = (GroupBox)control;
            Size textSize = GetTextSize(groupBox);
            // Only the top is padded, by half the measured text height; integer division rounds
            // down, so a 15-pixel caption gives 7.
            return new Padding(0, textSize.Height / 2, 0, 0);
        }

        protected virtual Size GetTextSize(GroupBox groupBox)
        {
            Rectangle bounds = groupBox.ClientRectangle;
            Padding margin = GetTextMargin();
            int leftOffset = GetTextLeftOffset();

            // The caption is measured within the client width minus the left offset.
            bounds.X += leftOffset;
            bounds.Width -= leftOffset;

            Size textSize = GdiUtilities.MeasureText(bounds, groupBox.Font, 16, groupBox.Text);
            // An empty caption returns zero width without margins, so the border gap vanishes.
            if (textSize.Width == 0)
            {
                return textSize;
            }
            textSize.Width += margin.Horizontal;
            return textSize;
        }

        /// <summary>
        /// Each call builds a new TextureGlyph, with padding left 2, top 2, right 0, bottom 3.
        /// </summary>
        protected virtual TextureGlyph GetLeftBorderGlyph()
        {
            return new TextureGlyph(Resources.GroupBoxBorderLeft, new Padding(2, 2, 0, 3));
        }

        protected virtual TextureGlyph GetRightBorderGlyph()
        {
            // Mirror of the left piece: padding right 2, top 2, bottom 3.
            return new TextureGlyph(Resources.GroupBoxBorderRight, new Padding(0, 2, 2, 3));
        }

        protected virtual TextureGlyph GetTextPlaceBorderGlyph()
        {
            // Only 2 pixels of bottom padding, for the stretch under the caption.
            return new TextureGlyph(Resources.GroupBoxBorderCenter, new Padding(0, 0, 0, 2));
        }
        
        /// <summary>
        /// The control's own BackColor is used unless UseVisualThemeForBackground is set.
        /// </summary>
        public virtual Color GetBackgroundColor(GroupBox groupBox)
        {
            if (!groupBox.UseVisualThemeForBackground)
            {
                return groupBox.BackColor;
            }
            return GetThemeBackgroundColor(groupBox);
        }

        public override Color GetTextColor(System.Windows.Forms.Control control)
        {
            GroupBox groupBox = (GroupBox)control;
            if (!groupBox.UseVisualThemeForForeground)
            {
                return groupBox.ForeColor;
            }
            return GetThemeTextColor(groupBox);
        }

        /// <summary>
        /// Distance from the left edge to where the caption gap begins.
        /// </summary>
        protected virtual int GetTextLeftOffset()
        {
            return 7;
        }

        protected virtual Padding GetTextMargin()
        {
            // 2 pixels on each side of the caption.
            return new Padding(2, 0, 2, 0);
        }

        /// <summary>
        /// Subclasses supply the themed background and text colors used when the matching flags on
        /// the group box are set.
        /// </summary>
        protected abstract Color GetThemeBackgroundColor(GroupBox groupBox);
        protected abstract Color GetThemeTextColor(GroupBox groupBox);
    }
}
