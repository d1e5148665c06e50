/*
 * Wraps a div element and maps its nowrap and align attributes to a wrapping flag and an
 * HTMLAlignment value, using the base element's attribute calls.
 */
using System;
using HTMLAPI;

namespace Caltanex.DOM
{
	public class DivElement:Element
    {
		internal DivElement(IHTMLElement e) : base(e) {}
		
		public bool Wrap
		{
			get
			{
				object o = GetAttribute("nowrap");
				// A missing nowrap attribute is first written as nowrap=false through the setter.
				// Convert.ToBoolean(null) then gives false, so Wrap reads true.
				if (o == null) Wrap = true;
				return !Convert.ToBoolean(o);
			}
			set
			{ SetAttribute("nowrap", !value); }
		}

		public HTMLAlignment Alignment
		{
			get
			{
				object o = GetAttribute("align");
				if (o == null) return HTMLAlignment.Left;
				// The comparison is case-sensitive, so an unmatched value such as "Center" reads
				// as Left.
				switch (o.ToString())
				{
					case "center":
						return HTMLAlignment.Center;
					case "justify":
						return HTMLAlignment.Justified;
					case "right":
						return HTMLAlignment.Right;
					default:
						return HTMLAlignment.Left;
				}
			}
			set
			{
				switch (value)
				{
					// Justified needs the "justify" keyword; every other value is written as its
					// lowercased enum name, for example Center becomes "center".
					case HTMLAlignment.Justified:
						SetAttribute("align", "justify");
						break;
					default :
						SetAttribute("align", value.ToString().ToLower());
						break;
				}
					
			}
		}

    }
}
