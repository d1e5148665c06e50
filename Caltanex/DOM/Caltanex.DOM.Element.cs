/*
 * Wraps a native IHTMLElement and gives typed access to its identity, content, geometry,
 * scrolling, editability and attributes. Members cast the held interface to IHTMLElement2 or
 * IHTMLElement3 as needed. Most setters read the current value first and skip the write when it is
 * unchanged. Navigation properties such as Parent and Children build new wrappers on every read,
 * and BodyElement holds the same native object under its body interface as well.
 */
using System;
using HTMLAPI;
using System.Drawing;

namespace Caltanex.DOM
{
	public class Element
	{
		/// <summary>
		/// Internal so that InsertElement can pass another wrapper's native element straight to the
		/// native insert call.
		/// </summary>
		internal IHTMLElement e;

		#region Constructor

		internal Element(IHTMLElement e) { this.e = e; }

		#endregion Constructor


		#region Properties

		public bool Enabled
		{
			get { return !((IHTMLElement3)e).Disabled; }
			set
			{
				// Disabled is the inverse of Enabled, so a Disabled value that differs from value
				// means the requested state is already in place. For example, enabling when
				// Disabled is false returns without writing.
				if (((IHTMLElement3)e).Disabled != value)
					return;
				((IHTMLElement3)e).Disabled = !value;
			}
		}

		public EditableState Editable
		{
			get
			{
				// Any value other than the three keywords reads as False.
				switch (((IHTMLElement3)e).ContentEditable)
				{
					case "inherit":
						return EditableState.Inherited;
					case "false":
						return EditableState.False;
					case "true":
						return EditableState.True;
					default:
						return EditableState.False;
				}
			}
			set
			{
				// An enum value outside the three handled cases writes nothing.
				switch (value)
				{
					case EditableState.Inherited:
						((IHTMLElement3)e).ContentEditable = "inherit";
						break;
					case EditableState.False:
						((IHTMLElement3)e).ContentEditable = "false";
						break;
					case EditableState.True:
						((IHTMLElement3)e).ContentEditable = "true";
						break;

				}
			}
		}

		public bool MultiLine { get { return ((IHTMLElement3)e).isMultiLine; } }

		public string ID
		{
			get { return e.GetId(); }
			set
			{
				if (value == e.GetId())
					return;
				e.SetId(value);
			}
		}

		public string TagName { get { return e.GetTagName(); } }

		public string Title
		{
			get { return e.GetTitle(); }
			set
			{
				if (value == e.GetTitle())
					return;
				e.SetTitle(value);
			}
		}

		public ElementCollection Children { get { return new ElementCollection(e.GetChildren()); } }

		public ElementCollection All { get { return new ElementCollection(e.GetAll()); } }

		public string ClassName
		{
			get { return e.GetClassName() ; }
			set
			{
				if (e.GetClassName() == value)
					return;
				e.SetClassName(value);
			}
		}

		public Element Parent { get { return new Element(e.GetParentElement()); } }

		public Element OffsetParent { get { return new Element(e.GetOffsetParent()); } }

		public int OffsetLeft { get { return e.GetOffsetLeft(); } }

		public int OffsetTop { get { return e.GetOffsetTop(); } }

		/// <summary>
		/// Client height excludes borders and scrollbars; Width below uses client width the same
		/// way.
		/// </summary>
		public virtual int Height { get { return ((IHTMLElement2)e).GetClientHeight(); } }

		/// <summary>
		/// Adds the client-area left offset to the offset from the offset parent, for example
		/// offsetLeft 100 plus clientLeft 2 gives 102; Top works the same vertically.
		/// </summary>
		public int Left { get { return ((IHTMLElement2)e).GetClientLeft() + e.GetOffsetLeft(); } }

		public int Top { get { return ((IHTMLElement2)e).GetClientTop() + e.GetOffsetTop(); } }

		public Point Location { get { return new Point(Left, Top); } }

		public virtual int Width { get { return ((IHTMLElement2)e).GetClientWidth(); } }

		public Size Size { get { return new Size(Width, Height); } }

		/// <summary>
		/// Builds on Left and Width, for example Left 102 plus Width 50 gives 152; Bottom pairs Top
		/// with Height.
		/// </summary>
		public int Right { get { return Left + Width; } }

		public int Bottom { get { return Top + Height; } }

		public int ScrollHeight { get { return ((IHTMLElement2)e).GetScrollHeight(); } }

		public int ScrollWidth { get { return ((IHTMLElement2)e).GetScrollWidth(); } }

		public Size ScrollSize { get { return new Size(ScrollWidth, ScrollHeight); } }

