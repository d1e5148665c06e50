/*
 * Asks the user for a free-text reason in a modal dialog and reports it through ReasonString and
 * Cancel. The text box accepts only a fixed set of characters, up to the length of a database
 * column taken from SdlCache. OK stays enabled only while the raw text is longer than five
 * characters. On OK, the text is trimmed, line breaks are removed and it is checked again; only
 * then does ReasonString receive the cleaned text and Cancel become false. OK and Cancel clicks
 * arrive through delegates of the SulOkCancel control, and an optional button toggles the Windows
 * on-screen keyboard.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using JalvaVel;

namespace SharedUtils
{
	/// <summary>
	/// ReasonString keeps its initial empty value unless OK succeeds, so it holds a reason only
	/// when Cancel is false.
	/// </summary>
	public class SulReason : JalvaVel.FormTemplate
	{
        private Label ReasonLabel;
        private TextBox ReasonTextBox;
        /// <summary>
        /// Shared OK/Cancel control whose clicks reach this form through its mOKFunc and
        /// mCancelFunc delegates rather than through Click handlers here.
        /// </summary>
        private SulOkCancel SulOkCancel;
        private NoSelectButton buttonKeyboard;

        private string mReasonString = "";
        private string mDescriptionString = "";
        /// <summary>
        /// Starts true, so any close that does not pass through a successful OKButton_Click reports
        /// a cancel.
        /// </summary>
        private bool mCancel = true;

        public string ReasonString
        {
            get { return mReasonString; }
        }

        public bool Cancel
        {
            get { return mCancel; }
        }

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// pDescriptionString becomes the prompt above the text box; an empty string gives the
		/// default prompt.
		/// </summary>
		public SulReason( string pDescriptionString )
		{
			InitializeComponent();

			// Limits the text box to the listed characters and takes the maximum length from the
			// ChangeReason column of SdTransactions in SdlCache.
			JalvaVel.SulValidateText.initialise( ReasonTextBox, SdlCache.UIColumnLength( "SdTransactions", "ChangeReason" ), "a-z,A-Z,0-9," +
                                                                                                "\"," +
                                                                                                "/," +
                                                                                                "\\," +
                                                                                                "+," +
                                                                                                "-," +
                                                                                                "±," +
                                                                                                "½," +
                                                                                                "¼," +
                                                                                                "°," +
                                                                                                "=," +
                                                                                                "_,"  +
                                                                                                "(," +
                                                                                                ")," +
                                                                                                "{," +
                                                                                                "}," +
                                                                                                "[," +
                                                                                                "]," +
                                                                                                "<," +
                                                                                                ">," +
                                                                                                "*," +
                                                                                                "&," +
                                                                                                "%," +
                                                                                                "$," +
                                                                                                "£," +
                                                                                                "€," +
                                                                                                "¥," +
                                                                                                "#," +
                                                                                                "@," +
                                                                                                "!," +
                                                                                                ":," +
                                                                                                ";," +
                                                                                                "’," +
                                                                                                "'," +
                                                                                                "`,"+
                                                                                                "´,"+
                                                                                                "“,"+
                                                                                                "”," +
                                                                                                "., " +
                                                                                                ",,," +
                                                                                                "?," +
                                                                                                "|," +
                                                                                                "ß," +
                                                                                                "ê," +
                                                                                                "é," +
                                                                                                "ë," +
                                                                                                "è," +
                                                                                                "ê," +
                                                                                                "É," +
                                                                                                "â," +
                                                                                                "ä," +
                                                                                                "à," +
                                                                                                "å," +
                                                                                                "Ä," +
                                                                                                "ô," +
                                                                                                "ö," +
                                                                                                "ò," +
                                                                                                "Å," +
                                                                                                "á," +
                                                                                                "ó," +
                                                                                                "ú," +
                                                                                                "û," +
                                                                                                "ù," +
                                                                                                "ü," +
                                                                                                "Ö," +
                                                                                                "Ü", false );

            if (pDescriptionString != "")
            {
                mDescriptionString = pDescriptionString;
            }
            else
            {
                mDescriptionString = "Please enter a reason";
            }

            this.ReasonLabel.Text = mDescriptionString;

            // The keyboard toggle is shown only when the running application is AppKubernet.
            this.buttonKeyboard.Visible = SdlDB.CurrentApp == SdlEnums.AppType.AppKubernet;
            // Starts disabled because the text box is empty and checkReason needs more than five
            // characters.
            this.SulOkCancel.OKButton.Enabled = false;
    
            // Makes Enter and Escape press the OK and Cancel buttons of SulOkCancel.
            this.AcceptButton = this.SulOkCancel.OKButton;
            this.CancelButton = this.SulOkCancel.CancelButton;

            // OK and Cancel are handled through these SulOkCancel delegates, which call
            // OKButton_Click and CancelCloseButton_Click.
            this.SulOkCancel.mOKFunc += new SulOkCancel.SulOkCancelClickFunc( this.OKButton_Click );
            this.SulOkCancel.mCancelFunc += new SulOkCancel.SulOkCancelClickFunc( this.CancelCloseButton_Click );
            this.SulOkCancel.Changed = false;
		}

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Disposes the designer components only on an explicit Dispose, not from the
            // finalizer.
            if ( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SulReason));
            this.ReasonLabel = new System.Windows.Forms.Label();
            this.ReasonTextBox = new System.Windows.Forms.TextBox();
            this.SulOkCancel = new SharedUtils.SulOkCancel();
            this.buttonKeyboard = new SharedUtils.NoSelectButton();
            this.SuspendLayout();
            // 
            // ReasonLabel
            // 
            resources.ApplyResources(this.ReasonLabel, "ReasonLabel");
            this.ReasonLabel.Name = "ReasonLabel";
            // 
            // ReasonTextBox
            // 
            resources.ApplyResources(this.ReasonTextBox, "ReasonTextBox");
            this.ReasonTextBox.Name = "ReasonTextBox";
            this.ReasonTextBox.TextChanged += new System.EventHandler(this.ReasonTextBox_TextChanged);
            // 
            // SulOkCancel
            // 
            resources.ApplyResources(this.SulOkCancel, "SulOkCancel");
            this.SulOkCancel.Changed = false;
            this.SulOkCancel.Name = "SulOkCancel";
            // 
            // buttonKeyboard
            // 
            resources.ApplyResources(this.buttonKeyboard, "buttonKeyboard");
            this.buttonKeyboard.Name = "buttonKeyboard";
            this.buttonKeyboard.UseVisualStyleBackColor = true;
            this.buttonKeyboard.Click += new System.EventHandler(this.buttonKeyboard_Click);
            // 
            // SulReason
            // 
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.buttonKeyboard);
            this.Controls.Add(this.SulOkCancel);
            this.Controls.Add(this.ReasonTextBox);
            this.Controls.Add(this.ReasonLabel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SulReason";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

        // Checking functions

        private bool checkReason( bool doTrims )
        {
            // With doTrims true, the text box itself is rewritten: the ends are trimmed, then
            // every line feed and carriage return is removed; each assignment raises
            // ReasonTextBox_TextChanged, which sets the OK button's state again.
            if ( doTrims )
            {
                ReasonTextBox.Text = ReasonTextBox.Text.Trim();
                ReasonTextBox.Text = ReasonTextBox.Text.Replace( "\n", "" );
                ReasonTextBox.Text = ReasonTextBox.Text.Replace( "\r", "" );
            }

            // More than five characters are needed, so six pass and five fail; for example, '
            // ab\r\ncd  ' trims to 'ab\r\ncd', shrinks to 'abcd' (four characters) and fails.
            return ( ReasonTextBox.Text.Length > 5 );
        }

        private void ReasonTextBox_TextChanged( object sender, EventArgs e )
        {
            // Checks without trimming while the user types, so the text is not rewritten under the
            // caret, and spaces and line breaks count toward the length.
            this.SulOkCancel.OKButton.Enabled = checkReason( false );
        }

        /// <summary>
        /// Checks again with trimming, because text that enabled OK while typing can fall short
        /// after cleanup: 'abc\r\nd' is six characters as typed but 'abcd' afterwards, so the
        /// message is shown and focus returns to the box.
        /// </summary>
        private void OKButton_Click()
        {
            if ( checkReason(true) )
            {
                mCancel = false;
                // The stored reason is the cleaned text, without surrounding spaces or line
                // breaks.
                mReasonString = ReasonTextBox.Text;

                this.Close();
            }
            else
            {
                // The message text comes from the resource key strEntReason.
                MessageBox.Show( this, SdlResources.getValue( "strEntReason" ), "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Hand );
                ReasonTextBox.Focus();
            }
        }

        /// <summary>
        /// Marks the result as cancelled and closes; ReasonString is left as it was.
        /// </summary>
        private void CancelCloseButton_Click()
        {
            mCancel = true;
            this.Close();
        }

        /// <summary>
        /// Takes a positive SulKeyboard.mProcessID to mean the keyboard is already running, so each
        /// click either hides or shows it.
        /// </summary>
        private void buttonKeyboard_Click( object sender, EventArgs e )
        {
            if( SulKeyboard.mProcessID > 0 )
                SulKeyboard.HideWindowsKeyboard();
            else
                SulKeyboard.ShowWindowsKeyboard();
        }
    }
}
