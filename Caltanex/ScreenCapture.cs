/*
 * Copies screen pixels into managed Bitmaps through GDI. Each capture opens a source device
 * context (the display or a window), builds a memory context and a compatible bitmap, and BitBlts
 * the pixels into it. It then turns the GDI bitmap into a Bitmap, restores the memory context,
 * deletes the GDI bitmap and frees both contexts. Every overload funnels into the X/Y/Width/Height
 * version or GrabWindow, and a failed handle creation makes the method return null.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Caltanex
{
    public class ScreenCapture
    {
        #region Functions

        /// <summary>
        /// Captures a screen shot of the entire desktop
        /// </summary>
        public static Bitmap GrabScreen()
        {
            // A width and height of -1 make the core overload use the full display resolution.
            return GrabScreen(0, 0, -1, -1);
        }
        /// <summary>
        /// Captures a screen shot of a specific area of the desktop
        /// </summary>
        public static Bitmap GrabScreen(Rectangle Rect)
        {
            return GrabScreen(Rect.X, Rect.Y, Rect.Width, Rect.Height);
        }
        /// <summary>
        /// Captures a screen shot of a specific area of the desktop
        /// </summary>
        public static Bitmap GrabScreen(Point Location, Size size)
        {
            return GrabScreen(Location.X, Location.Y, size.Width, size.Height);
        }
        /// <summary>
        /// Captures a screen shot of a specific area of the desktop
        /// </summary>
        public static Bitmap GrabScreen(int X, int Y, int Width, int Height)
        {
            IntPtr pDC, pMemDC, hBmp, hOldBmp;
            Bitmap image = null;

            pDC = WinAPI.CreateDC("DISPLAY", "", "", "");

            if (pDC != IntPtr.Zero)
            {
                // Only exactly -1 is replaced. HORZRES and VERTRES give the display's pixel size,
                // so a 1920 by 1080 display is captured whole from 0,0.
                if (Width == -1)
                    Width = WinAPI.GetDeviceCaps(pDC, WinAPI.HORZRES);
                if (Height == -1)
                    Height = WinAPI.GetDeviceCaps(pDC, WinAPI.VERTRES);

                pMemDC = WinAPI.CreateCompatibleDC(pDC);
                if (pMemDC != IntPtr.Zero)
                {
                    hBmp = WinAPI.CreateCompatibleBitmap(pDC, Width, Height);
                    if (hBmp != IntPtr.Zero)
                    {
                        hOldBmp = WinAPI.SelectObject(pMemDC, hBmp);
                        WinAPI.BitBlt(pMemDC, 0, 0, Width, Height, pDC, X, Y, WinAPI.SRCCOPY);
                        image = Image.FromHbitmap(hBmp);

                        // Selecting hOldBmp back returns hBmp, which is then deleted;
                        // Image.FromHbitmap has already made its own copy, so the returned Bitmap
                        // stays valid.
                        WinAPI.DeleteObject(WinAPI.SelectObject(pMemDC, hOldBmp));
                    }

                    WinAPI.DeleteDC(pMemDC);
                }

                WinAPI.DeleteDC(pDC);
            }

            return image;
        }
        /// <summary>
        /// Captures a screen shot of the active window
        /// </summary>
        public static Bitmap GrabActiveWindow()
        {
            return GrabWindow(WinAPI.GetForegroundWindow());
        }
        /// <summary>
        /// Captures a screen shot of a specific window
        /// </summary>
        public static Bitmap GrabWindow(IntPtr hWnd)
        {
            IntPtr pDC, pMemDC, hBmp, hOldBmp;
            RECT r = new RECT();
            int Width, Height;
            Bitmap image = null;

            if (hWnd != IntPtr.Zero && WinAPI.IsWindow(hWnd))
            {
                // The window DC covers the whole window including its frame, so the size comes
                // from GetWindowRect rather than the client area; a rect from 100 to 740 gives a
                // width of 640.
                pDC = WinAPI.GetWindowDC(hWnd);
                if (pDC != IntPtr.Zero)
                {
                    if (WinAPI.GetWindowRect(hWnd, ref r))
                    {
                        Width = r.right - r.left;
                        Height = r.bottom - r.top;
                        pMemDC = WinAPI.CreateCompatibleDC(pDC);
                        if (pMemDC != IntPtr.Zero)
                        {
                            hBmp = WinAPI.CreateCompatibleBitmap(pDC, Width, Height);
                            if (hBmp != IntPtr.Zero)
                            {
                                hOldBmp = WinAPI.SelectObject(pMemDC, hBmp);
                                WinAPI.BitBlt(pMemDC, 0, 0, Width, Height, pDC, 0, 0, WinAPI.SRCCOPY);
                                image = Image.FromHbitmap(hBmp);

                                WinAPI.DeleteObject(WinAPI.SelectObject(pMemDC, hOldBmp));
                            }

                            WinAPI.DeleteDC(pMemDC);
                        }
                    }

                    // A DC from GetWindowDC is returned with ReleaseDC, while the memory DC from
                    // CreateCompatibleDC is freed with DeleteDC.
                    WinAPI.ReleaseDC(hWnd, pDC);
                }
            }
           
            return image;
        }
        #endregion
    }
}
