/*
 * Supplies hover states for the right scroll arrow of a horizontal scroll bar, chosen by the
 * Windows major version. At version 5 or below it uses the plain hot arrow states; at 6 and above
 * it uses the ABS_HL_ variants. ThemeState and RtlThemeState mirror each other: right for normal
 * layout and left for right-to-left.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using System.ComponentModel.Design;
using Elegant.Ui.RibbonTheme.System;

namespace Elegant.Ui.Common.Theme.System
{
    [Serializable]
    public class HorizontalScrollBarScrollBarHoveredNextButtonGlyph : HorizontalScrollBarNextButtonBaseGlyph
    {
        protected override UxThemeState ThemeState
        {
            get
            {
                if ( Environment.OSVersion.Version.Major <= 5 )
                {
                    return UxThemeState.ABS_RIGHTHOT;
                }
                else
                {
                    return UxThemeState.ABS_HL_RIGHTHOT;
                }
            }
        }

        protected override UxThemeState RtlThemeState
        {
            get
            {
                if ( Environment.OSVersion.Version.Major <= 5 )
                {
                    return UxThemeState.ABS_LEFTHOT;
                }
                else
                {
                    return UxThemeState.ABS_HL_LEFTHOT;
                }
            }
        }

        /// <summary>
        /// ButtonState has no hover member, so Normal is given for non-themed drawing.
        /// </summary>
        protected override ButtonState ButtonState
        {
            get
            {
                return ButtonState.Normal;
            }
        }
    }
}
