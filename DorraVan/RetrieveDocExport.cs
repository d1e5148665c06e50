/*
 * Downloads one document over FTP into a local Temp folder and stores its bytes as an attachment
 * on a reservation. The constructor copies the reservation and the prefilled name and host into
 * the form. The Retrieve handler builds the FTP address and the local path from the two text
 * boxes, downloads the file, reads it back, fills an attachment record, saves it and logs an
 * activity on success. Any exception in those steps is caught and shown as a warning.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using System.IO;
using JalvaVel.LordaliaWCF;

namespace DorraVan
{
    /// <summary>
    /// Dialog that downloads one document from an FTP host and saves it as an attachment on the
    /// given reservation. Host and name are prefilled but can be edited before retrieving.
    /// </summary>
    public class RetrieveDocExport : FormTemplate
    {
        private Button buttonRetrieve;
        private Button buttonClose;
        private Label label1;
        private TextBox textBoxHost;
        /// <summary>
        /// Set once by the constructor and read by the Retrieve handler, which uses its ProductID
        /// for the local folder and its ReservationID for the attachment and the activity entry, so
        /// it must not be null when Retrieve is clicked.
        /// </summary>
        private BrameviaReservation mRes = null;
        private Label labelName;
        private TextBox textBoxDocName;

        /// <param name="pFinalDocName"></param>
        /// <param name="pHost"></param>
        /// <param name="pRes"></param>
        public RetrieveDocExport(string pFinalDocName, string pHost, BrameviaReservation pRes)
        {
            // InitializeComponent must run first, because it creates the text boxes that the
            // following lines fill.
            InitializeComponent();
            mRes = pRes;
            textBoxDocName.Text = pFinalDocName;
            textBoxHost.Text = pHost;
        }
        /// <summary>
        /// handles the retrieve button click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonRetrieve_Click(object sender, EventArgs e)
        {
            try
            {
                // The client carries the fixed credentials set below and is used for a single
                // download; the ftp scheme of the URL built next selects the FTP transfer.
                System.Net.WebClient request = new System.Net.WebClient();
                request.Credentials = new System.Net.NetworkCredential("<ftp-user>", "<ftp-password>");
                // The file lands in the Temp folder of the reservation product's report path under
                // the typed name. A later download with the same name overwrites it.
                string pathString = SdlCache.GetReportPath(mRes.ProductID) + "Temp" + Path.DirectorySeparatorChar + textBoxDocName.Text;
                Uri ftpUrl = new Uri(string.Format("ftp://{0}/{1}",
                                        textBoxHost.Text,
                                        textBoxDocName.Text));
                //Is the file already there?

                if (!File.Exists(pathString)) File.Create(pathString).Dispose();
                // DownloadFile writes to the local path, replacing the empty placeholder if one
                // was just created. A failed transfer throws here, so no attachment is built or
                // saved.
                request.DownloadFile(ftpUrl, pathString);

                // The attachment object to fill comes from LoadAttachment(-1), and its ID is set
                // to -1 again below before SaveAttachment is called.
                SdlAttachment att = SdlDB.DBServer.LoadAttachment(-1);
                // The file is opened read-only only after the download has returned, so the bytes
                // read are the downloaded content.
                FileStream fS = new FileStream(pathString, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fS);

                // The whole file is read into memory. The int cast limits it to sizes under 2 GB.
                att.FileData = br.ReadBytes((int)fS.Length);
                att.FileDataLength = (int)fS.Length;
                att.FileName = textBoxDocName.Text;
                // Closing the reader also closes the underlying file stream.
                br.Close();

                att.AttachmentID = -1;
                att.ReservationID = mRes.ReservationID;
                att.DateCreated = DateTime.Now;
                att.UserID = SdlCache.ActiveUser.UserID;
                // SaveAttachment takes the attachment by ref, and its boolean result decides
                // whether the success or the warning message is shown.
                if (SdlDB.DBServer.SaveAttachment(ref att))
                {
                    SdlDB.DBServer.AddActivity("User added an attachment to a reservation",
                                            JalvaVel.LordaliaWCF.Enums.ActivityCategory.Reservation,
                                            mRes.ReservationID,
                                            SdlCache.ActiveUserID);
                    MessageBox.Show(this, "Document was successfully attached to reservation (Folio " +
                                                                                                mRes.ReservationID + ")",
                                        "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    // On a failed save the downloaded file stays in Temp, and its path is shown.
                    MessageBox.Show(this, "Could not attach document to reservation !\n\n" +
                                        "The document was saved at: " + pathString,
                                        "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }



                // The dialog closes after any save attempt. Only an exception keeps it open, so
                // host or name can be changed and retried.
                this.Close();


            }
            catch (Exception ex)
            {
                // The message joins the outer exception text with the inner one when there is one,
                // separated by blank lines.
                MessageBox.Show(this, "Could not retrieve exported document from device !\n\n" + ex.Message +
                                                                (ex.InnerException == null ? "" : "\n\n" + ex.InnerException.Message),
                    "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        /// <summary>
        /// handles the close button click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonClose_Click(object sender, EventArgs e)
        {
            // Closes without downloading or saving anything.
            this.Close();
        }
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only when Dispose is called explicitly and the container was
            // created; base.Dispose then releases the form and its controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components = null;
        private void InitializeComponent()
        {
            this.buttonRetrieve = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxHost = new System.Windows.Forms.TextBox();
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxDocName = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // buttonRetrieve
            // 
            this.buttonRetrieve.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonRetrieve.Location = new System.Drawing.Point(104, 67);
            this.buttonRetrieve.Name = "buttonRetrieve";
            this.buttonRetrieve.Size = new System.Drawing.Size(75, 23);
            this.buttonRetrieve.TabIndex = 2;
            this.buttonRetrieve.Text = "Retrieve";
            this.buttonRetrieve.UseVisualStyleBackColor = true;
            this.buttonRetrieve.Click += new System.EventHandler(this.buttonRetrieve_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.Location = new System.Drawing.Point(185, 67);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.TabIndex = 3;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label1.Location = new System.Drawing.Point(67, 44);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(35, 13);
            this.label1.TabIndex = 14;
            this.label1.Text = "Host :";
            // 
            // textBoxHost
            // 
            this.textBoxHost.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxHost.Location = new System.Drawing.Point(108, 41);
            this.textBoxHost.Name = "textBoxHost";
            this.textBoxHost.Size = new System.Drawing.Size(150, 20);
            this.textBoxHost.TabIndex = 13;
            // 
            // labelName
            // 
            this.labelName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.labelName.AutoSize = true;
            this.labelName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelName.Location = new System.Drawing.Point(9, 18);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(93, 13);
            this.labelName.TabIndex = 16;
            this.labelName.Text = "Document Name :";
            // 
            // textBoxDocName
            // 
            this.textBoxDocName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxDocName.Location = new System.Drawing.Point(108, 15);
            this.textBoxDocName.Name = "textBoxDocName";
            this.textBoxDocName.Size = new System.Drawing.Size(150, 20);
            this.textBoxDocName.TabIndex = 15;
            // 
            // RetrieveDocExport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(272, 102);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.textBoxDocName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBoxHost);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonRetrieve);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "RetrieveDocExport";
            this.ShowInTaskbar = true;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Retrieve Exported Document";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
