/*
 * Gives masked text boxes in popup menus the same painting as plain text boxes.
 */
using Elegant.Ui.CommonFiles;
using System.Windows.Forms;
using Elegant.Ui;

namespace Elegant.Ui.Common.Theme.System
{
	public class PopupMenuMaskedTextBoxPaintManager : PopupMenuTextBoxPaintManager, IPopupMenuMaskedTextBoxPaintManager
	{
	}
}
