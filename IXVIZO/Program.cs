using System;
using System.Windows.Forms;
using IXVIZO.Classes;
using IXVIZO.Forms;
using LanteLio;

namespace IXVIZO
{
    /// <summary>
    /// Start of the IXVIZO support CRM: loads the lookup caches from the LANBERIX service, logs in the user
    /// named on the command line (default "admin") and runs the main form.
    ///   IXVIZO.exe [username]
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            if (!Base.LoadCaches()) {
                MessageBox.Show("The LANBERIX service could not be reached.", "IXVIZO", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return 1;
            }
            string lUsername = args.Length > 0 ? args[0] : "admin";
            User lUser = Array.Find(Users.mUsers, u => string.Equals(u.Username, lUsername, StringComparison.OrdinalIgnoreCase));
            if (lUser == null) {
                MessageBox.Show("The user " + lUsername + " is not known to the LANBERIX service.", "IXVIZO", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return 1;
            }
            DBCommands.ActiveUserID = lUser.UserID;

            Application.Run(new MainForm());
            return 0;
        }
    }
}
