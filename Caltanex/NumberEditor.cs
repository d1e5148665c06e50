/*
 * A numeric combo-box control whose drop-down is a calculator form. Input arrives through Text,
 * Value, paste or the drop-down. isValid decides whether a string is accepted at all, and
 * ValidateValue parses it, scales percentages and clamps it into Minimum..Maximum. The result is
 * stored in pValue and rendered by UpdateEditText using FormatString. Changing either bound pulls
 * the other along when they cross and re-clamps the current value, while key handling limits
 * typing to digits, separators, navigation and clipboard shortcuts.
 */
namespace Caltanex
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Windows.Forms;

	/// <summary>
	/// Numeric editor with a calculator drop down.
	/// </summary>
	[ToolboxBitmap(typeof(DateCombo), "NumberEditor.bmp")]
	[Designer(typeof(NumberEditor.NumberEditorDesigner))]
	[Description("Represents a date selection control incorporating elements of DateTimePicker and ComboBox.")]
	[DefaultProperty("Value"), DefaultEvent("ValueChanged")]

	public class NumberEditor : ComboBoxBaseEx
	{
		/// <summary>
		/// Hides the base class event of the same name; only OnFormatStringChanged raises this one.
		/// </summary>
		new public event EventHandler FormatStringChanged;

		/// <summary>
		/// Handle the OnFormatStringChanged
		/// </summary>
		/// <param name="e">The parameters the event</param>
		protected virtual void OnFormatStringChanged(EventArgs e)
		{
			// The text is re-rendered with the new format before subscribers are notified, so
			// handlers already see the formatted text.
			UpdateEditText();
			if (FormatStringChanged != null)
				FormatStringChanged(this, e);
		}

		#region Properties
		
		/// <summary>
		/// Gets the alignment of text in the control.
		/// </summary>
		///
		[DefaultValue(HorizontalAlignment.Right)]
		[Description("Gets/Sets the alignment of the text in the text portion of the control.")]
		new public HorizontalAlignment TextAlign
		{
			get
			{
				return pTextAlign;
			}
			set
			{
				// The value is kept both in pTextAlign and in the base control; OnTextAlignChanged
				// copies it back from the base, so the two stay in step whichever side is changed.
				pTextAlign = value;
				base.TextAlign = value;
			}
		}

		/// <summary>
		/// Gets/Sets if the control allow decimals.
		/// </summary>
		///
		[DefaultValue(true)]
		[Category("Behavior")]
		[Description("Gets/Sets if the control allows decimal value input or not?")]
		public bool AllowDecimals
		{
			get
			{
				return pAllowDecimals;
			}
			set
			{
				// Reassigning the same value does nothing. A change only re-renders the text; the
				// stored Value is not re-parsed or re-clamped here.
				if (pAllowDecimals == value) return;
				pAllowDecimals = value;
				UpdateEditText();
			}
		}

		///<summary>
		///Gets or sets the format string that dictates how the <see cref="Text"/> property should display its contents.
		///</summary>
		///<value>A NumberEditor format string.</value>
		[Description("Gets or sets the custom date-time format string.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue(""), Category("Appearance")]
		public string FormatString
		{
			get
			{
				return pFormatString;
			}
			set
			{
				// Setting the same string again raises no event. An empty string formats numbers
				// in the general format.
				if (value != pFormatString)
				{
					pFormatString = value;
					OnFormatStringChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Upper limit for Maximum and its initial value; the Maximum setter caps anything larger.
		/// </summary>
		internal readonly decimal MaxValue = decimal.MaxValue;
		
		/// <summary>
		/// Gets or sets the maximum value allowed for the control.
		/// </summary>
		[RefreshProperties(RefreshProperties.Repaint)]
		[Description("Gets or sets the maximum value allowed for the control.")]
		[Category("Behavior")]
		public decimal Maximum
		{
			get
			{
				return pMaximum;
			}
			set
			{
				if (value > MaxValue) value = MaxValue;
				// Only a real change runs OnMaximumChanged, which may move Minimum and re-clamps
				// Value.
				if (value != pMaximum)
				{
					pMaximum = value;
					OnMaximumChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Lower limit for Minimum and its initial value; the Minimum setter raises anything
		/// smaller to it.
		/// </summary>
		internal readonly decimal MinValue = decimal.MinValue;
		
		/// <summary>
		/// Gets or sets the minimum value allowed for the control.
		/// </summary>
		[RefreshProperties(RefreshProperties.Repaint)]
		[Description("Gets or sets the minimum value allowed for the control.")]
		[Category("Behavior")]
		public decimal Minimum
		{
			get
			{
				return pMinimum;
			}
			set
			{
				if (value < MinValue) value = MinValue;
				if (value != pMinimum)
				{
					pMinimum = value;
					OnMinimumChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the text displayed in the control.
		/// </summary>
		[RefreshProperties(RefreshProperties.Repaint)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue("")]
		[Description("Gets or sets the text displayed in the control.")]
		[Category("Behavior")]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				// Strings rejected by isValid are ignored silently, leaving value and text
				// unchanged; accepted strings go through Value, so they are parsed, clamped and
				// reformatted rather than shown as typed.
				if (!isValid(value)) return;
				Value = value;
			}
		}
		#endregion

		#region Events

		/// <summary>
		/// Occurs when the Maximum value changes.
		/// </summary>
		public event EventHandler MaximumChanged;
		/// <summary>
		/// Occurs when the Minimum value changes.
		/// </summary>
		public event EventHandler MinimumChanged;

		/// <summary>
		/// Handle the OnMaximumChanged
		/// </summary>
		/// <param name="e">The parameters the event</param>
		protected virtual void OnMaximumChanged(EventArgs e)
		{
			{
				// Keeps Minimum <= Maximum. Example: range 10..20 and Maximum set to 5. Minimum
				// becomes 5 first, which runs OnMinimumChanged and raises MinimumChanged. Only
				// then is the value clamped to 5 and MaximumChanged raised.
				if (Minimum > Maximum)
					Minimum = Maximum;
				// Passing the stored value back through ValidateValue clamps it into the new
				// range.
				Value = ValidateValue(pValue);
				if (MaximumChanged != null) MaximumChanged(this, e);
			}
		}

		/// <summary>
		/// Handle the OnMinimumChanged
		/// </summary>
		/// <param name="e">The parameters the event</param>
		protected virtual void OnMinimumChanged(EventArgs e)
		{
			{
				// Mirror of OnMaximumChanged: a Minimum above Maximum drags Maximum up to it
				// before the value is re-clamped and MinimumChanged is raised.
				if (Maximum < Minimum)
					Maximum = Minimum;
				Value = ValidateValue(pValue);

				if (MinimumChanged != null) MinimumChanged(this, e);
			}
		}

		/// <summary>
		/// Gets/Sets the Value of the control
		/// </summary>
		[RefreshProperties(RefreshProperties.Repaint)]
		[Description("The value stored in the control.")]
		[Category("Behavior")]
		[Bindable(true)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public override object Value
		{
			get { return pValue; }
			set
			{
				// An open calculator is closed and focus returned to the edit before the new value
				// is applied.
				if (ShowingDropDown)
				{
					HideDropDown();
					Focus();
				}
				// Captured before pValue changes, so IsNullChanged is raised only when the null
				// state flips, e.g. from a number to an empty string, which ValidateValue turns
				// into DBNull.
				bool oldNullValue = IsNull;
				value = ValidateValue(value);
				// When CompareValues reports the value unchanged, the text is still re-rendered,
				// so input such as "1000.0" is rewritten in the FormatString form.
				if (!Common.CompareValues(pValue, value))
				{
					pValue = value;
					OnValueChanged();
					if (oldNullValue != IsNull)
						OnIsNullChanged();
				}
				else UpdateEditText();
			}
		}

		#endregion

		#region Methods
		
		/// <summary>
		/// Constructor
		/// </summary>
		public NumberEditor()
		{
			// The bounds are assigned as fields directly, so no bound-change events or value
			// revalidation run during construction.
			InitializeComponent();
			pMaximum = MaxValue;
			pMinimum = MinValue;
			// Pushes the default Right alignment from the field into the base control.
			TextAlign = pTextAlign;
		}
		
		/// <summary>
		/// disposing
		/// </summary>
		///
		protected override void Dispose(bool disposing)
		{
			// components is created in InitializeComponent and is released only on explicit
			// disposal.
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Checks if a value is valid or not
		/// </summary>
		/// <param name="Value">the value to be validated</param>
		/// <returns>true if the value is within the range of min and max, false otherwise</returns>
		protected override bool isValid(object Value)
		{
			// Null, DBNull, an empty string and NullText all count as valid, since they clear the
			// control.
			if (Value == DBNull.Value || Value == null) return true;
			object number;
			if (Value is string)
			{
				if (Value.ToString() == String.Empty || Value.ToString() == NullText)
					return true;
				try
				{
					// Percent signs are removed and the number is checked as written, without the
					// division by 100 that ValidateValue applies. In integer mode Int32.Parse with
					// AllowDecimalPoint accepts "12.00" but throws for "12.5". That exception,
					// like overflow or unparseable text, is caught and reported as invalid.
					if (pAllowDecimals)
						number = decimal.Parse(Value.ToString().Replace("%", ""), System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowTrailingWhite);
					else
						number = Int32.Parse(Value.ToString().Replace("%", ""), System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowTrailingWhite);
						
				}
				catch

				{
					return false;
				}

			}
			else
			{

				
				// Non-string values go through Convert, so anything it cannot convert, or that
				// overflows the target type, is invalid.
				try
				{
					if (pAllowDecimals)
						number = Convert.ToDecimal(Value);
					else
						number = Convert.ToInt32(Value);
				}
				catch
				{
					return false;
				}
			}
			// Bounds are inclusive and integer comparisons widen to decimal. Example: with Minimum
			// 0 and Maximum 100, "100" is valid, while "-1" and "101" are not.
			if (number != DBNull.Value)
				if (pAllowDecimals)
				{
					if (Convert.ToDecimal(number) < Minimum) return false;
					if (Convert.ToDecimal(number) > Maximum) return false;
				}
				else
				{
					if (Convert.ToInt32(number) < Minimum) return false;
					if (Convert.ToInt32(number) > Maximum) return false;
				}
			return true;
		}

		/// <summary>
		/// WndProc
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			// A paste message never reaches the base handling; it goes through PasteText instead,
			// where it is checked first.
			const int WM_PASTE = 0x0302;
			if (m.Msg == WM_PASTE)
				PasteText();
			else
				base.WndProc (ref m);
		}

		private void PasteText()
		{
			// Read-only controls ignore pastes.
			if (ReadOnly)
				return;
			string pasteStr = Common.ReturnClipBoardText();
			// The candidate text replaces the current selection with the clipboard text. Example:
			// Text "1234", selection starting at 1 with length 2, pasting "9" tests "194".
			if (pasteStr != String.Empty)
				if (isValid(Text.Substring(0, SelectionStart) + pasteStr + Text.Substring(SelectionStart + base.SelectionLength)))
				{
					// After inserting, the whole text is pushed through Value so it is parsed,
					// clamped and reformatted.
					SelectedText = pasteStr;
					Value = Text;
				}
		}

		/// <summary>
		/// Validates the value by attempting to convert the passed in value to a numeric value
		/// </summary>
		/// <param name="Value">the value to be validated</param>
		/// <returns>the boundary validated value according to the max and min values</returns>
		protected override object ValidateValue(object Value)
		{
			// Null, DBNull, an empty string and NullText all normalise to DBNull, the control's
			// empty state.
			if (Value == DBNull.Value || Value == null) return DBNull.Value;
			object decValue;
			if (Value is string)
			{
				if (Value.ToString() == String.Empty || Value.ToString() == NullText)
					return DBNull.Value;
				try
				{
					// A percent sign anywhere divides the number by 100, so "50%" becomes 0.5. In
					// integer mode the quotient goes through Convert.ToInt32, which rounds half to
					// even: "250%" gives 2 and "350%" gives 4.
					if (pAllowDecimals)
						if (Value.ToString().IndexOf("%") > -1)
							decValue = decimal.Parse(Value.ToString().Replace("%", ""), System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowTrailingWhite) / 100.00m;
						else
							decValue = decimal.Parse(Value.ToString(), System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowTrailingWhite);
					else
						if (Value.ToString().IndexOf("%") > -1)
							decValue = Convert.ToInt32(decimal.Parse(Value.ToString().Replace("%",""), System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowTrailingWhite) / 100.00m);
						else
							decValue = Int32.Parse(Value.ToString(), System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowTrailingWhite);
				}
				catch
				{
					// Unparseable text yields null, not DBNull.
					return null;
				}

			}
			else
			{
				try
				{
					if (pAllowDecimals)
						decValue = Convert.ToDecimal(Value);
					else
						decValue = Convert.ToInt32(Value);
				}
				catch
				{
					return null;
				}
			}
			// Out-of-range numbers are clamped rather than rejected: with Maximum 100, "150"
			// becomes 100. The bound is a decimal, so in integer mode a clamped result is a boxed
			// decimal, not an int.
			if (decValue != DBNull.Value)
				if (pAllowDecimals)
				{
					if (Convert.ToDecimal(decValue) < Minimum) decValue = Minimum;
					if (Convert.ToDecimal(decValue) > Maximum) decValue = Maximum;
				}
				else
				{
					if (Convert.ToInt32(decValue) < Minimum) decValue = Minimum;
					if (Convert.ToInt32(decValue) > Maximum) decValue = Maximum;
				}
			return decValue;
		}

		/// <summary>
		/// Sets the initial properties of the DropDown control
		/// </summary>
		protected override void SetDropDown()
		{
			// A new calculator form is created and given this control; DropDownWidth is taken from
			// the form's width before the base setup runs.
			pDropDown = new Caltanex.Forms.frmCalcCombo(this);
			DropDownWidth = pDropDown.Width;
			base.SetDropDown ();
		}

		/// <summary>
		/// Sets the Value of the edit after the drop down is closed.
		/// </summary>
		protected override void SetValue()
		{
			((Caltanex.Forms.frmCalcCombo)pDropDown).SetValue();
		}

		/// <summary>
		/// Sets the location of the drop down
		/// </summary>
		protected override void SetupDropDown()
		{
			// Nothing is positioned until both the drop-down and the parent exist.
			if (pDropDown == null || Parent == null) return;
			int left = 0;
			int top = 0;
			// Offsets are relative to this control and converted to screen coordinates at the end.
			// The drop-down is right-aligned with the control when left alignment would overflow
			// the parent and there is room to the left: Width 100 and drop-down width 250 give
			// left -150.
			if (Left + pDropDown.Width > Parent.Width && Right - pDropDown.Width > 0)
				left = Width - pDropDown.Width;
			else
				left = 0;
			// Likewise it opens above the control when opening below would overflow the parent and
			// there is room above; otherwise it opens directly below.
			if (Bottom + pDropDown.Height > Parent.Height && Top - pDropDown.Height > 0)
				top = -pDropDown.Height;
			else
				top = Height;
			pDropDown.Location = PointToScreen(new Point(left, top));
		}

		/// <summary>
		/// Converts the value to its string representation and displays it
		/// </summary>
		protected override void UpdateEditText()
		{
			string text;
			// Value's string is reparsed in the current culture so FormatString can apply whatever
			// type is stored. Example: Value 1234.5 with "N2" shows "1,234.50" in an English
			// culture.
			if (IsNull) text = NullText;
			else
				try
				{
					if (pAllowDecimals)
						text = decimal.Parse(Value.ToString().Replace("%", ""), System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowTrailingWhite).ToString(pFormatString);
					else
						text = Int32.Parse(Value.ToString().Replace("%", ""), System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowTrailingWhite).ToString(pFormatString);
				}
				catch
				{
					// If parsing fails, the raw value string is shown. For example, 2.5 stored
					// before AllowDecimals was switched off fails Int32.Parse and appears as
					// "2.5".
					text = Value.ToString();
				}
			base.Text = text;
		}

		/// <summary>
		/// Handles the change of the TextAlign property
		/// </summary>
		protected override void OnTextAlignChanged(EventArgs e)
		{
			// Keeps pTextAlign current when alignment is changed through the base class.
			pTextAlign = base.TextAlign;
			base.OnTextAlignChanged (e);
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Backing fields. The initial values of pTextAlign and pAllowDecimals match their
		/// DefaultValue attributes, and the constructor sets pMaximum and pMinimum.
		/// </summary>
		private decimal pMaximum;
		private decimal pMinimum;
		private string pFormatString = "";
		private HorizontalAlignment pTextAlign = HorizontalAlignment.Right;
		private bool pAllowDecimals = true;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		/// <summary>
		/// Designer for the NumberEditor.
		/// </summary>
		///
		protected internal class NumberEditorDesigner : ComboBoxBaseEx.ComboBoxBaseExDesigner
		{
			protected override void PostFilterProperties(System.Collections.IDictionary properties)
			{
				// DropDownWidth is hidden from the designer because SetDropDown sets it from the
				// calculator form's width.
				properties.Remove("DropDownWidth");
				base.PostFilterProperties (properties);
			}
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			// In integer mode the current culture's number, currency and percent decimal
			// separators are swallowed, so no fraction can be typed.
			if (!pAllowDecimals)
				if ((e.KeyChar == Convert.ToChar(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)) || (e.KeyChar == Convert.ToChar(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator)) || (e.KeyChar == Convert.ToChar(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.PercentDecimalSeparator)))
					e.Handled = true;
			base.OnKeyPress (e);
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// A whitelist. Digit keys pass because their Keys values equal the codes of '0' to
			// '9'. Also allowed are numpad digits and decimal, Home, End, arrows, Delete, Back,
			// Tab, the currency decimal and group separators, and Ctrl+C, X and V. Returning true
			// for anything else marks the key handled, so it never reaches the edit.
			if (Char.IsNumber((char)keyData) ||
				(int)msg.WParam == (int)Keys.Home || (int)msg.WParam == (int)Keys.End ||
				keyData == Keys.NumPad0 || keyData == Keys.NumPad1 || keyData == Keys.NumPad2 || keyData == Keys.NumPad3 || 
				keyData == Keys.NumPad4 || keyData == Keys.NumPad5 || keyData == Keys.NumPad6 || 
				keyData == Keys.NumPad7 || keyData == Keys.NumPad8 || keyData == Keys.NumPad9 || 
				keyData == Keys.Decimal || keyData == Keys.Back || keyData == Keys.Tab || 
				(int)msg.WParam == (int)Keys.Delete || ((int)msg.WParam >= (int)Keys.Left && (int)msg.WParam <= (int)Keys.Down) ||
				(int)msg.WParam == Convert.ToChar(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator) ||
				(int)msg.WParam == Convert.ToChar(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyGroupSeparator) ||
				(int)keyData == (int)Keys.Control + (int)Keys.C ||
				(int)keyData == (int)Keys.Control + (int)Keys.X ||
				(int)keyData == (int)Keys.Control + (int)Keys.V)
				return base.ProcessCmdKey(ref msg, keyData);
			else return true;
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Ctrl+V is routed to PasteText and reported handled, so it gets the same validation
			// as a paste message.
			if ((int)keyData == (int)Keys.Control + (int)Keys.V)
			{
				PasteText();
				return true;
			}
			else
				return base.ProcessDialogKey (keyData);
		}
	}
}
