/*
 * Top-side tab glyph in its hovered state, using the hot theme state.
 */
namespace Elegant.Ui.Common.Theme.System
{
    using global::System.Windows.Forms;

    [global::System.Serializable]
    public class TabGlyphTopHovered : TabGlyphTopBase
    {
        protected override UxThemeState ThemeState { get { return UxThemeState.Hot; } }
    }
}
