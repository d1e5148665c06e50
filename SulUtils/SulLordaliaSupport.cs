/*
 * Support tools for the active venue: they list and take database backups, restore one, run the
 * update scripts found beside the program again, and show who is logged on. loadBackups fills the
 * backup list and the logged-on line, and it runs again after a new backup so that backup appears.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BrivaRa;
using JalvaVel;

namespace SulUtils
{
    /// <summary>
    /// The vendor's support tools, opened only past the super password: the venue's database backups (a new backup
    /// now, a restore from one), the database's update scripts (UpdateDB.xml beside the program) run again, and who
    /// is logged on.
    /// </summary>
    public class SulLordaliaSupport : FormTemplate
    {
        private ListBox BackupsList;
        private Label UsersLabel, MessageLabel;

        public SulLordaliaSupport()
        {
            InitializeComponent();
            loadBackups();
        }

        private void InitializeComponent()
        {
            ScreenData.Window(this, "Support", 560, 420);
            ScreenData.Label(this, "Backups of the database", 12, 8, 300);
            BackupsList = new ListBox();
            BackupsList.SetBounds(12, 32, 390, 300);
            BackupsList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(BackupsList);
            ScreenData.Button(this, "Back up now", 412, 32, BackupButton_Click, 136).Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ScreenData.Button(this, "Restore...", 412, 66, RestoreButton_Click, 136).Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ScreenData.Button(this, "Run update scripts", 412, 120, ScriptsButton_Click, 136).Anchor = AnchorStyles.Top | AnchorStyles.Right;
            UsersLabel = ScreenData.Label(this, "", 12, 340, 536);
            UsersLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            MessageLabel = ScreenData.Label(this, "", 12, 384, 440);
            MessageLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ScreenData.Button(this, "Close", 458, 382, (s, e) => Close()).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        }

        private void loadBackups()
        {
            BackupsList.Items.Clear();
            // A null list from GetBackups is shown as no backups, and names are listed in
            // descending order.
            foreach (FileInfo file in (SdlCache.GetBackups(SdlCache.ActiveVenueID) ?? new System.Collections.Generic.List<FileInfo>()).OrderByDescending(f => f.Name))
                BackupsList.Items.Add(file.Name);
            // A null result is treated as nobody logged on.
            int[] users = SdlDB.appLoggedonUserIDs() ?? new int[0];
            UsersLabel.Text = BackupsList.Items.Count + " backups. Logged on: " + (users.Length == 0 ? "nobody else" : string.Join(", ", users.Select(SdlCache.DisplayName)));
        }

        private void BackupButton_Click(object sender, EventArgs e)
        {
            MessageLabel.Text = SdlDB.DataBaseBackupLocal(SdlCache.ActiveVenueID) ? "The database is backed up." : "The backup failed.";
            loadBackups();
        }

        private void RestoreButton_Click(object sender, EventArgs e)
        {
            bool restart;
            // A null message leaves the label blank.
            MessageLabel.Text = SdlDB.DataBaseRestore(SdlCache.ActiveVenueID, out restart) ?? "";
            // Under Mono, Restart's Exit ends only this dialog's loop and the old RES would run on unseen: it ends here.
            if (restart) { Application.Restart(); Environment.Exit(0); }
        }

        private void ScriptsButton_Click(object sender, EventArgs e)
        {
            bool restart;
            string folder = Application.StartupPath + Path.DirectorySeparatorChar;
            // The folder keeps its trailing separator, so the same string builds the file path
            // here and is passed to UpdateDBScripts.
            if (!File.Exists(folder + "UpdateDB.xml")) { MessageLabel.Text = "There is no UpdateDB.xml in " + folder + "."; return; }
            SdlDB.UpdateDBScripts(SdlCache.ActiveVenueID, folder, out restart);
            // Unlike a restore, a needed restart is only reported here and is not carried out.
            MessageLabel.Text = "The update scripts have run." + (restart ? " The program must be restarted." : "");
        }
    }
}
