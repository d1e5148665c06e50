/*
 * Sets the marquee block width of a system progress bar by operating system: 40 before Vista and
 * 100 on Vista or later. The setter is empty, so assigned values are discarded.
 */
using System;
using System.Windows.Forms;

namespace Elegant.Ui
{
    #region Theme: System / Skin: ProgressBar

    [Serializable]
    public class SystemProgressBarSkin : ProgressBarSkin
    {
        #region Properties

        public override int MarqueeWith
        {
            get
            {
                if (!SystemInfo.IsWindowsVistaOrHigher)
                    return 40;
                else
                    return 100;
            }
            set
            {
            }
        }
        #endregion
    }
    #endregion
}
