/*
 * Implements a Windows Forms text box that filters, formats and validates its text according to a
 * ValidationTypes setting. In Mask mode, GetMask parses the mask string held in ValidationString
 * into the Mask array, with one element per text cell; a newline element is the exception and
 * spans the pair \r\n. For each key, OnKeyDown moves the caret onto placeholder cells, and
 * OnKeyPress then overwrites one cell per accepted key. ProcessDialogKey handles Tab, Delete and
 * the clipboard keys, writing prompt characters back into cleared cells. Other modes only drop
 * unwanted keystrokes in OnKeyPress. On focus, ApplyMask lays the text over the mask; on
 * validation, FixText strips unused prompts or reshapes URLs and phone numbers before isValid
 * decides whether leaving the control is cancelled.
 */
namespace Caltanex
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Globalization;
	using System.Text.RegularExpressions;
	using System.Collections.Specialized;


	/// <summary>
	/// Overrides isValid, UpdateEditText, RestoreOldValue and SaveOldValue from TextBoxBaseEx, and
	/// raises ValidationTypeChanged and ValidationStringChanged when the matching properties
	/// change.
	/// </summary>
	[DefaultProperty("Text")]
	[DefaultEvent("TextChanged")]
	[ToolboxBitmap(typeof(TextBoxEx), "TextBoxEx.bmp")]
	public class TextBoxEx : TextBoxBaseEx
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		// Private Regular Expressions
		private const string EMAIL = @"^[A-Za-z0-9](([_\.\-]?[a-zA-Z0-9]+)*)@([A-Za-z0-9]+)(([\.\-]?[a-zA-Z0-9]+)*)\.([A-Za-z]{2,})$";
		/// <summary>
		/// Four dot-separated octets, each held to 0–255 by its alternatives: one or two digits
		/// optionally after 0 or 1, or 2 followed by 0–4 and a digit, or 25 followed by 0–5. The
		/// named groups capture each octet, but isValid only checks for a match.
		/// </summary>
		private const string IP = @"^(?<First>[01]?\d\d?|2[0-4]\d|25[0-5])\." +
												@"(?<Second>[01]?\d\d?|2[0-4]\d|25[0-5])\." +
												@"(?<Third>[01]?\d\d?|2[0-4]\d|25[0-5])\." +
												@"(?<Fourth>[01]?\d\d?|2[0-4]\d|25[0-5])$(?x)";
		private const string URL = @"^\w*:\/\/[^ ]*$";
		/// <summary>
		/// Phone layout: a plus sign, up to three digits, a space, a parenthesized group that
		/// starts with a digit, a space, then digits-dash-digits. For example "+1 (555) 555-5555"
		/// or "+ (03) 5555-5555" match; FixText reshapes common inputs into this form before
		/// isValid runs.
		/// </summary>
		private const string Phone = @"^[+]\d{0,3}[ ][(][0-9]\d*[)][ ]\d+-\d{1,}$";

		/// <summary>
		/// Shown in empty mask cells. The PromptChar setter keeps only the first character of any
		/// value assigned to it.
		/// </summary>
		private string pPromptChar = "_";
		/// <summary>
		/// Cleared in OnKeyDown and after a rejected mask key; OnKeyUp reads it only in Mask mode.
		/// </summary>
		private bool CheckForLitterals = false;
		/// <summary>
		/// Set by OnKeyDown for navigation keys and Escape, so the OnKeyPress that follows returns
		/// at once without filtering or calling the base handler.
		/// </summary>
		private bool KeyHandled = false;
		protected object pValue;
		private string pValidationString = string.Empty;
		/// <summary>
		/// Parsed elements from GetMask. Placeholders stay single-character strings, and every
		/// literal becomes a backslash followed by its character, so Substring(1) yields the
		/// literal. The array is indexed by text position, so Mask[SelectionStart] is the rule for
		/// the cell under the caret. It stays empty until Mask mode has a mask string.
		/// </summary>
		private string[] Mask = new string[0];
		/// <summary>
		/// Changing this through ValidationType may clear ValidationString or rebuild Mask.
		/// </summary>
		private ValidationTypes pValidationType = ValidationTypes.None;

		// Event Handlers
		public event System.EventHandler ValidationTypeChanged;
		public event System.EventHandler ValidationStringChanged;



		/// <summary>
		/// Only builds the component container. With ValidationType None, isValid accepts
		/// everything and OnKeyPress filters nothing.
		/// </summary>
		public TextBoxEx()
		{
			// This call is required by the Windows.Forms Form Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Returns true for null, DBNull or empty text, so a blank field passes in every mode.
		/// Regex modes test the whole string without regard to case, and character modes fail at
		/// the first offending character. Modes with no case here, such as None and Letters, fall
		/// through to true.
		/// </summary>
		protected override bool isValid(object value)
		{
			if (value == null || value == System.DBNull.Value)
				return true;
			
			Regex re;
			string ValString = value.ToString();
			
			if (ValString == string.Empty)
				return true;

			int i, j;
			char[] ca = value.ToString().ToCharArray();

			switch (pValidationType)
			{
				case ValidationTypes.IP:
					re = new Regex(IP, RegexOptions.IgnoreCase);
					return re.IsMatch(ValString);
				case ValidationTypes.RegularExpression:
					// ValidationString serves as the pattern and is compiled anew on each call.
					re = new Regex(pValidationString, RegexOptions.IgnoreCase);
					return re.IsMatch(ValString);
				case ValidationTypes.Email:
					re = new Regex(EMAIL, RegexOptions.IgnoreCase);
					return re.IsMatch(ValString);
				case ValidationTypes.URL:
					re = new Regex(URL, RegexOptions.IgnoreCase);
					return re.IsMatch(ValString);
				case ValidationTypes.InvalidCharacters:
					// Fails if any character of the text occurs anywhere in ValidationString; with
					// "<>", the text "a<b" fails at index 1.
					for (i = 0; i < ValString.Length; i++)
						if (pValidationString.IndexOf(ValString.Substring(i, 1)) > -1)
							return false;
					break;
				case ValidationTypes.ValidCharacters:
					// Every character must occur in ValidationString; with "0123456789ABCDEF",
					// "1F" passes and "1G" fails.
					for (i = 0; i < ValString.Length; i++)
						if (pValidationString.IndexOf(ValString.Substring(i, 1)) < 0)
							return false;
					break;
				case ValidationTypes.Numbers:
					// Each character must be a digit, one of the current culture's number or
					// percent separators, or the percent symbol. Neither their order nor their
					// count is checked.
					foreach (char c in ca)
						if (!Char.IsDigit(c) && c.ToString() != NumberFormatInfo.CurrentInfo.NumberDecimalSeparator &&
								c.ToString() != NumberFormatInfo.CurrentInfo.NumberGroupSeparator &&
								c.ToString() != NumberFormatInfo.CurrentInfo.PercentSymbol &&
								c.ToString() != NumberFormatInfo.CurrentInfo.PercentDecimalSeparator &&
								c.ToString() != NumberFormatInfo.CurrentInfo.PercentGroupSeparator)
							return false;
					break;
				case ValidationTypes.Currency:
					// Same per-character test, using the culture's currency separators and
					// currency symbol.
					foreach (char c in ca)
						if (!Char.IsDigit(c) && c.ToString() != NumberFormatInfo.CurrentInfo.CurrencyDecimalSeparator &&
								c.ToString() != NumberFormatInfo.CurrentInfo.CurrencyGroupSeparator &&
								c.ToString() != NumberFormatInfo.CurrentInfo.CurrencySymbol)
							return false;
					break;
				case ValidationTypes.PhoneNumber:
					re = new Regex(Phone, RegexOptions.IgnoreCase);
					return re.IsMatch(ValString);
				case ValidationTypes.Mask:
					// Walks mask elements (i) and text characters (j) together. An optional
					// placeholder (#, 9, a or ?) that does not fit the character is skipped by
					// advancing i alone, while a required one (0, A or L) fails. & and C take any
					// character, and literals must match. Running out of mask before text fails,
					// but mask elements left over after the text are allowed. Example with mask
					// "99-99" and text "1-23": '1' takes the first 9, the second 9 is skipped at
					// '-', '-' matches the literal, and '2' and '3' fill the last two cells, so
					// the text passes.
					i = 0; // current mask element
					j = 0; // current character
					while (j < ca.Length)
					{
						if (i >= Mask.Length)
							return false;
						switch (Mask[i])
						{
							case "#":
								// # also accepts the culture's sign characters and the prompt, so
								// a partly filled mask still passes.
								if (char.IsDigit(ca[j]) || (ca[j].ToString() == NumberFormatInfo.CurrentInfo.NegativeSign ||
									ca[j].ToString() == NumberFormatInfo.CurrentInfo.PositiveSign) || ca[j].ToString() == pPromptChar)
								{
									// Do Nothing....
								}
								else
								{
									i++;
									continue;
								}
								break;
							case "&":
							case "C":
								break;
							case "0":
								if (!char.IsDigit(ca[j]))
									return false;
								break;
							case "9":
								if (char.IsDigit(ca[j]) || ca[j].ToString() == pPromptChar)
								{
									// Do Nothing....
								}
								else
								{
									i++;
									continue;
								}
								break;
							case "A":
								if (!char.IsLetter(ca[j]) && !char.IsDigit(ca[j]))
									return false;
								break;
							case "a":
								if (char.IsLetter(ca[j]) || char.IsDigit(ca[j]) || ca[j].ToString() == pPromptChar)
								{
									// Do Nothing....
								}
								else
								{
									i++;
									continue;
								}
								break;
							case "L":
								if (!char.IsLetter(ca[j]))
									return false;
								break;
							case "?":
								if (char.IsLetter(ca[j]) || ca[j].ToString() == pPromptChar)
								{
									// Do Nothing....
								}
								else
								{
									i++;
									continue;
								}
								break;
							case "\n":
								// A newline element expects the pair \r\n and consumes both
								// characters, advancing j once here and once at the end of the
								// loop.
								if ((ca[j].ToString() + ca[j + 1].ToString()) != "\r\n")
									return false;
								j++;
								break;
							// The slash, dot, colon and comma elements compare against the current
							// culture's date, decimal, time and group separators, which are the
							// characters ApplyMask puts into a blank template.
							case "\\/":
								if (ca[j].ToString() != DateTimeFormatInfo.CurrentInfo.DateSeparator)
									return false;
								break;
							case "\\.":
								if (ca[j].ToString() != NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)
									return false;
								break;
							case "\\:":
								if (ca[j].ToString() != DateTimeFormatInfo.CurrentInfo.TimeSeparator)
									return false;
								break;
							case "\\,":
								if (ca[j].ToString() != NumberFormatInfo.CurrentInfo.NumberGroupSeparator)
									return false;
								break;
							default:
								// Any other literal element is a backslash plus its character, and
								// the text must hold that exact character.
								if (Mask[i].Substring(1) != ca[j].ToString())
									return false;
								break;
						}
						i++;
						j++;
					}
					break;
			}
			return true;
		}
		protected override void UpdateEditText()
		{
		}
		/// <summary>
		/// Pairs with SaveOldValue: the value kept in pOldValue is written back through the Text
		/// setter, so it passes through FixText again.
		/// </summary>
		protected override void RestoreOldValue()
		{
			Text = Common.ReturnString(pOldValue);
		}
		protected override void SaveOldValue()
		{
			pOldValue = Text;
		}
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

		#region Event Overrides
		/// <summary>
		/// Message 0x0302 is handled by PasteText instead of the base handler, so that route gets
		/// the same validation as Ctrl+V. Every other message passes through unchanged.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			if (m.Msg == 0x0302)
				PasteText();
			else
				base.WndProc (ref m);
		}
		/// <summary>
		/// Builds the text that would result from replacing the selection with the clipboard text
		/// (after FixText), and commits it laid over the mask only when isValid accepts it;
		/// otherwise the paste is silently dropped. Example: Text "abcd" with a selection of start
		/// 1 and length 2, and clipboard "X", gives "aXd". Writing base.Text bypasses this class's
		/// Text setter and its FixText.
		/// </summary>
		private void PasteText()
		{
			// Read-only boxes ignore pastes entirely.
			if (ReadOnly)
				return;
			string value = FixText(Common.ReturnClipBoardText());
			if (value != string.Empty && isValid(Text.Substring(0, SelectionStart) + value + Text.Substring(SelectionStart + SelectionLength)))
				base.Text = ApplyMask(Text.Substring(0, SelectionStart) + value + Text.Substring(SelectionStart + SelectionLength));
		}
		/// <summary>
		/// Handles Tab, Shift+Tab and Delete in Mask mode, and the clipboard shortcuts in every
		/// mode, returning true to consume each key it handles. Any other key goes to the base
		/// handler.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			string blanked = string.Empty;
			int RestoreStart = SelectionStart;

			if (ValidationType == ValidationTypes.Mask)
			{
				#region Tab & Shift+Tab Control
				// Only when AcceptsTab is set, Tab moves to the first placeholder after the next
				// literal at or past the caret, which is the start of the next field. If there is
				// none, the key falls through to the base handler.
				if (AcceptsTab)
					if (keyData == Keys.Tab)
					{
						for (int i = SelectionStart; i < Mask.Length; i++)
							if(Mask[i] != "#" && Mask[i] != "A" && Mask[i] != "a" && Mask[i] != "9" && Mask[i] != "0" &&
								Mask[i] != "&" && Mask[i] != "C" && Mask[i] != "L" && Mask[i] != "?")
							{
								for (int j = (i+1); j < Mask.Length; j++)
									if(Mask[j] == "#" || Mask[j] == "A" || Mask[j] == "a" || Mask[j] == "9" || Mask[j] == "0" ||
										Mask[j] == "&" || Mask[j] == "C" || Mask[j] == "L" || Mask[j] == "?")
									{
										SelectionStart = j;
										return true;
									}
							}
					}
					else if (keyData == (Keys.Tab | Keys.Shift))
					{
						// Shift+Tab scans left from the caret for a literal, then scans leftward
						// from that literal for the nearest placeholder. With mask "##/##" and the
						// caret at 4, the '/' at index 2 is found and the caret moves to the # at
						// index 1.
						for (int i = SelectionStart -1; i >= 0; i--)
						{
							if (i < Mask.Length)
								if(Mask[i] != "#" && Mask[i] != "A" && Mask[i] != "a" && Mask[i] != "9" && Mask[i] != "0" &&
									Mask[i] != "&" && Mask[i] != "C" && Mask[i] != "L" && Mask[i] != "?")
								{
									for (int j = i; j >= 0; j--)
										if(Mask[j] == "#" ||Mask[j] == "A" ||Mask[j] == "a" ||Mask[j] == "9" ||Mask[j] == "0" ||
											Mask[j] == "&" ||Mask[j] == "C" ||Mask[j] == "L" ||Mask[j] == "?")
										{
											SelectionStart = j;
											return true;
										}
								}
						}
					}
				#endregion
				#region Delete Key Handling
				if (keyData == Keys.Delete)
				{
					// A selected range is blanked rather than removed, so cell positions stay
					// aligned with Mask. Placeholder cells get PromptChar, and literal cells get
					// the character at the same index of ValidationString.
					if (SelectionLength > 0)
					{
						for (int i = SelectionStart; i < (SelectionStart + SelectionLength) && i < Mask.Length; i++)
							if(Mask[i] == "#" || Mask[i] == "A" || Mask[i] == "a" || Mask[i] == "9" || Mask[i] == "0" ||
								Mask[i] == "&" || Mask[i] == "C" || Mask[i] == "L" || Mask[i] == "?")
								blanked += PromptChar;
							else
								blanked += ValidationString.Substring(i, 1);
						base.Text = Text.Substring(0, SelectionStart) + blanked + Text.Substring(SelectionStart + SelectionLength);
						SelectionLength = 0;
					}
					else
					{
						// With no selection, one cell at the caret is overwritten with a prompt or
						// its literal. Selecting it first makes SelectedText replace exactly that
						// cell, and the final step back returns the caret from after the inserted
						// character to the cleared cell.
						if (SelectionStart >= Mask.Length)
							return true;
						SelectionLength = 1;
						if(Mask[SelectionStart] == "#" || Mask[SelectionStart] == "A" || Mask[SelectionStart] == "a" || Mask[SelectionStart] == "9" ||
							Mask[SelectionStart] == "0" ||  Mask[SelectionStart] == "&" || Mask[SelectionStart] == "C" || Mask[SelectionStart] == "L" || Mask[SelectionStart] == "?")
							SelectedText = PromptChar;
						else
							SelectedText = Mask[SelectionStart].Substring(1);
						SelectionLength = 0;
						if (SelectionStart > 0)
							SelectionStart--;
					}
					return true;
				}
				#endregion
			}
			#region Paste & Copy & Cut Handling
			// Clipboard shortcuts run here in every mode so they share PasteText's validation and
			// FixText's normalization.
			if (keyData == (Keys.Control | Keys.V))
			{
			PasteText();
				return true;
			}
			else if (keyData == (Keys.Control | Keys.C))
			{
				// Copies the FixText form of the selection, so in Mask mode a selection equal to
				// the whole blank template copies as empty text.
				Clipboard.SetDataObject(FixText(SelectedText));
				return true;
			}
			else if (keyData == (Keys.Control | Keys.X))
			{
				// Cut copies as Ctrl+C does. In Mask mode it then blanks the selected cells as
				// Delete does and puts the caret back where the selection began; other modes
				// simply remove the selection.
				Clipboard.SetDataObject(FixText(SelectedText));
				if (ValidationType == ValidationTypes.Mask)
				{
					for (int i = SelectionStart; i < (SelectionStart + SelectionLength) && i < Mask.Length; i++)
							if(Mask[i] == "#" || Mask[i] == "A" || Mask[i] == "a" || Mask[i] == "9" || Mask[i] == "0" ||
								Mask[i] == "&" || Mask[i] == "C" || Mask[i] == "L" || Mask[i] == "?")
								blanked += PromptChar;
							else
								blanked += ValidationString.Substring(i, 1);
					base.Text = Text.Substring(0, SelectionStart) + blanked + Text.Substring(SelectionStart + SelectionLength);
					SelectionLength = 0;
					SelectionStart = RestoreStart;
				}
				else
					SelectedText = string.Empty;
				return true;
			}
			#endregion
			return base.ProcessDialogKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Sets up the state for this key; OnKeyPress relies on this running first for the same
			// key.
			CheckForLitterals = false;
			if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right || e.KeyCode == Keys.Up ||
				e.KeyCode == Keys.Down || e.KeyCode == Keys.PageDown || e.KeyCode == Keys.PageUp ||
				e.KeyCode == Keys.Home || e.KeyCode == Keys.End || e.KeyCode == Keys.Escape)
				KeyHandled = true;
			else
			{
				KeyHandled = false;
				// Before any other key is processed, the caret advances to the first placeholder
				// at or after it, so typing lands in an input cell rather than on a literal. The
				// caret moves only while that cell lies inside the current text.
				if (ValidationType == ValidationTypes.Mask)
					for (int i = SelectionStart; i < Mask.Length; i++)
						if(Mask[i] == "#" || Mask[i] == "A" || Mask[i] == "a" || Mask[i] == "9" || Mask[i] == "0" ||
							Mask[i] == "&" || Mask[i] == "C" || Mask[i] == "L" || Mask[i] == "?")
						{
							if (i < Text.Length)
								SelectionStart = i;
							e.Handled = true;
							break;
						}
			}
			if (ValidationType == ValidationTypes.Mask)
			{
				#region Shift+Arrow Key Handling
				// Shift with Left or Right keeps the default handling, so the selection can still
				// be extended.
				if (e.Shift && (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)) { }
				else
				#endregion
				#region Right Arrow Key Handling
				if (e.KeyCode == Keys.Right)
				{
					// Right jumps to the next placeholder after the caret, stepping over literals.
					for (int i = (SelectionStart + 1); i < Mask.Length; i++)
						if(Mask[i] == "#" || Mask[i] == "A" || Mask[i] == "a" || Mask[i] == "9" || Mask[i] == "0" ||
							Mask[i] == "&" || Mask[i] == "C" || Mask[i] == "L" || Mask[i] == "?")
						{
							if (i < Text.Length)
								SelectionStart = i;
							e.Handled = true;
							break;
						}
				}
				#endregion
				#region Left Arrow Key Handling
				else if (e.KeyCode == Keys.Left)
				{
					// Left jumps to the previous placeholder. If that placeholder is at position
					// 0, the caret stays put, because the key is still marked handled.
					for (int i = SelectionStart - 1; i >= 0 && i < Mask.Length; i--)
						if(Mask[i] == "#" || Mask[i] == "A" || Mask[i] == "a" || Mask[i] == "9" || Mask[i] == "0" ||
							Mask[i] == "&" || Mask[i] == "C" || Mask[i] == "L" || Mask[i] == "?")
						{
							if (i > 0)
								SelectionStart = i;
							e.Handled = true;
							break;
						}
				}
				#endregion
			}
			base.OnKeyDown(e);
			// Delete is replayed as character 8, the backspace code that every filter in
			// OnKeyPress lets through and that Mask mode handles as backspace.
			if (e.KeyCode == Keys.Delete)
				OnKeyPress(new KeyPressEventArgs((char)8));
		}
		/// <summary>
		/// Drops unwanted characters by setting e.Handled according to ValidationType; character 8
		/// (backspace) passes every filter. Mask mode instead marks every key handled and edits
		/// Text itself, one cell at a time.
		/// </summary>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if (KeyHandled)
				return;
			switch (ValidationType)
			{
				#region Letters, Numbers, and Invalid and Valid Character Restrictions
				#region Letters
				case ValidationTypes.Letters:
					if (!Char.IsLetter(e.KeyChar) && !Char.IsWhiteSpace(e.KeyChar) && !Char.IsPunctuation(e.KeyChar) && e.KeyChar != 8)
						e.Handled = true;
					break;
				#endregion
				#region Numbers
				case ValidationTypes.Numbers:
					if (!Char.IsDigit(e.KeyChar))
						if (e.KeyChar.ToString() != NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)
							if (e.KeyChar.ToString() != NumberFormatInfo.CurrentInfo.NumberGroupSeparator)
								if (e.KeyChar.ToString()!= NumberFormatInfo.CurrentInfo.PercentSymbol)
									if (e.KeyChar.ToString() != NumberFormatInfo.CurrentInfo.PercentDecimalSeparator)
										if (e.KeyChar.ToString() != NumberFormatInfo.CurrentInfo.PercentGroupSeparator && e.KeyChar != 8)
											e.Handled = true;
					break;
				#endregion
				#region Currency
				case ValidationTypes.Currency:
					if (!Char.IsDigit(e.KeyChar))
						if (e.KeyChar.ToString() != NumberFormatInfo.CurrentInfo.CurrencyDecimalSeparator)
							if (e.KeyChar.ToString() != NumberFormatInfo.CurrentInfo.CurrencyGroupSeparator)
								if (e.KeyChar.ToString() != NumberFormatInfo.CurrentInfo.CurrencySymbol && e.KeyChar != 8)
									e.Handled = true;
					break;
				#endregion
				#region Invalid Characters
				case ValidationTypes.InvalidCharacters:
					// The key is converted to the casing the box will apply before the lookup, so
					// ValidationString is matched against the character that would actually be
					// stored.
					switch (CharacterCasing)
					{
						case CharacterCasing.Lower:
							if (ValidationString.IndexOf(e.KeyChar.ToString().ToLower()) > -1 && e.KeyChar !=8)
								e.Handled = true;
							break;
						case CharacterCasing.Upper:
							if (ValidationString.IndexOf(e.KeyChar.ToString().ToUpper()) > -1 && e.KeyChar !=8)
								e.Handled = true;
							break;
						case CharacterCasing.Normal:
							if (ValidationString.IndexOf(e.KeyChar.ToString()) > -1 && e.KeyChar !=8)
								e.Handled = true;
							break;
					}
					break;
				#endregion
				#region Valid Characters
				case ValidationTypes.ValidCharacters:
					switch (CharacterCasing)
					{
						case CharacterCasing.Lower:
							if (ValidationString.IndexOf(e.KeyChar.ToString().ToLower()) == -1 && e.KeyChar !=8)
								e.Handled = true;
							break;
						case CharacterCasing.Upper:
							if (ValidationString.IndexOf(e.KeyChar.ToString().ToUpper()) == -1 && e.KeyChar !=8)
								e.Handled = true;
							break;
						case CharacterCasing.Normal:
							if (ValidationString.IndexOf(e.KeyChar.ToString()) == -1 && e.KeyChar !=8)
								e.Handled = true;
							break;
					}
					break;
				#endregion
				#region Phone Numbers
				// Lets through the characters that FixText and the phone pattern work with:
				// digits, spaces, parentheses, dash and plus.
				case ValidationTypes.PhoneNumber:
					if (!Char.IsDigit(e.KeyChar) && !Char.IsWhiteSpace(e.KeyChar) && "()-+".IndexOf(e.KeyChar) == -1 && e.KeyChar != 8)
						e.Handled = true;
					break;
				#endregion
				#endregion
				#region Mask Input
				case ValidationTypes.Mask:
					// i keeps the caret position on entry; later steps use it to put the caret
					// back after SelectedText assignments have moved it.
					int i = this.SelectionStart;

					if (e.KeyChar == 8)
					{
						e.Handled = true;
						#region Backspace
						// Without a selection, backspace clears the nearest placeholder cell to
						// the left of the caret, skipping literals.
						if (this.SelectionLength == 0)
						{
							// Nothing to delete before the first character
							if (this.SelectionStart == 0)
								break;
							// Step back one character
							this.SelectionStart = this.SelectionStart - 1;
							// Find the next valid character going left
							for (int j = this.SelectionStart; j >= 0; j--)
							{
								string MaskChar = ValidationString.Substring(j, 1);
								if (MaskChar == "#" || MaskChar == "A" || MaskChar == "a" || MaskChar == "9" ||
										MaskChar == "0" || MaskChar == "&" || MaskChar == "C" || MaskChar == "L" || MaskChar == "?")
								{
									this.SelectionStart = j;
									// i is set one past the cleared cell, so the later
									// Math.Max(i-1, 0) puts the caret on it.
									i = j + 1;
									this.SelectionLength = 0;
									break;
								}
							}
							// Select char and start deletion
							this.SelectionLength = 1;
						}
						// Replaces the selection with the matching slice of the blank template, so
						// placeholders become prompts and literals are restored. Example with
						// ValidationString "##/##", Text "12/34" and the caret at 3: stepping back
						// reaches '/', the search settles on index 1, and "__/__".Substring(1,1)
						// gives "_". Text becomes "1_/34" and the caret ends at 1.
						this.SelectedText = ValidationString.Replace("#", PromptChar).Replace("A", PromptChar).Replace("a",PromptChar).Replace("&", PromptChar).Replace("0", PromptChar).
							Replace("9", PromptChar).Replace("C", PromptChar).Replace("L", PromptChar).Replace("?", PromptChar).Substring(this.SelectionStart, this.SelectionLength);
						// Reset Selection point
						this.SelectionStart = Math.Max(i-1, 0);
						// Find the next valid character going right
						for (int j = this.SelectionStart; j < ValidationString.Length; j++)
							if (ValidationString.Substring(j,1) == "#" || ValidationString.Substring(j,1) == "A" || ValidationString.Substring(j,1) == "a" || ValidationString.Substring(j, 1) == "9" ||
									ValidationString.Substring(j,1) == "0" || ValidationString.Substring(j,1) =="&" || ValidationString.Substring(j,1) == "C" || ValidationString.Substring(j,1) == "L" || ValidationString.Substring(j,1) == "?")
							{
								this.SelectionStart = j;
								break;
							}
						#endregion
					}
					else // all other characters
					{
						#region Check for Selection
						// A selection is first emptied, then refilled cell by cell with prompts or
						// literals, each SelectedText append inserting at the caret. This keeps
						// the text length and cell positions intact before the typed key is
						// applied at the original start i.
						if (this.SelectionLength > 0)
						{
							int selLength = this.SelectionLength;
							// Replace each character in range w/ prompt
							this.SelectedText = string.Empty;
							for (int k = this.SelectionStart; k < (i + selLength) && k < Mask.Length; k++)
								if(Mask[k]=="#" || Mask[k]=="A" || Mask[k]=="a" || Mask[k]=="9" || Mask[k]=="0" || Mask[k]=="&" ||
									Mask[k]=="C" || Mask[k]=="L" || Mask[k]=="?")
									this.SelectedText += PromptChar;
								else
									this.SelectedText += ValidationString.Substring(k,1);
							// Reset Selection based on original selection starting point
							this.SelectionLength = 0;
							this.SelectionStart = i;
						}
						#endregion
						int j;
						// A caret past the last mask element rejects the key; otherwise the
						// element under the caret decides. OnKeyDown has usually placed the caret
						// on a placeholder already, and elements with no case here, such as & and
						// C, accept any key.
						if (this.SelectionStart >= Mask.Length)
							e.Handled = true;
						else
						{
							string maskElement = Mask[this.SelectionStart];
							switch (maskElement)
							{
								#region #
								case "#":
									if (!char.IsDigit(e.KeyChar) && !char.IsWhiteSpace(e.KeyChar) &&
										e.KeyChar.ToString() != NumberFormatInfo.CurrentInfo.NegativeSign &&
										e.KeyChar.ToString() != NumberFormatInfo.CurrentInfo.PositiveSign)
										e.Handled = true;
									break;
								#endregion
								#region Zero
								case "0":
									if (!char.IsDigit(e.KeyChar))
										e.Handled = true;
									break;
								#endregion
								#region 9
								case "9":
									if (!char.IsDigit(e.KeyChar) && !char.IsWhiteSpace(e.KeyChar))
										e.Handled = true;
									break;
								#endregion
								#region A
								case "A":
									if (!char.IsLetter(e.KeyChar) && !char.IsDigit(e.KeyChar))
										e.Handled = true;
									break;
								#endregion
								#region a
								case "a":
									if (!char.IsLetter(e.KeyChar) && !char.IsDigit(e.KeyChar) && !char.IsWhiteSpace(e.KeyChar))
										e.Handled = true;
									break;
								#endregion
								#region L
								case "L":
									if (!char.IsLetter(e.KeyChar))
										e.Handled = true;
									break;
								#endregion
								#region ?
								case "?":
									if (!char.IsLetter(e.KeyChar) && !char.IsWhiteSpace(e.KeyChar))
										e.Handled = true;
									break;
								#endregion
								#region Return
								case "\n":
									if (e.KeyChar.ToString() != "\x0A" && e.KeyChar.ToString() != "\x0D")
										e.Handled = true;
									break;
								#endregion
								#region Slash
								case "\\/":
									if (e.KeyChar.ToString() != DateTimeFormatInfo.CurrentInfo.DateSeparator)
										e.Handled = true;
									break;
								#endregion
								#region Dot
								case "\\.":
									if (e.KeyChar.ToString() != NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)
										e.Handled = true;
									break;
								#endregion
								#region Colon
								case "\\:":
									if (e.KeyChar.ToString() != DateTimeFormatInfo.CurrentInfo.TimeSeparator)
										e.Handled = true;
									break;
								#endregion
								#region Comma
								case "\\,":
									if (e.KeyChar.ToString() != NumberFormatInfo.CurrentInfo.NumberGroupSeparator)
										e.Handled = true;
									break;
								#endregion
							}
						}
						#region If rejected Key = Mask Literal
						// A rejected key that equals a literal further along moves the caret past
						// that literal. Typing '/' in the first field of "##/##" finds the '/'
						// literal at index 2 and moves to the # at index 3; the key stays handled,
						// so nothing is inserted.
						if (e.Handled)
						{
							// Search for actual masking character 
							for (j = this.SelectionStart; j < Mask.Length; j++)
								if (Mask[j].Substring(1) == e.KeyChar.ToString())
								{
									this.SelectionStart = j;
									for (j = this.SelectionStart; j < Mask.Length; j++)
										if(Mask[j]=="#" || Mask[j]=="A" || Mask[j]=="a" || Mask[j]=="9" || Mask[j]=="0" ||Mask[j]=="&" ||
											Mask[j]=="C" || Mask[j]=="L" || Mask[j]=="?")
										{
											if (j < Text.Length)
												this.SelectionStart = j;
											break;
										}
									break;
								}	
							CheckForLitterals = false;
						}
						#endregion
						#region Else accepted Key
						else
						{
							// Accepted keys are also marked handled, so the default insertion
							// never runs. Instead the character overwrites the single cell at the
							// caret, keeping the text length fixed, and the caret moves on to the
							// next placeholder.
							e.Handled = true;
							if (this.SelectionStart < Text.Length)
							{
								this.SelectionLength = 1;
								this.SelectedText = e.KeyChar.ToString();
							}
							for (j = this.SelectionStart; j < Mask.Length; j++)
								if(Mask[j]=="#" || Mask[j]=="A" || Mask[j]=="a" || Mask[j]=="9" || Mask[j]=="0" ||Mask[j]=="&" ||
									Mask[j]=="C" || Mask[j]=="L" || Mask[j]=="?")
								{
									if (j < Text.Length)
										this.SelectionStart = j;
									break;
								}
						#endregion
						}
					}
					break;
				#endregion
			}
			// Reached in every case except the early KeyHandled return, so KeyPress subscribers
			// still see the event along with its Handled flag.
			base.OnKeyPress(e);
		}
		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter (e);
		}
		protected override void OnKeyUp(KeyEventArgs e)
		{
			if (ValidationType == ValidationTypes.Mask && CheckForLitterals) 
			{
			}
			base.OnKeyUp (e);
		}
		protected override void OnValidating(CancelEventArgs e)
		{
			base.Text = FixText(Text);
			e.Cancel = !isValid(Text);
			if (e.Cancel)
			{
				switch (pValidationType)
				{
					case ValidationTypes.Currency:
						ShowError("The value entered is not a valid currency. Please check your entry and try again.");
						break;
					case ValidationTypes.Email:
						ShowError("The value entered is not a valid email address. Please check your entry and try again.");
						break;
					case ValidationTypes.InvalidCharacters:
					case ValidationTypes.ValidCharacters:
						ShowError("The value entered contains invalid characters. Please check your entry and try again.");
						break;
					case ValidationTypes.IP:
						ShowError("The value entered is not a valid IP Address. Please check your entry and try again.");
						break;
					case ValidationTypes.Letters:
						ShowError("The value entered is not valid. Please check to ensure that your entry contains only letters (and punctunation).");
						break;
					case ValidationTypes.Mask:
						ShowError("the value entered does not match the format specified. Pleae check your entry and try again.");
						break;
					case ValidationTypes.Numbers:
						ShowError("The value entered is not a valid number. Please check to ensure that your entry and try again.");
						break;
					case ValidationTypes.RegularExpression:
						ShowError("The value entered is not a valid. Please check to ensure that your entry is correctly formatted and try again.");
						break;
					case ValidationTypes.URL:
						ShowError("The value entered is not a valid URL. Please check to ensure that your entry is a URL and try again.");
						break;
					case ValidationTypes.PhoneNumber:
						ShowError("The value entered is not a valid phone number.  " +
							"Please check to ensure that your entry is a phone number and try again.\n" +
							"Format: +<Optional Country Code>{space}(<Required Area Code>){space}<Required City Code>-<Required#>\n" +
							"Example: +1 (555) 555-5555\n" +
							"Example #2: +49 (34) 43-555\n" +
							"Example #3: + (03) 5555-5555");
						break;
					default:
						ShowError("The value entered is not valid. Please check your entry and try again.");
						break;
				}
			}
			else
				ShowError("");
			base.OnValidating (e);
		}
		protected override void OnValidated(EventArgs e)
		{
			// Applies FixText again once validation has passed, so the stored text is in
			// normalized form.
			base.Text = FixText(this.Text);
			base.OnValidated (e);
		}
		/// <summary>
		/// Converts display text into the form that is validated and stored. The conversion depends
		/// on the mode, and modes not handled here return the value unchanged.
		/// </summary>
		private string FixText(string value)
		{
			// A mask that is still completely blank becomes empty text, which isValid accepts.
			// Otherwise, when the text is exactly as long as ValidationString, prompts left in
			// optional cells (#, &, a, 9, C, ?) are removed right to left, so each Remove leaves
			// the indices still to be visited unchanged. Prompts in required 0, A and L cells
			// stay, so isValid rejects them. Example: mask "999" with text "12_" gives "12".
			if (ValidationType == ValidationTypes.Mask)
				if (value == ValidationString.Replace("#", PromptChar).Replace("A", PromptChar).Replace("a",PromptChar)
											 .Replace("&", PromptChar).Replace("0", PromptChar).Replace("9", PromptChar)
											 .Replace("C", PromptChar).Replace("L", PromptChar).Replace("?", PromptChar))
					return string.Empty;
				else
				{
					if (ValidationString.Length == value.Length)
					{
						for (int i = ValidationString.Length-1; i >= 0; i--)
							if (value.Substring(i,1) == PromptChar)
								if (ValidationString.Substring(i,1) == "#" || ValidationString.Substring(i,1) == "&" ||
									ValidationString.Substring(i,1) == "a" || ValidationString.Substring(i,1) == "9" ||
									ValidationString.Substring(i,1) == "C" || ValidationString.Substring(i,1) == "?")
									value = value.Remove(i,1);
					}
					return value;
				}
			else if (ValidationType == ValidationTypes.URL)
			{
				if (value.Length > 0 && value.IndexOf("://") < 0)
					return "http://" + value;
			}
			else if (ValidationType == ValidationTypes.PhoneNumber && value.Length > 0)
			{
				// i.e. US Format: +1 (619) 555-5555
				value = value.Replace("/", "-").Replace("[", "(").Replace("]",")").Replace(".", "-");
				// Ensures a leading plus, adding a space when the number starts at the area code,
				// then puts single spaces around the parenthesized group; "+1(555)555-5555"
				// becomes "+1 (555) 555-5555".
				if (!value.StartsWith("+"))
					if (value.StartsWith("("))
						value = "+ " + value;
					else
						value = "+" + value;
				if (value.IndexOf(" (") < 0 && value.IndexOf("(") > -1)
					value = value.Insert(value.IndexOf("("), " ");
				if (value.IndexOf(") ") < 0 && value.IndexOf(")") > -1)
					value = value.Insert(value.IndexOf(")") + 1, " ");

				// i.e. Where value = 619-555-5555
				// trying to result in value = +1 (619) 555-5555
				if (value.IndexOf(")") < 0 && value.IndexOf("(") < 0)
				{
					// Without parentheses, the dash count picks the layout: two dashes are read as
					// area-city-number and three as country-area-city-number. Example:
					// "619-555-5555" has already become "+619-555-5555"; the + turns into "+ ("
					// and the first dash into ") ", giving "+ (619) 555-5555". With three dashes,
					// "+1-619-555-5555" becomes "+1 (619) 555-5555".
					int NumDashes = 0;
					for (int i = 0; i < value.Length; i++)
						if (value.Substring(i,1) == "-")
							NumDashes++;
					int index = 0;
					if (NumDashes == 2)
					{
						value = value.Replace("+", "+ (");
						index = value.IndexOf("-");
						value = value.Remove(index,1);
						value = value.Insert(index, ") ");
					}
					else if (NumDashes == 3)
					{
						// Strip off city code
						index = value.IndexOf("-");
						value = value.Remove(index,1);
						value = value.Insert(index, " (");
						
						// get rid of dash been country and city codes
						index = value.IndexOf("-");
						value = value.Remove(index,1);
						value = value.Insert(index, ") ");
					}
				}
			}
			return value;
		}
		/// <summary>
		/// Entering the box lays the current text over the mask, so an empty masked field shows its
		/// prompts and literals while it is being edited; FixText strips them again on validation.
		/// </summary>
		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus (e);
			base.Text = ApplyMask(Text);
		}
		private string ApplyMask(string value)
		{
			return ApplyMask(value, string.Empty);
		}
		/// <summary>
		/// Rebuilds value to fit a mask, parsing the second argument when one is given and using
		/// Mask otherwise. Outside Mask mode, only URL values change.
		/// </summary>
		private string ApplyMask(string value, string ApplyMask)
		{
			int i, j;
			char[] ca = value.ToString().ToCharArray();
			switch (ValidationType)
			{
				case ValidationTypes.Mask:
					string[] appliedMask;
					if (ApplyMask == string.Empty)
						appliedMask = Mask;
					else
						appliedMask = GetMask(ApplyMask);

					// Blank or whitespace-only input produces the full template. Slash, dot, colon
					// and comma become the culture's separators, a newline element becomes \r\n,
					// each placeholder becomes the prompt, and any other escaped element becomes
					// its literal character.
					if (value.Trim().Length == 0)
					{
						value = string.Empty;
						foreach (string maskElement in appliedMask)
						{
							switch (maskElement)
							{
								#region Slash
								case "\\/":
									value += DateTimeFormatInfo.CurrentInfo.DateSeparator;
									break;
								#endregion
								#region Dot
								case "\\.":
									value += NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
									break;
								#endregion
								#region Return
								case "\x0A":
									value += "\r\n";
									break;
								#endregion
								#region Colon
								case "\\:":
									value += DateTimeFormatInfo.CurrentInfo.TimeSeparator;
									break;
								#endregion
								#region Comma
								case "\\,":
									value += NumberFormatInfo.CurrentInfo.NumberGroupSeparator;
									break;
								#endregion
								#region Prompt Character
								case "#":
								case "9":
								case "&":
								case "A":
								case "a":
								case "0":
								case "C":
								case "L":
								case "?":
									value += PromptChar;
									break;
								#endregion
								default:
									if (maskElement.StartsWith("\\"))
										value += maskElement.Substring(1);
									break;
							}
						}
					}
					else
					{
						// Otherwise characters are copied cell by cell. An optional placeholder
						// that does not fit emits a prompt and moves to the next element without
						// consuming the character, an A cell with an unfitting character throws,
						// and any remaining elements are padded with prompts. Example with mask
						// "99-99" and value "1-2": '1' fills the first 9, '-' leaves a prompt in
						// the second, '-' then matches the literal, '2' fills the next 9, and one
						// prompt is padded, giving "1_-2_".
						i = 0; // current mask element
						value = string.Empty;
						j = 0; // current character
						while (j < ca.Length)
						{
							// Characters beyond the last mask element are dropped.
							if (i >= appliedMask.Length)
								return value;

							switch (appliedMask[i])
							{
								#region #
								case "#":
									if (!char.IsDigit(ca[j]) && ca[j].ToString() != NumberFormatInfo.CurrentInfo.NegativeSign &&
										ca[j].ToString() != NumberFormatInfo.CurrentInfo.PositiveSign && ca[j].ToString() != PromptChar)
									{
										i++;
										value += PromptChar;
										continue;
									}
									else
										value += ca[j].ToString();
									break;
								#endregion
								#region Zero
								case "0":
									value += ca[j].ToString();
									break;
								#endregion
								#region 9
								case "9":
									if (!char.IsDigit(ca[j]) && ca[j].ToString() != PromptChar)
									{
										i++;
										value += PromptChar;
										continue;
									}
									else
										value += ca[j].ToString();
									break;
								#endregion
								#region A
								case "A":
									if (!char.IsLetter(ca[j]) && !char.IsDigit(ca[j]))
										throw new Exception("The character " + ca[j].ToString() + " at position " + j.ToString() + " in control " + Name + " does not match the mask character of '" + appliedMask[i] + "'.");
									else
										value += ca[j].ToString();
									break;
								#endregion
								#region a
								case "a":
									if (!char.IsLetter(ca[j]) && !char.IsDigit(ca[j]))
									{
										i++;
										value += PromptChar;
										continue;
									}
									else
										value += ca[j].ToString();
									break;
								#endregion
								#region L
								case "L":
									value += ca[j].ToString();
									break;
								#endregion
								#region ?
								case "?":
									if (!char.IsLetter(ca[j]))
									{
										i++;
										value += PromptChar;
										continue;
									}
									else
										value += ca[j].ToString();
									break;
								#endregion
								#region Return
								// A newline element writes \r\n and skips one extra input
								// character, the second of the pair.
								case "\n":
									value += "\r\n";
									j++;
									break;
								#endregion
								#region Slash
								case "\\/":
									value += ca[j];
									break;
								#endregion
								#region Dot
								case "\\.":
									value += ca[j];
									break;
								#endregion
								default:
									value += ca[j].ToString();
									break;
							}
							i++;
							j++;
						}
						for (int k = i; k < appliedMask.Length; k++)
							value += PromptChar;
					}
					break;
				case ValidationTypes.URL:
					if (Common.ReturnString(value).Trim() != string.Empty && value.IndexOf("://") < 0)
						return "http://" + value;
					break;
			}
			return value;
		}

		/// <summary>
		/// Raised after the ValidationType setter has stored the new mode.
		/// </summary>
		protected void OnValidationTypeChanged()
		{
			if (ValidationTypeChanged != null)
				ValidationTypeChanged(this, EventArgs.Empty);
		}
		/// <summary>
		/// Raised after the ValidationString setter has stored the new string.
		/// </summary>
		protected void OnValidationStringChanged()
		{
			if (ValidationStringChanged != null)
				ValidationStringChanged(this, EventArgs.Empty);
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Values that differ from the current text go through FixText, so code that sets Text gets
		/// the same normalization as validation does. Writes inside this class use base.Text to
		/// skip that step.
		/// </summary>
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				if (base.Text == value)
					return;
				base.Text = FixText(value);
			}
		}
		[Category("Appearance"), Description("Gets/Sets the character that will be used to prompt the user when entering a mask."), DefaultValue("_")]
		public string PromptChar
		{
			get { return pPromptChar; }
			// Empty values are ignored, and longer ones are cut to their first character. Each
			// character of Text at a position where ValidationString holds a placeholder is then
			// replaced by the new prompt.
			set 
			{
				if (pPromptChar == value)
					return;
				if (value.Length > 0)
				{
					pPromptChar = value.Substring(0,1);
					char[] chars = Text.ToCharArray();
					for (int i = 0; i < chars.Length && i < pValidationString.Length; i++)
						if (this.ValidationString.Substring(i,1) == "#" || this.ValidationString.Substring(i,1) == "A" || this.ValidationString.Substring(i,1) == "a" || this.ValidationString.Substring(i,1) == "9" ||
								this.ValidationString.Substring(i,1) == "0" || this.ValidationString.Substring(i,1) == "&" || this.ValidationString.Substring(i,1) == "C" || this.ValidationString.Substring(i,1) == "L" || this.ValidationString.Substring(i,1) == "?")
							chars[i] = Convert.ToChar(pPromptChar);
					base.Text = new string(chars);
				}
			}
		}
		[Category("Behavior"), DefaultValue(ValidationTypes.None), Description("Gets/Sets the validation type that will be used to validate the entry.")]
		public ValidationTypes ValidationType
		{
			get { return this.pValidationType; }
			// Switching to a mode that uses no string (None, Email, IP, Letters, Numbers, URL)
			// clears ValidationString through its setter, which raises ValidationStringChanged
			// before ValidationTypeChanged. Switching to Mask reparses the existing string into
			// Mask, and the other modes keep the string.
			set
			{
				if (pValidationType == value)
					return;
				pValidationType = value;
				switch (value)
				{
					case ValidationTypes.None:
					case ValidationTypes.Email:
					case ValidationTypes.IP:
					case ValidationTypes.Letters:
					case ValidationTypes.Numbers:
					case ValidationTypes.URL:
						ValidationString = string.Empty;
						break;
					case ValidationTypes.Mask:
						Mask = GetMask(pValidationString);
						ApplyMask(Text);
						break;
				}
				OnValidationTypeChanged();
			}
		}
		[BindableAttribute(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), Description("Gets/Sets the value of the control.  Allows nulls/DBNulls.")]
		public object Value
		{
			// Value is a view of Text; the setter goes through the Text property, so the same
			// equality check and FixText apply.
			get
			{
				return this.Text;
			}
			set 
			{
				if (this.Text == Common.ReturnString(value))
					return;
				this.Text = Common.ReturnString(value);
			}
		}
		[Category("Behavior"), DefaultValue(""), Description("Gets/Sets the string that will be used to validate the text entered for masks, custom regular expressions, Valid Characters and Invalid Characters.")]
		public string ValidationString
		{
			get { return pValidationString; }
			// In Mask mode the new string is parsed before it is stored, so a string that GetMask
			// rejects throws and leaves both ValidationString and Mask unchanged.
			set 
			{
				if (pValidationString == value)
					return;
				if (pValidationType == ValidationTypes.Mask)
				{
					Mask = GetMask(value);
					ApplyMask(Text);
				}
				pValidationString = value;
				OnValidationStringChanged();
			}
		}
		#endregion

		#region Helper Functions
		/// <summary>
		/// Splits a mask string into elements. Placeholders and a newline stay single characters,
		/// and a backslash escapes the next character. The separators / . : , become escaped
		/// elements that are matched against the culture, and every other character becomes an
		/// escaped literal. Example: "(999)" gives \(, 9, 9, 9, \).
		/// </summary>
		private string[] GetMask(string Mask)
		{
			StringCollection elements = new StringCollection();
			for (int i = 0; i < Mask.Length; i++)
			{
				string maskChar = Mask.Substring(i,1);
				switch (maskChar)
				{
					#region \
					case @"\":
						i++;
						// A trailing backslash has nothing to escape, so the whole mask is
						// rejected.
						if (i >= Mask.Length) 
							throw new Exception("The Mask passed: '" + Mask + "' is not valid.");
						elements.Add(@"\" + Mask.Substring(i,1));
						break;
					#endregion
					#region /
					case "/":
						elements.Add("\\/");
						break;
					#endregion
					#region .
					case ".":
						elements.Add("\\.");
						break;
					#endregion
					#region :
					case ":":
						elements.Add("\\:");
						break;
					#endregion
					#region ,
					case ",":
						elements.Add("\\,");
						break;
					#endregion
					#region Mask Characters
					case "#":
					case "9":
					case "&":
					case "A":
					case "a":
					case "0":
					case "C":
					case "L":
					case "?":
					case "\n":
						elements.Add(Mask.Substring(i,1));
						break;
					#endregion
					#region All Other Characters are Literals
					default:
						elements.Add(@"\" + Mask.Substring(i,1));
						break;
					#endregion
				}
			}
			string[] outMask = new string[elements.Count];
			elements.CopyTo(outMask,0);
			return outMask;
		}
		#endregion
	}
}
