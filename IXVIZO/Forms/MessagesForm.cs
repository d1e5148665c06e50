/*
 * Lists action messages in one details view and lets the user open, create or complete them. The
 * messages belong either to one client or prospect or, when no positive ID is given, to the active
 * user. Client messages and prospect messages are fetched separately as byte arrays, deserialized
 * with BinaryFormatter and added to the same list. The IsProspect column ("No" or "Yes") records
 * which source each row came from. That column and the row's Tag, which holds the message ID, are
 * what the complete and open actions read to pick the matching delete call or editor mode, and
 * every action that may change data ends by rebuilding the list.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using LanteLio;
using LANBERIX = IXVIZO.Classes.Base.LANBERIX;


namespace IXVIZO.Forms
{
    public partial class MessagesForm : Back
    {
        /// <summary>
        /// Running total of client message rows. LoadMessages adds to it on every call rather than
        /// resetting it, so after the constructor and two reloads of 3 rows each it reads 9;
        /// prospect rows are never counted here.
        /// </summary>
        private int messagecount=0;
        /// <summary>
        /// ID given to the constructor. A positive value filters by ClientID in one query and by
        /// ProspectID in the other, while zero or a negative value falls back to the active user's
        /// messages in both.
        /// </summary>
        private int mVenueID;

        public MessagesForm(int pVenueID)
        {
            InitializeComponent();
            this.DoubleBuffered = true;
            mVenueID = pVenueID;
            // The client load must run first because only it clears the list; the prospect load
            // then appends.
            LoadMessages();
            LoadProspectMessages();
        }

        /// <summary>
        /// Clears the list and adds the client messages matching the criteria, so it must run
        /// before LoadProspectMessages, which only appends.
        /// </summary>
        public void LoadMessages()
        {
           
            // The criteria text is a whole WHERE clause passed to LANBERIX.LoadMessages; both
            // branches exclude null or empty messages and differ only in the column filtered on.
            string sMessageCriteria = "";
            if (mVenueID > 0) sMessageCriteria = " WHERE Message IS NOT NULL AND Message<>'' AND ClientID=" + mVenueID.ToString();
            else sMessageCriteria = " WHERE Message IS NOT NULL AND Message<>'' AND UserID=" + DBCommands.ActiveUserID.ToString();

            byte[] messagesBytes = null;
            MemoryStream messageFormatStream;
            LanteLio.Message[] messages = null;

            // When the load reports failure, messages stays null and the list is left empty rather
            // than showing the previous rows.
            if (LANBERIX.LoadMessages(sMessageCriteria, out messagesBytes))
            {
                messageFormatStream = new MemoryStream(messagesBytes);
                BinaryFormatter messageFormatter = new BinaryFormatter();
                messages = (LanteLio.Message[])messageFormatter.Deserialize(messageFormatStream);
                messageFormatStream.Close();
            }

            // BeginUpdate and EndUpdate are paired within this method to suspend repainting while
            // rows are replaced.
            MessagesListView.BeginUpdate();
            MessagesListView.Items.Clear();
            ListViewItem lv;

            if (messages != null)
            {
                for (int count = 0; count < messages.Length; count++)
                {
                    // Sub-item order must match the column headers: Message, Customer, IsProspect,
                    // Date, Created By, Created. Index 2 is the "No"/"Yes" flag read by the other
                    // methods.
                    lv = new ListViewItem(messages[count].MessageString);
                    lv.SubItems.Add(LANBERIX.GetClientName(messages[count].ClientID));
                    lv.SubItems.Add("No");
                    lv.SubItems.Add(messages[count].MessageDate.ToShortDateString());
                    lv.SubItems.Add(Users.getUser(messages[count].SavedUserID).getDisplayName());
                    lv.SubItems.Add(messages[count].DateSaved.ToShortDateString());
                    // The message ID is stored boxed in Tag and converted back with
                    // Convert.ToInt32 when the row is opened or completed.
                    lv.Tag =  messages[count].MessageID;

                    // Compares dates only, so the time of day does not matter; a message dated
                    // yesterday or today turns red with white text, while one dated tomorrow keeps
                    // the default colours.
                    if (messages[count].MessageDate.Date <= DateTime.Today.Date)
                    {
                            lv.BackColor = Color.Red;
                            lv.ForeColor = Color.White;
                    }
                    MessagesListView.Items.Add(lv);
                }
            }
            MessagesListView.EndUpdate();
            // Clearing the items leaves nothing selected, so this disables the Completed button
            // until the user picks a row.
            DeleteButton.Enabled = MessagesListView.SelectedItems.Count > 0;
            messagecount = messagecount + MessagesListView.Items.Count;
        }

        /// <summary>
        /// Appends prospect messages to whatever LoadMessages left in the list; it neither clears
        /// first nor changes messagecount.
        /// </summary>
        public void LoadProspectMessages()
        {

            string sMessageCriteria = "";
            if (mVenueID > 0) sMessageCriteria = " WHERE Message IS NOT NULL AND Message<>'' AND ProspectID=" + mVenueID.ToString();
            else sMessageCriteria = " WHERE Message IS NOT NULL AND Message<>'' AND UserID=" + DBCommands.ActiveUserID.ToString();

            byte[] messagesBytes = null;
            MemoryStream messageFormatStream;
            ProspectMessage[] messages = null;

            if (LANBERIX.LoadProspectMessages(sMessageCriteria, out messagesBytes))
            {
                messageFormatStream = new MemoryStream(messagesBytes);
                BinaryFormatter messageFormatter = new BinaryFormatter();
                messages = (ProspectMessage[])messageFormatter.Deserialize(messageFormatStream);
                messageFormatStream.Close();
            }

            MessagesListView.BeginUpdate();
            ListViewItem lv;

            if (messages != null)
            {
                for (int count = 0; count < messages.Length; count++)
                {
                    lv = new ListViewItem(messages[count].MessageString);
                    lv.SubItems.Add(LANBERIX.GetProspectName(messages[count].ProspectID));
                    // Marks the row as a prospect message; DeleteButton_Click, isProspect and
                    // openDetails compare this exact text.
                    lv.SubItems.Add("Yes");
                    lv.SubItems.Add(messages[count].MessageDate.ToShortDateString());
                    lv.SubItems.Add(Users.getUser(messages[count].SavedUserID).getDisplayName());
                    lv.SubItems.Add(messages[count].DateSaved.ToShortDateString());
                    lv.Tag =  messages[count].MessageID;

                    if (messages[count].MessageDate.Date <= DateTime.Today.Date)
                    {
                            lv.BackColor = Color.Red;
                            lv.ForeColor = Color.White;
                    }
                    MessagesListView.Items.Add(lv);
                }
            }
            MessagesListView.EndUpdate();
            DeleteButton.Enabled = MessagesListView.SelectedItems.Count > 0;          
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Completes the focused message by deleting it through the call that matches its source,
        /// then reloads both lists only on success.
        /// </summary>
        private void DeleteButton_Click(object sender, EventArgs e)
        {
            if (MessagesListView.FocusedItem.SubItems[2].Text == "Yes")
            {
                if (LANBERIX.DeleteProspectMessage(Convert.ToInt32(MessagesListView.FocusedItem.Tag)))
                {
                    MessageBox.Show(this, "Action completed !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    LoadMessages();
                    LoadProspectMessages();
                }
                else MessageBox.Show(this, "Action could not be removed !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                if (LANBERIX.DeleteMessage(Convert.ToInt32(MessagesListView.FocusedItem.Tag)))
                {
                    MessageBox.Show(this, "Action completed !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    LoadMessages();
                    LoadProspectMessages();
                }
                else MessageBox.Show(this, "Action could not be removed !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

       /// <summary>
       /// Returns true when any selected row is a prospect message. With MultiSelect off this
       /// checks at most one row, and with nothing selected it returns false.
       /// </summary>
       public bool isProspect()
        {
            if (MessagesListView.SelectedItems.Count > 0)
            {
                    foreach (ListViewItem item in MessagesListView.SelectedItems)
                    {
                        if (item.SubItems[2].Text == "Yes")
                        {
                            return true;
                        }
                    }
            }
            return false;
            
        }

        /// <summary>
        /// Opens the editor modally for an existing message, passing whether the focused row is a
        /// prospect message, and reloads afterwards because the editor may have changed the record.
        /// </summary>
        private void openDetails(int pMessageID)
        {
            MessageForm mfm = new MessageForm(pMessageID, mVenueID, MessagesListView.FocusedItem.SubItems[2].Text == "Yes");
            mfm.ShowDialog(this);
            LoadMessages();
            LoadProspectMessages();
        }

        private void MessagesListView_DoubleClick(object sender, EventArgs e)
        {
            openDetails(Convert.ToInt32(MessagesListView.FocusedItem.Tag));
        }

        private void MessagesListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            DeleteButton.Enabled = MessagesListView.SelectedItems.Count > 0;
        }

        private void NewButton_Click(object sender, EventArgs e)
        {            
            // Passes -1 in place of an existing message ID and false for the prospect flag,
            // together with mVenueID.
            MessageForm mfm = new MessageForm(-1, mVenueID, false);
            mfm.ShowDialog(this);
            LoadMessages();
            LoadProspectMessages();
        }

        /// <summary>
        /// Exposes the running client-message total; the setter lets a caller reset it before it is
        /// next incremented.
        /// </summary>
        public int MessageCount
        {
            get { return messagecount; }
            set { messagecount = value; }
        }
    }
}
