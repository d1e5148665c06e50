/*
 * Paint manager for split buttons hosted in a popup menu. Text color follows the Enabled state,
 * and the description text uses the same rule. The whole button shares one background glyph. The
 * button part and the drop-down part get Glyph.Empty, so they draw no background of their own. The
 * drop-down arrow is a resource image chosen by the enabled state, and paddings and image box
 * metrics are fixed values. DrawSelection and DrawImageBox create their glyphs on first use and
 * render them into the given control.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Elegant.Ui.Common.Theme.System
{
	public class PopupMenuSplitButtonPaintManager : Elegant.Ui.CommonFiles.SplitButtonPaintManagerBase, IPopupMenuSplitButtonPaintManager
	{
		/// <summary>
		/// The three glyph fields start null and are each created on first use. After that, the
		/// same instance is reused for every control this manager paints.
		/// </summary>
		private Glyph _backgroundGlyph; 
		private Glyph _selectionGlyph;			
		private Glyph _imageBoxGlyph;
	
		public override Color GetTextColor(global::System.Windows.Forms.Control control)
		{	
			if(control.Enabled)
			{
				return SystemColors.ControlText;
			}
			else
			{
				return SystemColors.GrayText;
			}
		}

		public override Glyph GetBackgroundGlyph(global::System.Windows.Forms.Control control)
		{		
			if(_backgroundGlyph == null)
			{
				_backgroundGlyph = new PopupMenuSplitButtonGlyph();
			}
			return _backgroundGlyph;
		}

		protected override Size GetDropDownArrowSize(SplitButtonChildDropDown dropDown)
		{
			// The arrow is 4 pixels wide and 7 high whatever the state of the drop-down.
			return new Size(4, 7);
		}

		protected override Glyph GetButtonBackgroundGlyph(SplitButtonChildButton button)
		{
			// Empty so that only the shared background glyph and the selection glyph show on the
			// button part.
			return Glyph.Empty;
		}

		protected override Glyph GetDropDownBackgroundGlyph(SplitButtonChildDropDown dropDown)
		{
			return Glyph.Empty;
		}

		protected override Image GetDropDownArrow(SplitButtonChildDropDown dropDown)
		{
			if (dropDown.Enabled)
			{
                return Ui.Properties.Resources.PopupMenuDropDownArrowNormal;
			}
			else
			{
                return Ui.Properties.Resources.PopupMenuDropDownArrowDisabled;
			}
		}

		public override Padding GetButtonPadding(SplitButton splitButton)
		{
			return new Padding(2, 3, 2, 4);
		}

		public override Padding GetDropDownPadding(SplitButton splitButton)
		{
            // Asymmetric: one pixel more on the right and bottom than on the left and top.
            return new Padding(8, 4, 9, 5);
		}

		#region IPopupMenuSplitButtonPaintManager Members
		public int DefaultImageBoxWidth
		{
			get
			{
				return 25;
			}
		}
		public Padding ImageMargin
		{
            get
            {
                return new Padding(2, 2, 7, 1);
            }
        }

		public override Padding GetPadding(global::System.Windows.Forms.Control control)
		{
			return new Padding(0, 1, 3, 0);
		}

		public int ImageBoxRightMargin
		{
			get { return 9; }
		}

		#endregion

		#region IPopupMenuChildControlPaintManager Members
		public void DrawSelection(Ui.Control control, PaintEventArgs e)
		{
			if(_selectionGlyph == null)
			{
				_selectionGlyph = new PopupMenuItemSelectionGlyph();
			}
			Rectangle bounds = control.ClientRectangle;
			// Moves the selection down by one pixel and shortens it by one, so its bottom edge
			// stays put; client (0,0,200,22) becomes (0,1,200,21).
			++bounds.Y;
			--bounds.Height;
			_selectionGlyph.Render(control, e.Graphics, bounds);
		}

		public void DrawImageBox(Ui.Control control, PaintEventArgs e, Rectangle bounds)
		{
			if(_imageBoxGlyph == null)
			{
				_imageBoxGlyph = new PopupMenuImageBoxGlyph();
			}
			// Draws into the bounds the caller passes, not the client rectangle.
			_imageBoxGlyph.Render(control, e.Graphics, bounds);
		}
		#endregion

		public override Color GetDescriptionTextColor(SplitButton splitButton)
		{
			// Reuses GetTextColor, so the description text also turns GrayText when the button is
			// disabled.
			return this.GetTextColor(splitButton);
		}
	}
}
