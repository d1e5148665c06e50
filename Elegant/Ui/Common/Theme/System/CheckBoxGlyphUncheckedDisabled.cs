namespace Elegant.Ui.Common.Theme.System
{
    using global::System.Drawing;
    using global::System.Windows.Forms;

    /// <summary>
    ///   Represents a glyph for painting unckecked check boxes in a disabled state.
    /// </summary>
    [global::System.Serializable]
    public class CheckBoxGlyphUncheckedDisabled: CheckBoxGlyphBase
    {
        protected override void RenderNonThemed( Graphics g, Rectangle bounds )
        {
            // Drawn at bounds.Location at the renderer's own size; the size of bounds does not
            // affect it.
            CheckBoxRenderer.DrawCheckBox( g, bounds.Location, global::System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedDisabled );
        }

        protected override UxThemeState ThemeState { get { return UxThemeState.Disabled; } }
    }
}
