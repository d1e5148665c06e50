/*
 * Wraps an img element and reads or writes its HTML attributes as typed values. Getters fetch each
 * attribute through the base GetAttribute and fall back to a default when it is missing: Left,
 * empty text, zero, true, or the base client size. Height and Width hide the base members, so the
 * attribute value is used only when the object is typed as ImageElement.
 */
using System;
using HTMLAPI;
using System.Drawing;

namespace Caltanex.DOM
{
	public class ImageElement:Element
    {
		internal ImageElement(IHTMLElement e) : base(e) {}

		#region Properties

		public ImageAlignment Alignment
		{
			get
			{
				object o = GetAttribute("align");
				if (o != null)
				{
					// Matching ignores case, and a missing or unrecognised value, including
					// "left", reads as Left.
					switch (o.ToString().ToLower())
					{
						case "absbottom":
							return ImageAlignment.AbsBottom;
						case "absmiddle":
							return ImageAlignment.AbsMiddle;
						case "baseline":
							return ImageAlignment.BaseLine;
						case "bottom":
							return ImageAlignment.Bottom;
						case "middle":
							return ImageAlignment.Middle;
						case "right":
							return ImageAlignment.Right;
						case "texttop":
							return ImageAlignment.TextTop;
						case "top":
							return ImageAlignment.Top;
					}
				}
				return ImageAlignment.Left;
			}
			set
			{ SetAttribute("align", value.ToString().ToLower()); }
		}

		public string AltText
		{
			get
			{
				object o = GetAttribute("alt");
				if (o == null) return String.Empty;
				return o.ToString();
			}
			set
			{ SetAttribute("alt", value); }
		}

		public int BorderWidth
		{
			get
			{
				object o = GetAttribute("border");
				if (o == null) return 0;
				// Convert.ToInt32 throws FormatException if the attribute holds non-numeric text.
				return Convert.ToInt32(o);
			}
			set
			{ SetAttribute("border", value); }
		}
		
		public bool Complete
		{
			get
			{
				object o = GetAttribute("complete");
				if (o == null) return true;
				return Convert.ToBoolean(o);
			}
		}

		public string URL
		{
			get
			{
				object o = GetAttribute("href");
				if (o == null) return String.Empty;
				return o.ToString();
			}
		}

		/// <summary>
		/// Packs horizontal and vertical spacing into one Size, with hspace as Width and vspace as
		/// Height; each missing attribute counts as 0.
		/// </summary>
		public Size Space
		{
			get
			{
				int width = 0;
				int height = 0;
				object o = GetAttribute("hspace");
				if (o != null)
					width = Convert.ToInt32(o);
				o = GetAttribute("vspace");
				if (o != null)
					height = Convert.ToInt32(o);
				return new Size(width, height);
			}
			set
			{
				SetAttribute("hspace", value.Width);
				SetAttribute("vspace", value.Height);
			}
		}

		public string Source
		{
			get
			{
				object o = GetAttribute("src");
				if (o == null) return String.Empty;
				return o.ToString();
			}
			set
			{ SetAttribute("src", value); }
		}

		public new int Height
		{
			get
			{
				object o = GetAttribute("height");
				// Without a height attribute this falls back to Element's client height, so no
				// attribute and a clientHeight of 40 gives 40; Width follows the same pattern.
				if (o == null) return base.Height;
				return Convert.ToInt32(o);
			}
			set 
			{ SetAttribute("height", value); }
		}
		
		public new int Width
		{
			get
			{
				object o = GetAttribute("width");
				if (o == null) return base.Width;
				return Convert.ToInt32(o);
			}
			set
			{ SetAttribute("width", value); }
		}

		#endregion Properties
	}
}
