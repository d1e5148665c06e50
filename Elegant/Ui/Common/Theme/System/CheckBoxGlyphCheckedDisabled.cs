/*
 * Draws a check box in its checked, disabled look for the System theme. It gives CheckBoxGlyphBase
 * the theme state through ThemeState and a non-themed drawing through RenderNonThemed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Xml.Serialization;

using Elegant.Ui.Types;
using Elegant.Ui.Native;

namespace Elegant.Ui.Common.Theme.System
{
    #region Theme: System / Glyph: CheckBoxCheckedDisabled

    [Serializable]
    public class CheckBoxGlyphCheckedDisabled : CheckBoxGlyphBase
    {
        #region Methods

        protected override void RenderNonThemed(Graphics g, Rectangle bounds)
        {
            // Only bounds.Location is used. The renderer sizes the box itself, so the width and
            // height of bounds have no effect here.
            CheckBoxRenderer.DrawCheckBox(g, bounds.Location, CheckBoxState.CheckedDisabled);
        }
        #endregion

        #region Properties

        protected override UxThemeState ThemeState
        {
            get
            {
                return UxThemeState.CBS_CHECKEDDISABLED;
            }
        }
        #endregion
    }
    #endregion
}
