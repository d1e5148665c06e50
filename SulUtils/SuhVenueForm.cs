using System;
using System.Windows.Forms;
using BrivaRa;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace SulUtils
{
    /// <summary>
    /// The venue's general settings: its name, address and contact numbers, tax and company numbers, currency,
    /// check-in and check-out times, bank details and cancellation policy, whether a cash-up and a reason are asked
    /// for, and whether the SMS service is on. Save stores them and reloads the venue into SdlCache.
    /// </summary>
    public class SuhVenueForm : FormTemplate
    {
        private SdlVenueInfo mVenue;
        private SettingsPanel VenuePanel;
        private Label MessageLabel;

        public SuhVenueForm()
        {
            mVenue = SdlDB.DBServer.GetActiveVenue() ?? new SdlVenueInfo();
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            ScreenData.Window(this, "Venue: " + mVenue.Name, 520, 560);
            VenuePanel = new SettingsPanel(mVenue, "Name=Name", "Address=AddressWorkAddress*", "City=AddressWorkCity", "Province=AddressWorkProv", "Postal code=AddressWorkCode",
                "Telephone=TelBusiness", "Fax=TelFax", "Manager's e-mail=EmailManager", "Website=WebSite", "VAT number=VATRegNo", "Company registration=CompanyRegNumber",
                "Currency symbol=CurrencySymbol", "Check-in time=TimeArrive", "Check-out time=TimeDepart", "Bank=BankName", "Branch=BankBranchName", "Branch code=BankBranchCode",
                "Account holder=BankAccountHolder", "Account number=BankAccountNumber", "SWIFT code=BankSwiftCode", "Cancellation policy=CancellationPolicy*",
                "Ask for a cash-up=PromptCashup", "Ask a reason for changes=PromptReason", "SMS service=AllowSMSWebservice");
            VenuePanel.SetBounds(12, 12, 496, 490);
            VenuePanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(VenuePanel);
            MessageLabel = ScreenData.Label(this, "", 12, 522, 280);
            MessageLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ScreenData.Button(this, "Save", 322, 522, SaveButton_Click).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            ScreenData.Button(this, "Close", 418, 522, (s, e) => Close()).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            VenuePanel.Save();
            if (mVenue.Name == "") { MessageLabel.Text = "The venue needs a name."; return; }
            if (!SdlDB.DBServer.SaveVenueInfo(ref mVenue, SdlCache.ActiveUserID)) { MessageLabel.Text = "The settings were not saved."; return; }
            SdlCache.ResetVenue();
            MessageLabel.Text = "Saved.";
        }
    }
}
