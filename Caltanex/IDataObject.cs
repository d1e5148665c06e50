using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Caltanex {
	/// <summary>
	/// COM IDataObject for adding drag and drop capabilities.
	/// </summary>
	[ComImport, 
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
	Guid("0000010E-0000-0000-C000-000000000046")/*IID_IDataObject*/
	]

	public interface IDataObject
	{
	/// <summary>
	/// Methods are declared in vtable order, so reordering or dropping one breaks every call after
	/// it.
	/// </summary>
	[PreserveSig]int GetData(ref FORMATETC pformatetcIn, ref STGMEDIUM pmedium);
	[PreserveSig]void GetDataHere (ref FORMATETC pformatetc, ref STGMEDIUM pmedium);
	[PreserveSig]int QueryGetData (ref FORMATETC pformatetc);
	[PreserveSig]void GetCanonicalFormatEtc (ref FORMATETC pformatectIn, ref FORMATETC pformatetcOut);
	[PreserveSig]void SetData (ref FORMATETC pformatetc, ref STGMEDIUM pmedium, [ComAliasName("olelib.BOOL")] int fRelease);
	/// <summary>
	/// The HRESULT is checked by the runtime, so a failure throws and the interface pointer is
	/// returned from the out parameter.
	/// </summary>
	[return: MarshalAs(UnmanagedType.Interface)]IEnumFORMATETC EnumFormatEtc (DATADIR dwDirection);
	[PreserveSig]void DAdvise (ref FORMATETC pformatetc, int ADVF, int pAdvSink, ref int pdwConnection);
	[PreserveSig]void DUnadvise (int dwConnection);
	[PreserveSig]void EnumDAdvise (ref int pIEnumAdvise);
	}
	}
