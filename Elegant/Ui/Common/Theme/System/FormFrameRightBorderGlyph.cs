/*
 * Draws the right frame border of a form. When the WINDOW theme class is available, the themed
 * frame part is used. Otherwise it falls back to a GDI fill with shaded lines. An optional raised
 * 3D edge is then added when the frame requires it. The Active flag picks between the active and
 * inactive look on both paths.
 */
namespace Elegant.Ui.Common.Theme.System {
    using global::System;
    using global::System.Drawing;
    using global::System.Windows.Forms;

    [Serializable]
    public class FormFrameRightBorderGlyph : Glyph {
        /// <summary>
        /// A new glyph starts out active.
        /// </summary>
        bool _Active = true;

        public override void Render(Control control, IntPtr hdc, Rectangle bounds) {
            // Any other control type draws nothing.
            FormFrameRightBorder borderRight = control as FormFrameRightBorder;
            if(borderRight == null) {
                return;
            }
            IntPtr handle = UxThemeHandleCache.GetThemeHandle(control, "WINDOW");
            if(handle != IntPtr.Zero) {
                WinApi.RECT rect1 = new WinApi.RECT(bounds);
                // The bottom-border height is cut from the bottom, so the themed right part stops
                // above the bottom border.
                rect1.bottom -= borderRight.FormFrame.BottomBorder.Height;
                // When the caption is drawn in the client area, the themed strip also starts below
                // the caption.
                if(!borderRight.FormFrame.Caption.IncludeInNonClientArea) {
                    rect1.top += borderRight.FormFrame.Caption.Height;
                }
                // The same rectangle is passed as both draw and clip rectangle.
                UxThemeUtilities.DrawThemeBackground(handle, hdc, Convert.ToInt32(UxThemePart.WP_FRAMERIGHT), Convert.ToInt32(Active ? UxThemeState.Active : UxThemeState.Inactive), ref rect1, ref rect1);
            } else {
                WinApi.RECT rect2 = new WinApi.RECT(bounds);
                // Classic path: the area is filled with the active or inactive border color, and
                // then two darker line pairs are drawn.
                IntPtr hBrush = WinApi.CreateSolidBrush(GdiUtilities.ColorToRgb(Active ? SystemColors.ActiveBorder : SystemColors.InactiveBorder));
                WinApi.FillRect(hdc, ref rect2, hBrush);
                WinApi.DeleteObject(hBrush);
                WinApi.POINT pt = new WinApi.POINT();
                // The original pen is kept so that it can be put back at the end.
                IntPtr oldPen = WinApi.SelectObject(hdc, WinApi.CreatePen(0, 0, GdiUtilities.ColorToRgb(SystemColors.ControlDarkDark)));
                WinApi.MoveToEx(hdc, bounds.Right - 1, bounds.Bottom - 2, ref pt);
                // LineTo leaves out its end point, so ending at Top - 1 makes the line include row
                // Top. For Right = 10, this line lies on x = 9.
                WinApi.LineTo(hdc, bounds.Right - 1, bounds.Top - 1);
                WinApi.MoveToEx(hdc, bounds.Right, bounds.Bottom - 1, ref pt);
                WinApi.LineTo(hdc, bounds.Left - 1, bounds.Bottom - 1);
                // SelectObject returns the previous pen, so deleting its result frees the
                // ControlDarkDark pen while the ControlDark pen is selected.
                WinApi.DeleteObject(WinApi.SelectObject(hdc, WinApi.CreatePen(0, 0, GdiUtilities.ColorToRgb(SystemColors.ControlDark))));
                // The second pair runs one pixel inside the first, on x = Right - 2 and y = Bottom
                // - 2.
                WinApi.MoveToEx(hdc, bounds.Right - 2, bounds.Bottom - 3, ref pt);
                WinApi.LineTo(hdc, bounds.Right - 2, bounds.Top - 1);
                WinApi.MoveToEx(hdc, bounds.Right - 2, bounds.Bottom - 2, ref pt);
                WinApi.LineTo(hdc, bounds.Left - 1, bounds.Bottom - 2);
                // Putting the original pen back returns the last created pen, which is then
                // deleted.
                WinApi.DeleteObject(WinApi.SelectObject(hdc, oldPen));
            }
            if(FormFrameTitleBarGlyph.Border3DFrame(borderRight.FormFrame)) {
                WinApi.RECT rect1 = new WinApi.RECT(bounds);
                // The edge covers a strip at the left side of bounds as wide as Border3DSize, and
                // stops BorderSize(false).Height above the bottom.
                rect1.right = rect1.left + SystemInformation.Border3DSize.Width;
                rect1.bottom -= FormBorderGlyphBase.BorderSize(false).Height;
                WinApi.DrawEdge(hdc, ref rect1, WinApi.EDGE_RAISED, WinApi.BF_FLAT | WinApi.BF_RIGHT);
            }
        }

        public bool Active {
            get {
                return this._Active;
            }
            set {
                this._Active = value;
            }
        }
    }
}
