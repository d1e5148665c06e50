/*
 * Keeps one row of the SdTreeNodes table as a value type and writes new rows for it. appendNew
 * fills the fields and picks an image index from which IDs are set. It takes the next node ID from
 * the SdTreeNodes sequence and then looks for a parent row in the same tree and venue. Only when a
 * parent is found does it call append, which builds an INSERT from the current fields and runs it.
 * Each method opens and closes its own connection, and rethrows database errors wrapped with the
 * tree and node or venue IDs.
 */
using System;
using System.Data.OleDb;
using System.Windows.Forms;
using JalvaVel;
using VelreNix;

namespace BelraBex {
	/// <summary>
	/// Because this is a struct, calling appendNew or append on a copy (for example an array
	/// element read into a local) changes only that copy's fields.
	/// </summary>
	public struct GarletorTreeNode {
		public   int		mTreeNodeID;
		public   int		mVenueID;
		public   string	mName;
		public   string	mDescription;
		public   int		mParentNode;
		public   int		mChildNode;
		public   bool		mError;
		public   int		mSeq;
		public   int		mProductTypeID;
		public   int		mProductID;
		public   int		mPackageRateNameID;
		public   short		mImageIndex;			// images from Tree Node Control
		public   short		mHoldImageIndex;		// images from Tree Node Control
    public   int		mAppsNotAllowed;
		public   char    mPruneValue;

        /// <summary>
        /// The -1 values mark the parent and the product, product type and package rate name IDs as
        /// unset; a -1 parent means a root node.
        /// </summary>
        public GarletorTreeNode(int venueID) {
            mVenueID            = venueID;
            mTreeNodeID         = 0;
            mName               = "";
            mDescription        = "";
            mParentNode         = -1;
            mChildNode          = 0;
            mProductTypeID      = -1;
            mProductID          = -1;
            mPackageRateNameID  = -1;
            mImageIndex         = 0;
            mHoldImageIndex     = 0;
            mAppsNotAllowed     = 0;
            mError              = false;
            mSeq                = 0;
            mPruneValue         = '1';
        }

        // ===============================================================
        public bool appendNew(int treeID, int venueID, int productTypeID, int productID, int packageRateNameID, string name, string descrip) {
            int newNodeID;
            bool gotit = false;
            object result;
            string select;
            OleDbCommand cmd;
            OleDbConnection conn = GarletorDB.newConnection();

            // These assignments run before the try, so a null name throws here, unwrapped, while
            // the connection is still unopened.
            mVenueID        = venueID;
            mName           = name.Trim();
            // A null description leaves mDescription at whatever value it already held.
            if(descrip != null)
                mDescription    = descrip.Trim();
            mParentNode     = -1;
            mProductID      = productID;
            mProductTypeID  = productTypeID;
            mPackageRateNameID    = packageRateNameID;
            // Example: rate name 5, type 0, product 0 gives image 3; type 2, product 0 gives 2;
            // product 7 gives 0.
            if(mPackageRateNameID > 0 && mProductTypeID <= 0 && mProductID <= 0)
                mImageIndex     = 3;
            else if(mProductID <= 0)
            mImageIndex     = 2;
            else
                mImageIndex     = 0;

            try {
                conn.Open();

                // The ID is drawn before the parent lookup, so a sequence value is used up even
                // when no parent is found and nothing is inserted.
                newNodeID       = GarletorSequence.getNextValue(conn, "SdTreeNodes");
                mTreeNodeID     = newNodeID;

                // see if there is a parent
                if(mPackageRateNameID > 0 && mProductTypeID <= 0 && mProductID <= 0)
                    select          = "SELECT TOP 1 TreeNodeID FROM SdTreeNodes WHERE TreeNumber=" + treeID
                                    +       " AND VenueID=" + venueID
                                    +       " AND ParentNode=-1";
                else if(mProductID <= 0)
                    select          = "SELECT TOP 1 TreeNodeID FROM SdTreeNodes WHERE TreeNumber=" + treeID
                                    +       " AND VenueID=" + venueID
                                    +       " AND ParentNode=-1";
                else
                    select          = "SELECT TOP 1 TreeNodeID FROM SdTreeNodes WHERE TreeNumber=" + treeID
                                    +       " AND VenueID=" + venueID
                                    +       " AND ProductID IS NULL AND ProductTypeID=" + mProductTypeID;
                // The first two branches look for a root row of the tree; a product node instead
                // looks for the row of its product type that has no product.
                cmd             = new OleDbCommand(select, conn);
                result          = cmd.ExecuteScalar();
                // ExecuteScalar gives null when no row matches, and DBNull when the column is
                // null; either way the method returns false without inserting.
                if(result == null || result == System.DBNull.Value) {
                    mParentNode     = -1;		// no parent
                }
                else {
                    // The unboxing cast needs TreeNodeID to come back as a 32-bit int, or it
                    // throws and the catch below wraps the error.
                    mParentNode = (int)result;
                    // The new ID also serves as the sequence, so siblings sort in creation order;
                    // append opens a second connection while this one is still open.
                    gotit       = this.append(treeID, newNodeID, newNodeID);
                }

                conn.Close();
            }
            catch(Exception e) {
                conn.Close();
                throw new Exception("Error appending to the TreeView(" + treeID + ") VenueID(" + venueID + ") Name(" + name +  ")", e);
            }

            return gotit;
        }	// GarletorTreeNode.appendNew

        // ===============================================================
        internal bool append(int treeID, int newNodeID, int newNodeSeq) {
            bool                gotit                   = false;
            OleDbCommand        cmd;
            string              insert;
            OleDbConnection     conn                    = GarletorDB.newConnection();

            // Node ID and sequence are stored before the insert, so the struct keeps them even if
            // the insert fails.
            mTreeNodeID = newNodeID;
            mSeq        = newNodeSeq;

            // Numbers are concatenated straight into the SQL; ID columns pass through SQLSetIdStr,
            // and text columns go through Tables.SQLString.
            insert = "INSERT INTO SdTreeNodes (TreeNumber,TreeNodeID,VenueID,ParentNode," +
                "Sequence,ProductTypeID,ProductID,Package_RateNameID,ImageIndex,AppsNotAllowed,Name,Description) " +
                "VALUES ("
                + treeID                                + ","
                + mTreeNodeID                           + ","
                + mVenueID                              + ","
                + mParentNode                           + ","
                + mSeq                                  + ","
                + GarletorDB.SQLSetIdStr(mProductTypeID)     + ","
                + GarletorDB.SQLSetIdStr(mProductID)         + ","
                + GarletorDB.SQLSetIdStr(mPackageRateNameID) + ","
                + mImageIndex                           + ","
                + mAppsNotAllowed                       + ","
                + Tables.SQLString("SdTreeNodes", "Name", mName, false) + ","
                + Tables.SQLString("SdTreeNodes", "Description", mDescription, true)
                + ")";
            try {
                conn.Open();
                cmd     = new OleDbCommand(insert, conn);
                // The method succeeds only when exactly one row is reported inserted.
                gotit   = (cmd.ExecuteNonQuery() == 1);
                conn.Close();
            }
            catch(Exception e) {
                conn.Close();
                throw new Exception("Error saving TreeView(" + treeID + ") NodeID(" + newNodeID + ")", e);
            }

            return gotit;
        }	// GarletorTreeNode.append
        // ===============================================================
    }	// struct GarletorTreeNode
}	// namespace BelraBex
