using System;
using System.Windows.Forms;

namespace BrivaRa
{
    public partial class CustomRibbonControl : UserControl
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomRibbonControl));
            this.CustomRibbon = new Elegant.Ui.Ribbon();
            this.StockControlTabPage = new Elegant.Ui.RibbonTabPage();
            this.ribbonGroup10 = new Elegant.Ui.RibbonGroup();
            this.MasterTablesButton = new Elegant.Ui.Button();
            this.SuppliersButton = new Elegant.Ui.Button();
            this.ProductsButton = new Elegant.Ui.Button();
            this.ManageRecipiesButton = new Elegant.Ui.Button();
            this.GoodsReceivedButton = new Elegant.Ui.Button();
            this.PurchaseOrderButton = new Elegant.Ui.Button();
            this.ProductsRatesButton = new Elegant.Ui.Button();
            this.TransferStockButton = new Elegant.Ui.Button();
            this.IssueStockButton = new Elegant.Ui.Button();
            this.StockOnHandButton = new Elegant.Ui.Button();
            this.StockTakeButton = new Elegant.Ui.Button();
            this.VerifyStock = new Elegant.Ui.Button();
            this.StockControlReportsButton = new Elegant.Ui.Button();
            this.StockDocsButton = new Elegant.Ui.Button();
            this.SearchButton = new Elegant.Ui.Button();
            this.MyReportsButton = new Elegant.Ui.Button();
            this.NewButton = new Elegant.Ui.Button();
            this.GeneralRibbonTabPage = new Elegant.Ui.RibbonTabPage();
            this.ribbonGroup1 = new Elegant.Ui.RibbonGroup();
            this.PersonSearchButton = new Elegant.Ui.Button();
            this.AllReportsButton = new Elegant.Ui.Button();
            this.NotesButton = new Elegant.Ui.Button();
            this.BirthdaysAnniversaryButton = new Elegant.Ui.Button();
            this.buttonMarketing = new Elegant.Ui.Button();
            this.SurveysButton = new Elegant.Ui.Button();
            this.InterfacesButton = new Elegant.Ui.Button();
            this.WebsiteButton = new Elegant.Ui.Button();
            this.button3 = new Elegant.Ui.Button();
            this.ReservationsRibbonTabPage = new Elegant.Ui.RibbonTabPage();
            this.ribbonGroup3 = new Elegant.Ui.RibbonGroup();
            this.QuotationButton = new Elegant.Ui.Button();
            this.WaitlistButton = new Elegant.Ui.Button();
            this.ReservationsDepositTrackingButton = new Elegant.Ui.Button();
            this.ribbonGroup2 = new Elegant.Ui.RibbonGroup();
            this.GroupsButton = new Elegant.Ui.Button();
            this.ManageGroupsButton = new Elegant.Ui.Button();
            this.AllReservationsButton = new Elegant.Ui.Button();
            this.InternetSyncButton = new Elegant.Ui.Button();
            this.InternetReservationsButton = new Elegant.Ui.Button();
            this.AllocationsButton = new Elegant.Ui.Button();
            this.OutofServiceButton = new Elegant.Ui.Button();
            this.CancelledReservationsButton = new Elegant.Ui.Button();
            this.PrintScreenButton = new Elegant.Ui.Button();
            this.BookVenueButton = new Elegant.Ui.Button();
            this.ReservationsReportsButton = new Elegant.Ui.Button();
            this.button4 = new Elegant.Ui.Button();
            this.FrontDeskRibbonTabPage = new Elegant.Ui.RibbonTabPage();
            this.ribbonGroup5 = new Elegant.Ui.RibbonGroup();
            this.CheckinButton = new Elegant.Ui.Button();
            this.SalesButton = new Elegant.Ui.Button();
            this.CheckoutButton = new Elegant.Ui.Button();
            this.LordaliaPOSButton = new Elegant.Ui.Button();
            this.DashBoardButton = new Elegant.Ui.Button();
            this.button1 = new Elegant.Ui.Button();
            this.FrontDeskInvoicingButton = new Elegant.Ui.Button();
            this.FrontNoShowButton = new Elegant.Ui.Button();
            this.CashUpButton = new Elegant.Ui.Button();
            this.InvSetupButton = new Elegant.Ui.Button();
            this.ForeignExchangeButton = new Elegant.Ui.Button();
            this.PilotButton = new Elegant.Ui.Button();
            this.FrontDeskReportsButton = new Elegant.Ui.Button();
            this.button5 = new Elegant.Ui.Button();
            this.AccountingRibbonTabPage = new Elegant.Ui.RibbonTabPage();
            this.ribbonGroup6 = new Elegant.Ui.RibbonGroup();
            this.AccountingDepositTrackingButton = new Elegant.Ui.Button();
            this.AccountingInvoicingButton = new Elegant.Ui.Button();
            this.button2 = new Elegant.Ui.Button();
            this.VerifyResButton = new Elegant.Ui.Button();
            this.ViewSalesButton = new Elegant.Ui.Button();
            this.NoShowButton = new Elegant.Ui.Button();
            this.RefundsButton = new Elegant.Ui.Button();
            this.buttonTipsManagement = new Elegant.Ui.Button();
            this.CommsPayButton = new Elegant.Ui.Button();
            this.DebtorsButton = new Elegant.Ui.Button();
            this.CashUpManagementButton = new Elegant.Ui.Button();
            this.DayEndButton = new Elegant.Ui.Button();
            this.MonthEndButton = new Elegant.Ui.Button();
            this.AccountingExportButton = new Elegant.Ui.Button();
            this.MapGLCodesButton = new Elegant.Ui.Button();
            this.BudgetsButton = new Elegant.Ui.Button();
            this.PaymentsButton = new Elegant.Ui.Button();
            this.button6 = new Elegant.Ui.Button();
            this.AccountingReportsButton = new Elegant.Ui.Button();
            this.ViewRibbonTabPage = new Elegant.Ui.RibbonTabPage();
            this.ribbonGroup7 = new Elegant.Ui.RibbonGroup();
            this.NormalButton = new Elegant.Ui.Button();
            this.buttonChangeView = new Elegant.Ui.Button();
            this.AvailabilityButton = new Elegant.Ui.Button();
            this.InternetButton = new Elegant.Ui.Button();
            this.ProvisionalButton = new Elegant.Ui.Button();
            this.ConfirmedButton = new Elegant.Ui.Button();
            this.CheckedInButton = new Elegant.Ui.Button();
            this.CheckedOutButton = new Elegant.Ui.Button();
            this.ActiveOutButton = new Elegant.Ui.Button();
            this.OpenBalancesButton = new Elegant.Ui.Button();
            this.button8 = new Elegant.Ui.Button();
            this.ribbonGroup9 = new Elegant.Ui.RibbonGroup();
            this.dropDownThemes = new Elegant.Ui.DropDown();
            this.popupMenu1 = new Elegant.Ui.PopupMenu(this.components);
            this.buttonCMSThemeBlack = new Elegant.Ui.Button();
            this.buttonCMSThemeBlue = new Elegant.Ui.Button();
            this.buttonCmsThemeSilver = new Elegant.Ui.Button();
            this.buttonCMSThemeSystem = new Elegant.Ui.Button();
            this.SetupRibbonTabPage = new Elegant.Ui.RibbonTabPage();
            this.ribbonGroup8 = new Elegant.Ui.RibbonGroup();
            this.GeneralButton = new Elegant.Ui.Button();
            this.RoomsButton = new Elegant.Ui.Button();
            this.OtherProductsButton = new Elegant.Ui.Button();
            this.RoomRatesButton = new Elegant.Ui.Button();
            this.OtherRatesButton = new Elegant.Ui.Button();
            this.PackagesButton = new Elegant.Ui.Button();
            this.TablesButton = new Elegant.Ui.Button();
            this.EmployeesButton = new Elegant.Ui.Button();
            this.buttonActivities = new Elegant.Ui.Button();
            this.buttonInternetRealTime = new Elegant.Ui.Button();
            this.buttonKeyCard = new Elegant.Ui.Button();
            this.ribbonGroup4 = new Elegant.Ui.RibbonGroup();
            this.ContactsButton = new Elegant.Ui.Button();
            this.AccountsButton = new Elegant.Ui.Button();
            this.CRMSetupButton = new Elegant.Ui.Button();
            this.ConferenceSetupButton = new Elegant.Ui.Button();
            this.BackupRestoreButton = new Elegant.Ui.Button();
            this.DatabaseActivitiesButton = new Elegant.Ui.Button();
            this.LordaliaSupportButton = new Elegant.Ui.Button();
            this.button7 = new Elegant.Ui.Button();
            this.LogOffRibbonTabPage = new Elegant.Ui.RibbonTabPage();
            ((System.ComponentModel.ISupportInitialize)(this.CustomRibbon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.StockControlTabPage)).BeginInit();
            this.StockControlTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ribbonGroup10)).BeginInit();
            this.ribbonGroup10.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GeneralRibbonTabPage)).BeginInit();
            this.GeneralRibbonTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ribbonGroup1)).BeginInit();
            this.ribbonGroup1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ReservationsRibbonTabPage)).BeginInit();
            this.ReservationsRibbonTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ribbonGroup3)).BeginInit();
            this.ribbonGroup3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ribbonGroup2)).BeginInit();
            this.ribbonGroup2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.FrontDeskRibbonTabPage)).BeginInit();
            this.FrontDeskRibbonTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ribbonGroup5)).BeginInit();
            this.ribbonGroup5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.AccountingRibbonTabPage)).BeginInit();
            this.AccountingRibbonTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ribbonGroup6)).BeginInit();
            this.ribbonGroup6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ViewRibbonTabPage)).BeginInit();
            this.ViewRibbonTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ribbonGroup7)).BeginInit();
            this.ribbonGroup7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ribbonGroup9)).BeginInit();
            this.ribbonGroup9.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SetupRibbonTabPage)).BeginInit();
            this.SetupRibbonTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ribbonGroup8)).BeginInit();
            this.ribbonGroup8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ribbonGroup4)).BeginInit();
            this.ribbonGroup4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LogOffRibbonTabPage)).BeginInit();
            this.SuspendLayout();
            // 
            // CustomRibbon
            // 
            this.CustomRibbon.ApplicationButtonImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("CustomRibbon.ApplicationButtonImages.Images"))))});
            this.CustomRibbon.CurrentTabPage = this.StockControlTabPage;
            this.CustomRibbon.CustomTitleBarEnabled = false;
            this.CustomRibbon.Dock = System.Windows.Forms.DockStyle.Top;
            this.CustomRibbon.HelpButtonImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("CustomRibbon.HelpButtonImages.Images"))))});
            this.CustomRibbon.Id = "7bb46c54-6509-42d9-940f-27cf93953538";
            this.CustomRibbon.Location = new System.Drawing.Point(0, 0);
            this.CustomRibbon.Name = "CustomRibbon";
            this.CustomRibbon.QuickAccessToolbarControls.AddRange(new Elegant.Ui.IControl[] {
            this.SearchButton,
            this.MyReportsButton,
            this.NewButton});
            this.CustomRibbon.QuickAccessToolbarCustomizationDialogEnabled = false;
            this.CustomRibbon.Size = new System.Drawing.Size(1200, 150);
            this.CustomRibbon.TabIndex = 0;
            this.CustomRibbon.TabPages.AddRange(new Elegant.Ui.RibbonTabPage[] {
            this.GeneralRibbonTabPage,
            this.ReservationsRibbonTabPage,
            this.FrontDeskRibbonTabPage,
            this.AccountingRibbonTabPage,
            this.ViewRibbonTabPage,
            this.SetupRibbonTabPage,
            this.StockControlTabPage,
            this.LogOffRibbonTabPage});
            this.CustomRibbon.CurrentTabPageChanged += new EventHandler(CustomRibbon_CurrentTabPageChanged);
            // 
            // StockControlTabPage
            // 
            this.StockControlTabPage.Controls.Add(this.ribbonGroup10);
            this.StockControlTabPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.StockControlTabPage.KeyTip = null;
            this.StockControlTabPage.Location = new System.Drawing.Point(0, 0);
            this.StockControlTabPage.Name = "StockControlTabPage";
            this.StockControlTabPage.Size = new System.Drawing.Size(1200, 99);
            this.StockControlTabPage.TabIndex = 0;
            this.StockControlTabPage.Text = "Stock Control";
            // 
            // ribbonGroup10
            // 
            this.ribbonGroup10.Controls.Add(this.MasterTablesButton);
            this.ribbonGroup10.Controls.Add(this.SuppliersButton);
            this.ribbonGroup10.Controls.Add(this.ProductsButton);
            this.ribbonGroup10.Controls.Add(this.ManageRecipiesButton);
            this.ribbonGroup10.Controls.Add(this.GoodsReceivedButton);
            this.ribbonGroup10.Controls.Add(this.PurchaseOrderButton);
            this.ribbonGroup10.Controls.Add(this.ProductsRatesButton);
            this.ribbonGroup10.Controls.Add(this.TransferStockButton);
            this.ribbonGroup10.Controls.Add(this.IssueStockButton);
            this.ribbonGroup10.Controls.Add(this.StockOnHandButton);
            this.ribbonGroup10.Controls.Add(this.StockTakeButton);
            this.ribbonGroup10.Controls.Add(this.VerifyStock);
            this.ribbonGroup10.Controls.Add(this.StockControlReportsButton);
            this.ribbonGroup10.Controls.Add(this.StockDocsButton);
            this.ribbonGroup10.DialogLauncherButtonVisible = false;
            this.ribbonGroup10.Location = new System.Drawing.Point(1, 1);
            this.ribbonGroup10.Name = "ribbonGroup10";
            this.ribbonGroup10.Size = new System.Drawing.Size(851, 94);
            this.ribbonGroup10.TabIndex = 1;
            // 
            // MasterTablesButton
            // 
            this.MasterTablesButton.CommandName = "MasterTables";
            this.MasterTablesButton.Id = "190c3bc6-f328-4dec-8247-b758646bb2ac";
            this.MasterTablesButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("MasterTablesButton.LargeImages.Images"))))});
            this.MasterTablesButton.Location = new System.Drawing.Point(13, 2);
            this.MasterTablesButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.MasterTablesButton.Name = "MasterTablesButton";
            this.MasterTablesButton.Size = new System.Drawing.Size(42, 72);
            this.MasterTablesButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("MasterTablesButton.SmallImages.Images"))))});
            this.MasterTablesButton.TabIndex = 0;
            this.MasterTablesButton.Text = "Master Tables";
            // 
            // SuppliersButton
            // 
            this.SuppliersButton.CommandName = "Suppliers";
            this.SuppliersButton.Id = "2e4ea30c-1048-4801-ae1a-cb69fdd9d921";
            this.SuppliersButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("SuppliersButton.LargeImages.Images"))))});
            this.SuppliersButton.Location = new System.Drawing.Point(66, 2);
            this.SuppliersButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.SuppliersButton.Name = "SuppliersButton";
            this.SuppliersButton.Size = new System.Drawing.Size(52, 72);
            this.SuppliersButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("SuppliersButton.SmallImages.Images"))))});
            this.SuppliersButton.TabIndex = 9;
            this.SuppliersButton.Text = "Suppliers";
            // 
            // ProductsButton
            // 
            this.ProductsButton.CommandName = "Other";
            this.ProductsButton.Id = "05b2e7e0-2073-45d7-a65e-9b417e41cf10";
            this.ProductsButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("ProductsButton.LargeImages.Images"))))});
            this.ProductsButton.Location = new System.Drawing.Point(129, 2);
            this.ProductsButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.ProductsButton.Name = "ProductsButton";
            this.ProductsButton.ScreenTip.Text = "Define and categorize all non accommodation products";
            this.ProductsButton.Size = new System.Drawing.Size(51, 72);
            this.ProductsButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("ProductsButton.SmallImages.Images"))))});
            this.ProductsButton.TabIndex = 7;
            this.ProductsButton.Text = "Products";
            // 
            // ManageRecipiesButton
            // 
            this.ManageRecipiesButton.CommandName = "ManageRecipies";
            this.ManageRecipiesButton.Id = "f1a91dd0-62c3-47eb-8732-482cbbda86ff";
            this.ManageRecipiesButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("ManageRecipiesButton.LargeImages.Images"))))});
            this.ManageRecipiesButton.Location = new System.Drawing.Point(191, 2);
            this.ManageRecipiesButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.ManageRecipiesButton.Name = "ManageRecipiesButton";
            this.ManageRecipiesButton.Size = new System.Drawing.Size(47, 72);
            this.ManageRecipiesButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("ManageRecipiesButton.SmallImages.Images"))))});
            this.ManageRecipiesButton.TabIndex = 1;
            this.ManageRecipiesButton.Text = "Manage Recipes";
            // 
            // GoodsReceivedButton
            // 
            this.GoodsReceivedButton.CommandName = "GoodsReceived";
            this.GoodsReceivedButton.Id = "91a2f196-39da-48e6-8af8-fbfee27be402";
            this.GoodsReceivedButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("GoodsReceivedButton.LargeImages.Images"))))});
            this.GoodsReceivedButton.Location = new System.Drawing.Point(249, 2);
            this.GoodsReceivedButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.GoodsReceivedButton.Name = "GoodsReceivedButton";
            this.GoodsReceivedButton.Size = new System.Drawing.Size(51, 72);
            this.GoodsReceivedButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("GoodsReceivedButton.SmallImages.Images"))))});
            this.GoodsReceivedButton.TabIndex = 2;
            this.GoodsReceivedButton.Text = "Goods Received";
            // 
            // PurchaseOrderButton
            // 
            this.PurchaseOrderButton.CommandName = "PurchaseOrder";
            this.PurchaseOrderButton.Id = "356cb655-34ca-482f-bfb6-a4f02193e51e";
            this.PurchaseOrderButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("PurchaseOrder.LargeImages.Images"))))});
            this.PurchaseOrderButton.Location = new System.Drawing.Point(311, 2);
            this.PurchaseOrderButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.PurchaseOrderButton.Name = "PurchaseOrderButton";
            this.PurchaseOrderButton.Size = new System.Drawing.Size(52, 72);
            this.PurchaseOrderButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("PurchaseOrder.SmallImages.Images"))))});
            this.PurchaseOrderButton.TabIndex = 14;
            this.PurchaseOrderButton.Text = "Purchase Order";
            // 
            // ProductsRatesButton
            // 
            this.ProductsRatesButton.CommandName = "OtherRates";
            this.ProductsRatesButton.Id = "d93644b2-738e-4974-b194-64fdb7464c2d";
            this.ProductsRatesButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("ProductsRatesButton.LargeImages.Images"))))});
            this.ProductsRatesButton.Location = new System.Drawing.Point(374, 2);
            this.ProductsRatesButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.ProductsRatesButton.Name = "ProductsRatesButton";
            this.ProductsRatesButton.ScreenTip.Text = "Define rates for all non-accommodation products";
            this.ProductsRatesButton.Size = new System.Drawing.Size(42, 72);
            this.ProductsRatesButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("ProductsRatesButton.SmallImages.Images"))))});
            this.ProductsRatesButton.TabIndex = 8;
            this.ProductsRatesButton.Text = "Price List";
            // 
            // TransferStockButton
            // 
            this.TransferStockButton.CommandName = "TransferStock";
            this.TransferStockButton.Id = "12f60a8b-15b5-47b8-b9fd-f63dae8e698c";
            this.TransferStockButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("TransferStockButton.LargeImages.Images"))))});
            this.TransferStockButton.Location = new System.Drawing.Point(427, 2);
            this.TransferStockButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.TransferStockButton.Name = "TransferStockButton";
            this.TransferStockButton.Size = new System.Drawing.Size(46, 72);
            this.TransferStockButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("TransferStockButton.SmallImages.Images"))))});
            this.TransferStockButton.TabIndex = 3;
            this.TransferStockButton.Text = "Transfer Stock";
            // 
            // IssueStockButton
            // 
            this.IssueStockButton.CommandName = "IssueStock";
            this.IssueStockButton.Id = "ae42389c-0090-49a8-9000-a74346745668";
            this.IssueStockButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("IssueStockButton.LargeImages.Images"))))});
            this.IssueStockButton.Location = new System.Drawing.Point(484, 2);
            this.IssueStockButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.IssueStockButton.Name = "IssueStockButton";
            this.IssueStockButton.Size = new System.Drawing.Size(42, 72);
            this.IssueStockButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("IssueStockButton.SmallImages.Images"))))});
            this.IssueStockButton.TabIndex = 10;
            this.IssueStockButton.Text = "Issue Stock";
            // 
            // StockOnHandButton
            // 
            this.StockOnHandButton.CommandName = "StockOnHand";
            this.StockOnHandButton.Id = "d15d594d-b352-401f-8237-472313fe8807";
            this.StockOnHandButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("StockOnHandButton.LargeImages.Images"))))});
            this.StockOnHandButton.Location = new System.Drawing.Point(537, 2);
            this.StockOnHandButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.StockOnHandButton.Name = "StockOnHandButton";
            this.StockOnHandButton.Size = new System.Drawing.Size(50, 72);
            this.StockOnHandButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("StockOnHandButton.SmallImages.Images"))))});
            this.StockOnHandButton.TabIndex = 4;
            this.StockOnHandButton.Text = "Stock on Hand";
            // 
            // StockTakeButton
            // 
            this.StockTakeButton.CommandName = "StockTake";
            this.StockTakeButton.Id = "96e64fab-1881-4f3f-8609-d81812fb2cd8";
            this.StockTakeButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("StockTakeButton.LargeImages.Images"))))});
            this.StockTakeButton.Location = new System.Drawing.Point(598, 2);
            this.StockTakeButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.StockTakeButton.Name = "StockTakeButton";
            this.StockTakeButton.Size = new System.Drawing.Size(42, 72);
            this.StockTakeButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("StockTakeButton.SmallImages.Images"))))});
            this.StockTakeButton.TabIndex = 5;
            this.StockTakeButton.Text = "Stock Take";
            // 
            // VerifyStock
            // 
            this.VerifyStock.CommandName = "VerifyStock";
            this.VerifyStock.Id = "512a23f6-17f2-4d27-bad0-7b74dc166303";
            this.VerifyStock.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("VerifyStock.LargeImages.Images"))))});
            this.VerifyStock.Location = new System.Drawing.Point(651, 2);
            this.VerifyStock.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.VerifyStock.Name = "VerifyStock";
            this.VerifyStock.Size = new System.Drawing.Size(42, 72);
            this.VerifyStock.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("VerifyStock.SmallImages.Images"))))});
            this.VerifyStock.TabIndex = 13;
            this.VerifyStock.Text = "Verify Stock";
            // 
            // StockControlReportsButton
            // 
            this.StockControlReportsButton.CommandName = "StockReports";
            this.StockControlReportsButton.Id = "c15b28c6-f540-45db-b31e-012cbcef6b9f";
            this.StockControlReportsButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("StockControlReportsButton.LargeImages.Images"))))});
            this.StockControlReportsButton.Location = new System.Drawing.Point(704, 2);
            this.StockControlReportsButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.StockControlReportsButton.Name = "StockControlReportsButton";
            this.StockControlReportsButton.Size = new System.Drawing.Size(44, 72);
            this.StockControlReportsButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("StockControlReportsButton.SmallImages.Images"))))});
            this.StockControlReportsButton.TabIndex = 6;
            this.StockControlReportsButton.Text = "Reports";
            // 
            // StockDocsButton
            // 
            this.StockDocsButton.CommandName = "Documentation";
            this.StockDocsButton.Id = "a3739009-8668-4124-aa6a-f23684fab649";
            this.StockDocsButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("StockDocsButton.LargeImages.Images"))))});
            this.StockDocsButton.Location = new System.Drawing.Point(759, 2);
            this.StockDocsButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.StockDocsButton.Name = "StockDocsButton";
            this.StockDocsButton.Size = new System.Drawing.Size(87, 72);
            this.StockDocsButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("StockDocsButton.SmallImages.Images"))))});
            this.StockDocsButton.TabIndex = 11;
            this.StockDocsButton.Text = "Documentation";
            // 
            // SearchButton
            //
            this.SearchButton.CommandName = "Search";
            this.SearchButton.Id = "3235dec0-7bce-41bb-827f-9ae1c9b300f0";
            this.SearchButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("SearchButton.LargeImages.Images"))))});
            this.SearchButton.Location = new System.Drawing.Point(280, 2);
            this.SearchButton.Name = "SearchButton";
            this.SearchButton.ScreenTip.Text = "Search for reservations and invoices";
            this.SearchButton.Size = new System.Drawing.Size(43, 0);
            this.SearchButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("SearchButton.SmallImages.Images"))))});
            this.SearchButton.TabIndex = 0;
            this.SearchButton.Text = "Search";
            //
            // MyReportsButton
            // 
            this.MyReportsButton.CommandName = "MyReports";
            this.MyReportsButton.Id = "6f124949-41af-4337-b316-b75c54c6cebe";
            this.MyReportsButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("MyReportsButton.LargeImages.Images"))))});
            this.MyReportsButton.Location = new System.Drawing.Point(289, 2);
            this.MyReportsButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.MyReportsButton.Name = "MyReportsButton";
            this.MyReportsButton.ScreenTip.Text = "Display my selected reports";
            this.MyReportsButton.Size = new System.Drawing.Size(63, 0);
            this.MyReportsButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("MyReportsButton.SmallImages.Images"))))});
            this.MyReportsButton.TabIndex = 2;
            this.MyReportsButton.Text = "My Reports";
            //
            // NewButton
            //
            this.NewButton.AutoEllipsis = true;
            this.NewButton.CommandName = "NewReservation";
            this.NewButton.Id = "5f273341-3731-43cc-acc3-eee98ed8c7ea";
            this.NewButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("NewButton.LargeImages.Images"))))});
            this.NewButton.Location = new System.Drawing.Point(76, 2);
            this.NewButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.NewButton.Name = "NewButton";
            this.NewButton.ScreenTip.Text = "Capture a new reservation";
            this.NewButton.Size = new System.Drawing.Size(31, 0);
            this.NewButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("NewButton.SmallImages.Images"))))});
            this.NewButton.TabIndex = 2;
            this.NewButton.Text = "New";
            // 
            // GeneralRibbonTabPage
            // 
            this.GeneralRibbonTabPage.Controls.Add(this.ribbonGroup1);
            this.GeneralRibbonTabPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GeneralRibbonTabPage.KeyTip = null;
            this.GeneralRibbonTabPage.Location = new System.Drawing.Point(0, 0);
            this.GeneralRibbonTabPage.Name = "GeneralRibbonTabPage";
            this.GeneralRibbonTabPage.Size = new System.Drawing.Size(1200, 99);
            this.GeneralRibbonTabPage.TabIndex = 0;
            this.GeneralRibbonTabPage.Text = "General";
            // 
            // ribbonGroup1
            // 
            this.ribbonGroup1.Controls.Add(this.SearchButton);
            this.ribbonGroup1.Controls.Add(this.PersonSearchButton);
            this.ribbonGroup1.Controls.Add(this.AllReportsButton);
            this.ribbonGroup1.Controls.Add(this.MyReportsButton);
            this.ribbonGroup1.Controls.Add(this.NotesButton);
            this.ribbonGroup1.Controls.Add(this.BirthdaysAnniversaryButton);
            this.ribbonGroup1.Controls.Add(this.buttonMarketing);
            this.ribbonGroup1.Controls.Add(this.SurveysButton);
            this.ribbonGroup1.Controls.Add(this.InterfacesButton);
            this.ribbonGroup1.Controls.Add(this.WebsiteButton);
            this.ribbonGroup1.Controls.Add(this.button3);
            this.ribbonGroup1.DialogLauncherButtonVisible = false;
            this.ribbonGroup1.Location = new System.Drawing.Point(1, 1);
            this.ribbonGroup1.Name = "ribbonGroup1";
            this.ribbonGroup1.Size = new System.Drawing.Size(689, 94);
            this.ribbonGroup1.TabIndex = 0;
            // 
            // PersonSearchButton
            // 
            this.PersonSearchButton.CommandName = "PersonSearch";
            this.PersonSearchButton.Id = "83ac0afa-a47c-4ec4-950b-dd7818db6226";
            this.PersonSearchButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("PersonSearchButton.LargeImages.Images"))))});
            this.PersonSearchButton.Location = new System.Drawing.Point(289, 2);
            this.PersonSearchButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.PersonSearchButton.Name = "PersonSearchButton";
            this.PersonSearchButton.ScreenTip.Text = "Search for a customer or contact";
            this.PersonSearchButton.Size = new System.Drawing.Size(79, 0);
            this.PersonSearchButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("PersonSearchButton.SmallImages.Images"))))});
            this.PersonSearchButton.TabIndex = 3;
            this.PersonSearchButton.Text = "Person Search";
            // 
            // AllReportsButton
            //
            this.AllReportsButton.CommandName = "AllReports";
            this.AllReportsButton.Id = "09a5a229-9cda-40c4-90d3-ae2b3c1b1382";
            this.AllReportsButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("AllReportsButton.LargeImages.Images"))))});
            this.AllReportsButton.Location = new System.Drawing.Point(289, 2);
            this.AllReportsButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.AllReportsButton.Name = "AllReportsButton";
            this.AllReportsButton.ScreenTip.Text = "Display all available reports";
            this.AllReportsButton.Size = new System.Drawing.Size(60, 0);
            this.AllReportsButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("AllReportsButton.SmallImages.Images"))))});
            this.AllReportsButton.TabIndex = 1;
            this.AllReportsButton.Text = "All Reports";
            // 
            // NotesButton
            // 
            this.NotesButton.CommandName = "Notes";
            this.NotesButton.Id = "9c854a78-2f0c-46dd-bf84-98893b67f101";
            this.NotesButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("NotesButton.LargeImages.Images"))))});
            this.NotesButton.Location = new System.Drawing.Point(289, 2);
            this.NotesButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.NotesButton.Name = "NotesButton";
            this.NotesButton.ScreenTip.Text = "Display Notes";
            this.NotesButton.Size = new System.Drawing.Size(37, 0);
            this.NotesButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("NotesButton.SmallImages.Images"))))});
            this.NotesButton.TabIndex = 10;
            this.NotesButton.Text = "Notes";
            // 
            // BirthdaysAnniversaryButton
            // 
            this.BirthdaysAnniversaryButton.CommandName = "Birth";
            this.BirthdaysAnniversaryButton.Id = "268aa188-03ac-4a33-a9ff-54e6d46bbe2c";
            this.BirthdaysAnniversaryButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("BirthdaysAnniversaryButton.LargeImages.Images"))))});
            this.BirthdaysAnniversaryButton.Location = new System.Drawing.Point(289, 2);
            this.BirthdaysAnniversaryButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.BirthdaysAnniversaryButton.Name = "BirthdaysAnniversaryButton";
            this.BirthdaysAnniversaryButton.ScreenTip.Text = "Display birthday and anniversary contacts";
            this.BirthdaysAnniversaryButton.Size = new System.Drawing.Size(119, 0);
            this.BirthdaysAnniversaryButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("BirthdaysAnniversaryButton.SmallImages.Images"))))});
            this.BirthdaysAnniversaryButton.TabIndex = 4;
            this.BirthdaysAnniversaryButton.Text = "Birthdays && Anniversary";
            // 
            // buttonMarketing
            // 
            this.buttonMarketing.CommandName = "Marketing";
            this.buttonMarketing.Id = "6c14a699-75a4-49dd-9173-8a35069ecf1e";
            this.buttonMarketing.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("buttonMarketing.LargeImages.Images"))))});
            this.buttonMarketing.Location = new System.Drawing.Point(289, 2);
            this.buttonMarketing.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.buttonMarketing.Name = "buttonMarketing";
            this.buttonMarketing.ScreenTip.Text = "Sms or email guests";
            this.buttonMarketing.Size = new System.Drawing.Size(56, 0);
            this.buttonMarketing.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("buttonMarketing.SmallImages.Images"))))});
            this.buttonMarketing.TabIndex = 18;
            this.buttonMarketing.Text = "Marketing";
            //
            // SurveysButton
            // 
            this.SurveysButton.CommandName = "GuestSurveys";
            this.SurveysButton.Id = "a97c51f6-cfaa-419f-9c98-2ddd6425d906";
            this.SurveysButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("SurveysButton.LargeImages.Images"))))});
            this.SurveysButton.Location = new System.Drawing.Point(289, 2);
            this.SurveysButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.SurveysButton.Name = "SurveysButton";
            this.SurveysButton.ScreenTip.Text = "Guest Surveys";
            this.SurveysButton.Size = new System.Drawing.Size(78, 0);
            this.SurveysButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("SurveysButton.SmallImages.Images"))))});
            this.SurveysButton.TabIndex = 12;
            this.SurveysButton.Text = "Guest Surveys";
            //
            // InterfacesButton
            // 
            this.InterfacesButton.CommandName = "Interfaces";
            this.InterfacesButton.Id = "9d7ee8ae-51eb-43cb-9057-644aec5a3980";
            this.InterfacesButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("InterfacesButton.LargeImages.Images"))))});
            this.InterfacesButton.Location = new System.Drawing.Point(289, 2);
            this.InterfacesButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.InterfacesButton.Name = "InterfacesButton";
            this.InterfacesButton.ScreenTip.Text = "Display Telephone and POS activities";
            this.InterfacesButton.Size = new System.Drawing.Size(56, 0);
            this.InterfacesButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("InterfacesButton.SmallImages.Images"))))});
            this.InterfacesButton.TabIndex = 7;
            this.InterfacesButton.Text = "Interfaces";
            // 
            // WebsiteButton
            // 
            this.WebsiteButton.CommandName = "LordaliaWebsite";
            this.WebsiteButton.Id = "5b30ca71-cf43-47d2-9363-555bb812d4fa";
            this.WebsiteButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("WebsiteButton.LargeImages.Images"))))});
            this.WebsiteButton.Location = new System.Drawing.Point(289, 2);
            this.WebsiteButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.WebsiteButton.Name = "WebsiteButton";
            this.WebsiteButton.ScreenTip.Text = "Connect to the Lordalia website";
            this.WebsiteButton.Size = new System.Drawing.Size(48, 0);
            this.WebsiteButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("WebsiteButton.SmallImages.Images"))))});
            this.WebsiteButton.TabIndex = 9;
            this.WebsiteButton.Text = "Website";
            // 
            // button3
            // 
            this.button3.CommandName = "Documentation";
            this.button3.Id = "4dae06dd-c813-4249-a518-d12050982320";
            this.button3.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("button3.LargeImages.Images"))))});
            this.button3.Location = new System.Drawing.Point(289, 2);
            this.button3.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.button3.Name = "button3";
            this.button3.ScreenTip.Text = "Connect to the Lordalia website";
            this.button3.Size = new System.Drawing.Size(81, 0);
            this.button3.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("button3.SmallImages.Images"))))});
            this.button3.TabIndex = 11;
            this.button3.Text = "Documentation";
            // 
            // ReservationsRibbonTabPage
            // 
            this.ReservationsRibbonTabPage.Controls.Add(this.ribbonGroup3);
            this.ReservationsRibbonTabPage.Controls.Add(this.ribbonGroup2);
            this.ReservationsRibbonTabPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ReservationsRibbonTabPage.KeyTip = null;
            this.ReservationsRibbonTabPage.Location = new System.Drawing.Point(0, 0);
            this.ReservationsRibbonTabPage.Name = "ReservationsRibbonTabPage";
            this.ReservationsRibbonTabPage.Size = new System.Drawing.Size(1200, 99);
            this.ReservationsRibbonTabPage.TabIndex = 0;
            this.ReservationsRibbonTabPage.Text = "Reservations";
            // 
            // ribbonGroup3
            // 
            this.ribbonGroup3.Controls.Add(this.QuotationButton);
            this.ribbonGroup3.Controls.Add(this.WaitlistButton);
            this.ribbonGroup3.Controls.Add(this.NewButton);
            this.ribbonGroup3.Controls.Add(this.ReservationsDepositTrackingButton);
            this.ribbonGroup3.DialogLauncherButtonVisible = false;
            this.ribbonGroup3.Location = new System.Drawing.Point(1, 1);
            this.ribbonGroup3.Name = "ribbonGroup3";
            this.ribbonGroup3.Size = new System.Drawing.Size(235, 94);
            this.ribbonGroup3.TabIndex = 1;
            // 
            // QuotationButton
            //
            this.QuotationButton.CommandName = "Quote";
            this.QuotationButton.Id = "40e85746-e8d2-409d-a7f1-de92f58114dc";
            this.QuotationButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("QuotationButton.LargeImages.Images"))))});
            this.QuotationButton.Location = new System.Drawing.Point(67, 2);
            this.QuotationButton.Name = "QuotationButton";
            this.QuotationButton.ScreenTip.Text = "Prepare a quotation for a guest or company";
            this.QuotationButton.Size = new System.Drawing.Size(55, 0);
            this.QuotationButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("QuotationButton.SmallImages.Images"))))});
            this.QuotationButton.TabIndex = 0;
            this.QuotationButton.Text = "Quotation";
            // 
            // WaitlistButton
            // 
            this.WaitlistButton.CommandName = "Waitlist";
            this.WaitlistButton.Id = "5166054c-bbfe-4c50-9c96-82299162e2d3";
            this.WaitlistButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("WaitlistButton.LargeImages.Images"))))});
            this.WaitlistButton.Location = new System.Drawing.Point(76, 2);
            this.WaitlistButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.WaitlistButton.Name = "WaitlistButton";
            this.WaitlistButton.ScreenTip.Text = "Insert a guest on your waitlist";
            this.WaitlistButton.Size = new System.Drawing.Size(43, 0);
            this.WaitlistButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("WaitlistButton.SmallImages.Images"))))});
            this.WaitlistButton.TabIndex = 1;
            this.WaitlistButton.Text = "Waitlist";
            // 
            // ReservationsDepositTrackingButton
            // 
            this.ReservationsDepositTrackingButton.CommandName = "DepTracking";
            this.ReservationsDepositTrackingButton.Id = "61338f1a-7ac5-4456-9582-4f31a3ad5094";
            this.ReservationsDepositTrackingButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("ReservationsDepositTrackingButton.LargeImages.Images"))))});
            this.ReservationsDepositTrackingButton.Location = new System.Drawing.Point(76, 2);
            this.ReservationsDepositTrackingButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.ReservationsDepositTrackingButton.Name = "ReservationsDepositTrackingButton";
            this.ReservationsDepositTrackingButton.ScreenTip.Text = "View all outstanding deposits and process payments";
            this.ReservationsDepositTrackingButton.Size = new System.Drawing.Size(90, 0);
            this.ReservationsDepositTrackingButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("ReservationsDepositTrackingButton.SmallImages.Images"))))});
            this.ReservationsDepositTrackingButton.TabIndex = 3;
            this.ReservationsDepositTrackingButton.Text = "Deposit Tracking";
            // 
            // ribbonGroup2
            // 
            this.ribbonGroup2.Controls.Add(this.GroupsButton);
            this.ribbonGroup2.Controls.Add(this.ManageGroupsButton);
            this.ribbonGroup2.Controls.Add(this.AllReservationsButton);
            this.ribbonGroup2.Controls.Add(this.InternetSyncButton);
            this.ribbonGroup2.Controls.Add(this.InternetReservationsButton);
            this.ribbonGroup2.Controls.Add(this.AllocationsButton);
            this.ribbonGroup2.Controls.Add(this.OutofServiceButton);
            this.ribbonGroup2.Controls.Add(this.CancelledReservationsButton);
            this.ribbonGroup2.Controls.Add(this.PrintScreenButton);
            this.ribbonGroup2.Controls.Add(this.BookVenueButton);
            this.ribbonGroup2.Controls.Add(this.ReservationsReportsButton);
            this.ribbonGroup2.Controls.Add(this.button4);
            this.ribbonGroup2.DialogLauncherButtonVisible = false;
            this.ribbonGroup2.Location = new System.Drawing.Point(236, 1);
            this.ribbonGroup2.Name = "ribbonGroup2";
            this.ribbonGroup2.Size = new System.Drawing.Size(815, 94);
            this.ribbonGroup2.TabIndex = 0;
            // 
            // GroupsButton
            // 
            this.GroupsButton.CommandName = "Groups";
            this.GroupsButton.Id = "759485ec-662f-4f83-a1f0-ad081d053c58";
            this.GroupsButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("GroupsButton.LargeImages.Images"))))});
            this.GroupsButton.Location = new System.Drawing.Point(335, 2);
            this.GroupsButton.Name = "GroupsButton";
            this.GroupsButton.ScreenTip.Text = "Create a new group reservation";
            this.GroupsButton.Size = new System.Drawing.Size(63, 0);
            this.GroupsButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("GroupsButton.SmallImages.Images"))))});
            this.GroupsButton.TabIndex = 0;
            this.GroupsButton.Text = "New Group";
            // 
            // ManageGroupsButton
            // 
            this.ManageGroupsButton.CommandName = "ManageGroup";
            this.ManageGroupsButton.Id = "bbde341f-454c-4a23-9f03-0f2b45307978";
            this.ManageGroupsButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("ManageGroupsButton.LargeImages.Images"))))});
            this.ManageGroupsButton.Location = new System.Drawing.Point(335, 2);
            this.ManageGroupsButton.Name = "ManageGroupsButton";
            this.ManageGroupsButton.ScreenTip.Text = "Manage an existing group reservation";
            this.ManageGroupsButton.Size = new System.Drawing.Size(85, 0);
            this.ManageGroupsButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("ManageGroupsButton.SmallImages.Images"))))});
            this.ManageGroupsButton.TabIndex = 11;
            this.ManageGroupsButton.Text = "Manage Groups";
            //
            // AllReservationsButton
            // 
            this.AllReservationsButton.CommandName = "AllReservations";
            this.AllReservationsButton.Id = "5300aa20-4c1a-487f-8257-50ebed0bc7eb";
            this.AllReservationsButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("AllReservationsButton.LargeImages.Images"))))});
            this.AllReservationsButton.Location = new System.Drawing.Point(335, 2);
            this.AllReservationsButton.Name = "AllReservationsButton";
            this.AllReservationsButton.Size = new System.Drawing.Size(85, 0);
            this.AllReservationsButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("AllReservationsButton.SmallImages.Images"))))});
            this.AllReservationsButton.TabIndex = 10;
            this.AllReservationsButton.Text = "All Reservations";
            // 
            // InternetSyncButton
            // 
            this.InternetSyncButton.CommandName = "Sync";
            this.InternetSyncButton.Id = "e47d3f55-ffa0-457d-8a08-b329d5215666";
            this.InternetSyncButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("InternetSyncButton.LargeImages.Images"))))});
            this.InternetSyncButton.Location = new System.Drawing.Point(344, 2);
            this.InternetSyncButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.InternetSyncButton.Name = "InternetSyncButton";
            this.InternetSyncButton.ScreenTip.Text = "Synchronize your availability with the real-time booking system";
            this.InternetSyncButton.Size = new System.Drawing.Size(72, 0);
            this.InternetSyncButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("InternetSyncButton.SmallImages.Images"))))});
            this.InternetSyncButton.TabIndex = 7;
            this.InternetSyncButton.Text = "Internet Sync";
            // 
            // InternetReservationsButton
            // 
            this.InternetReservationsButton.CommandName = "InternetReservations";
            this.InternetReservationsButton.Id = "78347450-5136-4ab7-ac2f-e0fddebcec35";
            this.InternetReservationsButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("InternetReservationsButton.LargeImages.Images"))))});
            this.InternetReservationsButton.Location = new System.Drawing.Point(344, 2);
            this.InternetReservationsButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.InternetReservationsButton.Name = "InternetReservationsButton";
            this.InternetReservationsButton.ScreenTip.Text = "View all new internet reservations received";
            this.InternetReservationsButton.Size = new System.Drawing.Size(135, 0);
            this.InternetReservationsButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("InternetReservationsButton.SmallImages.Images"))))});
            this.InternetReservationsButton.TabIndex = 8;
            this.InternetReservationsButton.Text = "New Internet Reservations";
            // 
            // AllocationsButton
            // 
            this.AllocationsButton.CommandName = "Allocation";
            this.AllocationsButton.Id = "a037768d-3b69-4477-ae83-27a0fc6b0913";
            this.AllocationsButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("AllocationsButton.LargeImages.Images"))))});
            this.AllocationsButton.Location = new System.Drawing.Point(344, 2);
            this.AllocationsButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.AllocationsButton.Name = "AllocationsButton";
            this.AllocationsButton.ScreenTip.Text = "Allocate or de-allocate rooms to accounts";
            this.AllocationsButton.Size = new System.Drawing.Size(60, 0);
            this.AllocationsButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("AllocationsButton.SmallImages.Images"))))});
            this.AllocationsButton.TabIndex = 1;
            this.AllocationsButton.Text = "Allocations";
            // 
            // OutofServiceButton
            // 
            this.OutofServiceButton.CommandName = "BlockRoom";
            this.OutofServiceButton.Id = "a9a1cdcf-f28e-44b7-86e8-d897e83d34c8";
            this.OutofServiceButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("OutofServiceButton.LargeImages.Images"))))});
            this.OutofServiceButton.Location = new System.Drawing.Point(344, 2);
            this.OutofServiceButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.OutofServiceButton.Name = "OutofServiceButton";
            this.OutofServiceButton.Size = new System.Drawing.Size(77, 0);
            this.OutofServiceButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("OutofServiceButton.SmallImages.Images"))))});
            this.OutofServiceButton.TabIndex = 12;
            this.OutofServiceButton.Text = "Out of Service";
            // 
            // CancelledReservationsButton
            // 
            this.CancelledReservationsButton.CommandName = "CanRes";
            this.CancelledReservationsButton.Id = "aa178cf8-3b21-45b3-9b37-a096688132e2";
            this.CancelledReservationsButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("CancelledReservationsButton.LargeImages.Images"))))});
            this.CancelledReservationsButton.Location = new System.Drawing.Point(344, 2);
            this.CancelledReservationsButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.CancelledReservationsButton.Name = "CancelledReservationsButton";
            this.CancelledReservationsButton.ScreenTip.Text = "View all cancelled reservations";
            this.CancelledReservationsButton.Size = new System.Drawing.Size(121, 0);
            this.CancelledReservationsButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("CancelledReservationsButton.SmallImages.Images"))))});
            this.CancelledReservationsButton.TabIndex = 2;
            this.CancelledReservationsButton.Text = "Cancelled Reservations";
            // 
            // PrintScreenButton
            // 
            this.PrintScreenButton.CommandName = "PrintScreen";
            this.PrintScreenButton.Id = "216504b0-03da-4819-b6cc-d856c3f6a2d9";
            this.PrintScreenButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("PrintScreenButton.LargeImages.Images"))))});
            this.PrintScreenButton.Location = new System.Drawing.Point(344, 2);
            this.PrintScreenButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.PrintScreenButton.Name = "PrintScreenButton";
            this.PrintScreenButton.ScreenTip.Text = "Print the calendar screen currently displayed";
            this.PrintScreenButton.Size = new System.Drawing.Size(75, 0);
            this.PrintScreenButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("PrintScreenButton.SmallImages.Images"))))});
            this.PrintScreenButton.TabIndex = 3;
            this.PrintScreenButton.Text = "Print Calendar";
            // 
            // BookVenueButton
            // 
            this.BookVenueButton.CommandName = "BookVenue";
            this.BookVenueButton.Id = "c7e8d6b0-bf0d-40b0-84ac-ff7af4f1c8c1";
            this.BookVenueButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("BookVenueButton.LargeImages.Images"))))});
            this.BookVenueButton.Location = new System.Drawing.Point(344, 2);
            this.BookVenueButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.BookVenueButton.Name = "BookVenueButton";
            this.BookVenueButton.ScreenTip.Text = "Make a reservation for your guest at a different Lordalia venue using the real-time booking facility";
            this.BookVenueButton.Size = new System.Drawing.Size(110, 0);
            this.BookVenueButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("BookVenueButton.SmallImages.Images"))))});
            this.BookVenueButton.TabIndex = 9;
            this.BookVenueButton.Text = "Book At Other Venue";
            // 
            // ReservationsReportsButton
            // 
            this.ReservationsReportsButton.CommandName = "Reports";
            this.ReservationsReportsButton.Id = "ae80898d-b533-452b-be6e-fb24f334055c";
            this.ReservationsReportsButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("ReservationsReportsButton.LargeImages.Images"))))});
            this.ReservationsReportsButton.Location = new System.Drawing.Point(344, 2);
            this.ReservationsReportsButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.ReservationsReportsButton.Name = "ReservationsReportsButton";
            this.ReservationsReportsButton.ScreenTip.Text = "Display all reservation reports";
            this.ReservationsReportsButton.Size = new System.Drawing.Size(46, 0);
            this.ReservationsReportsButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("ReservationsReportsButton.SmallImages.Images"))))});
            this.ReservationsReportsButton.TabIndex = 0;
            this.ReservationsReportsButton.Text = "Reports";
            // 
            // button4
            // 
            this.button4.CommandName = "Documentation";
            this.button4.Id = "5efe6c2c-4bd2-449f-bf4c-c023328cd86e";
            this.button4.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("button4.LargeImages.Images"))))});
            this.button4.Location = new System.Drawing.Point(344, 2);
            this.button4.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.button4.Name = "button4";
            this.button4.ScreenTip.Text = "Connect to the Lordalia website";
            this.button4.Size = new System.Drawing.Size(81, 0);
            this.button4.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("button4.SmallImages.Images"))))});
            this.button4.TabIndex = 13;
            this.button4.Text = "Documentation";
            // 
            // FrontDeskRibbonTabPage
            // 
            this.FrontDeskRibbonTabPage.Controls.Add(this.ribbonGroup5);
            this.FrontDeskRibbonTabPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FrontDeskRibbonTabPage.KeyTip = null;
            this.FrontDeskRibbonTabPage.Location = new System.Drawing.Point(0, 0);
            this.FrontDeskRibbonTabPage.Name = "FrontDeskRibbonTabPage";
            this.FrontDeskRibbonTabPage.Size = new System.Drawing.Size(1200, 99);
            this.FrontDeskRibbonTabPage.TabIndex = 0;
            this.FrontDeskRibbonTabPage.Text = "Front Desk";
            // 
            // ribbonGroup5
            // 
            this.ribbonGroup5.Controls.Add(this.CheckinButton);
            this.ribbonGroup5.Controls.Add(this.SalesButton);
            this.ribbonGroup5.Controls.Add(this.CheckoutButton);
            this.ribbonGroup5.Controls.Add(this.LordaliaPOSButton);
            this.ribbonGroup5.Controls.Add(this.DashBoardButton);
            this.ribbonGroup5.Controls.Add(this.button1);
            this.ribbonGroup5.Controls.Add(this.FrontDeskInvoicingButton);
            this.ribbonGroup5.Controls.Add(this.FrontNoShowButton);
            this.ribbonGroup5.Controls.Add(this.CashUpButton);
            this.ribbonGroup5.Controls.Add(this.InvSetupButton);
            this.ribbonGroup5.Controls.Add(this.ForeignExchangeButton);
            this.ribbonGroup5.Controls.Add(this.PilotButton);
            this.ribbonGroup5.Controls.Add(this.FrontDeskReportsButton);
            this.ribbonGroup5.Controls.Add(this.button5);
            this.ribbonGroup5.DialogLauncherButtonVisible = false;
            this.ribbonGroup5.Location = new System.Drawing.Point(1, 1);
            this.ribbonGroup5.Name = "ribbonGroup5";
            this.ribbonGroup5.Size = new System.Drawing.Size(895, 94);
            this.ribbonGroup5.TabIndex = 0;
            // 
            // CheckinButton
            // 
            this.CheckinButton.CommandName = "CheckIN";
            this.CheckinButton.Id = "03fe7c07-c021-4f73-b684-85b81a38a3b6";
            this.CheckinButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("CheckinButton.LargeImages.Images"))))});
            this.CheckinButton.Location = new System.Drawing.Point(376, 2);
            this.CheckinButton.Name = "CheckinButton";
            this.CheckinButton.ScreenTip.Text = "View and process all people due today";
            this.CheckinButton.Size = new System.Drawing.Size(51, 0);
            this.CheckinButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("CheckinButton.SmallImages.Images"))))});
            this.CheckinButton.TabIndex = 0;
            this.CheckinButton.Text = "Check-in";
            // 
            // SalesButton
            // 
            this.SalesButton.CommandName = "Sales";
            this.SalesButton.Id = "a74d50e0-2399-4094-834d-b0365f99a7bf";
            this.SalesButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("SalesButton.LargeImages.Images"))))});
            this.SalesButton.Location = new System.Drawing.Point(385, 2);
            this.SalesButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.SalesButton.Name = "SalesButton";
            this.SalesButton.ScreenTip.Text = "Record product sales for In-house guest and casual visitors";
            this.SalesButton.Size = new System.Drawing.Size(35, 0);
            this.SalesButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("SalesButton.SmallImages.Images"))))});
            this.SalesButton.TabIndex = 1;
            this.SalesButton.Text = "Sales";
            // 
            // CheckoutButton
            // 
            this.CheckoutButton.CommandName = "CheckOUT";
            this.CheckoutButton.Id = "635a813c-db37-4b53-800e-3d17442d0c98";
            this.CheckoutButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("CheckoutButton.LargeImages.Images"))))});
            this.CheckoutButton.Location = new System.Drawing.Point(385, 2);
            this.CheckoutButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.CheckoutButton.Name = "CheckoutButton";
            this.CheckoutButton.ScreenTip.Text = "Check-out In-house guests";
            this.CheckoutButton.Size = new System.Drawing.Size(58, 0);
            this.CheckoutButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("CheckoutButton.SmallImages.Images"))))});
            this.CheckoutButton.TabIndex = 2;
            this.CheckoutButton.Text = "Check-out";
            //
            // LordaliaPOSButton
            //
            this.LordaliaPOSButton.CommandName = "LordaliaPOS";
            this.LordaliaPOSButton.Id = "00430545-06ac-4988-80de-0b736e8572aa";
            this.LordaliaPOSButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("LordaliaPOSButton.LargeImages.Images"))))});
            this.LordaliaPOSButton.Location = new System.Drawing.Point(385, 2);
            this.LordaliaPOSButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.LordaliaPOSButton.Name = "LordaliaPOSButton";
            this.LordaliaPOSButton.ScreenTip.Text = "Lordalia Point of Sale";
            this.LordaliaPOSButton.Size = new System.Drawing.Size(70, 0);
            this.LordaliaPOSButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("LordaliaPOSButton.SmallImages.Images"))))});
            this.LordaliaPOSButton.TabIndex = 16;
            this.LordaliaPOSButton.Text = "Lordalia POS";
            //
            // DashBoardButton
            //
            this.DashBoardButton.CommandName = "DashBoard";
            this.DashBoardButton.Id = "e1c2979d-7ea8-49e9-bc42-18bf3f9cf337";
            this.DashBoardButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("DashBoardButton.LargeImages.Images"))))});
            this.DashBoardButton.Location = new System.Drawing.Point(385, 2);
            this.DashBoardButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.DashBoardButton.Name = "DashBoardButton";
            this.DashBoardButton.Size = new System.Drawing.Size(87, 0);
            this.DashBoardButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("DashBoardButton.SmallImages.Images"))))});
            this.DashBoardButton.TabIndex = 15;
            this.DashBoardButton.Text = "Daily Dashboard";
            //
            // button1
            //
            this.button1.CommandName = "AllReservations";
            this.button1.Id = "e92617ce-5409-4641-9f28-8bb1d9d06a79";
            this.button1.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("button1.LargeImages.Images"))))});
            this.button1.Location = new System.Drawing.Point(376, 2);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(85, 0);
            this.button1.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("button1.SmallImages.Images"))))});
            this.button1.TabIndex = 11;
            this.button1.Text = "All Reservations";
            // 
            // FrontDeskInvoicingButton
            // 
            this.FrontDeskInvoicingButton.CommandName = "Invoicing";
            this.FrontDeskInvoicingButton.Id = "23852943-d735-4861-b162-6989325d640c";
            this.FrontDeskInvoicingButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("FrontDeskInvoicingButton.LargeImages.Images"))))});
            this.FrontDeskInvoicingButton.Location = new System.Drawing.Point(385, 2);
            this.FrontDeskInvoicingButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.FrontDeskInvoicingButton.Name = "FrontDeskInvoicingButton";
            this.FrontDeskInvoicingButton.ScreenTip.Text = "Display  all reservations with outstanding balance where no invoice has been produced";
            this.FrontDeskInvoicingButton.Size = new System.Drawing.Size(132, 0);
            this.FrontDeskInvoicingButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("FrontDeskInvoicingButton.SmallImages.Images"))))});
            this.FrontDeskInvoicingButton.TabIndex = 3;
            this.FrontDeskInvoicingButton.Text = "Un-Invoiced Reservations";
            //
            // FrontNoShowButton
            //
            this.FrontNoShowButton.CommandName = "NoShow";
            this.FrontNoShowButton.Id = "e8f99374-5050-40df-a66f-a90116b0245d";
            this.FrontNoShowButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("FrontNoShowButton.LargeImages.Images"))))});
            this.FrontNoShowButton.Location = new System.Drawing.Point(385, 2);
            this.FrontNoShowButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.FrontNoShowButton.Name = "FrontNoShowButton";
            this.FrontNoShowButton.Size = new System.Drawing.Size(53, 0);
            this.FrontNoShowButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("FrontNoShowButton.SmallImages.Images"))))});
            this.FrontNoShowButton.TabIndex = 10;
            this.FrontNoShowButton.Text = "No Show";
            //
            // CashUpButton
            //
            this.CashUpButton.CommandName = "CashUp";
            this.CashUpButton.Id = "99f90e20-848c-480e-864b-92363a2ed584";
            this.CashUpButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("CashUpButton.LargeImages.Images"))))});
            this.CashUpButton.Location = new System.Drawing.Point(385, 2);
            this.CashUpButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.CashUpButton.Name = "CashUpButton";
            this.CashUpButton.ScreenTip.Text = "Cash up your shift";
            this.CashUpButton.Size = new System.Drawing.Size(50, 0);
            this.CashUpButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("CashUpButton.SmallImages.Images"))))});
            this.CashUpButton.TabIndex = 5;
            this.CashUpButton.Text = "Cash Up";
            // 
            // InvSetupButton
            // 
            this.InvSetupButton.CommandName = "InvoiceSetup";
            this.InvSetupButton.Id = "c3432c79-ea4a-460a-8afe-b5f6b7cd5149";
            this.InvSetupButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("InvSetupButton.LargeImages.Images"))))});
            this.InvSetupButton.Location = new System.Drawing.Point(385, 2);
            this.InvSetupButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.InvSetupButton.Name = "InvSetupButton";
            this.InvSetupButton.ScreenTip.Text = "Setup your invoice for printing";
            this.InvSetupButton.Size = new System.Drawing.Size(75, 0);
            this.InvSetupButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("InvSetupButton.SmallImages.Images"))))});
            this.InvSetupButton.TabIndex = 6;
            this.InvSetupButton.Text = "Invoice Setup";
            // 
            // ForeignExchangeButton
            // 
            this.ForeignExchangeButton.CommandName = "ForeignExchange";
            this.ForeignExchangeButton.Id = "46b4a762-478d-40f8-a564-5b08a5811b4e";
            this.ForeignExchangeButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("ForeignExchangeButton.LargeImages.Images"))))});
            this.ForeignExchangeButton.Location = new System.Drawing.Point(385, 2);
            this.ForeignExchangeButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.ForeignExchangeButton.Name = "ForeignExchangeButton";
            this.ForeignExchangeButton.ScreenTip.Text = "Setup your foreign exchange rates";
            this.ForeignExchangeButton.Size = new System.Drawing.Size(95, 0);
            this.ForeignExchangeButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("ForeignExchangeButton.SmallImages.Images"))))});
            this.ForeignExchangeButton.TabIndex = 13;
            this.ForeignExchangeButton.Text = "Foreign Exchange";
            // 
            // PilotButton
            // 
            this.PilotButton.CommandName = "Pilot";
            this.PilotButton.Id = "127e3f63-7bdf-41ca-a634-aa32bfa30e07";
            this.PilotButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("PilotButton.LargeImages.Images"))))});
            this.PilotButton.Location = new System.Drawing.Point(385, 2);
            this.PilotButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.PilotButton.Name = "PilotButton";
            this.PilotButton.ScreenTip.Text = "Pilot Point of Sale";
            this.PilotButton.Size = new System.Drawing.Size(54, 0);
            this.PilotButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("PilotButton.SmallImages.Images"))))});
            this.PilotButton.TabIndex = 12;
            this.PilotButton.Text = "Pilot POS";
            this.PilotButton.Visible = false;
            // 
            // FrontDeskReportsButton
            // 
            this.FrontDeskReportsButton.CommandName = "Reports";
            this.FrontDeskReportsButton.Id = "2bb2329a-4de2-4293-b789-41c9295988a8";
            this.FrontDeskReportsButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("FrontDeskReportsButton.LargeImages.Images"))))});
            this.FrontDeskReportsButton.Location = new System.Drawing.Point(385, 2);
            this.FrontDeskReportsButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.FrontDeskReportsButton.Name = "FrontDeskReportsButton";
            this.FrontDeskReportsButton.ScreenTip.Text = "Display all front desk reports";
            this.FrontDeskReportsButton.Size = new System.Drawing.Size(46, 0);
            this.FrontDeskReportsButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("FrontDeskReportsButton.SmallImages.Images"))))});
            this.FrontDeskReportsButton.TabIndex = 4;
            this.FrontDeskReportsButton.Text = "Reports";
            // 
            // button5
            // 
            this.button5.CommandName = "Documentation";
            this.button5.Id = "4482a1dc-2dcf-49ec-b1b3-81d74f9b211e";
            this.button5.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("button5.LargeImages.Images"))))});
            this.button5.Location = new System.Drawing.Point(385, 2);
            this.button5.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.button5.Name = "button5";
            this.button5.ScreenTip.Text = "Connect to the Lordalia website";
            this.button5.Size = new System.Drawing.Size(81, 0);
            this.button5.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("button5.SmallImages.Images"))))});
            this.button5.TabIndex = 14;
            this.button5.Text = "Documentation";
            // 
            // AccountingRibbonTabPage
            // 
            this.AccountingRibbonTabPage.Controls.Add(this.ribbonGroup6);
            this.AccountingRibbonTabPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AccountingRibbonTabPage.KeyTip = null;
            this.AccountingRibbonTabPage.Location = new System.Drawing.Point(0, 0);
            this.AccountingRibbonTabPage.Name = "AccountingRibbonTabPage";
            this.AccountingRibbonTabPage.Size = new System.Drawing.Size(1200, 99);
            this.AccountingRibbonTabPage.TabIndex = 0;
            this.AccountingRibbonTabPage.Text = "Accounting";
            // 
            // ribbonGroup6
            // 
            this.ribbonGroup6.Controls.Add(this.AccountingDepositTrackingButton);
            this.ribbonGroup6.Controls.Add(this.AccountingInvoicingButton);
            this.ribbonGroup6.Controls.Add(this.button2);
            this.ribbonGroup6.Controls.Add(this.VerifyResButton);
            this.ribbonGroup6.Controls.Add(this.ViewSalesButton);
            this.ribbonGroup6.Controls.Add(this.NoShowButton);
            this.ribbonGroup6.Controls.Add(this.RefundsButton);
            this.ribbonGroup6.Controls.Add(this.buttonTipsManagement);
            this.ribbonGroup6.Controls.Add(this.CommsPayButton);
            this.ribbonGroup6.Controls.Add(this.DebtorsButton);
            this.ribbonGroup6.Controls.Add(this.CashUpManagementButton);
            this.ribbonGroup6.Controls.Add(this.DayEndButton);
            this.ribbonGroup6.Controls.Add(this.MonthEndButton);
            this.ribbonGroup6.Controls.Add(this.AccountingExportButton);
            this.ribbonGroup6.Controls.Add(this.MapGLCodesButton);
            this.ribbonGroup6.Controls.Add(this.BudgetsButton);
            this.ribbonGroup6.Controls.Add(this.PaymentsButton);
            this.ribbonGroup6.Controls.Add(this.button6);
            this.ribbonGroup6.Controls.Add(this.AccountingReportsButton);
            this.ribbonGroup6.DialogLauncherButtonVisible = false;
            this.ribbonGroup6.Location = new System.Drawing.Point(1, 1);
            this.ribbonGroup6.Name = "ribbonGroup6";
            this.ribbonGroup6.Size = new System.Drawing.Size(1313, 94);
            this.ribbonGroup6.TabIndex = 0;
            // 
            // AccountingDepositTrackingButton
            // 
            this.AccountingDepositTrackingButton.CommandName = "DepTracking";
            this.AccountingDepositTrackingButton.Id = "150c669c-7403-4e6c-bc0e-50e3908affa3";
            this.AccountingDepositTrackingButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("AccountingDepositTrackingButton.LargeImages.Images"))))});
            this.AccountingDepositTrackingButton.Location = new System.Drawing.Point(585, 2);
            this.AccountingDepositTrackingButton.Name = "AccountingDepositTrackingButton";
            this.AccountingDepositTrackingButton.ScreenTip.Text = "View all outstanding deposits and process payments";
            this.AccountingDepositTrackingButton.Size = new System.Drawing.Size(90, 0);
            this.AccountingDepositTrackingButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("AccountingDepositTrackingButton.SmallImages.Images"))))});
            this.AccountingDepositTrackingButton.TabIndex = 0;
            this.AccountingDepositTrackingButton.Text = "Deposit Tracking";
            // 
            // AccountingInvoicingButton
            // 
            this.AccountingInvoicingButton.CommandName = "Invoicing";
            this.AccountingInvoicingButton.Id = "b98b00ad-16a8-4528-b253-bfe3d586b777";
            this.AccountingInvoicingButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("AccountingInvoicingButton.LargeImages.Images"))))});
            this.AccountingInvoicingButton.Location = new System.Drawing.Point(594, 2);
            this.AccountingInvoicingButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.AccountingInvoicingButton.Name = "AccountingInvoicingButton";
            this.AccountingInvoicingButton.ScreenTip.Text = "Display  all reservations with outstanding balance where no invoice has been produced";
            this.AccountingInvoicingButton.Size = new System.Drawing.Size(132, 0);
            this.AccountingInvoicingButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("AccountingInvoicingButton.SmallImages.Images"))))});
            this.AccountingInvoicingButton.TabIndex = 1;
            this.AccountingInvoicingButton.Text = "Un-Invoiced Reservations";
            // 
            // button2
            // 
            this.button2.CommandName = "AllReservations";
            this.button2.Id = "fa7ed131-a9b9-48fc-8227-3cdd356c11cd";
            this.button2.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("button2.LargeImages.Images"))))});
            this.button2.Location = new System.Drawing.Point(585, 2);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(85, 0);
            this.button2.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("button2.SmallImages.Images"))))});
            this.button2.TabIndex = 2;
            this.button2.Text = "All Reservations";
            // 
            // VerifyResButton
            // 
            this.VerifyResButton.CommandName = "VerifyReservations";
            this.VerifyResButton.Id = "e4f54fe8-2ff6-4692-a997-8ec28da1c8b4";
            this.VerifyResButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("VerifyResButton.LargeImages.Images"))))});
            this.VerifyResButton.Location = new System.Drawing.Point(594, 2);
            this.VerifyResButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.VerifyResButton.Name = "VerifyResButton";
            this.VerifyResButton.ScreenTip.Text = "Reservations with missing or zero valued accommodation transactions";
            this.VerifyResButton.Size = new System.Drawing.Size(100, 0);
            this.VerifyResButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("VerifyResButton.SmallImages.Images"))))});
            this.VerifyResButton.TabIndex = 14;
            this.VerifyResButton.Text = "Verify Reservations";
            //
            // ViewSalesButton
            //
            this.ViewSalesButton.CommandName = "ViewSales";
            this.ViewSalesButton.Id = "a3bea929-48f3-4cff-bf6d-5be40596ecaa";
            this.ViewSalesButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("ViewSalesButton.LargeImages.Images"))))});
            this.ViewSalesButton.Location = new System.Drawing.Point(594, 2);
            this.ViewSalesButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.ViewSalesButton.Name = "ViewSalesButton";
            this.ViewSalesButton.Size = new System.Drawing.Size(96, 0);
            this.ViewSalesButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("ViewSalesButton.SmallImages.Images"))))});
            this.ViewSalesButton.TabIndex = 3;
            this.ViewSalesButton.Text = "View Casual Sales";
            //
            // NoShowButton
            //
            this.NoShowButton.CommandName = "NoShow";
            this.NoShowButton.Id = "a8def27c-339b-4cbe-a141-5d6f2056cd4b";
            this.NoShowButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("NoShowButton.LargeImages.Images"))))});
            this.NoShowButton.Location = new System.Drawing.Point(594, 2);
            this.NoShowButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.NoShowButton.Name = "NoShowButton";
            this.NoShowButton.Size = new System.Drawing.Size(53, 0);
            this.NoShowButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("NoShowButton.SmallImages.Images"))))});
            this.NoShowButton.TabIndex = 4;
            this.NoShowButton.Text = "No Show";
            //
            // RefundsButton
            //
            this.RefundsButton.CommandName = "Refunds";
            this.RefundsButton.Id = "b487c638-861a-42d4-b5d0-19bc59ba1f6d";
            this.RefundsButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("RefundsButton.LargeImages.Images"))))});
            this.RefundsButton.Location = new System.Drawing.Point(594, 2);
            this.RefundsButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.RefundsButton.Name = "RefundsButton";
            this.RefundsButton.ScreenTip.Text = "View and process outstanding refund payments";
            this.RefundsButton.Size = new System.Drawing.Size(49, 0);
            this.RefundsButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("RefundsButton.SmallImages.Images"))))});
            this.RefundsButton.TabIndex = 5;
            this.RefundsButton.Text = "Refunds";
            //
            // buttonTipsManagement
            //
            this.buttonTipsManagement.CommandName = "TipsManagement";
            this.buttonTipsManagement.Id = "757b17e4-66fe-47e5-b250-398891da2ead";
            this.buttonTipsManagement.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(Properties.Resources.money))) });
            this.buttonTipsManagement.Location = new System.Drawing.Point(585, 2);
            this.buttonTipsManagement.Name = "buttonTipsManagement";
            this.buttonTipsManagement.Size = new System.Drawing.Size(118, 0);
            this.buttonTipsManagement.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(Properties.Resources.money)))
            });
            this.buttonTipsManagement.TabIndex = 6;
            this.buttonTipsManagement.Text = "Gratuities Management";
            //
            // CommsPayButton
            //
            this.CommsPayButton.CommandName = "PayComms";
            this.CommsPayButton.Id = "b9667302-ce3c-4641-b1e6-25e8ad4bdec9";
            this.CommsPayButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("CommsPayButton.LargeImages.Images"))))});
            this.CommsPayButton.Location = new System.Drawing.Point(594, 2);
            this.CommsPayButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.CommsPayButton.Name = "CommsPayButton";
            this.CommsPayButton.ScreenTip.Text = "View and process commissions";
            this.CommsPayButton.Size = new System.Drawing.Size(129, 0);
            this.CommsPayButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("CommsPayButton.SmallImages.Images"))))});
            this.CommsPayButton.TabIndex = 7;
            this.CommsPayButton.Text = "Commission Management";
            //
            // DebtorsButton
            //
            this.DebtorsButton.CommandName = "Debtors";
            this.DebtorsButton.Id = "4649c261-4b18-44ec-86eb-4df13c34af80";
            this.DebtorsButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("DebtorsButton.LargeImages.Images"))))});
            this.DebtorsButton.Location = new System.Drawing.Point(594, 2);
            this.DebtorsButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.DebtorsButton.Name = "DebtorsButton";
            this.DebtorsButton.ScreenTip.Text = "View and process debtors";
            this.DebtorsButton.Size = new System.Drawing.Size(46, 0);
            this.DebtorsButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("DebtorsButton.SmallImages.Images"))))});
            this.DebtorsButton.TabIndex = 8;
            this.DebtorsButton.Text = "Debtors";
            //
            // CashUpManagementButton
            //
            this.CashUpManagementButton.CommandName = "CashUpManagement";
            this.CashUpManagementButton.Id = "022236d9-55eb-4106-8bae-53e60b7ec1d3";
            this.CashUpManagementButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("CashUpManagementButton.LargeImages.Images"))))});
            this.CashUpManagementButton.Location = new System.Drawing.Point(585, 2);
            this.CashUpManagementButton.Name = "CashUpManagementButton";
            this.CashUpManagementButton.Size = new System.Drawing.Size(115, 0);
            this.CashUpManagementButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("CashUpManagementButton.SmallImages.Images"))))});
            this.CashUpManagementButton.TabIndex = 19;
            this.CashUpManagementButton.Text = "Cash-Up Management";
            //
            // DayEndButton
            //
            this.DayEndButton.CommandName = "DayEnd";
            this.DayEndButton.Id = "a176716b-799a-47b7-abb2-175da47319ed";
            this.DayEndButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("DayEndButton.LargeImages.Images"))))});
            this.DayEndButton.Location = new System.Drawing.Point(594, 2);
            this.DayEndButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.DayEndButton.Name = "DayEndButton";
            this.DayEndButton.ScreenTip.Text = "Process your day-end and post results to your accounting system";
            this.DayEndButton.Size = new System.Drawing.Size(50, 0);
            this.DayEndButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("DayEndButton.SmallImages.Images"))))});
            this.DayEndButton.TabIndex = 10;
            this.DayEndButton.Text = "Day End";
            //
            // MonthEndButton
            //
            this.MonthEndButton.CommandName = "MonthEnd";
            this.MonthEndButton.Id = "60346c2f-7090-4375-ad19-ce01026546b3";
            this.MonthEndButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("MonthEndButton.LargeImages.Images"))))});
            this.MonthEndButton.Location = new System.Drawing.Point(594, 2);
            this.MonthEndButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.MonthEndButton.Name = "MonthEndButton";
            this.MonthEndButton.ScreenTip.Text = "Process your month-end and post results to your accounting system";
            this.MonthEndButton.Size = new System.Drawing.Size(61, 0);
            this.MonthEndButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("MonthEndButton.SmallImages.Images"))))});
            this.MonthEndButton.TabIndex = 12;
            this.MonthEndButton.Text = "Month End";
            //
            // AccountingExportButton
            //
            this.AccountingExportButton.CommandName = "AccountingExport";
            this.AccountingExportButton.Id = "be8f5a2e-8f65-401f-8943-30a2a153fea2";
            this.AccountingExportButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("AccountingExportButton.LargeImages.Images"))))});
            this.AccountingExportButton.Location = new System.Drawing.Point(594, 2);
            this.AccountingExportButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.AccountingExportButton.Name = "AccountingExportButton";
            this.AccountingExportButton.ScreenTip.Text = "View your Accounting Exports and post results to your accounting system";
            this.AccountingExportButton.Size = new System.Drawing.Size(125, 0);
            this.AccountingExportButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("AccountingExportButton.SmallImages.Images"))))});
            this.AccountingExportButton.TabIndex = 18;
            this.AccountingExportButton.Text = "Accounting Close && Post";
            //
            // MapGLCodesButton
            //
            this.MapGLCodesButton.CommandName = "MapGL";
            this.MapGLCodesButton.Id = "2ada3187-abad-48d9-a403-c507635a7347";
            this.MapGLCodesButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("MapGLCodesButton.LargeImages.Images"))))});
            this.MapGLCodesButton.Location = new System.Drawing.Point(594, 2);
            this.MapGLCodesButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.MapGLCodesButton.Name = "MapGLCodesButton";
            this.MapGLCodesButton.ScreenTip.Text = "Create a transaction mapping between Lordalia and your accounting system";
            this.MapGLCodesButton.Size = new System.Drawing.Size(80, 0);
            this.MapGLCodesButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("MapGLCodesButton.SmallImages.Images"))))});
            this.MapGLCodesButton.TabIndex = 9;
            this.MapGLCodesButton.Text = "Map GL Codes";
            //
            // BudgetsButton
            //
            this.BudgetsButton.CommandName = "Budgets";
            this.BudgetsButton.Id = "65f830b0-80bb-4690-a763-415d4de130a6";
            this.BudgetsButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("BudgetsButton.LargeImages.Images"))))});
            this.BudgetsButton.Location = new System.Drawing.Point(594, 2);
            this.BudgetsButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.BudgetsButton.Name = "BudgetsButton";
            this.BudgetsButton.ScreenTip.Text = "Manage your budgets";
            this.BudgetsButton.Size = new System.Drawing.Size(112, 0);
            this.BudgetsButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("BudgetsButton.SmallImages.Images"))))});
            this.BudgetsButton.TabIndex = 15;
            this.BudgetsButton.Text = "Budgets && Projections";
            //
            // PaymentsButton
            //
            this.PaymentsButton.CommandName = "PaymentSolutions";
            this.PaymentsButton.Id = "428c82af-7c82-48e5-b57d-76362f3944f8";
            this.PaymentsButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("PaymentsButton.LargeImages.Images"))))});
            this.PaymentsButton.Location = new System.Drawing.Point(594, 2);
            this.PaymentsButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.PaymentsButton.Name = "PaymentsButton";
            this.PaymentsButton.ScreenTip.Text = "Manage your card payments";
            this.PaymentsButton.Size = new System.Drawing.Size(96, 0);
            this.PaymentsButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("PaymentsButton.SmallImages.Images"))))});
            this.PaymentsButton.TabIndex = 17;
            this.PaymentsButton.Text = "Payment Solutions";
            //
            // button6
            //
            this.button6.CommandName = "Documentation";
            this.button6.Id = "dc03e544-8848-4155-88c7-1db64c421c35";
            this.button6.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("button6.LargeImages.Images"))))});
            this.button6.Location = new System.Drawing.Point(594, 2);
            this.button6.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.button6.Name = "button6";
            this.button6.ScreenTip.Text = "Connect to the Lordalia website";
            this.button6.Size = new System.Drawing.Size(81, 0);
            this.button6.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("button6.SmallImages.Images"))))});
            this.button6.TabIndex = 16;
            this.button6.Text = "Documentation";
            //
            // AccountingReportsButton
            //
            this.AccountingReportsButton.CommandName = "Reports";
            this.AccountingReportsButton.Id = "2b5cfead-ee12-4e0b-bd9f-63abf67433f5";
            this.AccountingReportsButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("AccountingReportsButton.LargeImages.Images"))))});
            this.AccountingReportsButton.Location = new System.Drawing.Point(594, 2);
            this.AccountingReportsButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.AccountingReportsButton.Name = "AccountingReportsButton";
            this.AccountingReportsButton.ScreenTip.Text = "Display accounting reports";
            this.AccountingReportsButton.Size = new System.Drawing.Size(46, 0);
            this.AccountingReportsButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("AccountingReportsButton.SmallImages.Images"))))});
            this.AccountingReportsButton.TabIndex = 13;
            this.AccountingReportsButton.Text = "Reports";
            // 
            // ViewRibbonTabPage
            // 
            this.ViewRibbonTabPage.Controls.Add(this.ribbonGroup7);
            this.ViewRibbonTabPage.Controls.Add(this.ribbonGroup9);
            this.ViewRibbonTabPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ViewRibbonTabPage.KeyTip = null;
            this.ViewRibbonTabPage.Location = new System.Drawing.Point(0, 0);
            this.ViewRibbonTabPage.Name = "ViewRibbonTabPage";
            this.ViewRibbonTabPage.Size = new System.Drawing.Size(1200, 99);
            this.ViewRibbonTabPage.TabIndex = 0;
            this.ViewRibbonTabPage.Text = "View";
            // 
            // ribbonGroup7
            // 
            this.ribbonGroup7.Controls.Add(this.NormalButton);
            this.ribbonGroup7.Controls.Add(this.buttonChangeView);
            this.ribbonGroup7.Controls.Add(this.AvailabilityButton);
            this.ribbonGroup7.Controls.Add(this.InternetButton);
            this.ribbonGroup7.Controls.Add(this.ProvisionalButton);
            this.ribbonGroup7.Controls.Add(this.ConfirmedButton);
            this.ribbonGroup7.Controls.Add(this.CheckedInButton);
            this.ribbonGroup7.Controls.Add(this.CheckedOutButton);
            this.ribbonGroup7.Controls.Add(this.ActiveOutButton);
            this.ribbonGroup7.Controls.Add(this.OpenBalancesButton);
            this.ribbonGroup7.Controls.Add(this.button8);
            this.ribbonGroup7.DialogLauncherButtonVisible = false;
            this.ribbonGroup7.Location = new System.Drawing.Point(1, 1);
            this.ribbonGroup7.Name = "ribbonGroup7";
            this.ribbonGroup7.Size = new System.Drawing.Size(725, 94);
            this.ribbonGroup7.TabIndex = 0;
            //
            // NormalButton
            //
            this.NormalButton.CommandName = "Normal";
            this.NormalButton.Id = "a4e64771-fab6-4714-9c46-c40473b2a39d";
            this.NormalButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("NormalButton.LargeImages.Images"))))});
            this.NormalButton.Location = new System.Drawing.Point(316, 2);
            this.NormalButton.Name = "NormalButton";
            this.NormalButton.Size = new System.Drawing.Size(42, 0);
            this.NormalButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("NormalButton.SmallImages.Images"))))});
            this.NormalButton.TabIndex = 0;
            this.NormalButton.Text = "Normal";
            // 
            // buttonChangeView
            // 
            this.buttonChangeView.CommandName = "Changeview";
            this.buttonChangeView.Id = "e5ec7f04-d048-4352-947e-dfa30c925861";
            this.buttonChangeView.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("buttonChangeView.LargeImages.Images"))))});
            this.buttonChangeView.Location = new System.Drawing.Point(316, 2);
            this.buttonChangeView.Name = "buttonChangeView";
            this.buttonChangeView.Size = new System.Drawing.Size(69, 0);
            this.buttonChangeView.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("buttonChangeView.SmallImages.Images"))))});
            this.buttonChangeView.TabIndex = 10;
            this.buttonChangeView.Text = "ChangeView";
            // 
            // AvailabilityButton
            // 
            this.AvailabilityButton.CommandName = "Avail";
            this.AvailabilityButton.Id = "a069dfa3-292a-4acc-9152-4f2b14c318b8";
            this.AvailabilityButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("AvailabilityButton.LargeImages.Images"))))});
            this.AvailabilityButton.Location = new System.Drawing.Point(325, 2);
            this.AvailabilityButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.AvailabilityButton.Name = "AvailabilityButton";
            this.AvailabilityButton.Size = new System.Drawing.Size(58, 0);
            this.AvailabilityButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("AvailabilityButton.SmallImages.Images"))))});
            this.AvailabilityButton.TabIndex = 1;
            this.AvailabilityButton.Text = "Availability";
            // 
            // InternetButton
            //  
            this.InternetButton.CommandName = "Internet";
            this.InternetButton.Id = "6aeae37a-2e8c-4b34-b542-5deead2c826d";
            this.InternetButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("InternetButton.LargeImages.Images"))))});
            this.InternetButton.Location = new System.Drawing.Point(325, 2);
            this.InternetButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.InternetButton.Name = "InternetButton";
            this.InternetButton.Size = new System.Drawing.Size(45, 0);
            this.InternetButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("InternetButton.SmallImages.Images"))))});
            this.InternetButton.TabIndex = 2;
            this.InternetButton.Text = "Internet";
            //
            // ProvisionalButton
            // 
            this.ProvisionalButton.CommandName = "Provisional";
            this.ProvisionalButton.Id = "05160592-69d4-4a9f-8ded-00e6a4bf26a9";
            this.ProvisionalButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("ProvisionalButton.LargeImages.Images"))))});
            this.ProvisionalButton.Location = new System.Drawing.Point(325, 2);
            this.ProvisionalButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.ProvisionalButton.Name = "ProvisionalButton";
            this.ProvisionalButton.Size = new System.Drawing.Size(60, 0);
            this.ProvisionalButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("ProvisionalButton.SmallImages.Images"))))});
            this.ProvisionalButton.TabIndex = 3;
            this.ProvisionalButton.Text = "Provisional";
            //
            // ConfirmedButton
            // 
            this.ConfirmedButton.CommandName = "Confirmed";
            this.ConfirmedButton.Id = "7465c6d3-75e0-4cac-9810-d30d9cafa085";
            this.ConfirmedButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("ConfirmedButton.LargeImages.Images"))))});
            this.ConfirmedButton.Location = new System.Drawing.Point(325, 2);
            this.ConfirmedButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.ConfirmedButton.Name = "ConfirmedButton";
            this.ConfirmedButton.Size = new System.Drawing.Size(56, 0);
            this.ConfirmedButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("ConfirmedButton.SmallImages.Images"))))});
            this.ConfirmedButton.TabIndex = 4;
            this.ConfirmedButton.Text = "Confirmed";
            //
            // CheckedInButton
            // 
            this.CheckedInButton.CommandName = "CheckedIn";
            this.CheckedInButton.Id = "b2ef8786-2114-477d-a802-16c589eb69c3";
            this.CheckedInButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("CheckedInButton.LargeImages.Images"))))});
            this.CheckedInButton.Location = new System.Drawing.Point(325, 2);
            this.CheckedInButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.CheckedInButton.Name = "CheckedInButton";
            this.CheckedInButton.Size = new System.Drawing.Size(52, 0);
            this.CheckedInButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("CheckedInButton.SmallImages.Images"))))});
            this.CheckedInButton.TabIndex = 8;
            this.CheckedInButton.Text = "In House";
            // 
            // CheckedOutButton
            // 
            this.CheckedOutButton.CommandName = "CheckedOut";
            this.CheckedOutButton.Id = "c7501505-c356-45e1-a6e5-e27fcc9da970";
            this.CheckedOutButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("CheckedOutButton.LargeImages.Images"))))});
            this.CheckedOutButton.Location = new System.Drawing.Point(325, 2);
            this.CheckedOutButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.CheckedOutButton.Name = "CheckedOutButton";
            this.CheckedOutButton.Size = new System.Drawing.Size(72, 0);
            this.CheckedOutButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("CheckedOutButton.SmallImages.Images"))))});
            this.CheckedOutButton.TabIndex = 5;
            this.CheckedOutButton.Text = "Checked Out";
            // 
            // ActiveOutButton
            // 
            this.ActiveOutButton.CommandName = "ActiveOut";
            this.ActiveOutButton.Id = "6fa49d98-e01f-46cc-9126-a698ac749425";
            this.ActiveOutButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("ActiveOutButton.LargeImages.Images"))))});
            this.ActiveOutButton.Location = new System.Drawing.Point(325, 2);
            this.ActiveOutButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.ActiveOutButton.Name = "ActiveOutButton";
            this.ActiveOutButton.Size = new System.Drawing.Size(59, 0);
            this.ActiveOutButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("ActiveOutButton.SmallImages.Images"))))});
            this.ActiveOutButton.TabIndex = 6;
            this.ActiveOutButton.Text = "Active Out";
            // 
            // OpenBalancesButton
            // 
            this.OpenBalancesButton.CommandName = "OpenBal";
            this.OpenBalancesButton.Id = "f9ae11bf-1e6b-438b-8bb8-303200a74c29";
            this.OpenBalancesButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("OpenBalancesButton.LargeImages.Images"))))});
            this.OpenBalancesButton.Location = new System.Drawing.Point(325, 2);
            this.OpenBalancesButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.OpenBalancesButton.Name = "OpenBalancesButton";
            this.OpenBalancesButton.Size = new System.Drawing.Size(82, 0);
            this.OpenBalancesButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("OpenBalancesButton.SmallImages.Images"))))});
            this.OpenBalancesButton.TabIndex = 7;
            this.OpenBalancesButton.Text = "Open Balances";
            // 
            // button8
            // 
            this.button8.CommandName = "Documentation";
            this.button8.Id = "e433d73c-25db-43f5-bc5a-cc1bfa86e5fc";
            this.button8.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("button8.LargeImages.Images"))))});
            this.button8.Location = new System.Drawing.Point(325, 2);
            this.button8.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.button8.Name = "button8";
            this.button8.ScreenTip.Text = "Connect to the Lordalia website";
            this.button8.Size = new System.Drawing.Size(81, 0);
            this.button8.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("button8.SmallImages.Images"))))});
            this.button8.TabIndex = 16;
            this.button8.Text = "Documentation";
            //
            // ribbonGroup9
            //
            this.ribbonGroup9.Controls.Add(this.dropDownThemes);
            this.ribbonGroup9.DialogLauncherButtonVisible = false;
            this.ribbonGroup9.Location = new System.Drawing.Point(726, 1);
            this.ribbonGroup9.Name = "ribbonGroup9";
            this.ribbonGroup9.Size = new System.Drawing.Size(60, 94);
            this.ribbonGroup9.TabIndex = 1;
            //
            // dropDownThemes
            //
            this.dropDownThemes.Id = "54e73556-5a2f-4e23-be7e-5451e5ca5856";
            this.dropDownThemes.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("dropDownThemes.LargeImages.Images"))))});
            this.dropDownThemes.Location = new System.Drawing.Point(4, 2);
            this.dropDownThemes.Name = "dropDownThemes";
            this.dropDownThemes.Popup = this.popupMenu1;
            this.dropDownThemes.ScreenTip.Caption = "Information:";
            this.dropDownThemes.ScreenTip.Text = "Change current theme displayed by ribbon";
            this.dropDownThemes.Size = new System.Drawing.Size(87, 0);
            this.dropDownThemes.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("dropDownThemes.SmallImages.Images"))))});
            this.dropDownThemes.TabIndex = 12;
            this.dropDownThemes.Text = "Display Theme";
            //
            // popupMenu1
            //
            this.popupMenu1.Items.AddRange(new Control[] {
            this.buttonCMSThemeBlack,
            this.buttonCMSThemeBlue,
            this.buttonCmsThemeSilver,
            this.buttonCMSThemeSystem});
            this.popupMenu1.KeepPopupsWithOffsetPlacementWithinPlacementArea = false;
            this.popupMenu1.PlacementMode = Elegant.Ui.PopupPlacementMode.BottomLeft;
            this.popupMenu1.Size = new System.Drawing.Size(100, 100);
            //
            // buttonCMSThemeBlack
            //
            this.buttonCMSThemeBlack.CommandName = "CmsThemeBlack";
            this.buttonCMSThemeBlack.Id = "cf4be097-6cff-4937-a828-e2d92e14bf4c";
            this.buttonCMSThemeBlack.Location = new System.Drawing.Point(2, 2);
            this.buttonCMSThemeBlack.Name = "buttonCMSThemeBlack";
            this.buttonCMSThemeBlack.ScreenTip.Caption = "Information:";
            this.buttonCMSThemeBlack.ScreenTip.Text = "Change the theme to Cms Black";
            this.buttonCMSThemeBlack.Size = new System.Drawing.Size(138, 23);
            this.buttonCMSThemeBlack.TabIndex = 3;
            this.buttonCMSThemeBlack.Text = "Black";
            //
            // buttonCMSThemeBlue
            //
            this.buttonCMSThemeBlue.CommandName = "CMSThemeBlue";
            this.buttonCMSThemeBlue.Id = "92774831-b8ec-473e-ab8b-109a87b9f021";
            this.buttonCMSThemeBlue.Location = new System.Drawing.Point(2, 25);
            this.buttonCMSThemeBlue.Name = "buttonCMSThemeBlue";
            this.buttonCMSThemeBlue.ScreenTip.Caption = "Information:";
            this.buttonCMSThemeBlue.ScreenTip.Text = "Change the theme to Cms Blue";
            this.buttonCMSThemeBlue.Size = new System.Drawing.Size(138, 23);
            this.buttonCMSThemeBlue.TabIndex = 4;
            this.buttonCMSThemeBlue.Text = "Blue";
            //
            // buttonCmsThemeSilver
            //
            this.buttonCmsThemeSilver.CommandName = "CMSThemeSilver";
            this.buttonCmsThemeSilver.Id = "af956ce9-8207-4557-b19e-8317721bee47";
            this.buttonCmsThemeSilver.Location = new System.Drawing.Point(2, 48);
            this.buttonCmsThemeSilver.Name = "buttonCmsThemeSilver";
            this.buttonCmsThemeSilver.ScreenTip.Caption = "Information:";
            this.buttonCmsThemeSilver.ScreenTip.Text = "Change the theme to Cms Silver";
            this.buttonCmsThemeSilver.Size = new System.Drawing.Size(138, 23);
            this.buttonCmsThemeSilver.TabIndex = 5;
            this.buttonCmsThemeSilver.Text = "Silver";
            //
            // buttonCMSThemeSystem
            //
            this.buttonCMSThemeSystem.CommandName = "CMSThemeSystem";
            this.buttonCMSThemeSystem.Id = "ee4ce78e-5c8c-4860-af45-2bd4fc6b9750";
            this.buttonCMSThemeSystem.Location = new System.Drawing.Point(2, 71);
            this.buttonCMSThemeSystem.Name = "buttonCMSThemeSystem";
            this.buttonCMSThemeSystem.ScreenTip.Caption = "Information:";
            this.buttonCMSThemeSystem.ScreenTip.Text = "Change the theme to the windows configured theme";
            this.buttonCMSThemeSystem.Size = new System.Drawing.Size(138, 23);
            this.buttonCMSThemeSystem.TabIndex = 6;
            this.buttonCMSThemeSystem.Text = "System";
            // 
            // SetupRibbonTabPage
            // 
            this.SetupRibbonTabPage.Controls.Add(this.ribbonGroup8);
            this.SetupRibbonTabPage.Controls.Add(this.ribbonGroup4);
            this.SetupRibbonTabPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SetupRibbonTabPage.KeyTip = null;
            this.SetupRibbonTabPage.Location = new System.Drawing.Point(0, 0);
            this.SetupRibbonTabPage.Name = "SetupRibbonTabPage";
            this.SetupRibbonTabPage.Size = new System.Drawing.Size(1200, 99);
            this.SetupRibbonTabPage.TabIndex = 0;
            this.SetupRibbonTabPage.Text = "Setup && Admin";
            // 
            // ribbonGroup8
            // 
            this.ribbonGroup8.Controls.Add(this.GeneralButton);
            this.ribbonGroup8.Controls.Add(this.RoomsButton);
            this.ribbonGroup8.Controls.Add(this.OtherProductsButton);
            this.ribbonGroup8.Controls.Add(this.RoomRatesButton);
            this.ribbonGroup8.Controls.Add(this.OtherRatesButton);
            this.ribbonGroup8.Controls.Add(this.PackagesButton);
            this.ribbonGroup8.Controls.Add(this.TablesButton);
            this.ribbonGroup8.Controls.Add(this.EmployeesButton);
            this.ribbonGroup8.Controls.Add(this.buttonActivities);
            this.ribbonGroup8.Controls.Add(this.buttonInternetRealTime);
            this.ribbonGroup8.Controls.Add(this.buttonKeyCard);
            this.ribbonGroup8.DialogLauncherButtonVisible = false;
            this.ribbonGroup8.Location = new System.Drawing.Point(1, 1);
            this.ribbonGroup8.Name = "ribbonGroup8";
            this.ribbonGroup8.Size = new System.Drawing.Size(696, 94);
            this.ribbonGroup8.TabIndex = 0;
            // 
            // GeneralButton
            // 
            this.GeneralButton.CommandName = "General";
            this.GeneralButton.Id = "1b37fa5d-ce54-4bbd-8be5-352178966cd9";
            this.GeneralButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("GeneralButton.LargeImages.Images"))))});
            this.GeneralButton.Location = new System.Drawing.Point(267, 2);
            this.GeneralButton.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.GeneralButton.Name = "GeneralButton";
            this.GeneralButton.ScreenTip.Text = "Setup your venue defaults and settings";
            this.GeneralButton.Size = new System.Drawing.Size(81, 0);
            this.GeneralButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("GeneralButton.SmallImages.Images"))))});
            this.GeneralButton.TabIndex = 0;
            this.GeneralButton.Text = "Venue Settings";
            // 
            // RoomsButton
            // 
            this.RoomsButton.CommandName = "Rooms";
            this.RoomsButton.Id = "ad5b4943-3b63-41d2-b786-e9e0fe28388a";
            this.RoomsButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("RoomsButton.LargeImages.Images"))))});
            this.RoomsButton.Location = new System.Drawing.Point(276, 2);
            this.RoomsButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.RoomsButton.Name = "RoomsButton";
            this.RoomsButton.ScreenTip.Text = "Define and categorize your  rooms";
            this.RoomsButton.Size = new System.Drawing.Size(42, 0);
            this.RoomsButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("RoomsButton.SmallImages.Images"))))});
            this.RoomsButton.TabIndex = 1;
            this.RoomsButton.Text = "Rooms";
            // 
            // OtherProductsButton
            // 
            this.OtherProductsButton.CommandName = "Other";
            this.OtherProductsButton.Id = "85786362-565d-4db3-b938-3a0d2a159d42";
            this.OtherProductsButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("OtherProductsButton.LargeImages.Images"))))});
            this.OtherProductsButton.Location = new System.Drawing.Point(276, 2);
            this.OtherProductsButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.OtherProductsButton.Name = "OtherProductsButton";
            this.OtherProductsButton.ScreenTip.Text = "Define and categorize all non accommodation products";
            this.OtherProductsButton.Size = new System.Drawing.Size(51, 0);
            this.OtherProductsButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("OtherProductsButton.SmallImages.Images"))))});
            this.OtherProductsButton.TabIndex = 2;
            this.OtherProductsButton.Text = "Products";
            // 
            // RoomRatesButton
            // 
            this.RoomRatesButton.CommandName = "AccRates";
            this.RoomRatesButton.Id = "7c49e03f-5491-4fc4-8507-9dfd83c715e6";
            this.RoomRatesButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("RoomRatesButton.LargeImages.Images"))))});
            this.RoomRatesButton.Location = new System.Drawing.Point(276, 2);
            this.RoomRatesButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.RoomRatesButton.Name = "RoomRatesButton";
            this.RoomRatesButton.ScreenTip.Text = "Define your default room rate and other accommodation only rates";
            this.RoomRatesButton.Size = new System.Drawing.Size(68, 0);
            this.RoomRatesButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("RoomRatesButton.SmallImages.Images"))))});
            this.RoomRatesButton.TabIndex = 3;
            this.RoomRatesButton.Text = "Room Rates";
            // 
            // OtherRatesButton
            // 
            this.OtherRatesButton.CommandName = "OtherRates";
            this.OtherRatesButton.Id = "96532a27-cff3-42b8-b7c1-0d125594bbf5";
            this.OtherRatesButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("OtherRatesButton.LargeImages.Images"))))});
            this.OtherRatesButton.Location = new System.Drawing.Point(276, 2);
            this.OtherRatesButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.OtherRatesButton.Name = "OtherRatesButton";
            this.OtherRatesButton.ScreenTip.Text = "Define rates for all non-accommodation products";
            this.OtherRatesButton.Size = new System.Drawing.Size(77, 0);
            this.OtherRatesButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("OtherRatesButton.SmallImages.Images"))))});
            this.OtherRatesButton.TabIndex = 4;
            this.OtherRatesButton.Text = "Product Rates";
            // 
            // PackagesButton
            // 
            this.PackagesButton.CommandName = "Packages";
            this.PackagesButton.Id = "086711ae-fb70-49b5-95a5-8b2d863b71cf";
            this.PackagesButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("PackagesButton.LargeImages.Images"))))});
            this.PackagesButton.Location = new System.Drawing.Point(276, 2);
            this.PackagesButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.PackagesButton.Name = "PackagesButton";
            this.PackagesButton.ScreenTip.Text = "Define packages and rates for packages";
            this.PackagesButton.Size = new System.Drawing.Size(57, 0);
            this.PackagesButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("PackagesButton.SmallImages.Images"))))});
            this.PackagesButton.TabIndex = 5;
            this.PackagesButton.Text = "Packages";
            //
            // TablesButton
            // 
            this.TablesButton.CommandName = "Tables";
            this.TablesButton.Id = "1977c7bd-8fd7-485f-a386-3e74124ffcea";
            this.TablesButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("TablesButton.LargeImages.Images"))))});
            this.TablesButton.Location = new System.Drawing.Point(276, 2);
            this.TablesButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.TablesButton.Name = "TablesButton";
            this.TablesButton.ScreenTip.Text = "System tables and default value settings";
            this.TablesButton.Size = new System.Drawing.Size(67, 0);
            this.TablesButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("TablesButton.SmallImages.Images"))))});
            this.TablesButton.TabIndex = 7;
            this.TablesButton.Text = "Data Tables";
            //
            // EmployeesButton 
            // 
            this.EmployeesButton.CommandName = "Employees";
            this.EmployeesButton.Id = "03b61073-bce1-4ad7-abd8-d3ce34200528";
            this.EmployeesButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("EmployeesButton.LargeImages.Images"))))});
            this.EmployeesButton.Location = new System.Drawing.Point(276, 2);
            this.EmployeesButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.EmployeesButton.Name = "EmployeesButton";
            this.EmployeesButton.ScreenTip.Text = "Define employees and security settings";
            this.EmployeesButton.Size = new System.Drawing.Size(151, 0);
            this.EmployeesButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("EmployeesButton.SmallImages.Images"))))});
            this.EmployeesButton.TabIndex = 6;
            this.EmployeesButton.Text = "Employees && Security Settings";
            //
            // buttonActivities 
            //
            this.buttonActivities.CommandName = "ActivityLog";
            this.buttonActivities.Id = "dfa22764-9c91-45cf-a726-d6b86a6a4638";
            this.buttonActivities.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("buttonActivities.LargeImages.Images"))))});
            this.buttonActivities.Location = new System.Drawing.Point(276, 2);
            this.buttonActivities.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.buttonActivities.Name = "buttonActivities";
            this.buttonActivities.ScreenTip.Text = "View employee activity log";
            this.buttonActivities.Size = new System.Drawing.Size(113, 0);
            this.buttonActivities.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("buttonActivities.SmallImages.Images"))))});
            this.buttonActivities.TabIndex = 9;
            this.buttonActivities.Text = "Employee Activity Log";
            //
            // buttonInternetRealTime 
            //
            this.buttonInternetRealTime.CommandName = "ButtonInternetRealTime_Click";
            this.buttonInternetRealTime.Id = "79a055d8-3795-49be-9eed-920b0635c3a6";
            this.buttonInternetRealTime.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("buttonInternetRealTime.LargeImages.Images"))))});
            this.buttonInternetRealTime.Location = new System.Drawing.Point(267, 2);
            this.buttonInternetRealTime.Name = "buttonInternetRealTime";
            this.buttonInternetRealTime.Size = new System.Drawing.Size(102, 0);
            this.buttonInternetRealTime.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("buttonInternetRealTime.SmallImages.Images"))))});
            this.buttonInternetRealTime.TabIndex = 8;
            this.buttonInternetRealTime.Text = "Internet Real - Time";
            //
            // buttonKeyCard
            //
            this.buttonKeyCard.CommandName = "KeyCardInterface";
            this.buttonKeyCard.Id = "e34f9a09-49c6-41dd-9dc4-a27844b64ba0";
            this.buttonKeyCard.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("buttonKeyCard.LargeImages.Images"))))});
            this.buttonKeyCard.Location = new System.Drawing.Point(267, 2);
            this.buttonKeyCard.Name = "buttonKeyCard";
            this.buttonKeyCard.Size = new System.Drawing.Size(97, 0);
            this.buttonKeyCard.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("buttonKeyCard.SmallImages.Images"))))});
            this.buttonKeyCard.TabIndex = 10;
            this.buttonKeyCard.Text = "Key Card Interface";
            // 
            // ribbonGroup4
            // 
            this.ribbonGroup4.Controls.Add(this.ContactsButton);
            this.ribbonGroup4.Controls.Add(this.AccountsButton);
            this.ribbonGroup4.Controls.Add(this.CRMSetupButton);
            this.ribbonGroup4.Controls.Add(this.ConferenceSetupButton);
            this.ribbonGroup4.Controls.Add(this.BackupRestoreButton);
            this.ribbonGroup4.Controls.Add(this.DatabaseActivitiesButton);
            this.ribbonGroup4.Controls.Add(this.LordaliaSupportButton);
            this.ribbonGroup4.Controls.Add(this.button7);
            this.ribbonGroup4.DialogLauncherButtonVisible = false;
            this.ribbonGroup4.Location = new System.Drawing.Point(697, 1);
            this.ribbonGroup4.Name = "ribbonGroup4";
            this.ribbonGroup4.Size = new System.Drawing.Size(558, 94);
            this.ribbonGroup4.TabIndex = 1;
            // 
            // ContactsButton
            // 
            this.ContactsButton.CommandName = "Contacts";
            this.ContactsButton.Id = "7f080ddb-6a4d-4503-8c38-fa7ca7fc5c31";
            this.ContactsButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("ContactsButton.LargeImages.Images"))))});
            this.ContactsButton.Location = new System.Drawing.Point(213, 2);
            this.ContactsButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.ContactsButton.Name = "ContactsButton";
            this.ContactsButton.Size = new System.Drawing.Size(87, 0);
            this.ContactsButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("ContactsButton.SmallImages.Images"))))});
            this.ContactsButton.TabIndex = 13;
            this.ContactsButton.Text = "People Contacts";
            // 
            // AccountsButton
            // 
            this.AccountsButton.CommandName = "Accounts";
            this.AccountsButton.Id = "6acc13d4-01fa-47ab-b0fd-a418df8c39fd";
            this.AccountsButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("AccountsButton.LargeImages.Images"))))});
            this.AccountsButton.Location = new System.Drawing.Point(213, 2);
            this.AccountsButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.AccountsButton.Name = "AccountsButton";
            this.AccountsButton.ScreenTip.Text = "Define travel agents, tour operators, corporations, employee and patron accounts";
            this.AccountsButton.Size = new System.Drawing.Size(139, 0);
            this.AccountsButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("AccountsButton.SmallImages.Images"))))});
            this.AccountsButton.TabIndex = 7;
            this.AccountsButton.Text = "Travel Agents && Companies";
            //
            // CRMSetupButton
            //
            this.CRMSetupButton.CommandName = "CRMSetup";
            this.CRMSetupButton.Id = "dddcdf56-9fce-4fda-aa26-f7aec8daf094";
            this.CRMSetupButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("CRMSetupButton.LargeImages.Images"))))});
            this.CRMSetupButton.Location = new System.Drawing.Point(213, 2);
            this.CRMSetupButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.CRMSetupButton.Name = "CRMSetupButton";
            this.CRMSetupButton.ScreenTip.Text = "Define Customer Relationship Management (CRM) defaults and settings";
            this.CRMSetupButton.Size = new System.Drawing.Size(33, 0);
            this.CRMSetupButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("CRMSetupButton.SmallImages.Images"))))});
            this.CRMSetupButton.TabIndex = 8;
            this.CRMSetupButton.Text = "CRM";
            //
            // ConferenceSetupButton
            //
            this.ConferenceSetupButton.CommandName = "ConferenceSetup";
            this.ConferenceSetupButton.Id = "9aedb342-b916-49ec-b643-87832f4a21da";
            this.ConferenceSetupButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("ConferenceSetupButton.LargeImages.Images"))))});
            this.ConferenceSetupButton.Location = new System.Drawing.Point(213, 2);
            this.ConferenceSetupButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.ConferenceSetupButton.Name = "ConferenceSetupButton";
            this.ConferenceSetupButton.ScreenTip.Text = "Define Conference Management System (CMS) defaults and settings";
            this.ConferenceSetupButton.Size = new System.Drawing.Size(64, 0);
            this.ConferenceSetupButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("ConferenceSetupButton.SmallImages.Images"))))});
            this.ConferenceSetupButton.TabIndex = 9;
            this.ConferenceSetupButton.Text = "Conference";
            //
            // BackupRestoreButton
            //
            this.BackupRestoreButton.CommandName = "Backup";
            this.BackupRestoreButton.Id = "c68b277c-a120-4db4-be8b-c4f4f13a2c16";
            this.BackupRestoreButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("BackupRestoreButton.LargeImages.Images"))))});
            this.BackupRestoreButton.Location = new System.Drawing.Point(213, 2);
            this.BackupRestoreButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.BackupRestoreButton.Name = "BackupRestoreButton";
            this.BackupRestoreButton.ScreenTip.Text = "Backup your database to Lordalia Central Server or on your local computer";
            this.BackupRestoreButton.Size = new System.Drawing.Size(95, 0);
            this.BackupRestoreButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("BackupRestoreButton.SmallImages.Images"))))});
            this.BackupRestoreButton.TabIndex = 14;
            this.BackupRestoreButton.Text = "Backup Database";
            //
            // DatabaseActivitiesButton
            // 
            this.DatabaseActivitiesButton.CommandName = "DatabaseActivities";
            this.DatabaseActivitiesButton.Id = "bd222d21-bb32-4f98-afdc-a5ff8562fc13";
            this.DatabaseActivitiesButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("DatabaseActivitiesButton.LargeImages.Images"))))});
            this.DatabaseActivitiesButton.Location = new System.Drawing.Point(213, 2);
            this.DatabaseActivitiesButton.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.DatabaseActivitiesButton.Name = "DatabaseActivitiesButton";
            this.DatabaseActivitiesButton.ScreenTip.Text = "Manage data and other infrequently used functions";
            this.DatabaseActivitiesButton.Size = new System.Drawing.Size(100, 0);
            this.DatabaseActivitiesButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("DatabaseActivitiesButton.SmallImages.Images"))))});
            this.DatabaseActivitiesButton.TabIndex = 10;
            this.DatabaseActivitiesButton.Text = "Database Activities";
            // 
            // LordaliaSupportButton
            // 
            this.LordaliaSupportButton.CommandName = "LordaliaSupport";
            this.LordaliaSupportButton.Id = "907ec35a-e4c3-4683-a5b6-b769e09b2aad";
            this.LordaliaSupportButton.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("LordaliaSupportButton.LargeImages.Images"))))});
            this.LordaliaSupportButton.Location = new System.Drawing.Point(204, 2);
            this.LordaliaSupportButton.Name = "LordaliaSupportButton";
            this.LordaliaSupportButton.Size = new System.Drawing.Size(85, 0);
            this.LordaliaSupportButton.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("LordaliaSupportButton.SmallImages.Images"))))});
            this.LordaliaSupportButton.TabIndex = 12;
            this.LordaliaSupportButton.Text = "Lordalia Support";
            // 
            // button7
            // 
            this.button7.CommandName = "Documentation";
            this.button7.Id = "be8539da-1cb1-44ad-aaba-18ef555dd936";
            this.button7.LargeImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("button7.LargeImages.Images"))))});
            this.button7.Location = new System.Drawing.Point(213, 2);
            this.button7.Margin = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.button7.Name = "button7";
            this.button7.ScreenTip.Text = "Connect to the Lordalia website";
            this.button7.Size = new System.Drawing.Size(81, 0);
            this.button7.SmallImages.Images.AddRange(new Elegant.Ui.ControlImage[] {
                new Elegant.Ui.ControlImage("Normal", ((System.Drawing.Image)(resources.GetObject("button7.SmallImages.Images"))))});
            this.button7.TabIndex = 15;
            this.button7.Text = "Documentation";
            // 
            // LogOffRibbonTabPage
            // 
            this.LogOffRibbonTabPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LogOffRibbonTabPage.KeyTip = null;
            this.LogOffRibbonTabPage.Location = new System.Drawing.Point(0, 0);
            this.LogOffRibbonTabPage.Name = "LogOffRibbonTabPage";
            this.LogOffRibbonTabPage.Size = new System.Drawing.Size(1200, 99);
            this.LogOffRibbonTabPage.TabIndex = 0;
            this.LogOffRibbonTabPage.Text = "Log Off";
            // 
            // CustomRibbonControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.CustomRibbon);
            this.Name = "CustomRibbonControl";
            this.Size = new System.Drawing.Size(1200, 151);
            ((System.ComponentModel.ISupportInitialize)(this.CustomRibbon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.StockControlTabPage)).EndInit();
            this.StockControlTabPage.ResumeLayout(false);
            this.StockControlTabPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ribbonGroup10)).EndInit();
            this.ribbonGroup10.ResumeLayout(false);
            this.ribbonGroup10.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GeneralRibbonTabPage)).EndInit();
            this.GeneralRibbonTabPage.ResumeLayout(false);
            this.GeneralRibbonTabPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ribbonGroup1)).EndInit();
            this.ribbonGroup1.ResumeLayout(false);
            this.ribbonGroup1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ReservationsRibbonTabPage)).EndInit();
            this.ReservationsRibbonTabPage.ResumeLayout(false);
            this.ReservationsRibbonTabPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ribbonGroup3)).EndInit();
            this.ribbonGroup3.ResumeLayout(false);
            this.ribbonGroup3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ribbonGroup2)).EndInit();
            this.ribbonGroup2.ResumeLayout(false);
            this.ribbonGroup2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.FrontDeskRibbonTabPage)).EndInit();
            this.FrontDeskRibbonTabPage.ResumeLayout(false);
            this.FrontDeskRibbonTabPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ribbonGroup5)).EndInit();
            this.ribbonGroup5.ResumeLayout(false);
            this.ribbonGroup5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.AccountingRibbonTabPage)).EndInit();
            this.AccountingRibbonTabPage.ResumeLayout(false);
            this.AccountingRibbonTabPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ribbonGroup6)).EndInit();
            this.ribbonGroup6.ResumeLayout(false);
            this.ribbonGroup6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ViewRibbonTabPage)).EndInit();
            this.ViewRibbonTabPage.ResumeLayout(false);
            this.ViewRibbonTabPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ribbonGroup7)).EndInit();
            this.ribbonGroup7.ResumeLayout(false);
            this.ribbonGroup7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ribbonGroup9)).EndInit();
            this.ribbonGroup9.ResumeLayout(false);
            this.ribbonGroup9.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SetupRibbonTabPage)).EndInit();
            this.SetupRibbonTabPage.ResumeLayout(false);
            this.SetupRibbonTabPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ribbonGroup8)).EndInit();
            this.ribbonGroup8.ResumeLayout(false);
            this.ribbonGroup8.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ribbonGroup4)).EndInit();
            this.ribbonGroup4.ResumeLayout(false);
            this.ribbonGroup4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LogOffRibbonTabPage)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
