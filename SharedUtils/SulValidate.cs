/*
 * Checks the text of WinForms controls and marks failures with an ErrorProvider icon and message.
 * Each check clears the control's error, sets the icon to the middle left with 2 pixels of
 * padding, tests the text, and on failure sets a message and makes okay false. Several checks also
 * rewrite the control's text, through cleanString or by appending '.00'. Every instance shares one
 * ErrorProvider: the first instance creates it and stores itself in a static field that later
 * instances read.
 */
using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace SharedUtils
{
    public class SulValidate
    {
        private ErrorProvider mErrProv;
        /// <summary>
        /// Static first instance whose ErrorProvider every later instance reuses.
        /// </summary>
        public static SulValidate mSulValidate = null;

        /// <summary>
        /// The first construction creates an ErrorProvider that always blinks at 500 ms and stores
        /// itself in mSulValidate; later constructions only copy that provider.
        /// </summary>
        public SulValidate()
        {
            if(mSulValidate == null)
            {
                mErrProv = new ErrorProvider();

                mErrProv.BlinkRate = 500;
                mErrProv.BlinkStyle = ErrorBlinkStyle.AlwaysBlink;

                mSulValidate = this;
            }
            else
                mErrProv = mSulValidate.mErrProv;
        }

        /// <summary>
        /// Trims the text and turns each straight apostrophe into ’, so "it's " becomes "it’s".
        /// </summary>
        private string cleanString(string str)
        {
            string s = str.Trim();

            s = s.Replace("'", "’");
            return s;
        }

        public void IsEmail(Control cntrl, ref bool okay)
        {
            okay = true;
            mErrProv.SetError(cntrl, "");
            mErrProv.SetIconAlignment(cntrl, ErrorIconAlignment.MiddleLeft);
            mErrProv.SetIconPadding(cntrl, 2);

            cntrl.Text = cleanString(cntrl.Text);
            if (cntrl.Text.Length > 0)
            {
                if (!Regex.IsMatch(cntrl.Text.Trim(), @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$"))
                {
                    mErrProv.SetError(cntrl, "Email not valid");
                    okay = false;
                }
            }
        }
        public void IsName(Control cntrl, ref bool okay)
        {
            okay = true;
            mErrProv.SetError(cntrl, "");
            mErrProv.SetIconAlignment(cntrl, ErrorIconAlignment.MiddleLeft);
            mErrProv.SetIconPadding(cntrl, 2);

            cntrl.Text = cleanString(cntrl.Text);
            // Any character outside word characters, dot, ampersand, the listed quote marks,
            // hyphen, parentheses and space fails; empty text passes.
            if (Regex.IsMatch(cntrl.Text, @"[^\w\.&’`´'\-() ]"))
            {
                mErrProv.SetError(cntrl, "Text not valid");
                okay = false;
            }
        }
        public void IsContactNum(Control cntrl, ref bool okay)
        {
            okay = true;
            mErrProv.SetError(cntrl, "");
            mErrProv.SetIconAlignment(cntrl, ErrorIconAlignment.MiddleLeft);
            mErrProv.SetIconPadding(cntrl, 2);

            cntrl.Text = cleanString(cntrl.Text);
            // Digits and spaces only: '012 345' passes, '+44 1' fails and empty text passes.
            if (Regex.IsMatch(cntrl.Text, @"[^0-9\ ]"))
            {
                mErrProv.SetError(cntrl, "Number not valid");
                okay = false;
            }
        }
        public void IsContactCode(Control cntrl, ref bool okay)
        {
            okay = true;
            mErrProv.SetError(cntrl, "");
            mErrProv.SetIconAlignment(cntrl, ErrorIconAlignment.MiddleLeft);
            mErrProv.SetIconPadding(cntrl, 2);

            cntrl.Text = cleanString(cntrl.Text);
            // Digits only, so '01 2' fails on the space and empty text passes.
            if (Regex.IsMatch(cntrl.Text, @"[^0-9]"))
            {
                mErrProv.SetError(cntrl, "Code not valid");
                okay = false;
            }
        }

        /// <summary>
        /// Text with no dot must hold only digits and is trimmed with ".00" appended, so "12 " becomes
        /// "12.00", empty becomes ".00" and "12a" fails. Text with exactly one dot must hold only
        /// digits, so "-1.5" fails. Two or more dots fail.
        /// </summary>
        public void IsDouble(Control cntrl, ref bool okay)
        {
            okay = true;
            mErrProv.SetError(cntrl, "");
            mErrProv.SetIconAlignment(cntrl, ErrorIconAlignment.MiddleLeft);
            mErrProv.SetIconPadding(cntrl, 2);

            // Dots are counted on the trimmed text to pick the rule; with one dot the text is left
            // as it is, so '5.' and '.5' pass unchanged.
            MatchCollection matchCollection = Regex.Matches(cntrl.Text.Trim(), @"[\.]");

            if (matchCollection.Count == 1)
            {
                if( Regex.IsMatch(cntrl.Text.Trim(), @"[^0-9\.]"))
                {
                    mErrProv.SetError(cntrl, "Value not valid");
                    okay = false;
                }
            }
            else if (matchCollection.Count < 1)
            {
                if (Regex.IsMatch(cntrl.Text.Trim(), @"[^0-9]"))
                {
                    mErrProv.SetError(cntrl, "Value not valid");
                    okay = false;
                }
                else
                    cntrl.Text = cntrl.Text.Trim() + ".00";
            }
            else
            {
                mErrProv.SetError(cntrl, "Value not valid");
                okay = false;
            }
        }

        public void IsInteger(Control cntrl, ref bool okay)
        {
            okay = true;
            mErrProv.SetError(cntrl, "");
            mErrProv.SetIconAlignment(cntrl, ErrorIconAlignment.MiddleLeft);
            mErrProv.SetIconPadding(cntrl, 2);

            // The trimmed text may hold digits only; empty text passes, '-3' fails, and the text
            // is not rewritten.
            if (Regex.IsMatch(cntrl.Text.Trim(), @"[^0-9]"))
            {
                mErrProv.SetError(cntrl, "Value not valid");
                okay = false;
            }
        }

        public void IsEmpty(Control cntrl, ref bool okay)
        {
            okay = true;

            mErrProv.SetError(cntrl, "");
            mErrProv.SetIconAlignment(cntrl, ErrorIconAlignment.MiddleLeft);
            mErrProv.SetIconPadding(cntrl, 2);
            // Blank or whitespace-only text fails; anything else goes through IsName, which also
            // rewrites the text through cleanString, and an IsName failure message is replaced
            // with 'Value not valid'.
            if (cntrl.Text.Trim() == "")
            {
                mErrProv.SetError(cntrl, "Value not valid");
                okay = false;
            }
            else
            {
                IsName(cntrl, ref okay);
                if (!okay)
                {
                    mErrProv.SetError(cntrl, "Value not valid");
                    okay = false;
                }
            }
        }
    }
}
