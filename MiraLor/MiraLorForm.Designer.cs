using System;
using System.Drawing;
using System.Windows.Forms;

namespace MiraLor
{
    /// <summary>
    /// The controls of the POS window, laid out for its fixed 1024x768 screen. The home screen (panelPosTab)
    /// holds the table list and a grid of 140x110 buttons; the table screen (panelTabTrans) the table's lines,
    /// the action buttons, and the category, sub-category and product panels that loadLayout and addButtons
    /// arrange for the terminal's layout.
    /// </summary>
    public partial class MiraLorForm
    {
        /// <summary>The window's timers and other components go with it.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelPosTab = new Elegant.Ui.Panel();
            this.panelTabTrans = new Elegant.Ui.Panel();
            this.panel1 = new Panel();
            this.pictureBox1 = new PictureBox();
            this.pictureBox2 = new PictureBox();
            this.pictureBox3 = new PictureBox();
            this.groupBox2 = new GroupBox();
            this.labelTerminalInfo = new Label();
            this.labelTerminalUser = new Label();
            this.labelDateTime = new Label();
            this.VersionLabel = new Label();
            this.TabsListView = new ListView();
            this.SearchGroupBox = new GroupBox();
            this.StartDateLabel = new Label();
            this.StartDateTimePicker = new DateTimePicker();
            this.EndDateLabel = new Label();
            this.EndDateTimePicker = new DateTimePicker();
            this.CreatedOnRadioButton = new RadioButton();
            this.ClosedOnRadioButton = new RadioButton();
            this.DateSearchButton = new PosButton();
            this.ClearSearchButton = new PosButton();
            this.ReCalcSearchButton = new PosButton();
            this.labelOpenTable = new Label();
            this.TransactionsListView = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.columnHeader3 = new ColumnHeader();
            this.TotalHeader = new ColumnHeader();
            this.TimeStampHeader = new ColumnHeader();
            this.hdrSellingOptions = new ColumnHeader();
            this.hdrReservationID = new ColumnHeader();
            this.BalanceAmountLabel = new Label();
            this.WaiterLabel = new Label();
            this.textBoxBarCode = new TextBox();
            this.ActionsPanel = new Panel();
            this.panelCategories = new Panel();
            this.panelSubCategories = new Panel();
            this.panelProducts = new Panel();
            this.SearchPanel = new Panel();
            this.searchPanelLabel = new Label();
            this.label1 = new Label();
            this.searchedProductsListView = new ListView();
            this.mName = new ColumnHeader();
            this.mDescr = new ColumnHeader();
            this.mUnit = new ColumnHeader();
            this.mPrice = new ColumnHeader();
            this.mQty = new ColumnHeader();
            this.mBarcode = new ColumnHeader();
            this.Timer1 = new Timer(this.components);
            this.PrinterTimer = new Timer(this.components);
            this.NoteTimer = new Timer(this.components);
            this.panelPosTab.SuspendLayout();
            this.panelTabTrans.SuspendLayout();
            this.SuspendLayout();

            // Home screen header
            place(this.panel1, "panel1", "", 0, 0, 1024, 78);
            this.panel1.BackColor = Color.FromArgb(26, 78, 133);
            this.panel1.Click += new EventHandler(this.headerControls_Click);
            place(this.pictureBox1, "pictureBox1", "", 6, 4, 200, 70);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            place(this.pictureBox2, "pictureBox2", "", 212, 4, 70, 70);
            place(this.pictureBox3, "pictureBox3", "", 612, 4, 70, 70);
            foreach (PictureBox p in new[] { this.pictureBox1, this.pictureBox2, this.pictureBox3 })
                p.Click += new EventHandler(this.headerControls_Click);
            place(this.labelTerminalInfo, "labelTerminalInfo", "Terminal :", 288, 4, 320, 44);
            place(this.labelTerminalUser, "labelTerminalUser", "", 288, 48, 320, 26);
            foreach (Label l in new[] { this.labelTerminalInfo, this.labelTerminalUser })
            {
                l.ForeColor = Color.White;
                l.Font = new Font("Arial", 12F);
                l.Click += new EventHandler(this.headerControls_Click);
            }
            this.labelTerminalUser.Font = new Font("Arial", 14F, FontStyle.Bold);
            this.panel1.Controls.AddRange(new Control[] { this.pictureBox1, this.pictureBox2, this.pictureBox3, this.labelTerminalInfo, this.labelTerminalUser });
            place(this.groupBox2, "groupBox2", "", 690, 0, 330, 76);
            place(this.labelDateTime, "labelDateTime", "", 8, 14, 314, 30);
            this.labelDateTime.Font = new Font("Arial", 14F, FontStyle.Bold);
            this.labelDateTime.TextAlign = ContentAlignment.MiddleRight;
            place(this.VersionLabel, "VersionLabel", "", 8, 46, 314, 24);
            this.VersionLabel.TextAlign = ContentAlignment.MiddleRight;
            this.groupBox2.Controls.AddRange(new Control[] { this.labelDateTime, this.VersionLabel });
            this.groupBox2.Click += new EventHandler(this.headerControls_Click);
            this.panel1.Controls.Add(this.groupBox2);

