using System;
using System.Runtime.InteropServices;

namespace Caltanex {
	/// <summary>
	/// COM interface for MS Mshtml.dll
	/// </summary>
	[ComImport,
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
	Guid("C4D244B0-D43E-11CF-893B-00AA00BDCE1A"),
	ComVisible(true)]
	internal interface IDocHostShowUI {
		/// <summary>
		/// For register some custom messages box.
		/// </summary>
		[PreserveSig]
		[return: MarshalAs(UnmanagedType.I4)]
		int	ShowMessage(
			[In] IntPtr hwnd,
			[In, 
			MarshalAs(UnmanagedType.LPWStr)] string lpStrText,
			[In, 
			MarshalAs(UnmanagedType.LPWStr)]	string lpstrCaption, 
			[In]	uint dwType, 
			[In, 
			MarshalAs(UnmanagedType.LPWStr)] string lpStrHelpFile, 
			[In] uint dwHelpContext, 
			[Out]	IntPtr lpresult);

		/// <summary>
		/// For register help messages box.
		/// </summary>
		[PreserveSig]
		[return: MarshalAs(UnmanagedType.I4)]
		int	ShowHelp([In]	IntPtr hwnd, 
			[In, MarshalAs(UnmanagedType.LPWStr)]	string	lpHelpFile, 
			[In]	uint uCommand, 
			[In]	uint dwData, 
			[In]	POINT ptMouse, 
			[Out, MarshalAs(UnmanagedType.IDispatch)] object pDispatchObjectHit);
		}
	}
