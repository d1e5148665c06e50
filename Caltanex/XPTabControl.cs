/*
 * Hosts a set of page panels behind a self-drawn tab strip and shows only the selected panel. A
 * click on a tab rectangle sets SelectedIndex. That first runs a cancellable check, which refuses
 * while any TextBoxBaseEx on the current page reports errors. It then updates pSelectedIndex and
 * pSelectedTab together, hides the other pages and focuses a child of the new page. The
 * pTabPages_* handlers keep Controls, the selection and the Enabled subscriptions in step with the
 * page collection. Painting and hit tests read pTabRects, pTabsRect and pShowArrows, and
 * CalculateTabs is called after every size, layout, alignment, sizing, multiline, scroll or
 * page-list change.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Caltanex

{
	[Designer(typeof(TabDesigner))]
	[DefaultEvent("SelectedIndexChanged")]
	[DefaultProperty("SelectedTab")]
	[ToolboxBitmap(typeof(XPTabControl), "XPTabControl.bmp")]
	public partial class XPTabControl : ContainerControl
	{
		/// <summary>
		/// Backing delegate for BeforeSelectedIndexChanged; the accessors combine and remove under
		/// a lock on this, so concurrent subscriptions don't overwrite each other.
		/// </summary>
		private event CancelEventHandler beforeSelectedIndexChangedHandler;

		/// <summary>
		/// Handlers may set Cancel to keep the current page. They are not called when the built-in
		/// error check has already cancelled.
		/// </summary>
		public event CancelEventHandler BeforeSelectedIndexChanged
		{
			add
			{
				lock(this)
				{
					this.beforeSelectedIndexChangedHandler = (CancelEventHandler)Delegate.Combine(this.beforeSelectedIndexChangedHandler, value);
				}
			}
			remove
			{
				lock(this)
				{
					this.beforeSelectedIndexChangedHandler = (CancelEventHandler)Delegate.Remove(this.beforeSelectedIndexChangedHandler, value);
				}
			}
		}

		/// <summary>
		/// Backing delegate for SelectedIndexChanged; it is invoked only after pSelectedIndex and
		/// pSelectedTab are updated and the page visibility has been set.
		/// </summary>
		private event EventHandler selectedIndexChangedHandler;

		public event EventHandler SelectedIndexChanged
		{
			add
			{
				lock(this)
				{
					this.selectedIndexChangedHandler = (EventHandler)Delegate.Combine(this.selectedIndexChangedHandler, value);
				}
			}
			remove
			{
				lock(this)
				{
					this.selectedIndexChangedHandler = (EventHandler)Delegate.Remove(this.selectedIndexChangedHandler, value);
				}
			}
		}

		/// <summary>
		/// Disposes the component container only on an explicit dispose, then lets the base class
		/// release the window.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.Name = "ClassicTabControl";
			this.Size = new Size(153, 153);
		}

		/// <summary>
		/// Gate run before every selection change made through SelectedIndex. Outside design mode,
		/// if a direct child of the current page is a TextBoxBaseEx with HasErrors, it sets Cancel
		/// and returns before subscribers run. Controls nested inside other containers on the page
		/// are not inspected. A null argument or no current page skips the check.
		/// </summary>
		private void OnBeforeSelectedIndexChanged(CancelEventArgs e)
		{
			if(!(e == null || this.pSelectedTab == null) && !base.DesignMode)
			{
				foreach (Control item in this.pSelectedTab.Controls)
				{
					if (item is TextBoxBaseEx && ((TextBoxBaseEx)item).HasErrors)
					{
                        e.Cancel = true;
                        return;
					}
				}
			}
			// Subscribers get the same args object, so a Cancel they set is what the SelectedIndex
			// setter reads afterwards.
			if(this.beforeSelectedIndexChangedHandler != null)
			{
				this.beforeSelectedIndexChangedHandler(this, e);
			}
		}

		/// <summary>
		/// Runs after the selection state is already updated. It focuses the selected panel, then
		/// the child picked by the scan below, then notifies subscribers. It is called from the
		/// SelectedIndex setter and from pTabPages_Removed.
		/// </summary>
		private void OnSelectedIndexChanged()
		{
			if(this.SelectedTab != null)
			{
				this.SelectedTab.Focus();
				Control control = null;
				// The scan starts with the first child regardless of TabStop, then takes any later
				// TabStop child with a lower TabIndex. For example, children with TabIndex 3, 1
				// and 2, all TabStop, end on the one with 1. pSelectedIndex names the same page as
				// SelectedTab here.
				foreach (Control item in this.pTabPages[this.pSelectedIndex].Controls)
				{
					if (control == null || (item.TabStop && item.TabIndex < control.TabIndex))
					{
						control = item;
					}
				}
				if(control != null)
				{
					control.Focus();
				}
			}
			if(this.selectedIndexChangedHandler != null)
			{
				this.selectedIndexChangedHandler(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Tab geometry depends on the client size, so a resize recomputes it.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			this.CalculateTabs();
		}

		/// <summary>
		/// Layout passes (for example after pages are added to Controls) recompute the tab
		/// rectangles too.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			this.CalculateTabs();
		}

		/// <summary>
		/// At run time, focus entering the control is passed on to the selected page. If
		/// pSelectedIndex is past the end while pages exist, it is set to the last index. Any
		/// exception from this is swallowed, so OnEnter itself never throws.
		/// </summary>
		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			if(base.DesignMode || base.Disposing)
			{
                return;
			}
            try
            {
                if (this.pSelectedIndex > -1 && this.pSelectedIndex < this.pTabPages.Count)
                {
                    this.pTabPages[this.pSelectedIndex].Focus();
                }
                else if (this.pSelectedIndex > -1 && this.pTabPages.Count > 0)
                {
                    this.pSelectedIndex = this.pTabPages.Count - 1;
                }
            }
            catch
            {
            }
		}

		/// <summary>
		/// Message 40 with an LParam of 0 gets its Result zeroed before base handling. After base
		/// handling, message 7 with a valid selection focuses the selected page's child, picked by
		/// the same scan as OnSelectedIndexChanged. A theme change rereads theme support and
		/// repaints, so OnPaint may switch between the classic and themed paths.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			if (m.Msg == 40 && m.LParam.ToInt32() == 0)
			{
				m.Result = IntPtr.Zero;
			}
			base.WndProc(ref m);
			if (m.Msg == 7 && this.pSelectedIndex > -1 && this.pSelectedIndex < this.pTabPages.Count)
			{
				Control control = null;
				// This indexes pTabPages with pSelectedIndex directly, so it runs only while a
				// page is selected.
				foreach (Control item in this.pTabPages[this.pSelectedIndex].Controls)
				{
					if (control == null || (item.TabStop && item.TabIndex < control.TabIndex))
					{
						control = item;
					}
				}
				if(control != null)
				{
					control.Focus();
				}
			}
			else if (m.Msg == Messages.WM_THEMECHANGED)
			{
				this.pSupportsThemes = XPThemes.SupportsThemes;
				this.Invalidate();
			}
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
		}

		/// <summary>
		/// At run time a click takes focus first. With arrows shown on a single-line strip, arrow
		/// clicks are handled and return before any tab test. Otherwise the first enabled tab whose
		/// rectangle contains the point is selected through SelectedIndex, so the change can still
		/// be cancelled.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if(!base.DesignMode)
			{
				base.Select();
				base.Focus();
			}
			if (this.pShowArrows && !this.pMultiLine)
			{
				if (this.ReturnBackArrowRect().Contains(e.X, e.Y))
				{
					// Back scrolling only happens while the strip is shifted. Each click adds 30
					// pixels, so from -60 two clicks reach 0 and further clicks do nothing.
					if (this.pTabOffset < 0)
					{
						this.pTabOffset = this.pTabOffset + ArrowMoveAmount;
						this.CalculateTabs();
					}
					return;
				}
				if (this.ReturnForwardArrowRect().Contains(e.X, e.Y))
				{
					// tabsLength is the total length of all tabs along the tab strip: widths for Top and
					// Bottom, heights for Left and Right.
					int tabsLength = 0;
					for (int i = 0; i < this.pTabPages.Count; i++)
					{
						if (this.pAlignment == TabAlignment.Top || this.pAlignment == TabAlignment.Bottom)
						{
							tabsLength += this.pTabRects[i].Width;
						}
						else
						{
							tabsLength += this.pTabRects[i].Height;
						}
					}
					// Forward scrolling continues only while the strip end, tabsLength +
					// pTabOffset, lies beyond the back arrow's leading edge (X for Top/Bottom, Y
					// for Left/Right). Example for Top on a 300-wide control: the back arrow is at
					// X 268, and 400 pixels of tabs at offset 0 give 400 > 268, so the offset
					// becomes -30. At -150 the end is 250, so it stops.
					if ((((this.pAlignment == TabAlignment.Top || this.pAlignment == TabAlignment.Bottom) & ((tabsLength + this.pTabOffset) > this.ReturnBackArrowRect().X)) || ((this.pAlignment == TabAlignment.Left || this.pAlignment == TabAlignment.Right) & ((tabsLength + this.pTabOffset) > this.ReturnBackArrowRect().Y))))
					{
						this.pTabOffset -= ArrowMoveAmount;
						this.CalculateTabs();
					}
					return;
				}
			}
			// Disabled pages can't be chosen by clicking. The lowest matching index wins when
			// rectangles overlap.
			for (int i = 0; i < this.pTabPages.Count; i++)
			{
				if (this.GetTabRect(i).Contains(e.X, e.Y) && this.pTabPages[i].Enabled)
				{
					this.SelectedIndex = i;
					return;
				}
			}
		}

		/// <summary>
		/// Clears the hover only if one was set, so leaving without a hovered tab doesn't repaint.
		/// </summary>
		protected override void OnMouseLeave(EventArgs e)
		{
			if(this.pMouseOverTab > -1)
			{
				this.pMouseOverTab = -1;
				this.Invalidate();
			}
			base.OnMouseLeave(e);
		}

		/// <summary>
		/// The hover is reset on every move. Over an arrow it repaints and returns with no tab hot.
		/// With HotTrack on at run time, tabs are searched from the last index down, so on overlap
		/// the highest index is hot, and the control repaints on each move.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			this.pMouseOverTab = -1;
			if (this.pShowArrows && !this.pMultiLine)
			{
				if (this.ReturnBackArrowRect().Contains(e.X, e.Y) || this.ReturnForwardArrowRect().Contains(e.X, e.Y))
				{
					this.Invalidate();
					return;
				}
			}
			if (!base.DesignMode && this.HotTrack)
			{
				for (int i = this.TabPages.Count - 1; i >= 0; i--)
				{
					if (this.GetTabRect(i).Contains(e.X, e.Y))
					{
						this.pMouseOverTab = i;
						break;
					}
				}
				this.Invalidate();
			}
		}

		/// <summary>
		/// The back arrow is a 16x16 square placed ArrowEdge (32) pixels from the far end of the
		/// strip, and the forward arrow follows 16 pixels later. Together they fill the last 32
		/// pixels. For Top on a 300-wide control, back is at X 268 and forward at X 284. Top/Bottom
		/// use the right end; Left/Right use the bottom end.
		/// </summary>
		internal Rectangle ReturnBackArrowRect()
		{
			switch (this.pAlignment)
			{
			case TabAlignment.Top:
				return new Rectangle(base.ClientRectangle.Width - ArrowEdge, 0, 16, 16);
			case TabAlignment.Bottom:
				return new Rectangle(base.ClientRectangle.Width - ArrowEdge, base.ClientRectangle.Height - 16, 16, 16);
			case TabAlignment.Left:
				return new Rectangle(0, base.ClientRectangle.Height - ArrowEdge, 16, 16);
			case TabAlignment.Right:
				return new Rectangle(base.ClientRectangle.Width - 16, base.ClientRectangle.Height - ArrowEdge, 16, 16);
			default:
				return Rectangle.Empty;
			}
		}

		/// <summary>
		/// Same placement as the back arrow, moved 16 pixels further along the strip.
		/// </summary>
		internal Rectangle ReturnForwardArrowRect()
		{
			switch (this.pAlignment)
			{
			case TabAlignment.Top:
				return new Rectangle(base.ClientRectangle.Width - ArrowEdge + 16, 0, 16, 16);
			case TabAlignment.Bottom:
				return new Rectangle(base.ClientRectangle.Width - ArrowEdge + 16, base.ClientRectangle.Height - 16, 16, 16);
			case TabAlignment.Left:
				return new Rectangle(0, base.ClientRectangle.Height - ArrowEdge + 16, 16, 16);
			case TabAlignment.Right:
				return new Rectangle(base.ClientRectangle.Width - 16, base.ClientRectangle.Height - ArrowEdge + 16, 16, 16);
			default:
				return Rectangle.Empty;
			}
		}

		/// <summary>
		/// Hides every page except the selected one and shows that one. With no selection (-1),
		/// page 0 is shown if it exists; with no pages nothing is shown. Layout is suspended so the
		/// visibility changes apply in one pass.
		/// </summary>
		private void SetVisibleTab()
		{
			base.SuspendLayout();
			int visibleIndex = this.pSelectedIndex;
			if(visibleIndex < 0)
			{
				visibleIndex = 0;
			}
			for (int i = 0; i < this.pTabPages.Count; i++)
			{
				if (i != visibleIndex)
				{
					this.pTabPages[i].Visible = false;
				}
			}
			if(visibleIndex < this.pTabPages.Count)
			{
				this.pTabPages[visibleIndex].Visible = true;
			}
			base.ResumeLayout();
		}

		/// <summary>
		/// No range check: callers pass indices below pTabPages.Count, so pTabRects must hold at
		/// least that many entries.
		/// </summary>
		internal Rectangle GetTabRect(int TabIndex)
		{
			return this.pTabRects[TabIndex];
		}

		/// <summary>
		/// Changing the appearance only repaints; unlike the sizing properties, it does not call
		/// CalculateTabs.
		/// </summary>
		[DefaultValue(TabAppearance.Normal)]
		[Description("Gets/sets the style of the tabs that will be drawn.")]
		public TabAppearance Appearance
		{
			get
			{
				return this.pAppearance;
			}
			set
			{
				if(this.pAppearance == value)
				{
                    return;
				}
                this.pAppearance = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Only used when SizeMode is Fixed, but any change recomputes the tabs.
		/// </summary>
		[DefaultValue(typeof(Size), "48, 20")]
		[Description("Gets/Sets the size that will be used for displaying tabs that have an appearance of Fixed. Ignored otherwise.")]
		public Size FixedTabSize
		{
			get
			{
				return this.pFixedTabSize;
			}
			set
			{
				if(this.pFixedTabSize == value)
				{
                    return;
				}
                this.pFixedTabSize = value;
				this.CalculateTabs();
			}
		}

		[DefaultValue(TabAlignment.Top)]
		[Description("Gets/Sets where the tabs will be placed on the control.")]
		public TabAlignment Alignment
		{
			get
			{
				return this.pAlignment;
			}
			set
			{
				if(this.pAlignment == value)
				{
                    return;
				}
                this.pAlignment = value;
				this.CalculateTabs();
			}
		}

		/// <summary>
		/// Setting goes through SelectedIndex by position. A panel whose IndexOf is -1 clears the
		/// selection, or is ignored when nothing is selected.
		/// </summary>
		[TypeConverter(typeof(SelectedTabLister))]
		[DefaultValue(null)]
		[Description("Gets/Sets the currently selected tab.")]
		public Panel SelectedTab
		{
			get
			{
				return this.pSelectedTab;
			}
			set
			{
				if(this.pSelectedTab == value)
				{
                    return;
				}
                this.SelectedIndex = this.pTabPages.IndexOf(value);
			}
		}

		/// <summary>
		/// The central selection path. It ignores the same index, -1 when nothing is selected, and
		/// indices past the last page. For example, with 3 pages 5 is ignored and -1 clears the
		/// selection. A valid target is selected and focused before the cancellable check; on
		/// cancel, focus returns to the current page.
		/// </summary>
		[Description("Gets/Sets the index of the currently selected tab.")]
		[DefaultValue(0)]
		[Browsable(false)]
		public int SelectedIndex
		{
			get
			{
				return this.pSelectedIndex;
			}
			set
			{
				if(this.pSelectedIndex == value || (this.pSelectedIndex < 0 && value < 0) || value > this.pTabPages.Count - 1)
				{
                    return;
				}
                if(value >= 0)
                {
                    this.pTabPages[value].Select();
                    this.pTabPages[value].Focus();
                }
				CancelEventArgs cancelEventArgs = new CancelEventArgs(false);
				this.OnBeforeSelectedIndexChanged(cancelEventArgs);
				if(cancelEventArgs.Cancel)
				{
					this.pTabPages[this.pSelectedIndex].Select();
					this.pTabPages[this.pSelectedIndex].Focus();
					return;
				}
				// Both fields are written together so SelectedTab and SelectedIndex always name
				// the same page, or -1 with null.
				if(value < 0)
				{
					this.pSelectedIndex = -1;
					this.pSelectedTab = null;
				}
				else
				{
					this.pSelectedIndex = value;
					this.pSelectedTab = this.pTabPages[value];
				}
				// Visibility is fixed before subscribers run, so they see the new page already
				// shown.
				this.SetVisibleTab();
				this.OnSelectedIndexChanged();
			}
		}

		/// <summary>
		/// In multiline mode the scroll arrows are neither drawn nor clickable.
		/// </summary>
		[Description("Should the tabs scroll on one line or automatically wrap to multiple rows of tabs?")]
		[DefaultValue(false)]
		public bool Multiline
		{
			get
			{
				return this.pMultiLine;
			}
			set
			{
				if(this.pMultiLine == value)
				{
                    return;
				}
                this.pMultiLine = value;
				this.CalculateTabs();
			}
		}

		[DefaultValue(TabSizeMode.Normal)]
		[Description("How the tabs should be sized.")]
		public TabSizeMode SizeMode
		{
			get
			{
				return this.pSizeMode;
			}
			set
			{
				if(this.pSizeMode == value)
				{
                    return;
				}
                this.pSizeMode = value;
				this.CalculateTabs();
			}
		}

		/// <summary>
		/// The setter always repaints, even when unchanged. Hover is tracked only at run time while
		/// this is true.
		/// </summary>
		[DefaultValue(false)]
		[Description("Should the tab be hot tracked when the mouse is over it?")]
		public bool HotTrack
		{
			get
			{
				return this.pHotTrack;
			}
			set
			{
				this.pHotTrack = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Serialized as content so the designer writes out each page. Mutations of this collection
		/// are mirrored into Controls by the pTabPages_* handlers.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("Appearance")]
		public TabCollection TabPages
		{
			get
			{
				return this.pTabPages;
			}
		}

		/// <summary>
		/// Runs for a page already in the collection. It adds the page to Controls, makes the first
		/// page current when nothing is selected (through SelectedIndex, so it is cancellable),
		/// repaints on its Enabled changes, and recomputes tabs.
		/// </summary>
		private void pTabPages_Inserted(int index, object value)
		{
			base.Controls.Add(this.pTabPages[index]);
			if(this.SelectedTab == null)
			{
				this.SelectedTab = this.pTabPages[index];
			}
			this.pTabPages[index].EnabledChanged += this.Tab_EnabledChanged;
			this.CalculateTabs();
		}

		/// <summary>
		/// Treats pTabPages.Count as the remaining count. A removal before the selection shifts
		/// pSelectedIndex down by one. Removing the selected page keeps the same index clamped to
		/// the new last page: removing index 2 of 3 selects 1, and removing the only page gives -1
		/// with a null SelectedTab. This bypasses the cancellable check but still raises
		/// SelectedIndexChanged.
		/// </summary>
		private void pTabPages_Removed(int index, object value)
		{
			if(index < this.pSelectedIndex)
			{
				this.pSelectedIndex--;
			}
			else if(index == this.pSelectedIndex)
			{
				this.pSelectedIndex = Math.Min(index, this.pTabPages.Count - 1);
				this.pSelectedTab = this.pSelectedIndex > -1 ? this.pTabPages[this.pSelectedIndex] : null;
				this.SetVisibleTab();
				this.OnSelectedIndexChanged();
			}
			this.CalculateTabs();
		}

		/// <summary>
		/// The page is still at index here, so it can be looked up to unsubscribe and to take it
		/// out of Controls.
		/// </summary>
		private void pTabPages_Removing(int index, object value)
		{
			this.pTabPages[index].EnabledChanged -= this.Tab_EnabledChanged;
			base.Controls.Remove(this.pTabPages[index]);
		}

		/// <summary>
		/// Clears every child control and resets to no selection without raising
		/// SelectedIndexChanged.
		/// </summary>
		private void pTabPages_Cleared()
		{
			base.Controls.Clear();
			this.pSelectedIndex = -1;
			this.pSelectedTab = null;
			this.CalculateTabs();
		}

		/// <summary>
		/// Design-time only: at run time the getter returns null and the setter does nothing. In
		/// design mode, setting it also makes that panel the selected tab.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignOnly(true)]
		public Panel DesignTab
		{
			get
			{
				if(base.DesignMode)
				{
					return this.pDesignTab;
				}
				return null;
			}
			set
			{
				if(base.DesignMode)
				{
					this.pDesignTab = value;
					this.SelectedTab = value;
				}
			}
		}

		/// <summary>
		/// When false, OnPaint uses the classic ControlPaint path even if themes are supported.
		/// </summary>
		[DefaultValue(true)]
		public bool ThemeAware
		{
			get
			{
				return this.pThemeAware;
			}
			set
			{
				this.pThemeAware = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Fills the background, then takes one of two paths. The classic path is used when
		/// ThemeAware is off or themes are unsupported; otherwise XPThemes draws each tab into its
		/// own bitmap. Both paths draw tabs from the last index to the first. The themed path
		/// redraws the selected tab last so it overlaps its neighbours. A disabled control uses
		/// DimGray text, and disabled pages use DimGray for their own label.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			using (Brush brush = new SolidBrush(this.BackColor))
			{
				// Starts at -1 and adds a pixel to width and height so no edge strip is left
				// unpainted.
				e.Graphics.FillRectangle(brush, -1, -1, base.Width + 1, base.Height + 1);
			}
			Brush textBrush = null;
			if (base.Enabled)
			{
				textBrush = new SolidBrush(this.ForeColor);
			}
			else
			{
				textBrush = new SolidBrush(Color.DimGray);
			}
			Brush disabledTextBrush = null;
			disabledTextBrush = new SolidBrush(Color.DimGray);
			StringFormat stringFormat = new StringFormat();
			stringFormat.Alignment = StringAlignment.Center;
			stringFormat.LineAlignment = StringAlignment.Center;
			try
			{
				if (!this.pThemeAware || !this.pSupportsThemes)
				{
					switch (this.pAlignment)
					{
					case TabAlignment.Top:
						// For Top the body border starts one pixel below the strip height; the
						// other alignments shrink the body on the side where the tabs sit.
						ControlPaint.DrawBorder3D(e.Graphics, new Rectangle(base.ClientRectangle.X, base.ClientRectangle.Y + this.pTabsRect.Height + 1, base.ClientRectangle.Width, base.ClientRectangle.Height - this.pTabsRect.Height), Border3DStyle.Raised, Border3DSide.All);
						break;
					case TabAlignment.Bottom:
						ControlPaint.DrawBorder3D(e.Graphics, new Rectangle(base.ClientRectangle.X, base.ClientRectangle.Y, base.ClientRectangle.Width, base.ClientRectangle.Height - this.pTabsRect.Height), Border3DStyle.Raised, Border3DSide.All);
						break;
					case TabAlignment.Left:
						ControlPaint.DrawBorder3D(e.Graphics, new Rectangle(base.ClientRectangle.X + this.pTabsRect.Width, base.ClientRectangle.Y, base.ClientRectangle.Width - this.pTabsRect.Width, base.ClientRectangle.Height), Border3DStyle.Raised, Border3DSide.All);
						break;
					case TabAlignment.Right:
						ControlPaint.DrawBorder3D(e.Graphics, new Rectangle(base.ClientRectangle.X, base.ClientRectangle.Y, base.ClientRectangle.Width - this.pTabsRect.Width, base.ClientRectangle.Height), Border3DStyle.Raised, Border3DSide.All);
						break;
					}
					Rectangle tabRect = Rectangle.Empty;
					for (int i = this.TabPages.Count - 1; i >= 0; i--)
					{
						Font font = null;
						try
						{
							if (this.SelectedIndex == i)
							{
								font = new Font(this.Font.FontFamily, this.Font.Size, FontStyle.Bold);
							}
							else
							{
								font = new Font(this.Font.FontFamily, this.Font.Size, FontStyle.Regular);
							}
							switch (this.Appearance)
							{
							case TabAppearance.Normal:
							{
								tabRect = this.GetTabRect(i);
								// Unselected tabs move one pixel toward the top, which leaves the
								// selected one a pixel lower than its neighbours.
								if (i != this.pSelectedIndex)
								{
									tabRect.Offset(0, -1);
								}
								SolidBrush solidBrush = new SolidBrush(this.BackColor);
								try
								{
									e.Graphics.FillRectangle(solidBrush, tabRect);
								}
								finally
								{
									if (solidBrush != null)
									{
										solidBrush.Dispose();
									}
								}
								switch (this.pAlignment)
								{
								case TabAlignment.Top:
									ControlPaint.DrawBorder3D(e.Graphics, tabRect, Border3DStyle.Raised, Border3DSide.Top | Border3DSide.Left | Border3DSide.Right);
									break;
								case TabAlignment.Bottom:
									ControlPaint.DrawBorder3D(e.Graphics, tabRect, Border3DStyle.Raised, Border3DSide.Bottom | Border3DSide.Left | Border3DSide.Right);
									break;
								case TabAlignment.Left:
									ControlPaint.DrawBorder3D(e.Graphics, tabRect, Border3DStyle.Raised, Border3DSide.Left | Border3DSide.Top | Border3DSide.Bottom);
									break;
								case TabAlignment.Right:
									ControlPaint.DrawBorder3D(e.Graphics, tabRect, Border3DStyle.Raised, Border3DSide.Right | Border3DSide.Top | Border3DSide.Bottom);
									break;
								}
								switch (this.pAlignment)
								{
								case TabAlignment.Top:
								case TabAlignment.Bottom:
									// Horizontal labels are nudged one pixel left inside the tab.
									tabRect.Offset(-1, 0);
									e.Graphics.DrawString(this.pTabPages[i].Text, font, this.pTabPages[i].Enabled ? textBrush : disabledTextBrush, tabRect, stringFormat);
									break;
								case TabAlignment.Left:
								case TabAlignment.Right:
									// The vertical flag stays on the shared StringFormat for the
									// remaining tabs. Every tab in one paint has the same
									// alignment, so horizontal and vertical labels never mix.
									stringFormat.FormatFlags = StringFormatFlags.DirectionVertical;
									e.Graphics.DrawString(this.pTabPages[i].Text, font, this.pTabPages[i].Enabled ? textBrush : disabledTextBrush, tabRect, stringFormat);
									break;
								}
								break;
							}
							case TabAppearance.Buttons:
							case TabAppearance.FlatButtons:
							{
								// Only the selected tab is drawn pushed in.
								ButtonState state = ButtonState.Normal;
								if (i == this.SelectedIndex)
								{
									state = ButtonState.Pushed;
								}
								else
								{
									state = ButtonState.Normal;
								}
								tabRect = this.GetTabRect(i);
								ControlPaint.DrawButton(e.Graphics, tabRect, state);
								switch (this.pAlignment)
								{
								case TabAlignment.Top:
								case TabAlignment.Bottom:
									e.Graphics.DrawString(this.pTabPages[i].Text, font, this.pTabPages[i].Enabled ? textBrush : disabledTextBrush, tabRect, stringFormat);
									break;
								case TabAlignment.Left:
								case TabAlignment.Right:
									stringFormat.FormatFlags = StringFormatFlags.DirectionVertical;
									e.Graphics.DrawString(this.pTabPages[i].Text, font, this.pTabPages[i].Enabled ? textBrush : disabledTextBrush, tabRect, stringFormat);
									break;
								}
								break;
							}
							}
						}
						finally
						{
							if (font != null)
							{
								font.Dispose();
							}
						}
					}
					// Classic arrows are drawn after the tabs, covering any tab under them.
					if (this.pShowArrows && !this.pMultiLine)
					{
						if (this.pAlignment == TabAlignment.Top || this.pAlignment == TabAlignment.Bottom)
						{
							ControlPaint.DrawScrollButton(e.Graphics, this.ReturnBackArrowRect(), ScrollButton.Left, ButtonState.Normal);
							ControlPaint.DrawScrollButton(e.Graphics, this.ReturnForwardArrowRect(), ScrollButton.Right, ButtonState.Normal);
						}
						else
						{
							ControlPaint.DrawScrollButton(e.Graphics, this.ReturnBackArrowRect(), ScrollButton.Up, ButtonState.Normal);
							ControlPaint.DrawScrollButton(e.Graphics, this.ReturnForwardArrowRect(), ScrollButton.Down, ButtonState.Normal);
						}
					}
				}
				else
				{
					Rectangle selectedRect = new Rectangle(0, 0, base.Width, base.Height);
					selectedRect.Inflate(0, 2);
					Bitmap bitmap = null;
					ControlState tabState = ControlState.Normal;
					for (int i = this.TabPages.Count - 1; i >= 0; i--)
					{
						Rectangle tabRect = this.GetTabRect(i);
						// An empty rectangle ends the whole paint, so the body, the selected tab
						// and the arrows are not drawn in that pass.
						if(tabRect == Rectangle.Empty)
						{
							return;
						}
						Font tabFont = null;
						try
						{
							//当前tab
							if (this.SelectedIndex == i)
							{
								tabFont = new Font(this.Font.FontFamily, this.Font.Size, FontStyle.Bold);
							}
							else
							{
								tabFont = new Font(this.Font.FontFamily, this.Font.Size, FontStyle.Regular);
							}
							// For Left/Right the bitmap swaps width and height, so the tab is
							// drawn horizontally and rotated afterwards. A 20x60 Left tab uses a
							// 60x20 bitmap, which rotates back to 20x60.
							switch (this.pAlignment)
							{
							case TabAlignment.Top:
							case TabAlignment.Bottom:
								bitmap = new Bitmap(tabRect.Width, tabRect.Height, e.Graphics);
								break;
							case TabAlignment.Left:
							case TabAlignment.Right:
								bitmap = new Bitmap(tabRect.Height, tabRect.Width, e.Graphics);
								break;
							}
							Graphics tabGraphics = Graphics.FromImage(bitmap);
							try
							{
								tabState = ControlState.Normal;
								switch (this.Appearance)
								{
								case TabAppearance.Normal:
									// Normal tabs: any hovered tab uses the CheckedNormal state,
									// the selected tab when not hovered uses UncheckedPressed, and
									// all others use Normal.
									if (i == this.SelectedIndex && i == this.pMouseOverTab)
									{
										tabState = ControlState.ButtonCheckBoxCheckedNormal;
									}
									else if (i == this.pSelectedIndex)
									{
										tabState = ControlState.ButtonCheckBoxUncheckedPressed;
									}
									else if (i == this.pMouseOverTab)
									{
										tabState = ControlState.ButtonCheckBoxCheckedNormal;
									}
									else
									{
										tabState = ControlState.Normal;
									}
									XPThemes.DrawXPControl(base.Handle, tabGraphics, ControlClass.Tab, ControlPart.ExplorerBarNormalGroupHeader, tabState, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
									break;
								case TabAppearance.Buttons:
								case TabAppearance.FlatButtons:
									// Button tabs: hover takes precedence over selection.
									if (i == this.pMouseOverTab)
									{
										tabState = ControlState.ButtonCheckBoxUncheckedHot;
									}
									else if (i == this.SelectedIndex)
									{
										tabState = ControlState.ButtonCheckBoxUncheckedPressed;
									}
									else
									{
										tabState = ControlState.Normal;
									}
									XPThemes.DrawXPControl(base.Handle, tabGraphics, ControlClass.Button, ControlPart.ButtonPushButton, tabState, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
									break;
								}
								switch (this.pAlignment)
								{
								case TabAlignment.Top:
									if (this.pTabPages[i].Enabled)
									{
										tabGraphics.DrawString(this.pTabPages[i].Text, tabFont, textBrush, new Rectangle(-1, 0, bitmap.Width, bitmap.Height), stringFormat);
									}
									else
									{
										tabGraphics.DrawString(this.pTabPages[i].Text, tabFont, disabledTextBrush, new Rectangle(-1, 0, bitmap.Width, bitmap.Height), stringFormat);
									}
									break;
								case TabAlignment.Bottom:
									// The flip comes before DrawString, so only the themed
									// background is mirrored to open downward.
									bitmap.RotateFlip(RotateFlipType.RotateNoneFlipY);
									if (this.pTabPages[i].Enabled)
									{
										tabGraphics.DrawString(this.pTabPages[i].Text, tabFont, textBrush, new Rectangle(-1, 0, bitmap.Width, bitmap.Height), stringFormat);
									}
									else
									{
										tabGraphics.DrawString(this.pTabPages[i].Text, tabFont, disabledTextBrush, new Rectangle(-1, 0, bitmap.Width, bitmap.Height), stringFormat);
									}
									break;
								case TabAlignment.Left:
									if (this.pTabPages[i].Enabled)
									{
										tabGraphics.DrawString(this.pTabPages[i].Text, tabFont, textBrush, new Rectangle(0, 0, bitmap.Width, bitmap.Height), stringFormat);
									}
									else
									{
										tabGraphics.DrawString(this.pTabPages[i].Text, tabFont, disabledTextBrush, new Rectangle(0, 0, bitmap.Width, bitmap.Height), stringFormat);
									}
									// Rotating 270 degrees makes the text read bottom to top along
									// the left edge; Right uses 90 degrees, so its text reads top
									// to bottom.
									bitmap.RotateFlip(RotateFlipType.Rotate270FlipNone);
									break;
								case TabAlignment.Right:
									if (this.pTabPages[i].Enabled)
									{
										tabGraphics.DrawString(this.pTabPages[i].Text, tabFont, textBrush, new Rectangle(0, 0, bitmap.Width, bitmap.Height), stringFormat);
									}
									else
									{
										tabGraphics.DrawString(this.pTabPages[i].Text, tabFont, disabledTextBrush, new Rectangle(0, 0, bitmap.Width, bitmap.Height), stringFormat);
									}
									bitmap.RotateFlip(RotateFlipType.Rotate90FlipNone);
									break;
								}
							}
							finally
							{
								if (tabGraphics != null)
								{
									tabGraphics.Dispose();
								}
							}
							// Drawn unscaled at the tab's top-left; after rotation the bitmap
							// already matches the tab's orientation.
							e.Graphics.DrawImageUnscaled(bitmap, tabRect);
						}
						finally
						{
							// Each tab's bitmap and font are released before the next iteration
							// reuses the variables.
							if (bitmap != null)
							{
								bitmap.Dispose();
							}
							if (tabFont != null)
							{
								tabFont.Dispose();
							}
						}
					}
					// The body is painted after the tabs. For Top it starts one pixel into the
					// strip and is 2 pixels wider and 3 taller than the remaining area; other
					// alignments use the classic raised border.
					switch (this.pAlignment)
					{
					case TabAlignment.Top:
						XPThemes.DrawXPControl(base.Handle, e.Graphics, ControlClass.Tab, ControlPart.ExplorerBarSpecialGroupBackground, new Rectangle(base.ClientRectangle.X, base.ClientRectangle.Y + this.pTabsRect.Height - 1, base.ClientRectangle.Width + 2, base.ClientRectangle.Height - this.pTabsRect.Height + 3));
						break;
					case TabAlignment.Bottom:
						ControlPaint.DrawBorder3D(e.Graphics, new Rectangle(base.ClientRectangle.X, base.ClientRectangle.Y, base.ClientRectangle.Width, base.ClientRectangle.Height - this.pTabsRect.Height), Border3DStyle.Raised, Border3DSide.All);
						break;
					case TabAlignment.Left:
						ControlPaint.DrawBorder3D(e.Graphics, new Rectangle(base.ClientRectangle.X + this.pTabsRect.Width, base.ClientRectangle.Y, base.ClientRectangle.Width - this.pTabsRect.Width, base.ClientRectangle.Height), Border3DStyle.Raised, Border3DSide.All);
						break;
					case TabAlignment.Right:
						ControlPaint.DrawBorder3D(e.Graphics, new Rectangle(base.ClientRectangle.X, base.ClientRectangle.Y, base.ClientRectangle.Width - this.pTabsRect.Width, base.ClientRectangle.Height), Border3DStyle.Raised, Border3DSide.All);
						break;
					}
					// The selected tab is redrawn on top of the body and its neighbours. It is
					// always bold and uses textBrush even when its page is disabled.
					if(this.pSelectedIndex > -1 && this.pSelectedIndex < this.pTabPages.Count)
					{
						//当前选中的Tab是选中状态的图片
						selectedRect = this.GetTabRect(this.pSelectedIndex);
						switch (this.pAlignment)
						{
						case TabAlignment.Top:
						case TabAlignment.Bottom:
							bitmap = new Bitmap(selectedRect.Width, selectedRect.Height, e.Graphics);
							break;
						case TabAlignment.Left:
						case TabAlignment.Right:
							bitmap = new Bitmap(selectedRect.Height, selectedRect.Width, e.Graphics);
							break;
						}
						try
						{
							Graphics selectedGraphics = System.Drawing.Graphics.FromImage(bitmap);
							try
							{
								tabState = ControlState.ButtonCheckBoxUncheckedPressed;
								switch (this.Appearance)
								{
								case TabAppearance.Normal:
									// Hovering the selected tab switches it to the same state used
									// for hover in the loop above.
									if (this.pMouseOverTab == this.pSelectedIndex)
									{
										tabState = ControlState.ButtonCheckBoxCheckedNormal;
									}
									else
									{
										tabState = ControlState.ButtonCheckBoxUncheckedPressed;
									}
									XPThemes.DrawXPControl(base.Handle, selectedGraphics, ControlClass.Tab, ControlPart.ExplorerBarNormalGroupHeader, tabState, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
									break;
								case TabAppearance.Buttons:
								case TabAppearance.FlatButtons:
									if (this.pMouseOverTab == this.pSelectedIndex)
									{
										tabState = ControlState.ButtonCheckBoxUncheckedHot;
									}
									else
									{
										tabState = ControlState.ButtonCheckBoxUncheckedPressed;
									}
									XPThemes.DrawXPControl(base.Handle, selectedGraphics, ControlClass.Button, ControlPart.ButtonPushButton, tabState, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
									break;
								}
								Font selectedFont = new Font(this.Font.FontFamily, this.Font.Size, FontStyle.Bold);
								try
								{
									switch (this.pAlignment)
									{
									case TabAlignment.Top:
										selectedGraphics.DrawString(this.pTabPages[this.pSelectedIndex].Text, selectedFont, textBrush, new Rectangle(-1, 0, bitmap.Width, bitmap.Height), stringFormat);
										break;
									case TabAlignment.Bottom:
										bitmap.RotateFlip(RotateFlipType.RotateNoneFlipY);
										selectedGraphics.DrawString(this.pTabPages[this.pSelectedIndex].Text, selectedFont, textBrush, new Rectangle(-1, 0, bitmap.Width, bitmap.Height), stringFormat);
										break;
									case TabAlignment.Left:
										selectedGraphics.DrawString(this.pTabPages[this.pSelectedIndex].Text, selectedFont, textBrush, new Rectangle(0, 0, bitmap.Width, bitmap.Height), stringFormat);
										bitmap.RotateFlip(RotateFlipType.Rotate270FlipNone);
										break;
									case TabAlignment.Right:
										selectedGraphics.DrawString(this.pTabPages[this.pSelectedIndex].Text, selectedFont, textBrush, new Rectangle(0, 0, bitmap.Width, bitmap.Height), stringFormat);
										bitmap.RotateFlip(RotateFlipType.Rotate90FlipNone);
										break;
									}
								}
								finally
								{
									if (selectedFont != null)
									{
										selectedFont.Dispose();
									}
								}
							}
							finally
							{
								if (selectedGraphics != null)
								{
									selectedGraphics.Dispose();
								}
							}
							e.Graphics.DrawImageUnscaled(bitmap, selectedRect);
						}
						finally
						{
							bitmap.Dispose();
						}
					}
					// Themed arrows are drawn last so they stay above any tabs scrolled under
					// them.
					if (this.pShowArrows && !this.pMultiLine)
					{
						if (this.pAlignment == TabAlignment.Top || this.pAlignment == TabAlignment.Bottom)
						{
							XPThemes.DrawXPControl(base.Handle, e.Graphics, ControlClass.Spin, ControlPart.ButtonGroupBox, this.ReturnBackArrowRect());
							XPThemes.DrawXPControl(base.Handle, e.Graphics, ControlClass.Spin, ControlPart.ButtonCheckBox, this.ReturnForwardArrowRect());
						}
						else
						{
							XPThemes.DrawXPControl(base.Handle, e.Graphics, ControlClass.Spin, ControlPart.ButtonPushButton, this.ReturnBackArrowRect());
							XPThemes.DrawXPControl(base.Handle, e.Graphics, ControlClass.Spin, ControlPart.ButtonRadioButton, this.ReturnForwardArrowRect());
						}
					}
				}
			}
			finally
			{
				// The brushes and format are created before the try, so they are always released,
				// including on the early return for an empty tab rectangle.
				textBrush.Dispose();
				stringFormat.Dispose();
				disabledTextBrush.Dispose();
			}
		}

		/// <summary>
		/// A page's Enabled change alters its label colour and clickability, so the strip is
		/// repainted.
		/// </summary>
		private void Tab_EnabledChanged(object sender, EventArgs e)
		{
			this.Invalidate();
		}

		private const int VerticalGap = 2;

		private const int HorizontalGap = 4;

		private const int SelectedTabHigher = 2;

		/// <summary>
		/// Pixels pTabOffset changes per arrow click.
		/// </summary>
		private const int ArrowMoveAmount = 30;

		/// <summary>
		/// Pixels reserved at the far end of the strip for the two 16-pixel scroll arrows.
		/// </summary>
		internal const int ArrowEdge = 32;

		/// <summary>
		/// Scroll offset of the strip. Forward clicks lower it and back clicks raise it while it is
		/// below zero.
		/// </summary>
		private int pTabOffset;

		private System.ComponentModel.Container components;

		private TabCollection pTabPages;

		private Panel pDesignTab;

		private bool pThemeAware;

		private Size TabSize;

		/// <summary>
		/// Index of the hovered tab, or -1 when none is hovered.
		/// </summary>
		private int pMouseOverTab;

		private bool pHotTrack;

		private TabSizeMode pSizeMode;

		private bool pMultiLine;

		/// <summary>
		/// Kept in step with pSelectedIndex: null exactly when the index is -1 in the paths that
		/// set both.
		/// </summary>
		private Panel pSelectedTab;

		/// <summary>
		/// Index of the selected page in pTabPages, or -1 for no selection.
		/// </summary>
		private int pSelectedIndex;

		private TabAlignment pAlignment;

		private TabAppearance pAppearance;

		/// <summary>
		/// One rectangle per page index, read by GetTabRect for painting and hit tests.
		/// </summary>
		private Rectangle[] pTabRects;

		private Size pFixedTabSize;

		/// <summary>
		/// Area taken by the whole strip; its height or width is subtracted to place the body
		/// border.
		/// </summary>
		internal Rectangle pTabsRect;

		/// <summary>
		/// Arrows are drawn and clickable only when this is set and Multiline is off.
		/// </summary>
		internal bool pShowArrows;

		/// <summary>
		/// Together with pThemeAware, this decides between classic and themed painting; it is
		/// reread on a theme change.
		/// </summary>
		internal bool pSupportsThemes;
	}
}