            // Table list
            place(this.TabsListView, "TabsListView", "", 6, 84, 422, 678);
            this.TabsListView.View = View.Details;
            this.TabsListView.FullRowSelect = true;
            this.TabsListView.MultiSelect = false;
            this.TabsListView.HideSelection = false;
            this.TabsListView.Font = new Font("Arial", 14F);
            this.TabsListView.Columns.AddRange(new[] { new ColumnHeader { Text = "Table", Width = 130 }, new ColumnHeader { Text = "Covers", Width = 62 },
                new ColumnHeader { Text = "Opened", Width = 0 }, new ColumnHeader { Text = "Staff", Width = 120 }, new ColumnHeader { Text = "Closed", Width = 0 },
                new ColumnHeader { Text = "Balance", Width = 90, TextAlign = HorizontalAlignment.Right } });
            this.TabsListView.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(this.TabsListView_ItemSelectionChanged);
            this.TabsListView.DoubleClick += new EventHandler(this.TabsListView_DoubleClick);
            this.TabsListView.ColumnClick += new ColumnClickEventHandler(this.TabsListView_ColumnClick);

            // Home screen buttons: four columns of 140x110 tiles at x 434, 579, 724 and 869
            this.buttonNewTable = homeButton("buttonNewTable", "New Table", 434, 84, this.buttonNewTable_Click);
            this.buttonCashsale = homeButton("buttonCashsale", "Cash Sale", 579, 84, this.buttonCashsale_Click);
            this.buttonTakeOut = homeButton("buttonTakeOut", "Take Out", 724, 84, this.buttonTakeOut_Click);
            this.buttonNewInHouseTables = homeButton("buttonNewInHouseTables", "In-House Tables", 869, 84, this.buttonNewInHouseTables_Click);
            this.buttonDelivery = homeButton("buttonDelivery", "New Delivery", 869, 84, this.buttonDelivery_Click);
            this.buttonRenameTable = homeButton("buttonRenameTable", "Rename Table", 434, 198, this.buttonRenameTable_Click);
            this.buttonChangeCovers = homeButton("buttonChangeCovers", "Change Covers", 579, 198, this.buttonChangeCovers_Click);
            this.buttonChangeStaff = homeButton("buttonChangeStaff", "Change Staff", 724, 198, this.buttonChangeStaff_Click);
            this.buttonDeleteTable = homeButton("buttonDeleteTable", "Delete Table", 869, 198, this.buttonDeleteTable_Click);
            this.buttonCloseTable = homeButton("buttonCloseTable", "Close Table", 434, 312, this.buttonCloseTable_Click);
            this.buttonCloseRoom = homeButton("buttonCloseRoom", "Close to Room", 579, 312, this.buttonCloseRoom_Click);
            this.buttonCloseAccount = homeButton("buttonCloseAccount", "View Accounts", 724, 312, this.buttonCloseAccount_Click);
            this.buttonClosed = homeButton("buttonClosed", "Closed Tables", 869, 312, this.buttonClosed_Click);
            this.ReInstateButton = homeButton("ReInstateButton", "Re-Instate Table", 434, 312, this.ReInstateButton_Click);
            this.RepostButton = homeButton("RepostButton", "Re-Post Table", 579, 312, this.RepostButton_Click);
            this.ReInstateButton.Visible = this.RepostButton.Visible = false;
            this.buttonCashHome = homeButton("buttonCashHome", "Cash Payment", 434, 426, this.buttonCashHome_Click);
            this.buttonCreditCardHome = homeButton("buttonCreditCardHome", "Card Payment", 579, 426, this.buttonCreditCardHome_Click);
            this.buttonDocketHome = homeButton("buttonDocketHome", "Print Docket", 724, 426, this.buttonDocketHome_Click);
            this.buttonDocketHome.Width = 285;
            this.buttonCashDrawer = homeButton("buttonCashDrawer", "Cash Drawer", 434, 540, this.buttonCashDrawer_Click);
            this.buttonCashDrawer.Width = 285;
            this.PayoutButton = homeButton("PayoutButton", "Payout", 724, 540, this.PayoutButton_Click);
            this.buttonCashUp = homeButton("buttonCashUp", "Cash Up", 869, 540, this.buttonCashUp_Click);
            this.buttonLogOff = homeButton("buttonLogOff", "Log Off", 434, 654, this.buttonLogOff_Click);
            this.buttonLogOff.Width = 285;
            this.buttonSettings = homeButton("buttonSettings", "Settings", 724, 654, this.buttonSettings_Click);
            this.Supportbutton = homeButton("Supportbutton", "Support", 869, 654, this.Supportbutton_Click);
            // The remote and Lordalia support buttons of earlier screens; SuhSupportSelection offers both.
            this.PosRemotebutton = homeButton("PosRemotebutton", "Remote Support", 869, 654, null);
            this.PosLordaliaSbutton = homeButton("PosLordaliaSbutton", "Lordalia Support", 869, 654, null);
            this.PosRemotebutton.Visible = this.PosLordaliaSbutton.Visible = false;

