/*
 * Hovered state of a horizontal scroll bar's next button: hot right arrow, hot left arrow in
 * right-to-left layout, normal classic button.
 */
namespace Elegant.Ui.Common.Theme.System
{
    using global::System.Windows.Forms;

    [global::System.Serializable]
    public class HorizontalScrollBarHoveredNextButtonGlyph : HorizontalScrollBarNextButtonBaseGlyph
    {
        protected override UxThemeState ThemeState { get { return UxThemeState.ArrowBtnRightHot; } }
        /// <summary>
        /// Returned instead of ThemeState when the layout is right-to-left.
        /// </summary>
        protected override UxThemeState RtlThemeState { get { return UxThemeState.ArrowBtnLeftHot; } }
        protected override ButtonState ButtonState { get { return ButtonState.Normal; } }
    }
}