		public Point ScrollPosition
		{
			get { return new Point(((IHTMLElement2)e).GetScrollLeft(), ((IHTMLElement2)e).GetScrollTop()); }
			set
			{
				// The write is skipped only when both coordinates already match; otherwise left is
				// set, then top.
				if (value.X == ((IHTMLElement2)e).GetScrollLeft() && value.Y == ((IHTMLElement2)e).GetScrollTop())
					return;
				((IHTMLElement2)e).SetScrollLeft(value.X);
				((IHTMLElement2)e).SetScrollTop(value.Y);
			}
		}

		public int TabIndex
		{
			get { return ((IHTMLElement2)e).GetTabIndex(); }
			set 
			{
				// Convert.ToInt16 throws OverflowException for values outside -32768 to 32767,
				// before any write takes place.
				if (((IHTMLElement2)e).GetTabIndex() == Convert.ToInt16(value))
					return;
				((IHTMLElement2)e).SetTabIndex(Convert.ToInt16(value));
			}
		}

		public string HTML
		{
			get { return e.GetInnerHTML(); }
			set 
			{
				if (e.GetInnerHTML() == value)
					return;
				e.SetInnerHTML(value);
			}
		}
		
		public string Text
		{
			get { return e.GetInnerText(); }
			set
			{
				if (e.GetInnerText() == value)
					return;
				e.SetInnerText(value);
				}
		}

		/// <summary>
		/// The source index is the element's position in the document's all collection.
		/// </summary>
		public int Index { get { return e.GetSourceIndex(); } }
		
		#endregion Properties

		#region Methods

		/// <summary>
		/// Returns the outer HTML, which includes the element's own start and end tags.
		/// </summary>
		public override string ToString() { return e.GetOuterHTML(); }

		public void Click() { e.Click();  }

		public void Focus() { ((IHTMLElement2)e).Focus(); }

		public void Blur() { ((IHTMLElement2)e).Blur(); }

		/// <summary>
		/// Each direction maps to a doScroll component string, and an unlisted value does nothing.
		/// </summary>
		public void Scroll(ScrollDirection Direction)
		{
			switch (Direction)
			{
				case ScrollDirection.ScrollDown:
					((IHTMLElement2)e).DoScroll("scrollbarDown");
					break;
				case ScrollDirection.ScrollLeft:
					((IHTMLElement2)e).DoScroll("scrollbarLeft");
					break;
				case ScrollDirection.ScrollPageDown:
					((IHTMLElement2)e).DoScroll("scrollbarPageDown");
					break;
				case ScrollDirection.ScrollPageUp:
					((IHTMLElement2)e).DoScroll("scrollbarPageUp");
					break;
				case ScrollDirection.ScrollUp:
					((IHTMLElement2)e).DoScroll("scrollbarUp");
					break;
				case ScrollDirection.ScrollRight:
					((IHTMLElement2)e).DoScroll("scrollbarRight");
					break;
				case ScrollDirection.ScrollPageLeft:
					((IHTMLElement2)e).DoScroll("scrollbarPageLeft");
					break;
				case ScrollDirection.ScrollPageRight:
					((IHTMLElement2)e).DoScroll("scrollbarPageRight");
					break;
			}
		}

		/// <summary>
		/// The parameter e hides the field, so this.e is the anchor element and e.e is the native
		/// element being inserted. Each position maps to an insertAdjacentElement keyword, and an
		/// unlisted position inserts nothing.
		/// </summary>
		public void InsertElement(InsertPositions Position, Element e)
		{
			switch (Position)
			{
				case InsertPositions.AfterBeginning:
					((IHTMLElement2)this.e).InsertAdjacentElement("afterBegin", e.e);
					break;
				case InsertPositions.AfterEnd:
					((IHTMLElement2)this.e).InsertAdjacentElement("afterEnd", e.e);
					break;
				case InsertPositions.BeforeBeginning:
					((IHTMLElement2)this.e).InsertAdjacentElement("beforeBegin", e.e);
					break;
				case InsertPositions.BeforeEnd:
					((IHTMLElement2)this.e).InsertAdjacentElement("beforeEnd", e.e);
					break;
			}
		}

		/// <summary>
		/// Delegates to the HTMLAPI helper, and the derived wrappers treat a null result as an
		/// absent attribute.
		/// </summary>
		public object GetAttribute(string Attribute)
		{
			return HTMLAPI.HTMLAPI.GetAttributeValue(e, Attribute);
		}
		
		public void SetAttribute(string Attribute, object Value)
		{
			e.SetAttribute(Attribute, Value, 0);
		}

		#endregion Methods
	}


	public class BodyElement:Element
	{
		internal IHTMLBodyElement be = null;

		/// <summary>
		/// be keeps the body interface alongside e, which the base constructor already set to the
		/// same object.
		/// </summary>
		internal BodyElement(IHTMLBodyElement be) : base((IHTMLElement)be) 
		{
			this.be = be;
			e = (IHTMLElement)be;
		}

	}
}