            // Closed tables search, in place of the new-table row while closed tables are shown
            place(this.SearchGroupBox, "SearchGroupBox", "Search", 434, 80, 575, 114);
            this.SearchGroupBox.Visible = false;
            place(this.StartDateLabel, "StartDateLabel", "From :", 8, 24, 50, 24);
            place(this.StartDateTimePicker, "StartDateTimePicker", "", 60, 20, 150, 26);
            place(this.EndDateLabel, "EndDateLabel", "To :", 8, 58, 50, 24);
            place(this.EndDateTimePicker, "EndDateTimePicker", "", 60, 54, 150, 26);
            this.StartDateTimePicker.Format = this.EndDateTimePicker.Format = DateTimePickerFormat.Short;
            this.StartDateTimePicker.ValueChanged += new EventHandler(this.StartDateTimePicker_ValueChanged);
            this.EndDateTimePicker.ValueChanged += new EventHandler(this.EndDateTimePicker_ValueChanged);
            place(this.CreatedOnRadioButton, "CreatedOnRadioButton", "Created On", 218, 22, 110, 24);
            place(this.ClosedOnRadioButton, "ClosedOnRadioButton", "Closed On", 218, 56, 110, 24);
            this.CreatedOnRadioButton.Checked = true;
            place(this.DateSearchButton, "DateSearchButton", "Search", 334, 16, 115, 86);
            this.DateSearchButton.Click += new EventHandler(this.DateSearchButton_Click);
            place(this.ClearSearchButton, "ClearSearchButton", "Clear", 454, 16, 115, 86);
            this.ClearSearchButton.Click += new EventHandler(this.ClearSearchButton_Click);
            place(this.ReCalcSearchButton, "ReCalcSearchButton", "Re-Calculate", 454, 16, 115, 86);
            this.ReCalcSearchButton.Visible = false;
            this.SearchGroupBox.Controls.AddRange(new Control[] { this.StartDateLabel, this.StartDateTimePicker, this.EndDateLabel, this.EndDateTimePicker,
                this.CreatedOnRadioButton, this.ClosedOnRadioButton, this.DateSearchButton, this.ClearSearchButton, this.ReCalcSearchButton });

            // panelPosTab
            this.panelPosTab.Name = "panelPosTab";
            this.panelPosTab.Dock = DockStyle.Fill;
            this.panelPosTab.BackColor = Color.FromArgb(0, 153, 153);
            this.panelPosTab.Click += new EventHandler(this.panelPosTab_Click);
            this.panelPosTab.Controls.AddRange(new Control[] { this.SearchGroupBox, this.panel1, this.TabsListView,
                this.ReInstateButton, this.RepostButton, this.buttonNewTable, this.buttonCashsale, this.buttonTakeOut, this.buttonNewInHouseTables,
                this.buttonDelivery, this.buttonRenameTable, this.buttonChangeCovers, this.buttonChangeStaff, this.buttonDeleteTable,
                this.buttonCloseTable, this.buttonCloseRoom, this.buttonCloseAccount, this.buttonClosed, this.buttonCashHome,
                this.buttonCreditCardHome, this.buttonDocketHome, this.buttonCashDrawer, this.PayoutButton, this.buttonCashUp,
                this.buttonLogOff, this.buttonSettings, this.Supportbutton, this.PosRemotebutton, this.PosLordaliaSbutton });

