/*
 * Builds a two-level tree of active product types, optionally only the accommodation ones, with
 * each type's active products beneath it and both levels sorted by name. It records the type
 * behind the node chosen when OK or a double-click closes the dialog.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BrivaRa;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace SulUtils
{
    /// <summary>
    /// Picks a product type from the tree of the venue's active product types (only those that are accommodation
    /// when asked), each with its products under it; picking a product picks its type. selectedItem() is the type
    /// chosen with OK, or null.
    /// </summary>
    public class SuhTreeViewProductTypesForm : FormTemplate
    {
        private bool mAccommodationOnly;
        private TreeView TypesTree;
        private BrameviaProductType mSelected;

        public SuhTreeViewProductTypesForm(bool pAccommodationOnly)
        {
            // Set before InitializeComponent, which picks the window title from it.
            mAccommodationOnly = pAccommodationOnly;
            InitializeComponent();
            foreach (BrameviaProductType type in SdlCache.ProductTypes.Where(t => t.IsActive && (!mAccommodationOnly || t.IsAccommodation)).OrderBy(t => t.Name))
            {
                TreeNode node = TypesTree.Nodes.Add(type.Name);
                node.Tag = type;
                // Product nodes are tagged with their type as well, so OK on a product yields that
                // product's type.
                foreach (BrameviaProduct product in SdlCache.Products.Where(p => p.IsActive && p.ProductTypeID == type.ProductTypeID).OrderBy(p => p.Name))
                    node.Nodes.Add(product.Name).Tag = type;
            }
        }

        public BrameviaProductType selectedItem()
        {
            return mSelected;
        }

        private void InitializeComponent()
        {
            ScreenData.Window(this, mAccommodationOnly ? "Choose a room type" : "Choose a product type", 320, 420);
            TypesTree = new TreeView();
            TypesTree.SetBounds(12, 12, 296, 360);
            TypesTree.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            TypesTree.NodeMouseDoubleClick += (s, e) => OKButton_Click(s, e);
            Controls.Add(TypesTree);
            Button ok = ScreenData.Button(this, "OK", 122, 384, OKButton_Click, 88);
            Button cancel = ScreenData.Button(this, "Cancel", 220, 384, (s, e) => Close(), 88);
            ok.Anchor = cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            AcceptButton = ok;
            CancelButton = cancel;
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            // With nothing selected, OK does nothing and the dialog stays open; Cancel leaves
            // mSelected null.
            if (TypesTree.SelectedNode == null) return;
            mSelected = (BrameviaProductType)TypesTree.SelectedNode.Tag;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
