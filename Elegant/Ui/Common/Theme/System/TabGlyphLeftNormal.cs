/*
 * Left-side tab glyph in its normal state, using the normal theme state.
 */
namespace Elegant.Ui.Common.Theme.System
{
    using global::System.Windows.Forms;

    [global::System.Serializable]
    public class TabGlyphLeftNormal : TabGlyphLeftBase
    {
        protected override UxThemeState ThemeState { get { return UxThemeState.Normal; } }
    }
}