            // Table screen: the table's lines on the left
            place(this.labelOpenTable, "labelOpenTable", "", 12, 8, 472, 32);
            this.labelOpenTable.Font = new Font("Arial", 14F, FontStyle.Bold);
            this.labelOpenTable.ForeColor = Color.White;
            place(this.TransactionsListView, "TransactionsListView", "", 12, 44, 472, 256);
            this.TransactionsListView.View = View.Details;
            this.TransactionsListView.CheckBoxes = true;
            this.TransactionsListView.FullRowSelect = true;
            this.TransactionsListView.HideSelection = false;
            this.TransactionsListView.Font = new Font("Arial", 12F);
            column(this.columnHeader1, "Description", 190);
            column(this.columnHeader2, "Qty", 45);
            column(this.columnHeader3, "Price", 70);
            column(this.TotalHeader, "Total", 75);
            column(this.TimeStampHeader, "Time", 85);
            column(this.hdrSellingOptions, "Options", 0);
            column(this.hdrReservationID, "Res", 0);
            this.columnHeader2.TextAlign = this.columnHeader3.TextAlign = this.TotalHeader.TextAlign = HorizontalAlignment.Right;
            this.TransactionsListView.Columns.AddRange(new[] { this.columnHeader1, this.columnHeader2, this.columnHeader3, this.TotalHeader,
                this.TimeStampHeader, this.hdrSellingOptions, this.hdrReservationID });
            this.TransactionsListView.ItemChecked += new ItemCheckedEventHandler(this.TransactionsListView_ItemChecked);
            this.TransactionsListView.SelectedIndexChanged += new EventHandler(this.TransactionsListView_SelectedIndexChanged);
            place(this.BalanceAmountLabel, "BalanceAmountLabel", "0.00", 12, 306, 186, 44);
            place(this.WaiterLabel, "WaiterLabel", "", 12, 392, 186, 32);
            foreach (Label l in new[] { this.BalanceAmountLabel, this.WaiterLabel })
            {
                l.Font = new Font("Arial", 16F, FontStyle.Bold);
                l.TextAlign = ContentAlignment.MiddleCenter;
                l.BackColor = Color.FromArgb(51, 153, 102);
                l.ForeColor = Color.White;
            }
            place(this.textBoxBarCode, "textBoxBarCode", "", 12, 356, 186, 30);
            this.textBoxBarCode.Font = new Font("Arial", 14F);
            this.textBoxBarCode.KeyPress += new KeyPressEventHandler(this.textBoxBarCode_KeyPress);
            this.textBoxBarCode.TextChanged += new EventHandler(this.textBoxBarCode_TextChanged);
            this.textBoxBarCode.Leave += new EventHandler(this.textBoxBarCode_Leave);
            this.textBoxBarCode.Click += new EventHandler(this.textBoxBarCode_Click);
            this.buttonCharge = tabButton("buttonCharge", "Charge", 204, 306, 140, 110, this.buttonCharge_Click);
            this.buttonNotes = tabButton("buttonNotes", "Notes", 348, 306, 140, 110, this.buttonNotes_Click);
            this.ReCalcButton = tabButton("ReCalcButton", "Re-Calculate", 348, 306, 140, 110, null);
            this.ReCalcButton.Visible = false;

