/*
 * Raises a static event carrying the screen cursor position for each mouse-move message seen by
 * this message filter.
 */
using System.Windows.Forms;
using System.Drawing;

namespace JalvaVel
{
    public class MouseMessageFilter : IMessageFilter
    {
        const int WM_MOUSEMOVE = 0x0200;

        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg == WM_MOUSEMOVE)
            {
                Point cursorlocation = Control.MousePosition;
                // The position is in screen coordinates, not relative to any control, and the
                // sender is null.
                MouseMove(null, new MouseEventArgs(MouseButtons.None, 0, cursorlocation.X, cursorlocation.Y, 0));
            }
            // Returning false still delivers the message to its control.
            return false;
        }
        /// <summary>
        /// The empty delegate keeps the event non-null, so it can be raised without a null check.
        /// </summary>
        public static event MouseEventHandler MouseMove = delegate { };
    }
}
