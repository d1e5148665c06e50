/*
 * Closes employees' shifts against SdTransactions and reports on them. It lists users with open
 * rows, shows one user's open rows or a closed cash-up, stamps a new cash-up number and date on
 * the rows, and writes spreadsheet, browser or CSV reports, or 40-column receipt lines for a POS
 * terminal. getNewCashupString is the shared filter that decides which rows are still open, and
 * many queries append it or a CashUpNumber condition instead. Opening the form numbers dated but
 * unnumbered rows, then loads either the user list or one user's rows; clicks switch views through
 * doMainScreen and the load methods. A cash-up runs doCashUp, which stamps the rows and calls
 * saveEmpCommTrans, then runReport or SummaryReportForPOS. Fields such as mUserID, mCashUpID and
 * mIgnore carry the current view between handlers, and runReport must create mExcel before any
 * report writer uses it or mRow.
 */
namespace SharedUtils
{
	using System;
	using System.Windows.Forms;
	using System.Data;
	using JalvaVel;
    using JalvaVel.LordaliaWCF;
    using JalvaVel.LordaliaWCF.Enums;
    using JalvaVel.LordaliaWCF.Structs;
    using DorraVan;
    using System.Collections.Generic;

	public partial class SuhCashUp : JalvaVel.FormTemplate
	{
		/// <summary>
		/// Selects the ID column that getTotalUserAmount and getTransactionTotal sum over:
		/// ProductID for charges, LevyID for levies, PaymentTypeID for payments, ExpenseTypeID for
		/// expenses and ForexCurrencyID for forex. It differs from the TranType enum below only in
		/// letter case, so check which of the two a call passes.
		/// </summary>
		private enum tranType
		{
			charges,
			levies,
			payments,
			expenses,
			/// <summary>
			/// Only getTransactionTotal has a case for forex, and there it sums ForexAmount rather
			/// than Amount. getTotalUserAmount has no branch for this value.
			/// </summary>
			forex
		}
		/// <summary>
		/// Chooses which grouped query getSummaryReportNewDataTable builds. Every choice returns
		/// rows laid out as ID, name, description and amount, so the report loops can read them the
		/// same way.
		/// </summary>
		private enum summaryReportTransType
		{
			Charges,
			Levies,
			Expenses,
			/// <summary>
			/// Gratuities are rows whose ExpenseTypeID equals ExpenseTypeConsts.Gratuity. The
			/// Expenses query leaves that type out, so a gratuity is never listed under both.
			/// </summary>
			Gratuities,
			/// <summary>
			/// The Payments query leaves out PaymentMethod.PayOut rows; payouts are fetched on
			/// their own by getSummaryReportPayOuts.
			/// </summary>
			Payments,
			/// <summary>
			/// Reversed matches on Reversed_CashUpNumber and Change_UserID and ignores the
			/// transFilter argument; its amounts come back negated.
			/// </summary>
			Reversed
		}
		/// <summary>
		/// Picks the extra AND clause that getTransactionFilter returns. All, and any value without
		/// its own case, adds nothing to the query.
		/// </summary>
		private enum transFilter
		{
			All,
			PostedToAccount,
			PostedToReservation,
			/// <summary>
			/// Charges that were posted neither to a reservation nor to an account, whether or not
			/// they went through a POS tab.
			/// </summary>
			ChargesNotPosted,
			POS,
			Reservations,
			Conference,
			Accounts
		}
		/// <summary>
		/// Chooses the parts of getNewCashupString. Active is the user's rows not yet cashed up,
		/// Reversals is cancelled rows the user changed after they were cashed up, and All joins
		/// both with OR. Active is the default there, so callers that omit the argument never see
		/// reversals.
		/// </summary>
		private enum TranType
		{
			All,
			Active,
			Reversals
		}
        /// <summary>
        /// Filled by SummaryReportForPOS through its out parameter. Every field starts at zero, and
        /// fields for sections that are skipped, such as sales and expenses when the exclude box is
        /// ticked, stay zero.
        /// </summary>
        public struct Totals
        {
            public decimal TotalSales;
            public decimal TotalExpenses;
            public decimal TotalCash;
            public decimal TotalCreditCard;
            public decimal TotalBankTransfer;
            /// <summary>
            /// Added to only when the cashed-up user has a POS sales commission percentage above
            /// zero.
            /// </summary>
            public decimal TotalCommissionDue;
            /// <summary>
            /// Payout total collected by SummaryReportForPOS.
            /// </summary>
            public decimal TotalPayOuts;
            public decimal TotalGratuities;
            /// <summary>
            /// Signed sum of sales, postings, expenses, every payment total, payouts and
            /// gratuities; the same figure is printed as Balance in consolidated mode.
            /// </summary>
            public decimal Total;
            public decimal TotalOtherPayments;
            public decimal GrandTotal;
            /// <summary>
            /// Sales plus expenses, set before the payment section is read. With the exclude box
            /// ticked both parts are zero.
            /// </summary>
            public decimal TotalRevenue;
        }
		/// <summary>
		/// Designer-created controls. The three list views share one position, and the code keeps
		/// one of them visible at a time to switch between the user, history and transaction views.
		/// </summary>
		private System.Windows.Forms.CheckBox HistoryCheckBox;
		private System.Windows.Forms.ListView UsersListView;
		private System.Windows.Forms.Button CashUpButton;
		private System.Windows.Forms.Label UserLabel;
		private System.Windows.Forms.ColumnHeader UserNameHeader;
        private ColumnHeader ProductHeader;
        private ColumnHeader DescriptionHeader;
        private ColumnHeader AmountHeader;
		private System.Windows.Forms.Button ReportButton;
		private System.Windows.Forms.Button CloseButton;
		private System.Windows.Forms.ListView TransactionListView;
		private System.Windows.Forms.Button BackButton;
		private System.Windows.Forms.ListView CashupListView;
        private System.Windows.Forms.ColumnHeader CashUpHeader;
        private System.Windows.Forms.ColumnHeader NameHeader;
		private System.Windows.Forms.GroupBox RepTypeGroupBox;
		private System.Windows.Forms.RadioButton BrowserRadioButton;
		private System.Windows.Forms.RadioButton ExcelRadioButton;
		private System.Windows.Forms.Button ConsolidatedButton;
		private System.Windows.Forms.RadioButton CSVRadioButton;
        private Label PrinterLabel;
        private ComboBox PrinterComboBox;
        /// <summary>
        /// Terminal passed to the constructor, null when none was given. Receipt printing and
        /// category grouping of charges need it together with the POS application.
        /// </summary>
        private BrameviaTerminal mPosTerm;
        private CheckBox ExcludeCheckBox;
        private GroupBox DisplayGroupBox;
        private RadioButton SummaryRadioButton;
        private RadioButton DetailRadioButton;
        private GroupBox SearchGroupBox;
        private Label label1;
        private TextBox CashUpNoTextBox;
        private Label label2;
        private Button ClearButton;
        private ColumnHeader hdrQty;
        private ComboBox UserComboBox;
        private Button CashUpManagementButton;
		/// <summary>
		/// Report workbook, created anew by runReport for each report. The writers below fill it
		/// through mRow and mCol, so none of them may run before runReport has created it.
		/// </summary>
		private DorraVan.ClosedXML mExcel = null;
		/// <summary>
		/// User whose rows are shown or cashed up; -1 means none yet. Set by the constructor and by
		/// clicks on the user and history lists, and read by the report, cash-up and reload
		/// handlers.
		/// </summary>
		private int mUserID = -1;
		/// <summary>
		/// Closed cash-up shown on screen, or -1 for the open rows. The exclude and display
		/// handlers use it to decide which view to reload.
		/// </summary>
		private int mCashUpID = -1;
		/// <summary>
		/// True when the form was opened for one user. CashUpButton_Click then keeps mUserID
		/// instead of reading the focused row of the user list.
		/// </summary>
		private bool mSingleUser = false;
		/// <summary>
		/// Next spreadsheet row for the detailed and consolidated writers. setHeader supplies the
		/// first value and each writer moves it down as it writes; SummaryReport keeps its own
		/// local row instead.
		/// </summary>
		private int mRow = 1;
        /// <summary>
        /// Column cursor, reset to 1 at the start of each detail row and in printCashupHeader.
        /// </summary>
        private int mCol = 1;
		/// <summary>
		/// Cash-up number typed into the search box; -1 means loadHistory adds no number condition.
		/// </summary>
		private int mCashUpSearchID = -1;
		/// <summary>
		/// User filter for loadHistory; a positive value adds a UserID condition and -1 lists every
		/// user.
		/// </summary>
		private int mUserIDSearch = -1;
		/// <summary>
		/// Set while the search controls are being refilled or cleared, so their change events do
		/// not reload the history list part-way through.
		/// </summary>
		private bool mIgnore;
        
