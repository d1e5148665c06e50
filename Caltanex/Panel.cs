using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;

namespace Caltanex
{
	/// <summary>
	/// A Panel object that can be used in conjunction with the Wizard object. Has the ability to draw
	/// the panel's background image to match the theme.
	/// </summary>
	[ToolboxBitmap(typeof(Panel), "Panel.bmp")]
	[System.ComponentModel.Designer(typeof(Caltanex.PanelDesigner))]
	[System.ComponentModel.Designer(typeof(Caltanex.ScrollDesigner))]
	public class Panel : System.Windows.Forms.Panel
	{
		#region Variables
		private System.ComponentModel.Container components = null;
		private bool pThemeAware = true;
		private Control FirstCtlToFocus = null;
		private Control LastCtlToFocus = null;
		#endregion
		
		#region Constructors / Destructors
		public Panel()
		{
			InitializeComponent();

            pSupportsThemes = XPThemes.SupportsThemes;
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				if (components != null)
					components.Dispose();
			base.Dispose(disposing);
		}
		#endregion

		#region Events
		protected override void OnParentBackColorChanged(EventArgs e)
		{
			// The base handler, which repaints against the parent's back color, runs only for a
			// transparent parent outside an XPTabControl, or an opaque parent inside one; every
			// other parent color change is ignored.
			if (!(this.Parent is XPTabControl) && Parent.BackColor == Color.Transparent)
				base.OnParentBackColorChanged(e);
			else if (this.Parent is XPTabControl && Parent.BackColor != Color.Transparent)
				base.OnParentBackColorChanged(e);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);

			// Redraw to update for Highlight if theme is active.
			Invalidate(true);
		}

		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			Invalidate(true);
			foreach (Control c in this.Controls)
			{
				// Only controls with TabStop can displace a recorded first or last control, but
				// whichever control is enumerated first is taken while the field is still null,
				// even without TabStop. The fields are never reset, so the results from earlier
				// entries carry over.
				if (FirstCtlToFocus == null || (c.TabStop && c.TabIndex < FirstCtlToFocus.TabIndex))
					FirstCtlToFocus = c;
				if (LastCtlToFocus == null || (c.TabStop && c.TabIndex > LastCtlToFocus.TabIndex))
					LastCtlToFocus = c;
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			// Only at design time inside a Wizard: clicking a drawn arrow steps the designer to
			// the neighbouring page. The first page only has a forward arrow and the last only a
			// back arrow.
			if (this.DesignMode && this.Parent != null && this.Parent is Wizard)
			{
				Wizard w = this.Parent as Wizard;
				if (w.Pages.IndexOf(this) <= 0)
				{
					if (w.ReturnForwardArrowRect(this).Contains(e.X, e.Y))
						w.SelectedPageIndex = w.SelectedPageIndex + 1;
				}
				else if (w.Pages.IndexOf(this) >= w.Pages.Count - 1)
				{
					if (w.ReturnBackArrowRect(this).Contains(e.X, e.Y))
						w.SelectedPageIndex = w.SelectedPageIndex - 1;
				}
				else
				{
					if (w.ReturnForwardArrowRect(this).Contains(e.X, e.Y))
						w.SelectedPageIndex = w.SelectedPageIndex + 1;
					else if (w.ReturnBackArrowRect(this).Contains(e.X, e.Y))
						w.SelectedPageIndex = w.SelectedPageIndex - 1;
				}
			}
		}

