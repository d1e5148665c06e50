/*
 * Paints the left edge of a form frame onto a raw device context, drawing nothing unless the
 * control is a FormFrameLeftBorder. With the "WINDOW" theme it draws the themed frame-left part.
 * Without it, it fills with the border colour, draws a highlight pair down the left side and a
 * shadow pair along the bottom. It then adds a sunken 3D edge on the inner side when
 * FormFrameTitleBarGlyph.Border3DFrame allows it; Active, true by default, picks the state and
 * colours.
 */
using System;
using Elegant.Ui.RibbonTheme.System;
using System.Windows.Forms;
using System.Drawing;

namespace Elegant.Ui.Common.Theme.System
{
    [Serializable]
    public class FormFrameLeftBorderGlyph : Glyph
    {
        public override void Render( global::System.Windows.Forms.Control control, IntPtr hdc, Rectangle bounds )
        {
            FormFrameLeftBorder border = control as FormFrameLeftBorder;
            if ( border == null )
            {
                return;
            }

            WinApi.RECT rect;

            IntPtr handle = UxThemeHandleCache.GetThemeHandle( control, "WINDOW" );
            if ( handle != IntPtr.Zero )
            {
                rect = new WinApi.RECT( bounds );
                // The themed part stops above the bottom border, and it starts below the caption
                // when the caption is not part of the non-client area. For example, bounds 300
                // pixels tall with a 4-pixel bottom border and a 30-pixel caption give rows 30 to
                // 296.
                rect.bottom -= border.FormFrame.BottomBorder.Height;
                if ( !border.FormFrame.Caption.IncludeInNonClientArea )
                {
                    rect.top += border.FormFrame.Caption.Height;
                }
                UxThemeUtilities.DrawThemeBackground( handle, hdc, Convert.ToInt32( UxThemePart.WP_FRAMELEFT ), Convert.ToInt32( Active ? UxThemeState.FS_Active : UxThemeState.FS_InActive ), ref rect, ref rect );
            }
            else
            {
                // Erase background

                rect = new WinApi.RECT( bounds );
                IntPtr backBrush = WinApi.CreateSolidBrush( GdiUtilities.ColorToRgb( Active ? SystemColors.ActiveBorder : SystemColors.InactiveBorder ) );
                WinApi.FillRect( hdc, ref rect, backBrush );
                WinApi.DeleteObject( backBrush );

                // Draw left border

                WinApi.POINT oldWindowOrgEx;
                oldWindowOrgEx = new WinApi.POINT();

                IntPtr hClientPen = WinApi.SelectObject( hdc, WinApi.CreatePen( WinApi.PenStyle.PS_SOLID, 0, GdiUtilities.ColorToRgb( SystemColors.Control ) ) );

                // LineTo does not paint its end point, so stopping at Top - 1 covers rows Top
                // through Bottom - 2. The inner ControlLightLight line stops one row higher, at
                // Bottom - 3, where it meets the inner shadow row.
                WinApi.MoveToEx( hdc, bounds.Left, bounds.Bottom - 2, ref oldWindowOrgEx );
                WinApi.LineTo( hdc, bounds.Left, bounds.Top - 1 );

                WinApi.DeleteObject( WinApi.SelectObject( hdc, WinApi.CreatePen( WinApi.PenStyle.PS_SOLID, 0, GdiUtilities.ColorToRgb( SystemColors.ControlLightLight ) ) ) );

                WinApi.MoveToEx( hdc, bounds.Left + 1, bounds.Bottom - 3, ref oldWindowOrgEx );
                WinApi.LineTo( hdc, bounds.Left + 1, bounds.Top - 1 );

                WinApi.DeleteObject( WinApi.SelectObject( hdc, WinApi.CreatePen( WinApi.PenStyle.PS_SOLID, 0, GdiUtilities.ColorToRgb( SystemColors.ControlDarkDark ) ) ) );

                // The bottom two rows get the shadow: ControlDarkDark across the full width on
                // Bottom - 1, and ControlDark from Left + 1 on Bottom - 2.
                WinApi.MoveToEx( hdc, bounds.Left, bounds.Bottom - 1, ref oldWindowOrgEx );
                WinApi.LineTo( hdc, bounds.Right, bounds.Bottom - 1 );

                WinApi.DeleteObject( WinApi.SelectObject( hdc, WinApi.CreatePen( WinApi.PenStyle.PS_SOLID, 0, GdiUtilities.ColorToRgb( SystemColors.ControlDark ) ) ) );

                WinApi.MoveToEx( hdc, bounds.Left + 1, bounds.Bottom - 2, ref oldWindowOrgEx );
                WinApi.LineTo( hdc, bounds.Right, bounds.Bottom - 2 );

                // Puts back the pen saved in hClientPen and deletes the last pen created.
                WinApi.DeleteObject( WinApi.SelectObject( hdc, hClientPen ) );
            }

            if ( FormFrameTitleBarGlyph.Border3DFrame( border.FormFrame ) )
            {
                rect = new WinApi.RECT( bounds );
                // The rightmost Border3DSize.Width columns of bounds, cut short at the bottom by
                // FixedFrameBorderSize.Height, get a sunken edge on the left, top and bottom.
                rect.left = rect.right - SystemInformation.Border3DSize.Width;
                rect.bottom -= SystemInformation.FixedFrameBorderSize.Height;
                WinApi.DrawEdge( hdc, ref rect, WinApi.DrawEdgeFlags.EDGE_SUNKEN, WinApi.DrawEdgeFlags.BF_LEFT | WinApi.DrawEdgeFlags.BF_TOP | WinApi.DrawEdgeFlags.BF_BOTTOM );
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
