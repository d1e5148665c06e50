using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Caltanex
{
	/// <summary>
	/// A drop-down editor holding a Color, picked from a ColorPicker palette.
	/// </summary>
	[DefaultProperty("Color"), DefaultEvent("ValueChanged")]
	public class ColorCombo : ComboBoxBaseEx
	{
		/// <summary>
		/// The chosen color; Color.Empty while the control is empty.
		/// </summary>
		[Category("Appearance")]
		public Color Color
		{
			get { return pValue is Color ? (Color)pValue : Color.Empty; }
			set { Value = value; }
		}

		protected override void SetDropDown()
		{
			pDropDown = new Forms.frmColorDropDown(this);
			base.SetDropDown();
		}

		/// <summary>
		/// Typed text is read as a color name; empty text or NullText empties the control.
		/// </summary>
		protected override object ValidateValue(object value)
		{
			if (value is string)
				return (value.ToString() == string.Empty || value.ToString() == NullText) ? (object)DBNull.Value : Color.FromName(value.ToString());
			return value;
		}

		protected override void UpdateEditText()
		{
			base.Text = IsNull ? NullText : Color.Name;
		}
	}

	/// <summary>
	/// A palette of the named colors. Clicking a swatch makes it the Color and raises
	/// ColorSelected.
	/// </summary>
	[DefaultEvent("ColorSelected")]
	public class ColorPicker : UserControl
	{
		public event EventHandler ColorSelected;

		private const int Columns = 10;
		private static Color[] pPalette = null;
		private Color pColor = Color.Black;

		public ColorPicker()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.ResizeRedraw, true);
		}

		[Category("Appearance")]
		public Color Color
		{
			get { return pColor; }
			set
			{
				pColor = value;
				Invalidate();
			}
		}

		/// <summary>
		/// The same color as Color.
		/// </summary>
		[Browsable(false)]
		public Color Value
		{
			get { return Color; }
			set { Color = value; }
		}

		/// <summary>
		/// The opaque named colors that are not system colors, in KnownColor order.
		/// </summary>
		private static Color[] Palette
		{
			get
			{
				if (pPalette == null)
				{
					ArrayList al = new ArrayList();
					foreach (KnownColor kc in Enum.GetValues(typeof(KnownColor)))
					{
						Color c = Color.FromKnownColor(kc);
						if (!c.IsSystemColor && c.A == 255)
							al.Add(c);
					}
					pPalette = (Color[])al.ToArray(typeof(Color));
				}
				return pPalette;
			}
		}

		/// <summary>
		/// Swatches fill the client area in rows of ten.
		/// </summary>
		private Rectangle SwatchRect(int Index)
		{
			int rows = (Palette.Length + Columns - 1) / Columns;
			int w = ClientSize.Width / Columns;
			int h = ClientSize.Height / rows;
			return new Rectangle((Index % Columns) * w, (Index / Columns) * h, w, h);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.Clear(BackColor);
			for (int i = 0; i < Palette.Length; i++)
			{
				Rectangle r = SwatchRect(i);
				r.Inflate(-1, -1);
				using (SolidBrush b = new SolidBrush(Palette[i]))
					e.Graphics.FillRectangle(b, r);
				if (Palette[i].ToArgb() == pColor.ToArgb())
					ControlPaint.DrawBorder(e.Graphics, r, ForeColor, ButtonBorderStyle.Solid);
			}
			base.OnPaint(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			for (int i = 0; i < Palette.Length; i++)
				if (SwatchRect(i).Contains(e.X, e.Y))
				{
					Color = Palette[i];
					if (ColorSelected != null)
						ColorSelected(this, EventArgs.Empty);
					return;
				}
		}
	}
}
