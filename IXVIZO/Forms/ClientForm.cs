/*
 * Loads the client form's lookup lists, reads its contact grid back into the client record and
 * detects edits. Venue status, company group, support area and support person combo boxes are
 * filled from LanteLio collections and a LANBERIX call, and the entry whose ID or value matches
 * mClient is selected. checkContacts first calls getContacts to rebuild mClient.Contacts from the
 * grid and then validates each contact. CheckChangedFields compares mClient with mStoredClient
 * field by field and contact by contact. All of these methods read or write the shared mClient
 * field.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Web.Services;
using System.IO;
using static IXVIZO.Classes.Base;

namespace IXVIZO.Forms
{
	public partial class ClientForm : Back
	{

		/// <summary>
		/// Rebuilds the venue status list from LanteLio.VenueStatuses and selects the client's
		/// current status, falling back to the first entry when nothing matches.
		/// </summary>
		private void loadStatuses()
		{
			// Stays true for the whole rebuild, including the call to setMessageState, and is
			// cleared only as the last step.
			mIgnoreEvents = true;

			this.VenueStatusComboBox.BeginUpdate();

			this.VenueStatusComboBox.Items.Clear();
			// ComboStruct's fields are assigned without a constructor, so it is a value type. Each
			// Add boxes a separate copy, which is why this one local can be reused on every pass
			// of the loop.
			ComboStruct lCombo;

			foreach (LanteLio.VenueStatus lStatus in LanteLio.VenueStatuses.mVenueStatuses) {
				lCombo.mID = lStatus.VenueStatusID;
				lCombo.mName = lStatus.Name;

				this.VenueStatusComboBox.Items.Add(lCombo);

				// SelectedItem is set to a copy with the same field values as the item just added.
				// If several statuses share the client's ID, the last one added stays selected.
				if (lCombo.mID == this.mClient.VenueStatusID) {
					this.VenueStatusComboBox.SelectedItem = lCombo;
				}
			}

			// If no status ID matched VenueStatusID, the first status in the list becomes the
			// selection.
			if (this.VenueStatusComboBox.SelectedIndex < 0) {
				this.VenueStatusComboBox.SelectedIndex = 0;
			}

			this.VenueStatusComboBox.EndUpdate();

			// Only users whose getUserType result is 0 can change the status. Everyone else sees
			// the selection but cannot edit it.
			this.VenueStatusComboBox.Enabled = (LanteLio.User.getUserType(LanteLio.DBCommands.ActiveUserID) == 0);

			// Runs after the selection is settled and while mIgnoreEvents is still true.
			this.setMessageState();

			this.mIgnoreEvents = false;
		}

		/// <summary>
		/// Fills the company group list from the serialized list returned by
		/// LANBERIX.GetCompanyGroupList and selects the client's group.
		/// </summary>
		private void loadCompanyGroup()
		{
			this.CompanyGroupComboBox.BeginUpdate();
			this.CompanyGroupComboBox.Items.Clear();

			// Stays null when GetCompanyGroupList returns false. The combo box is then left empty
			// with nothing selected.
			List<string> lCompanyGroupList = null;
			Byte[] lCompanyGroup;

			if (LANBERIX.GetCompanyGroupList(out lCompanyGroup)) {
				MemoryStream lStream = new MemoryStream(lCompanyGroup);
				System.Runtime.Serialization.Formatters.Binary.BinaryFormatter lFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
				// The binder limits the types BinaryFormatter may create to a string list, string
				// and string array. Any other type in the stream makes Deserialize throw.
				lFormatter.Binder = new CompanyGroupBinder();

				lCompanyGroupList = (List<string>)lFormatter.Deserialize(lStream);
				lStream.Close();
			}

			// An empty or missing list skips selection entirely, so the combo box ends up cleared.
			if (lCompanyGroupList != null && lCompanyGroupList.Count > 0) {
				foreach (string lGroup in lCompanyGroupList) {
					this.CompanyGroupComboBox.Items.Add(lGroup);                    
				}

				// Selection is by string value, so CompanyGroup is converted to text first and
				// must equal one of the returned entries exactly.
				this.CompanyGroupComboBox.SelectedItem = System.Convert.ToString(this.mClient.CompanyGroup);

			}

			this.CompanyGroupComboBox.EndUpdate();
			
		}

		/// <summary>
		/// Each type named in the stream is resolved by combining its type name and assembly name.
		/// Only the three string-based types are accepted. Anything that fails to resolve or is not
		/// on that list raises SerializationException.
		/// </summary>
		private sealed class CompanyGroupBinder : System.Runtime.Serialization.SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				// Type.GetType returns null when the name cannot be resolved. Null matches none of
				// the allowed types, so it falls through to the throw.
				Type lType = Type.GetType(typeName + ", " + assemblyName);

				if (lType == typeof(List<string>) || lType == typeof(string) || lType == typeof(string[])) {
					return lType;
				}

				throw new System.Runtime.Serialization.SerializationException("Unexpected type in company group list.");
			}
		}

		/// <summary>
		/// Fills the support area list and selects the client's SupportAreaID. Unlike loadStatuses,
		/// no fallback is chosen, so the selection stays empty when no ID matches.
		/// </summary>
		private void loadAreas()
		{
			this.SuppAreaNameComboBox.BeginUpdate();

			this.SuppAreaNameComboBox.Items.Clear();

			// A null area collection leaves the list cleared and the method finishes normally.
			if (LanteLio.SupportAreas.mSupportAreas != null) {
				ComboStruct lCombo;

				foreach (LanteLio.SupportArea lArea in LanteLio.SupportAreas.mSupportAreas) {
					lCombo.mID = lArea.SupportAreaID;
					lCombo.mName = lArea.Name;

					this.SuppAreaNameComboBox.Items.Add(lCombo);

					if (lCombo.mID == mClient.SupportAreaID) {
						this.SuppAreaNameComboBox.SelectedItem = lCombo;
					}
				}
			}

			this.SuppAreaNameComboBox.EndUpdate();

		}

		/// <summary>
		/// Lists every user assigned to the given support area and selects the client's responsible
		/// user, or the first listed user otherwise. It then fills the phone, email, status, notes
		/// and status-date boxes for whoever is selected.
		/// </summary>
		private void loadUsers(int pSupportAreaID)
		{
			this.SuppPersonNameComboBox.BeginUpdate();

			this.SuppPersonNameComboBox.Items.Clear();

			ComboStruct lCombo;

			foreach (LanteLio.User lUser in LanteLio.Users.mUsers) {
				// Users with a null or empty UserAreas collection are skipped.
				if (lUser.UserAreas != null && lUser.UserAreas.Count > 0) {
					foreach (LanteLio.User.UserAreasStruct lAreas in lUser.UserAreas) {
						if (lAreas.SupportAreaID == pSupportAreaID) {
							lCombo.mID = lUser.UserID;
							lCombo.mName = lUser.getDisplayName();

							this.SuppPersonNameComboBox.Items.Add(lCombo);

							if (lCombo.mID == this.mClient.ResponsibleUserID) {
								this.SuppPersonNameComboBox.SelectedItem = lCombo;
							}

							// Stops scanning this user's areas after the first match, so a user
							// with the same area listed twice is added only once.
							break;
						}
					}
				}
			}

			// Falls back to the first user only when the list is not empty. With no users in the
			// area, nothing is selected and the detail boxes below keep their previous text.
			if (this.SuppPersonNameComboBox.Items.Count > 0 && this.SuppPersonNameComboBox.SelectedIndex < 0) {
				this.SuppPersonNameComboBox.SelectedIndex = 0;
			}

			this.SuppPersonNameComboBox.EndUpdate();

			// The detail boxes are filled from whichever user ended up selected, whether by ID
			// match or by fallback.
			if (SuppPersonNameComboBox.SelectedItem != null) {
				ComboStruct lPerson = (ComboStruct)this.SuppPersonNameComboBox.SelectedItem;
				this.SuppPersonTelTextBox.Text = LanteLio.User.getUserTel(lPerson.mID);
				this.SuppPersonEmailTextBox.Text = LanteLio.User.getUserEmail(lPerson.mID);
				this.agentstatusBox.Text = LanteLio.User.getStatus(lPerson.mID);

				// Color.FromArgb(0, 255, 0) is full green. Only the exact text "Available" sets
				// it, and any other status leaves the background colour unchanged.
				if (this.agentstatusBox.Text == "Available") {
					this.agentstatusBox.BackColor = Color.FromArgb(255 - 255, 255, 255 - 255);
				}

				this.notesBox.Text = LanteLio.User.getNotes(lPerson.mID);

				// Day and month are always two digits and the year four. "/" is the culture's date
				// separator placeholder, so the separator shown follows the current culture.
				string lformat = "dd/MM/yyyy";
				DateTime lDate = LanteLio.User.getStatusDate(lPerson.mID);
				this.agentstatusdateBox.Text = lDate.ToString(lformat);
			}
		}

		/// <summary>
		/// Returns true only when every contact passes. It stops at the first contact that fails,
		/// showing one message box, and returns false.
		/// </summary>
		private bool checkContacts()
		{

			bool lPassed = true;

			string BadContacts = "";

			// Refreshes mClient.Contacts from the grid so validation sees the current edits. It
			// also replaces any previous contact array.
			getContacts();

			if (this.mClient.Contacts != null && this.mClient.Contacts.Length > 0) {
				for (int i = 0; i <= this.mClient.Contacts.Length - 1; i++) {
					// This nested block only affects the first-name check: a missing first name is
					// reported just when the row has some data and is incomplete. The checks after
					// it run on every contact.
					if (this.mClient.Contacts[i].FirstName.Length > 0 || this.mClient.Contacts[i].LastName.Length > 0 || this.mClient.Contacts[i].Tel.Length > 0 || this.mClient.Contacts[i].Cell.Length > 0 || this.mClient.Contacts[i].Email.Length > 0 || this.mClient.Contacts[i].Fax.Length > 0) {
						if (this.mClient.Contacts[i].FirstName.Length <= 0 || this.mClient.Contacts[i].LastName.Length <= 0  || this.mClient.Contacts[i].Email.Length <= 0 || this.mClient.Contacts[i].ContactTypeID <= 0 || (this.mClient.Contacts[i].Tel.Length <= 0 && this.mClient.Contacts[i].Cell.Length <= 0)) {
							if (string.IsNullOrEmpty(this.mClient.Contacts[i].FirstName)) {
								BadContacts += "\nFirstname";
							}

						}
					}

					// Runs for every contact. Because getContacts fills each text field with "" at
					// minimum, these IsNullOrEmpty checks are effectively empty-string checks.
					if (string.IsNullOrEmpty(this.mClient.Contacts[i].LastName)) {
						BadContacts += "\nLastName";
					}

					if (string.IsNullOrEmpty(this.mClient.Contacts[i].Tel) && string.IsNullOrEmpty(this.mClient.Contacts[i].Cell)) {
						BadContacts += "\nTell or Cell";
					}

					if (string.IsNullOrEmpty(this.mClient.Contacts[i].Email)) {
						BadContacts += "\nEmail";
					}

					// The message lists every missing item. For example, a contact with no last
					// name and no email shows "\nLastName\nEmail" before " for contact ".
					if (string.IsNullOrEmpty(BadContacts) == false) {
						lPassed = false;
						MessageBox.Show(this, " You must specify the following:\n" + BadContacts + " for contact " + this.mClient.Contacts[i].FirstName + " " + this.mClient.Contacts[i].LastName + " !", "Client Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
					
					// Stopping here means BadContacts never carries over from one contact to the
					// next.
					if (lPassed == false) {
						break;
					}

					try {
						// An empty email never gets this far because of the check above. The
						// address must parse with MailAddress and its Address must equal the typed
						// text exactly, so a display-name form that still parses is rejected.
						if ((this.mClient.Contacts[i].Email.Length > 0 && (new System.Net.Mail.MailAddress(this.mClient.Contacts[i].Email)).Address == this.mClient.Contacts[i].Email) == false) {
							MessageBox.Show("Please enter a valid email address");
							return false;
						}

					} catch {
						// MailAddress throws FormatException for text it cannot parse. That is
						// treated as an invalid address and ends validation with false.
						MessageBox.Show("Please enter a valid email address");
						return false;
					}

				}
			}

			return lPassed;
		}

		/// <summary>
		/// Rebuilds mClient.Contacts from ContactsDataGridView, one contact per row except the
		/// last. Blank cells keep their defaults.
		/// </summary>
		private void getContacts()
		{
			this.mClient.Contacts = null;
			// The final grid row is left out. With one row or none, count is at most 0 and
			// Contacts stays null.
			int count = this.ContactsDataGridView.Rows.Count - 1;
			if (count > 0) {
				this.mClient.Contacts = new LanteLio.Client.Contact[count];

				// Every field gets a default first: ContactID -1, Invoices false, empty strings,
				// and ContactTypeID 1. A blank cell leaves that default in place.
				for (System.Int32 i = 0; i <= count - 1; i++) {
					this.mClient.Contacts[i].ContactID = -1;
					this.mClient.Contacts[i].Invoices = false;
					this.mClient.Contacts[i].FirstName = "";
					this.mClient.Contacts[i].LastName = "";
					this.mClient.Contacts[i].Tel = "";
					this.mClient.Contacts[i].Cell = "";
					this.mClient.Contacts[i].Fax = "";
					this.mClient.Contacts[i].Email = "";
					this.mClient.Contacts[i].ContactTypeID = 1;

					// A cell counts as blank when its Value is null or its ToString() is "".
					// Values are read by column name, so renaming a grid column breaks the lookup.
					if (this.ContactsDataGridView.Rows[i].Cells["ContactID"].Value != null && this.ContactsDataGridView.Rows[i].Cells["ContactID"].Value.ToString() != "") {
						this.mClient.Contacts[i].ContactID = System.Convert.ToInt32(this.ContactsDataGridView.Rows[i].Cells["ContactID"].Value);
					}

					if (this.ContactsDataGridView.Rows[i].Cells["Invoices"].Value != null && this.ContactsDataGridView.Rows[i].Cells["Invoices"].Value.ToString() != "") {
						this.mClient.Contacts[i].Invoices = System.Convert.ToBoolean(this.ContactsDataGridView.Rows[i].Cells["Invoices"].Value);
					}

					if (this.ContactsDataGridView.Rows[i].Cells["Firstname"].Value != null && this.ContactsDataGridView.Rows[i].Cells["Firstname"].Value.ToString() != "") {
						this.mClient.Contacts[i].FirstName = this.ContactsDataGridView.Rows[i].Cells["Firstname"].Value.ToString();
					}

					if (this.ContactsDataGridView.Rows[i].Cells["Lastname"].Value != null && ContactsDataGridView.Rows[i].Cells["Lastname"].Value.ToString() != "") {
						this.mClient.Contacts[i].LastName = ContactsDataGridView.Rows[i].Cells["Lastname"].Value.ToString();
					}

					if (this.ContactsDataGridView.Rows[i].Cells["Telephone"].Value != null && this.ContactsDataGridView.Rows[i].Cells["Telephone"].Value.ToString() != "") {
						this.mClient.Contacts[i].Tel = this.ContactsDataGridView.Rows[i].Cells["Telephone"].Value.ToString();
					}

					if (this.ContactsDataGridView.Rows[i].Cells["Cellphone"].Value != null && this.ContactsDataGridView.Rows[i].Cells["Cellphone"].Value.ToString() != "") {
						this.mClient.Contacts[i].Cell = this.ContactsDataGridView.Rows[i].Cells["Cellphone"].Value.ToString();
					}

					if (this.ContactsDataGridView.Rows[i].Cells["Fax"].Value != null && this.ContactsDataGridView.Rows[i].Cells["Fax"].Value.ToString() != "") {
						this.mClient.Contacts[i].Fax = this.ContactsDataGridView.Rows[i].Cells["Fax"].Value.ToString();
					}

					if (this.ContactsDataGridView.Rows[i].Cells["Email"].Value != null && this.ContactsDataGridView.Rows[i].Cells["Email"].Value.ToString() != "") {
						this.mClient.Contacts[i].Email = this.ContactsDataGridView.Rows[i].Cells["Email"].Value.ToString();
					}

					if (this.ContactsDataGridView.Rows[i].Cells["Position"].Value != null && this.ContactsDataGridView.Rows[i].Cells["Position"].Value.ToString() != "") {
						// The Position column supplies ContactTypeID. A non-numeric value makes
						// Convert.ToInt32 throw FormatException.
						this.mClient.Contacts[i].ContactTypeID = System.Convert.ToInt32(this.ContactsDataGridView.Rows[i].Cells["Position"].Value);
					}

				}
			}
		}

		/// <summary>
		/// Returns true when any tracked client field or any contact differs between mClient and
		/// mStoredClient, and false otherwise.
		/// </summary>
		private bool CheckChangedFields()
		{
			// The non-short-circuit | operator evaluates every comparison before the branch is
			// taken. A single differing field is enough to return true.
			if (this.mStoredClient.Archive != this.mClient.Archive | this.mStoredClient.BankingRedirectURL != this.mClient.BankingRedirectURL | this.mStoredClient.BankingSMS != this.mClient.BankingSMS | this.mStoredClient.BankingUserGroup != this.mClient.BankingUserGroup | this.mStoredClient.BankingCode != this.mClient.BankingCode | this.mStoredClient.BankingCurrencyID != this.mClient.BankingCurrencyID | this.mStoredClient.BankingPassword != this.mClient.BankingPassword | this.mStoredClient.BankingUsername != this.mClient.BankingUsername | this.mStoredClient.BankingPerc != this.mClient.BankingPerc | this.mStoredClient.BankingProductID != this.mClient.BankingProductID | this.mStoredClient.BankingMotoCode != this.mClient.BankingMotoCode | this.mStoredClient.BankingMotoCurrencyID != this.mClient.BankingMotoCurrencyID | this.mStoredClient.BankingMotoPassword != this.mClient.BankingMotoPassword | this.mStoredClient.BankingMotoUsername != this.mClient.BankingMotoUsername | this.mStoredClient.BankingMotoPerc != this.mClient.BankingMotoPerc | this.mStoredClient.BankingMotoProductID != this.mClient.BankingMotoProductID | this.mStoredClient.CancelReason != this.mClient.CancelReason | this.mStoredClient.ClientID != this.mClient.ClientID | this.mStoredClient.CMS != this.mClient.CMS | this.mStoredClient.CompanyGroup != this.mClient.CompanyGroup | this.mStoredClient.ConfRooms != this.mClient.ConfRooms | this.mStoredClient.Consent != this.mClient.Consent | this.mStoredClient.CreatedUser != this.mClient.CreatedUser | this.mStoredClient.CRM != this.mClient.CRM | this.mStoredClient.CRSAccomTotalOneMonth != this.mClient.CRSAccomTotalOneMonth | this.mStoredClient.CRSAccomTotalSixMonths != this.mClient.CRSAccomTotalSixMonths | this.mStoredClient.CRSAccomTotalThreeMonths != this.mClient.CRSAccomTotalThreeMonths | this.mStoredClient.CRSAccomTotalYear != this.mClient.CRSAccomTotalYear | this.mStoredClient.CRSAgentAmount != this.mClient.CRSAgentAmount | this.mStoredClient.CRSAgentID != this.mClient.CRSAgentID | this.mStoredClient.CRSAgentPerc != this.mClient.CRSAgentPerc | this.mStoredClient.CRSAmount != this.mClient.CRSAmount | this.mStoredClient.CRSCommencementDate != this.mClient.CRSCommencementDate | this.mStoredClient.CRSMonthlyAmount != this.mClient.CRSMonthlyAmount | this.mStoredClient.CRSNextInvoiceDate != this.mClient.CRSNextInvoiceDate | this.mStoredClient.CRSPaymentMethodID != this.mClient.CRSPaymentMethodID | this.mStoredClient.CRSPerc != this.mClient.CRSPerc | this.mStoredClient.CSS != this.mClient.CSS | this.mStoredClient.CurrencySymbol != this.mClient.CurrencySymbol | this.mStoredClient.DateCancelled != this.mClient.DateCancelled | this.mStoredClient.DateSaved != this.mClient.DateSaved | this.mStoredClient.DebitOrderAccHolder != this.mClient.DebitOrderAccHolder | this.mStoredClient.DebitOrderAccNo != this.mClient.DebitOrderAccNo | this.mStoredClient.DebitOrderActiveMonth != this.mClient.DebitOrderActiveMonth | this.mStoredClient.DebitOrderBankName != this.mClient.DebitOrderBankName | this.mStoredClient.DebitOrderBranchCode != this.mClient.DebitOrderBranchCode | this.mStoredClient.DebitOrderBranchName != this.mClient.DebitOrderBranchName | this.mStoredClient.DEMO != this.mClient.DEMO | this.mStoredClient.DemoExpireDate != this.mClient.DemoExpireDate | this.mStoredClient.DisallowUpgrade != this.mClient.DisallowUpgrade | this.mStoredClient.ExportInvoice != this.mClient.ExportInvoice | this.mStoredClient.Frequency != this.mClient.Frequency | this.mStoredClient.GOA != this.mClient.GOA | this.mStoredClient.Industry != this.mClient.Industry | this.mStoredClient.IntellimetrixxInterface != this.mClient.IntellimetrixxInterface | this.mStoredClient.InvoiceLogoURL != this.mClient.InvoiceLogoURL | this.mStoredClient.InvoiceText != this.mClient.InvoiceText | this.mStoredClient.Is100Trans != this.mClient.Is100Trans | this.mStoredClient.IsCurrentAcc != this.mClient.IsCurrentAcc | this.mStoredClient.IsDebug != this.mClient.IsDebug | this.mStoredClient.IsLite != this.mClient.IsLite | this.mStoredClient.IsProspect != this.mClient.IsProspect | this.mStoredClient.IsSavingsAcc != this.mClient.IsSavingsAcc | this.mStoredClient.IsTransAcc != this.mClient.IsTransAcc | this.mStoredClient.IsUnlimited != this.mClient.IsUnlimited | this.mStoredClient.Joined != this.mClient.Joined | this.mStoredClient.MajesticInterface != this.mClient.MajesticInterface | this.mStoredClient.Message != this.mClient.Message | this.mStoredClient.Name != this.mClient.Name | this.mStoredClient.NBINT != this.mClient.NBINT | this.mStoredClient.NumTickets != this.mClient.NumTickets | this.mStoredClient.OnlineTermsRecieved != this.mClient.OnlineTermsRecieved | this.mStoredClient.OWAccomTotalOneMonth != this.mClient.OWAccomTotalOneMonth | this.mStoredClient.OWAccomTotalSixMonths != this.mClient.OWAccomTotalSixMonths | this.mStoredClient.OWAccomTotalThreeMonths != this.mClient.OWAccomTotalThreeMonths | this.mStoredClient.OWAccomTotalYear != this.mClient.OWAccomTotalYear | this.mStoredClient.OWAgentAmount != this.mClient.OWAgentAmount | this.mStoredClient.OWAgentID != this.mClient.OWAgentID | this.mStoredClient.OWAmount != this.mClient.OWAmount | this.mStoredClient.OWCommencementDate != this.mClient.OWCommencementDate | this.mStoredClient.OWMonthlyAmount != this.mClient.OWMonthlyAmount | this.mStoredClient.OWNextInvoiceDate != this.mClient.OWNextInvoiceDate | this.mStoredClient.OWPaymentMethodID != this.mClient.OWPaymentMethodID | this.mStoredClient.OWPerc != this.mClient.OWPerc | this.mStoredClient.PastelAccountNumber != this.mClient.PastelAccountNumber | this.mStoredClient.PhysicalAddress != this.mClient.PhysicalAddress | this.mStoredClient.PhysicalCity != this.mClient.PhysicalCity | this.mStoredClient.PhysicalCode != this.mClient.PhysicalCode | this.mStoredClient.PhysicalCountryID != this.mClient.PhysicalCountryID | this.mStoredClient.PhysicalProvince != this.mClient.PhysicalProvince | this.mStoredClient.PMS2WEBUrl != this.mClient.PMS2WEBUrl | this.mStoredClient.PMSAgentAmount != this.mClient.PMSAgentAmount | this.mStoredClient.PMSAgentID != this.mClient.PMSAgentID | this.mStoredClient.PMSAgentPerc != this.mClient.PMSAgentPerc | this.mStoredClient.PMSCommencementDate != this.mClient.PMSCommencementDate | this.mStoredClient.PMSCompanyAmount != this.mClient.PMSCompanyAmount | this.mStoredClient.PMSCompanyEndDate != this.mClient.PMSCompanyEndDate | this.mStoredClient.PMSCompanyPerc != this.mClient.PMSCompanyPerc | this.mStoredClient.PMSGroupCompanyID != this.mClient.PMSGroupCompanyID | this.mStoredClient.PMSNextInvoiceDate != this.mClient.PMSNextInvoiceDate | this.mStoredClient.PMSPartnerID != this.mClient.PMSPartnerID | this.mStoredClient.PMSPaymentMethodID != this.mClient.PMSPaymentMethodID | this.mStoredClient.POSI != this.mClient.POSI | this.mStoredClient.PostalAddress != this.mClient.PostalAddress | this.mStoredClient.PostalCity != this.mClient.PostalCity | this.mStoredClient.PostalCode != this.mClient.PostalCode | this.mStoredClient.PostalCountryID != this.mClient.PostalCountryID | this.mStoredClient.PostalProvince != this.mClient.PostalProvince | this.mStoredClient.ProductLead != this.mClient.ProductLead | this.mStoredClient.ProspectStatusID != this.mClient.ProspectStatusID | this.mStoredClient.ProspectStatusName != this.mClient.ProspectStatusName | this.mStoredClient.Remark != this.mClient.Remark | this.mStoredClient.RequestBackup != this.mClient.RequestBackup | this.mStoredClient.ResponsibleUserID != this.mClient.ResponsibleUserID | this.mStoredClient.Rooms != this.mClient.Rooms | this.mStoredClient.SBE != this.mClient.SBE | this.mStoredClient.LordaliaPOS != this.mClient.LordaliaPOS | this.mStoredClient.SMS != this.mClient.SMS | this.mStoredClient.SupportAreaID != this.mClient.SupportAreaID | this.mStoredClient.SupportAreaName != this.mClient.SupportAreaName | this.mStoredClient.SupportMonthsOutstanding != this.mClient.SupportMonthsOutstanding | this.mStoredClient.SupportOtherAmount != this.mClient.SupportOtherAmount | this.mStoredClient.SupportOtherMonthsOutstanding != this.mClient.SupportOtherMonthsOutstanding | this.mStoredClient.TaxNumber != this.mClient.TaxNumber | this.mStoredClient.TEL != this.mClient.TEL | this.mStoredClient.VCSTerminalID != this.mClient.VCSTerminalID | this.mStoredClient.VenueStatus != this.mClient.VenueStatus | this.mStoredClient.VenueStatusID != this.mClient.VenueStatusID | this.mStoredClient.Version != this.mClient.Version | this.mStoredClient.WCFURL != this.mClient.WCFURL | this.mStoredClient.Website != this.mClient.Website) {
				return true;
			}

			// Contacts are compared only when both arrays exist. If either one is null, contacts
			// do not count as a change.
			if (this.mClient.Contacts != null && this.mStoredClient.Contacts != null) {
				if (mClient.Contacts.Length != mStoredClient.Contacts.Length) return true;
				// Contacts are matched by position, so reordering rows counts as a change even
				// when the same contacts are present.
				for (int i = 0; i < mClient.Contacts.Length; i++) {
					LanteLio.Client.Contact lContact = mClient.Contacts[i], lStoredContact = mStoredClient.Contacts[i];
					if (lStoredContact.Cell != lContact.Cell | lStoredContact.ContactID != lContact.ContactID | lStoredContact.ContactTypeID != lContact.ContactTypeID | lStoredContact.Email != lContact.Email | lStoredContact.Fax != lContact.Fax | lStoredContact.FirstName != lContact.FirstName | lStoredContact.Invoices != lContact.Invoices | lStoredContact.IsDeleted != lContact.IsDeleted | lStoredContact.LastName != lContact.LastName | lStoredContact.Tel != lContact.Tel) {
						return true;
					}
				}
			}

			return false;
		}

	}
}
