// JalriTro, the LorreRex converter: Install refused when the old database cannot be reached (Mono has no OLE DB),
// the text and date rules its conversion applies to LorreRex values, and the contact and user rows it writes
// through SdlContact (against the SQL Server stand-in).
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BelraBex;
using Enterprise.Tests.SqlServer;
using JalriTro;
using Xunit;

namespace Enterprise.Tests.JalriTroTests
{
    /// <summary>
    /// Each test builds its own FormJalriTro; the shared fixture supplies the database where the
    /// converted contact rows are written and read back.
    /// </summary>
    public class JalriTroTests : IClassFixture<SqlServerFixture>
    {
        readonly SqlServerFixture server;

        public JalriTroTests(SqlServerFixture server) { this.server = server; }

        /// <summary>
        /// Reads a private instance field of the form by name, so the tests can reach the
        /// designer's controls without public accessors. A misspelt name gives a null FieldInfo,
        /// and the call then throws NullReferenceException.
        /// </summary>
        static T Field<T>(Form form, string name) =>
            (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        /// <summary>
        /// Invokes a private one-argument instance method and returns its boxed result. Exceptions
        /// thrown inside it come back wrapped in TargetInvocationException.
        /// </summary>
        static object Call(Form form, string method, object arg) =>
            form.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new[] { arg });

        [Fact]
        public void Install_is_refused_with_the_connection_message_and_the_program_lives_on()
        {
            using (var form = new FormJalriTro())
            {
                // The form is shown first because PerformClick does nothing on a control that
                // cannot be selected, such as one on a hidden form.
                form.Show();
                Field<TextBox>(form, "textBoxVenueName").Text = "Bayview Lodge";
                Field<TextBox>(form, "textBoxSerial").Text = "NOT-A-SERIAL";
                Field<TextBox>(form, "textBoxLOnumber").Text = "4";
                Field<TextBox>(form, "textBoxTSServer").Text = "127.0.0.1";
                Field<TextBox>(form, "textBoxTSDB").Text = "LorreRex";
                // Dialogs records the message texts shown during its using block, and the
                // assertion below reads them back.
                var dialogs = new Dialogs();
                using (dialogs) Field<Button>(form, "buttonInstall").PerformClick();
                // The forced collection and finalizer run make any connection object left by the
                // failed attempt finalize inside this test, not in some later one.
                GC.Collect();
                GC.WaitForPendingFinalizers();   // an OleDbConnection made under Mono would end the process here

                // Exactly one message is expected: the refusal, with no second error dialog after
                // it.
                Assert.Equal(new[] { "Unable to connect.\nPlease check server and database names." }, dialogs.Texts);
                // The log box stays empty, so no conversion step started.
                Assert.Equal("", Field<RichTextBox>(form, "richTextBox").Text);
                // Every control is enabled again, so the form stays usable after the refusal.
                Assert.All(form.Controls.Cast<Control>(), c => Assert.True(c.Enabled));
            }
        }

        [Fact]
        public void LorreRex_text_and_dates_are_cleaned()
        {
            using (var form = new FormJalriTro())
            {
                // The expected value shows the cleaning rules: straight and back quotes become a
                // typographic apostrophe, the semicolon is dropped, repeated spaces collapse to
                // one and both ends are trimmed.
                Assert.Equal("O’Neil’s Inn", Call(form, "doReplace", "  O'Neil`s  Inn; "));
                // Inner spaces only collapse; the words and their case are kept.
                Assert.Equal("Van der Merwe", Call(form, "doReplace", "Van   der  Merwe"));

                var kept = new DateTime(2003, 4, 5, 14, 0, 0);
                // A date from 1990 on comes back unchanged, time of day included.
                Assert.Equal(kept, Call(form, "checkDate", kept));
                var early = (DateTime)Call(form, "checkDate", new DateTime(1989, 12, 31));   // before 1990: today
                // The replacement is the current time, so the check allows up to a minute of
                // difference instead of comparing exactly.
                Assert.True((DateTime.Now - early).Duration() < TimeSpan.FromMinutes(1));
            }
        }

        [Fact]
        public void Converted_user_and_guest_are_stored_with_their_details()
        {
            // Sets the SdContacts sequence to a known next value before the contacts below are
            // saved.
            using (SqlConnection c = server.Open())
                new SqlCommand("UPDATE SsSequences SET NextValue=100 WHERE TableName='SdContacts'", c).ExecuteNonQuery();

            var user = new SdlContact(-1, false);   // the converter's first user
            // UserID -1 marks the user as new; the reload below expects a positive UserID, so
            // saving this contact must also create its user.
            user.ContactTypeID = 2; user.UserID = -1; user.IsSuperUser = true; user.VenueID = 4; user.LastVenueID = 4;
            user.LoginName = "NewUser"; user.Firstname = "Name"; user.Lastname = "Surname"; user.Nickname = "Nickname"; user.LoginPassword = "1111";
            Assert.True(user.save());

            var guest = new SdlContact(-1, false);
            // initNew gives the guest a new contact's defaults; the reload expects ContactTypeID
            // -1 and UserID -1, values the guest never sets itself.
            guest.initNew();
            guest.Firstname = "Ann"; guest.Lastname = "Dube"; guest.IDNo = "8001015009087"; guest.TelNumberWork = "011 555 0101";
            // The comment keeps its trailing CRLF and the registration its dash, and both must
            // round-trip unchanged.
            guest.Comment = "072 555 0199 0820001111\r\n"; guest.CarRegistration1 = "CA 123-456";
            guest.Birthdate = new DateTime(1980, 1, 1); guest.birthDateKnown = true; guest.anniversaryKnown = false;
            guest.save();

            // Both contacts are read back into fresh objects by the IDs that save assigned, so the
            // values checked come from the database and not from the saved instances.
            var u = new SdlContact(user.ContactID, false);
            Assert.True(u.UserID > 0);
            Assert.Equal(new object[] { "NewUser", "1111", true, 4, 4, "Nickname", 2 }, new object[] { u.LoginName, u.LoginPassword, u.IsSuperUser, u.VenueID, u.LastVenueID, u.Nickname, u.ContactTypeID });
            var g = new SdlContact(guest.ContactID, false);
            Assert.Equal(-1, g.UserID);
            Assert.Equal(new object[] { "8001015009087", "011 555 0101", "072 555 0199 0820001111\r\n", "CA 123-456", true, new DateTime(1980, 1, 1), false, -1 },
                new object[] { g.IDNo, g.TelNumberWork, g.Comment, g.CarRegistration1, g.birthDateKnown, g.Birthdate, g.anniversaryKnown, g.ContactTypeID });
        }
    }
}
