/*
 * Normal-state split button glyph: normal theme state, or a classic raised button when drawn
 * without visual styles.
 */
namespace Elegant.Ui.Common.Theme.System
{
    using global::System.Drawing;
    using global::System.Windows.Forms;

    [global::System.Serializable]
    public class SplitButtonGlyphNormal : SplitButtonGlyphBase
    {
        protected override void RenderNonThemed( Graphics g, Rectangle bounds )
        {
            ControlPaint.DrawButton( g, bounds, ButtonState.Normal );
        }

        protected override UxThemeState ThemeState
        {
            get { return UxThemeState.Normal; }
        }
    }
}
