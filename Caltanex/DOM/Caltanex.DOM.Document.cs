/*
 * Wraps an IHTMLDocument2 and exposes its collections, body and active element as Caltanex.DOM
 * wrappers. Each property read builds a new wrapper, and each new collection copies the document's
 * items at that moment, so repeated reads return separate objects.
 */
using HTMLAPI;

namespace Caltanex.DOM
{
	public class Document
    {
		IHTMLDocument2 pDoc = null;
		internal Document(IHTMLDocument2 ITHMLDoc)
		{ pDoc = ITHMLDoc; }

		#region Properties

		public ElementCollection Anchors { get { return new ElementCollection(pDoc.Achors); } }

		public ElementCollection Links { get { return new ElementCollection(pDoc.Links); } }

		public Element ActiveElement { get { return new Element(pDoc.ActiveElement); } }

		public BodyElement Body { get { return new BodyElement((IHTMLBodyElement)pDoc.Body); } }

		public ElementCollection All { get { return new ElementCollection(pDoc.All); } }

		public ImageElementCollection Images { get { return new ImageElementCollection(pDoc.Images); } }

		#endregion Properties

		#region Methods

		public Element CreateElement(string Name)
		{ return new Element(pDoc.CreateElement(Name)); }

		#endregion Methods
	}
}
