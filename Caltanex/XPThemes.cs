using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Caltanex
{
	/// <summary>
	/// Theme classes; the name in upper case is the class name uxtheme opens.
	/// </summary>
	public enum ControlClass
	{
		Button,
		ScrollBar,
		Spin,
		Tab
	}

	/// <summary>
	/// Theme part numbers. As with ControlState, a number names a different part in each class:
	/// in TAB 8 is the top tab item, 9 the pane and 10 the body; in SPIN 1 to 4 are the up, down,
	/// right and left arrows; in SCROLLBAR 1 is the arrow button.
	/// </summary>
	public enum ControlPart : int
	{
		ButtonPushButton = 1,
		ButtonRadioButton = 2,
		ButtonCheckBox = 3,
		ButtonGroupBox = 4,
		ButtonUserButton = 5,
		ExplorerBarNormalGroupHeader = 8,
		ExplorerBarSpecialGroupBackground = 9,
		ExplorerBarSpecialGroupCollapse = 10
	}

	/// <summary>
	/// ButtonState with a Hot (mouse over) flag added.
	/// </summary>
	[Flags]
	public enum ButtonStateEx
	{
		Normal = 0,
		Inactive = 256,
		Pushed = 512,
		Checked = 1024,
		Hot = 2048,
		Flat = 16384
	}

	/// <summary>
	/// The look ControlPaintEx draws in.
	/// </summary>
	public enum VisualStyle
	{
		CurrentTheme,
		WindowsClassic
	}

	/// <summary>
	/// How a HiButton and its icon size each other.
	/// </summary>
	public enum AutoSizeTypes
	{
		None,
		ButtonToIcon,
		IconToButton
	}

	/// <summary>
	/// Window messages the controls watch.
	/// </summary>
	public class Messages
	{
		public const int WM_THEMECHANGED = 0x031A;
	}

	/// <summary>
	/// Draws control parts with the current Windows visual style (uxtheme.dll).
	/// </summary>
	public class XPThemes
	{
		[DllImport("uxtheme.dll")]
		private static extern bool IsThemeActive();
		[DllImport("uxtheme.dll")]
		private static extern bool IsAppThemed();
		[DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
		private static extern IntPtr OpenThemeData(IntPtr hWnd, string pszClassList);
		[DllImport("uxtheme.dll")]
		private static extern int CloseThemeData(IntPtr hTheme);
		[DllImport("uxtheme.dll")]
		private static extern int DrawThemeBackground(IntPtr hTheme, IntPtr hdc, int iPartId, int iStateId, ref RECT pRect, ref RECT pClipRect);
		[DllImport("uxtheme.dll")]
		private static extern int DrawThemeParentBackground(IntPtr hWnd, IntPtr hdc, ref RECT prc);

		/// <summary>
		/// True when a visual style is active for this application. Where uxtheme.dll cannot be
		/// loaded (before Windows XP, or under Mono on Linux) themes are unavailable and the
		/// controls take their classic drawing.
		/// </summary>
		public static bool SupportsThemes
		{
			get
			{
				try
				{
					return IsThemeActive() && IsAppThemed();
				}
				catch (DllNotFoundException)
				{
					return false;
				}
				catch (EntryPointNotFoundException)
				{
					return false;
				}
			}
		}

		public static void DrawXPControl(IntPtr Handle, Graphics g, ControlClass Class, ControlPart Part, Rectangle Rect)
		{
			DrawXPControl(Handle, g, Class, Part, ControlState.Normal, Rect, Rect);
		}

		public static void DrawXPControl(IntPtr Handle, Graphics g, ControlClass Class, ControlPart Part, ControlState State, Rectangle Rect)
		{
			DrawXPControl(Handle, g, Class, Part, State, Rect, Rect);
		}

		/// <summary>
		/// Draws one themed part into Rect, limited to Clip.
		/// </summary>
		public static void DrawXPControl(IntPtr Handle, Graphics g, ControlClass Class, ControlPart Part, ControlState State, Rectangle Rect, Rectangle Clip)
		{
			IntPtr hTheme = OpenThemeData(Handle, Class.ToString().ToUpper());
			if (hTheme == IntPtr.Zero)
				return;
			IntPtr hdc = g.GetHdc();
			try
			{
				RECT r = new RECT(Rect);
				RECT c = new RECT(Clip);
				DrawThemeBackground(hTheme, hdc, (int)Part, (int)State, ref r, ref c);
			}
			finally
			{
				g.ReleaseHdc(hdc);
				CloseThemeData(hTheme);
			}
		}

		/// <summary>
		/// Paints the parent's background behind Rect, so rounded theme corners show what lies
		/// behind the control.
		/// </summary>
		public static void DrawParentBackground(IntPtr Handle, Graphics g, ControlClass Class, Rectangle Rect)
		{
			IntPtr hdc = g.GetHdc();
			try
			{
				RECT r = new RECT(Rect);
				DrawThemeParentBackground(Handle, hdc, ref r);
			}
			finally
			{
				g.ReleaseHdc(hdc);
			}
		}

		public static void DrawParentBackground(IntPtr Handle, Graphics g, ControlClass Class, RectangleF Rect)
		{
			DrawParentBackground(Handle, g, Class, Rectangle.Round(Rect));
		}
	}
}
