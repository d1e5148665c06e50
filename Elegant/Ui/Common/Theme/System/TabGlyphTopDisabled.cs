/*
 * Top-side tab glyph in its disabled state, using the disabled theme state.
 */
namespace Elegant.Ui.Common.Theme.System
{
    using global::System.Windows.Forms;

    [global::System.Serializable]
    public class TabGlyphTopDisabled : TabGlyphTopBase
    {
        protected override UxThemeState ThemeState { get { return UxThemeState.Disabled; } }
    }
}
