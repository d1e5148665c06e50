/*
 * Paints a ribbon tab header. Render first scans the parent's children to learn whether this tab
 * is the first or last visible one, then trims bounds. With a "TAB" theme handle it drops the top
 * pixel and the skin's bottom intersection height, and narrows contextual tabs at the outer edges
 * before calling RenderThemed. Without a handle it only narrows contextual tabs before calling
 * RenderNonThemed. Both renderers end with PaintContextualColor.
 */
namespace Elegant.Ui.RibbonTheme.System {
    using global::System;
    using global::System.Drawing;
    using Mag = global::System.Windows.Forms;

    [Serializable]
    public abstract class RibbonTabGlyphBase : Glyph {
        /// <summary>
        /// The tab's contextual color. None skips the edge narrowing, and any value without an
        /// image case skips the overlay.
        /// </summary>
        private RibbonContextualTabType _ContextualTabType;
        protected abstract UxThemeState ThemeState {
            get;
        }

        public override void Render(Mag::Control control, Graphics g, Rectangle bounds, bool rtlCorrection) {
            // Both flags stay false when the control has no parent, because count is then zero and
            // neither loop runs.
            bool isFirst = false;
            bool isLast = false;
            int count = (control.Parent != null) ? control.Parent.Controls.Count : 0;
            int i;
            // Stops at the first visible child; the tab is first only if that child is the tab
            // itself. For example, children [hidden A, this, B] make isFirst true.
            for (i = 0; i < count; i++) {
                Mag::Control thisChild = control.Parent.Controls[i];
                if (thisChild.Visible) {
                    if (thisChild != control) {
                        break;
                    }
                    isFirst = true;
                    break;
                }
            }
            // Mirror scan from the end. A tab that is the only visible child comes out both first
            // and last.
            for (int j = count - 1; j >= 0; j--) {
                Mag::Control thisChild = control.Parent.Controls[j];
                if (thisChild.Visible) {
                    if (thisChild != control) {
                        break;
                    }
                    isLast = true;
                    break;
                }
            }

            IntPtr themeHandle = UxThemeHandleCache.GetThemeHandle(control, "TAB");
            if (themeHandle != IntPtr.Zero) {
                // Drops the top pixel row; for example, bounds (0,0,60,24) become (0,1,60,23)
                // before the skin adjustment.
                bounds.Y += 1;
                bounds.Height -= 1;
                // The cast targets the unaliased Control type, so on this themed path the control
                // passed in must be one, or the cast throws.
                RibbonTabSkin skin = ((Control)control).Skin as RibbonTabSkin;
                if (skin != null) {
                    // With a TabBottomIntersectionHeight of 2, a height of 23 becomes 21. A skin
                    // of another type, or no skin, leaves only the one-pixel trim.
                    bounds.Height -= skin.TabBottomIntersectionHeight;
                }
                // Contextual tabs are pulled in at the group's outer edges: the first tab loses 2
                // pixels on the left and the last loses 1 on the right. A lone tab loses both, so
                // X 0 width 60 becomes X 2 width 57.
                if (this.ContextualTabType != RibbonContextualTabType.None) {
                    if (isFirst) {
                        bounds.X += 2;
                        bounds.Width -= 2;
                    }
                    if (isLast) {
                        bounds.Width -= 1;
                    }
                }
                RenderThemed(control, themeHandle, g, bounds, rtlCorrection);
            } else {
                // Same narrowing without a theme, except the last tab loses 2 pixels on the right
                // instead of 1.
                if (this.ContextualTabType != RibbonContextualTabType.None) {
                    if (isFirst) {
                        bounds.X += 2;
                        bounds.Width -= 2;
                    }
                    if (isLast) {
                        bounds.Width -= 2;
                    }
                }
                RenderNonThemed(control, g, bounds, rtlCorrection);
            }
        }

