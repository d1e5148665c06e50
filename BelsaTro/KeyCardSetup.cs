/*
 * Loads the active venue's key-card settings into the controls, and on Test or Save writes the
 * controls back into that same venue object through edited(). Test stops early when no interface
 * is picked or KeyCardActive rejects the settings, and otherwise only opens and drops a TCP
 * connection to the encoder's host and port. Save hands the edited object to the database server
 * and resets the cached venue only when that succeeds, and every outcome is reported in
 * MessageLabel.
 */
using System;
using System.Net.Sockets;
using System.Windows.Forms;
using BrivaRa;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace BelsaTro
{
    /// <summary>
    /// The venue's key-card encoder: which interface (Salto, VingCard, Adel, Miwa, HotelTronix or none), where the
    /// encoder listens and what it is told (licence, application, user group and type, terminal), whether a second
    /// card may be cut. Test checks the settings are complete for the interface and that the encoder answers.
    /// </summary>
    public class KeyCardSetup : FormTemplate
    {
        /// <summary>
        /// The position in this array is the number stored in KeyCardProvider, so new entries can
        /// only go at the end; reordering would change which interface every saved venue points to.
        /// </summary>
        private static readonly string[] mProviders = { "None", "Salto", "VingCard Vision", "Adel", "Miwa", "HotelTronix" };
        private SdlVenueInfo mVenue;
        private ComboBox ProviderList;
        private TextBox HostTextBox, LicenceTextBox, ApplicationTextBox, UserGroupTextBox, UserTypeTextBox, DeviceTextBox;
        private NumericUpDown PortUpDown;
        private CheckBox DuplicatesCheckBox, TrackOnlyCheckBox;
        private Label MessageLabel;

        public KeyCardSetup()
        {
            // With no active venue a blank SdlVenueInfo is used, so the screen opens on that
            // object's defaults, and Save passes that new object on.
            mVenue = SdlDB.DBServer.GetActiveVenue() ?? new SdlVenueInfo();
            InitializeComponent();
            // A stored number outside the array is shown as None, index 0, because setting
            // SelectedIndex out of range would throw.
            ProviderList.SelectedIndex = mVenue.KeyCardProvider >= 0 && mVenue.KeyCardProvider < mProviders.Length ? mVenue.KeyCardProvider : 0;
            HostTextBox.Text = mVenue.KeyCardHostName;
            // A negative stored port is shown as 0, the up-down's lowest value.
            PortUpDown.Value = Math.Max(0, mVenue.KeyCardPortNumber);
            LicenceTextBox.Text = mVenue.KeyCardLicenseCode;
            ApplicationTextBox.Text = mVenue.KeyCardApplicationName;
            UserGroupTextBox.Text = mVenue.KeyCardUserGroup;
            UserTypeTextBox.Text = mVenue.KeyCardUserType;
            DeviceTextBox.Text = mVenue.KeyCardDeviceID;
            DuplicatesCheckBox.Checked = mVenue.AllowDuplicateKeyCards;
            TrackOnlyCheckBox.Checked = mVenue.KeyCardTrackOnly;
        }

        private void InitializeComponent()
        {
            ScreenData.Window(this, "Key card interface", 420, 400);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            string[] labels = { "Interface", "Encoder host", "Port", "Licence code", "Application", "User group", "User type", "Terminal" };
            for (int i = 0; i < labels.Length; i++) ScreenData.Label(this, labels[i], 12, 12 + i * 30, 110);
            ProviderList = ScreenData.Add(this, new ComboBox(), 130, 12, 270);
            ProviderList.DropDownStyle = ComboBoxStyle.DropDownList;
            ProviderList.Items.AddRange(mProviders);
            HostTextBox = ScreenData.Add(this, new TextBox(), 130, 42, 270);
            PortUpDown = ScreenData.Add(this, new NumericUpDown(), 130, 72, 100);
            PortUpDown.Maximum = 65535;
            LicenceTextBox = ScreenData.Add(this, new TextBox(), 130, 102, 270);
            ApplicationTextBox = ScreenData.Add(this, new TextBox(), 130, 132, 270);
            UserGroupTextBox = ScreenData.Add(this, new TextBox(), 130, 162, 270);
            UserTypeTextBox = ScreenData.Add(this, new TextBox(), 130, 192, 270);
            DeviceTextBox = ScreenData.Add(this, new TextBox(), 130, 222, 100);
            DuplicatesCheckBox = ScreenData.Add(this, new CheckBox(), 130, 252, 270);
            DuplicatesCheckBox.Text = "A reservation may have its cards cut again";
            TrackOnlyCheckBox = ScreenData.Add(this, new CheckBox(), 130, 280, 270);
            TrackOnlyCheckBox.Text = "Write the track only";
            MessageLabel = ScreenData.Label(this, "", 12, 310, 396);
            MessageLabel.Height = 40;
            ScreenData.Button(this, "Test", 130, 362, TestButton_Click, 80);
            ScreenData.Button(this, "Save", 230, 362, SaveButton_Click, 80);
            ScreenData.Button(this, "Close", 320, 362, (s, e) => Close(), 80);
        }

        /// <summary>The venue's settings with the screen's values in them.</summary>
        private SdlVenueInfo edited()
        {
            // Writes into mVenue itself rather than a copy, so pressing Test also changes the
            // in-memory settings even if Save is never pressed; the text fields are trimmed, so "
            // x  " is kept as "x".
            mVenue.KeyCardProvider = ProviderList.SelectedIndex;
            mVenue.KeyCardHostName = HostTextBox.Text.Trim();
            mVenue.KeyCardPortNumber = (int)PortUpDown.Value;
            mVenue.KeyCardLicenseCode = LicenceTextBox.Text.Trim();
            mVenue.KeyCardApplicationName = ApplicationTextBox.Text.Trim();
            mVenue.KeyCardUserGroup = UserGroupTextBox.Text.Trim();
            mVenue.KeyCardUserType = UserTypeTextBox.Text.Trim();
            mVenue.KeyCardDeviceID = DeviceTextBox.Text.Trim();
            mVenue.AllowDuplicateKeyCards = DuplicatesCheckBox.Checked;
            mVenue.KeyCardTrackOnly = TrackOnlyCheckBox.Checked;
            return mVenue;
        }

        private void TestButton_Click(object sender, EventArgs e)
        {
            SdlVenueInfo venue = edited();
            // Index 0 is None, so there is no encoder to test.
            if (venue.KeyCardProvider == 0) { MessageLabel.Text = "No key card interface is chosen."; return; }
            if (!BelsaTro.KeyCardActive(venue)) { MessageLabel.Text = "The settings are not complete for " + mProviders[venue.KeyCardProvider] + "."; return; }
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    // Waits up to 3000 ms for the connection, and a timeout throws here. A refused
                    // or unresolvable host surfaces from Wait as an exception, so both cases end
                    // in the catch below. Nothing is sent, and disposing the client closes the
                    // connection at once.
                    if (!client.ConnectAsync(venue.KeyCardHostName, venue.KeyCardPortNumber).Wait(3000)) throw new TimeoutException();
                }
                MessageLabel.Text = "The encoder at " + venue.KeyCardHostName + ":" + venue.KeyCardPortNumber + " answers.";
            }
            catch (Exception)
            {
                MessageLabel.Text = "The encoder at " + venue.KeyCardHostName + ":" + venue.KeyCardPortNumber + " does not answer.";
            }
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            SdlVenueInfo venue = edited();
            // When saving fails, mVenue still holds the screen's values from edited(), so a later
            // Test or Save starts from them.
            if (!SdlDB.DBServer.SaveVenueInfo(ref venue, SdlCache.ActiveUserID)) { MessageLabel.Text = "The settings were not saved."; return; }
            mVenue = venue;
            // The cached venue is reset only after a successful save.
            SdlCache.ResetVenue();
            MessageLabel.Text = "Saved.";
        }
    }
}
