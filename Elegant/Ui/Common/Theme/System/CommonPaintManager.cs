/*
 * Exposes fixed system colors (Control, ControlText and ControlDark) as the common background,
 * foreground and border colors. Each property reads SystemColors at the time of the call, so the
 * values follow changes to the system colors.
 */
namespace Elegant.Ui.Common.Theme.System {
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Drawing;
    using global::System.Windows.Forms;

    /// <summary>
    /// Represents a WinForms-based <see cref="IPaintManager"/>.
    /// </summary>
    public class CommonPaintManager : ICommonPaintManager {
        /// <summary>
        /// No resources are held, so there is nothing to release.
        /// </summary>
        public void Dispose() { }

        public Color BackgroundColor {
            get {
                return SystemColors.Control;
            }
        }

        public Color ForegroundColor {
            get {
                return SystemColors.ControlText;
            }
        }

        public Color BorderColor {
            get {
                return SystemColors.ControlDark;
            }
        }
    }
}
