/*
 * Asks for a supervisor's password before an action is allowed. check looks for an active user
 * whose login password equals the typed text and who passes isPosAdmin. On a match it sets Allow
 * and AllowUserID and closes with OK. Otherwise it clears the box and shows a message, and Cancel
 * leaves Allow false and AllowUserID at -1.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;
using static JalvaVel.SdlDB;

namespace MiraLor
{
    /// <summary>
    /// A supervisor's override: Allow is set when the password (PIN) entered is an active POS administrator's
    /// (a super user or one with right 1000), whose id is AllowUserID.
    /// </summary>
    public class SuhSuperVisorForm : PosDialog
    {
        private readonly TextBox mPassword;
        private readonly Label mMessage;

        public bool Allow { get; private set; }
        public int AllowUserID { get; private set; }

        public SuhSuperVisorForm() : base("Supervisor", 360, 210)
        {
            AllowUserID = -1;
            addLabel("labelPassword", "Supervisor password / PIN :", 20, 16, 320, 26);
            mPassword = addTextBox("textBoxPassword", "", 20, 46, 320);
            // Masks the typed characters.
            mPassword.PasswordChar = '*';
            mMessage = addLabel("labelMessage", "", 20, 84, 320, 26);
            AcceptButton = addButton("buttonOK", "OK", 54, 122, 140, 70, (s, e) => check());
            CancelButton = addButton("buttonClose", "Cancel", 200, 122, 140, 70, DialogResult.Cancel);
        }

        private void check()
        {
            // An empty box never matches, and a missing user cache counts as no users. The
            // password is compared before isPosAdmin runs, so only users with a matching password
            // reach the database. The first user who qualifies is the one recorded.
            SdlUser user = (SdlCache.Users ?? new System.Collections.Generic.List<SdlUser>())
                .FirstOrDefault(u => u.IsActive && mPassword.Text.Length > 0 && u.LoginPassword == mPassword.Text && isPosAdmin(u));
            if (user == null)
            {
                mMessage.Text = "Not a supervisor's password.";
                // The wrong entry is cleared so the next try starts empty, and the dialog stays
                // open.
                mPassword.Text = "";
                return;
            }
            Allow = true;
            AllowUserID = user.UserID;
            DialogResult = DialogResult.OK;
        }

        private static bool isPosAdmin(SdlUser pUser)
        {
            // Super users pass without a database lookup. Other users need a row in
            // SxUserAppSecurity for their id with the SupportManagerFunctions access level.
            if (pUser.IsSuperUser) return true;
            DBParam p = new DBParam { Name = "@UserID", DBType = SqlDbType.Int, Value = pUser.UserID };
            return SdlDB.GetDataSetTable(DBServer.GetDataSet2("SELECT AppSecuretyID FROM SxUserAppSecurity WHERE UserID=@UserID AND AppSecuretyID=" +
                                                              AccessLevel.SupportManagerFunctions, new System.Collections.Generic.List<DBParam> { p })).Rows.Count > 0;
        }
    }
}
