/*
 * COM interop declarations for MSHTML elements, collections and the document, plus small enums the
 * DOM wrappers use to translate attribute values. Dual and IUnknown interfaces bind by slot
 * position, so in them the order of members is the contract and their names are not.
 * Dispinterfaces bind by DispId when they are called, so there the order does not matter but every
 * id must match the native one. Members carry no PreserveSig, so a failing HRESULT becomes an
 * exception and the last out value becomes the return value.
 */
using System;
using System.Runtime.InteropServices;

// The MSHTML interfaces the DOM wrappers (Caltanex.DOM) and DispHTMLDocument name. They served an
// HTML editor control that is not part of this suite; nothing here creates an MSHTML document.
// IHTMLElement and IHTMLElement2 are dual interfaces declared in vtable order up to the last
// member the wrappers call (put_ before get_, unused slots typed object); the others are
// dispinterfaces reached by DispId, like DispHTMLDocument.
namespace HTMLAPI
{
	/// <summary>
	/// Every declared method fills one vtable slot after those of IDispatch; inserting, removing or
	/// reordering a member shifts every later slot and calls a different native method.
	/// </summary>
	[ComImport, Guid("3050F1FF-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IHTMLElement
	{
		/// <summary>
		/// The attribute value crosses as a VARIANT, so strings, numbers and booleans all travel
		/// through the same object parameter.
		/// </summary>
		void SetAttribute(string strAttributeName, object AttributeValue, int lFlags);
		/// <summary>
		/// The out parameter and a return value would marshal to the same trailing VARIANT pointer,
		/// so either form fits this slot.
		/// </summary>
		void GetAttribute(string strAttributeName, int lFlags, out object AttributeValue);
		bool RemoveAttribute(string strAttributeName, int lFlags);
		/// <summary>
		/// Two declarations on one line are still two slots: the put_ accessor first, then the get_
		/// accessor of the same property.
		/// </summary>
		void SetClassName(string p); string GetClassName();
		void SetId(string p); string GetId();
		string GetTagName();
		IHTMLElement GetParentElement();
		object GetStyle();
		void SetOnhelp(object p); object GetOnhelp();
		void SetOnclick(object p); object GetOnclick();
		void SetOndblclick(object p); object GetOndblclick();
		void SetOnkeydown(object p); object GetOnkeydown();
		void SetOnkeyup(object p); object GetOnkeyup();
		void SetOnkeypress(object p); object GetOnkeypress();
		void SetOnmouseout(object p); object GetOnmouseout();
		void SetOnmouseover(object p); object GetOnmouseover();
		void SetOnmousemove(object p); object GetOnmousemove();
		void SetOnmousedown(object p); object GetOnmousedown();
		void SetOnmouseup(object p); object GetOnmouseup();
		/// <summary>
		/// Marshalled as IDispatch, the caller gets a late-bound object that can be cast to
		/// IHTMLDocument2 and reached by DispId.
		/// </summary>
		[return: MarshalAs(UnmanagedType.IDispatch)] object GetDocument();
		void SetTitle(string p); string GetTitle();
		void SetLanguage(string p); string GetLanguage();
		void SetOnselectstart(object p); object GetOnselectstart();
		void ScrollIntoView(object varargStart);
		bool Contains(IHTMLElement pChild);
		int GetSourceIndex();
		object GetRecordNumber();
		void SetLang(string p); string GetLang();
		int GetOffsetLeft();
		int GetOffsetTop();
		int GetOffsetWidth();
		int GetOffsetHeight();
		IHTMLElement GetOffsetParent();
		void SetInnerHTML(string p); string GetInnerHTML();
		void SetInnerText(string p); string GetInnerText();
		void SetOuterHTML(string p); string GetOuterHTML();
		void SetOuterText(string p); string GetOuterText();
		void InsertAdjacentHTML(string where, string html);
		void InsertAdjacentText(string where, string text);
		IHTMLElement GetParentTextEdit();
		bool GetIsTextEdit();
		void Click();
		object GetFilters();
		void SetOndragstart(object p); object GetOndragstart();
		/// <summary>
		/// The lower-case name has no effect on the binding; only the position of the slot does.
		/// </summary>
		string toString();
		void SetOnbeforeupdate(object p); object GetOnbeforeupdate();
		void SetOnafterupdate(object p); object GetOnafterupdate();
		void SetOnerrorupdate(object p); object GetOnerrorupdate();
		void SetOnrowexit(object p); object GetOnrowexit();
		void SetOnrowenter(object p); object GetOnrowenter();
		void SetOndatasetchanged(object p); object GetOndatasetchanged();
		void SetOndataavailable(object p); object GetOndataavailable();
		void SetOndatasetcomplete(object p); object GetOndatasetcomplete();
		void SetOnfilterchange(object p); object GetOnfilterchange();
		/// <summary>
		/// The children and all collections come back as the dispinterface below, so their Length
		/// and Item are reached by DispId even though this interface is vtable-bound.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Interface)] IHTMLElementCollection GetChildren();
		[return: MarshalAs(UnmanagedType.Interface)] IHTMLElementCollection GetAll();
	}

	/// <summary>
	/// A separate interface obtained by casting an element object, which queries for this GUID; its
	/// slot numbering starts again after IDispatch and is independent of IHTMLElement.
	/// </summary>
	[ComImport, Guid("3050F434-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IHTMLElement2
	{
		string GetScopeName();
		void SetCapture(bool containerCapture);
		void ReleaseCapture();
		void SetOnlosecapture(object p); object GetOnlosecapture();
		string ComponentFromPoint(int x, int y);
		void DoScroll(object component);
		void SetOnscroll(object p); object GetOnscroll();
		void SetOndrag(object p); object GetOndrag();
		void SetOndragend(object p); object GetOndragend();
		void SetOndragenter(object p); object GetOndragenter();
		void SetOndragover(object p); object GetOndragover();
		void SetOndragleave(object p); object GetOndragleave();
		void SetOndrop(object p); object GetOndrop();
		void SetOnbeforecut(object p); object GetOnbeforecut();
		void SetOncut(object p); object GetOncut();
		void SetOnbeforecopy(object p); object GetOnbeforecopy();
		void SetOncopy(object p); object GetOncopy();
		void SetOnbeforepaste(object p); object GetOnbeforepaste();
		void SetOnpaste(object p); object GetOnpaste();
		object GetCurrentStyle();
		void SetOnpropertychange(object p); object GetOnpropertychange();
		object GetClientRects();
		object GetBoundingClientRect();
		void SetExpression(string propname, string expression, string language);
		object GetExpression(string propname);
		bool RemoveExpression(string propname);
		/// <summary>
		/// The native tabIndex property is a 16-bit short, so the slot takes short and not int.
		/// </summary>
		void SetTabIndex(short p); short GetTabIndex();
		void Focus();
		void SetAccessKey(string p); string GetAccessKey();
		void SetOnblur(object p); object GetOnblur();
		void SetOnfocus(object p); object GetOnfocus();
		void SetOnresize(object p); object GetOnresize();
		void Blur();
		void AddFilter([MarshalAs(UnmanagedType.IUnknown)] object pUnk);
		void RemoveFilter([MarshalAs(UnmanagedType.IUnknown)] object pUnk);
		int GetClientHeight();
		int GetClientWidth();
		int GetClientTop();
		int GetClientLeft();
		/// <summary>
		/// The handler object is passed as IDispatch, and the bool comes back from the native
		/// result.
		/// </summary>
		bool AttachEvent(string ev, [MarshalAs(UnmanagedType.IDispatch)] object pdisp);
		void DetachEvent(string ev, [MarshalAs(UnmanagedType.IDispatch)] object pdisp);
		object GetReadyState();
		void SetOnreadystatechange(object p); object GetOnreadystatechange();
		void SetOnrowsdelete(object p); object GetOnrowsdelete();
		void SetOnrowsinserted(object p); object GetOnrowsinserted();
		void SetOncellchange(object p); object GetOncellchange();
		void SetDir(string p); string GetDir();
		[return: MarshalAs(UnmanagedType.IDispatch)] object CreateControlRange();
		int GetScrollHeight();
		int GetScrollWidth();
		void SetScrollTop(int p); int GetScrollTop();
		void SetScrollLeft(int p); int GetScrollLeft();
		void ClearAttributes();
		void MergeAttributes(IHTMLElement mergeThis);
		void SetOncontextmenu(object p); object GetOncontextmenu();
		/// <summary>
		/// The last member the wrappers call; no slots past it are declared, so nothing beyond it
		/// can be called through this interface.
		/// </summary>
		IHTMLElement InsertAdjacentElement(string where, IHTMLElement insertedElement);
	}

	/// <summary>
	/// Only three properties are declared, and each is bound by its DispId alone, so this list need
	/// not follow any native order.
	/// </summary>
	[ComImport, Guid("3050F673-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IHTMLElement3
	{
		[DispId(-2147417015)] bool isMultiLine { get; }
		/// <summary>
		/// A get and a set of one property share one DispId and differ only in the invoke flag.
		/// </summary>
		[DispId(-2147412950)] string ContentEditable { get; set; }
		[DispId(-2147418036)] bool Disabled { get; set; }
	}

	[ComImport, Guid("3050F21F-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IHTMLElementCollection
	{
		/// <summary>
		/// Length and Item are invoked by DispId, so the collection works no matter which interface
		/// produced it.
		/// </summary>
		[DispId(1500)] int Length { get; set; }
		/// <summary>
		/// DispId 0 is the default member, and its VARIANT argument lets either an integer index or
		/// a string name be passed.
		/// </summary>
		[DispId(0)] object Item(object name);
	}

	/// <summary>
	/// The document members the DOM wrapper reads; the DispIds are those of DispHTMLDocument.
	/// </summary>
	[ComImport, Guid("332C4425-26CB-11D0-B483-00C04FD90119"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IHTMLDocument2
	{
		/// <summary>
		/// The property names are not sent to the document; only the DispIds pick the member that
		/// is invoked.
		/// </summary>
		[DispId(1003)] IHTMLElementCollection All { get; }
		[DispId(1004)] IHTMLElement Body { get; }
		[DispId(1005)] IHTMLElement ActiveElement { get; }
		[DispId(1007)] IHTMLElementCollection Achors { get; }
		[DispId(1009)] IHTMLElementCollection Links { get; }
		[DispId(1011)] IHTMLElementCollection Images { get; }
		/// <summary>
		/// The new element comes back typed as IHTMLElement; reaching IHTMLElement2 or
		/// IHTMLElement3 on it needs a further cast.
		/// </summary>
		[DispId(1067)] IHTMLElement CreateElement(string eTag);
	}

	// Interfaces DispHTMLDocument returns; their members are not used.
	[ComImport, Guid("3050F5DA-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IHTMLDOMNode { }
	/// <summary>
	/// With no members declared, a cast to one of these only proves that the object supports the
	/// GUID; anything more has to go through another interface or late binding.
	/// </summary>
	[ComImport, Guid("3050F1D8-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IHTMLBodyElement { }
	[ComImport, Guid("332C4427-26CB-11D0-B483-00C04FD90119"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IHTMLWindow2 { }
	[ComImport, Guid("3050F2E3-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IHTMLStyleSheet { }
	[ComImport, Guid("3050F37E-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IHTMLStyleSheetsCollection { }
	[ComImport, Guid("3050F25A-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IHTMLSelectionObject { }
	[ComImport, Guid("3050F32D-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IHTMLEventObj { }
	[ComImport, Guid("3050F80D-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IHTMLDOMImplementation { }
	[ComImport, Guid("3050F4B0-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IHTMLDOMAttribute { }

	/// <summary>
	/// The editor calls its host while an element is moved or resized, so the host can adjust
	/// the new rectangle (CSnap).
	/// </summary>
	[ComImport, Guid("3050F6A0-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IHTMLEditHost
	{
		/// <summary>
		/// The rectangle is passed by reference, so whatever the host writes into prcNew is the
		/// rectangle the editor goes on with; eHandle says which handle is being dragged.
		/// </summary>
		void SnapRect(IHTMLElement pIElement, ref Caltanex.RECT prcNew, HTMLEnums.ELEMENT_CORNER eHandle);
	}

	/// <summary>
	/// The class holds no members of its own and only gives the nested enum a qualified name.
	/// </summary>
	public class HTMLEnums
	{
		/// <summary>
		/// The handle being dragged when an element is resized.
		/// </summary>
		public enum ELEMENT_CORNER
		{
			/// <summary>
			/// The explicit numbers matter because the value crosses COM as a plain integer in
			/// SnapRect and must match the native numbering.
			/// </summary>
			ELEMENT_CORNER_NONE = 0,
			ELEMENT_CORNER_TOP = 1,
			ELEMENT_CORNER_LEFT = 2,
			ELEMENT_CORNER_BOTTOM = 3,
			ELEMENT_CORNER_RIGHT = 4,
			ELEMENT_CORNER_TOPLEFT = 5,
			ELEMENT_CORNER_TOPRIGHT = 6,
			ELEMENT_CORNER_BOTTOMLEFT = 7,
			ELEMENT_CORNER_BOTTOMRIGHT = 8
		}
	}
}

namespace Caltanex
{
	/// <summary>
	/// Values of the align attribute of an image; the name in lower case is the attribute value.
	/// </summary>
	public enum ImageAlignment { Left, Right, Top, TextTop, Middle, AbsMiddle, BaseLine, Bottom, AbsBottom }

	/// <summary>
	/// Values of the align attribute of a block; Justified is written as "justify".
	/// </summary>
	public enum HTMLAlignment { Left, Center, Right, Justified }

	/// <summary>
	/// The scroll-bar actions an element can be scrolled by.
	/// </summary>
	public enum ScrollDirection { ScrollUp, ScrollDown, ScrollLeft, ScrollRight, ScrollPageUp, ScrollPageDown, ScrollPageLeft, ScrollPageRight }

	/// <summary>
	/// The contentEditable state of an element.
	/// </summary>
	public enum EditableState { Inherited, False, True }
}

namespace Caltanex.Custom.Controls
{
	/// <summary>
	/// The readyState of an HTML document, from first load to complete.
	/// </summary>
	public enum ReadyStates { Uninitialized, Loading, Loaded, Interactive, Complete }
}
