using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.ComponentModel;


namespace Caltanex
{
	#region ControlPaintEx

	/// <summary>
	/// Provides methods used to paint common Windows controls and their elements,
	/// with extended appearance options.
	/// </summary>
	[Description("Provides methods used to paint common Windows controls and their elements, with extended appearance options.")]
	public class ControlPaintEx
	{
		#region Methods

		#region Protected Methods

		/// <summary>
		/// Converts a ButtonStateEx value to the equivalent ButtonState value.
		/// </summary>
		[Description("Converts a ButtonStateEx value to the equivalent ButtonState value.")]
		protected static ButtonState ConvertButtonState(ButtonStateEx state)
		{
			// Each flag is copied separately. Hot has no ButtonState equivalent, so it is dropped.
			ButtonState result= new ButtonState();			
			if ((state & ButtonStateEx.Checked) != 0)
				result |= ButtonState.Checked;
			if ((state & ButtonStateEx.Flat) != 0)
				result |= ButtonState.Flat;
			if ((state & ButtonStateEx.Inactive) != 0)
				result |= ButtonState.Inactive;			
			if ((state & ButtonStateEx.Pushed) != 0)
				result |= ButtonState.Pushed;
			return result;
		}

		#endregion
		
		#region Public Methods

		/// <summary>
		/// Draws a scrollbar button in the specified state.
		/// </summary>
		[Category("Action")]
		[Description("Draws a scrollbar button in the specified state.")]
		public static void DrawScrollButton(System.IntPtr Handle, Graphics graphics, Rectangle rectangle, ScrollButton button, ButtonStateEx state)
		{
			DrawScrollButton(Handle, VisualStyle.CurrentTheme, graphics, rectangle, button, state);
		}

		/// <summary>
		/// Draws a scrollbar button in the specified state.
		/// </summary>
		[Category("Action")]
		[Description("Draws a scrollbar button in the specified state.")]
		public static void DrawScrollButton(System.IntPtr Handle, VisualStyle appearance, Graphics graphics, Rectangle rectangle, ScrollButton button, ButtonStateEx state)
		{
			// Without themes, or in classic style, the standard ControlPaint drawing is used with
			// the flags converted.
			if (appearance == VisualStyle.WindowsClassic || !XPThemes.SupportsThemes) 
				ControlPaint.DrawScrollButton(graphics, rectangle, button, ConvertButtonState(state));
			else 
			{
				ControlState buttonState = ControlState.ButtonCheckBoxCheckedNormal;
				// The state is picked as the Down arrow's part (ABS_DOWNNORMAL 5 to
				// ABS_DOWNDISABLED 8), then moved to the button's own arrow below.
				switch(button)
				{
					default:
					{
						// This matches exact values, so combined flags fall to the normal state.
						// Flat draws the same as Pushed.
						switch(state)
						{
							case ButtonStateEx.Inactive:
								buttonState = ControlState.ButtonCheckBoxCheckedDisabled;
								break;
							case ButtonStateEx.Flat:
							case ButtonStateEx.Pushed:
								buttonState = ControlState.ButtonCheckBoxCheckedPressed;
								break;
							case ButtonStateEx.Hot:
								buttonState = ControlState.ButtonCheckBoxCheckedHot;
								break;
							default:
								buttonState = ControlState.ButtonCheckBoxCheckedNormal;
								break;
						}
						break;
					}
				}
				// Up, Down, Left and Right arrows' states start at 1, 5, 9 and 13 (SBP_ARROWBTN).
				buttonState = (ControlState)((int)buttonState + ((int)button - (int)ScrollButton.Down) * 4);
				// The chosen state is drawn as a themed scroll-bar part using the window handle
				// the caller passed in.
				XPThemes.DrawXPControl(Handle, graphics, ControlClass.ScrollBar ,ControlPart.ButtonPushButton, buttonState, rectangle);
			}
		}

		#endregion

		#endregion
	}

	#endregion
}
