namespace MiraLor
{
    partial class ProductSwopScreen1
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.hdrRTran = new System.Windows.Forms.ColumnHeader();
            this.ResTranListView = new System.Windows.Forms.ListView();
            this.PosTranListView = new System.Windows.Forms.ListView();
            this.hdrPTran = new System.Windows.Forms.ColumnHeader();
            this.hdrReplaceResTran = new System.Windows.Forms.ColumnHeader();
            this.SwopBtn = new System.Windows.Forms.Button();
            this.ProcessBtn = new System.Windows.Forms.Button();
            this.SwopBackBtn = new System.Windows.Forms.Button();
            this.CloseBtn = new System.Windows.Forms.Button();
            this.instructionsLbl = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // hdrRTran
            // 
            this.hdrRTran.Text = "Reservation System";
            this.hdrRTran.Width = 229;
            // 
            // ResTranListView
            // 
            this.ResTranListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.hdrRTran});
            this.ResTranListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ResTranListView.FullRowSelect = true;
            this.ResTranListView.GridLines = true;
            this.ResTranListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.ResTranListView.Location = new System.Drawing.Point(12, 45);
            this.ResTranListView.MultiSelect = false;
            this.ResTranListView.Name = "ResTranListView";
            this.ResTranListView.Size = new System.Drawing.Size(235, 535);
            this.ResTranListView.TabIndex = 2;
            this.ResTranListView.UseCompatibleStateImageBehavior = false;
            this.ResTranListView.View = System.Windows.Forms.View.Details;
            // 
            // PosTranListView
            // 
            this.PosTranListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.hdrPTran,
            this.hdrReplaceResTran});
            this.PosTranListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.PosTranListView.FullRowSelect = true;
            this.PosTranListView.GridLines = true;
            this.PosTranListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.PosTranListView.Location = new System.Drawing.Point(382, 45);
            this.PosTranListView.MultiSelect = false;
            this.PosTranListView.Name = "PosTranListView";
            this.PosTranListView.Size = new System.Drawing.Size(352, 535);
            this.PosTranListView.TabIndex = 3;
            this.PosTranListView.UseCompatibleStateImageBehavior = false;
            this.PosTranListView.View = System.Windows.Forms.View.Details;
            // 
            // hdrPTran
            // 
            this.hdrPTran.Text = "POS System";
            this.hdrPTran.Width = 180;
            // 
            // hdrReplaceResTran
            // 
            this.hdrReplaceResTran.Text = "Reservation System";
            this.hdrReplaceResTran.Width = 165;
            // 
            // SwopBtn
            // 
            this.SwopBtn.BackColor = System.Drawing.Color.SteelBlue;
            this.SwopBtn.FlatAppearance.BorderSize = 0;
            this.SwopBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.SwopBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SwopBtn.ForeColor = System.Drawing.Color.White;
            this.SwopBtn.Location = new System.Drawing.Point(253, 241);
            this.SwopBtn.Name = "SwopBtn";
            this.SwopBtn.Size = new System.Drawing.Size(123, 52);
            this.SwopBtn.TabIndex = 4;
            this.SwopBtn.Text = "Swop >>";
            this.SwopBtn.UseVisualStyleBackColor = false;
            this.SwopBtn.Click += new System.EventHandler(this.SwopBtn_Click);
            // 
            // ProcessBtn
            // 
            this.ProcessBtn.BackColor = System.Drawing.Color.SteelBlue;
            this.ProcessBtn.FlatAppearance.BorderSize = 0;
            this.ProcessBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ProcessBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ProcessBtn.ForeColor = System.Drawing.Color.White;
            this.ProcessBtn.Location = new System.Drawing.Point(611, 586);
            this.ProcessBtn.Name = "ProcessBtn";
            this.ProcessBtn.Size = new System.Drawing.Size(123, 38);
            this.ProcessBtn.TabIndex = 5;
            this.ProcessBtn.Text = "Process";
            this.ProcessBtn.UseVisualStyleBackColor = false;
            this.ProcessBtn.Click += new System.EventHandler(this.ProcessBtn_Click);
            // 
            // SwopBackBtn
            // 
            this.SwopBackBtn.BackColor = System.Drawing.Color.SteelBlue;
            this.SwopBackBtn.FlatAppearance.BorderSize = 0;
            this.SwopBackBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.SwopBackBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SwopBackBtn.ForeColor = System.Drawing.Color.White;
            this.SwopBackBtn.Location = new System.Drawing.Point(253, 299);
            this.SwopBackBtn.Name = "SwopBackBtn";
            this.SwopBackBtn.Size = new System.Drawing.Size(123, 52);
            this.SwopBackBtn.TabIndex = 6;
            this.SwopBackBtn.Text = "<< Swop";
            this.SwopBackBtn.UseVisualStyleBackColor = false;
            this.SwopBackBtn.Click += new System.EventHandler(this.SwopBackBtn_Click);
            // 
            // CloseBtn
            // 
            this.CloseBtn.BackColor = System.Drawing.Color.SteelBlue;
            this.CloseBtn.FlatAppearance.BorderSize = 0;
            this.CloseBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.CloseBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CloseBtn.ForeColor = System.Drawing.Color.White;
            this.CloseBtn.Location = new System.Drawing.Point(482, 586);
            this.CloseBtn.Name = "CloseBtn";
            this.CloseBtn.Size = new System.Drawing.Size(123, 38);
            this.CloseBtn.TabIndex = 7;
            this.CloseBtn.Text = "Close";
            this.CloseBtn.UseVisualStyleBackColor = false;
            this.CloseBtn.Click += new System.EventHandler(this.CloseBtn_Click);
            // 
            // instructionsLbl
            // 
            this.instructionsLbl.AutoSize = true;
            this.instructionsLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.instructionsLbl.Location = new System.Drawing.Point(12, 9);
            this.instructionsLbl.Name = "instructionsLbl";
            this.instructionsLbl.Size = new System.Drawing.Size(518, 20);
            this.instructionsLbl.TabIndex = 8;
            this.instructionsLbl.Text = "Match the reservation product to the one sold in POS - then select swop.";
            // 
            // ProductSwopScreen1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.ClientSize = new System.Drawing.Size(758, 643);
            this.Controls.Add(this.instructionsLbl);
            this.Controls.Add(this.CloseBtn);
            this.Controls.Add(this.SwopBackBtn);
            this.Controls.Add(this.ProcessBtn);
            this.Controls.Add(this.SwopBtn);
            this.Controls.Add(this.PosTranListView);
            this.Controls.Add(this.ResTranListView);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(766, 674);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(766, 674);
            this.Name = "ProductSwopScreen1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Swop Transactions";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ColumnHeader hdrRTran;
        private System.Windows.Forms.ListView ResTranListView;
        private System.Windows.Forms.ListView PosTranListView;
        private System.Windows.Forms.ColumnHeader hdrPTran;
        private System.Windows.Forms.ColumnHeader hdrReplaceResTran;
        private System.Windows.Forms.Button SwopBtn;
        private System.Windows.Forms.Button ProcessBtn;
        private System.Windows.Forms.Button SwopBackBtn;
        private System.Windows.Forms.Button CloseBtn;
        private System.Windows.Forms.Label instructionsLbl;
    }
}
