namespace Elegant.Ui.Grid.Theme.System
{
    using global::System;
    using global::System.Windows.Forms;
    using global::System.Drawing;
    using global::System.Runtime.InteropServices;
    using global::System.Collections.Generic;

    /// <summary>
    ///   Represents a glyph to be used to paint a status bar button in pressed state.
    /// </summary>
    [global::System.Serializable]
    public class StatusBarButtonGlyphPressed: StatusBarButtonGlyphBase
    {
        /// <summary>
        /// The classic fallback uses ButtonRenderer to draw a pressed push button across the whole
        /// bounds.
        /// </summary>
        protected override void RenderNonThemed( Graphics g, Rectangle bounds )
        {
            ButtonRenderer.DrawButton( g, bounds, global::System.Windows.Forms.VisualStyles.PushButtonState.Pressed );
        }

        protected override UxThemeState ThemeState { get { return UxThemeState.Pressed; } }
    }
}
