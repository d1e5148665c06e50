namespace Elegant.Ui.Common.Theme.System
{
    using global::System.Drawing;
    using global::System.Windows.Forms;

    /// <summary>
    ///   Represents a glyph for painting check boxes in a checked normal state.
    /// </summary>
    [global::System.Serializable]
    public class CheckBoxGlyphCheckedNormal: CheckBoxGlyphBase
    {
        // METHODS //////////////////////////////////////////////////////////////////

        protected override void RenderNonThemed( Graphics g, Rectangle bounds )
        {
            // Only the location is used; CheckBoxRenderer draws at its own glyph size, so the size
            // of bounds has no effect.
            CheckBoxRenderer.DrawCheckBox( g, bounds.Location, global::System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal );
        }

        protected override UxThemeState ThemeState { get { return UxThemeState.Checked; } }
    }
}
