/*
 * Extends ListView with a Scroll event that is raised after the control handles wheel, scrollbar
 * or certain key-down messages.
 */
using System;
using System.Windows.Forms;

namespace SharedUtils
{
    class ScrollListView : ListView
    {
        private const int WM_HSCROLL = 276;
        private const int WM_VSCROLL = 277;
        private const int WM_MOUSEWHEEL = 522;
        private const int KEYDOWN = 0x100;

        public event EventHandler Scroll;

        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        protected void OnScroll()
        {
            if (this.Scroll != null)
            {
                Scroll(this, EventArgs.Empty);
            }
        }

        protected override void WndProc(ref Message m)
        {
            // check if the nessages match the wheel or scrollbar events.
            base.WndProc(ref m);

            // The check runs after base.WndProc, so handlers see the view already moved; a
            // key-down counts only for two specific key codes.
            if (m.Msg == WM_MOUSEWHEEL ||
                m.Msg == WM_VSCROLL ||
                m.Msg == WM_HSCROLL ||
                (m.Msg == KEYDOWN && (m.WParam == (IntPtr)40 || m.WParam == (IntPtr)35)))
                OnScroll();
        }
    }
}
