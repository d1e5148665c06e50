/*
 * Loads the active venue once (or a blank record when none comes back) and hands it to a
 * SettingsPanel described by "label=property" entries. On Save the panel first writes its values
 * into that same object, the server saves it, and SdlCache is reset only when the save succeeded.
 */
using System;
using System.Windows.Forms;
using BrivaRa;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace SulUtils
{
    /// <summary>
    /// How the venue's invoices, pro formas, quotations, waitlist letters and deposit requests are made: the document
    /// format (Word, Word 6, HTML or PDF), each document's heading and message, and what goes on it (banking details,
    /// cancellation policy, packages, sub-totals, summary). Save stores them and reloads the venue into SdlCache.
    /// </summary>
    public class SuhInvoiceLayout : FormTemplate
    {
        /// <summary>
        /// Appended to every format entry, so all five documents offer the same four formats.
        /// </summary>
        private const string mFormats = ":1:Word,Word 6,HTML,PDF";
        private SdlVenueInfo mVenue;
        private SettingsPanel LayoutPanel;
        private Label MessageLabel;

        public SuhInvoiceLayout()
        {
            mVenue = SdlDB.DBServer.GetActiveVenue() ?? new SdlVenueInfo();
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            ScreenData.Window(this, "Invoice layout", 520, 560);
            LayoutPanel = new SettingsPanel(mVenue, "Invoice format=InvoiceFormat" + mFormats, "Invoice heading=InvoiceHeader", "Invoice message=InvoiceMessage*",
                "Banking details on invoices=InvoiceBanking", "Cancellation policy on invoices=InvoiceCancel", "Packages on invoices=InvoicePackage",
                "Packages summarised=InvoiceSummarisePackages", "Packages summarised by day=InvoiceSummarisePackagesByDay", "Standard summary=InvoiceStandardSummary",
                "Sub-totals=ShowSubTotals", "Summary=ShowSummary", "Levy heading=LevyHeading",
                "Pro forma format=ProformaFormat" + mFormats, "Pro forma heading=ProFormaHeader", "Pro forma message=ProFormaMessage*", "Banking details on pro formas=ProFormaBanking",
                "Quotation format=QuotationFormat" + mFormats, "Quotation heading=QuotationHeader", "Quotation message=QuotationMessage*",
                "Waitlist format=WaitlistFormat" + mFormats,
                "Deposit format=DepositFormat" + mFormats, "Deposit heading=DepositHeader", "Deposit message=DepositMessage*");
            LayoutPanel.SetBounds(12, 12, 496, 490);
            LayoutPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(LayoutPanel);
            MessageLabel = ScreenData.Label(this, "", 12, 522, 280);
            MessageLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ScreenData.Button(this, "Save", 322, 522, SaveButton_Click).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            ScreenData.Button(this, "Close", 418, 522, (s, e) => Close()).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            LayoutPanel.Save();
            if (!SdlDB.DBServer.SaveVenueInfo(ref mVenue, SdlCache.ActiveUserID)) { MessageLabel.Text = "The layout was not saved."; return; }
            SdlCache.ResetVenue();
            MessageLabel.Text = "Saved.";
        }
    }
}
