/*
 * Draws the moving overlay of a progress bar's theme, and only when it can draw it.
 */
namespace Elegant.Ui.Common.Theme.System {
    using global::System;
    using global::System.Drawing;
    using global::System.Windows.Forms;

    [Serializable]
    public class ProgressBarMoveoverlayGlyph : Glyph {
        public override void Render(Control control, Graphics g, Rectangle bounds, bool rtlCorrection) {
            Elegant.Ui.ProgressBar progressBar = (Elegant.Ui.ProgressBar)control;
            // At the minimum value there is no filled part, so nothing is drawn.
            if(progressBar.Value == progressBar.Minimum) {
                return;
            }
            IntPtr handle = UxThemeHandleCache.GetThemeHandle(control, "PROGRESS");
            // The overlay is drawn only if the PROGRESS theme opens and defines the MovingOverlay
            // part. Otherwise the method draws nothing, with no fallback.
            if(handle != IntPtr.Zero && WinApi.IsThemePartDefined(handle, Convert.ToInt32(UxThemePart.MovingOverlay), 0) != 0) {
                UxThemeUtilities.DrawThemeBackground(handle, g, (int)UxThemePart.MovingOverlay, 0, Elegant.Ui.Control.RectangleToWindowfulParent(control, bounds));
            }
        }
    }
}
