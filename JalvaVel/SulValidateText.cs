/*
 * Restricts what can be typed into WinForms text boxes and colours them by whether they are
 * required, optional or read-only. makeCheckArray expands a compact spec string such as
 * allNamesStr into an array of permitted characters. initialise stores that array, with the length
 * and empty rules, in the box's Tag and hooks KeyUp and Leave. After that, doValidations strips
 * disallowed characters as the user types or leaves the box. validateText applies the same
 * expansion to a plain string, and VerifyEmail checks the shape of an address with a regular
 * expression.
 */
using System;
using System.Text.RegularExpressions ;
using System.Windows.Forms;
using System.Drawing;

namespace JalvaVel
{
	public class SulValidateText 
	{
		//used for iformation only (in case we want to change all 'allow empty' coolours at the same time!!)
		public static Color BackcolorEnforced = Color.PowderBlue;		//if a text field must be filled
		public static Color BackcolorUnenforced = Color.GhostWhite;		//if a text field may be empty (but everything else is same as above)
		public static Color BackcolorReadonly = Color.LightGray;		//if a text field is readonly
		public static Color BackcolorUserFields = Color.Ivory;		//if a user defined text field

		/// <summary>
		/// initialise stores this in a text box's Tag and doValidations reads it back; the Tag
		/// check there requires this exact struct type.
		/// </summary>
		public struct ValidationInfo
		{
			public char[] mValidChars;
			public int mMaxLength;		
			public bool mAllowEmpty;
		}

		private const int thisStructID = 1212;

//----------------------------------------------------------------------------------------

		public const string allCommentsStr = @"a-z,A-Z,0-9,"",/,\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü";
		public const string allNamesStr = @"a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü";
		public const string allAddressStr=@"a-z,A-Z,0-9, ,,,’,`,´,',(,),.,#,:,/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü";
		public const string allEmailsStr=@"a-z,A-Z,0-9,.,&,@,_,;,-";
		public const string allPasswordsStr=@"a-z,A-Z,0-9,_";
		public const string allURLStr=@"a-z,A-Z,_,+,\,0-9,-,?,:,/,=,.,#,%,&,~";
		public const string allTelStr=@"0-9,(,),-, ,+";
		public const string allNumberStr=@"0-9";
		public const string allDoubleStr=@"0-9,.";

		/// <summary>
		/// The colour follows Enabled, while showReadOnly keys on ReadOnly; a disabled box gets the
		/// read-only colour whatever allowEmpty is.
		/// </summary>
		public static void showEnabled(TextBox textBox,bool allowEmpty)
		{
			if (textBox.Enabled)
			{
				if (allowEmpty) textBox.BackColor = BackcolorUnenforced;
					else textBox.BackColor = BackcolorEnforced;
			}
			else textBox.BackColor = BackcolorReadonly;
		}

		public static void showReadOnly(TextBox textBox,bool allowEmpty)
		{
			if (!textBox.ReadOnly) 
			{
				if (allowEmpty) textBox.BackColor = BackcolorUnenforced;
				else textBox.BackColor = BackcolorEnforced;
			}
			else textBox.BackColor = BackcolorReadonly;
		}

		public static bool initialise(TextBox textBox,int maxLength,
										string checkString,
										bool allowEmpty)
		{
			// Return is accepted only in multi-line boxes, and the same flag adds CR and LF to the
			// allowed characters.
			textBox.AcceptsReturn = textBox.Multiline;
			textBox.MaxLength = maxLength;

			showReadOnly(textBox,allowEmpty);
      
			// A Tag that is already set means the box cannot hold the rules, so the box is marked
			// in red and gets no validation handlers; a second initialise call on the same box
			// also stops here.
			if (textBox.Tag != null)
			{
				showTagOverwritten(textBox);
				return false;
			}

			ValidationInfo valInfo;
			valInfo.mAllowEmpty = allowEmpty;
			valInfo.mMaxLength = maxLength;
			valInfo.mValidChars = makeCheckArray(checkString,textBox.AcceptsReturn);
			textBox.Tag = valInfo;

			if (valInfo.mValidChars != null)
			{
				textBox.KeyUp += new KeyEventHandler(textBox_KeyUp);
				textBox.Leave += new EventHandler(textBox_Leave);
			}
      
			return true; //all ok
		}

		//------------------------------------------------------------------------------------------------
		public static bool validateText(string sourceString, string checkString)
		{
			// CR and LF are not added here, so any text containing line breaks returns false.
			char[] checkArray = makeCheckArray(checkString,false);

			char[] source;

			//fist fix the ' into’
			if (sourceString.IndexOf("'") >= 0)
				sourceString = sourceString.Replace("'","’");

			source = sourceString.ToCharArray();

			for (int i = 0; i<source.Length; i++)
				if (!checkCheckArray(source[i],checkArray)) 
					return false;
			
			return true;
		}

