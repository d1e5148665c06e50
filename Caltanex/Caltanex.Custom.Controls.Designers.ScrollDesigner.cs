/*
 * After the base designer completes a drag-drop, the designed control is cast to Panel and
 * repainted.
 */
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Caltanex.Custom.Controls;

namespace Caltanex
{
	public class ScrollDesigner : ScrollableControlDesigner
	{
		protected override void OnDragDrop(DragEventArgs de)
		{
			base.OnDragDrop(de);
			((Panel)this.Control).Invalidate();
		}
	}
}
