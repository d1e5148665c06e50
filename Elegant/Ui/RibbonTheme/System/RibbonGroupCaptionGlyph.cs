/*
 * Paints the caption strip of a ribbon group in three layers. It fills the strip with a flat
 * system color that brightens on hover, draws an etched 3D border and, for groups on contextual
 * tabs, stretches a colored overlay image across the strip. Hovered and ContextualTabType are
 * plain settable state that the owner must update before each Render call.
 */
using System;
using Elegant.Ui.Common.Theme.System;
using System.Drawing;
using System.Windows.Forms;

namespace Elegant.Ui.RibbonTheme.System
{
    [SerializableAttribute]
    public class RibbonGroupCaptionGlyph : Glyph
    {
        public override void Render(global::System.Windows.Forms.Control control, Graphics g, Rectangle bounds, bool rtlCorrection)
        {
            // Hover switches the fill from Control to the lighter ControlLight; the brush is
            // disposed right after the fill.
            Color color = Hovered ? SystemColors.ControlLight : SystemColors.Control;
            using (Brush brush = new SolidBrush(color))
                g.FillRectangle(brush, bounds);
            // The border is drawn before the contextual overlay, so the colored image is painted
            // over the etched edge rather than under it.
            Border3DPainter.Draw(control, g, bounds, Border3DStyle.Etched);
            PaintContextualColor(g, bounds);
        }

        public bool Hovered
        {
            get { return _Hovered; }
            set { _Hovered = value; }
        }
        /// <summary>
        /// The default is false, so the caption starts in its unhovered color.
        /// </summary>
        private bool _Hovered = false;

        public RibbonContextualTabType ContextualTabType
        {
            get { return _ContextualTabType; }
            set { _ContextualTabType = value; }
        }
        /// <summary>
        /// The field starts at the enum's zero value until it is assigned.
        /// </summary>
        private RibbonContextualTabType _ContextualTabType;

        /// <summary>
        /// The bitmap matching the tab type is stretched to fill all of bounds. None returns at
        /// once, and any value without a case reaches default and draws nothing.
        /// </summary>
        protected void PaintContextualColor(Graphics g, Rectangle bounds)
        {
            switch (ContextualTabType)
            {
                case RibbonContextualTabType.None:
                    return;
                case RibbonContextualTabType.Blue:
                    g.DrawImage(Elegant.Ui.Properties.Resources.RibbonTabPageBlue, bounds);
                    break;
                case RibbonContextualTabType.Cyan:
                    g.DrawImage(Elegant.Ui.Properties.Resources.RibbonTabPageCyan, bounds);
                    break;
                case RibbonContextualTabType.Green:
                    g.DrawImage(Elegant.Ui.Properties.Resources.RibbonTabPageGreen, bounds);
                    break;
                case RibbonContextualTabType.Orange:
                    g.DrawImage(Elegant.Ui.Properties.Resources.RibbonTabPageOrange, bounds);
                    break;
                case RibbonContextualTabType.Violet:
                    g.DrawImage(Elegant.Ui.Properties.Resources.RibbonTabPageViolet, bounds);
                    break;
                case RibbonContextualTabType.Yellow:
                    g.DrawImage(Elegant.Ui.Properties.Resources.RibbonTabPageYellow, bounds);
                    break;
                case RibbonContextualTabType.Red:
                    g.DrawImage(Elegant.Ui.Properties.Resources.RibbonTabPageRed, bounds);
                    break;
                default:
                    break;
            }
        }
    }
}
