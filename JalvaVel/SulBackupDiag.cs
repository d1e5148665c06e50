/*
 * Lets the user pick a backup by name for a venue and reports the choice through BackupName and
 * FromInternet after the dialog closes. The list starts from the FileInfo list passed in. Ticking
 * the web check box replaces it with names fetched from the server, and unticking reloads local
 * names from SdlCache. Restore or a double-click asks for confirmation, downloads the file first
 * when the web list is in use, and then closes. Close clears the name, so an empty BackupName
 * afterwards means nothing was chosen.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using JalvaVel.LordaliaWCF.Enums;

namespace JalvaVel
{
	public class SulBackupDiag : FormTemplate
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ListView BackupListView;
		private System.Windows.Forms.Button RestoreButton;
		private System.Windows.Forms.Button CloseButton;
		private System.Windows.Forms.ColumnHeader BackupColumnHeader;
		private System.Windows.Forms.CheckBox FromWebCheckBox;
		private int mVenueID = -1;
		private string mBackupName="";
		public string BackupName {get{ return mBackupName; }}

		public bool FromInternet {get {return FromWebCheckBox.Checked;}}

		public SulBackupDiag(int venueID, List<FileInfo> pFiles)
		{
			InitializeComponent();

			// When the database is not active, the venue ID stays -1, no list is loaded and the
			// rest of the setup is skipped.
			if (!SdlDB.Active) return;
			mVenueID = venueID;
			// The web list is fetched by venue ID, so the check box is enabled only for IDs above
			// zero.
			FromWebCheckBox.Enabled = mVenueID > 0;
			loadBackups(pFiles);
			RestoreButton.Enabled = (BackupListView.SelectedItems.Count == 1);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SulBackupDiag));
			this.BackupListView = new System.Windows.Forms.ListView();
			this.BackupColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.RestoreButton = new System.Windows.Forms.Button();
			this.CloseButton = new System.Windows.Forms.Button();
			this.FromWebCheckBox = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// BackupListView
			// 
			this.BackupListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.BackupColumnHeader});
			this.BackupListView.FullRowSelect = true;
			this.BackupListView.GridLines = true;
			this.BackupListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.BackupListView.HideSelection = false;
			resources.ApplyResources(this.BackupListView, "BackupListView");
			this.BackupListView.MultiSelect = false;
			this.BackupListView.Name = "BackupListView";
			this.BackupListView.Sorting = System.Windows.Forms.SortOrder.Descending;
			this.BackupListView.UseCompatibleStateImageBehavior = false;
			this.BackupListView.View = System.Windows.Forms.View.Details;
			this.BackupListView.SelectedIndexChanged += new System.EventHandler(this.BackupListView_SelectedIndexChanged);
			this.BackupListView.DoubleClick += new System.EventHandler(this.BackupListView_DoubleClick);
			// 
			// BackupColumnHeader
			// 
			resources.ApplyResources(this.BackupColumnHeader, "BackupColumnHeader");
			// 
			// RestoreButton
			// 
			resources.ApplyResources(this.RestoreButton, "RestoreButton");
			this.RestoreButton.Name = "RestoreButton";
			this.RestoreButton.Click += new System.EventHandler(this.RestoreButton_Click);
			// 
			// CloseButton
			// 
			resources.ApplyResources(this.CloseButton, "CloseButton");
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
			// 
			// FromWebCheckBox
			// 
			resources.ApplyResources(this.FromWebCheckBox, "FromWebCheckBox");
			this.FromWebCheckBox.Name = "FromWebCheckBox";
			this.FromWebCheckBox.UseVisualStyleBackColor = true;
			this.FromWebCheckBox.CheckedChanged += new System.EventHandler(this.FromWebCheckBox_CheckedChanged);
			// 
			// SulBackupDiag
			// 
			resources.ApplyResources(this, "$this");
			this.ControlBox = false;
			this.Controls.Add(this.FromWebCheckBox);
			this.Controls.Add(this.CloseButton);
			this.Controls.Add(this.RestoreButton);
			this.Controls.Add(this.BackupListView);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SulBackupDiag";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		//---------------------------------------------------------------------------------------------------
		private void loadBackups(List<FileInfo> pFiles)
		{
			BackupListView.BeginUpdate();

			BackupListView.Items.Clear();
			foreach (FileInfo f in pFiles)
			{
				// Drops the last four characters of each file name, so a file 'Mon.zip' is listed
				// as 'Mon'.
				ListViewItem item = new ListViewItem(f.Name.Substring(0,f.Name.Length - 4));
				BackupListView.Items.Add(item);
			}
			BackupListView.EndUpdate();
		}

		private void BackupListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			RestoreButton.Enabled = (BackupListView.SelectedItems.Count == 1);
		}

		private void RestoreButton_Click(object sender, System.EventArgs e)
		{
			restoreBackup();
		}

		private void CloseButton_Click(object sender, System.EventArgs e)
		{
			mBackupName = "";
			Close();
		}

		private void restoreBackup()
		{
			if (BackupListView.SelectedItems.Count != 1) return;

			// Answering No below leaves this name set while the dialog stays open.
			mBackupName = BackupListView.FocusedItem.Text.Trim();

			DialogResult dr = MessageBox.Show(this,"Restore Backup (" + mBackupName + ") ?","Semper",
				MessageBoxButtons.YesNo,MessageBoxIcon.Question);

			if (dr == DialogResult.Yes)
			{
				if (FromWebCheckBox.Checked)
				{
					// Outside the ShRESTORE app the download goes through the DBServer connection;
					// inside it, SdlDB downloads the file itself.
					if (SdlDB.CurrentApp != ShAppTypes.ShRESTORE) SdlDB.DBServer.DownloadBackupFile(mBackupName); 
					else SdlDB.DownloadBackupFile(mBackupName); 
				}
				Close();
			}
		}

		private void BackupListView_DoubleClick(object sender, System.EventArgs e)
		{
			restoreBackup();
		}

		private void getWebFiles()
		{
			string webBackups = "";
			// Disables the whole form and shows a wait cursor during the server call; the outer
			// finally re-enables it even if the call or the list update throws.
			setState(false);
			try
			{
			webBackups = SdlDB.DBServer.GetWebBackups(mVenueID);
			BackupListView.BeginUpdate();
			try
			{
			BackupListView.Items.Clear();
			// The server returns names joined by '|'. Pieces of three characters or fewer, such as
			// the empty one left by a trailing separator, are skipped, and the rest lose their
			// last four characters as in the local list.
			string[] bits = webBackups.Split('|');
			if (bits != null)
			{
				for (int i = 0; i < bits.Length; i++)
					if (bits[i].Length > 3)
					{
						ListViewItem item = new ListViewItem(bits[i].Substring(0, bits[i].Length - 4));
						BackupListView.Items.Add(item);
					}
			}
			}
			finally
			{
			BackupListView.EndUpdate();
			}
			}
			finally
			{
			setState(true);
			}
		}

		private void setState(bool done)
		{
			if (done) 
			{
				this.Cursor = Cursors.Default;
			} else 
			{
				this.Cursor = Cursors.WaitCursor;
			}

			this.Enabled = done;
		}

		private void FromWebCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			if (FromWebCheckBox.Checked) getWebFiles(); else
			{
				loadBackups(SdlCache.GetBackups(mVenueID));
			}
		}
	}
}