        /// <summary>
        /// Starts with AND so it can follow another condition. It keeps the three commission
        /// expense types out of expense totals and lists, and getEmployeeCommissions also places it
        /// inside its CASE tests so earlier commission rows are not counted as expenses.
        /// </summary>
        private string mExcludeEmployeeCommissionStr = " AND SdTransactions.ExpenseTypeID NOT IN (" + (int)ExpenseTypeConsts.PosCommission + "," + (int)ExpenseTypeConsts.ReservationCommission + "," + (int)ExpenseTypeConsts.ConferenceCommission + ")";


		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// A positive user ID opens straight on that user's open transactions. Otherwise the form
		/// lists every user with open transactions.
		/// </summary>
		public SuhCashUp(int pUserID, BrameviaTerminal pPosTerm = null)
		{
			// Controls must exist before anything below positions, shows or fills them.
			InitializeComponent();


            // Without a database connection the form is returned with only its designer layout.
            if (!SdlDB.Active) return;

            // Numbering runs every time the form opens, before anything is loaded.
            fixCashupNumbers();

            // Stored only after the connection check, so a form opened without a connection keeps
            // a null terminal.
            mPosTerm = pPosTerm;


			// The three lists are placed on top of each other at the same point; visibility
			// decides which one the user sees.
			UsersListView.Location = new System.Drawing.Point(10, 35);
			TransactionListView.Location = new System.Drawing.Point(10, 35);
            CashupListView.Location = new System.Drawing.Point(10,35);

			this.Size = new System.Drawing.Size(673,350);

			// Buttons that need a selection start disabled; the click handlers enable them once a
			// user or cash-up is chosen.
			BackButton.Visible = false;
			ReportButton.Enabled = false;
			CashUpButton.Enabled = false;
			ConsolidatedButton.Enabled = false;

			UserLabel.Text = "Cash up Employees";

			// A value of zero or below is kept as given and leads into the multi-user branch.
			mUserID = pUserID;

			if (mUserID > 0)
			{
				mSingleUser = true;

				// -1 asks for the open rows rather than a closed cash-up. loadTransactions returns
				// early when the user has no Active open rows, and the list then stays empty.
				loadTransactions(mUserID,-1);

				// In single-user mode there is no list to go back to, so the user and history
				// controls and the back button are hidden.
				CashupListView.Visible = UsersListView.Visible = HistoryCheckBox.Visible = false;
                ExcludeCheckBox.Visible = TransactionListView.Visible = true;
				BackButton.Visible = false;
                // Enabled if the user has open rows or reversals still to stamp, which is
                // TranType.All.
                CashUpButton.Enabled = SdlDB.DBServer.CountRows("SdTransactions",getNewCashupString("WHERE", "", mUserID, TranType.All)) > 0;
			}
			else
			{
				UsersListView.Visible = true;
				CashupListView.Visible = TransactionListView.Visible = false;
				// Fills the list with users who have open rows, each item tagged with its user ID.
				loadUsers();
                // Consolidation walks every user in this list, so it is offered only when the list
                // holds at least one entry.
                if (UsersListView.Items.Count > 0)
				{
					ConsolidatedButton.Enabled = true;
				}
			}

            // Limits the search box to digits and to the length of the CashUpNumber column. It
            // does not run without a connection, because the constructor returned earlier.
            SulValidateText.initialise(CashUpNoTextBox, SdlCache.UIColumnLength("SdTransactions", "CashUpNumber"), @"0-9", true);

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components holds designer components that need disposal; it is null when none were
			// added.
			if( disposing )
			{
				if( components != null )
					components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhCashUp));
            this.UsersListView = new System.Windows.Forms.ListView();
            this.UserNameHeader = new System.Windows.Forms.ColumnHeader();
            this.HistoryCheckBox = new System.Windows.Forms.CheckBox();
            this.CashUpButton = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            this.UserLabel = new System.Windows.Forms.Label();
            this.TransactionListView = new System.Windows.Forms.ListView();
            this.ProductHeader = new System.Windows.Forms.ColumnHeader();
            this.DescriptionHeader = new System.Windows.Forms.ColumnHeader();
            this.hdrQty = new System.Windows.Forms.ColumnHeader();
            this.AmountHeader = new System.Windows.Forms.ColumnHeader();
            this.ReportButton = new System.Windows.Forms.Button();
            this.BackButton = new System.Windows.Forms.Button();
            this.CashupListView = new System.Windows.Forms.ListView();
            this.CashUpHeader = new System.Windows.Forms.ColumnHeader();
            this.NameHeader = new System.Windows.Forms.ColumnHeader();
            this.RepTypeGroupBox = new System.Windows.Forms.GroupBox();
            this.CSVRadioButton = new System.Windows.Forms.RadioButton();
            this.BrowserRadioButton = new System.Windows.Forms.RadioButton();
            this.ExcelRadioButton = new System.Windows.Forms.RadioButton();
            this.ConsolidatedButton = new System.Windows.Forms.Button();
            this.PrinterLabel = new System.Windows.Forms.Label();
            this.PrinterComboBox = new System.Windows.Forms.ComboBox();
            this.ExcludeCheckBox = new System.Windows.Forms.CheckBox();
            this.DisplayGroupBox = new System.Windows.Forms.GroupBox();
            this.SummaryRadioButton = new System.Windows.Forms.RadioButton();
            this.DetailRadioButton = new System.Windows.Forms.RadioButton();
            this.SearchGroupBox = new System.Windows.Forms.GroupBox();
            this.UserComboBox = new System.Windows.Forms.ComboBox();
            this.ClearButton = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.CashUpNoTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.CashUpManagementButton = new System.Windows.Forms.Button();
            this.RepTypeGroupBox.SuspendLayout();
            this.DisplayGroupBox.SuspendLayout();
            this.SearchGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // UsersListView
            // 
            this.UsersListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.UserNameHeader});
            this.UsersListView.FullRowSelect = true;
            this.UsersListView.GridLines = true;
            resources.ApplyResources(this.UsersListView, "UsersListView");
            this.UsersListView.MultiSelect = false;
            this.UsersListView.Name = "UsersListView";
            this.UsersListView.UseCompatibleStateImageBehavior = false;
            this.UsersListView.View = System.Windows.Forms.View.Details;
            this.UsersListView.Click += new System.EventHandler(this.UsersListView_Click);
            // 
            // UserNameHeader
            // 
            resources.ApplyResources(this.UserNameHeader, "UserNameHeader");
            // 
            // HistoryCheckBox
            // 
            resources.ApplyResources(this.HistoryCheckBox, "HistoryCheckBox");
            this.HistoryCheckBox.Name = "HistoryCheckBox";
            this.HistoryCheckBox.CheckedChanged += new System.EventHandler(this.HistoryCheckBox_CheckedChanged);
            // 
            // CashUpButton
            // 
            resources.ApplyResources(this.CashUpButton, "CashUpButton");
            this.CashUpButton.Name = "CashUpButton";
            this.CashUpButton.Click += new System.EventHandler(this.CashUpButton_Click);
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // UserLabel
            // 
            resources.ApplyResources(this.UserLabel, "UserLabel");
            this.UserLabel.Name = "UserLabel";
            // 
            // TransactionListView
            // 
            this.TransactionListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ProductHeader,
            this.DescriptionHeader,
            this.hdrQty,
            this.AmountHeader});
            this.TransactionListView.FullRowSelect = true;
            this.TransactionListView.GridLines = true;
            resources.ApplyResources(this.TransactionListView, "TransactionListView");
            this.TransactionListView.MultiSelect = false;
            this.TransactionListView.Name = "TransactionListView";
            this.TransactionListView.UseCompatibleStateImageBehavior = false;
            this.TransactionListView.View = System.Windows.Forms.View.Details;
            // 
            // ProductHeader
            // 
            resources.ApplyResources(this.ProductHeader, "ProductHeader");
            // 
            // DescriptionHeader
            // 
            resources.ApplyResources(this.DescriptionHeader, "DescriptionHeader");
            // 
            // hdrQty
            // 
            resources.ApplyResources(this.hdrQty, "hdrQty");
            // 
            // AmountHeader
            // 
            resources.ApplyResources(this.AmountHeader, "AmountHeader");
            // 
            // ReportButton
            // 
            resources.ApplyResources(this.ReportButton, "ReportButton");
            this.ReportButton.Name = "ReportButton";
            this.ReportButton.Click += new System.EventHandler(this.ReportButton_Click);
            // 
            // BackButton
            // 
            resources.ApplyResources(this.BackButton, "BackButton");
            this.BackButton.Name = "BackButton";
            this.BackButton.Click += new System.EventHandler(this.BackButton_Click);
            // 
            // CashupListView
            // 
            this.CashupListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.CashUpHeader,
            this.NameHeader});
            this.CashupListView.FullRowSelect = true;
            this.CashupListView.GridLines = true;
            resources.ApplyResources(this.CashupListView, "CashupListView");
            this.CashupListView.MultiSelect = false;
            this.CashupListView.Name = "CashupListView";
            this.CashupListView.UseCompatibleStateImageBehavior = false;
            this.CashupListView.View = System.Windows.Forms.View.Details;
            this.CashupListView.Click += new System.EventHandler(this.CashupListView_Click);
            // 
            // CashUpHeader
            // 
            resources.ApplyResources(this.CashUpHeader, "CashUpHeader");
            // 
            // NameHeader
            // 
            resources.ApplyResources(this.NameHeader, "NameHeader");
            // 
            // RepTypeGroupBox
            // 
            resources.ApplyResources(this.RepTypeGroupBox, "RepTypeGroupBox");
            this.RepTypeGroupBox.Controls.Add(this.CSVRadioButton);
            this.RepTypeGroupBox.Controls.Add(this.BrowserRadioButton);
            this.RepTypeGroupBox.Controls.Add(this.ExcelRadioButton);
            this.RepTypeGroupBox.Name = "RepTypeGroupBox";
            this.RepTypeGroupBox.TabStop = false;
            // 
            // CSVRadioButton
            // 
            resources.ApplyResources(this.CSVRadioButton, "CSVRadioButton");
            this.CSVRadioButton.Name = "CSVRadioButton";
            // 
            // BrowserRadioButton
            // 
            resources.ApplyResources(this.BrowserRadioButton, "BrowserRadioButton");
            this.BrowserRadioButton.Name = "BrowserRadioButton";
            // 
            // ExcelRadioButton
            // 
            this.ExcelRadioButton.Checked = true;
            resources.ApplyResources(this.ExcelRadioButton, "ExcelRadioButton");
            this.ExcelRadioButton.Name = "ExcelRadioButton";
            this.ExcelRadioButton.TabStop = true;
            // 
            // ConsolidatedButton
            // 
            resources.ApplyResources(this.ConsolidatedButton, "ConsolidatedButton");
            this.ConsolidatedButton.Name = "ConsolidatedButton";
            this.ConsolidatedButton.Click += new System.EventHandler(this.ConsolidatedButton_Click);
            // 
            // PrinterLabel
            // 
            resources.ApplyResources(this.PrinterLabel, "PrinterLabel");
            this.PrinterLabel.Name = "PrinterLabel";
            // 
            // PrinterComboBox
            // 
            resources.ApplyResources(this.PrinterComboBox, "PrinterComboBox");
            this.PrinterComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PrinterComboBox.Name = "PrinterComboBox";
            // 
            // ExcludeCheckBox
            // 
            resources.ApplyResources(this.ExcludeCheckBox, "ExcludeCheckBox");
            this.ExcludeCheckBox.Name = "ExcludeCheckBox";
            this.ExcludeCheckBox.UseVisualStyleBackColor = true;
            this.ExcludeCheckBox.CheckedChanged += new System.EventHandler(this.ExcludeCheckBox_CheckedChanged);
            // 
            // DisplayGroupBox
            // 
            resources.ApplyResources(this.DisplayGroupBox, "DisplayGroupBox");
            this.DisplayGroupBox.Controls.Add(this.SummaryRadioButton);
            this.DisplayGroupBox.Controls.Add(this.DetailRadioButton);
            this.DisplayGroupBox.Name = "DisplayGroupBox";
            this.DisplayGroupBox.TabStop = false;
            // 
            // SummaryRadioButton
            // 
            this.SummaryRadioButton.Checked = true;
            resources.ApplyResources(this.SummaryRadioButton, "SummaryRadioButton");
            this.SummaryRadioButton.Name = "SummaryRadioButton";
            this.SummaryRadioButton.TabStop = true;
            this.SummaryRadioButton.CheckedChanged += new System.EventHandler(this.SummaryRadioButton_CheckedChanged);
            // 
            // DetailRadioButton
            // 
            resources.ApplyResources(this.DetailRadioButton, "DetailRadioButton");
            this.DetailRadioButton.Name = "DetailRadioButton";
            this.DetailRadioButton.CheckedChanged += new System.EventHandler(this.SummaryRadioButton_CheckedChanged);
            // 
            // SearchGroupBox
            // 
            resources.ApplyResources(this.SearchGroupBox, "SearchGroupBox");
            this.SearchGroupBox.Controls.Add(this.UserComboBox);
            this.SearchGroupBox.Controls.Add(this.ClearButton);
            this.SearchGroupBox.Controls.Add(this.label2);
            this.SearchGroupBox.Controls.Add(this.CashUpNoTextBox);
            this.SearchGroupBox.Controls.Add(this.label1);
            this.SearchGroupBox.Name = "SearchGroupBox";
            this.SearchGroupBox.TabStop = false;
            // 
            // UserComboBox
            // 
            this.UserComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.UserComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.UserComboBox, "UserComboBox");
            this.UserComboBox.Name = "UserComboBox";
            this.UserComboBox.Sorted = true;
            this.UserComboBox.SelectedIndexChanged += new System.EventHandler(this.UserComboBox_SelectedIndexChanged);
            // 
            // ClearButton
            // 
            resources.ApplyResources(this.ClearButton, "ClearButton");
            this.ClearButton.Name = "ClearButton";
            this.ClearButton.Click += new System.EventHandler(this.ClearButton_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // CashUpNoTextBox
            // 
            resources.ApplyResources(this.CashUpNoTextBox, "CashUpNoTextBox");
            this.CashUpNoTextBox.Name = "CashUpNoTextBox";
            this.CashUpNoTextBox.TextChanged += new System.EventHandler(this.CashUpNoTextBox_TextChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // CashUpManagementButton
            // 
            resources.ApplyResources(this.CashUpManagementButton, "CashUpManagementButton");
            this.CashUpManagementButton.Name = "CashUpManagementButton";
            this.CashUpManagementButton.UseVisualStyleBackColor = true;
            this.CashUpManagementButton.Click += new System.EventHandler(this.CashUpManagementButton_Click);
            // 
            // SuhCashUp
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.CashUpManagementButton);
            this.Controls.Add(this.SearchGroupBox);
            this.Controls.Add(this.DisplayGroupBox);
            this.Controls.Add(this.ExcludeCheckBox);
            this.Controls.Add(this.PrinterLabel);
            this.Controls.Add(this.PrinterComboBox);
            this.Controls.Add(this.CashupListView);
            this.Controls.Add(this.BackButton);
            this.Controls.Add(this.HistoryCheckBox);
            this.Controls.Add(this.TransactionListView);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.UsersListView);
            this.Controls.Add(this.ConsolidatedButton);
            this.Controls.Add(this.CashUpButton);
            this.Controls.Add(this.UserLabel);
            this.Controls.Add(this.ReportButton);
            this.Controls.Add(this.RepTypeGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhCashUp";
            this.Load += new System.EventHandler(this.SuhCashUp_Load);
            this.RepTypeGroupBox.ResumeLayout(false);
            this.DisplayGroupBox.ResumeLayout(false);
            this.SearchGroupBox.ResumeLayout(false);
            this.SearchGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

        /// <summary>
        /// Lists installed printers after a "&lt;None&gt;" entry, and selects it when nothing is
        /// selected. EndUpdate also runs on failure, so the box is never left frozen.
        /// </summary>
        void loadPrinters()
        {
            try
            {
                // Items are cleared and added between BeginUpdate and EndUpdate so the box redraws
                // once.
                PrinterComboBox.BeginUpdate();
                PrinterComboBox.Items.Clear();

                // The placeholder sits at index 0, ahead of the printer names.
                PrinterComboBox.Items.Add("<None>");

                // InstalledPrinters lists the printer names known to the system print settings, in
                // the order it reports them.
                for (int cnt = 0; cnt < System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count; cnt++)
                    PrinterComboBox.Items.Add(System.Drawing.Printing.PrinterSettings.InstalledPrinters[cnt]);

                // Items.Clear leaves nothing selected, so after a reload this selects the
                // placeholder.
                if (PrinterComboBox.SelectedItem == null)
                    PrinterComboBox.SelectedIndex = 0;

                PrinterComboBox.EndUpdate();
            }
            catch
            {

                // An error while listing printers leaves whatever items were added before it.
                PrinterComboBox.EndUpdate();
            }
        }


		private void BackButton_Click(object sender, System.EventArgs e)
		{
			// Returns to the user list or the history list, depending on HistoryCheckBox.
			doMainScreen();
		}

		private void CloseButton_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Gives numbers to rows that have a DateCashedUp but no CashUpNumber. Each distinct date,
		/// in date order, gets its own number counting up from the one after the highest existing
		/// cash-up number, so numbers already in use are not given again.
		/// </summary>
		private void fixCashupNumbers(			)
		{
			// The first number handed out is one above the highest CashUpNumber in the table.
			// Example: with a highest number of 41 and unnumbered rows dated D1 and later D2, rows
			// at D1 get 42 and rows at D2 get 43.
			int lastCashUp = getNewID();
			// Start value only; each loop pass replaces it with the row's date.
			DateTime lastDateCashedUp = DateTime.Now;
			string sqls = "";
			string sqlu = "";



            // getNewID above already returns 1 without a connection, so this check is what stops
            // any query from running.
            if (!SdlDB.Active) return;


			try
			{
				// Dates come back in ascending order, so earlier cash-ups receive lower numbers.
				sqls = "SELECT DISTINCT(DateCashedUp) FROM SdTransactions WHERE DateCashedUp IS NOT NULL AND CashUpNumber IS NULL ORDER BY DateCashedUp";

				DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sqls));

				foreach (DataRow dr in dt.Rows)
				{
					lastDateCashedUp = SdlDB.SQLGetDateTime(dr[0]);
					// Every row sharing the same DateCashedUp gets the same number, so one date is
					// one cash-up.
					sqlu = "UPDATE SdTransactions SET CashUpNumber=" + lastCashUp + " WHERE DateCashedUp=@DateCashedUp";
                    // The date goes in as a typed DateTime parameter, so the comparison matches
                    // the stored value rather than a formatted string.
                    List<DBParam> lParams = new List<DBParam>();
                    DBParam lParam;
                    lParam.Name = "@DateCashedUp";
                    lParam.DBType = SqlDbType.DateTime;
                    lParam.Value = lastDateCashedUp;
                    lParams.Add(lParam);

					// The affected-row count is not used; the number is consumed whether or not
					// rows changed.
					int result = SdlDB.DBServer.SetDataSet2(sqlu, lParams);

					// Moves on to the next number for the next distinct date.
					lastCashUp ++;
				}
			}
			catch (System.Exception ex)
			{
				// Database errors are wrapped and re-thrown, so they reach the constructor that
				// called this method.
				throw new System.Exception("Could not set cashup numbers",ex);
			}
		}

		/// <summary>
		/// On POS with a terminal the user may print to the receipt printer. Otherwise, or on No,
		/// the full report is produced.
		/// </summary>
		private void ReportButton_Click(object sender, System.EventArgs e)
		{
			// Stays -1 when nothing is selected, and the handler then does nothing.
			int cashUpID = -1;

			if (CashupListView.SelectedItems.Count > 0)
			{
				// FocusedItem is used, so the focused row decides the cash-up even with single
				// selection.
				cashUpID = (int)CashupListView.FocusedItem.Tag;

                // Starts as No, so outside POS with a terminal the full report is produced without
                // asking.
                DialogResult result = DialogResult.No;
                if ((int)SdlDB.CurrentApp == (int)JalvaVel.LordaliaWCF.Enums.App.POS && mPosTerm != null)
                {
                    result = MessageBox.Show("Would you like to print the report at the terminal printer?", "Lordalia", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                    if (result == DialogResult.Yes)   // print
                    {

                        try
                        {
                            
                            // The totals are filled by SummaryReportForPOS but not used here.
                            Totals totals = new Totals();

                            // mUserID was set from this cash-up's rows by CashupListView_Click.
                            // pConsolidated is false, so the single cash-up layout with per-item
                            // lines is produced.
                            List<string> lines = SummaryReportForPOS(mUserID, cashUpID, false, out totals, true);

                            // An empty list means SummaryReportForPOS found it was not running
                            // under POS with a terminal, so nothing is sent to the printer.
                            if (lines.Count > 0)
                            {
                                // The activity entry is written only when printPosCashUp returns
                                // true.
                                if (printPosCashUp(mUserID, lines))
                                    SdlDB.DBServer.AddActivity("User Printed POS Cash Up " + cashUpID, ActivityCategory.Report, -1, SdlCache.ActiveUserID);
                            }
                        }
                        catch (Exception myException)
                        {
                            // Printing errors are logged rather than shown, and after a Yes the
                            // full report is not produced.
                            SdlDB.WriteLog(myException, SdlDB.LogType.POS );
                        }
                    }
                }

                if (result == DialogResult.No)
				{
					// askReport true lets runReport ask whether a cash-up that belongs to a
					// consolidation should be shown as consolidated.
					runReport(getUserID(cashUpID, false),cashUpID,true);
				}
			}
		}

        private void CashUpManagementButton_Click(object sender, EventArgs e)
        {
            // Opens cash-up management modally, passing on the same terminal, which may be null.
            SuhCashUpManagement cashManagement = new SuhCashUpManagement(mPosTerm);
            cashManagement.ShowDialog(this);
        }

		/// <summary>
		/// POS with a terminal checks the print permission; elsewhere the cash-up permission is
		/// checked.
		/// </summary>
		private void CashUpButton_Click(object sender, System.EventArgs e)
		{
            // The permission checked depends on where the form runs; a refused check ends the
            // handler before anything changes.
            if ((int)SdlDB.CurrentApp == (int)JalvaVel.LordaliaWCF.Enums.App.POS && mPosTerm != null)
            {
                if (!(SdlCache.ActiveUserMayExecute((int)AppFunction.PrintCashUpReport, this)))
                    return;
            }
            else
            {
                if (!SdlCache.ActiveUserMayExecute((int)AppFunction.CashUp, this))
                    return;
            }
            
            // Receives the number doCashUp stamps on the rows.
            int newCashID = -1;
			// Both buttons are turned off before the remaining checks, so a second click cannot
			// start another cash-up while this one runs.
			this.CashUpButton.Enabled = false;
			ReportButton.Enabled = false;

			// In the user-list view the focused row decides who is cashed up; with no selection
			// mUserID keeps its earlier value.
			if (!mSingleUser)
			{
                if (UsersListView.SelectedItems.Count > 0)
                {
                    mUserID = (int)UsersListView.FocusedItem.Tag;
                }
			}

			// Cashing up someone else needs function 301 as well.
			if (mUserID != SdlCache.ActiveUserID)
				if (!SdlCache.ActiveUserMayExecute(301, this))
					return;

			// Open POS tables for the user block the cash-up.
			if (SdlDB.DBServer.CountRows("SdPOSTabs", "WHERE UserID=" + SdlDB.SQLSetIdParm(mUserID) + " AND Closed=" + SdlDB.SQLBoolean(false)) > 0)
			{
                // The check counts SdPOSTabs rows for this user that are not closed; nothing is
                // stamped while any exist.
                MessageBox.Show(this, SdlCache.GetUserFirstLastName(mUserID) + " has open tables in POS.\nPlease close the tables before continuing.", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
			{
				// False means the cash-on-hand dialog was cancelled, nothing was outstanding, or
				// an error was shown; none of the follow-up steps run then.
				if (doCashUp(mUserID,out newCashID))
				{
					// Logs which user was cashed up, recorded against the active user.
					SdlDB.DBServer.AddActivity("User cashed up: " + SdlCache.GetUserFirstLastName(mUserID),ActivityCategory.Budget,-1,SdlCache.ActiveUserID);

                    DialogResult result = DialogResult.No;
                    if ((int)SdlDB.CurrentApp == (int)JalvaVel.LordaliaWCF.Enums.App.POS && mPosTerm != null)
                    {
                        result = MessageBox.Show("Would you like to print the report at the terminal printer?", "Lordalia", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                        if (result == DialogResult.Yes)   // print
                        {

                            try
                            {

                                Totals totals = new Totals();

                                // Uses the new number, so the receipt covers exactly the rows just
                                // stamped.
                                List<string> lines = SummaryReportForPOS(mUserID, newCashID, false, out totals, true);

                                if (lines.Count > 0)
                                {
                                    if (printPosCashUp(mUserID, lines))
                                        SdlDB.DBServer.AddActivity("User Printed POS Cash Up " + newCashID, ActivityCategory.Report, -1, SdlCache.ActiveUserID);
                                }
                            }
                            catch (Exception myException)
                            {
                                SdlDB.WriteLog(myException, SdlDB.LogType.POS );
                            }
                        }
                    }
				    // askReport true: if this cash-up is already part of a consolidation the user
				    // is asked which report to see.
				    if ( result == DialogResult.No)
						runReport(mUserID,newCashID,true);
					// Checking History switches to the history view through its CheckedChanged
					// handler. If the box is already checked, no event fires.
					HistoryCheckBox.Checked = true;
				}
			}
		}

		private void UsersListView_Click(object sender, System.EventArgs e)
		{

            // Click can fire with no selected item, for example on empty space, and nothing is
            // done then.
            if (UsersListView.SelectedItems.Count > 0)
			{
				mUserID = (int)UsersListView.FocusedItem.Tag;
				// Clears any closed cash-up left from an earlier view, so the reload handlers
				// treat this as the open-rows view.
				mCashUpID = -1;

				// A user may open their own transactions without function 301.
				if (SdlCache.ActiveUserMayExecute(301) || (mUserID == SdlCache.ActiveUser.UserID))
				{
					// Shows the open rows; the list stays as it was if the user has no Active open
					// rows.
					loadTransactions(mUserID,-1);

					// Switches to the transaction view; consolidation is turned off there and the
					// cash-up button is turned on.
					UsersListView.Visible = CashupListView.Visible = this.SearchGroupBox.Visible = ConsolidatedButton.Enabled = false;
                    DisplayGroupBox.Visible = ExcludeCheckBox.Visible =  TransactionListView.Visible = CashUpButton.Enabled = true;

					BackButton.Visible = true;
				}
				else
				{
					// Users without the permission cannot open someone else's rows; the message
					// text comes from the resources.
					MessageBox.Show(this, SdlResources.getValue("strErrCashup"), "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		private void CashupListView_Click(object sender, System.EventArgs e)
		{
			int cashUpID = -1;

			if (CashupListView.SelectedItems.Count > 0)
			{
				// The item Tag holds the cash-up number set by loadHistory. Setting mCashUpID
				// marks the closed-cash-up view for the reload handlers.
				cashUpID = mCashUpID = (int)CashupListView.FocusedItem.Tag;

				// The user is taken from the cash-up's transactions, because history rows store
				// only the cash-up number.
				mUserID = getUserID(cashUpID,false);

				// Loads the rows stamped with this number rather than the open rows.
				loadTransactions(mUserID,cashUpID);

				UsersListView.Visible = CashupListView.Visible = this.SearchGroupBox.Visible = ConsolidatedButton.Enabled = false;
                // A closed cash-up can be reported but not cashed up again, so only the report
                // button is enabled here.
                ReportButton.Enabled = ExcludeCheckBox.Visible = DisplayGroupBox.Visible = TransactionListView.Visible = true;

				BackButton.Visible = true;
			}
		}

		/// <summary>
		/// For a consolidated number this returns the user recorded on the link row. Otherwise it
		/// returns a user on the cash-up's transactions. It returns -1 if none is found.
		/// </summary>
		private int getUserID(int pCashUpID, bool consolidated)
		{
			int result = -1;
			string sql = "";
			
			// -1 comes back without a connection, so callers must cope with a missing user.
			if (!SdlDB.Active) return result;

			try
			{
				// Consolidated numbers live in SxConsCashup, plain ones only on the transaction
				// rows.
				if (consolidated)
					sql = "SELECT CashUp_UserID FROM SxConsCashup WHERE ConsCashUpNumber=" + pCashUpID;
				else
					sql = "SELECT DISTINCT(UserID) FROM SdTransactions WHERE CashUpNumber=" + pCashUpID;

				DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));

				// Only the first row is read. The DISTINCT query has no ORDER BY, so if a cash-up
				// held rows of several users, which user comes back is not fixed.
				if (dt.Rows.Count > 0)
					result = Convert.ToInt32(dt.Rows[0].ItemArray[0]);

				return result;
			}
			catch (System.Exception ex)
			{
				// Errors are wrapped and re-thrown, so a failed lookup stops the caller.
				throw new System.Exception("Could not get user",ex);
			}
		}

		/// <summary>
		/// Offers a cash-up only when the venue asks for the prompt and the user has open active
		/// rows.
		/// </summary>
		public static void doCashUp(int pUserID)
		{
			// Runs without a form instance, so it uses the static filter helper and opens a new
			// form when needed.
			int outs = 0;

			// Zero or negative user IDs are ignored.
			if (pUserID<=0)
				return;

            // The venue's PromptCashup setting turns the prompt off entirely.
            if (!SdlDB.DBServer.GetActiveVenue().PromptCashup)
                return;

            // Counts only Active rows, so reversals waiting for a reversal cash-up do not raise
            // the prompt on their own.
            outs = SdlDB.DBServer.CountRows("SdTransactions", getNewCashupString("WHERE", "", pUserID));

			if (outs > 0)
			{
                // No owner window is passed, so the message box is not tied to a form.
                DialogResult dr = MessageBox.Show(null, SdlResources.getValue("strOutsCashup") +"\n\n" + SdlResources.getValue("strCashupNow"),"Lordalia",MessageBoxButtons.YesNo,MessageBoxIcon.Question);
				if (dr == DialogResult.Yes)
				{
					// The new form runs fixCashupNumbers and opens in single-user mode on this
					// user's open rows.
					SuhCashUp cu = new SuhCashUp(pUserID);

					cu.ShowDialog();
				}
			}
		}

        /// <summary>
        /// With no user given, this checks across all users.
        /// </summary>
        public static bool AnyOutstandingCashups(int pUserID = -1)
        {
            // Counts only Active rows, not reversals. -1 matches every user found in SdUsers.
            return SdlDB.DBServer.CountRows("SdTransactions", getNewCashupString("WHERE", "", pUserID)) > 0;
        }

		private void loadUsers()
		{
			// Without a connection the list is left as it was.
			if (!SdlDB.Active) return;

			// The previous cursor is kept so it can be put back after loading.
			Cursor pc = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;

			UsersListView.BeginUpdate();

			UsersListView.Items.Clear();

			// Lists each user with open rows, using the full name. The NOLOCK hints read without
			// waiting for other writers.
			string sql = "SELECT  SdTransactions.UserID,(SELECT ISNULL(U.Firstname,'') + ' ' + ISNULL(U.Lastname,'') FROM SdUsers U WITH (NOLOCK) WHERE U.UserID = SdTransactions.UserID) FROM SdTransactions WITH (NOLOCK) " + getNewCashupString("WHERE", "SdTransactions", -1) + " GROUP BY SdTransactions.UserID";
            // The query returns one row per user with open rows: column 0 is the user ID and
            // column 1 the first and last name joined by a space, with missing parts treated as
            // empty.
            DataSet ds = SdlDB.DBServer.GetDataSet1(sql);
			// An empty or missing result ends the method here.
			if (ds == null || ds.Tables == null || ds.Tables.Count <= 0) return;
            int userID =0;
			foreach (DataRow dr in ds.Tables[0].Rows)
            {
                userID=	SdlDB.SQLGetId(dr[0]);
                // Rows without a valid user ID are skipped.
                if(userID <= 0)
                {
                    continue;
                }

                ListViewItem lvi = new ListViewItem(SdlDB.SQLGetString(dr[1]).Trim());
                // The Tag holds the user ID that UsersListView_Click, CashUpButton_Click and
                // ConsolidatedButton_Click read back.
                lvi.Tag = userID;

                UsersListView.Items.Add(lvi);
			}

			UsersListView.EndUpdate();
			
			Cursor.Current = pc;
		}

		/// <summary>
		/// Loads closed cash-ups newest first, filtered by the search fields. mIgnore stops reloads
		/// while the search controls are being reset.
		/// </summary>
		private void loadHistory()
		{
			// mIgnore is set while the search controls are reset, so this returns without touching
			// the list.
			if (mIgnore)
				return;

			int cashID = -1;
			int userID = -1;
			// Consolidated number from SxConsCashup; a positive value means the cash-up belongs to
			// a consolidation.
			int consCashID = -1;
			string sql = "";
			string name = "";
			string tmpname = "";


			if (!SdlDB.Active) return;

			Cursor pc = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;

			// LIKE with no wildcards matches only the exact number typed.
			sql = "SELECT DISTINCT(CashUpNumber),DateCashedUp,UserID,(SELECT SxConsCashup.ConsCashUpNumber FROM SxConsCashup (NOLOCK) WHERE SxConsCashup.CashUpNumber=SdTransactions.CashUpNumber) FROM SdTransactions (NOLOCK) WHERE CashUpNumber IS NOT NULL"
				+ (mCashUpSearchID > 0 ? " AND CashUpNumber LIKE '" + SdlDB.SQLSetIdParm(mCashUpSearchID) + "'" : "")
				+ (mUserIDSearch > 0 ? " AND UserID=" + SdlDB.SQLSetIdStr(mUserIDSearch) : "")
				+ " ORDER BY CashUpNumber DESC";

			try
			{

				// The DISTINCT covers number, date, user and consolidated number together, so one
				// cash-up gives one row as long as its rows share one date and one user.
				DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));

				CashupListView.BeginUpdate();
				CashupListView.Items.Clear();


				foreach (DataRow dr in dt.Rows)
				{
					cashID = SdlDB.SQLGetId(dr[0]);
					// Items read like "42 - <date and time>", using DateTime.ToString for the date
					// part.
					name = cashID + " - " + SdlDB.SQLGetDateTime(dr[1]).ToString().Trim();
					// Convert.ToInt32 is used here, so the UserID column must hold a value; a null
					// makes the conversion throw and the catch below wraps it.
					userID = Convert.ToInt32(dr[2]);
					consCashID = SdlDB.SQLGetId(dr[3]);

					if (consCashID > 0)
					{
						// Cash-ups that belong to a consolidation show its number, for example "42
						// - <date> (Consolidated - 3)".
						name += " (Consolidated - " + consCashID + ")";
					}

					tmpname  = "";

					// The name comes from the cached user list; a user not found there leaves the
					// second column empty.
					foreach (SdlUser user in SdlCache.Users)
					{
						if (user.UserID == userID)
						{
							tmpname = SdlCache.DisplayName(user);
							break;
						}
					}

					ListViewItem lvi = new ListViewItem(name);

					lvi.SubItems.Add(tmpname.Trim());

					// The Tag holds the cash-up number, read by CashupListView_Click and
					// ReportButton_Click.
					lvi.Tag = cashID;

					CashupListView.Items.Add(lvi);
				}

				CashupListView.EndUpdate();

			}
			catch (System.Exception ex)
			{
				// Errors are wrapped and re-thrown to the caller.
				throw new System.Exception("Could not load history",ex);
			}

			Cursor.Current = pc;
		}

		/// <summary>
		/// Sums the user's open rows for one category. It returns zero with no connection or with
		/// no positive user ID.
		/// </summary>
		private decimal getTotalUserAmount(int pUserID, SuhCashUp.tranType pType)
		{
			decimal result = decimal.Zero;

			string sql = "";

			if (!SdlDB.Active) return result;

			if (pUserID <= 0) return result;

			try
			{
				// Each case sums the Amount of the user's Active open rows that have the matching
				// ID column set.
				switch (pType)
				{
					case tranType.charges:
                        // getNewCashupString begins with a space, so the text becomes
                        // "SdTransactions WHERE (...)" and the type condition is ANDed after the
                        // closing bracket.
                        sql = "SELECT SUM(Amount) FROM SdTransactions" + getNewCashupString("WHERE", "", pUserID) + " AND ProductID IS NOT NULL";
						break;
					case tranType.levies:
                        sql = "SELECT SUM(Amount) FROM SdTransactions" + getNewCashupString("WHERE", "", pUserID) + " AND LevyID IS NOT NULL";
						break;
						case tranType.payments:
							// Payments include expense types that GetExpensePayments lists as
							// payments, the same split the on-screen list and the reports use.
							sql = "SELECT SUM(Amount) FROM SdTransactions" + getNewCashupString("WHERE", "", pUserID) + " AND (PaymentTypeID IS NOT NULL OR (ExpenseTypeID IS NOT NULL AND ExpenseTypeID IN " + SdlCache.GetExpensePayments() + "))";
							break;
						case tranType.expenses :
                        // Expenses leave out payment-like expense types and commission rows, the
                        // same as in the reports.
                        sql = "SELECT SUM(Amount) FROM SdTransactions" + getNewCashupString("WHERE", "", pUserID) + " AND ExpenseTypeID IS NOT NULL AND ExpenseTypeID NOT IN " + SdlCache.GetExpensePayments() + mExcludeEmployeeCommissionStr ;
						break;
				}


				DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));

				// The SUM gives one row; its value is read through SQLGetDecimal.
				if (dt.Rows.Count > 0)
					result = SdlDB.SQLGetDecimal(dt.Rows[0].ItemArray[0]);
				
				return result;
			}
			catch (System.Exception ex)
			{
				throw new System.Exception("Could not load amount from transaction table",ex);
			}
		}

		/// <summary>
		/// Fills the on-screen list for one user. A positive cash-up number shows that closed
		/// cash-up; otherwise the user's open transactions are shown. With nothing open, the list
		/// is left unchanged.
		/// </summary>
		private void loadTransactions(int pUserID,int pCashUpID)
		{
			// Running row index, passed to each ListViewItem as its image index.
			int row = 0;
			decimal amount = decimal.Zero;
			// Holds expenses, or gratuities when the exclude box is ticked.
			decimal total = decimal.Zero;
			// Sales: product and levy amounts.
			decimal totalP = decimal.Zero;
			// Payments received, including expense types treated as payments.
			decimal totalF = decimal.Zero;
			// Sum of altered transactions.
			decimal totalA = decimal.Zero;
			string sql = "";

			if (!SdlDB.Active) return;

			if (pUserID <= 0) return;
            // For the open view nothing is shown unless the user has at least one Active open row,
            // so a user with only reversals gets no reload.
            if (pCashUpID <= 0)
                if (!(SdlDB.DBServer.CountRows("SdTransactions", getNewCashupString("WHERE", "", pUserID)) > 0)) return;

			Cursor pc = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;

            // A closed cash-up shows its number, date and user in the caption; the open view shows
            // only the user.
            if (pCashUpID > 0)
            {
                //cash up has been to DB so we have user and datetime
                UserLabel.Text = "Cash Up " + pCashUpID + " - " + getCashUpDate(pCashUpID, false).ToShortDateString() + " - " + SdlCache.DisplayName(pUserID);
            }
            else
            {
                UserLabel.Text = "Cash Up " + SdlCache.DisplayName(pUserID);
            }

			// The quantity column is hidden in summary mode by giving it zero width, and the
			// description takes up the space.
			TransactionListView.Columns[hdrQty.Index].Width = (DetailRadioButton.Checked) ? 45 : 0 ;
			TransactionListView.Columns[DescriptionHeader.Index ].Width = (DetailRadioButton.Checked) ? 230 : 275 ;
			// Items are collected here and handed to the list view in one call after every query
			// has run.
			List<ListViewItem> transactionList = new List<ListViewItem>();
			try
			{
				DataTable dt;

					// The exclude option shows only gratuities, then payments and altered
					// transactions.
					if (ExcludeCheckBox.Checked)
				{

					// In detail mode Amount is added as column 3 and the query has no GROUP BY, so
					// each gratuity transaction appears on its own line.
					sql = "SELECT SdTransactions.ExpenseTypeID, SdlExpenseTypes.Name, SdlExpenseTypes.Description" + (DetailRadioButton.Checked ?",SdTransactions.Amount":"") + " FROM SdTransactions "
					+ " INNER JOIN SdlExpenseTypes ON SdlExpenseTypes.ExpenseTypeID=SdTransactions.ExpenseTypeID"
					+ " WHERE SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID IN (" + (int)JalvaVel.LordaliaWCF.Enums.ExpenseTypeConsts.Gratuity + ")";

					// A closed cash-up is matched by number; the open view uses the Active clause
					// for this user.
					if (pCashUpID > 0)
						sql += " AND SdTransactions.CashUpNumber=" + pCashUpID;
					else
						sql += getNewCashupString("AND", "SdTransactions", pUserID);

					if (SummaryRadioButton.Checked)
					{
						sql += " GROUP BY SdTransactions.ExpenseTypeID, SdlExpenseTypes.Name, SdlExpenseTypes.Description";
					}

					dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));

					foreach (DataRow dr in dt.Rows)
					{
						// In summary mode the query is grouped without amounts, so each type's
						// total is looked up separately. In detail mode the amount is read from
						// the row.
						amount = DetailRadioButton.Checked ? SdlDB.SQLGetDecimal(dr[3]) : getTransactionTotal(tranType.expenses,pCashUpID,SdlDB.SQLGetId(dr[0]),pUserID);
						// Column 1 is the type name and column 2 its description.
						ListViewItem lvi = new ListViewItem(SdlDB.SQLGetString(dr[1]).Trim(),row);
						lvi.SubItems.Add(SdlDB.SQLGetString(dr[2]).Trim());
						// Expense-type rows have no quantity, so the quantity cell stays blank.
						lvi.SubItems.Add("");
						lvi.SubItems.Add(amount.ToString("0.00").Trim());
						// Every row is tagged with the user ID.
						lvi.Tag = pUserID;
						lvi.ForeColor = System.Drawing.Color.Orange;


						transactionList.Add(lvi);
						total += amount;
						row ++;
					}

					// The total line is added even when there were no gratuity rows, and then
					// shows 0.00.
					ListViewItem gratuitiesTotalItem = new ListViewItem("Expenses",row);
					gratuitiesTotalItem.SubItems.Add("Total Gratuities");
					gratuitiesTotalItem.SubItems.Add("");
					gratuitiesTotalItem.SubItems.Add(total.ToString("0.00").Trim());

					gratuitiesTotalItem.ForeColor = System.Drawing.Color.White;
					gratuitiesTotalItem.BackColor = System.Drawing.Color.Orange;
					transactionList.Add(gratuitiesTotalItem);
					row ++;
				}
				else
				{
					// Product Charges...

					sql = "SELECT SdlProducts.ProductID, SdlProducts.Name, SdlProducts.Description" + (DetailRadioButton.Checked ?",SdTransactions.Amount,SdTransactions.Quantity":"") + " FROM SdTransactions "
					+ " INNER JOIN SdlProducts ON SdlProducts.ProductID=SdTransactions.ProductID"
					+ " WHERE SdTransactions.ProductID IS NOT NULL";
					

					// The closed-or-open choice is the same as in the gratuity query.
					if (pCashUpID > 0)
					{
						sql += " AND SdTransactions.CashUpNumber=" + pCashUpID;
					}
					else
					{


						sql += getNewCashupString("AND", "SdTransactions", pUserID);
					}



					// Summary mode groups by product, so each product appears once and its amount
					// comes from getTransactionTotal.
					if (SummaryRadioButton.Checked)
					{
						sql += " GROUP BY SdlProducts.ProductID, SdlProducts.Name, SdlProducts.Description";
					}

					dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));

					foreach (DataRow dr in dt.Rows)
					{
						// Detail mode reads Amount from column 3; summary mode asks
						// getTransactionTotal, which applies the same cash-up or open-row filter
						// for this product.
						amount = DetailRadioButton.Checked ? SdlDB.SQLGetDecimal(dr[3]) : getTransactionTotal(tranType.charges,pCashUpID,SdlDB.SQLGetId(dr[0]),pUserID);
						
						ListViewItem lvi = new ListViewItem(SdlDB.SQLGetString(dr[1]).Trim(),row);
						lvi.SubItems.Add(SdlDB.SQLGetString(dr[2]).Trim());
						// Quantity is read from column 4 through SQLGetId, so it shows as a whole
						// number.
						lvi.SubItems.Add(DetailRadioButton.Checked ? SdlDB.SQLGetId(dr[4]).ToString() : "");
						lvi.SubItems.Add(amount.ToString("0.00").Trim());
						lvi.Tag = pUserID;
						lvi.ForeColor = System.Drawing.Color.Green;

						transactionList.Add(lvi);
						// Products and levies both add into totalP, which is shown as Total Sales
						// Made.
						totalP += amount;
						row ++;
					}

					// Levies...

					sql = "SELECT SdlLevies.LevyID, SdlLevies.Name, SdlLevies.Description" + (DetailRadioButton.Checked ? ",SdTransactions.Amount,SdTransactions.Quantity" : "") + " FROM SdTransactions "
					+ " INNER JOIN SdlLevies ON SdlLevies.LevyID=SdTransactions.LevyID"
					+ " WHERE SdTransactions.LevyID IS NOT NULL";
					
					// Same filter pattern as for products.
					if (pCashUpID > 0)
					{
						sql += " AND SdTransactions.CashUpNumber=" + pCashUpID;
					}
					else
					{
						sql += getNewCashupString("AND", "SdTransactions", pUserID);
					}

					if (SummaryRadioButton.Checked)
					{
						sql += " GROUP BY SdlLevies.LevyID, SdlLevies.Name, SdlLevies.Description";
					}


					dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));

					foreach (DataRow dr in dt.Rows)
					{
						amount = DetailRadioButton.Checked ? SdlDB.SQLGetDecimal(dr[3]) : getTransactionTotal(tranType.levies,pCashUpID,SdlDB.SQLGetId(dr[0]),pUserID);
						ListViewItem lvi = new ListViewItem(SdlDB.SQLGetString(dr[1]).Trim(),row);
						lvi.SubItems.Add(SdlDB.SQLGetString(dr[2]).Trim());
						lvi.SubItems.Add(DetailRadioButton.Checked?SdlDB.SQLGetId(dr[4]).ToString():"");
						lvi.SubItems.Add(amount.ToString("0.00").Trim());
						lvi.Tag = pUserID;
						lvi.ForeColor = System.Drawing.Color.Green;

						transactionList.Add(lvi);
						totalP += amount;
						row ++;
					}

					// The sales total line follows the levies and is added even when both lists
					// are empty.
					ListViewItem salesTotalItem = new ListViewItem("Sales",row);
					salesTotalItem.SubItems.Add("Total Sales Made");
					salesTotalItem.SubItems.Add("");
					salesTotalItem.SubItems.Add(totalP.ToString("0.00").Trim());

					salesTotalItem.ForeColor = System.Drawing.Color.White;
					salesTotalItem.BackColor = System.Drawing.Color.Green;
					transactionList.Add(salesTotalItem);
					row ++;


					// Expenses...
					sql = "SELECT SdTransactions.ExpenseTypeID, SdlExpenseTypes.Name, SdlExpenseTypes.Description" + (DetailRadioButton.Checked ?",SdTransactions.Amount":"") + " FROM SdTransactions "
					+ " INNER JOIN SdlExpenseTypes ON SdlExpenseTypes.ExpenseTypeID=SdTransactions.ExpenseTypeID"
					+ " WHERE SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID NOT IN " + SdlCache.GetExpensePayments() + mExcludeEmployeeCommissionStr;

					// Expenses leave out payment-type expenses and commission rows.
					if (pCashUpID > 0)
						sql += " AND SdTransactions.CashUpNumber=" + pCashUpID;
					else
						sql += getNewCashupString("AND", "SdTransactions", pUserID);

					if (SummaryRadioButton.Checked)
					{
						sql += " GROUP BY SdTransactions.ExpenseTypeID, SdlExpenseTypes.Name, SdlExpenseTypes.Description";
					}

					dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));

					foreach (DataRow dr in dt.Rows)
					{
						// total is still zero at this point, because the gratuity branch did not
						// run.
						amount = (DetailRadioButton.Checked ? SdlDB.SQLGetDecimal(dr[3]) : getTransactionTotal(tranType.expenses,pCashUpID,SdlDB.SQLGetId(dr[0]),pUserID));
						ListViewItem lvi = new ListViewItem(SdlDB.SQLGetString(dr[1]).Trim(),row);
						lvi.SubItems.Add(SdlDB.SQLGetString(dr[2]).Trim());
						lvi.SubItems.Add("");
						lvi.SubItems.Add(amount.ToString("0.00").Trim());
						lvi.Tag = pUserID;
						lvi.ForeColor = System.Drawing.Color.Orange;


						transactionList.Add(lvi);
						total += amount;
						row ++;
					}

					ListViewItem expensesTotalItem = new ListViewItem("Expenses",row);
					expensesTotalItem.SubItems.Add("Total Expenses Made");
					expensesTotalItem.SubItems.Add("");
					expensesTotalItem.SubItems.Add(total.ToString("0.00").Trim());

					expensesTotalItem.ForeColor = System.Drawing.Color.White;
					expensesTotalItem.BackColor = System.Drawing.Color.Orange;
					transactionList.Add(expensesTotalItem);
					row ++;
				}

				// The payment list is built in both modes. Rows come from a payment type or from
				// an expense type listed as a payment, with the name taken from whichever lookup
				// matched.
				sql = "SELECT SdTransactions.PaymentTypeID,SdTransactions.ExpenseTypeID, isnull(SdlPaymentTypes.Name,SdlExpenseTypes.Name), isnull(SdlPaymentTypes.Description,SdlExpenseTypes.Description) FROM SdTransactions "
				+ " LEFT JOIN SdlPaymentTypes ON SdlPaymentTypes.PaymentTypeID=SdTransactions.PaymentTypeID"
				+ " LEFT JOIN SdlExpenseTypes ON SdlExpenseTypes.ExpenseTypeID=SdTransactions.ExpenseTypeID"
				+ " WHERE (SdTransactions.PaymentTypeID IS NOT NULL OR (SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID IN " + SdlCache.GetExpensePayments() + "))";
				

				// The same closed-or-open choice again.
				if (pCashUpID > 0)
				{
					sql += " AND SdTransactions.CashUpNumber=" + pCashUpID;
				}
				else
				{
					sql += getNewCashupString("AND", "SdTransactions", pUserID);
				}

				// Payments are always grouped and totalled per type, even in detail mode.
				sql += " GROUP BY SdTransactions.PaymentTypeID, SdlPaymentTypes.Name, SdlPaymentTypes.Description, SdTransactions.ExpenseTypeID, SdlExpenseTypes.Name, SdlExpenseTypes.Description";

				DataTable paymentTypeTotals = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));

				foreach (DataRow dr in paymentTypeTotals.Rows)
				{
					// Payment rows carry a PaymentTypeID; expense-type payments carry only an
					// ExpenseTypeID, so pID decides which total is asked for.
					int pID = SdlDB.SQLGetId(dr[0]);
					int eID = SdlDB.SQLGetId(dr[1]);
					if (pID>0)
						amount = getTransactionTotal(tranType.payments,pCashUpID,pID,pUserID);
					else
						amount = getTransactionTotal(tranType.expenses,pCashUpID,eID,pUserID);

					// ISNULL in the query gave the payment name when there is one, otherwise the
					// expense name.
					ListViewItem lvi = new ListViewItem(SdlDB.SQLGetString(dr[2]).Trim(),row);
					lvi.SubItems.Add(SdlDB.SQLGetString(dr[3]).Trim());
					lvi.SubItems.Add("");  
					lvi.SubItems.Add(amount.ToString("0.00").Trim());
					lvi.Tag = pUserID;
					lvi.ForeColor = System.Drawing.Color.Blue;


					transactionList.Add(lvi);
					// Every payment amount adds into totalF, shown as Total Payments Received.
					totalF += amount;
					row ++;
				}

				ListViewItem paymentsTotalItem = new ListViewItem("Payments",row);
				paymentsTotalItem.SubItems.Add("Total Payments Received");
				paymentsTotalItem.SubItems.Add("");
				paymentsTotalItem.SubItems.Add(totalF.ToString("0.00").Trim());

				paymentsTotalItem.ForeColor = System.Drawing.Color.White;
				paymentsTotalItem.BackColor = System.Drawing.Color.Blue;
				transactionList.Add(paymentsTotalItem);
				row ++;

				// Altered Transactions by User

				sql = "SELECT SUM(SdTransactions.Amount) FROM SdTransactions";
					
				// For a closed cash-up the altered rows are those whose Reversed_CashUpNumber is
				// this number, with no user condition.
				if (pCashUpID > 0)
				{
					sql += " WHERE SdTransactions.Reversed_CashUpNumber = " + pCashUpID;
				}
				else
				{
					// For the open view the Reversals part of the clause picks this user's
					// cancelled rows that were already cashed up and are not yet in a reversal
					// cash-up.
					sql += getNewCashupString("WHERE", "SdTransactions", pUserID, SuhCashUp.TranType.Reversals);
				}
                // In exclude mode only altered payment rows are counted.
                if (ExcludeCheckBox.Checked) sql += " AND SdTransactions.PaymentTypeID IS NOT NULL";

				dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));

				foreach (DataRow dr in dt.Rows)
				{
					// The SUM value is read from its single row.
					amount = SdlDB.SQLGetDecimal(dr[0]);
					// The SUM gives one row. A zero total is not listed, but the total line is
					// always added.
					if (amount != decimal.Zero)
					{
						ListViewItem lvi = new ListViewItem("Altered Transactions",row);
						lvi.SubItems.Add("");
						lvi.SubItems.Add("");  
						lvi.SubItems.Add(amount.ToString("0.00").Trim());
						lvi.Tag = pUserID;
						lvi.ForeColor = System.Drawing.Color.Red;

						transactionList.Add(lvi);
						totalA += amount;
						row ++;
					}
				}

				// The altered total line is the last item in the list.
				ListViewItem alteredTotalItem = new ListViewItem("Altered Transactions" ,row);
				alteredTotalItem.SubItems.Add("Total Altered Transactions");
				alteredTotalItem.SubItems.Add("");
				alteredTotalItem.SubItems.Add(totalA.ToString("0.00").Trim());

				alteredTotalItem.ForeColor = System.Drawing.Color.White;
				alteredTotalItem.BackColor = System.Drawing.Color.Red;
				transactionList.Add(alteredTotalItem);
				row ++;

			}
			catch (System.Exception exp)
			{
				throw new System.Exception("Could not load transactions",exp);
			}
			// Rows are built first and swapped in at the end, so an exception leaves the previous
			// list on screen.
			TransactionListView.BeginUpdate();
			// The old items are removed only now, after every query has run.
			TransactionListView.Items.Clear();
			TransactionListView.Items.AddRange(transactionList.ToArray());

			TransactionListView.EndUpdate();
			
			Cursor.Current = pc;
		}

		/// <summary>
		/// Sums one product, levy, payment, expense or forex type for a closed cash-up, or for the
		/// user's open rows. The forex case sums ForexAmount.
		/// </summary>
		private decimal getTransactionTotal(tranType pType,int pCashUpID,int pTypeID,int pUserID)
		{
			string sql = "";
			decimal amount = decimal.Zero;

			// Zero comes back without a connection, so a summary line then shows 0.00.
			if (!SdlDB.Active)
				return decimal.Zero;

			// pTypeID is placed straight into the query as the ID to match.
			switch (pType)
			{
				case tranType.charges:
					sql = "SELECT sum(SdTransactions.Amount) FROM SdTransactions WHERE SdTransactions.ProductID=" + pTypeID;
					break;
				case tranType.levies:
					sql = "SELECT sum(SdTransactions.Amount) FROM SdTransactions WHERE SdTransactions.LevyID=" + pTypeID;
					break;
				case tranType.payments:
					sql = "SELECT sum(SdTransactions.Amount) FROM SdTransactions WHERE SdTransactions.PaymentTypeID=" + pTypeID;
					break;
				case tranType.forex:
					sql = "SELECT sum(SdTransactions.ForexAmount) FROM SdTransactions WHERE SdTransactions.ForexCurrencyID=" + pTypeID;
					break;
				case tranType.expenses:
					sql = "SELECT sum(SdTransactions.Amount) FROM SdTransactions WHERE SdTransactions.ExpenseTypeID=" + pTypeID;
					break;
			}
				
			// A positive cash-up number restricts the sum to that cash-up; otherwise it covers the
			// user's Active open rows.
			if (pCashUpID > 0)
			{
				sql += " AND SdTransactions.CashUpNumber="+pCashUpID;
			}
			else
			{
                sql += getNewCashupString("AND","SdTransactions",pUserID);

			}

			try
			{
				// The SUM gives one row; its value is read through SQLGetDecimal.
				DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));

				if (dt.Rows.Count > 0)
					amount = SdlDB.SQLGetDecimal(dt.Rows[0].ItemArray[0]);
			}
			catch (System.Exception ex)
			{
				// Errors are wrapped and re-thrown to the list loader.
				throw new System.Exception("Could not get cash up transactions",ex);
			}

			return amount;
		}

        /// <summary>
        /// Builds the clause that decides which transactions belong to an open cash-up. The result
        /// starts with pWhere and a leading space, so callers append it straight after a table name
        /// or an existing condition. With pUserID 7 and no table name, Active gives " WHERE
        /// ((UserID = 7 AND CashUpNumber IS NULL AND SdTransactions.Reversed_CashUpNumber IS NULL
        /// AND Cancel_TransactionID IS NULL))".
        /// </summary>
        private static string getNewCashupString(string pWhere, string pTableName, int pUserID, TranType pTranType = TranType.Active)
		{
			// Static so that the static doCashUp(int) and AnyOutstandingCashups can use it. pWhere
			// is WHERE when the clause starts the conditions and AND when it follows others.
			string sql = " " + pWhere + " (";

			// A positive user ID limits the clause to that user. Zero or a negative ID matches
			// every user that exists in SdUsers.
			if (pUserID > 0)
			{
				// First part of the where clause is the active transactions of the user, second part the reversals made by the user
                if (pTranType == TranType.All || pTranType == TranType.Active) sql += "(" + (string.IsNullOrEmpty(pTableName) ? "" : pTableName + ".") + "UserID = " + pUserID + " AND " + (string.IsNullOrEmpty(pTableName) ? "" : pTableName + ".") + "CashUpNumber IS NULL AND SdTransactions.Reversed_CashUpNumber IS NULL AND " + (string.IsNullOrEmpty(pTableName) ? "" : pTableName + ".") + "Cancel_TransactionID IS NULL)";
                // With TranType.All the active part and the reversal part are joined by OR inside
                // the outer brackets. That keeps a caller's following AND applied to both parts.
                if (pTranType == TranType.All) sql += " OR ";
                // Reversals are rows this user changed that were already cashed up, are cancelled,
                // and have not yet been put into a reversal cash-up. They are found through
                // Change_UserID, not UserID.
                if (pTranType == TranType.All || pTranType == TranType.Reversals) sql += "(" + (string.IsNullOrEmpty(pTableName) ? "" : pTableName + ".") + "Change_UserID = " + pUserID + " AND " + (string.IsNullOrEmpty(pTableName) ? "" : pTableName + ".") + "CashUpNumber IS NOT NULL AND SdTransactions.Reversed_CashUpNumber IS NULL AND " + (string.IsNullOrEmpty(pTableName) ? "" : pTableName + ".") + "Cancel_TransactionID IS NOT NULL)";
			}
			else
			{
                // With no positive user, the user test becomes membership in SdUsers, so rows
                // whose UserID is not in SdUsers are left out.
                if (pTranType == TranType.All || pTranType == TranType.Active) sql += "(" + (string.IsNullOrEmpty(pTableName) ? "" : pTableName + ".") + "UserID IN (SELECT U2.UserID FROM SdUsers U2 WITH (NOLOCK)) AND " + (string.IsNullOrEmpty(pTableName) ? "" : pTableName + ".") + "CashUpNumber IS NULL AND SdTransactions.Reversed_CashUpNumber IS NULL AND " + (string.IsNullOrEmpty(pTableName) ? "" : pTableName + ".") + "Cancel_TransactionID IS NULL)";
                if (pTranType == TranType.All) sql += " OR ";
				// The reversal part for all users tests Change_UserID against SdUsers in the same
				// way.
				if (pTranType == TranType.All || pTranType == TranType.Reversals) sql += "(" + (string.IsNullOrEmpty(pTableName) ? "" : pTableName + ".")+ "Change_UserID IN (SELECT U2.UserID FROM SdUsers U2 WITH (NOLOCK)) AND " + (string.IsNullOrEmpty(pTableName) ? "" : pTableName + ".") + "CashUpNumber IS NOT NULL AND SdTransactions.Reversed_CashUpNumber IS NULL AND " + (string.IsNullOrEmpty(pTableName) ? "" : pTableName + ".") + "Cancel_TransactionID IS NOT NULL)";
			}

			// Reversed_CashUpNumber is always qualified with SdTransactions, whatever pTableName
			// is. Any query that uses this clause must therefore have SdTransactions in scope
			// under that name.
			sql += ")";

			// Example with TranType.All, user 7 and AND: " AND ((UserID = 7 AND ...
			// Cancel_TransactionID IS NULL) OR (Change_UserID = 7 AND ... Cancel_TransactionID IS
			// NOT NULL))".
			return sql;
		}

		/// <summary>
		/// Closes one user's shift. It stamps a new cash-up number and date on all of the user's
		/// active rows, and stamps the same number as Reversed_CashUpNumber on the reversals the
		/// user made. When the user has float control, it also records the float and the cash on
		/// hand. Returns false if the user cancels, if nothing is outstanding, or on any error.
		/// </summary>
		private bool doCashUp(int pUserID, out int pCashUpID)
		{
			bool result = false;
			// The out value is set first, so callers see -1 on every early return.
			pCashUpID = -1;

			if (!SdlDB.Active) return result;
			if (pUserID <= 0) return result;

			// pCashUpID was set to -1 just above, so this count always runs. Nothing is numbered
			// unless at least one active row is outstanding.
			if (pCashUpID <= 0)
                if (!(SdlDB.DBServer.CountRows("SdTransactions", getNewCashupString("WHERE", "", pUserID)) > 0)) return result;

			try
			{
                // we have the userid, so get the user first before carrying on
                //
                SdlUser user = SdlCache.GetUserFromUserID(pUserID);
                // Decides whether stamping goes ahead; it starts true and only the cash-on-hand
                // dialog can turn it false.
                bool cashup = true;
                // Declared cash on hand, stored in SXCashUps.Total; stays zero for users without
                // float control.
                decimal totalCashOnHand = 0;


                // A float-controlled user must declare cash on hand first. Cancelling that dialog
                // abandons the cash-up before any number is taken.
                if (user.FloatControl)
                {
                    cashup = false;
                    SulCashOnHand coh = new SulCashOnHand(SdlCache.DisplayName(user));
                    // TopMost keeps the dialog in front of other windows while the cash is
                    // counted.
                    coh.TopMost = true;
                    coh.ShowDialog();

                    cashup = coh.Result == System.Windows.Forms.DialogResult.OK;
                    // The values are read before Dispose below.
                    totalCashOnHand = coh.TotalCashOnHand;
                    coh.Dispose();

                }

                // Re-enables the button so the user can try again after cancelling the
                // cash-on-hand dialog.
                if (!cashup)
                {
                    CashUpButton.Enabled = true;

                    return result;      // Return false if user cancels
                }

                // Turned off again once stamping is certain, so a second cash-up cannot start from
                // this button.
                CashUpButton.Enabled = false;

				string sql = "";

                // The number is MAX(CashUpNumber) + 1, read before the UPDATE. No lock is taken
                // between the read and the write.
                pCashUpID = getNewID();

                // DBParam is a struct, since the local is used without new, so each Add copies the
                // current values and the same local can be filled again for the next parameter.
                List<DBParam> lParams = new List<DBParam>();
                DBParam lParam;
                lParam.Name = "@CashUpNumber";
                lParam.DBType = SqlDbType.Int;
                lParam.Value = pCashUpID;
                lParams.Add(lParam);

                lParam.Name = "@DateCashedUp";
                lParam.DBType = SqlDbType.DateTime;
                // DateTime.Now is read once, so every row the first UPDATE stamps gets the same
                // DateCashedUp. fixCashupNumbers treats one date as one cash-up, and
                // saveEmpCommTrans copies the date from a stamped row.
                lParam.Value = DateTime.Now;
                lParams.Add(lParam);

                lParam.Name = "@FloatReceived";
                lParam.DBType = SqlDbType.Decimal;
                // A negative float amount is stored as 0, so the SXCashUps row never holds a
                // negative float.
                lParam.Value = (user.FloatAmount < 0 ? 0 : user.FloatAmount);
                lParams.Add(lParam);

                lParam.Name = "@Total";
                lParam.DBType = SqlDbType.Decimal;
                // For users without float control this stays 0 and is sent but not used, because
                // no INSERT is added for them.
                lParam.Value = totalCashOnHand;
                lParams.Add(lParam);

                // The active rows are updated first. They all have Cancel_TransactionID NULL, so
                // the reversal UPDATE that follows, which needs Cancel_TransactionID NOT NULL and
                // CashUpNumber NOT NULL, cannot pick them up as well.
                sql = "UPDATE SdTransactions SET CashUpNumber=@CashUpNumber,DateCashedUp=@DateCashedUp" + getNewCashupString("WHERE", "", user.UserID) + ";";

                // Reversals made by this user get the same number in Reversed_CashUpNumber; their
                // own CashUpNumber is left as it was.
                sql += " UPDATE SdTransactions SET Reversed_CashUpNumber=@CashUpNumber" + getNewCashupString("WHERE", "", user.UserID, TranType.Reversals) + ";";

                // The SXCashUps row is written only for float-controlled users.
                // getCashupFloatAmounts returns false for other users' cash-ups.
                if (user.FloatControl) sql += " INSERT INTO SXCashUps ( LinkID, CashUpNumber, FloatReceived, Total ) VALUES ( " + SdlDB.DBServer.GetnextValueSequence("SXCashUps") + ", @CashUpNumber, @FloatReceived, @Total);";

				// All statements go to the server in one call with the shared parameters.
				int rows = SdlDB.DBServer.SetDataSet2(sql, lParams);

                // Setting FloatAmount to -1 marks the float as handed back, so the next shift
                // starts without one.
                if (user.FloatControl)
                {
                    // The cash up was cleared so, reset the users float amount ( ie: remove the floater )
                    user.FloatAmount = -1;
                    // The changed user, with its float reset, is saved through the server.
                    SdlDB.DBServer.SaveUser(ref user);
                }


				// Success means at least one row was affected by the combined batch.
				result = rows > 0;

                // Commission expense rows are created only after a successful cash-up, and
                // saveEmpCommTrans pulls them into this same cash-up number.
                if (result)
                    saveEmpCommTrans(pCashUpID, user);
			}
			catch (System.Exception ex)
			{
				// On error the log gets the details and the user a message. The result stays
				// false, though pCashUpID may already hold the new number.
				SdlDB.WriteLog(ex, SdlDB.LogType.Cash);
				MessageBox.Show(this, "Could not complete the cash up for " + SdlCache.GetUserFirstLastName(pUserID) + ".\n" + ex.Message, "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			// True only when the batch reported changed rows and no error occurred.
			return result;
		}

		/// <summary>
		/// Returns false when no float row exists, which happens when the user had no float
		/// control.
		/// </summary>
		private bool getCashupFloatAmounts(int pCashUpNumber, out decimal pFloatAmount, out decimal pCashOnHandTotal)
		{
			bool result = false;
			string sql = "";

            // Both outputs are zero unless a row is found.
            pFloatAmount = pCashOnHandTotal = 0;

			if (!SdlDB.Active) return result;

			try
			{
                // One row per float-controlled cash-up, written by doCashUp.
                sql = "SELECT FloatReceived, Total FROM SXCashUps (NOLOCK) WHERE CashUpNumber=" + pCashUpNumber;

				DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));

				// The first row is used if more than one exists.
				if (dt.Rows.Count > 0)
				{
                    pFloatAmount = SdlDB.SQLGetDecimal(dt.Rows[0].ItemArray[0]);
                    pCashOnHandTotal = SdlDB.SQLGetDecimal(dt.Rows[0].ItemArray[1]);
                    result = true;
				}
			}
			catch (System.Exception ex)
			{
				// Errors are wrapped and re-thrown to the caller.
				throw new System.Exception("Could not set cashup numbers",ex);
			}

			return result;
		}

		/// <summary>
		/// Returns MAX(CashUpNumber) + 1; for example a maximum of 41 gives 42. If there is no
		/// database connection, or the result is zero or negative, it returns 1.
		/// </summary>
		private int getNewID()
		{
			// The number used when there is no connection.
			int lastid = 1;
			string sql = "";

			if (!SdlDB.Active) return lastid;

			// Get the last cash up number
			try
			{
				// The highest CashUpNumber in the table; Reversed_CashUpNumber is not looked at.
				sql = "SELECT MAX(CashUpNumber) FROM SdTransactions";

				DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));

				if (dt.Rows.Count > 0)
				{
					lastid = SdlDB.SQLGetId(dt.Rows[0].ItemArray[0]);

					// Adds one to the highest number found.
					lastid++;
				}
			}
			catch (System.Exception ex)
			{
				throw new System.Exception("Could not set cashup numbers",ex);
			}

			// Keeps the result at 1 or above, so numbering starts at 1.
			if (lastid <= 0)
				lastid = 1;

			return lastid;
		}

		/// <summary>
		/// Works the same way as getNewID, for consolidated numbers in SxConsCashup.
		/// </summary>
		private int getNewConsID()
		{
			int lastid = 1;
			string sql = "";

			if (!SdlDB.Active) return lastid;

			// Get the last consolidated cash up number
			try
			{
				// SxConsCashup holds one row per linked cash-up, so the same consolidated number
				// appears on several rows and MAX still finds the highest.
				sql = "SELECT MAX(ConsCashUpNumber) FROM SxConsCashup";

				DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));

				if (dt.Rows.Count > 0)
				{
					lastid = SdlDB.SQLGetId(dt.Rows[0].ItemArray[0]);

					lastid++;
				}
			}
			catch (System.Exception ex)
			{
				// Wrapped and re-thrown; ConsolidatedButton_Click has no catch of its own.
				throw new System.Exception("Could not get cashup numbers",ex);
			}

			if (lastid <= 0)
				lastid = 1;

			return lastid;
		}

		/// <summary>
		/// Falls back to the current time when the cash-up has no row.
		/// </summary>
		private DateTime getCashUpDate(int pCashUpID,bool consolidated)
		{
			// The value used when there is no row or no connection; callers show it as the cash-up
			// date.
			DateTime result = DateTime.Now;
			string sql = "";

			if (!SdlDB.Active) return result;

			try
			{
				if (consolidated)
				{
					// The consolidation date is the single DateTime ConsolidatedButton_Click took
					// and wrote on every link row.
					sql = "SELECT DateCashedUp FROM SxConsCashup WHERE ConsCashUpNumber=" + pCashUpID;
				}
				else
				{
					// DISTINCT gives one row when all rows share the DateCashedUp set by doCashUp;
					// only the first row is read.
					sql = "SELECT DISTINCT(DateCashedUp) FROM SdTransactions WHERE CashUpNumber=" + pCashUpID;
				}

				DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));

				if (dt.Rows.Count > 0)
					result = SdlDB.SQLGetDateTime(dt.Rows[0].ItemArray[0]);
				
				return result;
			}
			catch (System.Exception ex)
			{
				// Wrapped and re-thrown.
				throw new System.Exception("Could not get date",ex);
			}
		}

		private void HistoryCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			// Rebuilds the screen for the new checkbox state; also reached when CashUpButton_Click
			// ticks the box.
			doMainScreen();
		}

		/// <summary>
		/// Switches between the history list and the user list, and resets the buttons that need a
		/// selection.
		/// </summary>
		private void doMainScreen( )
		{
			if (HistoryCheckBox.Checked)
			{

				// The user filter is refilled before history is loaded; it raises mIgnore itself
				// while it works.
				loadSearchUserComboBox();
				// Uses the current search values, which persist between visits to the history
				// view.
				loadHistory();
				TransactionListView.Visible = UsersListView.Visible = this.ConsolidatedButton.Enabled = false;
				CashupListView.Visible = this.SearchGroupBox.Visible = true;

				UserLabel.Text="History Cash Ups";
			}
			else
			{
				// The user list is reloaded, so users cashed up meanwhile drop out of it.
				loadUsers();
				UsersListView.Visible = true;
				CashupListView.Visible = TransactionListView.Visible = false;
                if (UsersListView.Items.Count > 0)
				{
					ConsolidatedButton.Enabled = true;
				}
				
				UserLabel.Text="Cash up Employees";

				SearchGroupBox.Visible = false;
			}

            // The display and exclude options belong to the transaction view, and the cash-up and
            // report buttons need a fresh selection, so they are reset in both branches.
            DisplayGroupBox.Visible = ExcludeCheckBox.Visible = CashUpButton.Enabled = false;
			BackButton.Visible = false;

			ReportButton.Enabled = false;
		}

        /// <summary>
        /// Fills the user filter with an ALL entry and every cached user. mIgnore keeps control
        /// events from reloading history while the items change.
        /// </summary>
        private void loadSearchUserComboBox()
        {
            mIgnore = true;

            UserComboBox.BeginUpdate();
            UserComboBox.Items.Clear();

            // ComboStruct is a struct filled field by field; each Add stores a copy, so the local
            // can be reused for every entry.
            SdlCache.ComboStruct mCombo;
            mCombo.mID = -1;
            mCombo.mDesc = " < ALL > ";
            // ID -1 stands for no user filter.
            UserComboBox.Items.Add(mCombo);

            foreach (SdlUser user in SdlCache.Users)
                {
                    mCombo.mID = user.UserID;
                    mCombo.mDesc = user.Firstname + " " + user.Lastname;
                    UserComboBox.Items.Add(mCombo);
            }

            UserComboBox.EndUpdate();
            // Sets the box's text to the ALL description.
            UserComboBox.Text = " < ALL > ";

            // Change events raised after this point reload history again.
            mIgnore = false;
        }

		/// <summary>
		/// Chooses between the consolidated, summary and detailed report, then shows it in the
		/// format picked on screen.
		/// </summary>
		private void runReport(int pUserID, int pCashUpID, bool askReport)
		{
            bool printsummary = false ;
            bool docons = false;

			// Nothing is produced without a connection or without a positive user.
			if (!SdlDB.Active) return;

			if (pUserID <= 0) return;

			// A cash-up that appears in any SxConsCashup link can be reported as part of its
			// consolidation.
			if (isConsolidatedCashup(pCashUpID))
			{
				// With askReport false, a cash-up that belongs to a consolidation is always
				// reported as consolidated.
				if (askReport)
				{
                    DialogResult dr = MessageBox.Show(null, SdlResources.getValue("strConsolidateRep"), "Lordalia", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
					if (dr == DialogResult.Yes)
					{
						docons = true;
					}
				}
				else
				{
					docons = true;
				}

			}

			// The summary question is asked only when a consolidated report is not being produced.
			if (!docons)
			{
				// Yes gives the summary spreadsheet, No the detailed one.
				DialogResult dt = MessageBox.Show(null, SdlResources.getValue("strSummariseRep"), "Lordalia", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if (dt == DialogResult.Yes)
				{
					printsummary = true;
				}
			}

			// The wait cursor covers building and showing the report.
			Cursor pc = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;

			// The output format is a static setting and must be set before the report object is
			// created.
			if (BrowserRadioButton.Checked)
				SulExcelApplication1.mReportFormatType = ReportFormatTypes.HTML;
			else if (CSVRadioButton.Checked)
				SulExcelApplication1.mReportFormatType = ReportFormatTypes.CSV;
			else
				SulExcelApplication1.mReportFormatType = ReportFormatTypes.Excel;


			if (docons)
			{
				// Both the ID and the user are switched to the consolidated cash-up's values. The
				// user is the one recorded when the consolidation was run.
				pCashUpID = getConsCashUpID(pCashUpID);
				// The user comes from the link row, which records the person who ran the
				// consolidation.
				pUserID = getUserID(pCashUpID,true);
                mExcel = new ClosedXML("Consolidated Cash Up " + pCashUpID + " - " + getCashUpDate(pCashUpID, true).ToShortDateString() + " - " + SdlCache.DisplayName(pUserID));
			}
			else
                mExcel = new ClosedXML("Cash Up " + pCashUpID + " - " + getCashUpDate(pCashUpID, false).ToShortDateString() + " - " + SdlCache.DisplayName(pUserID));

			// Summary is chosen only when consolidation was not, so at most one of the three
			// writers runs.
			if(printsummary)
				SummaryReport(pUserID,pCashUpID);
			else if(docons)
				ConsolidatedReport( pCashUpID,  pUserID);
			else
			{
				DetailedReport(pUserID,pCashUpID);

				// Only the detailed report changes the page orientation.
				mExcel.setPageOrientation(true);
			}

			// Shows the finished report in the format chosen above.
			mExcel.showExcel();

			Cursor.Current = pc;
		}

		/// <summary>
		/// Charges section. The ORDER BY sorts by user and product for each caller's filter.
		/// </summary>
		private decimal printCashupCharges(string pCashupWhereStr)
		{
			string selectstr = "";
			string wherestr = "";

			// Becomes column 4 in printCashupDetails: product name and description joined with a
			// dash.
			selectstr = " (SELECT (SdlProducts.Name + ' - ' + SdlProducts.Description) FROM SdlProducts WHERE SdlProducts.ProductID = SdTransactions.ProductID) AS AccProduct , ";

			// pCashupWhereStr starts with AND, so it follows the ProductID test.
			wherestr = " SdTransactions.ProductID IS NOT NULL " + pCashupWhereStr;

			// The GROUP BY includes TransactionID, so each transaction still produces its own row.
			// Grouping is only needed because of the SUM columns.
			wherestr += " GROUP BY SdTransactions.DateCreated, SdTransactions.ReservationID, SdTransactions.DateEffective, SdTransactions.AccountID, SdTransactions.Comments, SdTransactions.UserID, SdTransactions.ProductID, SdTransactions.Cancel_TransactionID, SdTransactions.ForexCurrencyID,SdTransactions.PosTabID,SdTransactions.TransactionID,SdTransactions.ChargedByUserID";
			// Rows are ordered by user, then product.
			wherestr += " ORDER BY SdTransactions.UserID,SdTransactions.ProductID";

			return printCashupDetails(selectstr,wherestr); 
		}

		private decimal printCashupLevies(string pCashupWhereStr)
		{
			string selectstr = "";
			string wherestr = "";

			// Column 4 here is the levy name.
			selectstr = " (SELECT SdlLevies.Name FROM SdlLevies WHERE SdlLevies.LevyID = SdTransactions.LevyID AND SdTransactions.LevyID IS NOT NULL ) AS Levy, ";
			
			wherestr = " SdTransactions.LevyID IS NOT NULL " +  pCashupWhereStr;

			// Same grouping as the charges, with LevyID in place of ProductID.
			wherestr += " GROUP BY SdTransactions.DateCreated, SdTransactions.ReservationID, SdTransactions.DateEffective, SdTransactions.AccountID, SdTransactions.Comments, SdTransactions.UserID, SdTransactions.LevyID, SdTransactions.Cancel_TransactionID, SdTransactions.ForexCurrencyID,SdTransactions.PosTabID,SdTransactions.TransactionID,SdTransactions.ChargedByUserID";
			wherestr += " ORDER BY SdTransactions.UserID,SdTransactions.LevyID";

			return printCashupDetails(selectstr,wherestr ); 
		}

		private decimal printCashupPayments(string pCashupWhereStr)
		{
			string selectstr = "";
			string wherestr = "";

			// Column 4 is the payment type name, or the expense type name for expense-type
			// payments.
			selectstr = "isnull((SELECT SdlPaymentTypes.Name FROM SdlPaymentTypes WHERE SdlPaymentTypes.PaymentTypeID = SdTransactions.PaymentTypeID), (SELECT SdlExpenseTypes.Name FROM SdlExpenseTypes WHERE SdlExpenseTypes.ExpenseTypeID = SdTransactions.ExpenseTypeID)) AS Payment, ";
			// Only the payments section adds a bank date column, and only it asks for per-type
			// subtotals.
			string bankDate = ",SdTransactions.BankDate";
			// Payments include expense types listed by GetExpensePayments, matching the on-screen
			// list.
			wherestr = " (SdTransactions.PaymentTypeID IS NOT NULL OR (SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID IN " + SdlCache.GetExpensePayments() + "))" + pCashupWhereStr;

			wherestr += " GROUP BY SdTransactions.DateCreated, SdTransactions.ReservationID, SdTransactions.DateEffective, SdTransactions.AccountID, SdTransactions.Comments, SdTransactions.UserID, SdTransactions.PaymentTypeID, SdTransactions.ExpenseTypeID, SdTransactions.Cancel_TransactionID, SdTransactions.ForexCurrencyID,SdTransactions.PosTabID,SdTransactions.TransactionID,SdTransactions.BankDate,SdTransactions.ChargedByUserID";
			// The ordering keeps rows of one type together, which the subtotal logic in
			// printCashupDetails depends on.
			wherestr += " ORDER BY SdTransactions.UserID,SdTransactions.PaymentTypeID,SdTransactions.ExpenseTypeID";
			// pIsPayment true turns on the per-type subtotals, and the bank date column is
			// appended to the select list.
			return printCashupDetails(selectstr,wherestr,true,bankDate,false);
		}

		private decimal printCashupExpenses(string pCashupWhereStr)
		{
			string selectstr = "";
			string wherestr = "";

			selectstr = "(SELECT SdlExpenseTypes.Name FROM SdlExpenseTypes WHERE SdlExpenseTypes.ExpenseTypeID = SdTransactions.ExpenseTypeID) As Expense, ";

			// Payment-type expenses and commission rows are left out.
			wherestr = " SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID NOT IN " + SdlCache.GetExpensePayments() + mExcludeEmployeeCommissionStr + pCashupWhereStr;
			
			wherestr += " GROUP BY SdTransactions.DateCreated, SdTransactions.ReservationID, SdTransactions.DateEffective, SdTransactions.AccountID, SdTransactions.Comments, SdTransactions.UserID, SdTransactions.ExpenseTypeID, SdTransactions.Cancel_TransactionID, SdTransactions.ForexCurrencyID,SdTransactions.PosTabID,SdTransactions.TransactionID,SdTransactions.ChargedByUserID";
			wherestr += " ORDER BY SdTransactions.UserID,SdTransactions.ExpenseTypeID";
			return printCashupDetails(selectstr,wherestr);
		}

		private decimal printCashupAltered(int pUserID, int pCashUpID)
		{
			string selectstr = "";
			string wherestr = "";

            // Column 4 is the change reason.
            selectstr = "SdTransactions.ChangeReason,";

            // ok so we have a cash up, query the contents of the cashup, with the reversed cashup and determine if any of the contents has actually been reversed.
            wherestr = " SdTransactions.Cancel_TransactionID IS NOT NULL AND SdTransactions.Reversed_CashUpNumber = " + pCashUpID + " AND SdTransactions.Change_UserID = " + pUserID ;
            // There is no ORDER BY, so rows come in whatever order the server returns them.
            wherestr += " GROUP BY SdTransactions.DateCreated,SdTransactions.ReservationID,SdTransactions.AccountID,SdTransactions.Comments,SdTransactions.UserID,SdTransactions.Cancel_TransactionID,SdTransactions.DateEffective,SdTransactions.ForexCurrencyID,SdTransactions.PosTabID,SdTransactions.TransactionID,SdTransactions.ChargedByUserID,SdTransactions.ChangeReason";

			// pReversals true negates each amount, so the returned total is the negated sum.
			return printCashupDetails(selectstr,wherestr,false,"",true);
		}

        /// <summary>
        /// Writes a coloured total in columns 8 and 9, then leaves one blank row.
        /// </summary>
        private void printCashupTotals(string pHeader, decimal pAmount, System.Drawing.Color pColor)
		{
			// Column 8 is Description and column 9 Amount in the layout from printCashupHeader.
			mExcel.setCellValue(mRow,8,pHeader);
			mExcel.setCellValue(mRow,9,pAmount);

			mExcel.setRowFontBold(mRow);
			mExcel.setCellColor(mRow,8,pColor);
			mExcel.setCellColor(mRow,9,pColor);
			mExcel.setCellFontColor(mRow,8,System.Drawing.Color.White);
			mExcel.setCellFontColor(mRow,9,System.Drawing.Color.White);

			// One step for the total row and one for the blank row after it.
			mRow ++;mRow++;
		}


		/// <summary>
		/// Overload for non-payment sections. There are no per-type subtotals and amounts are not
		/// negated.
		/// </summary>
		private decimal printCashupDetails(string pSelectStr, string pWhereStr, string pBankDateStr="")
		{
			// Passes pBankDateStr through, so a bank date column can still be asked for without
			// subtotals.
			return printCashupDetails(pSelectStr, pWhereStr, false, pBankDateStr, false);
		}
		/// <summary>
		/// Writes one spreadsheet row per grouped transaction and returns the sum of the amounts
		/// written. pSelectStr must add exactly one column and end with a comma, because the
		/// columns that follow are read by fixed position.
		/// </summary>
		private decimal printCashupDetails(string pSelectStr, string pWhereStr, bool pIsPayment, string pBankDateStr,bool pReversals=false)
		{
			string user;
            int resid = -1;
            int accid = -1;
            string comm;
            DateTime date = DateTime.Now;
            DateTime effDate = DateTime.Now;
            string bankDate = "";
            decimal amount = decimal.Zero;
            decimal total = decimal.Zero;
            string name = "";
            string guestName = string.Empty;
			string tableName = string.Empty; 
			int invoiceID = -1;
			int forUserID = -1;
            int forExternalReservationID = -1;

			// First spreadsheet row of the current payment group, the start of its SUM formula.
			int start=0;
			// Name of the current payment group; empty before the first row.
			string paymentHead = "";

			string sql = "";


            try
			{
				// Columns: 0 captured date, 1 effective date, 2 reservation, 3 account, 4 the
				// caller's name column, 5 comments, 6 amount, 7 user, 8 cancel ID, 9 forex
				// currency, 10 forex amount, 11 tab name, 12 invoice, 13 charged-by user, 14
				// external reservation. Column 15 holds the bank date only when pBankDateStr is
				// given.
				sql = "SELECT SdTransactions.DateCreated,SdTransactions.DateEffective,SdTransactions.ReservationID,SdTransactions.AccountID," + pSelectStr + "SdTransactions.Comments,SUM(SdTransactions.Amount),SdTransactions.UserID,SdTransactions.Cancel_TransactionID,SdTransactions.ForexCurrencyID,SUM(SdTransactions.ForexAmount),(SELECT Name FROM SdPosTabs WHERE SdPosTabs.PosTabID=SdTransactions.PosTabID),(SELECT TOP 1 InvoiceID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID AND SxInvoiceTransaction.IsCancelled="+SdlDB.SQLBoolean(false) + "), SdTransactions.ChargedByUserID,(SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID)" + pBankDateStr + " FROM SdTransactions WHERE " + pWhereStr;

				// Each section is one query, and its rows are written in the order returned.
				DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));

				foreach (DataRow dr in dt.Rows)
				{
					// Each row starts writing at column 1.
					mCol = 1;

                    // Cleared for every row so a charged-by name does not carry over.
                    guestName = string.Empty;

					date = SdlDB.SQLGetDateTime(dr[0]);
					effDate = SdlDB.SQLGetDateTime(dr[1]);
					resid = SdlDB.SQLGetId(dr[2]);
					accid = SdlDB.SQLGetId(dr[3]);

					name = SdlDB.SQLGetString(dr[4]);
					comm = SdlDB.SQLGetString(dr[5]);
                    // Reversal rows are negated so they show as an undo of the original amount.
                    amount = pReversals ? SdlDB.SQLGetDecimal(dr[6]) * -1 : SdlDB.SQLGetDecimal(dr[6]);
					// Display name of the user who recorded the row.
					user = SdlCache.DisplayName(SdlDB.SQLGetId(dr[7]));
					tableName = SdlDB.SQLGetString(dr[11]);
					invoiceID = SdlDB.SQLGetId(dr[12]);
					// ChargedByUserID; when positive its display name goes into the Original User
					// column.
					forUserID = SdlDB.SQLGetId(dr[13]);

                    forExternalReservationID = SdlDB.SQLGetId(dr[14]);

					// The bank date is read only when the extra column was requested. Otherwise it
					// keeps its last value, which starts empty.
					if (!string.IsNullOrEmpty(pBankDateStr)) bankDate = SdlDB.SQLGetDateTime(dr[15]).ToString("yyyy/MM/dd");

                    if (forUserID > 0)
                    {
                        guestName = SdlCache.DisplayName(forUserID);
                    }


					// Payment rows arrive ordered by type. A change of name closes the previous
					// group with a SUM formula over its rows. For example, rows 10 to 12 holding
					// Cash give "Total Cash" with =Sum(I10:I12) in row 13, then one blank row.
					if (pIsPayment)
					{
						if (name != paymentHead)
						{
							// Not the first group, so the previous group's subtotal is written
							// before the new group starts.
							if (paymentHead != "")
							{
								// Write the total of the previous payment type
								mExcel.setRowFontBold(mRow);
								mExcel.setCellValue(mRow,8,"Total " + paymentHead);
								// Column 9 is the Amount column; the range runs from the group's
								// first row to the row just written.
								mExcel.setCellFormulaA1(mRow,9,"=Sum(" + mExcel.getCellName(start,9) + ":" + mExcel.getCellName(mRow-1,9) + ")");

								mRow ++;mRow++;

								// The next group's formula starts on the first row after the
								// subtotal and its blank row.
								start = mRow;
							}
							else
								start = mRow;

							// The new group name is remembered for its own subtotal later.
							paymentHead = name;
						}
					}

					// Thirteen cells in header order: captured date, effective date, bank date,
					// folio, table, invoice, name, comments, amount, forex amount, guest, user and
					// original user.
					mExcel.setCellValue(mRow,mCol++,date.ToString());
					// Only the date part of the effective date is shown, in the current culture's
					// long date format.
					mExcel.setCellValue(mRow,mCol++,effDate.Date.ToLongDateString());
					mExcel.setCellValue(mRow,mCol++,bankDate);
					// A reservation ID of zero or below leaves the folio cell blank.
					if (resid<=0)
						mExcel.setCellValue(mRow,mCol++,"");
					else
						mExcel.setCellValue(mRow,mCol++,resid.ToString());

					mExcel.setCellValue(mRow,mCol++,tableName.Trim());
					// Only a positive invoice ID from an uncancelled SxInvoiceTransaction link is
					// shown.
					mExcel.setCellValue(mRow,mCol++,((invoiceID > 0) ? invoiceID.ToString() : ""));

					mExcel.setCellValue(mRow,mCol++,name.Trim());
					mExcel.setCellValue(mRow,mCol++,comm);
					// Column 9 receives the amount, already negated for reversals.
					mExcel.setCellValue(mRow,mCol++,amount);
					// A forex amount is written with that currency's symbol. Otherwise the cell is
					// left empty so the columns that follow stay aligned.
					if (SdlDB.SQLGetDecimal(dr[10]) != decimal.Zero)
					{
						// The format is set before the value, using the symbol of the row's forex
						// currency.
						mExcel.setCellFormat(mRow,mCol,mExcel.getCurrencyFormat(SdlCache.GetCurrencySymbol(SdlDB.SQLGetId(dr[9]))));
						mExcel.setCellValue(mRow,mCol++,SdlDB.SQLGetDecimal(dr[10]));
					}
					else
					{
						mExcel.setCellValue(mRow, mCol++, string.Empty);
				}
					string guestn = string.Empty;
					// The guest name comes from the reservation contact, then the external tab
					// reservation (shown as the tab name), then the account. A row with none of
					// these is a casual sale.
					if ((resid <= 0) && (accid <= 0) && (!(forExternalReservationID>0)))
					  guestn = "Casual Sale";
					else
					{

						// A reservation counts only when there is no external tab reservation; an
						// external reservation takes priority over an account.
						if (resid>0 && forExternalReservationID <= 0)
					    {
							guestn = SdlDB.DBServer.GetContactTitleSurname(SdlDB.DBServer.GetContactID(resid));
					    }
						else if (forExternalReservationID > 0)
						{
							guestn = tableName.Trim();
						} 
						else if (accid > 0)
						{
							guestn = SdlDB.DBServer.GetAccountName(accid);
						}
					}

                    // Column 11 is Guest.
                    mExcel.setCellValue(mRow, mCol++, guestn);
					
					mExcel.setCellValue(mRow,mCol++,user);
                    
                    // Column 13 is Original User.
                    mExcel.setCellValue(mRow,mCol++,guestName);

					// Cancelled transactions are shown in red.
					if (SdlDB.SQLGetId(dr[8]) > 0)
						mExcel.setRowFontColor(mRow,System.Drawing.Color.Red);

					// The returned total is the sum of the column 9 values, which for reversals
					// are negated.
					total += amount;
					// Next row; payment subtotals add their own two rows.
					mRow ++;
				}

				// The loop only closes a group when the name changes, so the last payment group
				// gets its subtotal here.
				if (pIsPayment)
				{
					if (paymentHead != "")
					{
						// Write the total of the last payment type
						mExcel.setRowFontBold(mRow);
						mExcel.setCellValue(mRow,8,"Total " + paymentHead);
						mExcel.setCellFormulaA1(mRow,9,"=Sum(" + mExcel.getCellName(start,9) + ":" + mExcel.getCellName(mRow-1,9) + ")");

						mRow ++;mRow++;
					}
				}
			}
			catch (System.Exception exp)
			{
				// Wrapped and re-thrown; rows already written stay in the workbook.
				throw new System.Exception("Could not load cashup transactions",exp);
			}

			
			return total;
		}
		
		/// <summary>
		/// Writes the 13-column header. Amount is column 9, the column printCashupTotals and the
		/// payment subtotals write to.
		/// </summary>
		private void printCashupHeader()
		{
			// Columns start at 1, in the same order printCashupDetails writes its cells.
			mCol = 1;
			mExcel.setCellValue(mRow,mCol++,"Capt Date"); 
            mExcel.setCellValue(mRow, mCol++, "Eff Date");
            mExcel.setCellValue(mRow, mCol++, "Bank Date"); 
            mExcel.setCellValue(mRow, mCol++, "Folio");
            mExcel.setCellValue(mRow, mCol++, "Table");
            mExcel.setCellValue(mRow, mCol++, "Invoice");
            mExcel.setCellValue(mRow, mCol++, "Name");
			mExcel.setCellValue(mRow,mCol++,"Description");

			// The currency format is applied to the whole Amount column before its header is
			// written.
			mExcel.setColFormat(mCol, mExcel.getCurrencyFormat());
			mExcel.setCellValue(mRow,mCol++,"Amount");
			mExcel.setCellValue(mRow,mCol++,"Forex Amount");
            mExcel.setCellValue(mRow, mCol++, "Guest"); 
			mExcel.setCellValue(mRow,mCol++,"User Name");
            mExcel.setCellValue(mRow, mCol++, "Original User"); 

			// The header row is bold.
			mExcel.setRowFontBold(mRow);
            // The column cursor is reset to apply alignments in the same order.
            mCol = 1;
			mExcel.setColAlignment(mCol++,System.Windows.Forms.HorizontalAlignment.Left);			// capt date
			mExcel.setColAlignment(mCol++,System.Windows.Forms.HorizontalAlignment.Left);			// eff date
			mExcel.setColAlignment(mCol++,System.Windows.Forms.HorizontalAlignment.Left);			// bank date
			mExcel.setColAlignment(mCol++,System.Windows.Forms.HorizontalAlignment.Left);			// folio
            mExcel.setColAlignment(mCol++, System.Windows.Forms.HorizontalAlignment.Left);          // table
            mExcel.setColAlignment(mCol++, System.Windows.Forms.HorizontalAlignment.Left);          // invoice
			mExcel.setColAlignment(mCol++,System.Windows.Forms.HorizontalAlignment.Left);			// name
			mExcel.setColAlignment(mCol++,System.Windows.Forms.HorizontalAlignment.Left);			// description
			mExcel.setColAlignment(mCol++,System.Windows.Forms.HorizontalAlignment.Right);			// amount
			mExcel.setColAlignment(mCol++,System.Windows.Forms.HorizontalAlignment.Right);			// forex amount
            mExcel.setColAlignment(mCol++, System.Windows.Forms.HorizontalAlignment.Left);			// guest
            mExcel.setColAlignment(mCol++, System.Windows.Forms.HorizontalAlignment.Left);			// user name
            mExcel.setColAlignment(mCol++, System.Windows.Forms.HorizontalAlignment.Left);			// original user

            // Reset again for the widths.
            mCol = 1;
			mExcel.setColWidth(mCol++,12.25);			// capt date
			mExcel.setColWidth(mCol++,8.25);			// eff date
			mExcel.setColWidth(mCol++,8.25);			// bank date
			mExcel.setColWidth(mCol++,5);			// folio
			mExcel.setColWidth(mCol++,8);			// table
			mExcel.setColWidth(mCol++,6);			// invoice
			mExcel.setColWidth(mCol++,12);			// name
			mExcel.setColWidth(mCol++,12);			// description
            mExcel.setColWidth(mCol++, 10.25);		// amount
            mExcel.setColWidth(mCol++, 10);			// forex amount
			mExcel.setColWidth(mCol++,10);			// guest
			mExcel.setColWidth(mCol++,10);			// user name
			mExcel.setColWidth(mCol++,10);			// original user

			// The first data row follows the header.
			mRow ++;
		}


		/// <summary>
		/// The consolidated report covers every cash-up linked to the consolidated number. If none
		/// are linked, it covers all outstanding transactions.
		/// </summary>
		private void ConsolidatedReport( int pCashUpID, int pUserID)
		{
			string wherestr = "";

			// The plain cash-up numbers linked to this consolidated number.
			List <int> cashids = getConsCashUpIDs(pCashUpID);

			if (cashids.Count > 0)
			{
				string ids = "";

				// Builds "3 ,4 ," for numbers 3 and 4.
				for (int i = 0;i<cashids.Count;i++)
					ids += cashids[i] + " ,";

				// Removes the trailing comma left by the loop. For example "3 ,4 ," becomes "3 ,4
				// ".
				ids = ids.Remove(ids.Length-1,1);

				// The clause starts with AND so it can follow each section's own condition.
				wherestr = " AND SdTransactions.CashUpNumber IN ( " + ids + " ) ";
			}
			else
				wherestr = getNewCashupString("AND", "SdTransactions", -1);
			
			// The header line uses the consolidated number and the consolidation date; mRow
			// continues below it.
			mRow = mExcel.setHeader("Consolidated Cash Up " + pCashUpID + " - " + getCashUpDate(pCashUpID,true).ToShortDateString() + " - " + SdlCache.DisplayName(pUserID));
			printCashupHeader();

			if (!ExcludeCheckBox.Checked)
			{
				// These two filters are exact opposites, so every charge falls in either sales or
				// postings and none is counted twice.
				decimal totSales = printCashupCharges(wherestr + " AND (SdTransactions.ReservationID IS NULL OR SdTransactions.PosTabID IS NULL)");
				printCashupTotals("Total Sales", totSales,System.Drawing.Color.Green);

				// Postings here are charges with both a reservation and a POS tab.
				decimal totPost = printCashupCharges(wherestr + " AND SdTransactions.ReservationID IS NOT NULL AND SdTransactions.PosTabID IS NOT NULL");
				printCashupTotals("Total Postings",totPost,System.Drawing.Color.Green);

				// Levies are not split into sales and postings here.
				decimal totLevy = printCashupLevies(wherestr);
				printCashupTotals("Total Levies",totLevy,System.Drawing.Color.Green);

                // Adds the three section totals just printed.
                printCashupTotals("Sales + Postings + Levies", totSales + totPost + totLevy, System.Drawing.Color.Green);

				// Expenses use the same cash-up filter and leave out payment-type expenses and
				// commissions.
				decimal totExp = printCashupExpenses(wherestr);
				printCashupTotals("Total Expenses",totExp,System.Drawing.Color.Orange);
			}
			// Payments are printed whatever the exclude box says.
			decimal totPay = printCashupPayments(wherestr);
			printCashupTotals("Total Payments",totPay,System.Drawing.Color.Blue);
		}

		/// <summary>
		/// Full transaction listing for one cash-up. With no cash-up number it lists the user's
		/// open transactions instead.
		/// </summary>
		private void DetailedReport ( int pUserID, int pCashUpID)
		{
			string wherestr = "";

            // A positive cash-up restricts every section to that number; otherwise the sections
            // cover the user's Active open rows.
            if (pCashUpID > 0)
                wherestr += " AND SdTransactions.CashUpNumber=" + pCashUpID;
            else
			    wherestr += getNewCashupString("AND","SdTransactions",pUserID);

			// The title uses getCashUpDate, which gives the current time when no row carries the
			// number.
			mRow = mExcel.setHeader("Cash Up " + pCashUpID + " - " + getCashUpDate(pCashUpID,false).ToShortDateString() + " - " + SdlCache.DisplayName(pUserID));

            // Browser output gets an explicit user line, because the header alone names the user
            // there.
            if (SulExcelApplication1.mReportFormatType == ReportFormatTypes.HTML)
            {
                mExcel.setCellValue(mRow, 1, "User: " + SdlCache.GetUserFirstLastName(pUserID));
                mRow++;
            }

			// Column headings go below the title and the optional user line.
			printCashupHeader();

			if (!ExcludeCheckBox.Checked)
			{
                // Each section gets a bold heading row before its rows.
                mExcel.setCellValue(mRow, 1, "Sales");
                mExcel.setRowFontBold(mRow);
                mRow++;

				// Sales here are charges not attached to any reservation or account, whether
				// posted directly or through the tab.
				decimal totSales = printCashupCharges(wherestr + " AND (SdTransactions.PosTabID IS NULL OR (SdTransactions.PosTabID IS NOT NULL AND SdTransactions.ReservationID IS NULL AND ((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NULL) AND (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NULL) AND SdTransactions.AccountID IS NULL)))");
				printCashupTotals("Total Sales",totSales,System.Drawing.Color.Green);

				decimal totPost = 0;
                // The posting sections depend on which applications may be run. Postings are still
                // added into the Sales + Postings + Levies total when their own total line is not
                // printed.
                if (!(!SdlDB.DBServer.MayExecuteApp(2) && !SdlDB.DBServer.MayExecuteApp(128)) || SdlDB.DBServer.MayExecuteApp(2048))
                {
                    // Charges posted to an account, through the tab's external account or through
                    // an account on a tab row with no reservation.
                    decimal totPostA = printCashupCharges(wherestr + " AND (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NOT NULL) OR (SdTransactions.PosTabID IS NOT NULL AND SdTransactions.AccountID IS NOT NULL AND SdTransactions.ReservationID IS NULL))");
                    // Set when either posting total is not zero.
                    bool hasRes = false;
                    if (totPostA != decimal.Zero)
                    {
                        printCashupTotals("Total Posted to Accounts", totPostA, System.Drawing.Color.Green);
                        hasRes = true;
                    }

                    decimal totPostR = decimal.Zero;
                    // Charges posted to a reservation, through the tab's external reservation or a
                    // reservation on a tab row.
                    totPostR = printCashupCharges(wherestr + " AND (((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NOT NULL) OR (SdTransactions.PosTabID IS NOT NULL AND SdTransactions.ReservationID IS NOT NULL))");
                    if (totPostR != decimal.Zero)
                    {
                        printCashupTotals("Total Posted to Reservations", totPostR, System.Drawing.Color.Green);
                        hasRes = true;
                    }
                    // The combined Total Postings line is printed only when something was posted
                    // and both permission conditions hold.
                    if (hasRes && (SdlDB.DBServer.MayExecuteApp(2048) && (SdlDB.DBServer.MayExecuteApp(128) || SdlDB.DBServer.MayExecuteApp(2))))
                    {
                        totPost =  totPostA + totPostR;
                        printCashupTotals("Total Postings", totPost, System.Drawing.Color.Green);
                    }
                    else
                        totPost = totPostA + totPostR;
                }

                mExcel.setCellValue(mRow, 1, "Levies");
                mExcel.setRowFontBold(mRow);
                mRow++;
				// Levies are listed in full, without the sales and posting split used for charges.
				decimal totLevy = printCashupLevies(wherestr);
				printCashupTotals("Total Levies",totLevy,System.Drawing.Color.Green);

				// totPost is zero when the posting block above was skipped.
				printCashupTotals("Sales + Postings + Levies", totSales + totPost + totLevy, System.Drawing.Color.Green);

                mExcel.setCellValue(mRow, 1, "Expenses");
                mExcel.setRowFontBold(mRow);
                mRow++;
                printCashupTotals("Total Expenses", printCashupExpenses(wherestr), System.Drawing.Color.Orange);
			}

            // Payments are written in every case, even when the exclude box hides the other
            // sections.
            mExcel.setCellValue(mRow, 1, "Payments");
            mExcel.setRowFontBold(mRow);
			mRow ++;
            printCashupTotals("Total Payments", printCashupPayments(wherestr), System.Drawing.Color.Blue);

            mExcel.setCellValue(mRow, 1, "Altered Transactions by User");
            mExcel.setRowFontBold(mRow);
            mRow ++;
			// Altered rows are matched on Reversed_CashUpNumber equal to pCashUpID and
			// Change_UserID equal to pUserID, also when the report covers open rows.
			printCashupTotals("Total Altered Transactions by User",printCashupAltered(pUserID,pCashUpID),System.Drawing.Color.Red);

		}

		/// <summary>
		/// Cashes up every user in the list under one consolidated number. Any open POS table
		/// blocks the whole run.
		/// </summary>
		private void ConsolidatedButton_Click(object sender, System.EventArgs e)
		{
			// Consolidation cashes up other users, so the active user needs function 301.
			if (!SdlCache.ActiveUserMayExecute(301, this))
				return;

			// Counts open tabs of every user, not just those in the list.
			if (SdlDB.DBServer.CountRows("SdPOSTabs", "WHERE Closed=" + SdlDB.SQLBoolean(false)) > 0)
			{
				MessageBox.Show(this, "There are open tables in POS.\nPlease close the tables before continuing.", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
			{
				int newCashID = -1;
				int consCashID = -1;
				int lastCashID = -1;
                int userID = -1;
				// The date is taken once, so every link row of this consolidation has the same
				// date.
				DateTime date = DateTime.Now;

				// Turned off before the loop; doMainScreen at the end turns it on again if users
				// remain.
				this.ConsolidatedButton.Enabled = false;
	
				// Walks the list as it was loaded; users who gained open rows since then are not
				// included.
				for (int cnt = 0; cnt < UsersListView.Items.Count; cnt ++)
				{
					newCashID = -1;

					// Item Tags hold the user IDs put there by loadUsers.
					userID = (int)UsersListView.Items[cnt].Tag;


					// Each user is cashed up separately and gets a plain cash-up number.
					// Float-controlled users see the cash-on-hand dialog in turn, and cancelling
					// skips just that user.
					if (doCashUp(userID, out newCashID))
					{
						// The consolidated number is allocated on the first successful cash-up
						// only. If every cash-up fails, nothing is recorded or reported.
						if (!(consCashID > 0))
						{
							consCashID = getNewConsID();
						}

						// Links the new plain number to the consolidated number with the shared
						// date.
						addConsolidatedID(consCashID,newCashID,date);
						// Remembers the last successful number for the report.
						lastCashID = newCashID;

					}

				}
                if (consCashID > 0)
                {
                    // The report is run from the last cash-up number. runReport finds the
                    // consolidated number from that cash-up's link.
                    runReport(SdlCache.ActiveUser.UserID, lastCashID, false);
                }

				// Reloads the user list, which now leaves out users whose rows were stamped.
				doMainScreen();

			}
		}

		/// <summary>
		/// Links one cash-up to a consolidated number. CashUp_UserID records the active user, who
		/// did the consolidation, not the user who was cashed up. Any error is swallowed.
		/// </summary>
		private void addConsolidatedID(int pConsCashUpID, int pCashUpID, DateTime pDate)
		{
			int linkid = -1;

			if (!SdlDB.Active) return;

			// Zero or negative numbers are not linked.
			if (pConsCashUpID <= 0) return;

			if (pCashUpID <= 0) return;

			try
			{
				// The link row key comes from the sequence for SxConsCashup.
				linkid = SdlDB.DBServer.GetnextValueSequence("SxConsCashup");
				string sql = "INSERT INTO SxConsCashup (LinkID,ConsCashUpNumber,CashUpNumber,CashUp_UserID,DateCashedUp) VALUES ("
					+ SdlDB.SQLSetIdStr(linkid) + ","
					+ SdlDB.SQLSetIdStr(pConsCashUpID) + ","
					+ SdlDB.SQLSetIdStr(pCashUpID) + ","
                    + SdlDB.SQLSetIdStr(SdlCache.ActiveUser.UserID) + ",@DateCashedUp)";



                List<DBParam> lParams = new List<DBParam>();
                DBParam lParam;
                lParam.Name = "@DateCashedUp";
                lParam.DBType = SqlDbType.DateTime;
                lParam.Value = pDate;
                lParams.Add(lParam);

                // The row count is not used; errors land in the empty catch below.
                int result = SdlDB.DBServer.SetDataSet2(sql, lParams);
			}
			catch {}

		}

		/// <summary>
		/// A cash-up counts as consolidated as soon as it appears in any SxConsCashup link.
		/// </summary>
		private bool isConsolidatedCashup(int pCashUpID)
		{
			if (!SdlDB.Active) return false;

			if (pCashUpID <= 0) return false;
			
			// One or more link rows for this plain number is enough.
			return SdlDB.DBServer.CountRows("SxConsCashup","WHERE CashUpNumber=" + pCashUpID) > 0;
		}

		private List<int> getConsCashUpIDs(int pCashUpID)
		{
			List<int> result = new List<int>();
			string sql = "";

			if (!SdlDB.Active) return result;

			try
			{
				// Every plain number linked to the given consolidated number, in the order the
				// server returns them.
				sql = "SELECT CashUpNumber FROM SxConsCashup WHERE ConsCashUpNumber=" + pCashUpID;

				DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));

				foreach (DataRow dr in dt.Rows)
					result.Add(Convert.ToInt32(dr[0]));
			}
			catch (System.Exception ex)
			{
				throw new System.Exception("Could not get IDs",ex);
			}

			return result;
		}

		private int getConsCashUpID(int pCashUpID)
		{
			// -1 when the cash-up has no link or there is no connection.
			int result = -1;
			string sql = "";

			if (!SdlDB.Active) return result;

			try
			{
				// Finds the consolidated number a plain cash-up belongs to; the first link row is
				// used.
				sql = "SELECT ConsCashUpNumber FROM SxConsCashup WHERE CashUpNumber=" + pCashUpID;

				DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));

				if (dt.Rows.Count > 0)
					result = Convert.ToInt32(dt.Rows[0].ItemArray[0]);
			}
			catch (System.Exception ex)
			{
				throw new System.Exception("Could not get IDs",ex);
			}

			return result;
		}

        private void SuhCashUp_Load(object sender, EventArgs e)
        {
            // The management button shows for super users or users allowed function 1000; it is
            // set once when the form loads.
            CashUpManagementButton.Visible = SdlCache.ActiveUser.IsSuperUser || SdlCache.ActiveUserMayExecute(1000);
        }

        /// <summary>
        /// Reloads whichever view is open: the open transactions, or the selected closed cash-up.
        /// </summary>
        private void ExcludeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The display options are hidden while excluding, but the summary or detail choice
            // still shapes the gratuity query in loadTransactions.
            DisplayGroupBox.Visible = ! ExcludeCheckBox.Checked;

            // Open view when mCashUpID is negative, closed cash-up when positive; with no user
            // chosen nothing reloads.
            if (mUserID > 0 && mCashUpID < 0)
                loadTransactions(mUserID, -1);
            else if (mUserID > 0 && mCashUpID > 0)
                loadTransactions(mUserID, mCashUpID);


        }

        private void SummaryRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Both radio buttons call this, and a change of selection raises CheckedChanged on
            // each of them, so the list is loaded twice per switch.
            if (mUserID > 0 && mCashUpID < 0)
                loadTransactions(mUserID, -1);
            else if (mUserID > 0 && mCashUpID > 0)
                loadTransactions(mUserID, mCashUpID);
        }

        /// <summary>
        /// Text that is not a number leaves the search cleared and skips the reload.
        /// </summary>
        private void CashUpNoTextBox_TextChanged(object sender, EventArgs e)
        {
            if (mIgnore) return;

			try
			{
			// Convert.ToInt32 throws for text that is not a number or does not fit in an int;
			// empty text clears the filter.
			mCashUpSearchID = string.IsNullOrEmpty(CashUpNoTextBox.Text) ? -1 : Convert.ToInt32(CashUpNoTextBox.Text);
			}
			catch
			{
				mCashUpSearchID = -1;

				return;
			}
            // Reloads with the new number filter and any user filter.
            loadHistory();
        }

        /// <summary>
        /// Resets both filters with events suppressed, then reloads once.
        /// </summary>
        private void ClearButton_Click(object sender, EventArgs e)
        {
            // Raised before the text changes so the TextChanged handler does not reload.
            mIgnore = true;

			mCashUpSearchID = -1;
			CashUpNoTextBox.Text = "";

			UserComboBox.Text = "< ALL >";
			// The user filter is reset along with the box text.
			mUserIDSearch = -1;

			mIgnore = false;

			// One reload with both filters cleared.
			loadHistory();
		}
		
		/// <summary>
		/// Writes the summary spreadsheet. totalK collects posted and other expenses, and totalP is
		/// reused for gratuities after the receipts.
		/// </summary>
		private void SummaryReport(int pUserID, int pCashUpID)
		{
			// Local row counter, separate from mRow; setHeader sets its start.
			int row = 1;
			decimal amount = decimal.Zero;
			decimal total = decimal.Zero;
			// Collects posting totals first; after the receipts it is reset and reused for
			// gratuities.
			decimal totalP = decimal.Zero;
			// Per-section gratuity total.
			decimal totalL = decimal.Zero;
			// Charges and levies not posted; postings are added to it before other expenses are
			// listed.
			decimal sales = decimal.Zero;
			// Posted expense totals, used first as a zero check.
			decimal totalE = decimal.Zero;
			// Receipts total across the payment sections.
			decimal totalF = decimal.Zero;
			// Posted and other expenses together.
			decimal totalK = decimal.Zero;

			// Title
			row = mExcel.setHeader("Cash Up " + pCashUpID + " - " + getCashUpDate(pCashUpID,false).ToShortDateString() + " - " + SdlCache.DisplayName(pUserID));
            
            //Header
			mExcel.setCellValue(row,1,"Product");
			// Headings: product, description, amount and forex amount in columns 1 to 4.
			mExcel.setCellValue(row,2,"Description");
			mExcel.setCellValue(row,3,"Amount");
			mExcel.setCellValue(row,4,"Forex Amount");

			mExcel.setRowFontBold(row);
			row ++;
			mExcel.setColAlignment(1,System.Windows.Forms.HorizontalAlignment.Left);
			mExcel.setColAlignment(2,System.Windows.Forms.HorizontalAlignment.Left);
            mExcel.setColWidth(1, 20);
            mExcel.setColWidth(2, 25);
            mExcel.setColWidth(3, 12); 
			mExcel.setColWidth(4,12);
			// Column 3 holds the amounts and gets the currency format.
			mExcel.setColFormat(3,mExcel.getCurrencyFormat());
			try
			{ 
                DataTable dt;

                // With the exclude box ticked the sales, postings and expense sections are skipped
                // and the report goes on at the payments.
                if (! ExcludeCheckBox.Checked)
                {
			        // Get Product charges
			        dt = getSummaryReportNewDataTable(summaryReportTransType.Charges,pUserID,pCashUpID, transFilter.ChargesNotPosted,false);

			        foreach (DataRow dr in dt.Rows)
			        {
				        mExcel.setCellValue(row,1,SdlDB.SQLGetString(dr[1]).Trim());
				        mExcel.setCellValue(row,2,SdlDB.SQLGetString(dr[2]).Trim());
				        mExcel.setCellValue(row,3,SdlDB.SQLGetDecimal(dr[3]));
				        // Charges not posted to any reservation or account count as sales.
				        sales+= SdlDB.SQLGetDecimal(dr[3]);
				        row++;
			        }

			        // Get Levy charges
			        dt = getSummaryReportNewDataTable(SuhCashUp.summaryReportTransType.Levies,pUserID,pCashUpID, transFilter.ChargesNotPosted,false);

			        foreach (DataRow dr in dt.Rows)
			        {
				        mExcel.setCellValue(row,1,SdlDB.SQLGetString(dr[1]).Trim());
				        mExcel.setCellValue(row,2,SdlDB.SQLGetString(dr[2]).Trim());
				        mExcel.setCellValue(row,3,SdlDB.SQLGetDecimal(dr[3]));
				        sales += SdlDB.SQLGetDecimal(dr[3]);
				        row ++;
			        }

			        // Total Sales sits in columns 2 and 3 with white text on green, like the other
			        // total lines.
			        mExcel.setCellValue(row,2,"Total Sales");
			        mExcel.setCellValue(row,3,sales);
			        mExcel.setCellFontColor(row,2,System.Drawing.Color.White);
			        mExcel.setCellColor(row,2,System.Drawing.Color.Green);
			        mExcel.setCellFontColor(row,3,System.Drawing.Color.White);
			        mExcel.setCellColor(row,3,System.Drawing.Color.Green);
			        row ++;

                    // Posting sections appear only for some application permissions, and only when
                    // their total is not zero.
                    if ((SdlDB.DBServer.MayExecuteApp(2) || SdlDB.DBServer.MayExecuteApp(128) || SdlDB.DBServer.MayExecuteApp(2048)) )
                    {
			            // Get Product charges posted to account
			            dt = getSummaryReportNewDataTable(SuhCashUp.summaryReportTransType.Charges,pUserID,pCashUpID, transFilter.PostedToAccount,false);

			            // The first pass only totals the rows to decide whether the section is
			            // printed.
			            foreach (DataRow dr in dt.Rows)
				            total += SdlDB.SQLGetDecimal(dr[3]);

			            // Get Levy charges
			            DataTable dtl = getSummaryReportNewDataTable(SuhCashUp.summaryReportTransType.Levies,pUserID,pCashUpID, transFilter.PostedToAccount,false);

			            foreach (DataRow dr in dtl.Rows)
				            total += SdlDB.SQLGetDecimal(dr[3]);

			            // The total is first used as a zero check, then reset and built again
			            // while the rows are written.
			            if (total != decimal.Zero)
			            {
					        // Reset so the rows can be summed again as they are written.
					        total = decimal.Zero;
					        mExcel.setCellValue(row,1,"Posted to Account");
					        mExcel.setRowFontBold(row);
					        row ++;

					        foreach (DataRow dr in dt.Rows)
					        {
						        mExcel.setCellValue(row,1,SdlDB.SQLGetString(dr[1]).Trim());
						        mExcel.setCellValue(row,2,SdlDB.SQLGetString(dr[2]).Trim());
						        mExcel.setCellValue(row,3,SdlDB.SQLGetDecimal(dr[3]));
						        total += SdlDB.SQLGetDecimal(dr[3]);
						        row ++;
					        }

					        foreach (DataRow dr in dtl.Rows)
					        {
						        mExcel.setCellValue(row,1,SdlDB.SQLGetString(dr[1]).Trim());
						        mExcel.setCellValue(row,2,SdlDB.SQLGetString(dr[2]).Trim());
						        mExcel.setCellValue(row,3,SdlDB.SQLGetDecimal(dr[3]));
						        total += SdlDB.SQLGetDecimal(dr[3]);
						        row ++;
					        }

					        // totalP collects the posting totals for the Total Postings line.
					        totalP += total;
                            mExcel.setCellValue(row, 2, "Total Posted to Accounts");
					        mExcel.setCellValue(row,3,total);
					        mExcel.setCellFontColor(row,2,System.Drawing.Color.White);
					        mExcel.setCellColor(row,2,System.Drawing.Color.Green);
					        mExcel.setCellFontColor(row,3,System.Drawing.Color.White);
					        mExcel.setCellColor(row,3,System.Drawing.Color.Green);
					        row ++;
			            }


			            // Get Product charges posted to reservation
                        if (SdlDB.DBServer.MayExecuteApp(2) || SdlDB.DBServer.MayExecuteApp(128))
                        {
                            // The reservation posting block also needs application 2 or 128.
                            dt = getSummaryReportNewDataTable(SuhCashUp.summaryReportTransType.Charges, pUserID, pCashUpID, transFilter.PostedToReservation,false);

                            foreach (DataRow dr in dt.Rows)
                                total += SdlDB.SQLGetDecimal(dr[3]);

                            // Get Levy charges posted to reservation
                            dtl = getSummaryReportNewDataTable(SuhCashUp.summaryReportTransType.Levies, pUserID, pCashUpID, transFilter.PostedToReservation, false);

                            foreach (DataRow dr in dtl.Rows)
                                total += SdlDB.SQLGetDecimal(dr[3]);

                            if (total != decimal.Zero)
                            {
                                total = decimal.Zero;
                                mExcel.setCellValue(row, 1, "Posted to Reservations");
                                mExcel.setRowFontBold(row);
                                row++;

                                foreach (DataRow dr in dt.Rows)
                                {
                                    mExcel.setCellValue(row, 1, SdlDB.SQLGetString(dr[1]).Trim());
                                    mExcel.setCellValue(row, 2, SdlDB.SQLGetString(dr[2]).Trim());
                                    mExcel.setCellValue(row, 3, SdlDB.SQLGetDecimal(dr[3]));
                                    total += SdlDB.SQLGetDecimal(dr[3]);
                                    row ++;
                                }
                                // dt now points at the levy table so the loop below writes the
                                // levies.
                                dt = dtl;
                                foreach (DataRow dr in dt.Rows)
                                {
                                    mExcel.setCellValue(row, 1, SdlDB.SQLGetString(dr[1]).Trim());
                                    mExcel.setCellValue(row, 2, SdlDB.SQLGetString(dr[2]).Trim());
                                    mExcel.setCellValue(row, 3, SdlDB.SQLGetDecimal(dr[3]));
                                    total += SdlDB.SQLGetDecimal(dr[3]);
                                    row ++;
                                }

                                totalP += total;
                                mExcel.setCellValue(row, 2, "Total Posted To Reservations");
                                mExcel.setCellValue(row, 3, total);
                                mExcel.setCellFontColor(row, 2, System.Drawing.Color.White);
                                mExcel.setCellColor(row, 2, System.Drawing.Color.Green);
                                mExcel.setCellFontColor(row, 3, System.Drawing.Color.White);
                                mExcel.setCellColor(row, 3, System.Drawing.Color.Green);
                                row ++;
                            }
                        }
                    }

				    // Get Expenses posted to accounts and reservations
                    if (SdlDB.DBServer.MayExecuteApp(2) || SdlDB.DBServer.MayExecuteApp(128))
                    {
                        // Expenses posted to accounts and reservations are shown only for
                        // application 2 or 128.
                        dt = getSummaryReportNewDataTable(SuhCashUp.summaryReportTransType.Expenses, pUserID, pCashUpID, transFilter.PostedToAccount, false);

                        foreach (DataRow dr in dt.Rows)
                            totalE += SdlDB.SQLGetDecimal(dr[3]);
                        if (totalE != decimal.Zero)
                        {
                            // Reset to build the section total while rows are written.
                            totalE = decimal.Zero;
                            mExcel.setCellValue(row, 1, "Expenses Posted to Accounts");
                            mExcel.setRowFontBold(row);
                            row++;

                            foreach (DataRow dr in dt.Rows)
                            {
                                mExcel.setCellValue(row, 1, SdlDB.SQLGetString(dr[1]).Trim());
                                mExcel.setCellValue(row, 2, SdlDB.SQLGetString(dr[2]).Trim());
                                mExcel.setCellValue(row, 3, SdlDB.SQLGetDecimal(dr[3]));
                                totalE += SdlDB.SQLGetDecimal(dr[3]);
                                row ++;
                            }

                            // totalK starts collecting expenses here.
                            totalK += totalE;
                            mExcel.setCellValue(row, 2, "Total Expenses Posted to Accounts");
                            mExcel.setCellValue(row, 3, totalE);
                            mExcel.setCellFontColor(row, 2, System.Drawing.Color.White);
                            mExcel.setCellColor(row, 2, System.Drawing.Color.Orange);
                            mExcel.setCellFontColor(row, 3, System.Drawing.Color.White);
                            mExcel.setCellColor(row, 3, System.Drawing.Color.Orange);
                            row ++;
                        }

                        dt = getSummaryReportNewDataTable(SuhCashUp.summaryReportTransType.Expenses, pUserID, pCashUpID, transFilter.PostedToReservation, false);

                        foreach (DataRow dr in dt.Rows)
                            totalE += SdlDB.SQLGetDecimal(dr[3]);
                        if (totalE != decimal.Zero)
                        {
                            totalE = decimal.Zero;
                            total = decimal.Zero;
                            mExcel.setCellValue(row, 1, "Expenses Posted to Reservations");
                            mExcel.setRowFontBold(row);
                            row++;

                            foreach (DataRow dr in dt.Rows)
                            {
                                mExcel.setCellValue(row, 1, SdlDB.SQLGetString(dr[1]).Trim());
                                mExcel.setCellValue(row, 2, SdlDB.SQLGetString(dr[2]).Trim());
                                mExcel.setCellValue(row, 3, SdlDB.SQLGetDecimal(dr[3]));
                                totalE += SdlDB.SQLGetDecimal(dr[3]);
                                row ++;
                            }
                            totalK += totalE;

                            mExcel.setCellValue(row, 2, "Total Expenses Posted to Reservations");
                            mExcel.setCellValue(row, 3, totalE);
                            mExcel.setCellFontColor(row, 2, System.Drawing.Color.White);
                            mExcel.setCellColor(row, 2, System.Drawing.Color.Orange);
                            mExcel.setCellFontColor(row, 3, System.Drawing.Color.White);
                            mExcel.setCellColor(row, 3, System.Drawing.Color.Orange);
                        }
                    }
				    // A blank row after the posting sections.
				    row ++;

                    if (SdlDB.DBServer.MayExecuteApp(2048) && (SdlDB.DBServer.MayExecuteApp(128) || SdlDB.DBServer.MayExecuteApp(2)))
                    {
			            // Total Postings is written only when the posting totals are not zero.
			            if (totalP != decimal.Zero)
			            {
					        // Total Postings includes the posted expenses in totalK.
					        totalP += totalK;

					        mExcel.setCellValue(row,2,"Total Postings");
					        mExcel.setCellValue(row,3,totalP);

					        mExcel.setCellFontColor(row,2,System.Drawing.Color.White);
					        mExcel.setCellColor(row,2,System.Drawing.Color.Green);
					        mExcel.setCellFontColor(row,3,System.Drawing.Color.White);
					        mExcel.setCellColor(row,3,System.Drawing.Color.Green);

					        row ++;
				        }
                    }
				
				    row ++;

				    // Sales plus totalP; totalP includes totalK only when the Total Postings line
				    // was written.
				    mExcel.setCellValue(row,2,"Sales + Postings + Levies");
				    mExcel.setCellValue(row,3,sales + totalP);

				    mExcel.setCellFontColor(row,2,System.Drawing.Color.White);
				    mExcel.setCellColor(row,2,System.Drawing.Color.Green);
				    mExcel.setCellFontColor(row,3,System.Drawing.Color.White);
				    mExcel.setCellColor(row,3,System.Drawing.Color.Green);

				    row ++;
				    row ++;
				    // From here sales includes postings, so Net Income is sales plus all expenses.
				    sales += totalP;
				    // total is reset for Other Expenses.
				    total = decimal.Zero;

				    mExcel.setCellValue(row,1,"Other Expenses");
				    mExcel.setRowFontBold(row);
				    row ++;
					
				    // Expenses whose rows were not posted are listed as other expenses.
				    dt = getSummaryReportNewDataTable(SuhCashUp.summaryReportTransType.Expenses,pUserID,pCashUpID, transFilter.ChargesNotPosted,false);

				    foreach (DataRow dr in dt.Rows)
				    {
					    mExcel.setCellValue(row,1,SdlDB.SQLGetString(dr[1]).Trim());
					    mExcel.setCellValue(row,2,SdlDB.SQLGetString(dr[2]).Trim());
					    mExcel.setCellValue(row,3,SdlDB.SQLGetDecimal(dr[3]));
					    total += SdlDB.SQLGetDecimal(dr[3]);
					    row ++;
				    }
					// totalK now holds posted and other expenses together.
					totalK += total;

				    mExcel.setCellValue(row,2,"Total Other Expenses");
				    mExcel.setCellValue(row,3,total);
				    mExcel.setCellFontColor(row,2,System.Drawing.Color.White);
				    mExcel.setCellColor(row,2,System.Drawing.Color.Orange);
				    mExcel.setCellFontColor(row,3,System.Drawing.Color.White);
				    mExcel.setCellColor(row,3,System.Drawing.Color.Orange);
				    row ++;

				    row ++;

				    mExcel.setCellValue(row,2,"Total Expenses");
				    mExcel.setCellValue(row,3,totalK);
				    mExcel.setCellFontColor(row,2,System.Drawing.Color.White);
				    mExcel.setCellColor(row,2,System.Drawing.Color.Orange);
				    mExcel.setCellFontColor(row,3,System.Drawing.Color.White);
				    mExcel.setCellColor(row,3,System.Drawing.Color.Orange);
				    row ++;

				    // Net income is sales, now including postings, plus all expenses, added as
				    // signed amounts.
				    mExcel.setCellValue(row,2,"Total Net Income");
				    mExcel.setCellValue(row,3,sales + totalK);
				    mExcel.setCellFontColor(row,2,System.Drawing.Color.White);
				    mExcel.setCellColor(row,2,System.Drawing.Color.Green);
				    mExcel.setCellFontColor(row,3,System.Drawing.Color.White);
				    mExcel.setCellColor(row,3,System.Drawing.Color.Green);
				    row ++;
                }
				row ++;
			
				// The payments heading is written in both modes.
				mExcel.setCellValue(row,1,"Payments Received");
				mExcel.setRowFontBold(row);
				row ++;

				// POS Payments
				decimal cashbal = decimal.Zero ;
                // Sum of payout rows in the POS section.
                decimal totalPOSPayout = decimal.Zero;

                if (SdlDB.DBServer.MayExecuteApp(2048))
                {
                    mExcel.setCellValue(row, 1, "POS");
                    mExcel.setRowFontBold(row);
                    row ++;

                    // Payments under the POS filter; the payment query leaves out payout-type
                    // rows, which are listed separately below.
                    dt = getSummaryReportNewDataTable(SuhCashUp.summaryReportTransType.Payments, pUserID, pCashUpID, transFilter.POS,false);

                    total = decimal.Zero;
                    cashbal = decimal.Zero;
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Column 3 is the summed amount.
                        amount = SdlDB.SQLGetDecimal(dr[3]);
                        // Rows with payment type ID 1 are added into the cash balance.
                        if (SdlDB.SQLGetId(dr[0]) == 1)
                            cashbal += amount;

                        mExcel.setCellValue(row, 1, SdlDB.SQLGetString(dr[1]).Trim());
                        mExcel.setCellValue(row, 2, SdlDB.SQLGetString(dr[2]).Trim());
                        mExcel.setCellValue(row, 3, amount);


                        // Column 4 is the forex sum, shown only when not zero, with the symbol of
                        // the currency in column 5.
                        if (SdlDB.SQLGetDecimal(dr[4]) != decimal.Zero)
                        {
                            mExcel.setCellValue(row, 4, SdlDB.SQLGetDecimal(dr[4]));
                            mExcel.setCellFormat(row, 4, mExcel.getCurrencyFormat(SdlCache.GetCurrencySymbol(SdlDB.SQLGetId(dr[5]))));
                        }


                        total += amount;
                        row ++;
                    }

                    // Get Payouts
                    dt = getSummaryReportPayOuts(pUserID, pCashUpID);
                    // Payout rows are listed after the payments and included in the POS total.
                    foreach (DataRow dr in dt.Rows)
                    {
                        amount = SdlDB.SQLGetDecimal(dr[3]);
                        totalPOSPayout += amount;
                        mExcel.setCellValue(row, 1, SdlDB.SQLGetString(dr[1]).Trim());
                        mExcel.setCellValue(row, 2, SdlDB.SQLGetString(dr[2]).Trim());
                        mExcel.setCellValue(row, 3, amount);
                        total += amount;
                        row++;
                    }

                    // The cash balance is printed only when payouts total above zero. It adds
                    // payouts to cash.
                    if (totalPOSPayout > decimal.Zero)
                    {
                        mExcel.setCellValue(row, 2, "Cash Balance");
                        mExcel.setCellValue(row, 3, totalPOSPayout + cashbal);

                        mExcel.setCellFontColor(row, 2, System.Drawing.Color.White);
                        mExcel.setCellColor(row, 2, System.Drawing.Color.Blue);
                        mExcel.setCellFontColor(row, 3, System.Drawing.Color.White);
                        mExcel.setCellColor(row, 3, System.Drawing.Color.Blue);

                        row ++;
                    }

                    // The POS total adds into the receipts total.
                    totalF += total;
                    mExcel.setCellValue(row, 2, "POS Total");
                    mExcel.setCellValue(row, 3, total);

                    mExcel.setCellFontColor(row, 2, System.Drawing.Color.White);
                    mExcel.setCellColor(row, 2, System.Drawing.Color.Blue);
                    mExcel.setCellFontColor(row, 3, System.Drawing.Color.White);
                    mExcel.setCellColor(row, 3, System.Drawing.Color.Blue);

                    row ++;
                }
				// Reservation Payments
                if (SdlDB.DBServer.MayExecuteApp(2) || SdlDB.DBServer.MayExecuteApp(128))
                {
                    // The first query only decides whether the section is printed.
                    dt = getSummaryReportNewDataTable(SuhCashUp.summaryReportTransType.Payments, pUserID, pCashUpID, transFilter.Reservations,false);
                    total = decimal.Zero;
                    cashbal = decimal.Zero;
                    foreach (DataRow dr in dt.Rows)
                    {
                        amount = SdlDB.SQLGetDecimal(dr[3]);
                        total += amount;
                    }
                    if (total != decimal.Zero)
                    {
                        row++;
                        mExcel.setCellValue(row, 1, "Reservations");
                        mExcel.setRowFontBold(row);
                        row++;
                        // The same query runs again to write the rows.
                        dt = getSummaryReportNewDataTable(SuhCashUp.summaryReportTransType.Payments, pUserID, pCashUpID, transFilter.Reservations, false);
                        total = decimal.Zero;
                        cashbal = decimal.Zero;
                        foreach (DataRow dr in dt.Rows)
                        {
                            amount = SdlDB.SQLGetDecimal(dr[3]);
                            if (SdlDB.SQLGetId(dr[0]) == 1)
                                cashbal += amount;

                            mExcel.setCellValue(row, 1, SdlDB.SQLGetString(dr[1]).Trim());
                            mExcel.setCellValue(row, 2, SdlDB.SQLGetString(dr[2]).Trim());
                            mExcel.setCellValue(row, 3, amount);


                            if (SdlDB.SQLGetDecimal(dr[4]) != decimal.Zero)
                            {
                                mExcel.setCellValue(row, 4, SdlDB.SQLGetDecimal(dr[4]));
                                mExcel.setCellFormat(row, 4, mExcel.getCurrencyFormat(SdlCache.GetCurrencySymbol(SdlDB.SQLGetId(dr[5]))));
                            }


                            total += amount;
                            row ++;
                        }

                        totalF += total;
                        mExcel.setCellValue(row, 2, "Reservations Total");
                        mExcel.setCellValue(row, 3, total);

                        mExcel.setCellFontColor(row, 2, System.Drawing.Color.White);
                        mExcel.setCellColor(row, 2, System.Drawing.Color.Blue);
                        mExcel.setCellFontColor(row, 3, System.Drawing.Color.White);
                        mExcel.setCellColor(row, 3, System.Drawing.Color.Blue);


                        row ++;
                    }
                }

				// Account Payments
				dt = getSummaryReportNewDataTable(SuhCashUp.summaryReportTransType.Payments,pUserID,pCashUpID,transFilter.Accounts,false);
                // Sum of account payments, used only as a zero check.
                decimal totalAccPaySum = decimal.Zero;
                foreach (DataRow dr in dt.Rows)
                {
                    totalAccPaySum += SdlDB.SQLGetDecimal(dr[3]);
                }
			    // The accounts block needs the Accounts permission and a total that is not zero.
			    if (SdlCache.ActiveUserMayExecute((int)AppFunction.Accounts) && totalAccPaySum != decimal.Zero)
			    {	
				    mExcel.setCellValue(row,1,"Accounts");
				    mExcel.setRowFontBold(row);
				    row ++;
                    total = decimal.Zero;
                    cashbal = decimal.Zero;
				    // Rows are written from the table already loaded.
				    foreach (DataRow dr in dt.Rows)
				    {
                        amount = SdlDB.SQLGetDecimal(dr[3]);
                        if (SdlDB.SQLGetId(dr[0]) == 1)
                            cashbal += amount;
					
					    mExcel.setCellValue(row,1,SdlDB.SQLGetString(dr[1]).Trim());
					    mExcel.setCellValue(row,2,SdlDB.SQLGetString(dr[2]).Trim());
					    mExcel.setCellValue(row,3,amount);

					
					    if (SdlDB.SQLGetDecimal(dr[4]) != decimal.Zero)
					    {
						    mExcel.setCellValue(row,4,SdlDB.SQLGetDecimal(dr[4]));
						    mExcel.setCellFormat(row,4,mExcel.getCurrencyFormat(SdlCache.GetCurrencySymbol(SdlDB.SQLGetId(dr[5]))));
					    }
					

					    total += amount;
					    row ++;
				    }

				    totalF += total;
				    mExcel.setCellValue(row,2,"Accounts Total");
				    mExcel.setCellValue(row,3,total);
				    mExcel.setCellFontColor(row,2,System.Drawing.Color.White);
				    mExcel.setCellColor(row,2,System.Drawing.Color.Blue);
				    mExcel.setCellFontColor(row,3,System.Drawing.Color.White);
				    mExcel.setCellColor(row,3,System.Drawing.Color.Blue);
				    row ++;
			    }

				// Conference Payments
                if (SdlDB.DBServer.MayExecuteApp(128))
                {
                    dt = getSummaryReportNewDataTable(SuhCashUp.summaryReportTransType.Payments, pUserID, pCashUpID, transFilter.Conference, false);
                    // The conference block is written whenever application 128 may run, even when
                    // it has no rows.
                    mExcel.setCellValue(row, 1, "Conferences");
                    mExcel.setRowFontBold(row);
                    row++;
                    dt = getSummaryReportNewDataTable(SuhCashUp.summaryReportTransType.Payments, pUserID, pCashUpID, transFilter.Conference, false);
                    total = decimal.Zero;
                    cashbal = decimal.Zero;
                    foreach (DataRow dr in dt.Rows)
                    {
                        amount = SdlDB.SQLGetDecimal(dr[3]);
                        if (SdlDB.SQLGetId(dr[0]) == 1)
                            cashbal += amount;

                        mExcel.setCellValue(row, 1, SdlDB.SQLGetString(dr[1]).Trim());
                        mExcel.setCellValue(row, 2, SdlDB.SQLGetString(dr[2]).Trim());
                        mExcel.setCellValue(row, 3, amount);


                        if (SdlDB.SQLGetDecimal(dr[4]) != decimal.Zero)
                        {
                            mExcel.setCellValue(row, 4, SdlDB.SQLGetDecimal(dr[4]));
                            mExcel.setCellFormat(row, 4, mExcel.getCurrencyFormat(SdlCache.GetCurrencySymbol(SdlDB.SQLGetId(dr[5]))));
                        }


                        total += amount;
                        row ++;
                    }

                    totalF += total;
                    mExcel.setCellValue(row, 2, "Conferences Total");
                    mExcel.setCellValue(row, 3, total);
                    mExcel.setCellFontColor(row, 2, System.Drawing.Color.White);
                    mExcel.setCellColor(row, 2, System.Drawing.Color.Blue);
                    mExcel.setCellFontColor(row, 3, System.Drawing.Color.White);
                    mExcel.setCellColor(row, 3, System.Drawing.Color.Blue);
                    row ++;
                    row ++;
                }
				
				// Total Receipts adds the section totals that were printed.
				mExcel.setCellValue(row,2,"Total Receipts");
                mExcel.setCellValue(row, 3, totalF);
                mExcel.setCellFontColor(row, 2, System.Drawing.Color.White);
                mExcel.setCellColor(row, 2, System.Drawing.Color.Blue);
                mExcel.setCellFontColor(row, 3, System.Drawing.Color.White);
                mExcel.setCellColor(row, 3, System.Drawing.Color.Blue);
                row++;

                row ++;
			
				#region GRATUITIES
				mExcel.setCellValue(row,1,"Gratuities");
				mExcel.setRowFontBold(row);
				row ++;

                // totalP now collects gratuities. Total Receipts less Gratuities adds it to totalF
                // as a signed amount.
                totalP = decimal.Zero;
                // totalP was set to zero above and now sums the gratuity sections.
                if (SdlDB.DBServer.MayExecuteApp(2048))
                {
                    // Point of Sale
                    mExcel.setCellValue(row, 1, "POS");
                    mExcel.setRowFontBold(row);
                    row ++;

                    totalL = decimal.Zero;
                    // Gratuities under the POS filter.
                    dt = getSummaryReportNewDataTable(SuhCashUp.summaryReportTransType.Gratuities, pUserID, pCashUpID, transFilter.POS,false);

                    foreach (DataRow dr in dt.Rows)
                    {
                        mExcel.setCellValue(row, 1, SdlDB.SQLGetString(dr[1]).Trim());
                        mExcel.setCellValue(row, 2, SdlDB.SQLGetString(dr[2]).Trim());
                        mExcel.setCellValue(row, 3, SdlDB.SQLGetDecimal(dr[3]));
                        totalL += SdlDB.SQLGetDecimal(dr[3]);
                        row ++;
                    }
                    totalP += totalL;

                    mExcel.setCellValue(row, 2, "POS Total");
                    mExcel.setCellValue(row, 3, totalL);

                    mExcel.setCellFontColor(row, 2, System.Drawing.Color.White);
                    mExcel.setCellColor(row, 2, System.Drawing.Color.Orange);
                    mExcel.setCellFontColor(row, 3, System.Drawing.Color.White);
                    mExcel.setCellColor(row, 3, System.Drawing.Color.Orange);

                    row ++;
                }
                row ++;

                // Reservation gratuities depend only on application 2.
                if (SdlDB.DBServer.MayExecuteApp(2))
                {
					// Reservations
					mExcel.setCellValue(row,1,"Reservations");
					mExcel.setRowFontBold(row);
					row ++;

					totalL = decimal.Zero;
					dt = getSummaryReportNewDataTable(SuhCashUp.summaryReportTransType.Gratuities,pUserID,pCashUpID,transFilter.Reservations,false);
				
					foreach (DataRow dr in dt.Rows)
					{
						mExcel.setCellValue(row,1,SdlDB.SQLGetString(dr[1]).Trim());
						mExcel.setCellValue(row,2,SdlDB.SQLGetString(dr[2]).Trim());
						mExcel.setCellValue(row,3,SdlDB.SQLGetDecimal(dr[3]));
						totalL += SdlDB.SQLGetDecimal(dr[3]);
						row ++;
					}
					totalP += totalL;

					mExcel.setCellValue(row,2,"Reservations Total");
					mExcel.setCellValue(row,3,totalL);
				
					mExcel.setCellFontColor(row,2,System.Drawing.Color.White);
					mExcel.setCellColor(row,2,System.Drawing.Color.Orange);
					mExcel.setCellFontColor(row,3,System.Drawing.Color.White);
					mExcel.setCellColor(row,3,System.Drawing.Color.Orange);

					row ++;
				}

				// Accounts
				dt = getSummaryReportNewDataTable(SuhCashUp.summaryReportTransType.Gratuities,pUserID,pCashUpID,transFilter.Accounts,false);

                // Reused for the account gratuity zero check.
                totalAccPaySum = decimal.Zero;
                foreach (DataRow dr in dt.Rows)
                {
                   totalAccPaySum += SdlDB.SQLGetDecimal(dr[3]);
                }
                // Account gratuities are printed unless the app is SOS or POS or the user lacks
                // Accounts permission. They are always printed when their total is not zero.
                if (!((int)SdlDB.CurrentApp == (int)JalvaVel.LordaliaWCF.Enums.App.SOS || (int)SdlDB.CurrentApp == (int)JalvaVel.LordaliaWCF.Enums.App.POS || !SdlCache.ActiveUserMayExecute((int)AppFunction.Accounts)) || totalAccPaySum != decimal.Zero)
                {
				    mExcel.setCellValue(row, 1, "Accounts");
				    mExcel.setRowFontBold(row);
				    row ++;

				    totalL = decimal.Zero;
				
				    foreach (DataRow dr in dt.Rows)
				    {
					    mExcel.setCellValue(row,1,SdlDB.SQLGetString(dr[1]).Trim());
					    mExcel.setCellValue(row,2,SdlDB.SQLGetString(dr[2]).Trim());
					    mExcel.setCellValue(row,3,SdlDB.SQLGetDecimal(dr[3]));
					    totalL += SdlDB.SQLGetDecimal(dr[3]);
					    row ++;
				    }

				    totalP += totalL;

				    mExcel.setCellValue(row,2,"Accounts Total");
				    mExcel.setCellValue(row,3,totalL);
				
				    mExcel.setCellFontColor(row,2,System.Drawing.Color.White);
				    mExcel.setCellColor(row,2,System.Drawing.Color.Orange);
				    mExcel.setCellFontColor(row,3,System.Drawing.Color.White);
				    mExcel.setCellColor(row,3,System.Drawing.Color.Orange);

				    row ++;
                }

                // Conference gratuities are written in every app except SOS and POS, whether or
                // not they have rows.
                if (((int)SdlDB.CurrentApp != (int)JalvaVel.LordaliaWCF.Enums.App.SOS && (int)SdlDB.CurrentApp != (int)JalvaVel.LordaliaWCF.Enums.App.POS))
                {
                    mExcel.setCellValue(row, 1, "Conferences");
                    mExcel.setRowFontBold(row);
                    row ++;

                    totalL = decimal.Zero;

                    dt = getSummaryReportNewDataTable(SuhCashUp.summaryReportTransType.Gratuities, pUserID, pCashUpID, transFilter.Conference, false);

                    foreach (DataRow dr in dt.Rows)
                    {
                        mExcel.setCellValue(row, 1, SdlDB.SQLGetString(dr[1]).Trim());
                        mExcel.setCellValue(row, 2, SdlDB.SQLGetString(dr[2]).Trim());
                        mExcel.setCellValue(row, 3, SdlDB.SQLGetDecimal(dr[3]));
                        totalL += SdlDB.SQLGetDecimal(dr[3]);
                        row ++;
                    }

                    totalP += totalL;

                    mExcel.setCellValue(row, 2, "Conferences Total");
                    mExcel.setCellValue(row, 3, totalL);

                    mExcel.setCellFontColor(row, 2, System.Drawing.Color.White);
                    mExcel.setCellColor(row, 2, System.Drawing.Color.Orange);
                    mExcel.setCellFontColor(row, 3, System.Drawing.Color.White);
                    mExcel.setCellColor(row, 3, System.Drawing.Color.Orange);

                    row ++;
                }
                row ++;
                // Total of the gratuity sections printed.
                mExcel.setCellValue(row, 2, "Total Gratuities");
                mExcel.setCellValue(row, 3, totalP);
                mExcel.setCellFontColor(row, 2, System.Drawing.Color.White);
                mExcel.setCellColor(row, 2, System.Drawing.Color.Orange);
                mExcel.setCellFontColor(row, 3, System.Drawing.Color.White);
                mExcel.setCellColor(row, 3, System.Drawing.Color.Orange);
                row ++;
                row ++;
				#endregion

				mExcel.setCellValue(row,2,"Total Receipts less Gratuities");
				// totalF and totalP are added as signed amounts.
				mExcel.setCellValue(row,3,totalF + totalP);
				mExcel.setCellFontColor(row,2,System.Drawing.Color.White);
				mExcel.setCellColor(row,2,System.Drawing.Color.Blue);
				mExcel.setCellFontColor(row,3,System.Drawing.Color.White);
				mExcel.setCellColor(row,3,System.Drawing.Color.Blue);
				row ++;

                // Commission blocks go below the receipts, and the returned row is where the
                // report continues.
                row = printEmployeeCommissions(row, pUserID, pCashUpID);
				// Altered Transactions by User

                row ++;
                // The altered section follows the commission blocks.
                mExcel.setCellValue(row, 1, "Altered Transactions by User");
                mExcel.setRowFontBold(row);
                row ++;

                total = decimal.Zero;

                // The Reversed query uses pCashUpID and pUserID, so it lists what this user
                // altered into this cash-up number; the All filter adds nothing.
                dt = getSummaryReportNewDataTable(SuhCashUp.summaryReportTransType.Reversed, pUserID, pCashUpID, transFilter.All,false);

                foreach (DataRow dr in dt.Rows)
                {
                    // Each altered row is coloured red before its cells are filled.
                    mExcel.setRowFontColor(row,System.Drawing.Color.Red);
					mExcel.setCellValue(row,1,SdlDB.SQLGetString(dr[1]).Trim());
					mExcel.setCellValue(row,2,SdlDB.SQLGetString(dr[2]).Trim());
					mExcel.setCellValue(row,3,SdlDB.SQLGetDecimal(dr[3]));
					total += SdlDB.SQLGetDecimal(dr[3]);
					row ++;
                }

				// The altered total ends the report.
				mExcel.setCellValue(row,2,"Total Altered Transactions by User");
				mExcel.setCellValue(row,3,total);
				mExcel.setCellFontColor(row,2,System.Drawing.Color.White);
				mExcel.setCellColor(row,2,System.Drawing.Color.Red);
				mExcel.setCellFontColor(row,3,System.Drawing.Color.White);
				mExcel.setCellColor(row,3,System.Drawing.Color.Red);
			}
			catch (System.Exception exp)
			{
				// Wrapped and re-thrown to runReport.
				throw new System.Exception("Could not load transactions",exp);
			}
		}

		    /// <summary>
		    /// Builds 40-column receipt lines for the terminal printer and fills pTotals. It
		    /// returns an empty list unless the app is POS and a terminal was given.
		    /// </summary>
		    public List<string> SummaryReportForPOS(int pUserID, int pCashUpID, bool pConsolidated, out Totals pTotals, bool pDoHeader = true)
		    {
                // The out value is set first, so a caller gets zeros on the early return.
                pTotals = new Totals();
			    List<string> lines = new List<string>();

			    // Only POS with a terminal produces lines.
			    if ((int)SdlDB.CurrentApp != (int)JalvaVel.LordaliaWCF.Enums.App.POS || mPosTerm == null) return lines;

			    DataTable dt;

                decimal amount = decimal.Zero;
                // Unposted charges and levies.
                decimal totalRev = decimal.Zero;
                // Expenses.
                decimal totalPayout = decimal.Zero;
                decimal totalCash = decimal.Zero;
                decimal totalCC = decimal.Zero;
	            // Payout total.
	            decimal totalCashPayOuts = decimal.Zero;
	            decimal totalBT = decimal.Zero;
	            // All payment rows, added once each.
	            decimal totalPay = decimal.Zero;
	            decimal totalOP = decimal.Zero;
	            decimal totalComms = decimal.Zero;
                // Postings to accounts, plus reservations when allowed.
                decimal totalVal = decimal.Zero;

                // Ensures the Cash Balance line is added only once.
                bool addedCashBalance = false;
                decimal totalSales = decimal.Zero;
                decimal cashUpFloatRec = decimal.Zero;
                decimal cashUpCOH = decimal.Zero;
                string line = "";
                // Where the Cash On Hand and Short / Over lines are inserted; zero means no
                // insertion.
                int cashUpPos = 0;

				// Get the cash up date as all transactions have the same date
				DateTime cashUpDate = getCashUpDate(pCashUpID,false);

				// HEADER INFORMATION IF REQUIRED
				if (pConsolidated)
				{
					if (pDoHeader)
					{
                        // With pDoHeader the venue name and VAT number, title and date come first;
                        // without it only user, number and time are printed.
                        line = SdlCache.ActiveVenueName + " " + SdlCache.ActiveVenueVATRegNo;
					    lines.Add(SdlCache.WrapText(line, 40)); 
					    lines.Add(SdlCache.WrapText("Cash-Ups Report", 40));
					    lines.Add(SdlCache.WrapText("Date:" + cashUpDate.Date.ToString("dd MMM yyyy"), 40));
					    // A line holding only a line break acts as a spacer.
					    lines.Add("\n");
					    lines.Add(SdlCache.WrapText("ID:" + SdlCache.DisplayName(pUserID), 40));
					    lines.Add(SdlCache.WrapText("Nr:" + pCashUpID ,40));
					    lines.Add(SdlCache.WrapText("Time:" + cashUpDate.ToString("HH:mm:ss"), 40));
					}
					else
					{
					    lines.Add(SdlCache.WrapText("ID:" + SdlCache.DisplayName(pUserID), 40));
					    lines.Add(SdlCache.WrapText("Nr:" + pCashUpID ,40));
					    lines.Add(SdlCache.WrapText("Time:" + cashUpDate.ToString("HH:mm:ss"),40));
					}
				}
				else
				{
					// Single cash-up header: number and user, then date and time.
					line = "Cash Up " + pCashUpID + ":" + SdlCache.DisplayName(pUserID);
					lines.Add(SdlCache.WrapText(line,40));
					lines.Add(SdlCache.WrapText(cashUpDate.Date.ToString("dd MMM yyyy") + " " + cashUpDate.ToString("HH:mm:ss"),40));
	
					lines.Add("\n\n");
				}

                // With the exclude box ticked, sales, postings and expenses are skipped and
                // printing goes on at the float and payments.
                if (!ExcludeCheckBox.Checked)
                {
			        // Get Product charges
			        dt = getSummaryReportNewDataTable(SuhCashUp.summaryReportTransType.Charges, pUserID, pCashUpID, transFilter.ChargesNotPosted,true);

			        // true asks for category grouping, which applies here because the method
			        // returned earlier unless running under POS with a terminal.
			        foreach (DataRow dr in dt.Rows)
			        {
				        amount = SdlDB.SQLGetDecimal(dr[3]);
				        totalRev += amount;

				        // In consolidated mode the per-item lines are not printed.
				        if (!pConsolidated)
					        lines.Add(GetPosCashupLine(SdlDB.SQLGetString(dr[1]),amount,false));
			        }

			        // Get Levy charges
			        dt = getSummaryReportNewDataTable(SuhCashUp.summaryReportTransType.Levies, pUserID, pCashUpID, transFilter.ChargesNotPosted,false);

			        foreach (DataRow dr in dt.Rows)
			        {
				        amount = SdlDB.SQLGetDecimal(dr[3]);
				        totalRev += amount;

				        if (!pConsolidated)
					        lines.Add(GetPosCashupLine(SdlDB.SQLGetString(dr[1]),amount,false));
			        }

			        if (pConsolidated)
			        {
                        // In consolidated mode sales come from one SUM query. The per-line charge
                        // rows above are added to totalRev but are not printed.
                        string sqlSales = "SELECT SUM(Amount) FROM SdTransactions TT WHERE CashUpNumber=" + pCashUpID + " AND (TT.ProductID IS NOT NULL OR TT.LevyID IS NOT NULL) AND  (TT.PosTabID IS NULL OR TT.ReservationID IS NULL) AND (TT.PosTabID IS NULL OR TT.AccountID IS NULL)";
                        // Sums charges and levies of this cash-up that are neither on a tab with a
                        // reservation nor on a tab with an account.
                        DataTable dtSales = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sqlSales));

                        // The SUM gives one row, so one Sales line is added.
                        if (dtSales.Rows != null)
                        {
                            foreach (DataRow dr in dtSales.Rows)
                            {
                                totalSales += SdlDB.SQLGetDecimal(dr.ItemArray[0]);
                                lines.Add(GetPosCashupLine("Sales", totalSales, false));
                                pTotals.TotalSales += totalSales;
                            }
                        }
			        }
			        else
				        lines.Add(GetPosCashupLine("Total Sales",totalRev,true));

			        // amount is reused to sum the account postings.
			        amount = decimal.Zero;

			        // Get Product charges posted to account
			        dt = getSummaryReportNewDataTable(SuhCashUp.summaryReportTransType.Charges, pUserID, pCashUpID, transFilter.PostedToAccount, true);

			        foreach (DataRow dr in dt.Rows)
			        {
				        amount += SdlDB.SQLGetDecimal(dr[3]);

				        if (!pConsolidated)
					        lines.Add(GetPosCashupLine(SdlDB.SQLGetString(dr[1]),SdlDB.SQLGetDecimal(dr[3]),false));
			        }

			        // Get Levy charges posted to destination account
			        dt = getSummaryReportNewDataTable(SuhCashUp.summaryReportTransType.Levies, pUserID, pCashUpID, transFilter.PostedToAccount,false);

			        foreach (DataRow dr in dt.Rows)
			        {
				        amount += SdlDB.SQLGetDecimal(dr[3]);
				        if (!pConsolidated)
					        lines.Add(GetPosCashupLine(SdlDB.SQLGetString(dr[1]),SdlDB.SQLGetDecimal(dr[3]),false));
			        }

			        // The account posting total appears only when not zero and not in consolidated
			        // mode.
			        if (amount != decimal.Zero)
			        {
				        if (!pConsolidated)
					        lines.Add(GetPosCashupLine("Total Posted to Accounts",amount,true));
			        }


                    // totalVal collects postings to accounts and, when reservations or conferences
                    // may be run, postings to reservations too.
                    totalVal = amount;

			        // Reset for the reservation postings.
			        amount = decimal.Zero;

			        // Get Product charges posted to reservation
			        dt = getSummaryReportNewDataTable(SuhCashUp.summaryReportTransType.Charges, pUserID, pCashUpID, transFilter.PostedToReservation,true);

			        foreach (DataRow dr in dt.Rows)
			        {
				        amount += SdlDB.SQLGetDecimal(dr[3]);

				        if (!pConsolidated)
					        lines.Add(GetPosCashupLine(SdlDB.SQLGetString(dr[1]),SdlDB.SQLGetDecimal(dr[3]),false));
			        }

			        // Get Levy charges posted to destination reservation
			        dt = getSummaryReportNewDataTable(SuhCashUp.summaryReportTransType.Levies, pUserID, pCashUpID, transFilter.PostedToReservation,false);

			        foreach (DataRow dr in dt.Rows)
			        {
				        amount += SdlDB.SQLGetDecimal(dr[3]);

				        if (!pConsolidated)
					        lines.Add(GetPosCashupLine(SdlDB.SQLGetString(dr[1]),SdlDB.SQLGetDecimal(dr[3]),false));
			        }

                    // Reservation postings join totalVal only for application 2 or 128.
                    if (SdlDB.DBServer.MayExecuteApp(2) || SdlDB.DBServer.MayExecuteApp(128))
                    {
                        totalVal += amount;
                        if (!pConsolidated && amount != decimal.Zero)
                            lines.Add(GetPosCashupLine("Total Posted to Reservations", amount, true));

                        if (!pConsolidated && totalVal != decimal.Zero)
                            lines.Add(GetPosCashupLine("Total Postings", totalVal, true));
                    }

			        // Consolidated mode prints one Posting line with the combined postings.
			        if (pConsolidated && totalVal != decimal.Zero)
				        lines.Add(GetPosCashupLine("Posting", totalVal, false));

			        // TotalSales is only non-zero in consolidated mode. In single mode it is just
			        // the postings total.
			        pTotals.TotalSales = totalSales + totalVal;

			        // Single mode prints sales, postings and levies together.
			        if (!pConsolidated)
				        lines.Add(GetPosCashupLine("Sales + Postings + Levies",totalRev + totalVal,true));

                    // Get Expenses
                    dt = getSummaryReportNewDataTable(SuhCashUp.summaryReportTransType.Expenses, pUserID, pCashUpID, transFilter.All,false);

                    // Expenses under the All filter, that is without a channel clause.
                    foreach (DataRow dr in dt.Rows)
                    {
                        amount = SdlDB.SQLGetDecimal(dr[3]);
                        totalPayout += amount;
                        if (!pConsolidated)
                            lines.Add(GetPosCashupLine(SdlDB.SQLGetString(dr[1]), amount, false));
                    }

                    if (pConsolidated)
                    {
                        // Consolidated mode prints one Expenses line, even when it is zero.
                        lines.Add(GetPosCashupLine("Expenses", totalPayout, false));
                    }


			        if ( !pConsolidated && totalPayout != decimal.Zero)
				        lines.Add(GetPosCashupLine("Total Expenses", totalPayout,true));

			        // The expenses total goes to the Totals out value.
			        pTotals.TotalExpenses = totalPayout;

                }

                // Both parts are zero when the exclude box is ticked.
                pTotals.TotalRevenue = pTotals.TotalSales + pTotals.TotalExpenses;


                // CASHUP FLOAT
                dt = getSummaryReportNewDataTable(SuhCashUp.summaryReportTransType.Payments, pUserID, pCashUpID, transFilter.All,false);

                // Float lines depend on the float control of the user being cashed up, pUserID.
                bool cashupoaming = false;
                // Looks the cashed-up user up in the cache; the loop stops at the first match.
                foreach (SdlUser user in SdlCache.Users)
                {
                    if (user.UserID == pUserID)
                    {
                        if (user.FloatControl)
                        {
                            cashupoaming = true;
                            // Float lines are added only when an SXCashUps row exists for this
                            // cash-up.
                            if (this.getCashupFloatAmounts(pCashUpID, out cashUpFloatRec, out cashUpCOH))
                            {
                                lines.Add(GetPosCashupLine("Float Received", cashUpFloatRec, false));
                                // The Cash On Hand and Short / Over lines go in at this position
                                // unless a cash or payout row moves it further down.
                                cashUpPos = lines.Count;
                            }

                        }
                        break;
                    }
                }

                // Payment type of the current row.
                int paytype = 0;

		        // Get Payments...

		        foreach (DataRow dr in dt.Rows)
		        {
			        // Column 3 is the row's amount, totalled per type and forex currency.
			        amount = SdlDB.SQLGetDecimal(dr[3]);
			        // Column 6 is the expense type ID. An expense-type payment with ID 6 is
			        // counted as a bank transfer before the payment type is looked at.
			        if (SdlDB.SQLGetId(dr[6]) == 6)
				        totalBT += amount;
			        else
			        {
				        // Column 0 is the payment type ID.
				        paytype = SdlDB.SQLGetId(dr[0]);
				        switch (paytype)
				        {								// PaymentMethod
                            case (int)PaymentMethod.PayOut:
                                totalCashPayOuts += amount;
						        break;
                            case (int)PaymentMethod.Cash:
                                totalCash += amount;
						        break;
                            case (int)PaymentMethod.CreditCard:
                                totalCC += amount;
						        break;
                            case 4:
                            case 8:
                            case 9:
                                totalBT += amount;
						        break;
                            case 3:
                            case 5:
                            case 7:
                            case 11:
                            case 14:
                            case 15:
                            case 16:
							    totalOP += amount;
						        break;
						        // Any other ID also goes to other payments, so the IDs listed just
						        // above give the same result as this default.
						        default:
							        totalOP += amount;
						        break;
				        }
			        }

                    // The cash balance line is printed once, on the first row after which payouts
                    // total above zero.
                    if (!addedCashBalance && totalCashPayOuts > decimal.Zero)
                    {
                        // Single mode prints payouts plus the cash counted so far.
                        addedCashBalance = true;
                        if (!pConsolidated)
                            lines.Add(GetPosCashupLine("Cash Balance", totalCashPayOuts + totalCash, true));
                    }

			        // Every payment row adds into totalPay whatever its type.
			        totalPay += amount;

			        // In consolidated mode, zero payment rows are left out.
			        if (!pConsolidated || amount != decimal.Zero)
			        {
				        // Consolidated mode leaves out zero rows.
				        lines.Add(GetPosCashupLine(SdlDB.SQLGetString(dr[1]),amount,false));
				        // After a Cash or payout row the payout rows are listed, and the insertion
				        // point moves below them.
				        switch (SdlDB.SQLGetId(dr[0]))
				        {
					        case (int)PaymentMethod.Cash:
					        case (int)PaymentMethod.PayOut:
						        //Get the Payouts
						        DataTable dtP = getSummaryReportPayOuts(pUserID,pCashUpID);
						        foreach (DataRow payOutRow in dtP.Rows)
						        {
							        // amount is reused for each payout row.
							        amount = SdlDB.SQLGetDecimal(payOutRow[3]);

							        totalCashPayOuts += amount;
							        lines.Add(GetPosCashupLine(SdlDB.SQLGetString(payOutRow[1]),amount,false));
						        }
						        // Cash On Hand will now go after the payouts.
						        cashUpPos = lines.Count;
						        break;
				        }
			        }
		        }
		
		        // Short / Over is float received minus cash on hand. For example 500 - 450 gives
		        // 50.
		        if (cashUpPos > 0 & cashupoaming)
		        {
			        // Inserted at cashUpPos, with Short / Over directly after it.
			        lines.Insert(cashUpPos,GetPosCashupLine("Cash On Hand",cashUpCOH,false));
			        lines.Insert(cashUpPos+1,GetPosCashupLine("Short / Over ",cashUpFloatRec - cashUpCOH,false));
		        }

		        // Total Receipts adds payments and payouts.
		        if (!pConsolidated)
			        lines.Add(GetPosCashupLine("Total Receipts",totalPay + totalCashPayOuts,true));

		        pTotals.TotalCash = totalCash;
		        pTotals.TotalCreditCard = totalCC;
		        pTotals.TotalBankTransfer = totalBT;
		        pTotals.TotalPayOuts = totalCashPayOuts;
		        pTotals.TotalOtherPayments = totalOP;

		        // Get Gratuities
		        amount = decimal.Zero;
		        decimal gratuities = decimal.Zero;

		        // Gratuities under the All filter.
		        DataTable dtg = getSummaryReportNewDataTable(SuhCashUp.summaryReportTransType.Gratuities, pUserID, pCashUpID, transFilter.All,false);

		        foreach (DataRow dr in dtg.Rows)
		        {
			        amount = SdlDB.SQLGetDecimal(dr[3]);
			        gratuities += amount;
			        if (!pConsolidated)
				        lines.Add(GetPosCashupLine(SdlDB.SQLGetString(dr[1]),amount,false));
		        }

		        // Payments and gratuities are added as signed amounts.
		        if (!pConsolidated)
			        lines.Add(GetPosCashupLine("Total Receipts - Gratuities",totalPay + gratuities,true));

                // Consolidated mode prints one Gratuity line when not zero.
                if (pConsolidated && gratuities != decimal.Zero) lines.Add(GetPosCashupLine("Gratuity", gratuities, false));

                // The balance adds sales, postings, expenses, all payment totals, payouts and
                // gratuities as signed amounts.
                if (pConsolidated)
                  lines.Add(GetPosCashupLine ( "Balance", totalSales + totalVal + totalPayout + (totalCash + totalCC + totalBT + totalOP + totalCashPayOuts + gratuities), false ));

                
                // Loaded from the server for its commission percentage.
                SdlUser cashUpUser = SdlDB.DBServer.LoadUser(pUserID);
                // A commission line is printed for each row of the sum query, which is a single
                // row.
                if (cashUpUser.CommPercOnPosSales > 0)
                {

                    // Sum of the three commission expense types in this cash-up, as created by
                    // saveEmpCommTrans.
                    string sql = "SELECT SUM(Amount) FROM SdTransactions WHERE CashUpNumber=" + pCashUpID + " AND ExpenseTypeID  IN (" + (int)ExpenseTypeConsts.PosCommission + "," + (int)ExpenseTypeConsts.ConferenceCommission + "," + (int)ExpenseTypeConsts.ReservationCommission + ")";
                    DataTable commissionSum = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));

                    if (commissionSum.Rows != null)
                    {

                        foreach (DataRow sumRow in commissionSum.Rows)
                        {

                            totalComms += SdlDB.SQLGetDecimal(sumRow.ItemArray[0]);
                            lines.Add(GetPosCashupLine("Commission Due", totalComms, false));
                            pTotals.TotalCommissionDue += totalComms;
                        }
                    }
                }

                // Spacer at the end of the receipt.
                lines.Add("\n\n");

		        pTotals.TotalGratuities = gratuities;


                // The same sum as the consolidated Balance line.
                pTotals.Total = totalSales + totalVal + totalPayout + (totalCash + totalCC + totalBT + totalOP + totalCashPayOuts + gratuities);

                // GrandTotal adds TotalRevenue, which is sales plus expenses, to Total.
                pTotals.GrandTotal = pTotals.TotalRevenue + pTotals.Total;

		        return lines;
		
	
	    }


        /// <summary>
        /// Formats one line for the 40-column receipt. Empty or null text gives an empty string.
        /// </summary>
        public static string GetPosCashupLine(string pText, decimal pAmount, bool pIsTotal)
		{
			if (String.IsNullOrEmpty(pText))
				return String.Empty;

			if (pIsTotal)
			{
                // A total is right-aligned to 40 characters and followed by a blank line. For
                // example "Total Sales : R12.50" ends up in the rightmost 20 characters.
                pText = pText + " : " + SdlCache.ActiveVenueCurrencySymbol + pAmount.ToString("0.00");
				// PadLeft(40) right-aligns the text; longer text is left as it is.
				pText = pText.PadLeft(40) + "\n\n";

			}
			else
			{
				// Names longer than 20 characters are cut to 20. The amount fills the right-hand
				// 20 characters, so a line is exactly 40 characters when the amount fits.
				if (pText.Length > 20)
					pText = pText.Substring(0,20);

                // Example with a one-character symbol: "Cash" and 12.5 give "Cash" plus 16 spaces,
                // then 14 spaces, the symbol and "12.50".
                pText = pText.PadRight(20) + ((SdlCache.ActiveVenueCurrencySymbol + pAmount.ToString("0.00"))).PadLeft(20);
			}
			// Total lines end with two line breaks; item lines have none.
			return pText;
		}

		/// <summary>
		/// Returns summary rows with the same layout for every type: 0 ID, 1 name, 2 description, 3
		/// amount. Payments add 4 forex amount, 5 forex currency and 6 expense type.
		/// </summary>
		private DataTable getSummaryReportNewDataTable(summaryReportTransType pSelection, int pUserID, int pCashUpID, SuhCashUp.transFilter pTransFilter = SuhCashUp.transFilter.All, bool pSummariseChargesByCat = false)
		{
			string sql = string.Empty;
			// Replaced by the query result before it is returned.
			DataTable dt = new DataTable();

			switch (pSelection)
			{
				case summaryReportTransType.Charges:
					// The category grouping is used only for POS with a terminal and when asked
					// for. It needs a cash-up number, because it filters on CashUpNumber and
					// UserID directly.
					if (((int)SdlDB.CurrentApp == (int)JalvaVel.LordaliaWCF.Enums.App.POS && mPosTerm != null) & pSummariseChargesByCat)
					{
						// Charges grouped by category: column 0 is the CategoryID and columns 1
						// and 2 the product type's name and description.
						sql = "SELECT CategoryID, SdlProductTypes.Name, SdlProductTypes.Description, SUM(Amount) FROM SdTransactions" 
							+ " LEFT JOIN SdlProductTypes ON SdlProductTypes.ProductTypeID=CategoryID"
							+ " WHERE SdTransactions.ProductID IS NOT NULL AND SdTransactions.UserID=" + pUserID 
							+ " AND SdTransactions.CashUpNumber=" + pCashUpID 
							+ " AND CategoryID IS NOT NULL"
							+ getTransactionFilter(pTransFilter, "SdTransactions")
							+ " GROUP BY CategoryID, SdlProductTypes.Name, SdlProductTypes.Description";

						
						// Charges without a category are grouped by product type and get
						// CategoryID -1, so they merge into the category table's shape.
						string uncategorisedSql = "SELECT -1 AS 'CategoryID', SdlProductTypes.Name, SdlProductTypes.Description, SUM(Amount) FROM SdTransactions" 
							+ " LEFT JOIN SdlProducts ON SdlProducts.ProductID=SdTransactions.ProductID"
							+ " LEFT JOIN SdlProductTypes ON SdlProductTypes.ProductTypeID=SdlProducts.ProductTypeID"
							+ " WHERE SdTransactions.ProductID IS NOT NULL AND SdTransactions.UserID=" + pUserID 
							+ " AND SdTransactions.CashUpNumber=" + pCashUpID 
							+ " AND CategoryID IS NULL"
							+ getTransactionFilter(pTransFilter, "SdTransactions")
							+ " GROUP BY SdlProductTypes.Name, SdlProductTypes.Description";

						dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));

						// Charges without a category, under ID -1.
						DataTable uncategorisedCharges = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(uncategorisedSql));

						// If either query returns nothing, the other table is used alone rather
						// than merged.
						if (uncategorisedCharges.Rows.Count > 0)
						{
							// DataTable.Merge appends the rows when the tables have no primary
							// key.
							if (dt.Rows.Count > 0)
								dt.Merge(uncategorisedCharges,true,MissingSchemaAction.Ignore);
							else
								dt = uncategorisedCharges;
						}

						// Returns here, so the shared query call at the end is not used for this
						// case.
						return dt;
					}
					else
					{
					    // Otherwise charges are grouped by product.
					    sql = "SELECT SdTransactions.ProductID, SdlProducts.Name, SdlProducts.Description, SUM(SdTransactions.Amount) FROM SdTransactions"
								+ " INNER JOIN SdlProducts ON SdlProducts.ProductID=SdTransactions.ProductID"
								+ " WHERE SdTransactions.ProductID IS NOT NULL";

						if (pCashUpID>0)
						{
							sql += " AND SdTransactions.CashUpNumber=" + pCashUpID;
						}
						else
						{
							sql += getNewCashupString("AND", "SdTransactions", pUserID);
						}
						// The channel filter comes after the cash-up filter.
						sql += getTransactionFilter(pTransFilter, "SdTransactions") + " GROUP BY SdTransactions.ProductID, SdlProducts.Name,SdlProducts.Description";
					}
					break;
				case summaryReportTransType.Levies:
					sql = "SELECT SdlLevies.LevyID, SdlLevies.Name, SdlLevies.Description, SUM(SdTransactions.Amount) FROM SdTransactions INNER JOIN SdlLevies ON SdlLevies.LevyID=SdTransactions.LevyID WHERE SdTransactions.LevyID IS NOT NULL";

					if (pCashUpID>0)
					{
						sql += " AND SdTransactions.CashUpNumber=" + pCashUpID;
					}
					else
					{
						sql += getNewCashupString("AND", "SdTransactions", pUserID);
					}
					sql += getTransactionFilter(pTransFilter, "SdTransactions") +  " GROUP BY SdlLevies.LevyID, SdlLevies.Name, SdlLevies.Description";
					break;
				case summaryReportTransType.Expenses:
					// Expenses leave out payment-type expenses, gratuities and commissions.
					sql = "SELECT SdTransactions.ExpenseTypeID, SdlExpenseTypes.Name, SdlExpenseTypes.Description, SUM(SdTransactions.Amount) FROM SdTransactions"
						+ " INNER JOIN SdlExpenseTypes ON SdlExpenseTypes.ExpenseTypeID=SdTransactions.ExpenseTypeID"
						+ " WHERE SdTransactions.ExpenseTypeID IS NOT NULL"
						+ " AND SdTransactions.ExpenseTypeID NOT IN " + SdlCache.GetExpensePayments() + " AND SdTransactions.ExpenseTypeID <> " + (int)ExpenseTypeConsts.Gratuity + mExcludeEmployeeCommissionStr
						+ (pCashUpID > 0 ? " AND SdTransactions.CashUpNumber=" + pCashUpID : getNewCashupString("AND", "SdTransactions", pUserID))
						+ getTransactionFilter(pTransFilter, "SdTransactions")
						+ " GROUP BY SdTransactions.ExpenseTypeID, SdlExpenseTypes.Name, SdlExpenseTypes.Description";
					break;
				case summaryReportTransType.Gratuities:
					// Gratuities are a single expense type.
					sql = "SELECT SdTransactions.ExpenseTypeID, SdlExpenseTypes.Name, SdlExpenseTypes.Description, SUM(SdTransactions.Amount) FROM SdTransactions"
								+ " INNER JOIN SdlExpenseTypes ON SdlExpenseTypes.ExpenseTypeID=SdTransactions.ExpenseTypeID"
								+ " WHERE SdTransactions.ExpenseTypeID=" + (int)ExpenseTypeConsts.Gratuity
								+ (pCashUpID > 0 ? " AND SdTransactions.CashUpNumber=" + pCashUpID : getNewCashupString("AND", "SdTransactions", pUserID))
								+ getTransactionFilter(pTransFilter, "SdTransactions")
								+ " GROUP BY SdTransactions.ExpenseTypeID, SdlExpenseTypes.Name, SdlExpenseTypes.Description";
					break;
				case summaryReportTransType.Payments:
					// The correlated subquery gives each payment type the total for its own forex
					// currency, or for no forex, so foreign-currency payments get separate rows.
					sql = "SELECT SdTransactions.PaymentTypeID "
						+ ",ISNULL(SdlPaymentTypes.Name,SdlExpenseTypes.Name) "
						+ ",ISNULL(SdlPaymentTypes.Description,SdlExpenseTypes.Description) "
						+ ",(SELECT SUM(T.Amount) "
						+ "FROM SdTransactions T "
						+ " WHERE ((T.PaymentTypeID IS NOT NULL AND T.PaymentTypeID=SdTransactions.PaymentTypeID AND ((T.ForexCurrencyID IS NULL AND SdTransactions.ForexCurrencyID IS NULL) OR (SdTransactions.ForexCurrencyID IS NOT NULL AND T.ForexCurrencyID=SdTransactions.ForexCurrencyID)))"
						+ " OR (T.ExpenseTypeID IS NOT NULL AND T.ExpenseTypeID=SdTransactions.ExpenseTypeID)) "
						+ (pCashUpID>0 ?  " AND T.CashUpNumber=" + pCashUpID : getNewCashupString("AND", "T", pUserID))
						+ getTransactionFilter(pTransFilter, "T")
						+ " ) "
						+ ",(SELECT SUM(T.ForexAmount) "
						+ "FROM SdTransactions T "
						+ "WHERE T.ForexCurrencyID IS NOT NULL AND T.ForexCurrencyID=SdTransactions.ForexCurrencyID " 
						+ (pCashUpID > 0 ? " AND T.CashUpNumber=" + pCashUpID : getNewCashupString("AND", "T", pUserID))
						+ getTransactionFilter(pTransFilter, "T")
						+ ") "
						+ ",ForexCurrencyID "
						+ ",SdTransactions.ExpenseTypeID "
						+ "FROM SdTransactions "
						+ "LEFT JOIN SdlPaymentTypes ON SdlPaymentTypes.PaymentTypeID=SdTransactions.PaymentTypeID "
						+ "LEFT JOIN SdlExpenseTypes ON SdlExpenseTypes.ExpenseTypeID=SdTransactions.ExpenseTypeID "
						+ "WHERE ((SdTransactions.PaymentTypeID IS NOT NULL AND SdTransactions.PaymentTypeID<>" + (int)PaymentMethod.PayOut + ") "
						+ " OR (SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID IN " + SdlCache.GetExpensePayments() + ")) "
						+ (pCashUpID>0 ? " AND SdTransactions.CashUpNumber=" + pCashUpID : getNewCashupString("AND", "SdTransactions", pUserID))
						+ getTransactionFilter(pTransFilter, "SdTransactions")
						+ " GROUP BY SdTransactions.PaymentTypeID, SdlPaymentTypes.Name, SdlPaymentTypes.Description, SdTransactions.ExpenseTypeID, SdlExpenseTypes.Name,SdlExpenseTypes.Description, SdTransactions.ForexCurrencyID";
					
						// Force cash payments to the top of the list
					sql += " ORDER BY " + 
						" CASE WHEN (SdTransactions.PaymentTypeID=" + (int)PaymentMethod.Cash + " OR SdTransactions.PaymentTypeID=" + (int)PaymentMethod.PayOut + ") THEN 0 ELSE 1 END";

					// Cash and payout rows sort first; other rows follow in no set order.
					break;
				case summaryReportTransType.Reversed:
					// So we want to display values based on the reversed cash up id and date only.
					sql = "SELECT 1,case when SdTransactions.ProductID > 0 then P.Name else (case when SdTransactions.LevyID > 0 then L.Name else (case when SdTransactions.ExpenseTypeID > 0 then E.Name else Pay.Name end) end) end,case when SdTransactions.ProductID > 0 then P.Description else (case when SdTransactions.LevyID > 0 then L.Description else (case when SdTransactions.ExpenseTypeID > 0 then E.Description else Pay.Description end) end) end,(SUM(SdTransactions.Amount) * -1) "
                        + "FROM SdTransactions "
                        + "LEFT JOIN SdlProducts P ON P.ProductID = SdTransactions.ProductID "
                        + "LEFT JOIN SdlLevies L ON L.LevyID = SdTransactions.LevyID "
                        + "LEFT JOIN SdlExpenseTypes E ON E.ExpenseTypeID = SdTransactions.ExpenseTypeID "
                        + "LEFT JOIN SdlPaymentTypes Pay ON Pay.PaymentTypeID = SdTransactions.PaymentTypeID "
                        + "WHERE SdTransactions.Cancel_TransactionID IS NOT NULL "
                        + "AND SdTransactions.Reversed_CashUpNumber = " + pCashUpID + " AND SdTransactions.Change_UserID = " + pUserID 
                        + " GROUP BY SdTransactions.ProductID,SdTransactions.LevyID,SdTransactions.ExpenseTypeID,SdTransactions.PaymentTypeID,P.Name,L.Name,E.Name,Pay.Name,P.Description,L.Description,E.Description,Pay.Description ORDER BY SdTransactions.ProductID,SdTransactions.LevyID,SdTransactions.ExpenseTypeID,SdTransactions.PaymentTypeID";
					// Amounts are negated so the altered section shows them as undone.
					break;

			}

			// Runs the query for every case except category-grouped charges.
			dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));

			return dt;			
		}

		private DataTable getSummaryReportPayOuts(int pUserID, int pCashUpID)
		{
			string sql = string.Empty;
			DataTable dt = new DataTable();

			// Sums PaymentMethod.PayOut rows for a cash-up or the user's open rows, without a
			// channel filter.
			sql = "SELECT SdTransactions.PaymentTypeID, SdlPaymentTypes.Name, SdlPaymentTypes.Description, SUM(SdTransactions.Amount) FROM SdTransactions"
					+ " INNER JOIN SdlPaymentTypes ON SdlPaymentTypes.PaymentTypeID=SdTransactions.PaymentTypeID"
					+ " WHERE SdTransactions.PaymentTypeID = " + (int)PaymentMethod.PayOut
					+ (pCashUpID > 0 ? " AND SdTransactions.CashUpNumber=" + pCashUpID : getNewCashupString("AND", "SdTransactions", pUserID))
					+ " GROUP BY SdTransactions.PaymentTypeID, SdlPaymentTypes.Name, SdlPaymentTypes.Description";			
				
			dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));

			return dt;			
		}

		/// <summary>
		/// Returns an extra AND clause for one sales channel. The SdPosTabs subqueries always refer
		/// to SdTransactions, so the outer query must still have that table when an alias is
		/// passed.
		/// </summary>
		private string getTransactionFilter(transFilter pFilter, string pAsTableName="SdTransactions")
		{
			switch (pFilter)
			{
				// Not posted: no tab, or a tab row without a reservation or account on the row or
				// on the tab.
				case transFilter.ChargesNotPosted:
					// Not posted: either no tab, or a tab with no reservation, external
					// reservation, external account or account.
					return " AND (" + pAsTableName + ".PosTabID IS NULL OR (" + pAsTableName + ".PosTabID IS NOT NULL AND " + pAsTableName + ".ReservationID IS NULL AND ((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NULL) AND (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NULL) AND " + pAsTableName + ".AccountID IS NULL)))";
				case transFilter.PostedToAccount:
					// Posted to an account: a tab row whose tab has an external account, or a row
					// with an account and no reservation.
					return " AND (" + pAsTableName + ".PosTabID IS NOT NULL AND (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NOT NULL) OR (SdTransactions.AccountID IS NOT NULL AND " + pAsTableName + ".ReservationID IS NULL)))";
				case transFilter.PostedToReservation:
					// Posted to a reservation: a tab row whose tab has an external reservation or
					// whose row has a reservation.
					return " AND (" + pAsTableName + ".PosTabID IS NOT NULL AND (((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NOT NULL) OR (SdTransactions.PosTabID IS NOT NULL AND " + pAsTableName + ".ReservationID IS NOT NULL)))";
				case transFilter.POS:
					// POS: tab rows without a reservation, conference reservation or account.
					return " AND " + pAsTableName + ".PosTabID IS NOT NULL AND (" + pAsTableName + ".ReservationID IS NULL AND " + pAsTableName + ".Conf_ReservationID IS NULL AND " + pAsTableName + ".AccountID IS NULL)";
				case transFilter.Reservations:
					// Reservations also take rows with no tab, reservation or account. That puts
					// walk-in receipts under reservations.
					return " AND " + pAsTableName + ".Conf_ReservationID IS NULL AND ((" + pAsTableName + ".PosTabID IS NULL AND " + pAsTableName + ".ReservationID IS NOT NULL) OR (" + pAsTableName + ".PosTabID IS NOT NULL AND " + pAsTableName + ".ReservationID IS NOT NULL) OR (" + pAsTableName + ".ReservationID IS NULL AND " + pAsTableName + ".PosTabID IS NULL AND " + pAsTableName + ".AccountID IS NULL))";
				case transFilter.Conference:
					// Conference rows, with or without a tab.
					return " AND " + pAsTableName + ".Conf_ReservationID IS NOT NULL AND ((" + pAsTableName + ".PosTabID IS NULL AND " + pAsTableName + ".Conf_ReservationID IS NOT NULL) OR (" + pAsTableName + ".PosTabID IS NOT NULL AND " + pAsTableName + ".Conf_ReservationID IS NOT NULL))";
				case transFilter.Accounts:
					// Account rows must not also belong to a reservation or conference.
					return " AND " + pAsTableName + ".AccountID IS NOT NULL AND (" + pAsTableName + ".Conf_ReservationID IS NULL AND  " + pAsTableName + ".ReservationID IS NULL)";
				// All and the remaining values add nothing.
				default:
					return "";
			}
		}

        #region Employee Comm
        /// <summary>
        /// Commission figures for one type, filled by getEmployeeCommissions and printed by
        /// printEmployeeCommissions.
        /// </summary>
        private struct EmployeeCommStruct
        {
            public decimal Sales;
            /// <summary>
            /// Discounts and other expenses added together, as signed amounts.
            /// </summary>
            public decimal Expenses;
            public decimal Commissionable;
            public decimal Commission;
            /// <summary>
            /// Credit card fees, signed the same way as the credit card payments.
            /// </summary>
            public decimal CCFees;
            /// <summary>
            /// Commission less the fees.
            /// </summary>
            public decimal CommissionDue;
        }

        private int printEmployeeCommissions(int pRow, int pUserID, int pCashUpID)
        {
            // Loaded from the server; a missing user leaves the row unchanged.
            JalvaVel.LordaliaWCF.SdlUser user = SdlDB.DBServer.LoadUser(pUserID);

            if (user == null || user.UserID <= 0)
                return pRow;

            // Each block needs its own percentage above zero and a result from
            // getEmployeeCommissions.
            if (user.CommPercOnPosSales > 0)
            {
                EmployeeCommStruct comStructPOS = new EmployeeCommStruct();
                if (getEmployeeCommissions(pCashUpID, user, ExpenseTypeConsts.PosCommission, out comStructPOS))
                {
                    // A blank row before the block.
                    pRow ++;

                    mExcel.setCellValue(pRow, 1, "Employee Commission - POS");
                    mExcel.setRowFontBold(pRow);
                    pRow ++;

                    // The label shows whether sales were taken excluding or including taxes.
                    mExcel.setCellValue(pRow, 1, "Total Sales " + (user.CommCalculateExclTaxes ? "(excl.)" : "(incl.)"));
                    // Values are written as text formatted to two decimals, then given the
                    // currency format.
                    mExcel.setCellValue(pRow, 2, comStructPOS.Sales.ToString("0.00"));
                    mExcel.setCellFormat(pRow, 2, mExcel.getCurrencyFormat());
                    pRow ++;

                    mExcel.setCellValue(pRow, 1, "Less Expenses");
                    mExcel.setCellValue(pRow, 2, comStructPOS.Expenses.ToString("0.00"));
                    mExcel.setCellFormat(pRow, 2, mExcel.getCurrencyFormat());
                    pRow ++;

                    mExcel.setCellValue(pRow, 1, "Total Commissionable Amount");
                    mExcel.setCellValue(pRow, 2, comStructPOS.Commissionable.ToString("0.00"));
                    mExcel.setCellFormat(pRow, 2, mExcel.getCurrencyFormat());
                    pRow ++;

                    // The percentage shown is the POS one.
                    mExcel.setCellValue(pRow, 1, "Commission at " + user.CommPercOnPosSales + "%");
                    mExcel.setCellValue(pRow, 2, comStructPOS.Commission.ToString("0.00"));
                    mExcel.setCellFormat(pRow, 2, mExcel.getCurrencyFormat());
                    pRow ++;

                    mExcel.setCellValue(pRow, 1, "Less Credit Card fees");
                    mExcel.setCellValue(pRow, 2, comStructPOS.CCFees.ToString("0.00"));
                    mExcel.setCellFormat(pRow, 2, mExcel.getCurrencyFormat());
                    pRow ++;

                    mExcel.setCellValue(pRow, 1, "Total Commission Due");
                    mExcel.setCellValue(pRow, 2, comStructPOS.CommissionDue.ToString("0.00"));
                    mExcel.setCellFormat(pRow, 2, mExcel.getCurrencyFormat());
                    pRow ++;
                }
            }

            // getEmployeeCommissions gives no result for ReservationCommission, so this block
            // writes nothing.
            if (user.CommPercOnAccomSales > 0)
            {
                EmployeeCommStruct comStructRes = new EmployeeCommStruct();
                if (getEmployeeCommissions(pCashUpID, user, ExpenseTypeConsts.ReservationCommission, out comStructRes))
                {
                    pRow ++;
                    mExcel.setCellValue(pRow, 1, "Employee Commission - Reservations");
                    mExcel.setRowFontBold(pRow);
                    pRow ++;

                    mExcel.setCellValue(pRow, 1, "Total Sales " + (user.CommCalculateExclTaxes ? "(excl.)" : "(incl.)"));
                    mExcel.setCellValue(pRow, 2, comStructRes.Sales.ToString("0.00"));
                    mExcel.setCellFormat(pRow, 2, mExcel.getCurrencyFormat());
                    pRow ++;

                    mExcel.setCellValue(pRow, 1, "Less Expenses");
                    mExcel.setCellValue(pRow, 2, comStructRes.Expenses.ToString("0.00"));
                    mExcel.setCellFormat(pRow, 2, mExcel.getCurrencyFormat());
                    pRow ++;

                    mExcel.setCellValue(pRow, 1, "Total Commissionable Amount");
                    mExcel.setCellValue(pRow, 2, comStructRes.Commissionable.ToString("0.00"));
                    mExcel.setCellFormat(pRow, 2, mExcel.getCurrencyFormat());
                    pRow ++;

                    mExcel.setCellValue(pRow, 1, "Commission at " + user.CommPercOnAccomSales + "%");
                    mExcel.setCellValue(pRow, 2, comStructRes.Commission.ToString("0.00"));
                    mExcel.setCellFormat(pRow, 2, mExcel.getCurrencyFormat());
                    pRow ++;

                    mExcel.setCellValue(pRow, 1, "Less Credit Card fees");
                    mExcel.setCellValue(pRow, 2, comStructRes.CCFees.ToString("0.00"));
                    mExcel.setCellFormat(pRow, 2, mExcel.getCurrencyFormat());
                    pRow ++;

                    mExcel.setCellValue(pRow, 1, "Total Commission Due");
                    mExcel.setCellValue(pRow, 2, comStructRes.CommissionDue.ToString("0.00"));
                    mExcel.setCellFormat(pRow, 2, mExcel.getCurrencyFormat());
                    pRow ++;
                }
            }

            // Likewise for ConferenceCommission, so this block writes nothing either.
            if (user.CommPercOnConfSales > 0)
            {
                EmployeeCommStruct comStructConf = new EmployeeCommStruct();
                if (getEmployeeCommissions(pCashUpID, user, ExpenseTypeConsts.ConferenceCommission, out comStructConf))
                {
                    pRow ++;
                    mExcel.setCellValue(pRow, 1, "Employee Commission - Conference");
                    mExcel.setRowFontBold(pRow);
                    pRow ++;

                    mExcel.setCellValue(pRow, 1, "Total Sales " + (user.CommCalculateExclTaxes ? "(excl.)" : "(incl.)"));
                    mExcel.setCellValue(pRow, 2, comStructConf.Sales.ToString("0.00"));
                    mExcel.setCellFormat(pRow, 2, mExcel.getCurrencyFormat());
                    pRow ++;

                    mExcel.setCellValue(pRow, 1, "Less Expenses");
                    mExcel.setCellValue(pRow, 2, comStructConf.Expenses);
                    mExcel.setCellFormat(pRow, 2, mExcel.getCurrencyFormat());
                    pRow ++;

                    mExcel.setCellValue(pRow, 1, "Total Commissionable Amount");
                    mExcel.setCellValue(pRow, 2, comStructConf.Commissionable.ToString("0.00"));
                    mExcel.setCellFormat(pRow, 2, mExcel.getCurrencyFormat());
                    pRow ++;

                    mExcel.setCellValue(pRow, 1, "Commission at " + user.CommPercOnConfSales + "%");
                    mExcel.setCellValue(pRow, 2, comStructConf.Commission.ToString("0.00"));
                    mExcel.setCellFormat(pRow, 2, mExcel.getCurrencyFormat());
                    pRow ++;

                    mExcel.setCellValue(pRow, 1, "Less Credit Card fees");
                    mExcel.setCellValue(pRow, 2, comStructConf.CCFees.ToString("0.00"));
                    mExcel.setCellFormat(pRow, 2, mExcel.getCurrencyFormat());
                    pRow ++;

                    mExcel.setCellValue(pRow, 1, "Total Commission Due");
                    mExcel.setCellValue(pRow, 2, comStructConf.CommissionDue.ToString("0.00"));
                    mExcel.setCellFormat(pRow, 2, mExcel.getCurrencyFormat());
                    pRow ++;
                }
            }

            // The caller continues writing at the returned row.
            return pRow;
        }

        /// <summary>
        /// Works out one commission type for a user. Reservation and Conference types always return
        /// false, so only PosCommission produces a result. Example: sales 1000, discounts -50 and
        /// other expenses -30 give expenses of -80. Commissionable is 1000 - 80 = 920, and 5% of
        /// that is 46. Credit card payments of -400 with a 2% deduction give fees of -8, so 38 is
        /// due.
        /// </summary>
        private bool getEmployeeCommissions(int pCashUpID, JalvaVel.LordaliaWCF.SdlUser pUser, ExpenseTypeConsts pExpenseType, out EmployeeCommStruct outEmpStruct)
        {
            // Zeros are returned in every false case.
            outEmpStruct = new EmployeeCommStruct();

            if (pExpenseType == ExpenseTypeConsts.ReservationCommission || pExpenseType == ExpenseTypeConsts.ConferenceCommission)
                return false;

            if (pUser == null)
                return false;

            if (pUser.UserID <= 0)
                return false;

            // Sales subtract Tax1 when the user's commission is worked out excluding taxes. Each
            // CASE also carries the commission-type exclusion, so earlier commission rows are
            // never counted as expenses.
            string sql = @"SELECT SUM(CASE WHEN(ProductID IS NOT NULL OR LevyID IS NOT NULL) THEN Amount" + (pUser.CommCalculateExclTaxes ? " - Tax1" : "") + @" ELSE 0 END) as Sales " +
                         @",SUM(CASE WHEN(ExpenseTypeID IS NOT NULL AND ExpenseTypeID=" + 5 + mExcludeEmployeeCommissionStr + @") THEN Amount ELSE 0 END) as Discount " +
                         @",SUM(CASE WHEN(ExpenseTypeID IS NOT NULL AND ExpenseTypeID<>" + 5 + mExcludeEmployeeCommissionStr + @") THEN Amount ELSE 0 END) as Expenses " +
                         @",SUM(CASE WHEN(PaymentTypeID IS NOT NULL AND PaymentTypeID=" + (int)PaymentMethod.CreditCard + @") THEN Amount ELSE 0 END) as CCPayments " +
                         @"FROM SdTransactions" + (pCashUpID > 0 ? " WHERE SdTransactions.CashUpNumber=" + pCashUpID : getNewCashupString("WHERE", "SdTransactions", pUser.UserID, TranType.Active));

            // Each type adds its own channel condition after the cash-up filter.
            switch (pExpenseType)
            {
                case ExpenseTypeConsts.PosCommission:
                    // POS commission covers tab rows.
                    sql += @" AND PosTabID IS NOT NULL";
                    break;
                case ExpenseTypeConsts.ReservationCommission:
                    sql += @" AND PosTabID IS NULL AND ReservationID IS NOT NULL AND Conf_ReservationID IS NULL";

                    // Unless extras are included, reservation commission counts only products
                    // whose product type is Accommodation.
                    if (!pUser.CommInclResExtras) sql += " AND SdTransactions.ProductID IN (SELECT ProductID FROM SdlProducts WHERE ProductTypeID IN (SELECT ProductTypeID FROM SdlProductTypes WHERE SdlProductTypes.ProductTypeType="+(int)ProductTypeTypeConsts.Accommodation+"))";
                    break;
                case ExpenseTypeConsts.ConferenceCommission:
                    sql += @" AND PosTabID IS NULL AND Conf_ReservationID IS NOT NULL";
                    // Unless extras are included, conference commission counts only products whose
                    // product type is Conference.
                    if (!pUser.CommInclConfExtras) sql += " AND SdTransactions.ProductID IN (SELECT ProductID FROM SdlProducts WHERE ProductTypeID IN (SELECT ProductTypeID FROM SdlProductTypes WHERE SdlProductTypes.ProductTypeType="+(int)ProductTypeTypeConsts.Conference+"))";
                    break;
            }

            // The SUM query gives one row with four columns: sales, discount, expenses and credit
            // card payments.
            DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));

            if (dt.Rows.Count > 0)
            {
                decimal totalSales = SdlDB.SQLGetDecimal(dt.Rows[0].ItemArray[0]);

                decimal totalDiscount = SdlDB.SQLGetDecimal(dt.Rows[0].ItemArray[1]);
                decimal totalExpenses = SdlDB.SQLGetDecimal(dt.Rows[0].ItemArray[2]);
                decimal totalCCPayments = SdlDB.SQLGetDecimal(dt.Rows[0].ItemArray[3]);
                // Discounts and other expenses added together.
                decimal totalExpDiscs = totalDiscount + totalExpenses;
                // Math.Abs makes discounts and expenses reduce the commissionable amount whichever
                // sign they are stored with.
                decimal totalCommissionable = totalSales - Math.Abs(totalExpDiscs);
                // The percentage is always CommPercOnPosSales, whatever pExpenseType is.
                decimal totalCommission = totalCommissionable * Convert.ToDecimal(pUser.CommPercOnPosSales) / 100;

                // Zero unless the condition below holds.
                decimal totalCreditCardFees = 0;
                // Fees are deducted only when credit card payments total below zero and a
                // deduction percentage is set.
                if (totalCCPayments < 0 && pUser.CommDeductCCPerc > 0)
                    totalCreditCardFees = totalCCPayments * Convert.ToDecimal(pUser.CommDeductCCPerc) / 100;

                // Math.Abs likewise makes the fees reduce the commission due whatever their sign.
                decimal totalCommDue = totalCommission - Math.Abs(totalCreditCardFees);

                outEmpStruct = new EmployeeCommStruct
                {
                    Sales = totalSales
                    ,Expenses = totalExpDiscs
                    ,Commissionable = totalCommissionable
                    ,Commission = totalCommission
                    ,CCFees = totalCreditCardFees
                    ,CommissionDue = totalCommDue
                };

                // True whenever the query returned a row, even when every amount is zero.
                return true;
            }


            return false;
        }

		/// <summary>
		/// Adds a commission expense for each commission type whose amount due is positive, then
		/// pulls those new rows into the cash-up just closed.
		/// </summary>
		private bool saveEmpCommTrans(int pCashUpID, JalvaVel.LordaliaWCF.SdlUser pUser)
        {
		    try
		    {
                if (pUser == null)
                    return false;

                if (pUser.UserID <= 0)
                    return false;

                // Filled by each getEmployeeCommissions call.
                EmployeeCommStruct comStruct = new EmployeeCommStruct();
			    JalvaVel.LordaliaWCF.BrameviaTransaction trans;
                string userName = SdlCache.DisplayName(pUser);

                // getEmployeeCommissions returns true only for PosCommission, so only the POS
                // block can add a row.
                if (pUser.CommPercOnPosSales > 0 && getEmployeeCommissions(pCashUpID, pUser, ExpenseTypeConsts.PosCommission, out comStruct))
                {
                    // A zero or negative commission due writes no expense.
                    if (comStruct.CommissionDue > 0)
                    {
                        // LoadTransaction supplies a new expense transaction to fill in.
                        trans = SdlDB.DBServer.LoadTransaction(JalvaVel.LordaliaWCF.Enums.TransactionTypes.Expense);
                        trans.Amount = comStruct.CommissionDue;
                        trans.ExpenseTypeID = (int)ExpenseTypeConsts.PosCommission;
                        trans.Comments = "Employee Commission - POS - " + userName ;
                        trans.UserID = pUser.UserID;
                        // Saved with the cashed-up user's ID as the last argument.
                        SdlDB.DBServer.SaveNewTransaction(ref trans, -1, -1, -1, -1, true, pUser.UserID);
                    }
                }

                // getEmployeeCommissions gives no result for this type, so no reservation row is
                // written.
                if (pUser.CommPercOnAccomSales > 0 && getEmployeeCommissions(pCashUpID, pUser, ExpenseTypeConsts.ReservationCommission, out comStruct))
                {
                    if (comStruct.CommissionDue > 0)
                    {
                        trans = SdlDB.DBServer.LoadTransaction(JalvaVel.LordaliaWCF.Enums.TransactionTypes.Expense);
                        trans.Amount = comStruct.CommissionDue;
                        trans.ExpenseTypeID = (int)ExpenseTypeConsts.ReservationCommission;
                        trans.Comments = "Employee Commission - Reservations - " + userName;
                        trans.UserID = pUser.UserID;
                        SdlDB.DBServer.SaveNewTransaction(ref trans, -1, -1, -1, -1, true, pUser.UserID);
                    }
                }

                if (pUser.CommPercOnConfSales > 0 && getEmployeeCommissions(pCashUpID, pUser, ExpenseTypeConsts.ConferenceCommission, out comStruct))
                {
                    if (comStruct.CommissionDue > 0)
                    {
                        trans = SdlDB.DBServer.LoadTransaction(JalvaVel.LordaliaWCF.Enums.TransactionTypes.Expense);
                        trans.Amount = comStruct.CommissionDue;
                        trans.ExpenseTypeID = (int)ExpenseTypeConsts.ConferenceCommission;
                        trans.Comments = "Employee Commission - Conference - " + userName;
                        trans.UserID = pUser.UserID;
                        SdlDB.DBServer.SaveNewTransaction(ref trans, -1, -1, -1, -1, true, pUser.UserID);
                    }
                }
            }
		    catch(Exception ex)
		    {
                // Errors are logged and false returned; the finally block still runs.
                SdlDB.WriteLog(ex, SdlDB.LogType.Cash);
                return false;
		    }
            finally
		    {
                // Shared parameter for both UPDATE statements.
                List<DBParam> lParams = new List<DBParam>();
                DBParam lParam;
                lParam.Name = "@CashUpNumber";
                lParam.DBType = SqlDbType.Int;
                lParam.Value = pCashUpID;
                lParams.Add(lParam);

			    // The date is copied from a row already in this cash-up, so the commission rows
			    // share the cash-up's DateCashedUp.
			    string sql = "UPDATE SdTransactions SET CashUpNumber=@CashUpNumber,DateCashedUp=(SELECT TOP 1 DateCashedUp FROM SdTransactions WHERE CashUpNumber=@CashUpNumber)" + getNewCashupString("WHERE", "", pUser.UserID, TranType.Active);
			    
                // Stamps the new commission rows, and any other Active rows of the user, with this
                // cash-up's number and date.
                SdlDB.DBServer.SetDataSet2(sql, lParams);

                // reverses
                sql = "UPDATE SdTransactions SET Reversed_CashUpNumber=@CashUpNumber" + getNewCashupString("WHERE", "", pUser.UserID, TranType.Reversals);

                // Stamps any reversals of this user still waiting.
                SdlDB.DBServer.SetDataSet2(sql, lParams);

            }

            // Reached only when the try block completed.
            return true;
	    }
        #endregion

       
	}
}
