/*
 * Paints the bottom edge of a form frame onto a raw device context, drawing nothing unless the
 * control is a FormFrameBottomBorder. When the "WINDOW" theme handle is available it draws the
 * themed frame-bottom part. Otherwise it fills with the active or inactive border colour and draws
 * two shaded lines along the bottom. Afterwards it adds a sunken top edge if
 * FormFrameTitleBarGlyph.Border3DFrame says the frame is 3D; Active, true by default, picks the
 * state and colours.
 */
using System;
using Elegant.Ui.RibbonTheme.System;
using System.Windows.Forms;
using System.Drawing;

namespace Elegant.Ui.Common.Theme.System
{
    [Serializable]
    public class FormFrameBottomBorderGlyph : Glyph
    {
        public override void Render( global::System.Windows.Forms.Control control, IntPtr hdc, Rectangle bounds )
        {
            FormFrameBottomBorder border = control as FormFrameBottomBorder;
            if ( border == null )
            {
                return;
            }

            IntPtr handle = UxThemeHandleCache.GetThemeHandle( control, "WINDOW" );
            if ( handle != IntPtr.Zero )
            {
                WinApi.RECT rect = new WinApi.RECT( bounds );
                // Widens the themed part across the side borders so the corners are covered. With
                // 4-pixel left and right borders, bounds spanning x 0 to 100 become -4 to 104.
                rect.left -= border.FormFrame.LeftBorder.Width;
                rect.right += border.FormFrame.RightBorder.Width;
                UxThemeUtilities.DrawThemeBackground( handle, hdc, Convert.ToInt32( UxThemePart.WP_FRAMEBOTTOM ), Convert.ToInt32( Active ? UxThemeState.FS_Active : UxThemeState.FS_InActive ), ref rect, ref rect );
            }
            else
            {
                // Erase background

                WinApi.RECT rect = new WinApi.RECT( bounds );
                IntPtr backBrush = WinApi.CreateSolidBrush( GdiUtilities.ColorToRgb( Active ? SystemColors.ActiveBorder : SystemColors.InactiveBorder ) );
                WinApi.FillRect( hdc, ref rect, backBrush );
                WinApi.DeleteObject( backBrush );

                // Draw bottom border

                WinApi.POINT oldWindowOrgEx;
                oldWindowOrgEx = new WinApi.POINT();

                // SelectObject returns the pen previously in the device context; it is kept in
                // hClientPen so it can be put back at the end.
                IntPtr hClientPen = WinApi.SelectObject( hdc, WinApi.CreatePen( WinApi.PenStyle.PS_SOLID, 0, GdiUtilities.ColorToRgb( SystemColors.ControlDarkDark ) ) );

                // Bottom is exclusive, so Bottom - 1 is the lowest row: ControlDarkDark goes on
                // the outer row and ControlDark on the row above it.
                WinApi.MoveToEx( hdc, bounds.Left, bounds.Bottom - 1, ref oldWindowOrgEx );
                WinApi.LineTo( hdc, bounds.Right, bounds.Bottom - 1 );

                // Selects the second pen and deletes the first one, which SelectObject hands back.
                WinApi.DeleteObject( WinApi.SelectObject( hdc, WinApi.CreatePen( WinApi.PenStyle.PS_SOLID, 0, GdiUtilities.ColorToRgb( SystemColors.ControlDark ) ) ) );

                WinApi.MoveToEx( hdc, bounds.Left, bounds.Bottom - 2, ref oldWindowOrgEx );
                WinApi.LineTo( hdc, bounds.Right, bounds.Bottom - 2 );

                // Restores the original pen and deletes the last pen created, leaving the device
                // context as it was.
                WinApi.DeleteObject( WinApi.SelectObject( hdc, hClientPen ) );
            }

            if ( FormFrameTitleBarGlyph.Border3DFrame( border.FormFrame ) )
            {
                WinApi.RECT rect = new WinApi.RECT( bounds );
                // A strip Border3DSize.Height tall at the top of bounds, extended by
                // Border3DSize.Width on each side, gets a sunken edge on its left, right and
                // bottom.
                rect.bottom = rect.top + SystemInformation.Border3DSize.Height;
                rect.left -= SystemInformation.Border3DSize.Width;
                rect.right += SystemInformation.Border3DSize.Width;
                WinApi.DrawEdge( hdc, ref rect, WinApi.DrawEdgeFlags.EDGE_SUNKEN, WinApi.DrawEdgeFlags.BF_RIGHT | WinApi.DrawEdgeFlags.BF_BOTTOM | WinApi.DrawEdgeFlags.BF_LEFT );
            }
        }

        private bool _Active = true;
        /// <summary>
        /// Gets or sets active border state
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
    }
}
