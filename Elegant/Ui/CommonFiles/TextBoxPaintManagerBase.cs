/*
 * Text box paint managers share the labelled-input defaults and add nothing of their own.
 */
using System.Windows.Forms;

namespace Elegant.Ui.CommonFiles
{
	public abstract class TextBoxPaintManagerBase : InputControlWithLabelPaintManager, ITextBoxPaintManager
	{
	}
}
