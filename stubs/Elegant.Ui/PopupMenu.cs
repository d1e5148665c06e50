// Stand-in for the Elegant.Ui popup menu (the library is not served; own code written from its callers):
// a component holding controls that a DropDown shows in a Windows Forms drop-down, one under the other;
// clicking an item runs it and closes the menu.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using WF = System.Windows.Forms;

namespace Elegant.Ui
{
    public enum PopupPlacementMode
    {
        BottomLeft
    }

    public class PopupMenu : Component, ISupportInitialize
    {
        private WF.ToolStripDropDown mDrop;

        public PopupMenu(IContainer container)
        {
            if (container != null) container.Add(this);
        }

        public List<WF.Control> Items { get; } = new List<WF.Control>();
        public PopupPlacementMode PlacementMode { get; set; }
        public bool KeepPopupsWithOffsetPlacementWithinPlacementArea { get; set; }
        public Size Size { get; set; }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }

        /// <summary>Shows the items below the owner's bottom-left corner.</summary>
        internal void Show(WF.Control owner)
        {
            if (mDrop == null)
            {
                WF.Panel list = new WF.Panel();
                int y = 0, width = Size.Width;
                foreach (WF.Control item in Items)
                {
                    int height = item.Height > 0 ? item.Height : 23;
                    width = System.Math.Max(width, item.Width);
                    item.SetBounds(0, y, 0, height, WF.BoundsSpecified.Location | WF.BoundsSpecified.Height);
                    item.Click += delegate { mDrop.Close(); };
                    list.Controls.Add(item);
                    y += height;
                }
                foreach (WF.Control item in Items) item.Width = width;
                list.Size = new Size(width, y);
                WF.ToolStripControlHost host = new WF.ToolStripControlHost(list);
                host.Margin = host.Padding = WF.Padding.Empty;
                host.AutoSize = false;
                host.Size = list.Size;
                mDrop = new WF.ToolStripDropDown();
                mDrop.Padding = WF.Padding.Empty;
                mDrop.Items.Add(host);
            }
            mDrop.Show(owner, new Point(0, owner.Height));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && mDrop != null) mDrop.Dispose();
            base.Dispose(disposing);
        }
    }
}
