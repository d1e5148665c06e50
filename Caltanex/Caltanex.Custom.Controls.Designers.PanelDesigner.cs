/*
 * Adjusts design-time behaviour for panels placed inside the Wizard and XPTabControl containers.
 * When the parent is a Wizard, clicks on its back or forward arrow rectangles are passed to the
 * control, so the arrows work in the designer. Panels inside either container cannot be
 * drag-selected, and they are locked against moving and resizing.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Caltanex.Custom.Controls;

namespace Caltanex
{
	public class PanelDesigner : ScrollableControlDesigner
	{
		protected override bool GetHitTest(Point point)
		{
			if(this.Control != null && this.Control is Panel)
			{
				Panel panel = this.Control as Panel;
				if(panel.Parent != null && panel.Parent is Wizard)
				{
					// The point arrives in screen coordinates, so it is converted to panel client
					// coordinates before the arrow rectangles are tested.
					if(((Wizard)panel.Parent).ReturnBackArrowRect(panel).Contains(panel.PointToClient(point)) ||
						((Wizard)panel.Parent).ReturnForwardArrowRect(panel).Contains(panel.PointToClient(point)))
						return true;
				}
			}
			return base.GetHitTest (point);
		}

		protected override bool EnableDragRect
		{
			get
			{
				if(this.Control != null && this.Control.Parent != null )
				{
					if(this.Control.Parent is Wizard || this.Control.Parent is XPTabControl)
					{
						return false;
					}
				}
				return base.EnableDragRect;
			}
		}

		public override SelectionRules SelectionRules
		{
			get
			{
				if(this.Control != null && this.Control.Parent != null )
				{
					if(this.Control.Parent is Wizard || this.Control.Parent is XPTabControl)
					{
						// Locked stops the designer from moving or resizing the panel while it
						// sits in either container.
						return SelectionRules.Locked;
					}
				}
				return base.SelectionRules;
			}
		}
	}
}
