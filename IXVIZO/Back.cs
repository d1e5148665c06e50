using System.Drawing;

namespace IXVIZO
{
    /// <summary>
    /// The form every CRM screen derives from: the CRM's dark background (the screens draw white text on it)
    /// and, through IXVIZO.Classes.Base, the LANBERIX service and the caches.
    /// </summary>
    public class Back : Classes.Base
    {
        public Back()
        {
            BackColor = Color.FromArgb(31, 58, 95);
            ForeColor = Color.White;
        }
    }
}
