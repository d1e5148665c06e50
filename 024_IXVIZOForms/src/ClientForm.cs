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
		/// Fills the venue status list and selects the client's status.
		/// </summary>
		private void loadStatuses()
		{
			// Stays true while the list is refilled and the selection set, and is cleared only as
			// the last step.
			mIgnoreEvents = true;

			this.VenueStatusComboBox.BeginUpdate();

			this.VenueStatusComboBox.Items.Clear();
			// ComboStruct is a value type, so each Add stores a boxed copy and this local can be
			// reused. The SelectedItem assignment finds the stored copy through field-by-field
			// value equality.
			ComboStruct lCombo;

			foreach (LanteLio.VenueStatus lStatus in LanteLio.VenueStatuses.mVenueStatuses) {
				lCombo.mID = lStatus.VenueStatusID;
				lCombo.mName = lStatus.Name;

				this.VenueStatusComboBox.Items.Add(lCombo);

				if (lCombo.mID == this.mClient.VenueStatusID) {
					this.VenueStatusComboBox.SelectedItem = lCombo;
				}
			}

			// When no status matches the client, the first one is selected. This needs at least
			// one venue status, because index 0 on an empty list throws
			// ArgumentOutOfRangeException.
			if (this.VenueStatusComboBox.SelectedIndex < 0) {
				this.VenueStatusComboBox.SelectedIndex = 0;
			}

			this.VenueStatusComboBox.EndUpdate();

			// Only a user whose type is 0 may change the venue status.
			this.VenueStatusComboBox.Enabled = (LanteLio.User.getUserType(LanteLio.DBCommands.ActiveUserID) == 0);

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

			List<string> lCompanyGroupList = null;
			Byte[] lCompanyGroup;

			// If the call returns false the list stays null and the box is left empty.
			if (LANBERIX.GetCompanyGroupList(out lCompanyGroup)) {
				MemoryStream lStream = new MemoryStream(lCompanyGroup);
				System.Runtime.Serialization.Formatters.Binary.BinaryFormatter lFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
				// Limits the types Deserialize may create to the string list, string and string
				// array; any other type in the stream makes Deserialize throw
				// SerializationException.
				lFormatter.Binder = new CompanyGroupBinder();

				lCompanyGroupList = (List<string>)lFormatter.Deserialize(lStream);
				lStream.Close();
			}

			if (lCompanyGroupList != null && lCompanyGroupList.Count > 0) {
				foreach (string lGroup in lCompanyGroupList) {
					this.CompanyGroupComboBox.Items.Add(lGroup);                    
				}

				this.CompanyGroupComboBox.SelectedItem = System.Convert.ToString(this.mClient.CompanyGroup);

			}

			this.CompanyGroupComboBox.EndUpdate();
			
		}

		private sealed class CompanyGroupBinder : System.Runtime.Serialization.SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				Type lType = Type.GetType(typeName + ", " + assemblyName);

				if (lType == typeof(List<string>) || lType == typeof(string) || lType == typeof(string[])) {
					return lType;
				}

				throw new System.Runtime.Serialization.SerializationException("Unexpected type in company group list.");
			}
		}

		private void loadAreas()
		{
			this.SuppAreaNameComboBox.BeginUpdate();

			this.SuppAreaNameComboBox.Items.Clear();

			// With no areas loaded the box stays empty. A client area that matches none of the
			// entries leaves nothing selected, and there is no fallback to the first entry.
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
		/// Lists the users assigned to pSupportAreaID and selects the client's responsible user, or
		/// else the first user. It then shows the selected person's phone, e-mail, status, notes
		/// and status date.
		/// </summary>
		private void loadUsers(int pSupportAreaID)
		{
			this.SuppPersonNameComboBox.BeginUpdate();

			this.SuppPersonNameComboBox.Items.Clear();

			ComboStruct lCombo;

			foreach (LanteLio.User lUser in LanteLio.Users.mUsers) {
				if (lUser.UserAreas != null && lUser.UserAreas.Count > 0) {
					foreach (LanteLio.User.UserAreasStruct lAreas in lUser.UserAreas) {
						if (lAreas.SupportAreaID == pSupportAreaID) {
							lCombo.mID = lUser.UserID;
							lCombo.mName = lUser.getDisplayName();

							this.SuppPersonNameComboBox.Items.Add(lCombo);

							if (lCombo.mID == this.mClient.ResponsibleUserID) {
								this.SuppPersonNameComboBox.SelectedItem = lCombo;
							}

							// Stops after the first matching area, so a user assigned to the same
							// area twice is added only once.
							break;
						}
					}
				}
			}

			// Falls back to the first person only when the area has users; an empty list is left
			// with no selection.
			if (this.SuppPersonNameComboBox.Items.Count > 0 && this.SuppPersonNameComboBox.SelectedIndex < 0) {
				this.SuppPersonNameComboBox.SelectedIndex = 0;
			}

			this.SuppPersonNameComboBox.EndUpdate();

			if (SuppPersonNameComboBox.SelectedItem != null) {
				ComboStruct lPerson = (ComboStruct)this.SuppPersonNameComboBox.SelectedItem;
				this.SuppPersonTelTextBox.Text = LanteLio.User.getUserTel(lPerson.mID);
				this.SuppPersonEmailTextBox.Text = LanteLio.User.getUserEmail(lPerson.mID);
				this.agentstatusBox.Text = LanteLio.User.getStatus(lPerson.mID);

				if (this.agentstatusBox.Text == "Available") {
					// Works out to RGB 0, 255, 0, which is plain green.
					this.agentstatusBox.BackColor = Color.FromArgb(255 - 255, 255, 255 - 255);
				}

				this.notesBox.Text = LanteLio.User.getNotes(lPerson.mID);

				// "/" in a custom format is replaced by the current culture's date separator, so
				// the order is always day, month, four-digit year, but the separator can vary.
				string lformat = "dd/MM/yyyy";
				DateTime lDate = LanteLio.User.getStatusDate(lPerson.mID);
				this.agentstatusdateBox.Text = lDate.ToString(lformat);
			}
		}

		/// <summary>
		/// Validates the contacts held in the grid. Returns false after showing a message for the
		/// first failure.
		/// </summary>
		private bool checkContacts()
		{

			bool lPassed = true;

			string BadContacts = "";

			// Rebuilds mClient.Contacts from the grid first, so the checks see the current edits
			// and any contacts mClient held before are replaced.
			getContacts();

			// A null or empty contact list passes.
			if (this.mClient.Contacts != null && this.mClient.Contacts.Length > 0) {
				for (int i = 0; i <= this.mClient.Contacts.Length - 1; i++) {
					if (this.mClient.Contacts[i].FirstName.Length > 0 || this.mClient.Contacts[i].LastName.Length > 0 || this.mClient.Contacts[i].Tel.Length > 0 || this.mClient.Contacts[i].Cell.Length > 0 || this.mClient.Contacts[i].Email.Length > 0 || this.mClient.Contacts[i].Fax.Length > 0) {
						if (this.mClient.Contacts[i].FirstName.Length <= 0 || this.mClient.Contacts[i].LastName.Length <= 0  || this.mClient.Contacts[i].Email.Length <= 0 || this.mClient.Contacts[i].ContactTypeID <= 0 || (this.mClient.Contacts[i].Tel.Length <= 0 && this.mClient.Contacts[i].Cell.Length <= 0)) {
							if (string.IsNullOrEmpty(this.mClient.Contacts[i].FirstName)) {
								BadContacts += "\nFirstname";
							}

						}
					}

					if (string.IsNullOrEmpty(this.mClient.Contacts[i].LastName)) {
						BadContacts += "\nLastName";
					}

					if (string.IsNullOrEmpty(this.mClient.Contacts[i].Tel) && string.IsNullOrEmpty(this.mClient.Contacts[i].Cell)) {
						BadContacts += "\nTell or Cell";
					}

					if (string.IsNullOrEmpty(this.mClient.Contacts[i].Email)) {
						BadContacts += "\nEmail";
					}

					if (string.IsNullOrEmpty(BadContacts) == false) {
						lPassed = false;
						MessageBox.Show(this, " You must specify the following:\n" + BadContacts + " for contact " + this.mClient.Contacts[i].FirstName + " " + this.mClient.Contacts[i].LastName + " !", "Client Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
					
					// Stops at the first contact with missing fields, so only one message is
					// shown.
					if (lPassed == false) {
						break;
					}

					try {
						if ((this.mClient.Contacts[i].Email.Length > 0 && (new System.Net.Mail.MailAddress(this.mClient.Contacts[i].Email)).Address == this.mClient.Contacts[i].Email) == false) {
							MessageBox.Show("Please enter a valid email address");
							return false;
						}

					} catch {
						MessageBox.Show("Please enter a valid email address");
						return false;
					}

				}
			}

			return lPassed;
		}

		/// <summary>
		/// Copies each grid row into a new mClient.Contacts array.
		/// </summary>
		private void getContacts()
		{
			this.mClient.Contacts = null;
			// The grid's last row is never read: a grid with 4 rows yields 3 contacts, and a grid
			// with a single row leaves Contacts null.
			int count = this.ContactsDataGridView.Rows.Count - 1;
			if (count > 0) {
				this.mClient.Contacts = new LanteLio.Client.Contact[count];

				for (System.Int32 i = 0; i <= count - 1; i++) {
					// Every text field starts as "" so checkContacts can read Length without a
					// null test. ContactID stays -1 when the row's ContactID cell is empty, and
					// ContactTypeID defaults to 1.
					this.mClient.Contacts[i].ContactID = -1;
					this.mClient.Contacts[i].Invoices = false;
					this.mClient.Contacts[i].FirstName = "";
					this.mClient.Contacts[i].LastName = "";
					this.mClient.Contacts[i].Tel = "";
					this.mClient.Contacts[i].Cell = "";
					this.mClient.Contacts[i].Fax = "";
					this.mClient.Contacts[i].Email = "";
					this.mClient.Contacts[i].ContactTypeID = 1;

					// Null or empty cells keep the defaults above; Convert.ToInt32 throws
					// FormatException on non-numeric text.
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
						this.mClient.Contacts[i].ContactTypeID = System.Convert.ToInt32(this.ContactsDataGridView.Rows[i].Cells["Position"].Value);
					}

				}
			}
		}

		private bool CheckChangedFields()
		{
			// Only the fields listed here count as changes, so a field added to the client needs
			// adding here as well. The non-short-circuit | evaluates every comparison before the
			// result is known. Contacts are compared separately below.
			if (this.mTempClient.Archive != this.mClient.Archive | this.mTempClient.BankingRedirectURL != this.mClient.BankingRedirectURL | this.mTempClient.BankingSMS != this.mClient.BankingSMS | this.mTempClient.BankingUserGroup != this.mClient.BankingUserGroup | this.mTempClient.BankingCode != this.mClient.BankingCode | this.mTempClient.BankingCurrencyID != this.mClient.BankingCurrencyID | this.mTempClient.BankingPassword != this.mClient.BankingPassword | this.mTempClient.BankingUsername != this.mClient.BankingUsername | this.mTempClient.BankingPerc != this.mClient.BankingPerc | this.mTempClient.BankingProductID != this.mClient.BankingProductID | this.mTempClient.BankingMotoCode != this.mClient.BankingMotoCode | this.mTempClient.BankingMotoCurrencyID != this.mClient.BankingMotoCurrencyID | this.mTempClient.BankingMotoPassword != this.mClient.BankingMotoPassword | this.mTempClient.BankingMotoUsername != this.mClient.BankingMotoUsername | this.mTempClient.BankingMotoPerc != this.mClient.BankingMotoPerc | this.mTempClient.BankingMotoProductID != this.mClient.BankingMotoProductID | this.mTempClient.CancelReason != this.mClient.CancelReason | this.mTempClient.ClientID != this.mClient.ClientID | this.mTempClient.CMS != this.mClient.CMS | this.mTempClient.CompanyGroup != this.mClient.CompanyGroup | this.mTempClient.ConfRooms != this.mClient.ConfRooms | this.mTempClient.Consent != this.mClient.Consent | this.mTempClient.CreatedUser != this.mClient.CreatedUser | this.mTempClient.CRM != this.mClient.CRM | this.mTempClient.CRSAccomTotalOneMonth != this.mClient.CRSAccomTotalOneMonth | this.mTempClient.CRSAccomTotalSixMonths != this.mClient.CRSAccomTotalSixMonths | this.mTempClient.CRSAccomTotalThreeMonths != this.mClient.CRSAccomTotalThreeMonths | this.mTempClient.CRSAccomTotalYear != this.mClient.CRSAccomTotalYear | this.mTempClient.CRSAgentAmount != this.mClient.CRSAgentAmount | this.mTempClient.CRSAgentID != this.mClient.CRSAgentID | this.mTempClient.CRSAgentPerc != this.mClient.CRSAgentPerc | this.mTempClient.CRSAmount != this.mClient.CRSAmount | this.mTempClient.CRSCommencementDate != this.mClient.CRSCommencementDate | this.mTempClient.CRSMonthlyAmount != this.mClient.CRSMonthlyAmount | this.mTempClient.CRSNextInvoiceDate != this.mClient.CRSNextInvoiceDate | this.mTempClient.CRSPaymentMethodID != this.mClient.CRSPaymentMethodID | this.mTempClient.CRSPerc != this.mClient.CRSPerc | this.mTempClient.CSS != this.mClient.CSS | this.mTempClient.CurrencySymbol != this.mClient.CurrencySymbol | this.mTempClient.DateCancelled != this.mClient.DateCancelled | this.mTempClient.DateSaved != this.mClient.DateSaved | this.mTempClient.DebitOrderAccHolder != this.mClient.DebitOrderAccHolder | this.mTempClient.DebitOrderAccNo != this.mClient.DebitOrderAccNo | this.mTempClient.DebitOrderActiveMonth != this.mClient.DebitOrderActiveMonth | this.mTempClient.DebitOrderBankName != this.mClient.DebitOrderBankName | this.mTempClient.DebitOrderBranchCode != this.mClient.DebitOrderBranchCode | this.mTempClient.DebitOrderBranchName != this.mClient.DebitOrderBranchName | this.mTempClient.DEMO != this.mClient.DEMO | this.mTempClient.DemoExpireDate != this.mClient.DemoExpireDate | this.mTempClient.DisallowUpgrade != this.mClient.DisallowUpgrade | this.mTempClient.ExportInvoice != this.mClient.ExportInvoice | this.mTempClient.Frequency != this.mClient.Frequency | this.mTempClient.GOA != this.mClient.GOA | this.mTempClient.Industry != this.mClient.Industry | this.mTempClient.IntellimetrixxInterface != this.mClient.IntellimetrixxInterface | this.mTempClient.InvoiceLogoURL != this.mClient.InvoiceLogoURL | this.mTempClient.InvoiceText != this.mClient.InvoiceText | this.mTempClient.Is100Trans != this.mClient.Is100Trans | this.mTempClient.IsCurrentAcc != this.mClient.IsCurrentAcc | this.mTempClient.IsDebug != this.mClient.IsDebug | this.mTempClient.IsLite != this.mClient.IsLite | this.mTempClient.IsProspect != this.mClient.IsProspect | this.mTempClient.IsSavingsAcc != this.mClient.IsSavingsAcc | this.mTempClient.IsTransAcc != this.mClient.IsTransAcc | this.mTempClient.IsUnlimited != this.mClient.IsUnlimited | this.mTempClient.Joined != this.mClient.Joined | this.mTempClient.MajesticInterface != this.mClient.MajesticInterface | this.mTempClient.Message != this.mClient.Message | this.mTempClient.Name != this.mClient.Name | this.mTempClient.NBINT != this.mClient.NBINT | this.mTempClient.NumTickets != this.mClient.NumTickets | this.mTempClient.OnlineTermsRecieved != this.mClient.OnlineTermsRecieved | this.mTempClient.OWAccomTotalOneMonth != this.mClient.OWAccomTotalOneMonth | this.mTempClient.OWAccomTotalSixMonths != this.mClient.OWAccomTotalSixMonths | this.mTempClient.OWAccomTotalThreeMonths != this.mClient.OWAccomTotalThreeMonths | this.mTempClient.OWAccomTotalYear != this.mClient.OWAccomTotalYear | this.mTempClient.OWAgentAmount != this.mClient.OWAgentAmount | this.mTempClient.OWAgentID != this.mClient.OWAgentID | this.mTempClient.OWAmount != this.mClient.OWAmount | this.mTempClient.OWCommencementDate != this.mClient.OWCommencementDate | this.mTempClient.OWMonthlyAmount != this.mClient.OWMonthlyAmount | this.mTempClient.OWNextInvoiceDate != this.mClient.OWNextInvoiceDate | this.mTempClient.OWPaymentMethodID != this.mClient.OWPaymentMethodID | this.mTempClient.OWPerc != this.mClient.OWPerc | this.mTempClient.PastelAccountNumber != this.mClient.PastelAccountNumber | this.mTempClient.PhysicalAddress != this.mClient.PhysicalAddress | this.mTempClient.PhysicalCity != this.mClient.PhysicalCity | this.mTempClient.PhysicalCode != this.mClient.PhysicalCode | this.mTempClient.PhysicalCountryID != this.mClient.PhysicalCountryID | this.mTempClient.PhysicalProvince != this.mClient.PhysicalProvince | this.mTempClient.PMS2WEBUrl != this.mClient.PMS2WEBUrl | this.mTempClient.PMSAgentAmount != this.mClient.PMSAgentAmount | this.mTempClient.PMSAgentID != this.mClient.PMSAgentID | this.mTempClient.PMSAgentPerc != this.mClient.PMSAgentPerc | this.mTempClient.PMSCommencementDate != this.mClient.PMSCommencementDate | this.mTempClient.PMSCompanyAmount != this.mClient.PMSCompanyAmount | this.mTempClient.PMSCompanyEndDate != this.mClient.PMSCompanyEndDate | this.mTempClient.PMSCompanyPerc != this.mClient.PMSCompanyPerc | this.mTempClient.PMSGroupCompanyID != this.mClient.PMSGroupCompanyID | this.mTempClient.PMSNextInvoiceDate != this.mClient.PMSNextInvoiceDate | this.mTempClient.PMSPartnerID != this.mClient.PMSPartnerID | this.mTempClient.PMSPaymentMethodID != this.mClient.PMSPaymentMethodID | this.mTempClient.POSI != this.mClient.POSI | this.mTempClient.PostalAddress != this.mClient.PostalAddress | this.mTempClient.PostalCity != this.mClient.PostalCity | this.mTempClient.PostalCode != this.mClient.PostalCode | this.mTempClient.PostalCountryID != this.mClient.PostalCountryID | this.mTempClient.PostalProvince != this.mClient.PostalProvince | this.mTempClient.ProductLead != this.mClient.ProductLead | this.mTempClient.ProspectStatusID != this.mClient.ProspectStatusID | this.mTempClient.ProspectStatusName != this.mClient.ProspectStatusName | this.mTempClient.Remark != this.mClient.Remark | this.mTempClient.RequestBackup != this.mClient.RequestBackup | this.mTempClient.ResponsibleUserID != this.mClient.ResponsibleUserID | this.mTempClient.Rooms != this.mClient.Rooms | this.mTempClient.SBE != this.mClient.SBE | this.mTempClient.LordaliaPOS != this.mClient.LordaliaPOS | this.mTempClient.SMS != this.mClient.SMS | this.mTempClient.SupportAreaID != this.mClient.SupportAreaID | this.mTempClient.SupportAreaName != this.mClient.SupportAreaName | this.mTempClient.SupportMonthsOutstanding != this.mClient.SupportMonthsOutstanding | this.mTempClient.SupportOtherAmount != this.mClient.SupportOtherAmount | this.mTempClient.SupportOtherMonthsOutstanding != this.mClient.SupportOtherMonthsOutstanding | this.mTempClient.TaxNumber != this.mClient.TaxNumber | this.mTempClient.TEL != this.mClient.TEL | this.mTempClient.VCSTerminalID != this.mClient.VCSTerminalID | this.mTempClient.VenueStatus != this.mClient.VenueStatus | this.mTempClient.VenueStatusID != this.mClient.VenueStatusID | this.mTempClient.Version != this.mClient.Version | this.mTempClient.WCFURL != this.mClient.WCFURL | this.mTempClient.Website != this.mClient.Website) {
				return true;
			}

			// When either contact list is null, contacts are not compared and only the fields
			// above decide.
			if (this.mClient.Contacts != null && this.mTempClient.Contacts != null) {
				if (mClient.Contacts.Length != mTempClient.Contacts.Length) return true;
				for (int i = 0; i < mClient.Contacts.Length; i++) {
					LanteLio.Client.Contact con = mClient.Contacts[i], ocon = mTempClient.Contacts[i];
					if (ocon.Cell != con.Cell | ocon.ContactID != con.ContactID | ocon.ContactTypeID != con.ContactTypeID | ocon.Email != con.Email | ocon.Fax != con.Fax | ocon.FirstName != con.FirstName | ocon.Invoices != con.Invoices | ocon.IsDeleted != con.IsDeleted | ocon.LastName != con.LastName | ocon.Tel != con.Tel) {
						return true;
					}
				}
			}

			return false;
		}

	}
}
