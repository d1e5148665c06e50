using System;
using System.Windows.Forms;
using JalvaVel;
namespace SulUtils
{
    partial class ManageRecipes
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
            this.CloseButton = new System.Windows.Forms.Button();
            this.RecipeTreeView = new System.Windows.Forms.TreeView();
            this.RecipeCostingButton = new System.Windows.Forms.Button();
            this.labelSearchRecipes = new System.Windows.Forms.Label();
            this.RecipesSearchBox = new System.Windows.Forms.TextBox();
            this.NewRecipe_Button = new System.Windows.Forms.Button();
            this.ChangeRecipe_Button = new System.Windows.Forms.Button();
            this.RemoveRecipe_Button = new System.Windows.Forms.Button();
            this.ReCalcAll_Button = new System.Windows.Forms.Button();
            this.SearchButton = new System.Windows.Forms.Button();
            this.ClearButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // CloseButton
            // 
            this.CloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CloseButton.Location = new System.Drawing.Point(320, 559);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(80, 25);
            this.CloseButton.TabIndex = 8;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // RecipeTreeView
            // 
            this.RecipeTreeView.HideSelection = false;
            this.RecipeTreeView.Location = new System.Drawing.Point(12, 81);
            this.RecipeTreeView.Name = "RecipeTreeView";
            this.RecipeTreeView.Size = new System.Drawing.Size(388, 472);
            this.RecipeTreeView.TabIndex = 2;
            this.RecipeTreeView.DoubleClick += new System.EventHandler(this.RecipeTreeView_DoubleClick);
            // 
            // RecipeCostingButton
            // 
            this.RecipeCostingButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.RecipeCostingButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.RecipeCostingButton.Location = new System.Drawing.Point(12, 560);
            this.RecipeCostingButton.Name = "RecipeCostingButton";
            this.RecipeCostingButton.Size = new System.Drawing.Size(150, 24);
            this.RecipeCostingButton.TabIndex = 149;
            this.RecipeCostingButton.Text = "Set Recipe Selling Rates";
            this.RecipeCostingButton.Click += new System.EventHandler(this.RecipeCostingButton_Click);
            // 
            // labelSearchRecipes
            // 
            this.labelSearchRecipes.AutoSize = true;
            this.labelSearchRecipes.Location = new System.Drawing.Point(9, 55);
            this.labelSearchRecipes.Name = "labelSearchRecipes";
            this.labelSearchRecipes.Size = new System.Drawing.Size(89, 13);
            this.labelSearchRecipes.TabIndex = 160;
            this.labelSearchRecipes.Text = "Search Recipes :";
            // 
            // RecipesSearchBox
            // 
            this.RecipesSearchBox.ForeColor = System.Drawing.Color.LightGray;
            this.RecipesSearchBox.Location = new System.Drawing.Point(104, 52);
            this.RecipesSearchBox.Name = "RecipesSearchBox";
            this.RecipesSearchBox.Text = "Search Recipes...";
            this.RecipesSearchBox.Size = new System.Drawing.Size(121, 20);
            this.RecipesSearchBox.TabIndex = 159;
            this.RecipesSearchBox.GotFocus += new System.EventHandler(this.RecipesSearchBox_GotFocus);
            this.RecipesSearchBox.LostFocus += new System.EventHandler(this.RecipesSearchBox_LostFocus);
            // 
            // NewRecipe_Button
            // 
            this.NewRecipe_Button.Location = new System.Drawing.Point(12, 12);
            this.NewRecipe_Button.Name = "NewRecipe_Button";
            this.NewRecipe_Button.Size = new System.Drawing.Size(75, 25);
            this.NewRecipe_Button.TabIndex = 161;
            this.NewRecipe_Button.Text = "New Recipe";
            this.NewRecipe_Button.UseVisualStyleBackColor = true;
            this.NewRecipe_Button.Click += new System.EventHandler(this.NewRecipe_Button_Click);
            // 
            // ChangeRecipe_Button
            // 
            this.ChangeRecipe_Button.Location = new System.Drawing.Point(93, 12);
            this.ChangeRecipe_Button.Name = "ChangeRecipe_Button";
            this.ChangeRecipe_Button.Size = new System.Drawing.Size(90, 25);
            this.ChangeRecipe_Button.TabIndex = 162;
            this.ChangeRecipe_Button.Text = "Change Recipe";
            this.ChangeRecipe_Button.UseVisualStyleBackColor = true;
            this.ChangeRecipe_Button.Click += new System.EventHandler(this.ChangeRecipe_Button_Click);
            // 
            // RemoveRecipe_Button
            // 
            this.RemoveRecipe_Button.Location = new System.Drawing.Point(189, 12);
            this.RemoveRecipe_Button.Name = "RemoveRecipe_Button";
            this.RemoveRecipe_Button.Size = new System.Drawing.Size(95, 25);
            this.RemoveRecipe_Button.TabIndex = 163;
            this.RemoveRecipe_Button.Text = "Remove Recipe";
            this.RemoveRecipe_Button.UseVisualStyleBackColor = true;
            this.RemoveRecipe_Button.Click += new System.EventHandler(this.RemoveRecipe_Button_Click);
            // 
            // ReCalcAll_Button
            // 
            this.ReCalcAll_Button.Location = new System.Drawing.Point(290, 12);
            this.ReCalcAll_Button.Name = "ReCalcAll_Button";
            this.ReCalcAll_Button.Size = new System.Drawing.Size(105, 25);
            this.ReCalcAll_Button.TabIndex = 164;
            this.ReCalcAll_Button.Text = "Re-Calc All Costs";
            this.ReCalcAll_Button.UseVisualStyleBackColor = true;
            this.ReCalcAll_Button.Click += new System.EventHandler(this.ReCalcAll_Button_Click);
            // 
            // SearchButton
            // 
            this.SearchButton.Location = new System.Drawing.Point(231, 52);
            this.SearchButton.Name = "SearchButton";
            this.SearchButton.Size = new System.Drawing.Size(75, 23);
            this.SearchButton.TabIndex = 165;
            this.SearchButton.Text = "Search";
            this.SearchButton.UseVisualStyleBackColor = true;
            this.SearchButton.Click += new System.EventHandler(this.SearchButton_Click);
            // 
            // ClearButton
            // 
            this.ClearButton.Location = new System.Drawing.Point(312, 52);
            this.ClearButton.Name = "ClearButton";
            this.ClearButton.Size = new System.Drawing.Size(75, 23);
            this.ClearButton.TabIndex = 166;
            this.ClearButton.Text = "Clear";
            this.ClearButton.UseVisualStyleBackColor = true;
            this.ClearButton.Click += new System.EventHandler(this.ClearButton_Click);
            // 
            // ManageRecipes
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(415, 596);
            this.Controls.Add(this.ClearButton);
            this.Controls.Add(this.SearchButton);
            this.Controls.Add(this.ReCalcAll_Button);
            this.Controls.Add(this.RemoveRecipe_Button);
            this.Controls.Add(this.ChangeRecipe_Button);
            this.Controls.Add(this.NewRecipe_Button);
            this.Controls.Add(this.labelSearchRecipes);
            this.Controls.Add(this.RecipesSearchBox);
            this.Controls.Add(this.RecipeCostingButton);
            this.Controls.Add(this.RecipeTreeView);
            this.Controls.Add(this.CloseButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(421, 625);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(400, 625);
            this.Name = "ManageRecipes";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Recipes";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        private Button CloseButton;
        private TreeView RecipeTreeView;
        private Button RecipeCostingButton;
        private Label labelSearchRecipes;
        private TextBox RecipesSearchBox;
        private Button NewRecipe_Button;
        private Button ChangeRecipe_Button;
        private Button RemoveRecipe_Button;
        private Button ReCalcAll_Button;
        private Button SearchButton;
        private Button ClearButton;




    }
}
