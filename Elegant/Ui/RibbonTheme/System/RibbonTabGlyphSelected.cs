/*
 * Paints the selected ribbon tab. The themed path can lengthen the tab by the skin's intersection
 * height, renders the themed tab item off-screen and copies it into place. The classic path paints
 * a non-themed tab and insets the overlay. Both paths finish by drawing the contextual color over
 * the tab.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Elegant.Ui.RibbonTheme.System
{
    [SerializableAttribute]
    public class RibbonTabGlyphSelected : RibbonTabGlyphBase
    {
        protected override UxThemeState ThemeState
        {
            get { return UxThemeState.TIS_SELECTED; }
        }

        protected override void RenderThemed(global::System.Windows.Forms.Control control, IntPtr themeHandle, Graphics g, Rectangle bounds, bool rtlCorrection)
        {
            // The cast requires the control to be the Elegant.Ui Control type. When its skin is a
            // RibbonTabSkin, the tab grows downward by TabBottomIntersectionHeight; any other skin
            // leaves the height unchanged.
            RibbonTabSkin skin = ((Control)control).Skin as RibbonTabSkin;
            if (skin != null)
                bounds.Height += skin.TabBottomIntersectionHeight;

            // The part is drawn into a bitmap the size of bounds at origin (0,0), so no
            // parent-window coordinate conversion is needed, and the bitmap is then drawn at
            // bounds.
            using (Bitmap bitmap = new Bitmap(bounds.Width, bounds.Height))
            {
                using (Graphics gg = Graphics.FromImage(bitmap))
                {
                    UxThemeUtilities.DrawThemeBackground(themeHandle, gg, Convert.ToInt32(UxThemePart.TABP_TABITEM), Convert.ToInt32(ThemeState), new Rectangle(Point.Empty, bounds.Size));
                }

                g.DrawImage(bitmap, bounds);
            }

            // The overlay uses the possibly lengthened bounds, so it covers the extension too.
            PaintContextualColor(g, bounds);
        }

        protected override void RenderNonThemed(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
        {
            // The true argument is passed to the shared non-themed tab painter for the selected
            // case.
            PaintNonThemedTab(control, true, g, bounds, rtlCorrection);

            // The overlay starts two pixels lower and ends at the same bottom: bounds with Y 0 and
            // Height 24 become Y 2 and Height 22.
            bounds.Y += 2;
            bounds.Height -= 2;
            PaintContextualColor(g, bounds);
        }
    }
}
