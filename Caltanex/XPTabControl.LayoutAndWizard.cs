using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Caltanex
{
	public partial class XPTabControl
	{
		public XPTabControl()
		{
			this.pTabPages = new TabCollection();
			this.pTabPages.Inserted += new TabCollection.CollectionChangeHandler(this.pTabPages_Inserted);
			this.pTabPages.Removing += new TabCollection.CollectionChangeHandler(this.pTabPages_Removing);
			this.pTabPages.Removed += new TabCollection.CollectionChangeHandler(this.pTabPages_Removed);
			this.pTabPages.Cleared += new TabCollection.CollectionClearHandler(this.pTabPages_Cleared);
			this.pSelectedIndex = -1;
			this.pMouseOverTab = -1;
			this.pThemeAware = true;
			this.pFixedTabSize = new Size(48, 20);
			this.pTabRects = new Rectangle[0];
			this.pSupportsThemes = XPThemes.SupportsThemes;
			base.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.ResizeRedraw, true);
			this.InitializeComponent();
		}

		/// <summary>
		/// Lays out the tab strip and the pages. Tabs are as long as their bold caption plus
		/// 2 x HorizontalGap on each side (FixedTabSize in Fixed mode), shared out evenly in
		/// FillToRight mode, and as thick as the font plus 2 x VerticalGap. In single-line mode they
		/// start at pTabOffset and the scroll arrows show when they do not fit; in multi-line mode
		/// they wrap into rows. The pages fill the rest of the control and only the selected one is
		/// visible.
		/// </summary>
		internal void CalculateTabs()
		{
			if (this.pTabPages == null)
				return;
			bool horizontal = this.pAlignment == TabAlignment.Top || this.pAlignment == TabAlignment.Bottom;
			int stripLength = horizontal ? base.ClientSize.Width : base.ClientSize.Height;
			int thickness = this.pSizeMode == TabSizeMode.Fixed ? this.pFixedTabSize.Height : this.Font.Height + VerticalGap * 2 + SelectedTabHigher;
			int count = this.pTabPages.Count;
			int[] lengths = new int[count];
			int total = 0;
			using (Font bold = new Font(this.Font, FontStyle.Bold))
			{
				for (int i = 0; i < count; i++)
				{
					if (this.pSizeMode == TabSizeMode.Fixed)
						lengths[i] = this.pFixedTabSize.Width;
					else
						lengths[i] = TextRenderer.MeasureText(this.pTabPages[i].Text, bold).Width + HorizontalGap * 4;
					total += lengths[i];
				}
			}
			if (this.pSizeMode == TabSizeMode.FillToRight && !this.pMultiLine && count > 0 && total < stripLength)
			{
				for (int i = 0; i < count; i++)
					lengths[i] = stripLength / count;
				total = lengths[0] * count;
			}
			this.pShowArrows = !this.pMultiLine && total > stripLength;
			if (!this.pShowArrows)
				this.pTabOffset = 0;

			Rectangle[] rects = new Rectangle[count];
			int pos = this.pMultiLine ? 0 : this.pTabOffset;
			int row = 0;
			for (int i = 0; i < count; i++)
			{
				if (this.pMultiLine && pos > 0 && pos + lengths[i] > stripLength)
				{
					row++;
					pos = 0;
				}
				switch (this.pAlignment)
				{
				case TabAlignment.Top:
					rects[i] = new Rectangle(pos, row * thickness, lengths[i], thickness);
					break;
				case TabAlignment.Bottom:
					rects[i] = new Rectangle(pos, base.ClientSize.Height - (row + 1) * thickness, lengths[i], thickness);
					break;
				case TabAlignment.Left:
					rects[i] = new Rectangle(row * thickness, pos, thickness, lengths[i]);
					break;
				case TabAlignment.Right:
					rects[i] = new Rectangle(base.ClientSize.Width - (row + 1) * thickness, pos, thickness, lengths[i]);
					break;
				}
				pos += lengths[i];
			}
			this.pTabRects = rects;

			int strip = count == 0 ? 0 : (row + 1) * thickness;
			Rectangle page = Rectangle.Empty;
			switch (this.pAlignment)
			{
			case TabAlignment.Top:
				this.pTabsRect = new Rectangle(0, 0, base.ClientSize.Width, strip);
				page = new Rectangle(2, strip + 2, base.ClientSize.Width - 4, base.ClientSize.Height - strip - 4);
				break;
			case TabAlignment.Bottom:
				this.pTabsRect = new Rectangle(0, base.ClientSize.Height - strip, base.ClientSize.Width, strip);
				page = new Rectangle(2, 2, base.ClientSize.Width - 4, base.ClientSize.Height - strip - 4);
				break;
			case TabAlignment.Left:
				this.pTabsRect = new Rectangle(0, 0, strip, base.ClientSize.Height);
				page = new Rectangle(strip + 2, 2, base.ClientSize.Width - strip - 4, base.ClientSize.Height - 4);
				break;
			case TabAlignment.Right:
				this.pTabsRect = new Rectangle(base.ClientSize.Width - strip, 0, strip, base.ClientSize.Height);
				page = new Rectangle(2, 2, base.ClientSize.Width - strip - 4, base.ClientSize.Height - 4);
				break;
			}
			for (int i = 0; i < count; i++)
				if (this.pTabPages[i].Bounds != page)
					this.pTabPages[i].Bounds = page;
			this.SetVisibleTab();
			this.Invalidate();
		}
	}

	/// <summary>
	/// The pages of an XPTabControl or a Wizard. It tells its owner when a page has been inserted,
	/// is about to be removed, has been removed, or when all pages have been cleared.
	/// </summary>
	public class TabCollection : CollectionBase
	{
		public delegate void CollectionChangeHandler(int index, object value);
		public delegate void CollectionClearHandler();

		public event CollectionChangeHandler Inserted;
		public event CollectionChangeHandler Removing;
		public event CollectionChangeHandler Removed;
		public event CollectionClearHandler Cleared;

		public Panel this[int index]
		{
			get { return (Panel)List[index]; }
		}

		public int Add(Panel Page)
		{
			return List.Add(Page);
		}

		public int IndexOf(Panel Page)
		{
			return List.IndexOf(Page);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			if (Inserted != null)
				Inserted(index, value);
		}

		protected override void OnRemove(int index, object value)
		{
			if (Removing != null)
				Removing(index, value);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			if (Removed != null)
				Removed(index, value);
		}

		protected override void OnClearComplete()
		{
			if (Cleared != null)
				Cleared();
		}
	}

	/// <summary>
	/// Shows its Panel pages one at a time, filling the control; SelectedPageIndex steps between
	/// them. At design time each page draws back and forward arrows in its bottom-right corner.
	/// </summary>
	public class Wizard : ContainerControl
	{
		private TabCollection pPages = new TabCollection();
		private int pSelectedPageIndex = -1;

		public Wizard()
		{
			pPages.Inserted += new TabCollection.CollectionChangeHandler(pPages_Inserted);
			pPages.Removing += new TabCollection.CollectionChangeHandler(pPages_Removing);
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TabCollection Pages
		{
			get { return pPages; }
		}

		/// <summary>
		/// Index of the page shown; an index outside the pages is ignored.
		/// </summary>
		[DefaultValue(-1)]
		public int SelectedPageIndex
		{
			get { return pSelectedPageIndex; }
			set
			{
				if (value < 0 || value >= pPages.Count)
					return;
				pSelectedPageIndex = value;
				for (int i = 0; i < pPages.Count; i++)
					pPages[i].Visible = i == value;
			}
		}

		internal Rectangle ReturnBackArrowRect(Panel Page)
		{
			return new Rectangle(Page.ClientSize.Width - 32, Page.ClientSize.Height - 16, 16, 16);
		}

		internal Rectangle ReturnForwardArrowRect(Panel Page)
		{
			return new Rectangle(Page.ClientSize.Width - 16, Page.ClientSize.Height - 16, 16, 16);
		}

		private void pPages_Inserted(int index, object value)
		{
			Panel page = (Panel)value;
			page.Dock = DockStyle.Fill;
			Controls.Add(page);
			if (pSelectedPageIndex < 0)
				SelectedPageIndex = index;
			else
				page.Visible = false;
		}

		private void pPages_Removing(int index, object value)
		{
			Controls.Remove((Control)value);
		}
	}
}
