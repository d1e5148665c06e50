// Stand-in for the Elegant.Ui ribbon (the library is not served; own code written from its callers):
// a Windows Forms control that draws a strip of its tab pages' headers and shows the current page
// under it. Clicking a header selects that page, double-clicking one minimizes or restores the
// ribbon; the quick access toolbar is a row of its controls' names, above or below the ribbon.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using WF = System.Windows.Forms;

namespace Elegant.Ui
{
    public enum QuickAccessToolbarPlacementMode
    {
        AboveRibbon,
        BelowRibbon
    }

    public class RibbonTabPageCollection : Collection<RibbonTabPage>
    {
        private readonly Ribbon mOwner;

        internal RibbonTabPageCollection(Ribbon owner)
        {
            mOwner = owner;
        }

        public void AddRange(RibbonTabPage[] pages)
        {
            foreach (RibbonTabPage page in pages) Add(page);
        }

        protected override void InsertItem(int index, RibbonTabPage item)
        {
            base.InsertItem(index, item);
            item.Owner = mOwner;
            item.Disposed += PageDisposed;
            mOwner.ShowPage();
        }

        protected override void RemoveItem(int index)
        {
            RibbonTabPage item = this[index];
            base.RemoveItem(index);
            item.Owner = null;
            item.Disposed -= PageDisposed;
            // A removed current page gives way to the first page still shown.
            if (item == mOwner.CurrentTabPage)
            {
                RibbonTabPage next = null;
                foreach (RibbonTabPage page in this)
                    if (next == null && page.Shown && !page.IsDisposed) next = page;
                mOwner.CurrentTabPage = next;
            }
            mOwner.ShowPage();
        }

        private void PageDisposed(object sender, EventArgs e)
        {
            if (!mOwner.Closing) Remove((RibbonTabPage)sender);
        }
    }

    public class Ribbon : WF.Control, ISupportInitialize
    {
        private const int StripHeight = 24, ToolbarHeight = 22;
        private RibbonTabPage mCurrent;
        private bool mMinimized;
        private QuickAccessToolbarPlacementMode mPlacement;
        // Set while the ribbon disposes its pages, so that no other page is selected meanwhile.
        internal bool Closing;
        // Header and toolbar rectangles of the last paint, for hit testing.
        private readonly List<KeyValuePair<Rectangle, object>> mHits = new List<KeyValuePair<Rectangle, object>>();

        public event EventHandler CurrentTabPageChanged;
        public event EventHandler MinimizedChanged;
        public event EventHandler QuickAccessToolbarPlacementModeChanged;

        public Ribbon()
        {
            TabPages = new RibbonTabPageCollection(this);
            DoubleBuffered = true;
            SetStyle(WF.ControlStyles.ResizeRedraw, true);
        }

        public string Id { get; set; }
        public RibbonTabPageCollection TabPages { get; }
        public List<IControl> QuickAccessToolbarControls { get; } = new List<IControl>();
        public ControlImageSet ApplicationButtonImages { get; } = new ControlImageSet();
        public ControlImageSet HelpButtonImages { get; } = new ControlImageSet();
        public bool CustomTitleBarEnabled { get; set; }
        public bool QuickAccessToolbarCustomizationDialogEnabled { get; set; }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }

        public RibbonTabPage CurrentTabPage
        {
            get { return mCurrent; }
            set
            {
                if (value == mCurrent) return;
                mCurrent = value;
                ShowPage();
                if (CurrentTabPageChanged != null) CurrentTabPageChanged(this, EventArgs.Empty);
            }
        }

        public bool Minimized
        {
            get { return mMinimized; }
            set
            {
                if (value == mMinimized) return;
                mMinimized = value;
                ShowPage();
                if (MinimizedChanged != null) MinimizedChanged(this, EventArgs.Empty);
            }
        }

        public QuickAccessToolbarPlacementMode QuickAccessToolbarPlacementMode
        {
            get { return mPlacement; }
            set
            {
                if (value == mPlacement) return;
                mPlacement = value;
                PerformLayout();
                Invalidate();
                if (QuickAccessToolbarPlacementModeChanged != null) QuickAccessToolbarPlacementModeChanged(this, EventArgs.Empty);
            }
        }

