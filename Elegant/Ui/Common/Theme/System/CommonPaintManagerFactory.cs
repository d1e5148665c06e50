/*
 * Builds each system-theme paint manager the first time it is asked for, caches it, and hands it
 * out through a read-only property. Each getter creates its manager on the first read and returns
 * that same instance on every later read. All callers of one factory therefore share each manager
 * and whatever state that manager keeps. BackstageViewSliderPaintManager and
 * StatusBarSliderPaintManager test and fill the same field, so whichever is read first creates the
 * object both return. Dispose has an empty body and neither disposes nor clears the cached
 * managers.
 */
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using System.ComponentModel.Design;

namespace Elegant.Ui.Common.Theme.System
{
    public class CommonPaintManagerFactory : ICommonPaintManagerFactory
    {
        /// <summary>
        /// The body is empty: the cached managers are not disposed or released here, so they stay
        /// referenced for as long as the factory itself is.
        /// </summary>
        public void Dispose()
        {
        }

        #region ListBox

        /// <summary>
        /// Null until ListBoxPaintManager is first read; from then on it holds the one instance
        /// that property returns every time.
        /// </summary>
        private IListBoxPaintManager _listBoxPaintManager;
        public IListBoxPaintManager ListBoxPaintManager
        {
            get
            {
                // Creation waits for the first read rather than happening in a constructor, so a
                // factory whose list-box manager is never asked for never builds one.
                if ( _listBoxPaintManager == null )
                {
                    _listBoxPaintManager = new ListBoxPaintManager();
                }
                return _listBoxPaintManager;
            }
        }

        #endregion

        #region CheckedListBox

        /// <summary>
        /// Holds the checked-list-box manager once it has been read; null before that.
        /// </summary>
        private ICheckedListBoxPaintManager _checkedListBoxPaintManager;
        public ICheckedListBoxPaintManager CheckedListBoxPaintManager
        {
            get
            {
                if ( _checkedListBoxPaintManager == null )
                {
                    _checkedListBoxPaintManager = new CheckedListBoxPaintManager();
                }
                return _checkedListBoxPaintManager;
            }
        }

        #endregion

        #region Panel

        private IPanelPaintManager _panelPaintManager;
        public IPanelPaintManager PanelPaintManager
        {
            get
            {
                if ( _panelPaintManager == null )
                {
                    // Panels are painted by a plain PanelPaintManagerBase instance.
                    _panelPaintManager = new PanelPaintManagerBase();
                }
                return _panelPaintManager;
            }
        }

        #endregion

        #region BackstageView

        private IBackstageViewPaintManager _backstageViewPaintManager;
        public IBackstageViewPaintManager BackstageViewPaintManager
        {
            get
            {
                if ( _backstageViewPaintManager == null )
                {
                    // The namespace is written out in full so that the BackstageViewPaintManager
                    // from Elegant.Ui.CommonFiles is the one constructed.
                    _backstageViewPaintManager = new Elegant.Ui.CommonFiles.BackstageViewPaintManager();
                }
                return _backstageViewPaintManager;
            }
        }

        #endregion

        #region Slider

        /// <summary>
        /// The slider and status-bar slider managers share the ISliderPaintManager interface but
        /// sit in separate fields, so they are distinct objects.
        /// </summary>
        private ISliderPaintManager _sliderPaintManager;
        public ISliderPaintManager SliderPaintManager
        {
            get
            {
                if ( _sliderPaintManager == null )
                {
                    _sliderPaintManager = new SliderPaintManager();
                }
                return _sliderPaintManager;
            }
        }

        #endregion

        #region StatusBarSlider

        /// <summary>
        /// Backing field for both StatusBarSliderPaintManager and BackstageViewSliderPaintManager.
        /// </summary>
        private ISliderPaintManager _statusBarSliderPaintManager;
        public ISliderPaintManager StatusBarSliderPaintManager
        {
            get
            {
                if ( _statusBarSliderPaintManager == null )
                {
                    _statusBarSliderPaintManager = new StatusBarSliderPaintManager();
                }
                return _statusBarSliderPaintManager;
            }
        }

        #endregion

        #region GroupBox

        private IGroupBoxPaintManager _groupBoxPaintManager;
        public IGroupBoxPaintManager GroupBoxPaintManager
        {
            get
            {
                if ( _groupBoxPaintManager == null )
                {
                    _groupBoxPaintManager = new GroupBoxPaintManager();
                }
                return _groupBoxPaintManager;
            }
        }

