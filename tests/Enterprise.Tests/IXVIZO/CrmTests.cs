/*
 * Drives the support CRM's WinForms screens against a SoapListener started in this process on a
 * Store, then reads what reached the Store. LanberixFixture starts the listener, loads the caches
 * and makes the admin user active once for the whole class. Tests read private controls by
 * reflection, press buttons and set grid cells directly. Dialogs is created with the answer to
 * give and collects the message texts shown. Because the store is shared, every test uses its own
 * client name, and the helpers find a stored client by that name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IXVIZO.Classes;
using IXVIZO.Forms;
using LanberixServer;
using LanteLio;
using Xunit;

namespace Enterprise.Tests.IXVIZO
{
    /// <summary>
    /// The support CRM against the LANBERIX stand-in started in this process on the address of its setting.
    /// </summary>
    public sealed class LanberixFixture : IDisposable
    {
        /// <summary>
        /// Shared for the fixture's lifetime; tests read Store.Clients and Store.Tickets directly
        /// to see what the service saved.
        /// </summary>
        public readonly Store Store = Store.Open(null);
        private readonly SoapListener mListener;

        public LanberixFixture()
        {
            // The listener is started before the caches are loaded and stays open until Dispose.
            mListener = new SoapListener(SoapListener.DefaultPrefix, Store);
            Assert.True(Base.LoadCaches());
            // Single throws unless exactly one user is named admin. Its ID becomes the active user
            // that saved tickets and clients are compared against.
            DBCommands.ActiveUserID = Users.mUsers.Single(u => u.Username == "admin").UserID;
        }

        public void Dispose()
        {
            mListener.Dispose();
        }
    }

    public class CrmTests : IClassFixture<LanberixFixture>
    {
        private readonly LanberixFixture mService;

        public CrmTests(LanberixFixture pService)
        {
            mService = pService;
        }

        private static T control<T>(Form pForm, string pName) where T : Control
        {
            // Reads a private instance field of the form by name. A wrong name makes GetField
            // return null, and the call on null then throws, failing the test.
            return (T)pForm.GetType().GetField(pName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pForm);
        }

        private static int storeClient(string pName)
        {
            // Uses the first support area and status 1. The ID is looked up by name after the
            // save, so the name must be unique in the store.
            LanteLio.Client lClient = new LanteLio.Client { Name = pName, SupportAreaID = SupportAreas.mSupportAreas[0].SupportAreaID, ResponsibleUserID = DBCommands.ActiveUserID, VenueStatusID = 1 };
            Assert.True(Base.LANBERIX.SaveClient(Base.serialize(lClient)));
            return Base.LANBERIX.GetClientID(pName);
        }

        private static ClientForm newClientForm(string pName)
        {
            // ClientForm(-1) is the form the tests use for a client not yet stored. It is shown
            // before its fields are set.
            ClientForm lForm = new ClientForm(-1);
            lForm.Show();
            control<TextBox>(lForm, "ClientNameTextBox").Text = pName;
            control<ComboBox>(lForm, "SuppAreaNameComboBox").SelectedIndex = 0;
            return lForm;
        }

        [Fact]
        public void MainFormListsClientsAndTicketsFromTheService()
        {
            int lClientID = storeClient("Main Lodge");
            int lTicketID;
            Assert.True(Base.LANBERIX.SaveTicket(Base.serialize(new Ticket { ClientID = lClientID, Description = "Rates not updating", ResponsibleUserID = DBCommands.ActiveUserID }), out lTicketID));

            using (MainForm lForm = new MainForm()) {
                // The client's row must show Active in its third column; the ticket row is matched
                // by the ID in its Tag and shows the client's name.
                Assert.Contains(control<ListView>(lForm, "ClientsListView").Items.Cast<ListViewItem>(), i => i.Text == "Main Lodge" && i.SubItems[2].Text == "Active");
                Assert.Contains(control<ListView>(lForm, "TicketsListView").Items.Cast<ListViewItem>(), i => (int)i.Tag == lTicketID && i.SubItems[1].Text == "Main Lodge");
            }
        }

        [Fact]
        public void ClientFormSavesANewClientWithItsContact()
        {
            using (Dialogs lDialogs = new Dialogs(DialogResult.No))
            using (ClientForm lForm = newClientForm("Harbour Inn")) {
                // Cells follow the grid's column order: a first cell left null, the invoices flag,
                // names, phone numbers, email and position 2. The stored contact must come back
                // with these flags.
                control<DataGridView>(lForm, "ContactsDataGridView").Rows.Add(null, true, "Ann", "Lee", "021 555 0101", "", "", "ann@harbour.example", 2);
                control<Button>(lForm, "buttonSave").PerformClick();

                Assert.Contains("The client was saved successfully !", lDialogs.Texts);
                LanteLio.Client lStored = mService.Store.Clients.Single(c => c.Name == "Harbour Inn");
                Assert.Equal(SupportAreas.mSupportAreas[0].SupportAreaID, lStored.SupportAreaID);
                Assert.Equal(new[] { "ann@harbour.example" }, lStored.Contacts.Select(c => c.Email));
                Assert.True(lStored.Contacts[0].ContactID > 0 && lStored.Contacts[0].Invoices && lStored.Contacts[0].ContactTypeID == 2);
                // After the save, the form title carries the new client ID before the name.
                Assert.Equal(lStored.ClientID + " - Harbour Inn", lForm.Text);
                lForm.Close();
            }
        }

        [Fact]
        public void ClientFormRefusesAnEmptyNameAndAContactWithoutEmail()
        {
            using (Dialogs lDialogs = new Dialogs(DialogResult.No))
            using (ClientForm lForm = newClientForm("")) {
                control<Button>(lForm, "buttonSave").PerformClick();
                // An empty name is refused with exactly one message, before the contacts are
                // looked at.
                Assert.Equal(new[] { "You must specify the Client Name !" }, lDialogs.Texts);

                control<TextBox>(lForm, "ClientNameTextBox").Text = "Dune Camp";
                control<DataGridView>(lForm, "ContactsDataGridView").Rows.Add(null, false, "Bo", "Ndlovu", "082 555 0199", "", "", "", 1);
                control<Button>(lForm, "buttonSave").PerformClick();
                // A contact without an email is refused with a message naming the email, and
                // neither attempt stores a client.
                Assert.Contains("Email", lDialogs.Texts.Last());
                Assert.DoesNotContain(mService.Store.Clients, c => c.Name == "" || c.Name == "Dune Camp");
                lForm.Close();
            }
        }

        [Fact]
        public void DebitOrderAmountThatIsNoNumberIsRefusedWithAMessage()
        {
            int lClientID = storeClient("Aloe Lodge");
            byte[] lClientData;
            Assert.True(Base.LANBERIX.LoadClient(lClientID, out lClientData));
            using (Dialogs lDialogs = new Dialogs(DialogResult.OK))
            using (DebitOrderForm lForm = new DebitOrderForm()) {
                lForm.mClient = (LanteLio.Client)Base.deserialize(lClientData);
                lForm.Show();
                // The currency letter in R450 keeps the amount from reading as a number, so the
                // form refuses it and Saved stays false.
                control<TextBox>(lForm, "textBoxDOAmount").Text = "R450";
                control<Button>(lForm, "buttonSaveClose").PerformClick();
                Assert.Equal(new[] { "The debit order amount or branch code is not a valid number !" }, lDialogs.Texts);
                Assert.False(lForm.Saved);
                lForm.Close();
            }
        }

        [Fact]
        public void PositionListLeftWithoutAPickKeepsTheContactsPosition()
        {
            LanteLio.Client lClient = new LanteLio.Client { Name = "Kloof Lodge", SupportAreaID = SupportAreas.mSupportAreas[0].SupportAreaID, ResponsibleUserID = DBCommands.ActiveUserID, VenueStatusID = 1,
                Contacts = new[] { new LanteLio.Client.Contact { FirstName = "Sam", LastName = "Dube", Tel = "021 555 0102", Cell = "", Fax = "", Email = "sam@kloof.example", ContactTypeID = 2 } } };
            Assert.True(Base.LANBERIX.SaveClient(Base.serialize(lClient)));
            using (Dialogs lDialogs = new Dialogs(DialogResult.No))
            using (ClientForm lForm = new ClientForm(Base.LANBERIX.GetClientID("Kloof Lodge"))) {
                lForm.Show();
                DataGridView lGrid = control<DataGridView>(lForm, "ContactsDataGridView");
                // Opening the position list and leaving the cell without a pick must keep the
                // stored position 2, shown as Manager, and save it unchanged.
                lGrid.CurrentCell = lGrid.Rows[0].Cells["Position"];
                lGrid.BeginEdit(true);
                ((ComboBox)lGrid.EditingControl).DroppedDown = true;
                lGrid.CurrentCell = lGrid.Rows[0].Cells["Email"];
                Assert.Equal("Manager", lGrid.Rows[0].Cells["Position"].FormattedValue);
                control<Button>(lForm, "buttonSave").PerformClick();
                Assert.Equal(2, mService.Store.Clients.Single(c => c.Name == "Kloof Lodge").Contacts[0].ContactTypeID);
                lForm.Close();
            }
        }

        [Fact]
        public void NewContactWhosePositionIsPickedFirstIsSavedWithIt()
        {
            int lClientID = storeClient("Reed Lodge");
            using (Dialogs lDialogs = new Dialogs(DialogResult.No))
            using (ClientForm lForm = new ClientForm(lClientID)) {
                lForm.Show();
                DataGridView lGrid = control<DataGridView>(lForm, "ContactsDataGridView");
                // This client was stored without contacts, so row 0 is the grid's row for a new
                // entry. Its position is picked before any other cell is filled.
                lGrid.CurrentCell = lGrid.Rows[0].Cells["Position"];
                lGrid.BeginEdit(true);
                ((ComboBox)lGrid.EditingControl).SelectedValue = 2;
                lGrid.CurrentCell = lGrid.Rows[0].Cells["Email"];
                lGrid.Rows[0].Cells["Firstname"].Value = "Thabo";
                lGrid.Rows[0].Cells["Lastname"].Value = "Nkosi";
                lGrid.Rows[0].Cells["Telephone"].Value = "021 555 0104";
                lGrid.Rows[0].Cells["Email"].Value = "thabo@reed.example";
                control<Button>(lForm, "buttonSave").PerformClick();
                Assert.Equal(2, mService.Store.Clients.Single(c => c.ClientID == lClientID).Contacts.Single().ContactTypeID);
                lForm.Close();
            }
        }

        [Fact]
        public void PositionListOfANewContactLeftWithoutAPickAddsNoPosition()
        {
            LanteLio.Client lClient = new LanteLio.Client { Name = "Cove Lodge", SupportAreaID = SupportAreas.mSupportAreas[0].SupportAreaID, ResponsibleUserID = DBCommands.ActiveUserID, VenueStatusID = 1,
                Contacts = new[] { new LanteLio.Client.Contact { FirstName = "Ann", LastName = "Cele", Tel = "021 555 0105", Cell = "", Fax = "", Email = "ann@cove.example", ContactTypeID = 4 } } };
            Assert.True(Base.LANBERIX.SaveClient(Base.serialize(lClient)));
            using (Dialogs lDialogs = new Dialogs(DialogResult.No))
            using (ClientForm lForm = new ClientForm(Base.LANBERIX.GetClientID("Cove Lodge"))) {
                lForm.Show();
                DataGridView lGrid = control<DataGridView>(lForm, "ContactsDataGridView");
                // Row 0 holds the stored contact and row 1 the new-entry row. Each list is opened,
                // then the current cell moves back to row 0 without a pick.
                foreach (int lRow in new[] { 0, 1 }) {
                    lGrid.CurrentCell = lGrid.Rows[lRow].Cells["Position"];
                    lGrid.BeginEdit(true);
                    ((ComboBox)lGrid.EditingControl).DroppedDown = true;
                    lGrid.CurrentCell = lGrid.Rows[0].Cells["Email"];
                }
                // The stored contact keeps its type 4, shown as Reception, and the new-entry row
                // gets no position, shown as empty.
                Assert.Equal(new object[] { "Reception", "" }, new[] { lGrid.Rows[0].Cells["Position"].FormattedValue, lGrid.Rows[1].Cells["Position"].FormattedValue });
                lForm.Close();
            }
        }

        [Fact]
        public void ClientWithTwoContactsAsksToSaveOnlyWhenSomethingChanged()
        {
            LanteLio.Client lClient = new LanteLio.Client { Name = "Mist Lodge", SupportAreaID = SupportAreas.mSupportAreas[0].SupportAreaID, ResponsibleUserID = DBCommands.ActiveUserID, VenueStatusID = 1,
                Contacts = new[] { new LanteLio.Client.Contact { FirstName = "Sam", LastName = "Dube", Tel = "021 555 0102", Cell = "", Fax = "", Email = "sam@mist.example", ContactTypeID = 2 },
                    new LanteLio.Client.Contact { FirstName = "Lize", LastName = "Botha", Tel = "021 555 0103", Cell = "", Fax = "", Email = "lize@mist.example", ContactTypeID = 3 } } };
            Assert.True(Base.LANBERIX.SaveClient(Base.serialize(lClient)));
            // Opening and closing without an edit must show no message. Changing the second
            // contact's email makes closing ask to save, and that question is answered No.
            using (Dialogs lDialogs = new Dialogs(DialogResult.No)) {
                using (ClientForm lForm = new ClientForm(Base.LANBERIX.GetClientID("Mist Lodge"))) {
                    lForm.Show();
                    lForm.Close();
                }
                Assert.Empty(lDialogs.Texts);
                using (ClientForm lForm = new ClientForm(Base.LANBERIX.GetClientID("Mist Lodge"))) {
                    lForm.Show();
                    control<DataGridView>(lForm, "ContactsDataGridView").Rows[1].Cells["Email"].Value = "lize.botha@mist.example";
                    lForm.Close();
                }
                Assert.Equal(new[] { "Do you want to save the changes made to Mist Lodge ?" }, lDialogs.Texts);
            }
        }

        [Fact]
        public void RemarksHistoryOfAClientNoLongerStoredSaysSoAndCloses()
        {
            int lClientID = storeClient("Fern Lodge");
            using (Dialogs lDialogs = new Dialogs(DialogResult.OK))
            using (ClientForm lForm = new ClientForm(lClientID)) {
                lForm.Show();
                // The client is removed from the store while the form is open, so the remarks
                // history cannot load it.
                mService.Store.Clients.RemoveAll(c => c.ClientID == lClientID);
                control<Button>(lForm, "historyRemarksButton").PerformClick();
                Assert.Equal(new[] { "Client could not be loaded !" }, lDialogs.Texts);
                lForm.Close();
            }
        }

        [Fact]
        public void TicketRaisedForAClientShowsInItsTicketList()
        {
            int lClientID = storeClient("River Lodge");
            using (Dialogs lDialogs = new Dialogs(DialogResult.No))
            using (TicketForm lForm = new TicketForm(-1, lClientID)) {
                lForm.Show();
                control<TextBox>(lForm, "ContactNameTextBox").Text = "Piet";
                control<TextBox>(lForm, "DescriptionTextBox").Text = "Cannot print invoices";
                control<Button>(lForm, "SaveButton").PerformClick();
                // No message means the ticket saved without complaint.
                Assert.Empty(lDialogs.Texts);
            }
            Ticket lTicket = mService.Store.Tickets.Single(t => t.ClientID == lClientID);
            // The new ticket is stored as open and created by the active user.
            Assert.Equal((int)TicketStatus.Open, lTicket.TicketStatusID);
            Assert.Equal(DBCommands.ActiveUserID, lTicket.CreatedUserID);

            using (TicketsForm lList = new TicketsForm(lClientID)) {
                lList.Show();
                // Pending messages are pumped after Show, before the list is read.
                Application.DoEvents();
                ListViewItem lItem = control<ListView>(lList, "TicketsListView").Items.Cast<ListViewItem>().Single();
                Assert.Equal(lTicket.TicketID, (int)lItem.Tag);
                Assert.Equal("Cannot print invoices", lItem.SubItems[2].Text);
                Assert.Equal("Piet", lItem.SubItems[3].Text);
            }
        }

        [Fact]
        public void TicketsUpToAnEndDateIncludeThoseCreatedThatDay()
        {
            int lClientID = storeClient("Dam Lodge");
            int lTicketID;
            Assert.True(Base.LANBERIX.SaveTicket(Base.serialize(new Ticket { ClientID = lClientID, Description = "Folio will not print", ResponsibleUserID = DBCommands.ActiveUserID }), out lTicketID));
            using (TicketsForm lList = new TicketsForm(lClientID)) {
                lList.Show();
                Application.DoEvents();
                control<RadioButton>(lList, "CreatedRadioBtn").Checked = true;
                // The end date is today and the filter is on created tickets. The ticket created
                // today must still be listed, so the end day counts in full.
                control<DateTimePicker>(lList, "TDateEndDateTimePicker").Value = DateTime.Today;
                control<DateTimePicker>(lList, "TDateEndDateTimePicker").Checked = true;
                control<Button>(lList, "buttonSearch").PerformClick();
                Assert.Equal(new[] { lTicketID }, control<ListView>(lList, "TicketsListView").Items.Cast<ListViewItem>().Select(i => (int)i.Tag));
            }
        }

        [Fact]
        public void ActionSentOnAClientShowsInItsActionsAndIsDue()
        {
            int lClientID = storeClient("Bay Hotel");
            using (Dialogs lDialogs = new Dialogs(DialogResult.No))
            using (MessageForm lForm = new MessageForm(-1, lClientID, false)) {
                lForm.Show();
                control<TextBox>(lForm, "MessageTextBox").Text = "Call about renewal";
                control<Button>(lForm, "SaveButton").PerformClick();
                Assert.Empty(lDialogs.Texts);
            }

            using (MessagesForm lList = new MessagesForm(lClientID)) {
                // The actions list is read without showing the form; the row shows the action text
                // and then the client's name.
                ListViewItem lItem = control<ListView>(lList, "MessagesListView").Items.Cast<ListViewItem>().Single();
                Assert.Equal("Call about renewal", lItem.Text);
                Assert.Equal("Bay Hotel", lItem.SubItems[1].Text);
            }
            // The action just saved must count as due for this client.
            Assert.True(Base.LANBERIX.VenueMessagesDue(lClientID));
        }
    }
}
