/*
 * A small modal entry dialog that collects a money amount, a percentage, quantity or cover count,
 * or a tab name, depending on the FormType given to the constructor, which hides, moves and
 * resizes the designer controls to match. Digits come from the on-screen numpad through a static
 * keyboard event, subscribed on Load and removed on close, and go into whichever text box
 * activateTextBox last chose. In ScaleAmount mode, readings from a serial port are multiplied by
 * the unit price and posted to the amount box on the UI thread. After the form closes, the caller
 * checks AddClicked and reads the typed values through the public properties.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.IO.Ports;

using System.Text;

using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;

using Elegant.Ui;

using SharedUtils;
using SulUtils;
using JalvaVel;

namespace MiraLor
{
    public partial class SuhAmountTendered : FormTemplate
    {
        /// <summary>
        /// True until the first numpad digit reaches a non-amount box: that digit replaces the
        /// text, and later digits are appended. Nothing shown sets it back to true.
        /// </summary>
        private bool mOverrideValue = true;
        /// <summary>
        /// Written on the serial port's event thread and read on the UI thread by DisplayText,
        /// which BeginInvoke schedules.
        /// </summary>
        private string mDataReceived = string.Empty;
        /// <summary>
        /// With the default of 0, every reading from the scale becomes "0.00".
        /// </summary>
        private decimal mUnitPrice; //only required for when the scales is for a qty (grams or kilo's)

        /// <summary>
        /// Built by loadEmployees and copied into TipUsersComboBox by loadTipUsersComboBox, so the
        /// two must run in that order.
        /// </summary>
        private List<SulUsersComboBox.UserStruct> mCachedUsers = new List<SulUsersComboBox.UserStruct>();
        private List<BrameviaTransaction> mTranArray = null;

        /// <summary>
        /// The box that numpad key presses go to; only activateTextBox assigns it.
        /// </summary>
        private System.Windows.Forms.TextBox mTextBox;

        /// <summary>
        /// When true, OK is refused unless the amount parses to a value above zero.
        /// </summary>
        private bool mIsFloat = false;


        /// <summary>
        /// Each value selects one of the layouts that initialise applies.
        /// </summary>
        public enum FormType
        {
            AmountAndPercentage,
            Amount,
            Qty,
            Covers,
            TableName,
            ScaleAmount
        };
        private FormType mFormType;
        /// <summary>
        /// Must be assigned by the caller before startListening is called.
        /// </summary>
        public SerialPort mSerialPort = null;

        public List<BrameviaTransaction> TranArray
        {
            get { return mTranArray; }
            set
            {
            }
        }

        /// <summary>
        /// Any text that does not parse, including an empty box, reads as 0.
        /// </summary>
        public decimal Amount
        {
            get { return getAmount(textBoxAmount); }
        }

        /// <summary>
        /// Returns -1 when nothing is selected and for the "&lt;None&gt;" entry. It also returns -1
        /// for gratuity-account entries, because loadEmployees gives those a userID of -1.
        /// </summary>
        public int TipUserID
        {
            get { return getTipUserID(); }
            set
            {
            }
        }

        /// <summary>
        /// Returns -1 unless the selected entry is a gratuity account; user entries carry an
        /// accountID of -1.
        /// </summary>
        public int TipAccountID
        {
            get { return getTipAccountID(); }
            set
            {
            }
        }

        /// <summary>
        /// The setter raises textBoxPercentage_TextChanged. In AmountAndPercentage mode, any value
        /// above 0 therefore resets the amount to "0.00".
        /// </summary>
        public decimal Percentage
        {
            get { return getAmount(textBoxPercentage); }
            set { textBoxPercentage.Text = value.ToString(); }
        }

        public string TableName
        {
            get { return getName(textBoxName); }
        }

        /// <summary>
        /// Only buttonOK_Click sets this, so the caller can tell OK apart from Close.
        /// </summary>
        public bool AddClicked { get; set; }

        public SuhAmountTendered(string pText, FormType pFormType, decimal pUnitPrice = 0.00m, bool pIsFloat = false)
        {
            // This must run first, because initialise moves and hides the controls it creates.
            InitializeComponent();

            mIsFloat = pIsFloat;
            // Text must be set before initialise, which hides the tip controls when the title is
            // "Discount".
            Text = pText;
            mUnitPrice = pUnitPrice;

            initialise(pFormType);
        }

        private void initialise(FormType pFormType)
        {
            // With the database inactive, the form keeps the designer layout and gets no
            // validators and no tip users. mFormType also stays at its default,
            // AmountAndPercentage.
            if (!SdlDB.Active) return;

            mFormType = pFormType;
            // Qty and Covers reuse the percentage box. It is relabelled and moved up into the
            // amount row.
            if (mFormType == FormType.Qty || mFormType == FormType.Covers)
            {
                labelPercentage.Text = (mFormType == FormType.Qty ? "Qty :" : "Covers :");
                GratuityLbl.Visible = TipUsersComboBox.Visible = labelName.Visible = textBoxName.Visible = labelAmount.Visible = textBoxAmount.Visible = false;
                sulKeyboardNumpad.Location = new System.Drawing.Point(12, 44);
                buttonOK.Location = new System.Drawing.Point(12, 320);
                buttonClose.Location = new System.Drawing.Point(137, 320);
                this.Size = new System.Drawing.Size(249, 410);
                labelPercentage.Top = labelAmount.Top;
                textBoxPercentage.Top = textBoxAmount.Top;
            }
            else if (mFormType == FormType.Amount)
            {
                GratuityLbl.Visible = TipUsersComboBox.Visible = labelName.Visible = textBoxName.Visible = labelPercentage.Visible = textBoxPercentage.Visible = false;
                sulKeyboardNumpad.Location = new System.Drawing.Point(12, 44);
                buttonOK.Location = new System.Drawing.Point(12, 320);
                buttonClose.Location = new System.Drawing.Point(137, 320);
                this.Size = new System.Drawing.Size(249, 410);
            }
            else if (mFormType == FormType.ScaleAmount)
            {
                // The scale layout hides the keypad too, leaving a form 134 pixels tall with only
                // the amount row and the two buttons.
                GratuityLbl.Visible = TipUsersComboBox.Visible = labelName.Visible = textBoxName.Visible = labelPercentage.Visible = textBoxPercentage.Visible = sulKeyboardNumpad.Visible = false;
                sulKeyboardNumpad.Location = new System.Drawing.Point(12, 44);
                buttonOK.Location = new System.Drawing.Point(12, 44);
                buttonClose.Location = new System.Drawing.Point(137, 44);
                this.Size = new System.Drawing.Size(249, 134);
            }
            else if (mFormType == FormType.TableName)
            {
                labelPercentage.Visible = textBoxPercentage.Visible = labelAmount.Visible = textBoxAmount.Visible = GratuityLbl.Visible = TipUsersComboBox.Visible = false;
                sulKeyboardNumpad.Location = new System.Drawing.Point(12, 44);
                buttonOK.Location = new System.Drawing.Point(12, 320);
                buttonClose.Location = new System.Drawing.Point(137, 320);
                this.Size = new System.Drawing.Size(249, 410);
                labelName.Top = labelAmount.Top;
                textBoxName.Top = textBoxAmount.Top;
                // Activating the name box makes numpad presses type into it.
                activateTextBox(textBoxName);
                textBoxName.Select();
            }

            // This second pass runs for every layout except ScaleAmount. AmountAndPercentage puts
            // the tip-user combo in the name row; every other type only has its height set to 410.
            if (mFormType != FormType.ScaleAmount)
            {
                switch (mFormType)
                {
                    case FormType.AmountAndPercentage:
                        GratuityLbl.Location = new System.Drawing.Point(0, 80);
                        sulKeyboardNumpad.Location = new System.Drawing.Point(12, 118);
                        buttonOK.Location = new System.Drawing.Point(12, 400);
                        buttonClose.Location = new System.Drawing.Point(140, 400);
                        TipUsersComboBox.Location = new System.Drawing.Point(103, 80);
                        TipUsersComboBox.Size = new System.Drawing.Size(130, 10);
                        this.Size = new System.Drawing.Size(249, 500);
                        TipUsersComboBox.Top = textBoxName.Top;
                        textBoxName.Visible = labelName.Visible = false;
                        if (this.Text == "Discount") GratuityLbl.Visible = TipUsersComboBox.Visible = false;
                        break;
                    default:
                        this.Size = new System.Drawing.Size(249, 410);
                        break;
                }
            }

            // The amount box accepts digits, commas and periods, the percentage box digits only;
            // both are limited to the length of the Amount column.
            SulValidateText.initialise(textBoxAmount, SdlCache.UIColumnLength("SdTransactions", "Amount"), "0-9,.", true);
            SulValidateText.initialise(textBoxPercentage, SdlCache.UIColumnLength("SdTransactions", "Amount"), "0-9", true);
            loadEmployees();
            loadTipUsersComboBox();
        }

        #region Scales
        /// <summary>
        /// The handler is attached after Open with a 3000 ms read timeout. A ReadLine that times
        /// out throws inside the handler and is discarded.
        /// </summary>
        public void startListening()
        {
            mSerialPort.Encoding = Encoding.ASCII;
            mSerialPort.Open();
            mSerialPort.ReadTimeout = 3000;
            mSerialPort.DataReceived += new SerialDataReceivedEventHandler(serialPort_DataReceived);
        }

        /// <summary>
        /// Runs on the serial port's thread. The line is split on '@' and the first character of
        /// the last piece is dropped; the remainder is split on '\r', and the first part that
        /// starts with "0" and parses is priced. Example: a last piece "X0001.250" gives
        /// "0001.250", which at a unit price of 12.00 becomes "15.00".
        /// </summary>
        private void serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                string line = mSerialPort.ReadLine();
                string[] incomingDataString = line.Split(new char[] { '@' });
                if (incomingDataString != null && incomingDataString.Length != 0 && incomingDataString[incomingDataString.Length - 1] != null && incomingDataString[incomingDataString.Length - 1].Length > 0)
                {
                    string substring = incomingDataString[incomingDataString.Length - 1].Substring(1);
                    var strings = substring.Split('\r');
                    if (strings != null && strings.Length != 0)
                    {
                        for (int i = 0; i < strings.Length; i++)
                        {
                            if (!string.IsNullOrEmpty(strings[i]) && strings[i].StartsWith("0"))
                            {
                                decimal number;

                                if (decimal.TryParse(strings[i], out number))
                                {
                                    mDataReceived = (number * mUnitPrice).ToString("0.00");
                                    break;
                                }
                            }
                        }
                    }
                }

                // This runs even when nothing parsed, so the box shows the previous reading again.
                BeginInvoke(new EventHandler(DisplayText));
            }
            catch { }
        }

        private void DisplayText(object sender, EventArgs e)
        {
            textBoxAmount.Text = mDataReceived;
        }
        #endregion

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The event is static, so without this the closed form would stay referenced and keep
            // receiving key presses.
            SulKeyboard.callerButtonClicked -= SulKeyboard_callerButtonClicked;
            base.OnFormClosed(e);
        }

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


        #region Private methods
        /// <summary>
        /// Convert.ToDecimal follows the current culture; empty or invalid text yields 0 instead of
        /// throwing.
        /// </summary>
        private decimal getAmount(System.Windows.Forms.TextBox pTextBox)
        {
            try
            {
                return Convert.ToDecimal(pTextBox.Text.Trim());
            }
            catch
            {
                return 0;
            }
        }
        private int getTipUserID()
        {
            int returnID = -1;
            if (TipUsersComboBox.SelectedItem == null) returnID = -1;
            else
            {
                // The cast relies on loadTipUsersComboBox adding only UserStruct items.
                SulUsersComboBox.UserStruct cycledProduct = (SulUsersComboBox.UserStruct)TipUsersComboBox.SelectedItem;
                if (cycledProduct.userID > 0)
                    returnID = cycledProduct.userID;
            }
            return returnID;
        }

        private int getTipAccountID()
        {
            int returnID = -1;
            if (TipUsersComboBox.SelectedItem == null) returnID = -1;
            else
            {
                SulUsersComboBox.UserStruct cycledProduct = (SulUsersComboBox.UserStruct)TipUsersComboBox.SelectedItem;
                if (cycledProduct.accountID > 0)
                    returnID = Convert.ToInt32(cycledProduct.accountID);
            }
            return returnID;
        }

        private string getName(System.Windows.Forms.TextBox pTextBox)
        {
            return pTextBox.Text;
        }

        #endregion

        #region Events

        #region Sul Keyboard Pressed
        /// <summary>
        /// In the amount box, digits shift in from the right. From "0.00", pressing 5 gives "0.005"
        /// × 10 = "0.05", then 7 gives "0.057" × 10 = "0.57", then 2 gives "5.72". This relies on
        /// the text holding two decimals: typed text "12" plus 3 gives "123" × 10 = "1230.00".
        /// </summary>
        private void SulKeyboard_callerButtonClicked(string pNumber)
        {
            if (mTextBox == textBoxAmount)
            {
                if (pNumber == "Reset")
                {
                    mTextBox.Text = "0.00";
                }
                else
                {
                    decimal lResult = getAmount(mTextBox);
                    string lValue = lResult.ToString() + pNumber;
                    lResult = Convert.ToDecimal(lValue) * 10;
                    if (mTextBox == textBoxAmount) mTextBox.Text = lResult.ToString("0.00");
                }
            }
            else
            {
                // Other boxes work as plain digit strings. "Reset" gives "0", and a lone "0" is
                // cleared before the next digit is added.
                if (pNumber == "Reset")
                {
                    mTextBox.Text = "0";
                }
                else
                {
                    if (mTextBox.Text == "0") mTextBox.Text = "";
                    if (mOverrideValue)
                    {
                        mTextBox.Text = pNumber;
                        mOverrideValue = false;
                    }
                    else mTextBox.Text += pNumber;
                }
            }
        }
        #endregion

        #region Close
        /// <summary>
        /// The fields are cleared and AddClicked stays false, so a caller reading the properties
        /// after Close gets 0, 0 and an empty name.
        /// </summary>
        private void buttonClose_Click(object sender, EventArgs e)
        {
            textBoxAmount.Text = "0.00";
            textBoxPercentage.Text = "0";
            textBoxName.Text = "";
            Close();
        }
        #endregion

        #region OK
        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (mFormType == FormType.TableName)
            {
                // Counts the active user's open tabs with the same trimmed name; single quotes in
                // the name are doubled before it goes into the condition.
                if (SdlDB.DBServer.CountRows("SdPosTabs", "WHERE Closed=" + SdlDB.SQLBoolean(false) + " AND UserID=" + SdlCache.ActiveUser.UserID + " AND Name='" + textBoxName.Text.Trim().Replace("'", "''") + "'") > 0)
                {
                    ErrorAlertBox lWarning = new ErrorAlertBox("Tab/Table already exists !", "Semper",
                    "OK", ErrorAlertBox.Type.Information, HorizontalAlignment.Left);
                    lWarning.ShowDialog();
                    return;
                }
            }

            if (mIsFloat)
            {
                decimal returnAmount = 0;
                // On failure, TryParse leaves returnAmount at 0, so empty or non-numeric text is
                // refused as well.
                decimal.TryParse(textBoxAmount.Text, out returnAmount);

                if (textBoxAmount.Text.Length <= 0 || returnAmount <= decimal.Zero)
                {
                    ErrorAlertBox lWarning = new ErrorAlertBox("Please enter a valid amount", "Semper",
                    "OK", ErrorAlertBox.Type.Error, HorizontalAlignment.Left);
                    lWarning.ShowDialog();
                    return;
                }
            }


            AddClicked = true;
            Close();
        }
        #endregion

        #region Load Users
        private void loadTipUsersComboBox()
        {
            TipUsersComboBox.BeginUpdate();
            TipUsersComboBox.Items.Clear();
            // Enabled is set only when entries exist; otherwise the combo keeps its designer
            // state.
            if (mCachedUsers != null && mCachedUsers.Count > 0)
            {
                TipUsersComboBox.Enabled = true;
                foreach (SulUsersComboBox.UserStruct lStruct in mCachedUsers)
                {
                    TipUsersComboBox.Items.Add(lStruct);
                }
            }
            // Sorting orders the items by their displayed text, so the "<None>" entry is not
            // necessarily first.
            TipUsersComboBox.Sorted = true;
            TipUsersComboBox.EndUpdate();
        }
        #endregion

        #region Load Employees
        private void loadEmployees()
        {
            // If the user cache is null, the list is left as it was and the combo shows whatever
            // it already holds.
            if (SdlCache.Users == null) return;

            mCachedUsers.Clear();

            //Defaults
            SulUsersComboBox.UserStruct lNew = new SulUsersComboBox.UserStruct
            {
                userID = -1,
                name = "<None>"
            };
            mCachedUsers.Add(lNew);


            // Only active users are offered, each with accountID -1.
            var lDisplayUsers = SdlCache.Users.Where(a => a.IsActive).ToList();
            foreach (SdlUser lUsers in lDisplayUsers)
            {
                lNew = new SulUsersComboBox.UserStruct
                {
                    userID = lUsers.UserID,
                    name = (SdlCache.DisplayName(lUsers.UserID)),
                    accountID = -1
                };
                mCachedUsers.Add(lNew);
            }



            // Accounts of type 7 that are active and not excluded from gratuities are added with
            // userID -1. Each real entry therefore carries exactly one of the two IDs.
            var displayGratuities = SdlCache.Accounts.Where(a => a.mIsActive && a.mAccountTypeID == 7 && a.mExcludeGratuities == false).ToList();
            foreach (AccountsStruct lAccount in displayGratuities)
            {
                lNew = new SulUsersComboBox.UserStruct
                {
                    userID = -1,
                    name = lAccount.mName,
                    accountID = lAccount.mAccountID
                };
                mCachedUsers.Add(lNew);
            }

        }
        #endregion

        /// <summary>
        /// Keeps the amount and the percentage exclusive in the combined layout. Setting the
        /// percentage to "0" raises its own handler, which sees 0 and stops, so the two handlers do
        /// not loop.
        /// </summary>
        private void textBoxAmount_TextChanged(object sender, EventArgs e)
        {
            if (mFormType == FormType.AmountAndPercentage)
                if (getAmount(textBoxAmount) > 0) textBoxPercentage.Text = "0";
        }

        private void textBoxPercentage_TextChanged(object sender, EventArgs e)
        {
            if (mFormType == FormType.AmountAndPercentage)
                if (getAmount(textBoxPercentage) > 0) textBoxAmount.Text = "0.00";
        }

        private void textBoxPercentage_Enter(object sender, EventArgs e)
        {
            activateTextBox(textBoxPercentage);
        }

        private void textBoxAmount_Enter(object sender, EventArgs e)
        {
            activateTextBox(textBoxAmount);
        }

        #region Activate Texbox
        /// <summary>
        /// All three boxes are reset to ActiveCaption and only the target is SteelBlue, so the
        /// highlight shows where numpad input will go.
        /// </summary>
        private void activateTextBox(System.Windows.Forms.TextBox pTextBox)
        {
            textBoxAmount.BackColor = textBoxPercentage.BackColor = textBoxName.BackColor = SystemColors.ActiveCaption;
            mTextBox = pTextBox;
            mTextBox.BackColor = System.Drawing.Color.SteelBlue;
        }
        #endregion


        private void SuhAmountTendered_Load(object sender, EventArgs e)
        {
            // Hidden boxes are taken out of the tab order.
            textBoxAmount.TabStop = textBoxAmount.Visible;
            textBoxPercentage.TabStop = textBoxPercentage.Visible;
            textBoxName.TabStop = textBoxName.Visible;
            // The keypad's event is static, so the form listens to it only while it is shown.
            SulKeyboard.callerButtonClicked += SulKeyboard_callerButtonClicked;
        }

        #endregion
    }
}
