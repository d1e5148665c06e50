namespace MiraLor
{
    partial class SuhSplitTable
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

        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle11 = new System.Windows.Forms.DataGridViewCellStyle();
            this.panel1 = new Elegant.Ui.Panel();
            this.ButtonCancel = new System.Windows.Forms.Button();
            this.ToLabel = new Elegant.Ui.Label();
            this.ToDataGridView = new System.Windows.Forms.DataGridView();
            this.TransactionIdToHdr = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ProductIdToHdr = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ModifierTranIdToHdr = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SelectToHdr = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ProductsToHdr = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.QtyToHdr = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UnitToHdr = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TotalToHdr = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FromLabel = new Elegant.Ui.Label();
            this.FromDataGridView = new System.Windows.Forms.DataGridView();
            this.TransactionIdFromHdr = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ProductIdFromHdr = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ModifierTranIdFromHdr = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ProductsFromHdr = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.QtyFromHdr = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UnitFromHdr = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TotalFromHdr = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SplitQtyHdr = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SaveButton = new System.Windows.Forms.Button();
            this.SplitButton = new System.Windows.Forms.Button();
            this.ReverseButton = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ToDataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.FromDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.panel1.Controls.Add(this.ButtonCancel);
            this.panel1.Controls.Add(this.ToLabel);
            this.panel1.Controls.Add(this.ToDataGridView);
            this.panel1.Controls.Add(this.FromLabel);
            this.panel1.Controls.Add(this.FromDataGridView);
            this.panel1.Controls.Add(this.SaveButton);
            this.panel1.Controls.Add(this.SplitButton);
            this.panel1.Controls.Add(this.ReverseButton);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(840, 450);
            this.panel1.TabIndex = 67;
            this.panel1.Text = "panel1";
            // 
            // ButtonCancel
            // 
            this.ButtonCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.ButtonCancel.BackColor = System.Drawing.Color.SteelBlue;
            this.ButtonCancel.FlatAppearance.BorderSize = 0;
            this.ButtonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ButtonCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.ButtonCancel.ForeColor = System.Drawing.Color.White;
            this.ButtonCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ButtonCancel.Location = new System.Drawing.Point(758, 388);
            this.ButtonCancel.Name = "ButtonCancel";
            this.ButtonCancel.Size = new System.Drawing.Size(70, 50);
            this.ButtonCancel.TabIndex = 82;
            this.ButtonCancel.Text = "Cancel";
            this.ButtonCancel.UseVisualStyleBackColor = false;
            this.ButtonCancel.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // ToLabel
            // 
            this.ToLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.ToLabel.Location = new System.Drawing.Point(453, 9);
            this.ToLabel.Name = "ToLabel";
            this.ToLabel.Size = new System.Drawing.Size(374, 20);
            this.ToLabel.TabIndex = 81;
            this.ToLabel.Text = "To  : ";
            this.ToLabel.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ToDataGridView
            // 
            this.ToDataGridView.AllowUserToAddRows = false;
            this.ToDataGridView.AllowUserToDeleteRows = false;
            this.ToDataGridView.AllowUserToResizeColumns = false;
            this.ToDataGridView.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.ToDataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.ToDataGridView.ColumnHeadersHeight = 32;
            this.ToDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.ToDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.TransactionIdToHdr,
            this.ProductIdToHdr,
            this.ModifierTranIdToHdr,
            this.SelectToHdr,
            this.ProductsToHdr,
            this.QtyToHdr,
            this.UnitToHdr,
            this.TotalToHdr});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.ToDataGridView.DefaultCellStyle = dataGridViewCellStyle2;
            this.ToDataGridView.Location = new System.Drawing.Point(453, 40);
            this.ToDataGridView.Name = "ToDataGridView";
            this.ToDataGridView.RowHeadersVisible = false;
            this.ToDataGridView.Size = new System.Drawing.Size(374, 344);
            this.ToDataGridView.TabIndex = 80;
            // 
            // TransactionIdToHdr
            // 
            this.TransactionIdToHdr.Frozen = true;
            this.TransactionIdToHdr.HeaderText = "TransactionId";
            this.TransactionIdToHdr.Name = "TransactionIdToHdr";
            this.TransactionIdToHdr.ReadOnly = true;
            this.TransactionIdToHdr.Visible = false;
            // 
            // ProductIdToHdr
            // 
            this.ProductIdToHdr.Frozen = true;
            this.ProductIdToHdr.HeaderText = "ProductId";
            this.ProductIdToHdr.Name = "ProductIdToHdr";
            this.ProductIdToHdr.ReadOnly = true;
            this.ProductIdToHdr.Visible = false;
            // 
            // ModifierTranIdToHdr
            // 
            this.ModifierTranIdToHdr.Frozen = true;
            this.ModifierTranIdToHdr.HeaderText = "ModifierTranIdToHdr";
            this.ModifierTranIdToHdr.Name = "ModifierTranIdToHdr";
            this.ModifierTranIdToHdr.ReadOnly = true;
            this.ModifierTranIdToHdr.Visible = false;
            // 
            // SelectToHdr
            // 
            this.SelectToHdr.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.SelectToHdr.Frozen = true;
            this.SelectToHdr.HeaderText = "";
            this.SelectToHdr.Name = "SelectToHdr";
            this.SelectToHdr.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.SelectToHdr.Width = 30;
            // 
            // ProductsToHdr
            // 
            this.ProductsToHdr.HeaderText = "Products";
            this.ProductsToHdr.Name = "ProductsToHdr";
            this.ProductsToHdr.ReadOnly = true;
            this.ProductsToHdr.Width = 130;
            // 
            // QtyToHdr
            // 
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle3.NullValue = "0";
            this.QtyToHdr.DefaultCellStyle = dataGridViewCellStyle3;
            this.QtyToHdr.HeaderText = "Qty";
            this.QtyToHdr.Name = "QtyToHdr";
            this.QtyToHdr.ReadOnly = true;
            this.QtyToHdr.Width = 50;
            // 
            // UnitToHdr
            // 
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle4.Format = "N2";
            dataGridViewCellStyle4.NullValue = "0";
            this.UnitToHdr.DefaultCellStyle = dataGridViewCellStyle4;
            this.UnitToHdr.HeaderText = "Unit";
            this.UnitToHdr.Name = "UnitToHdr";
            this.UnitToHdr.ReadOnly = true;
            this.UnitToHdr.Width = 60;
            // 
            // TotalToHdr
            // 
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle5.Format = "N2";
            dataGridViewCellStyle5.NullValue = "0";
            this.TotalToHdr.DefaultCellStyle = dataGridViewCellStyle5;
            this.TotalToHdr.HeaderText = "Total";
            this.TotalToHdr.Name = "TotalToHdr";
            this.TotalToHdr.ReadOnly = true;
            this.TotalToHdr.Width = 80;
            // 
            // FromLabel
            // 
            this.FromLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.FromLabel.Location = new System.Drawing.Point(12, 9);
            this.FromLabel.Name = "FromLabel";
            this.FromLabel.Size = new System.Drawing.Size(435, 20);
            this.FromLabel.TabIndex = 79;
            this.FromLabel.Text = "From : ";
            this.FromLabel.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // FromDataGridView
            // 
            this.FromDataGridView.AllowUserToAddRows = false;
            this.FromDataGridView.AllowUserToDeleteRows = false;
            this.FromDataGridView.AllowUserToResizeColumns = false;
            this.FromDataGridView.AllowUserToResizeRows = false;
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle6.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle6.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.FromDataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle6;
            this.FromDataGridView.ColumnHeadersHeight = 32;
            this.FromDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.FromDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.TransactionIdFromHdr,
            this.ProductIdFromHdr,
            this.ModifierTranIdFromHdr,
            this.ProductsFromHdr,
            this.QtyFromHdr,
            this.UnitFromHdr,
            this.TotalFromHdr,
            this.SplitQtyHdr});
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle7.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle7.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle7.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle7.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle7.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle7.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.FromDataGridView.DefaultCellStyle = dataGridViewCellStyle7;
            this.FromDataGridView.Location = new System.Drawing.Point(12, 40);
            this.FromDataGridView.Name = "FromDataGridView";
            this.FromDataGridView.RowHeadersVisible = false;
            this.FromDataGridView.Size = new System.Drawing.Size(435, 344);
            this.FromDataGridView.TabIndex = 69;
            this.FromDataGridView.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.FromDataGridView_CellClick);
            // 
            // TransactionIdFromHdr
            // 
            this.TransactionIdFromHdr.Frozen = true;
            this.TransactionIdFromHdr.HeaderText = "TransactionId";
            this.TransactionIdFromHdr.Name = "TransactionIdFromHdr";
            this.TransactionIdFromHdr.ReadOnly = true;
            this.TransactionIdFromHdr.Visible = false;
            // 
            // ProductIdFromHdr
            // 
            this.ProductIdFromHdr.Frozen = true;
            this.ProductIdFromHdr.HeaderText = "ProductId";
            this.ProductIdFromHdr.Name = "ProductIdFromHdr";
            this.ProductIdFromHdr.ReadOnly = true;
            this.ProductIdFromHdr.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ProductIdFromHdr.Visible = false;
            // 
            // ModifierTranIdFromHdr
            // 
            this.ModifierTranIdFromHdr.Frozen = true;
            this.ModifierTranIdFromHdr.HeaderText = "ModifierTranId";
            this.ModifierTranIdFromHdr.Name = "ModifierTranIdFromHdr";
            this.ModifierTranIdFromHdr.ReadOnly = true;
            this.ModifierTranIdFromHdr.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ModifierTranIdFromHdr.Visible = false;
            // 
            // ProductsFromHdr
            // 
            this.ProductsFromHdr.HeaderText = "Products";
            this.ProductsFromHdr.Name = "ProductsFromHdr";
            this.ProductsFromHdr.ReadOnly = true;
            this.ProductsFromHdr.Width = 130;
            // 
            // QtyFromHdr
            // 
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.QtyFromHdr.DefaultCellStyle = dataGridViewCellStyle8;
            this.QtyFromHdr.HeaderText = "Qty";
            this.QtyFromHdr.Name = "QtyFromHdr";
            this.QtyFromHdr.ReadOnly = true;
            this.QtyFromHdr.Width = 50;
            // 
            // UnitFromHdr
            // 
            dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle9.Format = "N2";
            dataGridViewCellStyle9.NullValue = "0";
            this.UnitFromHdr.DefaultCellStyle = dataGridViewCellStyle9;
            this.UnitFromHdr.HeaderText = "Unit";
            this.UnitFromHdr.Name = "UnitFromHdr";
            this.UnitFromHdr.ReadOnly = true;
            this.UnitFromHdr.Width = 60;
            // 
            // TotalFromHdr
            // 
            dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle10.Format = "N2";
            dataGridViewCellStyle10.NullValue = "0";
            this.TotalFromHdr.DefaultCellStyle = dataGridViewCellStyle10;
            this.TotalFromHdr.HeaderText = "Total";
            this.TotalFromHdr.Name = "TotalFromHdr";
            this.TotalFromHdr.ReadOnly = true;
            this.TotalFromHdr.Width = 80;
            // 
            // SplitQtyHdr
            // 
            dataGridViewCellStyle11.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.SplitQtyHdr.DefaultCellStyle = dataGridViewCellStyle11;
            this.SplitQtyHdr.HeaderText = "Split Qty";
            this.SplitQtyHdr.Name = "SplitQtyHdr";
            this.SplitQtyHdr.ReadOnly = true;
            this.SplitQtyHdr.Width = 90;
            // 
            // SaveButton
            // 
            this.SaveButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.SaveButton.BackColor = System.Drawing.Color.SteelBlue;
            this.SaveButton.FlatAppearance.BorderSize = 0;
            this.SaveButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.SaveButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.SaveButton.ForeColor = System.Drawing.Color.White;
            this.SaveButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.SaveButton.Location = new System.Drawing.Point(682, 388);
            this.SaveButton.Name = "SaveButton";
            this.SaveButton.Size = new System.Drawing.Size(70, 50);
            this.SaveButton.TabIndex = 68;
            this.SaveButton.Text = "Save";
            this.SaveButton.UseVisualStyleBackColor = false;
            this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);
            // 
            // SplitButton
            // 
            this.SplitButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.SplitButton.BackColor = System.Drawing.Color.SteelBlue;
            this.SplitButton.FlatAppearance.BorderSize = 0;
            this.SplitButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.SplitButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.SplitButton.ForeColor = System.Drawing.Color.White;
            this.SplitButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.SplitButton.Location = new System.Drawing.Point(12, 388);
            this.SplitButton.Name = "SplitButton";
            this.SplitButton.Size = new System.Drawing.Size(70, 50);
            this.SplitButton.TabIndex = 65;
            this.SplitButton.Text = "Split";
            this.SplitButton.UseVisualStyleBackColor = false;
            this.SplitButton.Click += new System.EventHandler(this.SplitButton_Click);
            // 
            // ReverseButton
            // 
            this.ReverseButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.ReverseButton.BackColor = System.Drawing.Color.SteelBlue;
            this.ReverseButton.FlatAppearance.BorderSize = 0;
            this.ReverseButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ReverseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.ReverseButton.ForeColor = System.Drawing.Color.White;
            this.ReverseButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ReverseButton.Location = new System.Drawing.Point(453, 388);
            this.ReverseButton.Name = "ReverseButton";
            this.ReverseButton.Size = new System.Drawing.Size(77, 50);
            this.ReverseButton.TabIndex = 64;
            this.ReverseButton.Text = "Reverse";
            this.ReverseButton.UseVisualStyleBackColor = false;
            this.ReverseButton.Click += new System.EventHandler(this.ReverseButton_Click);
            // 
            // SuhSplitTable
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(840, 450);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(846, 479);
            this.MinimizeBox = false;
            this.Name = "SuhSplitTable";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Split Table";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ToDataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.FromDataGridView)).EndInit();
            this.ResumeLayout(false);
        }

        private Elegant.Ui.Panel panel1;
        private System.Windows.Forms.Button SplitButton;
        private System.Windows.Forms.Button ReverseButton;
        private System.Windows.Forms.Button SaveButton;
        private System.Windows.Forms.DataGridView FromDataGridView;
        private Elegant.Ui.Label FromLabel;
        private System.Windows.Forms.DataGridView ToDataGridView;
        private Elegant.Ui.Label ToLabel;
        private System.Windows.Forms.Button ButtonCancel;
        private System.Windows.Forms.DataGridViewTextBoxColumn TransactionIdToHdr;
        private System.Windows.Forms.DataGridViewTextBoxColumn ProductIdToHdr;
        private System.Windows.Forms.DataGridViewTextBoxColumn ModifierTranIdToHdr;
        private System.Windows.Forms.DataGridViewCheckBoxColumn SelectToHdr;
        private System.Windows.Forms.DataGridViewTextBoxColumn ProductsToHdr;
        private System.Windows.Forms.DataGridViewTextBoxColumn QtyToHdr;
        private System.Windows.Forms.DataGridViewTextBoxColumn UnitToHdr;
        private System.Windows.Forms.DataGridViewTextBoxColumn TotalToHdr;
        private System.Windows.Forms.DataGridViewTextBoxColumn TransactionIdFromHdr;
        private System.Windows.Forms.DataGridViewTextBoxColumn ProductIdFromHdr;
        private System.Windows.Forms.DataGridViewTextBoxColumn ModifierTranIdFromHdr;
        private System.Windows.Forms.DataGridViewTextBoxColumn ProductsFromHdr;
        private System.Windows.Forms.DataGridViewTextBoxColumn QtyFromHdr;
        private System.Windows.Forms.DataGridViewTextBoxColumn UnitFromHdr;
        private System.Windows.Forms.DataGridViewTextBoxColumn TotalFromHdr;
        private System.Windows.Forms.DataGridViewTextBoxColumn SplitQtyHdr;
    }
}
