/*
 * Makes the XPTabControl usable at design time. Clicks on its scroll arrows and tab headers are
 * passed to the control, so tabs can be switched in the designer. Five inherited properties are
 * removed from the property grid.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Caltanex
{
	public class TabDesigner : ParentControlDesigner
	{
		protected override bool GetHitTest(Point point)
		{
			if (this.Control  is XPTabControl)
			{
				XPTabControl XPControl = this.Control as XPTabControl;

				// The arrow rectangles are tested only when arrows are shown and all tabs sit on a
				// single line.
				if (XPControl.pShowArrows == true && XPControl.Multiline == false)
				{
					if (XPControl.ReturnBackArrowRect().Contains(((Control)XPControl).PointToClient(point)) ||
						XPControl.ReturnForwardArrowRect().Contains(((Control)XPControl).PointToClient(point)))
						return true;
				}

				// A point over any tab header also goes to the control; otherwise the base
				// designer decides.
				for (int nIndex = 0; nIndex < XPControl.TabPages.Count; nIndex++)
				{
					if (XPControl.GetTabRect(nIndex).Contains(((Control)XPControl).PointToClient(point))) 
						return true;
				}
			}
			return base.GetHitTest(point);
		}

		protected override void PostFilterProperties(IDictionary properties)
		{
			properties.Remove("Text");
			properties.Remove("BackgroundImage");
			properties.Remove("AutoScroll");
			properties.Remove("AutoScrollMargin");
			properties.Remove("AutoScrollMinSize");
			base.PostFilterProperties(properties);
		}
	}
}
