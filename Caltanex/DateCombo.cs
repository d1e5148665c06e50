using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Caltanex.Forms;

namespace Caltanex
{
	/// <summary>
	/// Represents a date selection control incorporating elements of DateTimePicker and ComboBox.
	/// </summary>
	[ToolboxBitmap(typeof(DateCombo), "DateCombo.bmp")]
	[DefaultProperty("Value"),
	DefaultEvent("ValueChanged"),
	Description("Represents a date selection control incorporating elements of DateTimePicker and ComboBox."),
	Designer(typeof(DateComboDesigner))]
	public class DateCombo : ComboBoxBaseEx
	{
		/// <summary>
		/// Upper limit that Maximum is clamped to; Maximum starts here in the constructor.
		/// </summary>
		internal readonly DateTime MaxDate = new DateTime(9998, 12, 31);
		/// <summary>
		/// Lower limit that Minimum is clamped to; Minimum starts here in the constructor.
		/// </summary>
		internal readonly DateTime MinDate = new DateTime(1753, 1, 1);
		/// <summary>
		/// Stands for "no date": Value reports DBNull and the text shows NullText, and it is exempt
		/// from the Minimum/Maximum range checks.
		/// </summary>
		internal readonly DateTime NullDate = new DateTime(1, 1, 1);

		private Font pCalendarFont = null;
		private Color pCalendarForeColor = Color.Empty;
		private Color pCalendarMonthBackground = SystemColors.Window;
		private Color pCalendarTitleBackColor = SystemColors.ActiveCaption;
		private Color pCalendarTitleForeColor = SystemColors.ActiveCaptionText;
		private Color pCalendarTrailingForeColor = SystemColors.GrayText;
		private string pFormatString = "d";
		private DateTime pMaximum = DateTime.MaxValue;
		private DateTime pMinimum = DateTime.MinValue;
		private System.ComponentModel.Container components = null;