            // The action buttons, in the landscape grid loadLayout keeps (4 wide, 3 rows of 130x89)
            place(this.ActionsPanel, "ActionsPanel", "", 490, 12, 534, 267);
            this.buttonRepeat = actionButton("buttonRepeat", "Repeat", 4, 0, this.buttonRepeat_Click);
            this.buttonCash = actionButton("buttonCash", "Cash", 134, 0, this.buttonCash_Click);
            this.buttonAddTip = actionButton("buttonAddTip", "Add Tip", 264, 0, this.buttonAddTip_Click);
            this.buttonVoid = actionButton("buttonVoid", "Void / Change", 394, 0, this.buttonVoid_Click);
            this.buttonChangeQty = actionButton("buttonChangeQty", "Change Qty", 4, 89, this.buttonChangeQty_Click);
            this.buttonCreditCard = actionButton("buttonCreditCard", "Credit Card", 134, 89, this.buttonCreditCard_Click);
            this.buttonCheque = actionButton("buttonCheque", "Cheque Payment", 264, 89, this.buttonCheque_Click);
            this.buttonDiscount = actionButton("buttonDiscount", "Discount", 394, 89, this.buttonDiscount_Click);
            this.buttonSendOrder = actionButton("buttonSendOrder", "Send Order", 4, 178, this.buttonSendOrder_Click);
            this.ProcessLogOffButton = actionButton("ProcessLogOffButton", "Process && Log Off", 134, 178, this.ProcessLogOffButton_Click);
            this.buttonDocket = actionButton("buttonDocket", "Print Docket", 264, 178, this.buttonDocket_Click);
            this.buttonSplitTable = actionButton("buttonSplitTable", "Split / Combine", 394, 178, this.buttonSplitTable_Click);
            this.buttonCheque.Tag = -1;

            // Categories, sub-categories and products; addButtons fills them and places the More buttons
            place(this.panelCategories, "panelCategories", "", 495, 280, 520, 80);
            place(this.panelSubCategories, "panelSubCategories", "", 495, 360, 520, 160);
            place(this.panelProducts, "panelProducts", "", 12, 526, 1000, 240);
            foreach (Panel p in new[] { this.panelCategories, this.panelSubCategories, this.panelProducts })
                p.AutoScroll = true;
            this.buttonMoreCategories = tabButton("buttonMoreCategories", "More...", 885, 280, 130, 80, this.buttonMoreCategories_Click);
            this.buttonMoreSubCategories = tabButton("buttonMoreSubCategories", "More...", 885, 440, 130, 80, this.buttonMoreSubCategories_Click);
            this.buttonMoreProducts = tabButton("buttonMoreProducts", "More...", 637, 686, 125, 80, this.buttonMoreProducts_Click);
            this.SeparatorButton = tabButton("SeparatorButton", "Separator", 762, 686, 125, 80, this.SeparatorButton_Click);
            this.buttonBack = tabButton("buttonBack", "Back", 887, 686, 125, 80, this.buttonBack_Click);
            this.buttonMoreCategories.Visible = this.buttonMoreSubCategories.Visible = this.buttonMoreProducts.Visible = false;

            // Product search results, over the action and category buttons while the bar code box is typed in
            place(this.SearchPanel, "SearchPanel", "", 494, 12, 522, 508);
            this.SearchPanel.BackColor = Color.FromArgb(0, 153, 153);
            this.SearchPanel.Visible = false;
            place(this.searchPanelLabel, "searchPanelLabel", "Products found", 0, 0, 522, 30);
            this.searchPanelLabel.Font = new Font("Arial", 14F, FontStyle.Bold);
            place(this.searchedProductsListView, "searchedProductsListView", "", 0, 32, 522, 380);
            this.searchedProductsListView.View = View.Details;
            this.searchedProductsListView.CheckBoxes = true;
            this.searchedProductsListView.FullRowSelect = true;
            this.searchedProductsListView.Font = new Font("Arial", 12F);
            column(this.mName, "Product", 120);
            column(this.mDescr, "Description", 180);
            column(this.mUnit, "Unit", 50);
            column(this.mPrice, "Rate", 70);
            column(this.mQty, "Qty", 40);
            column(this.mBarcode, "Bar Code", 60);
            this.searchedProductsListView.Columns.AddRange(new[] { this.mName, this.mDescr, this.mUnit, this.mPrice, this.mQty, this.mBarcode });
            this.searchedProductsListView.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(this.searchedProductsListView_ItemSelectionChanged);
            this.searchedProductsListView.ItemChecked += new ItemCheckedEventHandler(this.searchedProductsListView_ItemChecked);
            place(this.label1, "label1", "Qty", 4, 446, 40, 30);
            this.label1.ForeColor = Color.White;
            this.SearchQtyLessBtn = tabButton("SearchQtyLessBtn", "-", 48, 422, 80, 80, this.SearchQtyLessBtn_Click);
            this.SearchQtyMoreBtn = tabButton("SearchQtyMoreBtn", "+", 132, 422, 80, 80, this.SearchQtyMoreBtn_Click);
            this.SearchPanelAddBtn = tabButton("SearchPanelAddBtn", "Add", 296, 422, 110, 80, this.SearchPanelAddBtn_Click);
            this.SearchPanelCancelBtn = tabButton("SearchPanelCancelBtn", "Cancel", 410, 422, 110, 80, this.SearchPanelCancelBtn_Click);
            this.SearchPanel.Controls.AddRange(new Control[] { this.searchPanelLabel, this.searchedProductsListView, this.label1,
                this.SearchQtyLessBtn, this.SearchQtyMoreBtn, this.SearchPanelAddBtn, this.SearchPanelCancelBtn });