        /// <summary>
        /// Virtual. Maps each of the seven colors to its tab-header image and returns without
        /// drawing for any other value.
        /// </summary>
        protected virtual void PaintContextualColor(Graphics g, Rectangle bounds) {
            Image image;
            switch (this.ContextualTabType) {
                case RibbonContextualTabType.Blue: {
                    image = Elegant.Ui.Properties.Resources.RibbonTabBlue;
                    break;
                }
                case RibbonContextualTabType.Cyan: {
                    image = Elegant.Ui.Properties.Resources.RibbonTabCyan;
                    break;
                }
                case RibbonContextualTabType.Green: {
                    image = Elegant.Ui.Properties.Resources.RibbonTabGreen;
                    break;
                }
                case RibbonContextualTabType.Orange: {
                    image = Elegant.Ui.Properties.Resources.RibbonTabOrange;
                    break;
                }
                case RibbonContextualTabType.Violet: {
                    image = Elegant.Ui.Properties.Resources.RibbonTabViolet;
                    break;
                }
                case RibbonContextualTabType.Yellow: {
                    image = Elegant.Ui.Properties.Resources.RibbonTabYellow;
                    break;
                }
                case RibbonContextualTabType.Red: {
                    image = Elegant.Ui.Properties.Resources.RibbonTabRed;
                    break;
                }
                default: {
                    return;
                }
            }
            // Scaled to fill bounds, which by now carry Render's trims and, on the unthemed path,
            // the extra 4-pixel top offset.
            g.DrawImage(image, bounds);
        }
        protected virtual void RenderThemed(Mag::Control control, IntPtr themeHandle, Graphics g, Rectangle bounds, bool rtlCorrection) {
            // The theme call gets translated bounds, while the overlay below uses the untranslated
            // ones.
            UxThemeUtilities.DrawThemeBackground(
                themeHandle,
                g,
                Convert.ToInt32(UxThemePart.Tab),
                Convert.ToInt32(ThemeState),
                Control.RectangleToWindowfulParent(control, bounds)
            );
            PaintContextualColor(g, bounds);
        }
        protected virtual void RenderNonThemed(Mag::Control control, Graphics g, Rectangle bounds, bool rtlCorrection) {
            // Paints the tab as unselected. The copy passed to the helper is not affected by the
            // shift below.
            PaintNonThemedTab(control, false, g, bounds, rtlCorrection);
            // Moves the overlay 4 pixels down and shortens it by 4; a tab at Y 0 with height 22
            // gets its image at Y 4 with height 18.
            bounds.Y += 4;
            bounds.Height -= 4;
            PaintContextualColor(g, bounds);
        }
        public static void PaintNonThemedTab(Mag::Control control, bool selected, Graphics g, Rectangle bounds, bool rtlCorrection) {
            // Unselected tabs lose a pixel of height from the fill, and their edge starts lower.
            // For Y 0 and height 20, a selected tab's edge spans Y 1 to 20, while an unselected
            // one spans Y 3 to 19.
            if (!selected) {
                bounds.Height -= 1;
            }
            using (Brush brush = new SolidBrush(SystemColors.Control)) {
                g.FillRectangle(brush, bounds);
            }

            if (selected) {
                bounds.Y += 1;
                bounds.Height -= 1;
            } else {
                bounds.Y += 3;
                bounds.Height -= 3;
            }

            // Highlight edge: a left line rising to two pixels below the top, a single pixel at
            // the inner corner, and a top line from Left+2 to Right-3. Together they form a
            // rounded top-left corner.
            using (Pen pen = new Pen(SystemColors.ControlLightLight)) {

                g.DrawLine(pen, bounds.Left, bounds.Bottom, bounds.Left, bounds.Top + 2);

                using (Brush brush2 = new SolidBrush(SystemColors.ControlLightLight)) {
                    g.FillRectangle(brush2, new Rectangle(bounds.Left + 1, bounds.Top + 1, 1, 1));
                }

                g.DrawLine(pen, bounds.Left + 2, bounds.Top, bounds.Right - 3, bounds.Top);

            }

            // Right side: a dark-dark pixel at the corner, then a dark line at Right-2 and a
            // dark-dark line at Right-1, both from Top+2 to Bottom-1, for a two-tone shaded edge.
            using (Brush brush3 = new SolidBrush(SystemColors.ControlDarkDark)) {
                g.FillRectangle(brush3, new Rectangle(bounds.Right - 2, bounds.Top + 1, 1, 1));
            }

            using (Pen pen2 = new Pen(SystemColors.ControlDark)) {
                g.DrawLine(pen2, bounds.Right - 2, bounds.Top + 2, bounds.Right - 2, bounds.Bottom - 1);
            }

            using (Pen pen3 = new Pen(SystemColors.ControlDarkDark)) {
                g.DrawLine(pen3, bounds.Right - 1, bounds.Top + 2, bounds.Right - 1, bounds.Bottom - 1);
            }
        }
        
        public RibbonContextualTabType ContextualTabType {
            get {
                return this._ContextualTabType;
            }
            set {
                this._ContextualTabType = value;
            }
        }
    }
}
