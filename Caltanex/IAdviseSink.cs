/*
 * Declares the COM IAdviseSink interface under its IID so a managed object can receive data, view,
 * rename, save and close notifications.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Caltanex {
	/// <summary>
	/// COM Interface for custom Drag-and-Drop.
	/// </summary>
	[Guid("0000010f-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComVisible(true)]
	public interface IAdviseSink {
		/// <summary>
		/// Methods map to vtable slots in declaration order, so reordering them breaks native
		/// calls.
		/// </summary>
		void OnDataChange([In] FORMATETC pFormatetc, [In] STGMEDIUM pStgmed);
        void OnViewChange([In, MarshalAs(UnmanagedType.U4)] int dwAspect, [In, MarshalAs(UnmanagedType.I4)] int lindex);
        void OnRename([In, MarshalAs(UnmanagedType.Interface)] UCOMIMoniker pmk);
        void OnSave();
        void OnClose();
    	}
	}
