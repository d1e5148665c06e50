/*
 * Gathers the constants and plain value types the Caltanex controls share with native code: COM
 * result codes, the direction argument that IDataObject.EnumFormatEtc takes, a sequential
 * version-info block, document-host double-click values, a layout order and a table of themed
 * control states. None of these types holds state or has behaviour; each is only a named number or
 * a fixed memory layout. These numbers are compared with values that Windows produces or expects,
 * so renumbering one silently changes its meaning and causes no compile error.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using Microsoft.Win32;

namespace Caltanex {
	/*
	 * COM Interface stuff
	 */

	public enum EncodingType : byte {
		/// <summary>
		/// Backed by a byte, so values run 0 to 255; a field that is never assigned reads as UTF7,
		/// which is 0.
		/// </summary>
		UTF7 = 0,
		UTF8 = 1,
		Unicode = 2,
		ASCII = 3,
		WindowsCurrent = 4,
	}

	/// <summary>
	/// Enum for COM directions
	/// </summary>
	public enum DATADIR : int {
		/// <summary>
		/// These are the COM DATADIR values, and IDataObject.EnumFormatEtc here takes this enum
		/// directly: GET lists the formats the object can supply, SET the formats it can accept.
		/// </summary>
		DATADIR_GET = 1,
		DATADIR_SET = 2,
	}

	/// <summary>
	/// Order in which items are laid out.
	/// </summary>
	public enum Directions : int {
		/// <summary>
		/// AcrossDown is 0, so default(Directions) or a field that is never set means across, then
		/// down.
		/// </summary>
		AcrossDown = 0,
		DownAcross = 1,
	}

	/// <summary>
	/// COM result codes.
	/// </summary>
	public struct HRESULT {
		/// <summary>
		/// COM counts any non-negative HRESULT as success, so a test such as result == S_OK rejects
		/// S_FALSE even though the call succeeded.
		/// </summary>
		public const int S_OK = 0;
		public const int S_FALSE = 1;
		/// <summary>
		/// These error codes have the severity bit set, so they are negative as a signed int; test
		/// a failure with value &lt; 0, or compare directly with the int that a [PreserveSig]
		/// method such as IDataObject.GetData returns.
		/// </summary>
		public const int E_NOTIMPL = -2147467263;
		public const int E_INVALIDARG = -2147024809;
		public const int E_NOINTERFACE = -2147467262;
		public const int E_FAIL = -2147467259;
		public const int E_UNEXPECTED = -2147418113;
		}

	/// <summary>
	/// Sequential layout with Pack=4 keeps the five int fields in declaration order with no
	/// padding, 5 × 4 = 20 bytes, which is the size Marshal.SizeOf reports for cbSize.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack=4)]
	internal struct DLLVERSIONINFO {
		public int cbSize;
		public int dwMajorVersion; 
		public int dwMinorVersion; 
		public int dwBuildNumber; 
		public int dwPlatformID; 
		}

	/// <summary>
	/// DOCHOSTUIDBLCLICK Values.  Do not alter.
	/// </summary>
	public struct DOCHOSTUIDBLCLICK {
		/// <summary>
		/// Constants in a struct rather than enum members, so they compare with a plain int without
		/// a cast.
		/// </summary>
		public const int DEFAULT = 0;
		public const int SHOWPROPERTIES = 1;
		public const int SHOWCODE = 2;
		}

	/// <summary>
	/// Members share numbers because each state counts from 1 again within its own themed part, so
	/// a value means something only together with the part it is drawn for. Normal, TabItemNormal
	/// and many others are all 1, so an equality test cannot tell them apart, and ToString may
	/// return any name that has that number.
	/// </summary>
	public enum ControlState : int {
		Normal = 1,
		ButtonCheckBoxUncheckedNormal = 1,
		ButtonCheckBoxUncheckedHot = 2,
		ButtonCheckBoxUncheckedPressed = 3,
		ButtonCheckBoxUncheckedDisabled = 4,
		/// <summary>
		/// Checked states repeat the four unchecked states shifted by 4, and mixed states are
		/// shifted by 8: Hot is 2 when unchecked, 2 + 4 = 6 when checked and 2 + 8 = 10 when mixed.
		/// </summary>
		ButtonCheckBoxCheckedNormal = 5,
		ButtonCheckBoxCheckedHot = 6,
		ButtonCheckBoxCheckedPressed = 7,
		ButtonCheckBoxCheckedDisabled = 8,
		ButtonCheckBoxMixedNormal = 9,
		ButtonCheckBoxMixedHot = 10,
		ButtonCheckBoxMixedPressed = 11,
		ButtonCheckBoxMixedDisabled = 12,
		ButtonGroupBoxNormal = 1,
		ButtonGroupBoxDisabled = 2,
		ButtonPushButtonNormal = 1,
		ButtonPushButtonHot = 2,
		ButtonPushButtonPressed = 3,
		ButtonPushButtonDisabled = 4,
		ButtonPushButtonDefaulted = 5,
		ButtonRadioButtonUncheckedNormal = 1,
		ButtonRadioButtonUncheckedHot = 2,
		ButtonRadioButtonUncheckedPressed = 3,
		ButtonRadioButtonUncheckedDisabled = 4,
		ButtonRadioButtonCheckedNormal = 5,
		ButtonRadioButtonCheckedHot = 6,
		ButtonRadioButtonCheckedPressed = 7,
		ButtonRadioButtonCheckedDisabled = 8,
		ComboBoxDropDownButtonNormal = 1,
		ComboBoxDropDownButtonHot = 2,
		ComboBoxDropDownButtonPressed = 3,
		ComboBoxDropDownButtonDisabled = 4,
		EditTextNormal = 1,
		EditTextHot = 2,
		EditTextSelected = 3,
		EditTextDisabled = 4,
		EditTextFocused = 5,
		EditTextReadOnly = 6,
		EditTextAssist = 7,
		ExplorerBarHeaderCloseNormal = 1,
		ExplorerBarHeaderCloseHot = 2,
		ExplorerBarHeaderClosePressed = 3,
		ExplorerBarHeaderPinNormal = 1,
		ExplorerBarHeaderPinHot = 2,
		ExplorerBarHeaderPinPressed = 3,
		ExplorerBarHeaderPinSelectedNormal = 4,
		ExplorerBarHeaderPinSelectedHot = 5,
		ExplorerBarHeaderPinSelectedPressed = 6,
		ExplorerBarIEBarMenuNormal = 1,
		ExplorerBarIEBarMenuHot = 2,
		ExplorerBarIEBarMenuPressed = 3,
		ExplorerBarNormalGroupNormal = 1,
		ExplorerBarNormalGroupHot = 2,
		ExplorerBarNormalGroupPressed = 3,
		ExplorerBarSpecialGroupNormal = 1,
		ExplorerBarSpecialGroupHot = 2,
		ExplorerBarSpecialGroupPressed = 3,
		GlobalFlat = 1,
		GlobalRaised = 2,
		GlobalSunken = 3,
		HeaderItemNormal = 1,
		HeaderItemHot = 2,
		HeaderItemPressed = 3,
		HeaderSortArrowUp = 1,
		HeaderSortArrowDown = 2,
		ListViewItemNormal = 1,
		ListViewItemHot = 2,
		ListViewItemSelected = 3,
		ListViewItemDisabled = 4,
		ListViewItemSelectedNotFocused = 5,
		MenuNormal = 1,
		MenuSelected = 2,
		MenuDemoted = 3,
		MenuBandNormal = 1,
		MenuBandHot = 2,
		MenuBandPressed = 3,
		MenuBandDisabled = 4,
		MenuBandChecked = 5,
		MenuBandHotChecked = 6,
		PagerDownNormal = 1,
		PagerDownHot = 2,
		PagerDownPressed = 3,
		PagerDownDisabled = 4,
		PagerUpNormal = 1,
		PagerUpHot = 2,
		PagerUpPressed = 3,
		PagerUpDisabled = 4,
		RebarChevronNormal = 1,
		RebarChevronHot = 2,
		RebarChevronPressed = 3,
		ScrollBarNormal = 1,
		ScrollBarHot = 2,
		ScrollBarPressed = 3,
		ScrollBarDisabled = 4,
		ScrollBarArrowButtonUpNormal = 1,
		ScrollBarArrowButtonUpHot = 2,
		ScrollBarArrowButtonUpPressed = 3,
		ScrollBarArrowButtonUpDisabled = 4,
		/// <summary>
		/// Arrow states come in blocks of four for each direction, in the order up, down, left,
		/// right, so each value is 4 × direction index plus 1 to 4; left is index 2, so LeftHot = 4
		/// × 2 + 2 = 10.
		/// </summary>
		ScrollBarArrowButtonDownNormal = 5,
		ScrollBarArrowButtonDownHot = 6,
		ScrollBarArrowButtonDownPressed = 7,
		ScrollBarArrowButtonDownDisabled = 8,
		ScrollBarArrowButtonLeftNormal = 9,
		ScrollBarArrowButtonLeftHot = 10,
		ScrollBarArrowButtonLeftPressed = 11,
		ScrollBarArrowButtonLeftDisabled = 12,
		ScrollBarArrowButtonRightNormal = 13,
		ScrollBarArrowButtonRightHot = 14,
		ScrollBarArrowButtonRightPressed = 15,
		ScrollBarArrowButtonRightDisabled = 16,
		ScrollBarSizeBoxRightAlign = 1,
		ScrollBarSizeBoxLeftAlign = 2,
		SpinDownNormal = 1,
		SpinDownHot = 2,
		SpinDownPressed = 3,
		SpinDownDisabled = 4,
		SpinUpNormal = 1,
		SpinUpHot = 2,
		SpinUpPressed = 3,
		SpinUpDisabled = 4,
		StartPanelLogoffButtonsNormal = 1,
		StartPanelLogoffButtonsHot = 2,
		StartPanelLogoffButtonsPressed = 3,
		StartPanelMoreProgramsArrowNormal = 1,
		StartPanelMoreProgramsArrowHot = 2,
		StartPanelMoreProgramsArrowPressed = 3,
		TabItemNormal = 1,
		TabItemHot = 2,
		TabItemSelected = 3,
		TabItemDisabled = 4,
		TabItemFocused = 5,
		ToolBarNormal = 1,
		ToolBarHot = 2,
		ToolBarPressed = 3,
		ToolBarDisabled = 4,
		ToolBarChecked = 5,
		ToolBarHotChecked = 6,
		ToolTipBalloonNormal = 1,
		ToolTipBalloonLink = 2,
		ToolTipCloseNormal = 1,
		ToolTipCloseHot = 2,
		ToolTipClosePressed = 3,
		ToolTipBasicUtilsNormal = 1,
		ToolTipBasicUtilsLink = 2,
		TrackBarNormal = 1,
		TrackBarTrackNormal = 1,
		TrackBarThumbNormal = 1,
		TrackBarThumbHot = 2,
		TrackBarThumbPressed = 3,
		TrackBarThumbFocused = 4,
		TrackBarThumbDisabled = 5,
		TrackBarTicksNormal = 1,
		TreeViewGlyphClosed = 1,
		TreeViewGlyphOpened = 2,
		TreeViewItemNormal = 1,
		TreeViewItemHot = 2,
		TreeViewItemSelected = 3,
		TreeViewItemDisabled = 4,
		TreeViewItemSelectedNotFocused = 5,
		WindowCaptionActive = 1,
		WindowCaptionInactive = 2,
		WindowCaptionDisabled = 3,
		WindowCloseButtonNormal = 1,
		WindowCloseButtonHot = 2,
		WindowCloseButtonPushed = 3,
		WindowCloseButtonDisabled = 4,
		WindowFrameActive = 1,
		WindowFrameInactive = 2,
		WindowHelpButtonNormal = 1,
		WindowHelpButtonHot = 2,
		WindowHelpButtonPushed = 3,
		WindowHelpButtonDisabled = 4,
		WindowHorizontalScrollbarNormal = 1,
		WindowHorizontalScrollbarHot = 2,
		WindowHorizontalScrollbarPushed = 3,
		WindowHorizontalScrollbarDisabled = 4,
		WindowHorizontalThumbNormal = 1,
		WindowHorizontalThumbHot = 2,
		WindowHorizontalThumbPushed = 3,
		WindowHorizontalThumbDisabled = 4,
		WindowMaximizeButtonNormal = 1,
		WindowMaximizeButtonHot = 2,
		WindowMaximizeButtonPushed = 3,
		WindowMaximizeButtonDisabled = 4,
		/// <summary>
		/// Maximized and minimized captions use the same numbering as WindowCaption: active 1,
		/// inactive 2, disabled 3.
		/// </summary>
		WindowMaximizeCaptionActive = 1,
		WindowMaximizeCaptionInactive = 2,
		WindowMaximizeCaptionDisabled = 3,
		WindowMinimizeButtonNormal = 1,
		WindowMinimizeButtonHot = 2,
		WindowMinimizeButtonPushed = 3,
		WindowMinimizeButtonDisabled = 4,
		WindowMinimizeCaptionActive = 1,
		WindowMinimizeCaptionInactive = 2,
		WindowMinimizeCaptionDisabled = 3,
		WindowRestoreButtonNormal = 1,
		WindowRestoreButtonHot = 2,
		WindowRestoreButtonPushed = 3,
		WindowRestoreButtonDisabled = 4,
		WindowSystemButtonNormal = 1,
		WindowSystemButtonHot = 2,
		WindowSystemButtonPushed = 3,
		WindowSystemButtonDisabled = 4,
		/// <summary>
		/// Window scrollbar and thumb parts reuse the four button states, with Pushed at 3 where
		/// other parts say Pressed.
		/// </summary>
		WindowVerticalScrollbarNormal = 1,
		WindowVerticalScrollbarHot = 2,
		WindowVerticalScrollbarPushed = 3,
		WindowVerticalScrollbarDisabled = 4,
		WindowVerticalThumbNormal = 1,
		WindowVerticalThumbHot = 2,
		WindowVerticalThumbPushed = 3,
		WindowVerticalThumbDisabled = 4,
		}
	}
