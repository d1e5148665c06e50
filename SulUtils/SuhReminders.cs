/*
 * Lists the contacts whose birthday or anniversary falls on the picked day and e-mails greetings
 * to the selected ones. LoadList queries by day and month, then adds one row per matching
 * occasion. SendButton_Click reads the name, occasion and address back from the row text.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;

namespace SulUtils
{
    /// <summary>
    /// Birthdays and anniversaries (right 401): the contacts whose birthday or wedding anniversary falls on a
    /// day (today unless another is picked), with the years and how to reach them. Send greetings e-mails the
    /// selected ones the venue's wishes.
    /// </summary>
    public class SuhReminders : SulListForm
    {
        private DateTimePicker DayPicker;

        public SuhReminders()
            : base("Birthdays and anniversaries", 401, "Name|190", "Occasion|90", "Date|90", "Years|50", "E-mail|180", "Cell|110")
        {
            DayPicker = AddDateFilter("On", DateTime.Today);
            DayPicker.ValueChanged += delegate { RefreshList(); };
            List.MultiSelect = true;
            AddButton("Send greetings", new EventHandler(SendButton_Click));
        }

        protected override void LoadList()
        {
            // Only day and month are compared; a 29 February date shows only when 29 February is
            // picked.
            DateTime day = DayPicker.Value.Date;
            DataTable dt = Query("SELECT ContactID,FirstName,LastName,Email,Cell,Birthdate,AnniversaryDate FROM " + SdlCache.ContactTableName
                                 + " WHERE (Birthdate IS NOT NULL AND DAY(Birthdate)=@Day AND MONTH(Birthdate)=@Month)"
                                 + " OR (AnniversaryDate IS NOT NULL AND DAY(AnniversaryDate)=@Day AND MONTH(AnniversaryDate)=@Month) ORDER BY LastName,FirstName",
                                 "@Day", day.Day, "@Month", day.Month);
            // The query returns a contact if either date matches, so each date is checked again
            // here; a contact with both on the day gets two rows.
            foreach (DataRow dr in dt.Rows)
                foreach (string occasion in new[] { "Birthdate", "AnniversaryDate" })
                {
                    if (!(dr[occasion] is DateTime)) continue;
                    DateTime date = (DateTime)dr[occasion];
                    if (date.Day == day.Day && date.Month == day.Month)
                        AddRow(SdlDB.SQLGetId(dr["ContactID"]), Name(dr), occasion == "Birthdate" ? "Birthday" : "Anniversary", date.Date, day.Year - date.Year, dr["Email"], dr["Cell"]);
                }
        }

        private void SendButton_Click(object sender, EventArgs e)
        {
            int sent = 0;
            // Sub-item 4 is the E-mail column; selected rows without an address are skipped.
            foreach (ListViewItem item in List.SelectedItems.Cast<ListViewItem>().Where(i => i.SubItems[4].Text.Trim().Length > 0))
            {
                // Lower-casing Birthday or Anniversary builds the subject, for example "Happy
                // birthday".
                string occasion = item.SubItems[1].Text.ToLower();
                // Only sends that report success count towards the message.
                if (new SdlMapiEmail().sendDirect("Happy " + occasion, "Dear " + item.Text + ",\n\nAll of us at " + SdlCache.ActiveVenueName + " wish you a very happy " + occasion + "!",
                                                  new[] { item.SubItems[4].Text.Trim() }, null, null, null))
                    sent++;
            }
            Message.Text = sent + " greeting(s) sent.";
        }
    }
}