        /// <summary>
        /// Returns the same object that StatusBarSliderPaintManager returns, because both check and
        /// fill _statusBarSliderPaintManager. Reading this property first creates a
        /// StatusBarSliderPaintManager, which the status-bar property then reuses, and the reverse
        /// holds too.
        /// </summary>
        public ISliderPaintManager BackstageViewSliderPaintManager
        {
            get
            {
                if ( _statusBarSliderPaintManager == null )
                {
                    _statusBarSliderPaintManager = new StatusBarSliderPaintManager();
                }
                return _statusBarSliderPaintManager;
            }
        }

        #endregion

        /// <summary>
        /// The general-purpose manager, created as a CommonPaintManager on the first read of the
        /// CommonPaintManager property.
        /// </summary>
        private ICommonPaintManager _commonPaintManager;
        public ICommonPaintManager CommonPaintManager
        {
            get
            {
                if ( _commonPaintManager == null )
                {
                    _commonPaintManager = new CommonPaintManager();
                }
                return _commonPaintManager;
            }
        }

        #region PopupMenuTextBoxPaintManager

        /// <summary>
        /// The popup-menu managers from here on each follow the same pattern: each has its own
        /// field, filled on the first read of its property.
        /// </summary>
        private IPopupMenuTextBoxPaintManager _popupMenuTextBoxPaintManager;
        public IPopupMenuTextBoxPaintManager PopupMenuTextBoxPaintManager
        {
            get
            {
                if ( _popupMenuTextBoxPaintManager == null )
                {
                    _popupMenuTextBoxPaintManager = new PopupMenuTextBoxPaintManager();
                }
                return _popupMenuTextBoxPaintManager;
            }
        }

        #endregion

        #region PopupMenuComboBoxPaintManager

        private IPopupMenuComboBoxPaintManager _popupMenuComboBoxPaintManager;
        public IPopupMenuComboBoxPaintManager PopupMenuComboBoxPaintManager
        {
            get
            {
                if ( _popupMenuComboBoxPaintManager == null )
                {
                    _popupMenuComboBoxPaintManager = new PopupMenuComboBoxPaintManager();
                }
                return _popupMenuComboBoxPaintManager;
            }
        }

        #endregion

        #region PopupMenuNumericUpDownPaintManager

        private IPopupMenuNumericUpDownPaintManager _popupMenuNumericUpDownPaintManager;
        public IPopupMenuNumericUpDownPaintManager PopupMenuNumericUpDownPaintManager
        {
            get
            {
                if ( _popupMenuNumericUpDownPaintManager == null )
                {
                    _popupMenuNumericUpDownPaintManager = new PopupMenuNumericUpDownPaintManager();
                }
                return _popupMenuNumericUpDownPaintManager;
            }
        }

        #endregion

        #region PopupMenuDateTimePickerPaintManager

        /// <summary>
        /// The PopupMenuDateTimePickerPaintManager in turn caches its glyphs per instance, so this
        /// one cached object keeps those glyphs for as long as the factory holds it.
        /// </summary>
        private IPopupMenuDateTimePickerPaintManager _popupMenuDateTimePickerPaintManager;
        public IPopupMenuDateTimePickerPaintManager PopupMenuDateTimePickerPaintManager
        {
            get
            {
                if ( _popupMenuDateTimePickerPaintManager == null )
                {
                    _popupMenuDateTimePickerPaintManager = new PopupMenuDateTimePickerPaintManager();
                }
                return _popupMenuDateTimePickerPaintManager;
            }
        }

        #endregion

        #region PopupMenuMaskedTextBoxPaintManager

        private IPopupMenuMaskedTextBoxPaintManager _popupMenuMaskedTextBoxPaintManager;
        public IPopupMenuMaskedTextBoxPaintManager PopupMenuMaskedTextBoxPaintManager
        {
            get
            {
                if ( _popupMenuMaskedTextBoxPaintManager == null )
                {
                    _popupMenuMaskedTextBoxPaintManager = new PopupMenuMaskedTextBoxPaintManager();
                }
                return _popupMenuMaskedTextBoxPaintManager;
            }
        }

        #endregion

        #region PopupMenuSplitButtonPaintManager

        private IPopupMenuSplitButtonPaintManager _popupMenuSplitButtonPaintManager;
        public IPopupMenuSplitButtonPaintManager PopupMenuSplitButtonPaintManager
        {
            get
            {
                if ( _popupMenuSplitButtonPaintManager == null )
                {
                    _popupMenuSplitButtonPaintManager = new PopupMenuSplitButtonPaintManager();
                }
                return _popupMenuSplitButtonPaintManager;
            }
        }

        #endregion
    }
}
