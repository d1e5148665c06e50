namespace MiraLor
{
    partial class SelectRateRuleForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.RateRuleListView = new System.Windows.Forms.ListView();
            this.Rules = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.CancelButton = new System.Windows.Forms.Button();
            this.OKButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // RateRuleListView
            // 
            this.RateRuleListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.RateRuleListView.CheckBoxes = true;
            this.RateRuleListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Rules});
            this.RateRuleListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.RateRuleListView.FullRowSelect = true;
            this.RateRuleListView.GridLines = true;
            this.RateRuleListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.RateRuleListView.HideSelection = false;
            this.RateRuleListView.Location = new System.Drawing.Point(12, 12);
            this.RateRuleListView.MaximumSize = new System.Drawing.Size(860, 314);
            this.RateRuleListView.MinimumSize = new System.Drawing.Size(860, 314);
            this.RateRuleListView.Name = "RateRuleListView";
            this.RateRuleListView.Size = new System.Drawing.Size(860, 314);
            this.RateRuleListView.TabIndex = 1;
            this.RateRuleListView.UseCompatibleStateImageBehavior = false;
            this.RateRuleListView.View = System.Windows.Forms.View.Details;
            this.RateRuleListView.SelectedIndexChanged += new System.EventHandler(this.RateRuleListView_SelectedIndexChanged);
            // 
            // Rules
            // 
            this.Rules.Width = 840;
            // 
            // CancelButton
            // 
            this.CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CancelButton.BackColor = System.Drawing.Color.SteelBlue;
            this.CancelButton.FlatAppearance.BorderSize = 0;
            this.CancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.CancelButton.ForeColor = System.Drawing.Color.White;
            this.CancelButton.Location = new System.Drawing.Point(449, 334);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(120, 63);
            this.CancelButton.TabIndex = 141;
            this.CancelButton.Text = "Close";
            this.CancelButton.UseVisualStyleBackColor = false;
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // OKButton
            // 
            this.OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OKButton.BackColor = System.Drawing.Color.SteelBlue;
            this.OKButton.FlatAppearance.BorderSize = 0;
            this.OKButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.OKButton.ForeColor = System.Drawing.Color.White;
            this.OKButton.Location = new System.Drawing.Point(323, 334);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(120, 63);
            this.OKButton.TabIndex = 142;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = false;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // SelectRateRuleForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.ClientSize = new System.Drawing.Size(892, 403);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.RateRuleListView);
            this.MaximumSize = new System.Drawing.Size(1000, 500);
            this.MinimumSize = new System.Drawing.Size(900, 400);
            this.Name = "SelectRateRuleForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "SelectRateRuleForm";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListView RateRuleListView;
        private System.Windows.Forms.Button CancelButton;
        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.ColumnHeader Rules;
    }
}
