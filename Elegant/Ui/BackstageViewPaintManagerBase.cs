/*
 * Supplies shared painting for a backstage view and its parts. Each Paint method asks an abstract
 * getter for a Glyph and renders it over the target control's whole ClientRectangle, so a subclass
 * only has to supply the glyphs, paddings, margins and colors. A null glyph from any getter means
 * nothing is painted for that part. A few layout queries have fixed defaults here that subclasses
 * may override, while the nested paint managers for controls hosted on the view are left entirely
 * to the subclass. The class holds no fields, so its methods need no particular call order.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Elegant.Ui
{
    /// <summary>
    /// A concrete theme derives from this class and must implement every abstract member. It
    /// overrides the virtual paint methods only when a part needs more than a single glyph
    /// stretched over its client area.
    /// </summary>
    public abstract class BackstageViewPaintManagerBase : IBackstageViewPaintManager
    {
        public virtual void PaintBackground(BackstageView backstageView, PaintEventArgs e)
        {
            // The glyph is drawn on the backstage view itself, using the view's own client
            // rectangle.
            Glyph glyph = GetBackgroundGlyph(backstageView);
            if (glyph != null)
                glyph.Render(backstageView, e.Graphics, backstageView.ClientRectangle);
        }

        /// <summary>
        /// Unlike PaintBackground, the glyph is rendered on the page control and fills the page's
        /// ClientRectangle. The backstage view is passed only to the getter so it can choose a
        /// glyph.
        /// </summary>
        public virtual void PaintBackstageViewPageBackground(BackstageView backstageView, BackstageViewPage backstageViewPage, PaintEventArgs e)
        {
            Glyph glyph = GetBackstageViewPageBackground(backstageView, backstageViewPage);
            if (glyph != null)
                glyph.Render(backstageViewPage, e.Graphics, backstageViewPage.ClientRectangle);
        }

        /// <summary>
        /// The left and right panels share identical rendering and differ only in which getter
        /// supplies the glyph, so a theme can style the two sides independently.
        /// </summary>
        public virtual void PaintBackstageViewLeftPanelBackground(BackstageView backstageView, BackstageViewPanel backstageViewPanel, PaintEventArgs e)
        {
            Glyph glyph = GetBackstageViewLeftPanelBackground(backstageView, backstageViewPanel);
            if (glyph != null)
                glyph.Render(backstageViewPanel, e.Graphics, backstageViewPanel.ClientRectangle);
        }

        public virtual void PaintBackstageViewRightPanelBackground(BackstageView backstageView, BackstageViewPanel backstageViewPanel, PaintEventArgs e)
        {
            Glyph glyph = GetBackstageViewRightPanelBackground(backstageView, backstageViewPanel);
            if (glyph != null)
                glyph.Render(backstageViewPanel, e.Graphics, backstageViewPanel.ClientRectangle);
        }

        /// <summary>
        /// The navigation bar is typed as a plain Control, so any control can serve as the bar; the
        /// glyph is stretched over its client rectangle.
        /// </summary>
        public virtual void PaintBackstageViewNavigationBarBackground(BackstageView backstageView, Control backstageViewNavigationBar, PaintEventArgs e)
        {
            Glyph glyph = GetBackstageViewNavigationBarBackground(backstageView, backstageViewNavigationBar);
            if (glyph != null)
                glyph.Render(backstageViewNavigationBar, e.Graphics, backstageViewNavigationBar.ClientRectangle);
        }

        public virtual void PaintBackstageViewButtonBackground(BackstageView backstageView, BackstageViewButton backstageViewButton, PaintEventArgs e)
        {
            Glyph glyph = GetBackstageViewButtonBackgroundGlyph(backstageView, backstageViewButton);
            if (glyph != null)
                glyph.Render(backstageViewButton, e.Graphics, backstageViewButton.ClientRectangle);
        }

        /// <summary>
        /// Like the navigation bar, the tab is a plain Control and is painted the same way as
        /// buttons, only through its own glyph getter.
        /// </summary>
        public virtual void PaintBackstageViewTabBackground(BackstageView backstageView, Control backstageViewTab, PaintEventArgs e)
        {
            Glyph glyph = GetBackstageViewTabBackgroundGlyph(backstageView, backstageViewTab);
            if (glyph != null)
                glyph.Render(backstageViewTab, e.Graphics, backstageViewTab.ClientRectangle);
        }

        /// <summary>
        /// Returns -1 by default rather than a real spacing. A theme that wants a specific gap
        /// between a button's image and its text overrides this.
        /// </summary>
        public virtual int GetBackstageViewButtonImageToTextSpace(BackstageView backstageView, BackstageViewButton backstageViewButton)
        {
            return -1;
        }

        /// <summary>
        /// No overlap between a page and its tab unless a subclass returns a positive size.
        /// </summary>
        public virtual int GetBackstageViewPageTabOverlappingSize(BackstageView backstageView, Control backstageViewTab)
        {
            return 0;
        }

        /// <summary>
        /// Separators follow the same pattern: a null glyph leaves the separator unpainted.
        /// </summary>
        public virtual void PaintBackstageViewSeparatorBackground(BackstageView backstageView, BackstageViewSeparator backstageViewSeparator, PaintEventArgs e)
        {
            Glyph glyph = GetBackstageViewSeparatorBackgroundGlyph(backstageView, backstageViewSeparator);
            if (glyph != null)
                glyph.Render(backstageViewSeparator, e.Graphics, backstageViewSeparator.ClientRectangle);
        }

        /// <summary>
        /// The default separator is 0 pixels wide and 2 pixels high. These are raw pixel values
        /// with no content scaling applied.
        /// </summary>
        public virtual Size GetBackstageViewSeparatorSize(BackstageView backstageView, BackstageViewSeparator backstageViewSeparator)
        {
            return new Size(0, 2);
        }

        /// <summary>
        /// Empty padding, so the view adds no inset unless a theme overrides this.
        /// </summary>
        public virtual Padding GetPadding(BackstageView backstageView)
        {
            return Padding.Empty;
        }

        /// <summary>
        /// Sizing members every subclass must supply: margins and paddings for buttons, the page
        /// container, pages, tabs and the navigation bar.
        /// </summary>
        public abstract Padding GetBackstageViewButtonMargin(BackstageView backstageView, BackstageViewButton backstageViewButton);
        public abstract Padding GetBackstageViewButtonPadding(BackstageView backstageView, BackstageViewButton backstageViewButton);
        public abstract Padding GetBackstageViewPageContainerPadding(BackstageView backstageView);
        public abstract Padding GetBackstageViewPagePadding(BackstageView backstageView, BackstageViewPage backstageViewPage);

        /// <summary>
        /// Each background glyph getter here and below is paired with a LayoutPadding getter. The
        /// paint methods in this class call only the glyph getter.
        /// </summary>
        public abstract Glyph GetBackgroundGlyph(BackstageView backstageView);
        public abstract Padding GetBackgroundGlyphLayoutPadding(BackstageView backstageView);

        public abstract Padding GetBackstageViewTabMargin(BackstageView backstageView, Control backstageViewTab);
        public abstract Padding GetBackstageViewTabPadding(BackstageView backstageView, Control backstageViewTab);

        public abstract Padding GetBackstageViewNavigationBarPadding(BackstageView backstageView, Control backstageViewNavigationBar);

        public abstract Glyph GetBackstageViewPageBackground(BackstageView backstageView, BackstageViewPage backstageViewPage);
        public abstract Padding GetBackstageViewPageBackgroundLayoutPadding(BackstageView backstageView, BackstageViewPage backstageViewPage);

        public abstract Glyph GetBackstageViewLeftPanelBackground(BackstageView backstageView, BackstageViewPanel backstageViewPanel);
        public abstract Padding GetBackstageViewLeftPanelBackgroundLayoutPadding(BackstageView backstageView, BackstageViewPanel backstageViewPanel);

        public abstract Glyph GetBackstageViewRightPanelBackground(BackstageView backstageView, BackstageViewPanel backstageViewPanel);
        public abstract Padding GetBackstageViewRightPanelBackgroundLayoutPadding(BackstageView backstageView, BackstageViewPanel backstageViewPanel);

        public abstract Glyph GetBackstageViewNavigationBarBackground(BackstageView backstageView, Control backstageViewNavigationBar);

        public abstract Glyph GetBackstageViewButtonBackgroundGlyph(BackstageView backstageView, BackstageViewButton backstageViewButton);
        public abstract Padding GetBackstageViewButtonBackgroundGlyphLayoutPadding(BackstageView backstageView, BackstageViewButton backstageViewButton);

        public abstract Glyph GetBackstageViewTabBackgroundGlyph(BackstageView backstageView, Control backstageViewTab);
        /// <summary>
        /// Text colors are abstract with no default, so each theme chooses its own colors for
        /// button and tab captions.
        /// </summary>
        public abstract Color GetBackstageViewButtonTextColor(BackstageView backstageView, BackstageViewButton backstageViewButton);
        public abstract Color GetBackstageViewTabTextColor(BackstageView backstageView, Control backstageViewTab);

        public abstract Glyph GetBackstageViewSeparatorBackgroundGlyph(BackstageView backstageView, BackstageViewSeparator backstageViewSeparator);

        /// <summary>
        /// The paint managers for controls hosted on the view, such as panels, sliders, text boxes,
        /// buttons and labels. None has a default here, so the subclass provides each one.
        /// </summary>
        public abstract IPanelPaintManager PanelPaintManager { get; }
        public abstract ISliderPaintManager SliderPaintManager { get; }
        public abstract ITextBoxPaintManager TextBoxPaintManager { get; }
        public abstract IMaskedTextBoxPaintManager MaskedTextBoxPaintManager { get; }
        public abstract IComboBoxPaintManager ComboBoxPaintManager { get; }
        public abstract INumericUpDownPaintManager NumericUpDownPaintManager { get; }
        public abstract IDateTimePickerPaintManager DateTimePickerPaintManager { get; }
        
        public abstract IButtonPaintManager ButtonPaintManager { get; }
        public abstract IDropDownPaintManager DropDownPaintManager { get; }
        public abstract IToggleButtonPaintManager ToggleButtonPaintManager { get; }
        public abstract ISplitButtonPaintManager SplitButtonPaintManager { get; }

        public abstract ICheckBoxPaintManager CheckBoxPaintManager { get; }
        public abstract IRadioButtonPaintManager RadioButtonPaintManager { get; }
        public abstract ISeparatorPaintManager SeparatorPaintManager { get; }
        public abstract ILabelPaintManager LabelPaintManager { get; }
    }
}
