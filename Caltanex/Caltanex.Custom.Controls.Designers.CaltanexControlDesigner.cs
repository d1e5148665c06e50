/*
 * A control designer whose hit test always returns false, so the control itself never receives
 * design-time mouse input.
 */
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Caltanex.DOM;


namespace Caltanex
{
	public class HTMLDesigner : ControlDesigner
	{
		protected override bool GetHitTest(Point point)
		{
			return false;
		}
	}
}