        public override Color BackColor
        {
            get { return SkinManager.StripColor; }
            set { }
        }

        /// <summary>The area under the header strip where the current page shows.</summary>
        public override Rectangle DisplayRectangle
        {
            get
            {
                int top = StripHeight + (mPlacement == QuickAccessToolbarPlacementMode.AboveRibbon ? ToolbarHeight : 0);
                int bottom = mPlacement == QuickAccessToolbarPlacementMode.BelowRibbon ? ToolbarHeight : 0;
                return new Rectangle(0, top, ClientSize.Width, Math.Max(0, ClientSize.Height - top - bottom));
            }
        }

        /// <summary>Keeps the current page (and only it) among the child controls, unless minimized.</summary>
        internal void ShowPage()
        {
            for (int i = Controls.Count - 1; i >= 0; i--)
                if (Controls[i] != mCurrent || mMinimized) Controls.RemoveAt(i);
            if (mCurrent != null && !mMinimized && !mCurrent.IsDisposed && mCurrent.Parent != this) Controls.Add(mCurrent);
            PerformLayout();
            Invalidate();
        }

        protected override void OnLayout(WF.LayoutEventArgs e)
        {
            base.OnLayout(e);
            if (mCurrent != null && mCurrent.Parent == this) mCurrent.Bounds = DisplayRectangle;
        }

        protected override void OnPaint(WF.PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            Color text = SkinManager.StripTextColor;
            mHits.Clear();
            int toolbarTop = mPlacement == QuickAccessToolbarPlacementMode.AboveRibbon ? 0 : ClientSize.Height - ToolbarHeight;
            int stripTop = mPlacement == QuickAccessToolbarPlacementMode.AboveRibbon ? ToolbarHeight : 0;
            int x = 4;
            foreach (IControl item in QuickAccessToolbarControls)
            {
                WF.Control c = item as WF.Control;
                if (c == null || c.IsDisposed) continue;
                Rectangle r = new Rectangle(x, toolbarTop + 2, WF.TextRenderer.MeasureText(c.Text, Font).Width + 8, ToolbarHeight - 4);
                g.DrawRectangle(SystemPens.ControlDark, r);
                WF.TextRenderer.DrawText(g, c.Text, Font, r, c.Enabled ? text : SystemColors.GrayText);
                mHits.Add(new KeyValuePair<Rectangle, object>(r, c));
                x = r.Right + 4;
            }
            x = 4;
            foreach (RibbonTabPage page in TabPages)
            {
                if (!page.Shown || page.IsDisposed) continue;
                Rectangle r = new Rectangle(x, stripTop + 2, WF.TextRenderer.MeasureText(page.Text, Font).Width + 16, StripHeight - 2);
                if (page == mCurrent)
                {
                    using (Brush b = new SolidBrush(SkinManager.PageColor)) g.FillRectangle(b, r);
                    g.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height);
                }
                Color color = page == mCurrent ? SystemColors.ControlText : text;
                WF.TextRenderer.DrawText(g, page.Text, Font, r, page.Enabled ? color : SystemColors.GrayText);
                mHits.Add(new KeyValuePair<Rectangle, object>(r, page));
                x = r.Right + 2;
            }
        }

        protected override void Dispose(bool disposing)
        {
            Closing = true;
            if (disposing)
                foreach (RibbonTabPage page in new List<RibbonTabPage>(TabPages)) page.Dispose();
            base.Dispose(disposing);
        }

        private object HitAt(Point p)
        {
            foreach (KeyValuePair<Rectangle, object> hit in mHits)
                if (hit.Key.Contains(p)) return hit.Value;
            return null;
        }

        protected override void OnMouseClick(WF.MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Button != WF.MouseButtons.Left) return;
            object hit = HitAt(e.Location);
            RibbonTabPage page = hit as RibbonTabPage;
            Button button = hit as Button;
            if (page != null && page.Enabled) CurrentTabPage = page;
            else if (button != null && button.Enabled) button.RunCommand();
        }

        protected override void OnMouseDoubleClick(WF.MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (HitAt(e.Location) is RibbonTabPage) Minimized = !Minimized;
        }
    }
}
