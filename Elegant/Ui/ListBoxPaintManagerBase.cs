#region Using

using System.Drawing;
using System.Windows.Forms;
using Elegant.Ui.CommonFiles;

#endregion

namespace Elegant.Ui
{

	/// <summary>
	/// A base class for all <see cref="IListBoxPaintManager"/> implementations.
	/// </summary>
	public abstract class ListBoxPaintManagerBase : ControlPaintManagerBase, IListBoxPaintManager
	{
		#region Public methods

		/// <inheritdoc />
		public override Color GetTextColor(global::System.Windows.Forms.Control control)
		{
			// Item text is painted with the Item*TextColor properties, not with this color.
			return SystemColors.Control;
		}

		/// <inheritdoc />
		public override Glyph GetBackgroundGlyph(global::System.Windows.Forms.Control control)
		{
			// Built once from ListBoxBackgroundColor and reused. A later change to that color is
			// not picked up by this instance.
			if (_backgroundGlyph == null)
			{
				_backgroundGlyph = new Glyph(ListBoxBackgroundColor, string.Empty);
			}
			return _backgroundGlyph;
		}

		/// <inheritdoc />
		public Size GetBorderSize(ListBox listBox)
		{
			// The same thickness on the horizontal and vertical sides.
			int borderSize = BorderSize;
			return new Size(borderSize, borderSize);
		}

		/// <inheritdoc />
		public void PaintBorder(ListBox listBox, Graphics g, Rectangle rect)
		{
			Rectangle borderRect = rect;
			// DrawRectangle strokes one pixel past the width and height. Shrinking by 1 keeps the
			// right and bottom lines inside rect: for a 100x50 rect, lines fall on x 0..99 and y
			// 0..49.
			borderRect.Size = new Size(borderRect.Width - 1, borderRect.Height - 1);
			g.DrawRectangle(SystemPens.ControlDark, borderRect);
		}

		/// <inheritdoc />
		public void PaintItemBackground(ListBox listBox, ListBoxItemControl itemControl, object item, int itemIndex,
		                                bool isSelected, bool isHovered, Graphics g, Rectangle rect)
		{
			// Normal items get no fill unless DrawNormalItemsBackground is set, leaving the list
			// background visible.
			if (!isSelected && !isHovered && !DrawNormalItemsBackground)
				return;

			Color backgroundColor = ItemNormalBackgroundColor;
			// Selected takes precedence over hovered.
			if (isSelected)
			{
				backgroundColor = ItemSelectedBackgroundColor;
			}
			else if (isHovered)
			{
				backgroundColor = ItemHoveredBackgroundColor;
			}

			// One brush per item, disposed after the fill.
			using (SolidBrush backgroundBrush = new SolidBrush(backgroundColor))
			{
				g.FillRectangle(backgroundBrush, rect);
			}
		}

		/// <inheritdoc />
		public void PaintItemForeground(ListBox listBox, ListBoxItemControl itemControl, object item, int itemIndex, string text,
		                                bool isSelected, bool isHovered, Graphics g, Rectangle rect, Rectangle textRectangle)
		{
			// Selected takes precedence over hovered, as for the background.
			Color textColor = ItemNormalTextColor;
			if (isSelected)
			{
				textColor = ItemSelectedTextColor;
			}
			else if (isHovered)
			{
				textColor = ItemHoveredTextColor;
			}

			// Text is taken by index from the list box and drawn with its native font into
			// textRectangle.
			GdiUtilities.DrawText(itemControl, g, textRectangle, listBox.NativeFont.FontHandle, textColor, 32,
				listBox.GetItemText(itemIndex));
		}

		/// <inheritdoc />
		public void PaintItemFocusRectangle(ListBox listBox, object item, int itemIndex, bool isSelected, bool isHovered, Graphics g,
		                                    Rectangle rect, Rectangle textRectangle)
		{
			// The focus rectangle covers the whole item rect, not just the text area.
			ControlPaint.DrawFocusRectangle(g, rect);
		}

		#endregion

		#region Protected properties

		/// <summary>
		/// Gets a value indicating whether the list box item background should be
		/// painted for unselected and unhovered <see cref="ListBoxItemControl"/>s.
		/// </summary>
		protected virtual bool DrawNormalItemsBackground
		{
			get
			{
				// Off by default, so normal items stay unfilled.
				return false;
			}
		}

		/// <summary>
		/// When overriden in successors returns the color of the <see cref="ListBox"/> 
		/// background. 
		/// </summary>
		public abstract Color ListBoxBackgroundColor { get; }

		/// <summary>
		/// Gets the color of the background for <see cref="ListBoxItemControl"/>s that are unsected
		/// and unhoverd. A property value is used only if <see cref="DrawNormalItemsBackground"/>
		/// property has the value of <c>true</c> and is ignored otherwise.
		/// Unsected and unhoverd <see cref="ListBoxItemControl"/>s have the transparent background
		/// by default.
		/// </summary>
		public virtual Color ItemNormalBackgroundColor
		{
			get
			{
				return Color.White;
			}
		}

		/// <summary>
		/// When overriden in successors returns the color of the background for <see cref="ListBoxItemControl"/>
		/// that is sected.
		/// </summary>
		public abstract Color ItemSelectedBackgroundColor { get; }

		/// <summary>
		/// When overriden in successors returns the color of the background for <see cref="ListBoxItemControl"/>
		/// that is hoverd.
		/// </summary>
		public abstract Color ItemHoveredBackgroundColor { get; }

		/// <summary>
		/// When overriden in successors returns the color of the text for normal (unselected and unhovered) 
		/// <see cref="ListBoxItemControl"/>.
		/// </summary>
		public abstract Color ItemNormalTextColor { get; }

		/// <summary>
		/// When overriden in successors returns the color of the text for selected
		/// <see cref="ListBoxItemControl"/>.
		/// </summary>
		public abstract Color ItemSelectedTextColor { get; }

		/// <summary>
		/// When overriden in successors returns the color of the text for hovered
		/// <see cref="ListBoxItemControl"/>.
		/// </summary>
		public abstract Color ItemHoveredTextColor { get; }
		#endregion

		#region Public properties

		/// <summary>
		/// Gets a size of the border around the <see cref="ListBox"/>.
		/// </summary>
		public abstract int BorderSize { get; }
		#endregion

		#region Private fields

		/// <summary>
		/// Created lazily by GetBackgroundGlyph and reused for every control this manager paints.
		/// </summary>
		private Glyph _backgroundGlyph;
		#endregion
	}
}
