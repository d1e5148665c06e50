/*
 * Shows the shared global message from LANBERIX in an editable box and writes edits back when
 * Update is pressed. The constructor fills the box once the designer code has built the controls,
 * and Close only closes the dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using static IXVIZO.Classes.Base;

namespace IXVIZO.Forms {
    public class GlobalMessageForm : Back {

        private IContainer components;
        private RichTextBox textBoxUpdateGlobalMessage;
        private Button buttonUpdateGlobalMessage;
        private Button closeButton;

        public GlobalMessageForm() {
            // Must run first, because it creates the text box that the next lines fill.
            InitializeComponent();
            this.DoubleBuffered = true;
            // Read once here; later changes by others show only after a failed save.
            textBoxUpdateGlobalMessage.Text = LANBERIX.GetGlobalMessage();
        }

        private void buttonUpdateGlobalMessage_Click(object sender, EventArgs e) {

            // Only the trimmed text is saved; on success the box keeps the untrimmed text.
            if (LANBERIX.UpdateGlobalMessage(textBoxUpdateGlobalMessage.Text.Trim()))
                MessageBox.Show(this, "Message updated successfully !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Information);
            else {

                // On failure the box is reset to the stored text, so the unsaved edit is lost and
                // the box shows what users see.
                textBoxUpdateGlobalMessage.Text = LANBERIX.GetGlobalMessage();
                MessageBox.Show(this, "Could not update message !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

        }

        private void closeButton_Click(object sender, EventArgs e) {
            this.Close();
        }

        /// <summary>
        /// The designer container is released only on an explicit dispose, not from the finalizer;
        /// the base form then disposes its controls.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The text box is anchored on all sides and the buttons bottom-right, so their margins
        /// hold if the client size changes.
        /// </summary>
        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(GlobalMessageForm));
            this.textBoxUpdateGlobalMessage = new RichTextBox();
            this.buttonUpdateGlobalMessage = new Button();
            this.closeButton = new Button();
            this.SuspendLayout();
            // 
            // textBoxUpdateGlobalMessage
            // 
            this.textBoxUpdateGlobalMessage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxUpdateGlobalMessage.Location = new Point(7, 7);
            this.textBoxUpdateGlobalMessage.Name = "textBoxUpdateGlobalMessage";
            this.textBoxUpdateGlobalMessage.Size = new Size(338, 219);
            this.textBoxUpdateGlobalMessage.TabIndex = 39;
            this.textBoxUpdateGlobalMessage.Text = "";
            // 
            // buttonUpdateGlobalMessage
            // 
            this.buttonUpdateGlobalMessage.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonUpdateGlobalMessage.ForeColor = Color.Black;
            this.buttonUpdateGlobalMessage.Location = new Point(179, 233);
            this.buttonUpdateGlobalMessage.Name = "buttonUpdateGlobalMessage";
            this.buttonUpdateGlobalMessage.Size = new Size(80, 25);
            this.buttonUpdateGlobalMessage.TabIndex = 40;
            this.buttonUpdateGlobalMessage.Text = "Update ";
            this.buttonUpdateGlobalMessage.UseVisualStyleBackColor = true;
            this.buttonUpdateGlobalMessage.Click += new EventHandler(this.buttonUpdateGlobalMessage_Click);
            // 
            // closeButton
            // 
            this.closeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.closeButton.ForeColor = Color.Black;
            this.closeButton.Location = new Point(265, 233);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new Size(80, 25);
            this.closeButton.TabIndex = 41;
            this.closeButton.Text = "Close";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new EventHandler(this.closeButton_Click);
            // 
            // GlobalMessageForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(353, 270);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.buttonUpdateGlobalMessage);
            this.Controls.Add(this.textBoxUpdateGlobalMessage);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MinimizeBox = false;
            this.Name = "GlobalMessageForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Global Message";
            this.ResumeLayout(false);
        }

    }
}
