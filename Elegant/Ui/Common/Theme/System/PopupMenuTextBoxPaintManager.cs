/*
 * Supplies colors, spacing and glyphs for text boxes hosted in popup menus. Hovered, pressed and
 * disabled boxes share a grayed look: a Control background with text gray (141,141,141). Other
 * states use Window and ControlText. The three glyph fields are created on first request and
 * reused by later paints.
 */
using Elegant.Ui.CommonFiles;
using System.Windows.Forms;
using System.Drawing;
using Elegant.Ui;

namespace Elegant.Ui.Common.Theme.System
{
	public class PopupMenuTextBoxPaintManager : Elegant.Ui.CommonFiles.TextBoxPaintManagerBase, IPopupMenuTextBoxPaintManager
	{
		private Glyph _borderGlyph;
		private Glyph _selectionGlyph;
		private Glyph _imageBoxGlyph;
		
		public override Color GetEditorAreaBackColor(InputControlWithLabel control)
		{
			switch ((TextBoxState)control.State)
			{
				case TextBoxState.Hovered:
				case TextBoxState.Pressed:
				case TextBoxState.Disabled:
					return SystemColors.Control;
				default: 
					return SystemColors.Window;
			}
		}

		public override Color GetTextColor(global::System.Windows.Forms.Control control)
		{
			// The cast to Control, needed to read State, throws InvalidCastException for other
			// control types.
			switch ((TextBoxState)((Control)control).State)
			{
				case TextBoxState.Hovered:
				case TextBoxState.Pressed:
				case TextBoxState.Disabled:
					return Color.FromArgb(141, 141, 141);
				default: 
					return SystemColors.ControlText;
			}
		}

		public override Glyph GetBorderGlyph(InputControlWithLabel control)
		{
			if (_borderGlyph == null)
			{
				_borderGlyph = new TextBoxBorderGlyph();
			}
			return _borderGlyph;
		}

		public override Padding GetEditorAreaSpace(InputControlWithLabel control)
		{
			// One pixel of space at each side and two above and below the editor area.
			return new Padding(1, 2, 1, 2);
		}

		public int DefaultImageBoxWidth
		{
			get { return 25; }
		}

		public Padding ImageMargin
		{
			get { return new Padding(2, 2, 7, 1); }
		}

		public int ImageBoxRightMargin
		{
			get { return 9; }
		}

		public override Padding GetPadding(global::System.Windows.Forms.Control control)
		{
			return new Padding(9, 1, 3, 0);
		}

		#region IPopupMenuTextBoxPaintManager Members

		public void DrawSelection(Control control, PaintEventArgs e)
		{
			if (_selectionGlyph == null)
			{
				_selectionGlyph = new PopupMenuItemSelectionGlyph();
			}

			// Starts the selection one pixel lower but keeps the bottom edge; for example, a
			// 100x22 client area renders at (0,1) sized 100x21.
			Rectangle rect1 = control.ClientRectangle;
			rect1.Y += 1;
			rect1.Height -= 1;
			_selectionGlyph.Render(control, e.Graphics, rect1);
		}

		public void DrawImageBox(Control control, PaintEventArgs e, Rectangle bounds)
		{
			if (_imageBoxGlyph == null)
			{
				_imageBoxGlyph = new PopupMenuImageBoxGlyph();
			}

			_imageBoxGlyph.Render(control, e.Graphics, bounds);
		}

		#endregion
	}
}
