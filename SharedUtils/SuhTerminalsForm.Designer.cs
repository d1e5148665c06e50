namespace SharedUtils
{
    partial class SuhTerminalsForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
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
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhTerminalsForm));
            this.NameTextBox = new System.Windows.Forms.TextBox();
            this.NameLabel = new System.Windows.Forms.Label();
            this.CloseButton = new System.Windows.Forms.Button();
            this.AddButton = new System.Windows.Forms.Button();
            this.NumberTextBox = new System.Windows.Forms.TextBox();
            this.NumberLabel = new System.Windows.Forms.Label();
            this.TerminalsListView = new System.Windows.Forms.ListView();
            this.NameHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.NumberHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.RevenueGroupHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.TerminalGroupBox = new System.Windows.Forms.GroupBox();
            this.ChangeButton = new System.Windows.Forms.Button();
            this.Deletebutton = new System.Windows.Forms.Button();
            this.labelRevGroup = new System.Windows.Forms.Label();
            this.comboBoxRevGroup = new System.Windows.Forms.ComboBox();
            this.TerminalGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // NameTextBox
            // 
            resources.ApplyResources(this.NameTextBox, "NameTextBox");
            this.NameTextBox.Name = "NameTextBox";
            // 
            // NameLabel
            // 
            resources.ApplyResources(this.NameLabel, "NameLabel");
            this.NameLabel.Name = "NameLabel";
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // AddButton
            // 
            resources.ApplyResources(this.AddButton, "AddButton");
            this.AddButton.Name = "AddButton";
            this.AddButton.Click += new System.EventHandler(this.SaveButton_Click);
            // 
            // NumberTextBox
            // 
            resources.ApplyResources(this.NumberTextBox, "NumberTextBox");
            this.NumberTextBox.Name = "NumberTextBox";
            // 
            // NumberLabel
            // 
            resources.ApplyResources(this.NumberLabel, "NumberLabel");
            this.NumberLabel.Name = "NumberLabel";
            // 
            // TerminalsListView
            // 
            this.TerminalsListView.AllowColumnReorder = true;
            this.TerminalsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.NameHeader,
            this.NumberHeader,
            this.RevenueGroupHeader});
            resources.ApplyResources(this.TerminalsListView, "TerminalsListView");
            this.TerminalsListView.FullRowSelect = true;
            this.TerminalsListView.GridLines = true;
            this.TerminalsListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.TerminalsListView.MultiSelect = false;
            this.TerminalsListView.Name = "TerminalsListView";
            this.TerminalsListView.UseCompatibleStateImageBehavior = false;
            this.TerminalsListView.View = System.Windows.Forms.View.Details;
            this.TerminalsListView.SelectedIndexChanged += new System.EventHandler(this.TerminalsListView_SelectedIndexChanged);
            // 
            // NameHeader
            // 
            resources.ApplyResources(this.NameHeader, "NameHeader");
            // 
            // NumberHeader
            // 
            resources.ApplyResources(this.NumberHeader, "NumberHeader");
            // 
            // RevenueGroupHeader
            // 
            resources.ApplyResources(this.RevenueGroupHeader, "RevenueGroupHeader");
            // 
            // TerminalGroupBox
            // 
            resources.ApplyResources(this.TerminalGroupBox, "TerminalGroupBox");
            this.TerminalGroupBox.Controls.Add(this.ChangeButton);
            this.TerminalGroupBox.Controls.Add(this.TerminalsListView);
            this.TerminalGroupBox.Controls.Add(this.Deletebutton);
            this.TerminalGroupBox.Controls.Add(this.CloseButton);
            this.TerminalGroupBox.Name = "TerminalGroupBox";
            this.TerminalGroupBox.TabStop = false;
            // 
            // ChangeButton
            // 
            resources.ApplyResources(this.ChangeButton, "ChangeButton");
            this.ChangeButton.Name = "ChangeButton";
            this.ChangeButton.Click += new System.EventHandler(this.ChangeButton_Click);
            // 
            // Deletebutton
            // 
            resources.ApplyResources(this.Deletebutton, "Deletebutton");
            this.Deletebutton.Name = "Deletebutton";
            this.Deletebutton.Click += new System.EventHandler(this.Deletebutton_Click);
            // 
            // labelRevGroup
            // 
            resources.ApplyResources(this.labelRevGroup, "labelRevGroup");
            this.labelRevGroup.Name = "labelRevGroup";
            // 
            // comboBoxRevGroup
            // 
            this.comboBoxRevGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxRevGroup, "comboBoxRevGroup");
            this.comboBoxRevGroup.Name = "comboBoxRevGroup";
            // 
            // SuhTerminalsForm
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.comboBoxRevGroup);
            this.Controls.Add(this.labelRevGroup);
            this.Controls.Add(this.TerminalGroupBox);
            this.Controls.Add(this.NumberTextBox);
            this.Controls.Add(this.NumberLabel);
            this.Controls.Add(this.AddButton);
            this.Controls.Add(this.NameTextBox);
            this.Controls.Add(this.NameLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhTerminalsForm";
            this.TerminalGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private JalvaVel.LordaliaWCF.BrameviaTerminal mPosTerminal;
        private System.Windows.Forms.TextBox NameTextBox;
        private System.Windows.Forms.Label NameLabel;
        private System.Windows.Forms.TextBox NumberTextBox;
        private System.Windows.Forms.Label NumberLabel;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.ListView TerminalsListView;
        private System.Windows.Forms.ColumnHeader NameHeader;
        private System.Windows.Forms.ColumnHeader NumberHeader;
        private System.Windows.Forms.GroupBox TerminalGroupBox;
        private System.Windows.Forms.Button AddButton;
        private System.Windows.Forms.Button Deletebutton;
        private System.Windows.Forms.ColumnHeader RevenueGroupHeader;
        private System.Windows.Forms.Label labelRevGroup;
        private System.Windows.Forms.ComboBox comboBoxRevGroup;
        private System.Windows.Forms.Button ChangeButton;

    }
}
