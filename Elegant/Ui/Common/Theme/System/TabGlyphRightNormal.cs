/*
 * Supplies the Normal theme state to the right-hand tab glyph base.
 */
namespace Elegant.Ui.Common.Theme.System {
    using global::System;
    using global::System.Drawing;
    using global::System.Windows.Forms;
    using Elegant.Ui;

    [Serializable]
    public class TabGlyphRightNormal : TabGlyphRightBase {
        protected override UxThemeState ThemeState {
            get {
                return UxThemeState.Normal;
            }
        }
    }
}