		public DateCombo()
		{
			// Runs before the fields below are set, so the calendar fore color copies the
			// control's ForeColor as it is at construction.
			InitializeComponent();
			pCalendarForeColor = this.ForeColor;
			pMaximum = MaxDate;
			pMinimum = MinDate;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Determines if a given value is valid in the DateCombo.
		/// </summary>
		/// <param name="value">the object value to check if valid.</param>
		/// <returns>true if the given object <paramref>value</paramref> is valid, false otherwise.</returns>
		protected override bool isValid(object value)
		{
			// Null, DBNull, an empty string and NullText all count as valid because each one maps
			// to the no-date value.
			if (value == DBNull.Value || value == null)
				return true;

			DateTime date;

			if (value is string )
			{
				if (value.ToString() == String.Empty || value.ToString() == NullText)
					return true;

				try
				{
					date = DateTime.Parse(value.ToString());
				}
				catch
				{
					return false;
				}
			}
			else
			{
				try
				{
					date = Convert.ToDateTime(value);
				}
				catch
				{
					return false;
				}
			}

			// The no-date value is never range-checked; any other date must lie within
			// Minimum..Maximum inclusive.
			if (date != NullDate)
			{
				if (date < Minimum)
					return false;

				if (date > Maximum)
					return false;
			}

			return true;
		}

		protected override void SetDropDown()
		{
			pDropDown = new Caltanex.Forms.frmDateCombo(this);
			DropDownWidth = this.pDropDown.Width;

			base.SetDropDown();
		}

		protected override void SetValue()
		{
			((frmDateCombo)this.pDropDown).SetValue(Value);
		}

		/// <summary>
		/// Updates the text of the EditControl.  Called in the OnValueChanged event,
		/// and while typing.
		/// </summary>
		protected override void UpdateEditText()
		{
			string sValue;

			// Both tests are needed because pValue can hold DBNull, null or NullDate, and all
			// three mean no date.
			if (IsNull || Common.CompareValues(Date, NullDate))
				sValue = NullText;
			else
			{
				try
				{
					sValue = Date.ToString(FormatString);
				}
				catch
				{
					// Fallback for a format string that DateTime.ToString rejects.
					sValue = Value.ToString();
				}
			}

			base.Text = sValue;
		}

		/// <summary>
		/// Determines what object should be stored in the Value field after the supplied value.
		/// </summary>
		/// <param name="value">The object to validate before attempting to store in Value.</param>
		/// <returns>An object to store in Selected Value.</returns>
		protected override object ValidateValue(object value)
		{
			DateTime date;
			
			// Unlike isValid, this never rejects input. An unparsable string becomes the no-date
			// value, and an out-of-range date is clamped, so with Minimum 1/1/2000 an input of
			// 5/5/1990 is stored as 1/1/2000.
			if (value == DBNull.Value || value == null)
				date = NullDate;
			else if (value is string )
			{
				if (value.ToString() == String.Empty || value.ToString() == NullText)
					date = NullDate;
				else
				{
					try
					{
						date = DateTime.Parse(value.ToString());
					}
					catch
					{
						date = NullDate;
					}
				}
			}
			else
				date = Convert.ToDateTime(value);

			if (date != NullDate)
			{
				if (date < Minimum)
					date = Minimum;

				if (date > Maximum)
					date = Maximum;
			}

			return date;
		}

		#region Designer-generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		/// <summary>
		/// The font of the calendar.
		/// </summary>
		[Category("Appearance"), DefaultValue(typeof(Font), ""),
			Description("Gets or sets the font style applied to the calendar.")]
		public Font CalendarFont
		{
			get
			{
				// Falls back to the control's Font whenever no calendar font has been set.
				if (pCalendarFont == null) {return this.Font;} else {return pCalendarFont;};
			}
			set
			{
				if (value != pCalendarFont)
					pCalendarFont = value;
			}
		}

		/// <summary>
		/// The foreground color of the calendar.
		/// </summary>
		[Category("Appearance"), DefaultValue(typeof(Color), "WindowText")]
		[Description("Gets or sets the foreground color of the calendar.")]
		public Color CalendarForeColor
		{
			get
			{
				return pCalendarForeColor;
			}
			set
			{
				if (value != pCalendarForeColor)
					pCalendarForeColor = value;
			}
		}

		/// <summary>
		/// The background color of the calendar month.
		/// </summary>
		[Category("Appearance"), DefaultValue(typeof(Color), "Window")]
		[Description("Gets or sets the background color of the calendar month.")]
		public Color CalendarMonthBackground
		{
			get
			{
				return pCalendarMonthBackground;
			}
			set
			{
				if (value != pCalendarMonthBackground)
					pCalendarMonthBackground = value;
			}
		}

		/// <summary>
		/// The background color of the calendar title.
		/// </summary>
		[Category("Appearance"), DefaultValue(typeof(Color), "ActiveCaption")]
		[Description("Gets or sets the background color of the calendar title.")]
		public Color CalendarTitleBackColor
		{
			get
			{
				return pCalendarTitleBackColor;
			}
			set
			{
				if (value != pCalendarTitleBackColor)
					pCalendarTitleBackColor = value;
			}
		}

		/// <summary>
		/// The foreground color of the calendar title.
		/// </summary>
		[Category("Appearance"), DefaultValue(typeof(Color), "ActiveCaptionText")]
		[Description("Gets or sets the foreground color of the calendar title.")]
		public Color CalendarTitleForeColor
		{
			get
			{
				return pCalendarTitleForeColor;
			}
			set
			{
				if (value != pCalendarTitleForeColor)
					pCalendarTitleForeColor = value;
			}
		}

		/// <summary>
		/// The foreground color of the trailing days.
		/// </summary>
		[Category("Appearance"), DefaultValue(typeof(Color), "GrayText")]
		[Description("Gets or sets the foreground color of the calendar trailing dates.")]
		public Color CalendarTrailingForeColor
		{
			get
			{
				return pCalendarTrailingForeColor;
			}
			set
			{
				if (value != pCalendarTrailingForeColor)
					pCalendarTrailingForeColor = value;
			}
		}

		/// <summary>
		/// The value stored in the control.
		/// </summary>
		[Category("Behavior"), Bindable(true), Browsable(false),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
			RefreshProperties(RefreshProperties.All),
			Description("Gets or sets the value stored in the control.")]
		public override object Value
		{
            get
            {
                if (IsNull || Common.CompareValues(pValue, NullDate)) { return DBNull.Value; }
                else if (pValue is DateTime) { return (DateTime)pValue; }
                else { return pValue; }
            }
			set
			{
				// The drop-down is closed first, so setting Value from code or from the calendar
				// always leaves it hidden.
				if (ShowingDropDown) 
				{
					HideDropDown();
					this.Focus();
				}

				// The null state is captured before validation so IsNullChanged fires only on a
				// real transition.
				bool wasNull = IsNull;
				value = ValidateValue(value);

				// Setting an equal value raises no events.
				if (Common.CompareValues(pValue, value))
					return;

				pValue = value;
				OnValueChanged();

				if (wasNull != IsNull)
					OnIsNullChanged();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the value stored in the DateCombo is null(or DBNull).
		/// </summary>
		public override bool IsNull
		{
            get
            {
                // A stored NullDate counts as null, just as DBNull and null do.
                return ((pValue == DBNull.Value || pValue == null)
                    || Convert.ToDateTime(pValue) == NullDate);
            }
			set
			{
				// Setting false does nothing; only a new date clears the null state.
				if (value)
					Value = DBNull.Value;
			}
		}

		/// <summary>
		/// The format to display the value in.
		/// </summary>
		[Category("Appearance"), DefaultValue("d"),
		Description("Gets or sets the custom date-time format string."),
			RefreshProperties(RefreshProperties.All)]
		public string FormatString
		{
			get
			{
				return pFormatString;
			}
			set
			{
				if (value != pFormatString)
				{
					pFormatString = value;
					OnFormatStringChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Event that is raised when the FormatString property is changed.
		/// </summary>
		public event EventHandler FormatStringChanged;

		/// <summary>
		/// Gets or sets the value of the Maximum date that can be represented by the DateCombo.
		/// </summary>
		[Category("Behavior"), DefaultValue(typeof(DateTime), "Dec/31/9998"),
			Description("Gets or sets the maximum value allowed for the control."),
			RefreshProperties(RefreshProperties.All)]
		public DateTime Maximum
		{
			get 
			{
				return pMaximum;
			}
			set 
			{
				if (value > MaxDate)
					value = MaxDate;

				// The new limit is applied only when it differs from the old Maximum.
				if (value != pMaximum)
				{
					pMaximum = value;
					OnMaximumChanged(EventArgs.Empty);
				}
			}		
		}

		/// <summary>
		/// Event that is raised when the Maximum property is changed.
		/// </summary>
		public event EventHandler MaximumChanged;

		/// <summary>
		/// Gets or sets the value of the Minimum date that can be represented by the DateCombo.
		/// </summary>
		[Category("Behavior"), DefaultValue(typeof(DateTime), "Jan/1/1753"),
			Description("Gets or sets the minimum value allowed for the control."),
			RefreshProperties(RefreshProperties.All)]
		public DateTime Minimum
		{
			get 
			{
				return pMinimum;
			}
			set 
			{
				if (value < MinDate)
					value = MinDate;

				// The new limit is applied only when it differs from the old Minimum.
				if (value != pMinimum)
				{
					pMinimum = value;
					OnMinimumChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Event that is raised when the Minimum property is changed.
		/// </summary>
		public event EventHandler MinimumChanged;

		/// <summary>
		/// The date stored in the control.
		/// </summary>
		[TypeConverter(typeof(DateTimeConverter)), Category("Behavior"),
			Description("The value stored in the control."),
			RefreshProperties(RefreshProperties.All)]
		public DateTime Date
		{
			get
			{
				if (IsNull)
					return NullDate; 
				else
					return (DateTime)pValue;
			}
			set
			{
				Value = value;
			}
		}

        #endregion

        #region Event methods

        protected virtual void OnFormatStringChanged(EventArgs e)
        {
            // Refreshes the shown text so the new format appears at once.
            UpdateEditText();

            if (this.FormatStringChanged != null)
                this.FormatStringChanged(this, e);
        }

        protected virtual void OnMaximumChanged(EventArgs e)
        {
            {
                // Limit fixing and value re-clamping run whether or not a MaximumChanged handler is
                // attached.
                if (this.Minimum > this.Maximum)
                    this.Minimum = this.Maximum;

                // Re-clamps the current value into the new range, for example 12/31/2030 with a
                // new Maximum of 1/1/2025 becomes 1/1/2025.
                this.Value = ValidateValue(Value);

                if (this.MaximumChanged != null)
                    this.MaximumChanged(this, e);
            }
        }

        protected virtual void OnMinimumChanged(EventArgs e)
        {
            {
                // As with Maximum, this adjustment runs whether or not a handler is attached.
                if (this.Maximum < this.Minimum)
                    this.Maximum = this.Minimum;

                this.Value = ValidateValue(Value);

                if (this.MinimumChanged != null)
                    this.MinimumChanged(this, e);
            }
        }

        #endregion

        #region EditControl event methods

        protected override bool ProcessDialogKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Enter:
                    {
                        // Enter commits the typed text through Value, so it is parsed and clamped;
                        // text that can't be parsed becomes no date.
                        Value = Text;
                        this.SelectAll();
                        return true;
                    }
            }
            return base.ProcessDialogKey(keyData);
        }

        #endregion

        /// <summary>
        /// Designer for DateCombo
        /// </summary>
        internal protected class DateComboDesigner : ComboBoxBaseExDesigner
        {
            #region ControlDesigner methods

            protected override void PostFilterProperties(IDictionary properties)
            {
                // Hidden in the designer because SetDropDown sets DropDownWidth from the drop-down
                // form's width.
                properties.Remove("DropDownWidth");

                base.PostFilterProperties(properties);
            }

            #endregion
        }
    }
}
