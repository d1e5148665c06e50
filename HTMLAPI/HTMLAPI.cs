/*
 * Reads element attributes and describes an MSHTML document to .NET through COM interop.
 * GetAttributeValue asks an IHTMLElement for a named attribute and hands back whatever the COM
 * call returned, boxed as object. DispHTMLDocument is a dispatch-only view of the document: its
 * properties, event-handler slots and methods. Every call on it goes through IDispatch and is
 * matched by DispId, not by member order. It is used by casting a live COM document object to the
 * interface, since a ComImport interface cannot be created with new.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Resources;

namespace HTMLAPI
{
	/// <summary>
	/// Declares the MSHTML interop interfaces
	/// </summary>
	[System.CLSCompliant(false)]
	public partial class HTMLAPI 
	{
		/// <summary>
		/// Returns the attribute's value exactly as MSHTML supplied it. That may be a string, a
		/// number, a bool or an empty variant, so callers must test the type before casting.
		/// Passing a null element fails on the call itself.
		/// </summary>
		internal static object GetAttributeValue ( IHTMLElement e, string Attribute )
		{
			object value = null;

			// Passes 0 as the flags argument. The result comes back only through the out
			// parameter; the call's own return is not examined here.
			e.GetAttribute ( Attribute, 0, out value);

			return value;
		}
		#region MSHTML Interop interface
		/// <summary>
		/// The Guid names the MSHTML document dispinterface, and InterfaceIsIDispatch makes the
		/// runtime invoke members by their DispId. Each DispId must equal the one MSHTML publishes,
		/// or the call reaches the wrong member or fails at run time. Declaration order carries no
		/// meaning, which is why members here are unsorted.
		/// </summary>
		[ComImport]
		[Guid("3050f55f-98b5-11cf-bb82-00aa00bdce0b")]
		[InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch)]
		public interface DispHTMLDocument
		{			
			/// <summary>
			/// Properties marked as events are handler slots. Assigning a COM-visible object sets
			/// the handler, and assigning null clears it. attachEvent further down adds handlers
			/// without replacing the one held here.
			/// </summary>
			[DispId(-2147412044)]
			object onstop {get; set;}		
			[DispId(1033)]
			string defaultCharset				{get; set;}
			[DispId(-2147412075)]
			object onselectstart				{get; set;} /* event */
			[DispId(1025)]
			string URL							{get; set;}
			[DispId(1091)]
			object namespaces					{get;} /*IHTMLNamespaceCollection*/			
			[DispId(-2147412093)]
			object onrowenter					{get; set;} /* event */
			[DispId(1005)]
			IHTMLElement activeElement			{get;} /*IHTMLElement*/
			[DispId(-2147412047)]
			object oncontextmenu				{get; set;} /* event */			
			[DispId(1078)]
			IHTMLDocument2 parentDocument		{get;}
			[DispId(1098)]
			IHTMLDOMNode doctype				{get;} /*IHTMLDOMNode*/
			[DispId(-2147412036)]
			object onmousewheel					{get; set;} /* event */			
			/// <summary>
			/// The color properties are variants, so they accept either a color name or a numeric
			/// value. Reading one back may return a different form from the one written.
			/// </summary>
			[DispId(1024)]
			object linkColor					{get; set;}/*variant*/
			[DispId(1022)]
			object alinkColor					{get; set;}/*variant*/
			[DispId(-2147412049)]
			object onrowsinserted				{get; set;} /* event */
			[DispId(1001)]
			object Script						{get;}/*IDispatch*/
			[DispId(-2147412110)]
			object onmousedown					{get; set;} /* event */
			[DispId(1019)]
			IHTMLElementCollection frames		{get;} /*IHTMLElementCollection*/	
			[DispId(-2147412103)]
			object ondblclick					{get; set;} /* event */
			[DispId(-2147417033)]
			IHTMLDOMNode nextSibling			{get;} /*IHTMLDOMNode*/
			[DispId(-2147417036)]
			IHTMLDOMNode firstChild				{get;} /*IHTMLDOMNode*/			
			[DispId(-2147412091)]
			object onbeforeupdate				{get; set;} /* event */
			[DispId(1011)]
			IHTMLElementCollection images		{get;} /*IHTMLElementCollection*/
			[DispId(1029)]
			string domain						{get; set;}
			[DispId(-2147412022)]
			object onbeforeactivate				{get; set;} /* event */
			[DispId(1102)]
			string compatMode					{get;}
			[DispId(-2147417037)]
			object nodeValue					{get; set;}/*variant*/
			[DispId(-2147412109)]
			object onmouseup					{get; set;} /* event */
			[DispId(-2147412099)]
			object onhelp						{get; set;} /* event */			
			[DispId(-2147412035)]
			object onbeforedeactivate			{get; set;} /* event */
			[DispId(-2147412111)]
			object onmouseout					{get; set;} /* event */
			[DispId(-2147412094)]
			object onrowexit					{get; set;} /* event */
			[DispId(1017)]
			IHTMLSelectionObject selection		{get;}/*IHTMLSelectionObject*/
			[DispId(1023)]
			object vlinkColor					{get; set;}/*variant*/
			[DispId(-2147412020)]
			object onfocusout					{get; set;} /* event */			
			[DispId(-2147412021)]
			object onfocusin					{get; set;} /* event */
			[DispId(-2147417063)]
			object childNodes					{get;} /*IDispatch to DOMNodeCollection*/
			[DispId(-2147412104)]
			object onclick						{get; set;} /* event */
			[DispId(-2147412065)]
			object onpropertychange				{get; set;} /* event */
			[DispId(-2147417062)]
			object attributes					{get;} /*IDispatch to DOMAttributeCollection*/
			[DispId(1032)]
			string charset						{get; set;}			
			[DispId(1041)]
			string mimeType                     {get;}			
			[DispId(1018)]
			string readyState					{get;}			
			[DispId(-2147412090)]
			object onafterupdate				{get; set;} /* event */
			[DispId(-2147417065)]
			IHTMLDOMNode parentNode				{get;} /*IHTMLDOMNode*/
			[DispId(1077)]
			string uniqueID						{get;}
			[DispId(1004)] 
			IHTMLElement body					{get;}/*IHTMLElement*/
			/// <summary>
			/// VB_BOOL values arrive as VARIANT_BOOL through IDispatch, and the interop layer
			/// converts them to and from the .NET bool.
			/// </summary>
			[DispId(1031)]
			bool expando						{get; set;}/*VB_BOOL*/
			[DispId(-501)]
			object bgColor						{get; set;}/*variant*/
			[DispId(1045)]
			string fileUpdatedDate				{get;}
			/// <summary>
			/// designMode takes and returns strings such as "On" and "Off", not a bool. Switching
			/// it on makes the document editable, which is what execCommand editing commands act
			/// on.
			/// </summary>
			[DispId(1014)]
			string designMode					{get; set;}
			[DispId(-2147412108)]
			object onmousemove					{get; set;} /* event */
			[DispId(-2147412043)]
			object onbeforeeditfocus			{get; set;} /* event */
			[DispId(-2147412107)]
			object onkeydown					{get; set;} /* event */
			[DispId(1079)]
			bool enableDownload					{get; set;}/*VB_BOOL*/
			[DispId(1099)]
			IHTMLDOMImplementation implementation {get;}/*IHTMLDOMImplementation*/
			[DispId(1043)]
			string fileCreatedDate				{get;}
			/// <summary>
			/// all returns every element in the document as one collection, so walking it on a
			/// large page touches many COM objects.
			/// </summary>
			[DispId(1003)]
			IHTMLElementCollection all			{get;} /*IHTMLElementCollection*/
			[DispId(1030)]
			string cookie						{get; set;}			
			[DispId(-2147412025)]
			object onactivate					{get; set;} /* event */
			[DispId(-2147412032)]
			object onselectionchange			{get; set;} /* event */ 
			[DispId(1027)]
			string referrer						{get;}
			[DispId(-2147412024)]
			object ondeactivate					{get; set;} /* event */
			[DispId(1012)]
			string title						{get; set;}
			[DispId(-2147412074)]
			object onerrorupdate				{get; set;} /* event */
			[DispId(-2147412995)]
			string dir							{get; set;}
			[DispId(1080)]
			string baseUrl						{get; set;}
			[DispId(-2147412087)]
			object onreadystatechange			{get; set;} /* event */ 
			[DispId(-2147412033)]
			object oncontrolselect				{get; set;} /* event */ 
			[DispId(1044)]
			string fileModifiedDate				{get;}
			[DispId(-2147412071)]
			object ondataavailable				{get; set;} /* event */			
			[DispId(1021)]
			IHTMLElementCollection plugins		{get;} /*IHTMLElementCollection*/
			[DispId(1048)]
			string nameProp						{get;}
			[DispId(1034)]
			IHTMLWindow2 parentWindow			{get;} /*IHTMLWindow2*/
			[DispId(1013)]
			IHTMLElementCollection scripts		{get;}/*IHTMLElementCollection*/
			[DispId(1047)]
			string protocol						{get;}			
			[DispId(-2147417066)]
			int nodeType						{get;}			
			[DispId(-2147416999)]
			object ownerDocument				{get;}/* no data type*/
			[DispId(1093)]
			string media						{get; set;}			
			[DispId(1008)]
			IHTMLElementCollection applets		{get;} /*IHTMLElementCollection*/
			[DispId(-2147417038)]
			string nodeName						{get;}
			[DispId(-2147412105)]
			object onkeypress					{get; set;} /* event */
			[DispId(-2147412048)]
			object oncellchange					{get; set;} /* event */
			[DispId(-2147412070)]
			object ondatasetcomplete			{get; set;} /* event */				
			[DispId(-2147412077)]
			object ondragstart					{get; set;} /* event */
			[DispId(-2147412112)]
			object onmouseover					{get; set;} /* event */
			[DispId(1015)]
			IHTMLElementCollection embeds		{get;} /*IHTMLElementCollection*/
			[DispId(1007)]
			IHTMLElementCollection anchors		{get;} /*IHTMLElementCollection*/
			[DispId(-2147417035)]
			IHTMLDOMNode lastChild				{get;} /*IHTMLDOMNode*/			
			[DispId(-2147412050)]
			object onrowsdelete					{get; set;} /* event */
			[DispId(1082)]
			bool inheritStyleSheets				{get; set;}/*VB_BOOL*/			
			[DispId(-2147412106)]
			object onkeyup						{get; set;} /* event */
			[DispId(-2147413110)]
			object fgColor						{get; set;}/*variant*/
			[DispId(1097)]
			string URLUnencoded					{get;}
			[DispId(-2147412072)]
			object ondatasetchanged				{get; set;} /* event */			
			[DispId(1046)]
			string security						{get;}			
			[DispId(-2147417034)]
			IHTMLDOMNode previousSibling		{get;} /*IHTMLDOMNode*/
			[DispId(1009)]
			IHTMLElementCollection links		{get;} /*IHTMLElementCollection*/
			[DispId(1069)]
			IHTMLStyleSheetsCollection styleSheets	{get;} /*IHTMLStyleSheetsCollection*/
			[DispId(1075)]
			IHTMLElement documentElement		{get;} /*IHTMLElement*/
			[DispId(1028)]
			string lastModified					{get;}			
			[DispId(1010)]
			IHTMLElementCollection forms		{get;} /*IHTMLElementCollection*/			
			[DispId(1042)]
			string fileSize						{get;}			
			
			/// <summary>
			/// write takes an object array, which marshals to a SAFEARRAY of VARIANTs. Each element
			/// is written as text in order, so a single string must still be wrapped in a
			/// one-element array.
			/// </summary>
			[DispId(1054)]
			void write(object[] psarray);			
			[DispId(1055)]
			void writeln(object[] psarray);			
			/// <summary>
			/// Writing a page needs three steps in order: open, then write or writeln, then close.
			/// open returns an IDispatch, passed back here as a plain object.
			/// </summary>
			[DispId(1056)]
			object open(string url, object name, object features, object replace);/*IDispatch*/			
			/// <summary>
			/// Until close runs, the document is left in its loading state, and content written so
			/// far may not be rendered.
			/// </summary>
			[DispId(1057)]
			void close();			
			[DispId(1058)]
			void clear();			
			[DispId(1059)]
			bool queryCommandSupported(string cmdID);			
			[DispId(1060)]
			bool queryCommandEnabled(string cmdID);			
			[DispId(1061)]
			bool queryCommandState(string cmdID);			
			[DispId(1062)]
			bool queryCommandIndeterm(string cmdID);			
			[DispId(1063)]
			string queryCommandText(string cmdID);			
			[DispId(1064)]
			object queryCommandValue(string cmdID);			
			/// <summary>
			/// cmdID is an MSHTML command name. Before calling, queryCommandSupported and
			/// queryCommandEnabled can confirm the command exists and is usable in the current
			/// state. The bool result reports whether the command ran.
			/// </summary>
			[DispId(1065)]
			bool execCommand(string cmdID, bool showUI, object value);			
			[DispId(1066)]
			bool execCommandShowHelp(string cmdID);			
			[DispId(1067)]
			IHTMLElement createElement(string eTag);			
			[DispId(1068)]
			IHTMLElement elementFromPoint(int x, int y);			
			[DispId(1070)]
			string toString();			
			[DispId(1071)]
			IHTMLStyleSheet createStyleSheet(string bstrHref, int lIndex);/*IDispatch*/			
			[DispId(1072)]
			void releaseCapture();			
			[DispId(1073)]
			void recalc(bool fForce);			
			[DispId(1074)]
			IHTMLDOMNode createTextNode(string text);/*IHTMLDOMNode*/			
			/// <summary>
			/// The handler is an IDispatch object that MSHTML invokes when the named event fires.
			/// The same object must be passed to detachEvent to remove it. The bool result says
			/// whether attaching succeeded.
			/// </summary>
			[DispId(-2147417605)]
			bool attachEvent(string Event, object pDisp);			
			[DispId(-2147417604)]
			void detachEvent(string Event, object pDisp);			
			[DispId(1076)]
			IHTMLDocument2 createDocumentFragment();/*IHTMLDocument2*/
			[DispId(1086)]
			IHTMLElementCollection getElementsByName(string v);			
			/// <summary>
			/// getElementById returns a single element, or null when no element carries that id.
			/// </summary>
			[DispId(1088)]
			IHTMLElement getElementById(string v);			
			[DispId(1087)]
			IHTMLElementCollection getElementsByTagName(string v);			
			[DispId(1089)]
			void focus();			
			[DispId(1090)]
			bool hasFocus();			
			[DispId(1092)]
			IHTMLDocument2 createDocumentFromUrl(string bstrUrl, string bstrOptions);			
			[DispId(1094)]
			IHTMLEventObj createEventObject(object pvarEventObject);			
			[DispId(1095)]
			bool fireEvent(string bstrEventName, object pvarEventObject);			
			[DispId(1100)]
			IHTMLDOMAttribute createAttribute(string bstrattrName);			
			[DispId(1101)]
			IHTMLDOMNode createComment(string bstrdata); /*IHTMLDOMNode*/
			[DispId(-2147417064)]
			bool hasChildNodes();			
			/// <summary>
			/// refChild is a variant, so it can hold a node or be empty. When it is null, the new
			/// child is appended after the last existing child, as in the standard DOM.
			/// </summary>
			[DispId(-2147417061)]
			IHTMLDOMNode insertBefore(IHTMLDOMNode newChild, object refChild);		/*IHTMLDOMNode */	
			[DispId(-2147417060)]
			IHTMLDOMNode removeChild(IHTMLDOMNode oldChild); /*IHTMLDOMNode*/			
			[DispId(-2147417059)]
			IHTMLDOMNode replaceChild(IHTMLDOMNode newChild, IHTMLDOMNode oldChild); /*IHTMLDOMNode*/
			[DispId(-2147417051)]
			IHTMLDOMNode cloneNode(bool fDeep);	/*IHTMLDOMNode*/			
			/// <summary>
			/// removeNode is an MSHTML extension. fDeep decides whether the node's children are
			/// removed with it or kept in its place.
			/// </summary>
			[DispId(-2147417046)]
			IHTMLDOMNode removeNode(bool fDeep);/*IHTMLDOMNode */			
			[DispId(-2147417044)]
			IHTMLDOMNode swapNode(IHTMLDOMNode otherNode);/*IHTMLDOMNode */	
			[DispId(-2147417045)]
			IHTMLDOMNode replaceNode(IHTMLDOMNode replacement);/*IHTMLDOMNode */
			/// <summary>
			/// appendChild returns the appended node. A node that already sits elsewhere in the
			/// tree is moved, not copied.
			/// </summary>
			[DispId(-2147417039)]
			IHTMLDOMNode appendChild(IHTMLDOMNode newChild);/*IHTMLDOMNode */
		}
		#endregion

		
	}
}
