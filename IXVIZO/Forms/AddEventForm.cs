/*
 * Builds an Outlook meeting invite for one client's venue and sends it. The constructor fills the
 * venue label from LANBERIX.GetClientName and pre-fills the recipient and greeting from
 * ClientForm's static event fields. The Save button runs save(), which checks the inputs and then
 * calls createMeeting() to build and send the appointment. The ValueChanged handlers keep the
 * start date no later than the end date and keep the end time 30 minutes after the start time.
 */
using System;
using System.Windows.Forms;
using Outlook = Microsoft.Office.Interop.Outlook;
using System.Net.Mail;

using static IXVIZO.Classes.Base;

namespace IXVIZO.Forms
{
    public partial class AddEventForm : Back
    {
        public AddEventForm(int ClientID)
        {
            InitializeComponent();
            DoubleBuffered = true;

            venueNameLabel.Text = LANBERIX.GetClientName(ClientID);

            // Only values longer than one character are copied, so a one-character value leaves
            // the box empty.
            if (ClientForm.eventEmail.Length > 1)
            {
                reciptentTextbox.Text = ClientForm.eventEmail;
            }

            if (ClientForm.eventFirstName.Length > 1)
            {
                messageTextBox.Text = "Good day " + ClientForm.eventFirstName + ",\n\n";
            }

            startTime.Format = DateTimePickerFormat.Custom;
            endTime.Format = DateTimePickerFormat.Custom;
            // HH gives a 24-hour hour, and tt adds the AM/PM marker beside it.
            startTime.CustomFormat = "HH:mm tt";
            endTime.CustomFormat = "HH:mm tt";

            // Sets the default length to 30 minutes, so a 09:00 start shows a 09:30 end.
            endTime.Value = startTime.Value.AddMinutes(30);
        }

        /// <summary>
        /// Joins the date part of each date picker with the time of day of its time picker, so a
        /// 14:15 start time falls on startDate's chosen day.
        /// </summary>
        private void createMeeting()
        {
            // create the item
            DateTime dtStart = startDate.Value.Date + startTime.Value.TimeOfDay;
            // Both times are read before their pickers are switched back to the built-in Time
            // format.
            startTime.Format = DateTimePickerFormat.Time;
            startTime.ShowUpDown = true;

            DateTime dtEnd = endDate.Value.Date + endTime.Value.TimeOfDay;
            endTime.Format = DateTimePickerFormat.Time;
            endTime.ShowUpDown = true;

            // Creates the COM object for this class ID and casts it to Outlook.Application.
            var oApp = (Outlook.Application)System.Activator.CreateInstance(System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(new Guid("0006F03A-0000-0000-C000-000000000046")));

            Outlook.AppointmentItem oAppointment = (Outlook.AppointmentItem)oApp.CreateItem(Outlook.OlItemType.olAppointmentItem);

            if (oAppointment != null)
            {
                // olMeeting turns the appointment into a meeting request, so Send() mails it to
                // the recipients.
                oAppointment.MeetingStatus = Outlook.OlMeetingStatus.olMeeting;
                oAppointment.Location = venueNameLabel.Text;
                oAppointment.Subject = subjectTextbox.Text;
                oAppointment.Body = messageTextBox.Text;
                oAppointment.Start = dtStart;
                oAppointment.End = dtEnd;
                Outlook.Recipient recipRequired = oAppointment.Recipients.Add(reciptentTextbox.Text);
                recipRequired.Type = (int)Outlook.OlMeetingRecipientType.olRequired;

                // The optional recipient is added only when its text is not empty; save() has
                // already checked that it is a valid address.
                if (extraRecipTextbox.Text.Length != 0)
                {
                    Outlook.Recipient recipOptional = oAppointment.Recipients.Add(extraRecipTextbox.Text);
                    recipOptional.Type = (int)Outlook.OlMeetingRecipientType.olOptional;
                }
                oAppointment.Send();
            }
        }

        /// <summary>
        /// Runs its checks in order, and the first one that fails focuses that field and returns
        /// false. Whitespace-only text counts as empty.
        /// </summary>
        private bool save()
        {
            if (subjectTextbox.Text.Trim().Length <= 0)
            {
                MessageBox.Show(this, "You must specify the Subject !", "User Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                subjectTextbox.Focus();
                subjectTextbox.SelectAll();
                return false;
            }

            if (reciptentTextbox.Text.Trim().Length <= 0)
            {
                MessageBox.Show(this, "You must specify the Reciptent !", "User Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                reciptentTextbox.Focus();
                reciptentTextbox.SelectAll();
                return false;
            }

            if (messageTextBox.Text.Trim().Length <= 0)
            {
                MessageBox.Show(this, "You must specify the Message !", "User Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                messageTextBox.Focus();
                messageTextBox.SelectAll();
                return false;
            }

            bool isReciptentEmail;
            try
            {
                string email = reciptentTextbox.Text.Trim();
                if (reciptentTextbox.Text.Length > 0)
                {
                    var addr = new MailAddress(email);
                    isReciptentEmail = addr.Address == email;
                }
                else
                {
                    isReciptentEmail = false;
                }

            }
            catch
            {
                isReciptentEmail = false;
            }

            // Starts as true, so an empty extra-recipient box passes.
            bool isExtraRecEmail = true;
            try
            {
                string email = extraRecipTextbox.Text.Trim();
                if (!string.IsNullOrEmpty(email))
                {
                    var addr = new MailAddress(email);
                    isExtraRecEmail = addr.Address == email;
                }
            }
            catch
            {
                isExtraRecEmail = false;
            }

            if (!isReciptentEmail)
            {
                MessageBox.Show("Please enter a valid email address");
                reciptentTextbox.Focus();
                return false;
            }
            if (!isExtraRecEmail)
            {
                MessageBox.Show("Please enter a valid email address");
                extraRecipTextbox.Focus();
                return false;
            }

            // The confirmation box appears before createMeeting() runs. The true result then lets
            // saveButton_Click close the form.
            MessageBox.Show("Appointment has been created.\nInvite has been sent to client.");
            createMeeting();
            return true;
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            if (save())
                Close();
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Moves the end date forward to match the start date. Setting it raises
        /// endDateTime_ValueChanged, but there the dates are now equal, so the two handlers do not
        /// loop.
        /// </summary>
        private void startdDateTime_ValueChanged(object sender, EventArgs e)
        {
            if (startDate.Value > endDate.Value)
                endDate.Value = startDate.Value;
        }

        private void endDateTime_ValueChanged(object sender, EventArgs e)
        {
            if (endDate.Value < startDate.Value)
                startDate.Value = endDate.Value;
        }

        /// <summary>
        /// Each change to the start time resets the end time to 30 minutes later and replaces any
        /// end time the user picked before.
        /// </summary>
        private void startTime_ValueChanged(object sender, EventArgs e)
        {
            endTime.Value = startTime.Value.AddMinutes(30);
        }
    }
}
