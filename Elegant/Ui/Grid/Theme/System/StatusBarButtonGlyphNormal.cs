namespace Elegant.Ui.Grid.Theme.System
{
    using global::System;
    using global::System.Windows.Forms;
    using global::System.Drawing;
    using global::System.Runtime.InteropServices;
    using global::System.Collections.Generic;

    /// <summary>
    ///   Represents a glyph to be used to paint a status bar button in normal state.
    /// </summary>
    [global::System.Serializable]
    public class StatusBarButtonGlyphNormal: StatusBarButtonGlyphBase
    {
        /// <summary>
        /// Without visual styles a normal status bar button draws nothing, leaving whatever was
        /// painted beneath.
        /// </summary>
        protected override void RenderNonThemed( Graphics g, Rectangle bounds )
        {
        }

        protected override UxThemeState ThemeState { get { return UxThemeState.Normal; } }
    }
}
