/*
 * Shows the support areas held in SupportAreas.mSupportAreas as name and currency rows, each
 * tagged with its SupportAreaID. New, Edit and double-click open a SupportAreaForm modally, then
 * reload the area cache and rebuild the list. Edit is enabled only while a row is selected. Remove
 * asks for confirmation, calls DeleteArea, and on success reloads the area and user caches and
 * closes the form. Clicking a column header sorts the rows by that column.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IXVIZO;
using IXVIZO.Classes;
using LanteLio;

namespace IXVIZO.Forms
{
	public class SupportAreasForm : Back
	{
		/// <summary>
		/// InitializeComponent must run before loadAreas, which uses EditButton and AreasListView.
		/// </summary>
		public SupportAreasForm()
		{
			this.InitializeComponent();
			this.DoubleBuffered = true;
			this.loadAreas();
		}

		private Button CloseButton;

		private Button EditButton;

		private Button NewButton;

		private ColumnHeader AreasName;

		private ListView AreasListView;

		private ColumnHeader Currency;

		private Button removeButton;

		private Container components;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(SupportAreasForm));
			CloseButton = new Button();
			EditButton = new Button();
			NewButton = new Button();
			AreasListView = new ListView();
			AreasName = new ColumnHeader();
			Currency = new ColumnHeader();
			removeButton = new Button();
			SuspendLayout();
			componentResourceManager.ApplyResources(CloseButton, "CloseButton");
			CloseButton.ForeColor = Color.Black;
			CloseButton.Name = "CloseButton";
			CloseButton.Click += CloseButton_Click;
			componentResourceManager.ApplyResources(EditButton, "EditButton");
			EditButton.ForeColor = Color.Black;
			EditButton.Name = "EditButton";
			EditButton.Click += EditButton_Click;
			componentResourceManager.ApplyResources(NewButton, "NewButton");
			NewButton.ForeColor = Color.Black;
			NewButton.Name = "NewButton";
			NewButton.Click += NewButton_Click;
			componentResourceManager.ApplyResources(AreasListView, "AreasListView");
			AreasListView.Columns.AddRange(new ColumnHeader[]
			{
				AreasName,
				Currency
			});
			AreasListView.FullRowSelect = true;
			AreasListView.GridLines = true;
			AreasListView.HideSelection = false;
			AreasListView.MultiSelect = false;
			AreasListView.Name = "AreasListView";
			AreasListView.UseCompatibleStateImageBehavior = false;
			AreasListView.View = View.Details;
			AreasListView.ColumnClick += AreasListView_ColumnClick;
			AreasListView.SelectedIndexChanged += AreasListView_SelectedIndexChanged;
			AreasListView.DoubleClick += AreasListView_DoubleClick;
			componentResourceManager.ApplyResources(AreasName, "AreasName");
			componentResourceManager.ApplyResources(Currency, "Currency");
			componentResourceManager.ApplyResources(removeButton, "removeButton");
			removeButton.ForeColor = Color.Black;
			removeButton.Name = "removeButton";
			removeButton.Click += removeButton_Click;
			componentResourceManager.ApplyResources(this, "$this");
			ControlBox = false;
			Controls.Add(removeButton);
			Controls.Add(AreasListView);
			Controls.Add(EditButton);
			Controls.Add(NewButton);
			Controls.Add(CloseButton);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "SupportAreasForm";
			ShowInTaskbar = false;
			SizeGripStyle = SizeGripStyle.Hide;
			ResumeLayout(false);
		}

		private void loadAreas()
		{
			// Rebuilding clears the selection, so Edit stays off until a row is selected again.
			EditButton.Enabled = false;
			// BeginUpdate and EndUpdate pause repainting while rows are added, so the list redraws
			// once.
			AreasListView.BeginUpdate();
			AreasListView.Items.Clear();
			// A null cache leaves the list empty rather than failing.
			if (SupportAreas.mSupportAreas != null)
			{
				SupportArea[] supportAreas = SupportAreas.mSupportAreas;
				for (int i = 0; i < supportAreas.Length; i++)
				{
					SupportArea supportArea = supportAreas[i];
					ListViewItem listViewItem = new ListViewItem(supportArea.Name);
					// Edit, double-click and delete all unbox this Tag with (int), so it must stay
					// the int SupportAreaID.
					listViewItem.Tag = supportArea.SupportAreaID;
					listViewItem.SubItems.Add(supportArea.Currency);
					AreasListView.Items.Add(listViewItem);
				}
			}
			AreasListView.EndUpdate();
		}

		private void NewButton_Click(object sender, EventArgs e)
		{
			// New passes -1 rather than a row's SupportAreaID.
			openAreaDetails(-1);
		}

		private void EditButton_Click(object sender, EventArgs e)
		{
			// Uses the ID stored in the focused row's Tag.
			openAreaDetails((int)AreasListView.FocusedItem.Tag);
		}

		private void CloseButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void openAreaDetails(int pAreaID)
		{
			new SupportAreaForm(pAreaID).ShowDialog(this);
			// Reload the area cache before rebuilding the list, so the list shows what the dialog
			// changed.
			Base.LoadSupportAreasCache();
			loadAreas();
		}

		private void AreasListView_DoubleClick(object sender, EventArgs e)
		{
			// Double-clicking a row follows the same path as Edit.
			openAreaDetails((int)AreasListView.FocusedItem.Tag);
		}

		private void AreasListView_SelectedIndexChanged(object sender, EventArgs e)
		{
			// MultiSelect is off, so the count here is either zero or one.
			if (AreasListView.SelectedItems.Count > 0)
			{
				EditButton.Enabled = true;
				return;
			}
			EditButton.Enabled = false;
		}

		private void AreasListView_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			// A new sorter is built on each click for the clicked column's index, so the Currency
			// header passes 1.
			AreasListView.ListViewItemSorter = new ListViewSorterClass(e.Column);
			AreasListView.Sort();
		}

		private void buttonDelete_Click(object sender, EventArgs e)
		{
		}

		private void removeButton_Click(object sender, EventArgs e)
		{
			// With no focused row, Remove does nothing.
			if (AreasListView.FocusedItem == null)
			{
				return;
			}
			// Button2 makes No the default, so pressing Enter does not delete.
			if (MessageBox.Show(this, "Are you sure you want to delete " + AreasListView.FocusedItem.SubItems[0].Text + "?", "Lordalia", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
			{
				// If DeleteArea returns false, the form stays open and the list is left unchanged.
				if (Base.LANBERIX.DeleteArea((int)AreasListView.FocusedItem.Tag))
				{
					MessageBox.Show(this, "Area deleted !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					// After a delete the caches are reloaded and the form closes instead of
					// rebuilding its list.
					Base.LoadSupportAreasCache();
					Base.LoadUsersCache();
					Close();
					return;
				}
				MessageBox.Show(this, "Area could not be deleted !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}
	}
}
