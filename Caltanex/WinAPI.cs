using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Caltanex
{
	[StructLayout(LayoutKind.Sequential)]
	public struct RECT
	{
		public int left;
		public int top;
		public int right;
		public int bottom;

		public RECT(Rectangle r)
		{
			left = r.Left;
			top = r.Top;
			right = r.Right;
			bottom = r.Bottom;
		}
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct POINT
	{
		public int x;
		public int y;
	}

	/// <summary>
	/// NMCUSTOMDRAW, with its NMHDR header laid out in place.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct NMCUSTOMDRAW
	{
		public IntPtr hwndFrom;
		public IntPtr idFrom;
		public int code;
		public int dwDrawStage;
		public IntPtr hdc;
		public RECT rc;
		public IntPtr dwItemSpec;
		public int uItemState;
		public IntPtr lItemlParam;
	}

	/// <summary>
	/// TAPI results: 0 on success, else a LINEERR_ code.
	/// </summary>
	internal enum LineErrReturn : int
	{
		SUCCESS = 0,
		LINEERR_STRUCTURETOOSMALL = unchecked((int)0x8000004D)
	}

	internal enum LineTranslateOption : int
	{
		LINETRANSLATEOPTION_FORCELD = 0x00000008
	}

	/// <summary>
	/// LINETRANSLATEOUTPUT header. A class, so Marshal.PtrToStructure can fill it in place; the
	/// dialable and displayable strings follow it in the same buffer at the given offsets.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal class LineTranslateOutput
	{
		public uint dwTotalSize;
		public uint dwNeededSize;
		public uint dwUsedSize;
		public uint dwDialableStringSize;
		public uint dwDialableStringOffset;
		public uint dwDisplayableStringSize;
		public uint dwDisplayableStringOffset;
		public uint dwCurrentCountry;
		public uint dwDestCountry;
		public uint dwTranslateResults;
	}

	/// <summary>
	/// The Win32 calls of the screen capture (gdi32, user32) and of the phone number translation
	/// (tapi32).
	/// </summary>
	public class WinAPI
	{
		public const int HORZRES = 8;
		public const int VERTRES = 10;
		public const int SRCCOPY = 0x00CC0020;

		[DllImport("gdi32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr CreateDC(string lpszDriver, string lpszDevice, string lpszOutput, string lpInitData);
		[DllImport("gdi32.dll")]
		public static extern int GetDeviceCaps(IntPtr hdc, int nIndex);
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateCompatibleDC(IntPtr hdc);
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);
		[DllImport("gdi32.dll")]
		public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);
		[DllImport("gdi32.dll")]
		public static extern bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop);
		[DllImport("gdi32.dll")]
		public static extern bool DeleteObject(IntPtr hObject);
		[DllImport("gdi32.dll")]
		public static extern bool DeleteDC(IntPtr hdc);
		[DllImport("user32.dll")]
		public static extern IntPtr GetForegroundWindow();
		[DllImport("user32.dll")]
		public static extern bool IsWindow(IntPtr hWnd);
		[DllImport("user32.dll")]
		public static extern IntPtr GetWindowDC(IntPtr hWnd);
		[DllImport("user32.dll")]
		public static extern bool GetWindowRect(IntPtr hWnd, ref RECT lpRect);
		[DllImport("user32.dll")]
		public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
		[DllImport("tapi32.dll", CharSet = CharSet.Ansi)]
		internal static extern LineErrReturn lineTranslateAddress(IntPtr hLineApp, int dwDeviceID, int dwAPIVersion, string lpszAddressIn, int dwCard, LineTranslateOption dwTranslateOptions, IntPtr lpTranslateOutput);
	}
}
