/*
 * Edits one support ticket of a client. The constructor loads it by ID or starts a new one for
 * pClientID, with the active user as creator and responsible agent, then fills the text boxes, the
 * status, priority and agent lists, the reminder and the product selector. save checks description
 * and contact, copies every control back, stamps the closing time when the status first moves to
 * Closed, sends the serialized ticket through SaveTicket and keeps the ID it returns.
 * HandledProducts is a comma-separated string, split when loading and rejoined with a trailing
 * comma per product when saving.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IXVIZO.Classes;
using IXVIZO.Components;
using LanteLio;

namespace IXVIZO.Forms
{
    /// <summary>
    /// One support ticket of a client: who called, what about, its status, priority, responsible agent,
    /// reminder, the products it touched and the solution. TicketID -1 raises a new ticket for pClientID.
    /// </summary>
    public class TicketForm : Back
    {
        private Ticket mTicket;
        private TextBox ContactNameTextBox, ContactNumberTextBox, DescriptionTextBox, SolutionTextBox;
        private ComboBox StatusComboBox, PriorityComboBox, ResponsibleComboBox;
        private DateTimePicker ReminderDateTimePicker;
        private ProductSelectionControl productSelectionControl;
        private Button SaveButton, CloseButton;

        public TicketForm(int pTicketID, int pClientID)
        {
            InitializeComponent();
            DoubleBuffered = true;

            byte[] lTicketData;
            if (pTicketID > 0 && LANBERIX.LoadTicket(pTicketID, out lTicketData)) {
                mTicket = (Ticket)deserialize(lTicketData);
            }
            if (mTicket == null) {
                mTicket = new Ticket();
                mTicket.ClientID = pClientID;
                mTicket.CreatedUserID = mTicket.ResponsibleUserID = DBCommands.ActiveUserID;
            }

            Text = (mTicket.TicketID > 0 ? "Ticket " + mTicket.TicketID : "New Ticket") + " - " + LANBERIX.GetClientName(mTicket.ClientID);
            // ContactID -1 means the name typed on the ticket is shown; otherwise the contact's
            // name is fetched by ID. save writes ContactsName but never changes ContactID.
            ContactNameTextBox.Text = mTicket.ContactID == -1 ? mTicket.ContactsName : LANBERIX.GetClientContactName(mTicket.ContactID);
            ContactNumberTextBox.Text = mTicket.ContactsNumber;
            DescriptionTextBox.Text = mTicket.Description;
            SolutionTextBox.Text = mTicket.Solution;
            fill(StatusComboBox, TicketStatuses.mStatuses.Select(s => combo(s.TicketStatusID, s.Name)), mTicket.TicketStatusID);
            fill(PriorityComboBox, TicketPriorities.mPriorities.Select(p => combo(p.TicketPriorityID, p.Name)), mTicket.TicketPriorityID);
            fill(ResponsibleComboBox, Users.mUsers.Select(u => combo(u.UserID, u.getDisplayName())), mTicket.ResponsibleUserID);
            // The picker's value is only set when there is a reminder; otherwise it keeps its own
            // default.
            ReminderDateTimePicker.Checked = mTicket.HasReminderDate;
            if (mTicket.HasReminderDate) ReminderDateTimePicker.Value = mTicket.ReminderDate;
            // "3,7," splits into "3" and "7"; RemoveEmptyEntries drops the empty piece after the
            // trailing comma.
            productSelectionControl.initialise(mTicket.HandledProducts.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList(), true);
        }

        private static ComboStruct combo(int pID, string pName)
        {
            ComboStruct lCombo;
            lCombo.mID = pID;
            lCombo.mName = pName;
            return lCombo;
        }

        /// <summary>
        /// Selects the item whose ID equals pSelectedID; if none does, the first is picked, so
        /// SelectedItem is set whenever the list has any items. An empty list leaves it null.
        /// </summary>
        private static void fill(ComboBox pBox, IEnumerable<ComboStruct> pItems, int pSelectedID)
        {
            foreach (ComboStruct lCombo in pItems) {
                pBox.Items.Add(lCombo);
                if (lCombo.mID == pSelectedID) pBox.SelectedItem = lCombo;
            }
            if (pBox.SelectedIndex < 0 && pBox.Items.Count > 0) pBox.SelectedIndex = 0;
        }

        private bool save()
        {
            // Text of only spaces counts as empty.
            if (DescriptionTextBox.Text.Trim().Length <= 0) {
                MessageBox.Show(this, "You must specify the Description !", "Ticket Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                DescriptionTextBox.Focus();
                return false;
            }
            if (ContactNameTextBox.Text.Trim().Length <= 0) {
                MessageBox.Show(this, "You must specify the Contact !", "Ticket Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                ContactNameTextBox.Focus();
                return false;
            }

            mTicket.ContactsName = ContactNameTextBox.Text.Trim();
            mTicket.ContactsNumber = ContactNumberTextBox.Text.Trim();
            mTicket.Description = DescriptionTextBox.Text.Trim();
            mTicket.Solution = SolutionTextBox.Text.Trim();
            int lStatusID = ((ComboStruct)StatusComboBox.SelectedItem).mID;
            // DateClosed is set only on the change into Closed: saving an already closed ticket
            // keeps the first date, and reopening leaves it in place.
            if (lStatusID == (int)TicketStatus.Closed && mTicket.TicketStatusID != lStatusID) mTicket.DateClosed = DateTime.Now;
            mTicket.TicketStatusID = lStatusID;
            mTicket.TicketPriorityID = ((ComboStruct)PriorityComboBox.SelectedItem).mID;
            mTicket.ResponsibleUserID = ((ComboStruct)ResponsibleComboBox.SelectedItem).mID;
            mTicket.HasReminderDate = ReminderDateTimePicker.Checked;
            // The date is written even when unchecked; HasReminderDate says whether it counts. The
            // time part is dropped.
            mTicket.ReminderDate = ReminderDateTimePicker.Value.Date;
            // Products "3" and "7" give "3,7,"; none gives an empty string.
            mTicket.HandledProducts = string.Concat(productSelectionControl.SelectedProducts.Select(p => p + ","));
            mTicket.DateSaved = DateTime.Now;

            int lTicketID;
            if (!LANBERIX.SaveTicket(serialize(mTicket), out lTicketID)) {
                MessageBox.Show(this, "The ticket could not be saved !", "Ticket Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            // mTicket now carries the ID the save returned.
            mTicket.TicketID = lTicketID;
            return true;
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            // Closes only after a save that passed its checks and succeeded.
            if (save()) Close();
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Label texts and positions are paired by index, so a new label needs its point at the
        /// same place in lAt.
        /// </summary>
        private void InitializeComponent()
        {
            ContactNameTextBox = new TextBox { Location = new Point(110, 12), Size = new Size(250, 20) };
            ContactNumberTextBox = new TextBox { Location = new Point(470, 12), Size = new Size(150, 20) };
            StatusComboBox = new ComboBox { Location = new Point(110, 40), Size = new Size(150, 21), DropDownStyle = ComboBoxStyle.DropDownList };
            PriorityComboBox = new ComboBox { Location = new Point(340, 40), Size = new Size(100, 21), DropDownStyle = ComboBoxStyle.DropDownList };
            ResponsibleComboBox = new ComboBox { Location = new Point(495, 40), Size = new Size(125, 21), DropDownStyle = ComboBoxStyle.DropDownList };
            ReminderDateTimePicker = new DateTimePicker { Location = new Point(110, 68), Size = new Size(150, 20), ShowCheckBox = true, Checked = false, Format = DateTimePickerFormat.Short };
            DescriptionTextBox = new TextBox { Location = new Point(110, 96), Size = new Size(510, 90), Multiline = true, ScrollBars = ScrollBars.Vertical, BackColor = Color.LightBlue };
            SolutionTextBox = new TextBox { Location = new Point(110, 194), Size = new Size(510, 90), Multiline = true, ScrollBars = ScrollBars.Vertical };
            productSelectionControl = new ProductSelectionControl { Location = new Point(5, 290), Size = new Size(620, 150) };
            SaveButton = new Button { Text = "Save && Close", Location = new Point(434, 446), Size = new Size(100, 25), ForeColor = Color.Black, UseVisualStyleBackColor = true };
            CloseButton = new Button { Text = "Close", Location = new Point(540, 446), Size = new Size(80, 25), ForeColor = Color.Black, UseVisualStyleBackColor = true, DialogResult = DialogResult.Cancel };
            SaveButton.Click += SaveButton_Click;
            CloseButton.Click += CloseButton_Click;
            ContactNameTextBox.Name = "ContactNameTextBox";
            DescriptionTextBox.Name = "DescriptionTextBox";
            SaveButton.Name = "SaveButton";

            SuspendLayout();
            string[] lLabels = { "Contact :", "Number :", "Status :", "Priority :", "Agent :", "Reminder :", "Description :", "Solution :" };
            Point[] lAt = { new Point(5, 15), new Point(365, 15), new Point(5, 43), new Point(265, 43), new Point(445, 43), new Point(5, 71), new Point(5, 99), new Point(5, 197) };
            for (int i = 0; i < lLabels.Length; i++) {
                Controls.Add(new Label { Text = lLabels[i], Location = lAt[i], AutoSize = true, BackColor = Color.Transparent });
            }
            Controls.AddRange(new Control[] { ContactNameTextBox, ContactNumberTextBox, StatusComboBox, PriorityComboBox, ResponsibleComboBox, ReminderDateTimePicker, DescriptionTextBox, SolutionTextBox, productSelectionControl, SaveButton, CloseButton });
            AcceptButton = SaveButton;
            CancelButton = CloseButton;
            ClientSize = new Size(630, 480);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "TicketForm";
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
