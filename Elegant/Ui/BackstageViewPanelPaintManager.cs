/*
 * Chooses how panels inside a BackstageView are painted. GetBackgroundGlyph walks up from the
 * panel to its nearest BackstageView ancestor and asks it for the panel's style. The
 * SemiTransparent style gets a texture glyph that is built once and then shared. Every other case,
 * including a control that is not a Panel or has no BackstageView ancestor, gets Glyph.Empty.
 * Panels get the default fore color and no border.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Elegant.Ui
{
	public class BackstageViewPanelPaintManager : Elegant.Ui.CommonFiles.ControlPaintManagerBase, IPanelPaintManager
	{
		/// <summary>
		/// Built on the first SemiTransparent request and then returned for every later panel this
		/// manager paints.
		/// </summary>
		private TextureGlyph _backstageViewPanelSemiTransparentBackground = null;

		public override Color GetTextColor(System.Windows.Forms.Control control)
		{
			return System.Windows.Forms.Control.DefaultForeColor;
		}				

		public override Glyph GetBackgroundGlyph(System.Windows.Forms.Control control)
		{
			Glyph baseGlyph = Glyph.Empty;
			Panel panel = control as Panel;

			if(panel == null)
			{
				return baseGlyph;
			}

			System.Windows.Forms.Control parentControl = panel.Parent;
			// Stops at the first BackstageView ancestor, or at null once the top of the parent
			// chain is passed.
			while(parentControl != null && !(parentControl is BackstageView))
			{
				parentControl = parentControl.Parent;
			}
			
			if(parentControl != null)
			{
				BackstageView backstageView = parentControl as BackstageView;
				BackstageViewPanelStyle backstageViewPanelStyle = (BackstageViewPanelStyle)backstageView.GetPanelStyle(panel);
				
				// Only SemiTransparent is handled; any other style falls out of the switch and
				// gets Glyph.Empty.
				switch(backstageViewPanelStyle)
				{					
					case BackstageViewPanelStyle.SemiTransparent:						
						if(_backstageViewPanelSemiTransparentBackground == null)
						{
							_backstageViewPanelSemiTransparentBackground = new TextureGlyph(Properties.Resources.BVSemiTransparentPanelBackground, new Padding(1));
						}
						return _backstageViewPanelSemiTransparentBackground;						
				}
			}		

			return baseGlyph;
		}

		public override bool SupportsTransparentBackColor
		{
			get
			{
				return true;
			}
		}

		public Size GetBorderSize(Panel panel)
		{
			return new Size(0, 0);
		}

		public void PaintBorder(Panel panel, Graphics g, Rectangle rect)
		{
			//Empty
		}
	}
}
