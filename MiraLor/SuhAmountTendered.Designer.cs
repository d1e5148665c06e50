namespace MiraLor
{
    partial class SuhAmountTendered
    {
        private readonly System.ComponentModel.Container components = null;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhAmountTendered));
            this.panel1 = new Elegant.Ui.Panel();
            this.buttonClose = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.labelName = new Elegant.Ui.Label();
            this.textBoxPercentage = new System.Windows.Forms.TextBox();
            this.labelPercentage = new Elegant.Ui.Label();
            this.textBoxAmount = new System.Windows.Forms.TextBox();
            this.labelAmount = new Elegant.Ui.Label();
            this.sulKeyboardNumpad = new SharedUtils.SulKeyboard();
            this.GratuityLbl = new Elegant.Ui.Label();
            this.TipUsersComboBox = new System.Windows.Forms.ComboBox();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.buttonClose);
            this.panel1.Controls.Add(this.buttonOK);
            this.panel1.Controls.Add(this.textBoxName);
            this.panel1.Controls.Add(this.labelName);
            this.panel1.Controls.Add(this.textBoxPercentage);
            this.panel1.Controls.Add(this.labelPercentage);
            this.panel1.Controls.Add(this.textBoxAmount);
            this.panel1.Controls.Add(this.labelAmount);
            this.panel1.Controls.Add(this.sulKeyboardNumpad);
            this.panel1.Controls.Add(this.GratuityLbl);
            this.panel1.Controls.Add(this.TipUsersComboBox);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // buttonClose
            // 
            resources.ApplyResources(this.buttonClose, "buttonClose");
            this.buttonClose.BackColor = System.Drawing.Color.SteelBlue;
            this.buttonClose.FlatAppearance.BorderSize = 0;
            this.buttonClose.ForeColor = System.Drawing.Color.White;
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.UseVisualStyleBackColor = false;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.BackColor = System.Drawing.Color.SteelBlue;
            this.buttonOK.FlatAppearance.BorderSize = 0;
            this.buttonOK.ForeColor = System.Drawing.Color.White;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = false;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // textBoxName
            // 
            this.textBoxName.BackColor = System.Drawing.Color.SteelBlue;
            this.textBoxName.ForeColor = System.Drawing.Color.White;
            resources.ApplyResources(this.textBoxName, "textBoxName");
            this.textBoxName.Name = "textBoxName";
            // 
            // labelName
            // 
            resources.ApplyResources(this.labelName, "labelName");
            this.labelName.Name = "labelName";
            this.labelName.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBoxPercentage
            // 
            this.textBoxPercentage.BackColor = System.Drawing.Color.SteelBlue;
            this.textBoxPercentage.ForeColor = System.Drawing.Color.White;
            resources.ApplyResources(this.textBoxPercentage, "textBoxPercentage");
            this.textBoxPercentage.Name = "textBoxPercentage";
            this.textBoxPercentage.TextChanged += new System.EventHandler(this.textBoxPercentage_TextChanged);
            this.textBoxPercentage.Enter += new System.EventHandler(this.textBoxPercentage_Enter);
            // 
            // labelPercentage
            // 
            resources.ApplyResources(this.labelPercentage, "labelPercentage");
            this.labelPercentage.Name = "labelPercentage";
            this.labelPercentage.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBoxAmount
            // 
            this.textBoxAmount.BackColor = System.Drawing.Color.SteelBlue;
            this.textBoxAmount.ForeColor = System.Drawing.Color.White;
            resources.ApplyResources(this.textBoxAmount, "textBoxAmount");
            this.textBoxAmount.Name = "textBoxAmount";
            this.textBoxAmount.TextChanged += new System.EventHandler(this.textBoxAmount_TextChanged);
            this.textBoxAmount.Enter += new System.EventHandler(this.textBoxAmount_Enter);
            // 
            // labelAmount
            // 
            resources.ApplyResources(this.labelAmount, "labelAmount");
            this.labelAmount.Name = "labelAmount";
            this.labelAmount.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // sulKeyboardNumpad
            // 
            resources.ApplyResources(this.sulKeyboardNumpad, "sulKeyboardNumpad");
            this.sulKeyboardNumpad.ForeColor = System.Drawing.Color.White;
            this.sulKeyboardNumpad.Name = "sulKeyboardNumpad";
            this.sulKeyboardNumpad.TabStop = false;
            // 
            // SuhAmountTendered
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhAmountTendered";
            this.Load += new System.EventHandler(this.SuhAmountTendered_Load);
            // 
            // GratuityLbl
            // 
            resources.ApplyResources(this.GratuityLbl, "GratuityLbl");
            this.GratuityLbl.Name = "GratuityLbl";
            this.GratuityLbl.Text = "Allocated To :";
            this.GratuityLbl.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // TipUsersComboBox
            // 
            this.TipUsersComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.TipUsersComboBox, "TipUsersComboBox");
            this.TipUsersComboBox.Name = "TipUsersComboBox";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private Elegant.Ui.Panel panel1;
        private Elegant.Ui.Label labelAmount;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.TextBox textBoxAmount;
        private SharedUtils.SulKeyboard sulKeyboardNumpad;
        private System.Windows.Forms.TextBox textBoxPercentage;
        private Elegant.Ui.Label labelPercentage;
        private Elegant.Ui.Label labelName;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.Button buttonClose;
        private Elegant.Ui.Label GratuityLbl;
        private System.Windows.Forms.ComboBox TipUsersComboBox;
    }
}
