// Stand-in for the Elegant.Ui ribbon tab page and group (the library is not served; own code written
// from its callers): a tab page lays its groups out left to right and scrolls sideways when they are
// wider than it; a group lays its controls out left to right at full height, each as wide as its text
// and image need.
using System.ComponentModel;
using System.Drawing;
using WF = System.Windows.Forms;

namespace Elegant.Ui
{
    public class RibbonTabPage : WF.Panel, ISupportInitialize
    {
        internal Ribbon Owner;
        internal bool Shown = true;

        public string KeyTip { get; set; }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }

        public override Color BackColor
        {
            get { return SkinManager.PageColor; }
            set { }
        }

        protected override void SetVisibleCore(bool value)
        {
            Shown = value;
            base.SetVisibleCore(value);
            if (Owner != null) Owner.Invalidate();
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);
            if (Owner != null) Owner.Invalidate();
        }

        protected override void OnEnabledChanged(System.EventArgs e)
        {
            base.OnEnabledChanged(e);
            if (Owner != null) Owner.Invalidate();
        }

        protected override void OnVisibleChanged(System.EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible) PerformLayout();
        }

        public RibbonTabPage()
        {
            AutoScroll = true;
        }

        protected override void OnLayout(WF.LayoutEventArgs e)
        {
            // Groups past the right edge are reached with a scroll bar under them.
            int width = 1, x = 1 + AutoScrollPosition.X;
            foreach (WF.Control group in Controls)
                if (group.Visible) width += group.Width + 2;
            int height = Height - 2 - (width > Width ? WF.SystemInformation.HorizontalScrollBarHeight : 0);
            foreach (WF.Control group in Controls)
            {
                if (!group.Visible) continue;
                group.SetBounds(x, 1, 0, height, WF.BoundsSpecified.Location | WF.BoundsSpecified.Height);
                x += group.Width + 2;
            }
            base.OnLayout(e);
        }
    }

    public class RibbonGroup : WF.Panel, ISupportInitialize
    {
        public bool DialogLauncherButtonVisible { get; set; }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }

        protected override void OnVisibleChanged(System.EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible) PerformLayout();
        }

        protected override void OnLayout(WF.LayoutEventArgs e)
        {
            int x = 3;
            foreach (WF.Control c in Controls)
            {
                if (!c.Visible) continue;
                int width = System.Math.Max(c.Width, WF.TextRenderer.MeasureText(c.Text, c.Font).Width + 10);
                c.SetBounds(x, 2, width, ClientSize.Height - 4);
                x += width + 1;
            }
            if (Width != x + 3) Width = x + 3;
        }

        protected override void OnPaint(WF.PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Pen pen = new Pen(SystemColors.ControlDark))
                e.Graphics.DrawLine(pen, Width - 1, 3, Width - 1, Height - 4);
        }
    }
}
