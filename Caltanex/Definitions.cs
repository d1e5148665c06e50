/*
 * Mirrors Win32 header-control item flags, notification and message codes, hit-test bits and
 * standard cursor IDs as internal enums for use with native header and cursor calls.
 */
namespace Caltanex {
	internal enum HeaderItemFlags : int {
		HDI_WIDTH           = 0x0001,
        /// <summary>
        /// HDI_HEIGHT shares bit 0x0001 with HDI_WIDTH, so a mask cannot ask for one without the
        /// other.
        /// </summary>
        HDI_HEIGHT          = HDI_WIDTH,
        HDI_TEXT            = 0x0002,
        HDI_FORMAT          = 0x0004,
        HDI_LPARAM          = 0x0008,
        HDI_BITMAP          = 0x0010,
        HDI_IMAGE           = 0x0020,
        HDI_DI_SETITEM      = 0x0040,
        HDI_ORDER           = 0x0080,
		}

	internal enum HeaderControlNotifications : int {
		/// <summary>
		/// Notification codes count down from HDN_FIRST = -300, so HDN_ITEMCLICKW is -300 - 22 =
		/// -322.
		/// </summary>
		HDN_FIRST               = (0-300),
        HDN_BEGINTRACKW         = (HDN_FIRST-26),
        HDN_ENDTRACKW           = (HDN_FIRST-27),
        HDN_ITEMCLICKW          = (HDN_FIRST-22),
		}

	internal enum HeaderControlMessages : int {
		HDM_FIRST               = 0x1200,                // Header messages
        /// <summary>
        /// Message numbers count up from 0x1200, so HDM_GETITEMW is 0x1200 + 11 = 0x120B.
        /// </summary>
        HDM_GETITEMRECT         = (HDM_FIRST + 7),
        HDM_HITTEST             = (HDM_FIRST + 6),
        HDM_SETIMAGELIST        = (HDM_FIRST + 8),
        HDM_GETITEMW            = (HDM_FIRST + 11),
        HDM_ORDERTOINDEX        = (HDM_FIRST + 15),
		}

    internal enum HeaderControlHitTestFlags : uint {
		/// <summary>
		/// Each value is a single bit, so flags are combined with bitwise or and tested with
		/// bitwise and.
		/// </summary>
		HHT_NOWHERE         = 0x0001,
        HHT_ONHEADER        = 0x0002,
        HHT_ONDIVIDER       = 0x0004,
        HHT_ONDIVOPEN       = 0x0008,
        HHT_ABOVE           = 0x0100,
        HHT_BELOW           = 0x0200,
        HHT_TORIGHT         = 0x0400,
        HHT_TOLEFT          = 0x0800,
		}

	internal enum CursorType : uint {
		IDC_ARROW           = 32512,
        IDC_IBEAM           = 32513,
        IDC_WAIT            = 32514,
        IDC_CROSS           = 32515,
        IDC_UPARROW         = 32516,
        IDC_SIZE            = 32640,  /* OBSOLETE: use IDC_SIZEALL */
        IDC_ICON            = 32641,  /* OBSOLETE: use IDC_ARROW */
        IDC_SIZENWSE        = 32642,
        IDC_SIZENESW        = 32643,
        IDC_SIZEWE          = 32644,
        IDC_SIZENS          = 32645,
        IDC_SIZEALL         = 32646,
        IDC_NO              = 32648, /*not in win3.1 */
        IDC_HAND			= 32649,
        IDC_APPSTARTING		= 32650, /*not in win3.1 */
		IDC_HELP            = 32651,
		}
	}