		//------------------------------------------------------------------------------------------------
		private static void showTagOverwritten(TextBox textBox)
		{
			textBox.Text = "Tag is in use or overwritten !";
			textBox.BackColor = Color.Red;
		}
		//------------------------------------------------------------------------------------------------
		private static char[] makeCheckArray(string checkStr,bool allowCR) 
		{
			string fullString;
			char[] checkChars = null;
			char[] returnChars;

			fullString = "";

			checkChars =  checkStr.ToCharArray();
            if (checkChars != null)
            {
                for (int i = 0; i < checkChars.Length; i++)
                {
                    // A '-' not preceded by a comma is a range. The loop adds characters from the
                    // previous one up to just before the next one, and the next character is added
                    // on its own pass. For 'a-z' that gives a to y, then z; the 'a' added at its
                    // own position appears twice, which does not affect lookups.
                    if ((checkChars[i] == '-') && (i > 0) && (checkChars[i - 1] != ','))
                    {
                        char ch;
                        for (ch = checkChars[i - 1]; ch < checkChars[i + 1]; ch++)
                            fullString += ch.ToString();
                        continue;
                    }

                    // A comma is a separator and is skipped unless it comes first or follows
                    // another comma. Anything else, including a '-' preceded by a comma as in
                    // '+,-,±', is added as itself.
                    if ((checkChars[i] != ',') || (i == 0) || (checkChars[i - 1] == ','))
                    {
                        if (checkChars[i] == '\'')
                        {
                            fullString += ("’");
                        }
                        else
                        {
                            fullString += (checkChars[i].ToString());
                        }
                    }
                }
            }

            if (allowCR)
			{
				// Two placeholder characters are appended and then overwritten, so CR and LF
				// become the last two entries.
				fullString += "  ";
				returnChars = fullString.ToCharArray();
				returnChars[returnChars.Length-2] = (char)13; //add carriage-return
				returnChars[returnChars.Length-1] = (char)10; //add new-line
				return returnChars;
			}
			
			return fullString.ToCharArray();

		}

		//------------------------------------------------------------------------------------------------
		private static bool checkCheckArray(char c,char[] validChars)
		{
			for (int i = 0; i<validChars.Length; i++)
				if (validChars[i] == c) return true;

			return false;
		}
		//---------------------------------------------------------------------------------------
		private static bool doValidations(TextBox txtBox) 
		{
			if ((txtBox.Tag == null) || (txtBox.Tag.GetType() != typeof(ValidationInfo)))
			{
				showTagOverwritten(txtBox);
				return false;
			}
			
			ValidationInfo valInfo = (ValidationInfo)txtBox.Tag;

			if (txtBox.Text.Length > 0)
			{
				char[] parsed;
				int caret;
				bool changed=false;
				caret = txtBox.SelectionStart;

				//fist fix the ' into’
				if (txtBox.Text.IndexOf("'") >= 0)
				{
					txtBox.Text = txtBox.Text.Replace("'","’");
					txtBox.SelectionStart = caret;
				}

				parsed = txtBox.Text.ToCharArray();
				// Replace removes every occurrence of an invalid character from the text. The
				// array still holds the original characters, so a later duplicate just replaces
				// nothing. The caret then moves back one place, for example from 5 to 4 after one
				// bad keystroke.
				for (int i = 0; i<parsed.Length; i++)
					if (!checkCheckArray(parsed[i],valInfo.mValidChars))
					{
						changed = true;
						txtBox.Text = txtBox.Text.Replace(parsed[i].ToString(),"");
					}

				if (changed) txtBox.SelectionStart = (caret>0) ? caret-1 : 0;
			}
			
			//don`t allow empty
			if ((txtBox.Text.Length <= 0) && (!valInfo.mAllowEmpty))
			{
				txtBox.SelectionStart = 0;
				txtBox.Focus();
				txtBox.Select();
				return false;
			}

			return true;
		}
		//------------------------------------------------------------------------------------------------
		private static void textBox_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			doValidations((TextBox)sender);
		}


		//------------------------------------------------------------------------------------------------
		private static void textBox_Leave(object sender, System.EventArgs e)
		{
			doValidations((TextBox)sender);
		}
		//----------------------------------------------
		public static string VerifyEmail(string pEmail)
		{
			if (string.IsNullOrEmpty(pEmail)) return "";

			Regex emailReg = new Regex("^([0-9a-zA-Z]([-\\.\\w]*[0-9a-zA-Z])*@([0-9a-zA-Z][-\\w]*[0-9a-zA-Z]\\.)+[a-zA-Z]{2,9})$");
			if (emailReg.IsMatch(pEmail)) return pEmail; else return "";
		}

	}
}