		/// <summary>
		/// OnPaint event handler
		/// </summary>
		/// <param name="e">Paint event arguments</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			if (this.BackColor != Color.Transparent && pThemeAware && pSupportsThemes && (this.BackgroundImage == null))
			{
				XPThemes.DrawXPControl(Handle, e.Graphics, ControlClass.Tab, ControlPart.ExplorerBarSpecialGroupCollapse, ControlState.Normal, DisplayRectangle);

				// When the clip rectangle ends at the bottom-right corner of the client area, the
				// full draw above has already covered it. Otherwise the theme part is redrawn,
				// shifted into the clip's coordinates.
				if (e.ClipRectangle.X + e.ClipRectangle.Width == ClientRectangle.Width && e.ClipRectangle.Y + e.ClipRectangle.Height == ClientRectangle.Height)
				{
					// Don't redraw here if that's not necessary.	
				}
				else
				{
					// The rectangle to draw in is usually our display rectangle, moving it to fit the clip
					// region that needs drawing.
					Rectangle rectDrawTo = DisplayRectangle;
					rectDrawTo.Offset(-e.ClipRectangle.X, -e.ClipRectangle.Y);

					// The update rectangle is our clip region, moved to match our coordinates and then
					// inflated to match our client rectangle.
					Rectangle rectUpdateBounds = e.ClipRectangle;
					rectUpdateBounds.Offset(-e.ClipRectangle.X, -e.ClipRectangle.Y);
					// Example: a clip at (10,20) of size 50x30 becomes (0,0,50,30), and after
					// inflating by (10,20) it becomes (-10,-20,70,70).
					rectUpdateBounds.Inflate(e.ClipRectangle.X, e.ClipRectangle.Y);

					XPThemes.DrawXPControl(Handle, e.Graphics, ControlClass.Tab, ControlPart.ExplorerBarSpecialGroupCollapse, ControlState.Normal, rectDrawTo, rectUpdateBounds);			
				}
			}
			else if (!pThemeAware || !pSupportsThemes)
				if (this.BackgroundImage == null)
					e.Graphics.FillRectangle(SystemBrushes.Control, e.ClipRectangle);

			base.OnPaint(e);
		}

		protected override void WndProc(ref Message m)
		{
			// Make sure we repaint when visual styles are changed...
			base.WndProc (ref m);

			// This message is sent when the visual style changes, so theme support is read again
			// and the panel repainted.
			if (m.Msg == Messages.WM_THEMECHANGED)
			{
				pSupportsThemes = XPThemes.SupportsThemes;
				this.Invalidate();
			}
			else if (this.DesignMode && this.Parent != null && this.Parent is Wizard)
			{
				// At design time the Wizard arrows are painted over the page after the base
				// handler has painted, using the same rectangles that OnMouseUp hit-tests.
				if (m.Msg == System.Convert.ToInt32(0x0F) || m.Msg == System.Convert.ToInt32(0x2111))
				{
					// Paint...
					using (Graphics gr = this.CreateGraphics())
					{
						Wizard w = this.Parent as Wizard;
						if (!pSupportsThemes) 
						{
							if (w.Pages.IndexOf(this) > 0)
								ControlPaint.DrawScrollButton(gr, w.ReturnBackArrowRect(this), ScrollButton.Left, ButtonState.Normal);
							if (w.Pages.IndexOf(this) < w.Pages.Count - 1)
								ControlPaint.DrawScrollButton(gr, w.ReturnForwardArrowRect(this), ScrollButton.Right, ButtonState.Normal);
						}
						else
						{
							if (w.Pages.IndexOf(this) > 0)
								XPThemes.DrawXPControl(this.Handle, gr, ControlClass.Spin, ControlPart.ButtonGroupBox, w.ReturnBackArrowRect(this));
							if (w.Pages.IndexOf(this) < w.Pages.Count - 1)
								XPThemes.DrawXPControl(this.Handle, gr, ControlClass.Spin, ControlPart.ButtonCheckBox, w.ReturnForwardArrowRect(this));
						}
					}
				}
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets/Sets if the drawing of this panel will be aware of the Windows theme that is being used.
		/// </summary>
		public bool ThemeAware
		{
			get
			{
				return pThemeAware;
			}
			set
			{
				pThemeAware = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets/Sets the text that will be used when a panel is contained in a tab control.
		/// </summary>
		[DescriptionAttribute("Gets/Sets the text that will be used when a panel is contained in a tab control.")]
		[DefaultValueAttribute("")]
		[BrowsableAttribute(true)]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
				Invalidate();
				// The tab control recalculates its tabs because the tab text comes from this
				// panel's Text.
				if (this.Parent is XPTabControl)
					((XPTabControl)this.Parent).CalculateTabs();
			}
		}
		#endregion

		#region Helper Functions
		/// <summary>
		/// Set in the constructor and refreshed in WndProc. OnPaint draws themed only when this and
		/// ThemeAware are both true.
		/// </summary>
		private bool pSupportsThemes = false;
		#endregion

		#region Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