            // panelTabTrans
            this.panelTabTrans.Name = "panelTabTrans";
            this.panelTabTrans.Dock = DockStyle.Fill;
            this.panelTabTrans.BackColor = Color.FromArgb(0, 153, 153);
            this.panelTabTrans.Visible = false;
            this.ActionsPanel.Controls.AddRange(new Control[] { this.buttonRepeat, this.buttonCash, this.buttonAddTip, this.buttonVoid,
                this.buttonChangeQty, this.buttonCreditCard, this.buttonCheque, this.buttonDiscount, this.buttonSendOrder,
                this.ProcessLogOffButton, this.buttonDocket, this.buttonSplitTable });
            this.panelTabTrans.Controls.AddRange(new Control[] { this.SearchPanel, this.buttonBack, this.SeparatorButton, this.buttonMoreProducts,
                this.buttonMoreCategories, this.buttonMoreSubCategories, this.labelOpenTable, this.TransactionsListView, this.BalanceAmountLabel,
                this.WaiterLabel, this.textBoxBarCode, this.buttonCharge, this.buttonNotes, this.ReCalcButton, this.ActionsPanel,
                this.panelCategories, this.panelSubCategories, this.panelProducts });

            // Timers: the clock, the printer watch and the notes reminder
            this.Timer1.Interval = 1000;
            this.Timer1.Enabled = true;
            this.Timer1.Tick += new EventHandler(this.Timer1_Tick);
            this.PrinterTimer.Interval = 60000;
            this.PrinterTimer.Tick += new EventHandler(this.PrinterTimer_Tick);
            this.NoteTimer.Interval = 60000;
            this.NoteTimer.Tick += new EventHandler(this.NoteTimer_Tick);

            // MiraLorForm
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(1024, 768);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "MiraLorForm";
            this.Text = "Lordalia POS";
            this.Font = new Font("Arial", 12F);
            this.Controls.Add(this.panelTabTrans);
            this.Controls.Add(this.panelPosTab);
            this.panelPosTab.ResumeLayout(false);
            this.panelTabTrans.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private static void place(Control pControl, string pName, string pText, int pX, int pY, int pWidth, int pHeight)
        {
            pControl.Name = pName;
            pControl.Text = pText;
            pControl.Location = new Point(pX, pY);
            pControl.Size = new Size(pWidth, pHeight);
        }

        private static void column(ColumnHeader pHeader, string pText, int pWidth)
        {
            pHeader.Text = pText;
            pHeader.Width = pWidth;
        }

        private static PosButton button(string pName, string pText, int pX, int pY, int pWidth, int pHeight, EventHandler pClick)
        {
            PosButton b = new PosButton();
            place(b, pName, pText, pX, pY, pWidth, pHeight);
            b.UseVisualStyleBackColor = false;
            b.BackColor = Color.FromArgb(229, 229, 229);
            b.ForeColor = Color.FromArgb(26, 78, 133);
            if (pClick != null) b.Click += pClick;
            return b;
        }

        private static PosButton homeButton(string pName, string pText, int pX, int pY, EventHandler pClick)
        {
            return button(pName, pText, pX, pY, 140, 110, pClick);
        }

        private static PosButton actionButton(string pName, string pText, int pX, int pY, EventHandler pClick)
        {
            return button(pName, pText, pX, pY, 130, 89, pClick);
        }

        private static PosButton tabButton(string pName, string pText, int pX, int pY, int pWidth, int pHeight, EventHandler pClick)
        {
            return button(pName, pText, pX, pY, pWidth, pHeight, pClick);
        }
    }
}
