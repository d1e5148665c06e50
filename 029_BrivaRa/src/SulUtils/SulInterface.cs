using System;
using System.Windows.Forms;
using BrivaRa;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace SulUtils
{
    /// <summary>
    /// The venue's links to other systems: the fiscal (ESD) device, the reservation server the POS posts to, the
    /// NightsBridge booking system, the QR payment site, the SMS, guest-app and e-guest services and the user that
    /// interfaces post as. Test asks the server whether the fiscal device and the POS reservation server answer;
    /// Save stores the settings and reloads the venue into SdlCache.
    /// </summary>
    public class SulInterface : FormTemplate
    {
        private SdlVenueInfo mVenue;
        private SettingsPanel InterfacePanel;
        private Label MessageLabel;

        public SulInterface()
        {
            mVenue = SdlDB.DBServer.GetActiveVenue() ?? new SdlVenueInfo();
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            ScreenData.Window(this, "Interfaces", 520, 500);
            InterfacePanel = new SettingsPanel(mVenue, "Fiscal device (ESD)=ESDActive", "ESD device=ESDDeviceID", "ESD terminal=ESDTerminalID",
                "POS reservation server=POSRemoteResIPAddress", "Its port=POSRemoteResIPPort", "Post casual sales to it=POSRemoteResPostCasualSales",
                "NightsBridge BB ID=NightsBridgeBBID", "QR payment site=DaldefenSiteID", "QR payment merchant=DaldefenMerchantID",
                "SMS service=AllowSMSWebservice", "Guest app=AllowGOA", "E-guest=AllowEGuest", "Interface user=InterfaceUserID");
            InterfacePanel.SetBounds(12, 12, 496, 400);
            InterfacePanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(InterfacePanel);
            MessageLabel = ScreenData.Label(this, "", 12, 420, 496);
            MessageLabel.Height = 36;
            MessageLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ScreenData.Button(this, "Test", 226, 462, TestButton_Click).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            ScreenData.Button(this, "Save", 322, 462, SaveButton_Click).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            ScreenData.Button(this, "Close", 418, 462, (s, e) => Close()).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        }

        private void TestButton_Click(object sender, EventArgs e)
        {
            string esd = !mVenue.ESDActive ? "not used" : SdlDB.DBServer.ISESDConnected() ? "answers" : "does not answer";
            string pos = string.IsNullOrEmpty(mVenue.POSRemoteResIPAddress) ? "not used" : SdlDB.DBServer.PosRemoteServerCanBeUsed() ? "answers" : "does not answer";
            MessageLabel.Text = "Fiscal device: " + esd + ". POS reservation server: " + pos + ". (Saved settings.)";
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            InterfacePanel.Save();
            if (!SdlDB.DBServer.SaveVenueInfo(ref mVenue, SdlCache.ActiveUserID)) { MessageLabel.Text = "The settings were not saved."; return; }
            SdlCache.ResetVenue();
            MessageLabel.Text = "Saved.";
        }
    }
}
