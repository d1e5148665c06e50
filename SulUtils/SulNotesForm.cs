using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;

namespace SulUtils
{
    /// <summary>
    /// A user's notes and reminders (of the reservations program, or of the point of sale): those still open
    /// (or those done), the ones due by today in red. New adds a note, a double-click edits one, Mark done marks
    /// the selected ones as done.
    /// </summary>
    public class SulNotesForm : SulListForm
    {
        private int mUserID;
        private NoteEntity mEntity;
        private CheckBox DueCheckBox;
        private CheckBox DoneCheckBox;
        private List<SdlNote> mNotes = new List<SdlNote>();

        public SulNotesForm()
            : this(SdlCache.ActiveUserID, NoteEntity.Folio, false)
        {
        }

        /// <summary>The notes of pUserID for pEntity; pCompleted lists those done in place of those open.</summary>
        public SulNotesForm(int pUserID, NoteEntity pEntity, bool pCompleted)
            : base("Notes and reminders", 0, "Due|90", "Note|300", "About|180", "For|110")
        {
            mUserID = pUserID;
            mEntity = pEntity;
            DueCheckBox = AddFilter("", new CheckBox(), 120);
            DueCheckBox.Text = "Due by today";
            DoneCheckBox = AddFilter("", new CheckBox(), 100);
            DoneCheckBox.Text = "Show done";
            DoneCheckBox.Checked = pCompleted;
            DueCheckBox.CheckedChanged += delegate { RefreshList(); };
            DoneCheckBox.CheckedChanged += delegate { RefreshList(); };
            List.MultiSelect = true;
            AddButton("Mark done", new EventHandler(DoneButton_Click));
            AddButton("New", new EventHandler(NewButton_Click));
        }

        protected override void LoadList()
        {
            mNotes = SdlDB.DBServer.LoadAllNotes(mUserID, DoneCheckBox.Checked, DueCheckBox.Checked, mEntity, mEntity == NoteEntity.POS ? mUserID : -1) ?? new List<SdlNote>();
            for (int i = 0; i < mNotes.Count; i++)
            {
                SdlNote n = mNotes[i];
                ListViewItem item = AddRow(i + 1, n.DueDate.Date, n.Description, n.EntityText, SdlCache.DisplayName(n.UserID));
                if (!n.IsReminded && n.DueDate.Date <= DateTime.Today) item.ForeColor = Color.Firebrick;
            }
        }

        protected override void OpenItem(int pID)
        {
            edit(mNotes[pID - 1]);
        }

        private void edit(SdlNote pNote)
        {
            using (SulNoteForm frm = new SulNoteForm(pNote))
            {
                if (frm.ShowDialog(this) == DialogResult.OK) RefreshList();
            }
        }

        private void NewButton_Click(object sender, EventArgs e)
        {
            SdlNote note = SdlDB.DBServer.LoadNote();
            note.UserID = mUserID;
            note.DueDate = DateTime.Today;
            edit(note);
        }

        private void DoneButton_Click(object sender, EventArgs e)
        {
            foreach (int i in SelectedIDs)
            {
                SdlNote note = mNotes[i - 1];
                note.IsReminded = true;
                SdlDB.DBServer.SaveNote(ref note, SdlCache.ActiveUserID);
            }
            RefreshList();
        }
    }
}
