using System;

namespace Elegant.Ui
{
    namespace RibbonTheme.System
    {
        /// <summary>
        /// Represents a ribbon tab separator skin that
        /// hides separators when the system does not use themes.
        /// </summary>
        [Serializable]
        public class SystemRibbonTabSeparatorSkin : RibbonTabSeparatorSkin
        {
            /// <summary>
            /// Width of a separator.
            /// </summary>
            public override int SeparatorWidth
            {
                get
                {
                    // Without visual styles the width is zero, so the separators are hidden and
                    // take up no layout space.
                    if (!UxThemeUtilities.IsThemed())
                        return 0;
                    return base.SeparatorWidth;
                }
            }
        }
    }
}
