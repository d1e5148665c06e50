/*
 * Copies a native element collection into a read-only list when constructed, then hands out fresh
 * Element wrappers by position or by id. Items are copied once, so later changes to the document
 * are not reflected. ImageElementCollection reuses the same copied list but returns ImageElement
 * wrappers.
 */
using System;
using HTMLAPI;
using System.Collections;


namespace Caltanex.DOM
{
	public class ElementCollection : ReadOnlyCollectionBase
	{
		private IHTMLElementCollection pec;
		internal ElementCollection(IHTMLElementCollection ec)
		{
			pec = ec;
			// Copies items 0 to Length-1 by index, and later reads never go back to pec.
			for (int i = 0; i < pec.Length; i++)
				InnerList.Add(pec.Item(i));
		}
        
		public virtual Element this[int Item] 
		{
			get 
			{
				if (Item < 0 || Item >= InnerList.Count)
					throw new ArgumentOutOfRangeException("The Item must be >= 0 and < the length of the collection.");
					return new Element((IHTMLElement)InnerList[Item]);
			}
		}

		public virtual Element this[string Item] 
		{
			get 
			{
				// Ids are compared case-insensitively by lowercasing both sides. The first match
				// wins, and no match throws instead of returning null.
				for (int i = 0; i < InnerList.Count; i++)
					if (((IHTMLElement)InnerList[i]).GetId().ToLower() == Item.ToLower())
						return new Element((IHTMLElement)InnerList[i]);
						throw new ArgumentOutOfRangeException("The Element specified does not exist in the current collection.");
			}
		}
	}

	public class ImageElementCollection: ElementCollection
	{
		internal ImageElementCollection(IHTMLElementCollection ec):base(ec)	{}
		/// <summary>
		/// There is no explicit range check here, so bounds are enforced by the inner list's own
		/// indexer.
		/// </summary>
		public new ImageElement this[int Item] { get { return new ImageElement((IHTMLElement)InnerList[Item]); } }
		public new ImageElement this[string Item] 
		{
			get 
			{
				for (int i = 0; i < InnerList.Count; i++)
					if (((IHTMLElement)InnerList[i]).GetId().ToLower() == Item.ToLower())
						return new ImageElement((IHTMLElement)InnerList[i]);
						throw new ArgumentOutOfRangeException("The Element specified does not exist in the current collection.");
			}
		}
	}
}
