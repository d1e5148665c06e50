/*
 * Builds, reshapes and stores a WinForms tree of venue items: each TreeNode's Tag holds an
 * SdlTreeNode record carrying product, product type or package rate-name IDs, and doLoad rebuilds
 * the hierarchy from SdTreeNodes rows by matching each row's parent ID against the IDs of nodes
 * already placed. loadAll is the reading entry point and then applies a layout string, one
 * character per node in preorder ('X' pruned, '1' expanded, '0' collapsed), which getTreeLayout
 * produces from the live tree. The strip methods remove nodes by kind and then tidy empty folders,
 * and displayAdditionalInfo rewrites node text from the cached product and rate-name lists. save
 * deletes every stored row for the tree and writes the current tree back in preorder with fresh
 * sequence numbers, refusing once loadAll has pruned nodes. BrameviaTreeLayouts loads and replaces
 * one description and layout string per venue and layout number in SdTreeLayouts.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using JalvaVel;
using SdlTreeNode = BelraBex.GarletorTreeNode;

namespace BelraBex
{
  /// <summary>
  /// Summary description for BrameviaTreeNodes.
  /// To use this class
  /// object may be created by using the first constructor BrameviaTreeNodes(TreeView), this will set the Active Venue's data
  /// or The second constructor BrameviaTreeNodes(int, string, TreeView ) will allow you to explicitly set the Venue Data..
  /// this makes it easy to set the Update tree window to the Venue data you require easily
  /// Many more functions are prviode for controlling The treeview
  /// </summary>
  public class BrameviaTreeNodes
  {
    /// <summary>
    /// Shared by every instance: set, and given the cached image list, only by the first instance
    /// constructed while it is still null; each instance otherwise works on its own treeView field.
    /// </summary>
    public static TreeView mTreeView = null;
    private TreeView treeView = null;
    private BrameviaProducts mProducts = null;
    private BrameviaProductTypes mProductTypes = null;
    /// <summary>
    /// Rate name the additional-info text was last built for; starts at the active venue's default
    /// rate, is reset to -1 by loadAll and is updated by displayAdditionalInfo.
    /// </summary>
    private int mRatePricesForRateNameID = -1;
    /// <summary>
    /// Cleared when loadAll removes pruned nodes; save returns false while it is false, and nothing
    /// in this class sets it back to true.
    /// </summary>
    private bool mMaySave = true;
    /// <summary>
    /// Tree number used by doLoad and save; getTreeLayout and save do nothing while it is negative.
    /// </summary>
    private int mTreeID = 0;
    private int mVenueID = 0;
    private string mVenueName = "";
    /// <summary>
    /// Running sequence counter: reset to 0 by createRoot, loadAll and save, and incremented once
    /// per node by saveNode, so the numbers follow preorder.
    /// </summary>
    private int mSeq = 0;
    public BrameviaTreeNodes( TreeView treeView )
    {
      // Reads both the ID and the name of the active venue, so an active venue must exist when
      // this constructor runs.
      initialise( SdlVenues.ActiveVenueID, SdlVenues.ActiveVenue.Name, treeView );
    }
    public BrameviaTreeNodes( int venueID, string venueName, TreeView treeView )
    {
      initialise( venueID, venueName, treeView );
    }

    private void initialise( int venueID, string venueName, TreeView pTreeView )
    {
      if ( mTreeView == null )
      {
        mTreeView = pTreeView;
        mTreeView.ImageList = SdlCache.ImageList;
      }
      // The default rate is taken only when an active venue exists; otherwise the field keeps -1.
      if ( SdlVenues.ActiveVenue != null )
      {
        mRatePricesForRateNameID = SdlVenues.ActiveVenue.DefaultRateNameID;
      }
      treeView = pTreeView;
      treeView.ImageList = SdlCache.ImageList;
      mVenueID = venueID;
      mVenueName = venueName;
      mProducts = new BrameviaProducts();
      mProductTypes = new BrameviaProductTypes();

    }
    //---------------------------------------------------------------------------------
    // Load tree view from database
    //---------------------------------------------------------------------------------
    public bool loadAll( int treeID, string layoutStr )
    {
      // Same as the three-argument form with pruning switched on.
      return loadAll( treeID, layoutStr, true );
    }
    public bool loadAll( int treeID, string layoutStr, bool doPrunes )
    {
      bool success = false;
      mTreeID = treeID;
      // Resetting these means a reload starts numbering from 0 and with no rate-name info
      // recorded.
      mSeq = 0;
      mRatePricesForRateNameID = -1;
      treeView.BeginUpdate();
      if ( treeView.Nodes != null )
        treeView.Nodes.Clear();
      // createRoot clears the view again and makes a placeholder root; doLoad replaces its Tag and
      // text when it reads the row whose parent is -1.
      createRoot( mVenueID, "<root>" );
      success = doLoad( treeView.Nodes[0], treeID );
      // Collapsing everything first gives the layout string a known starting state; with no layout
      // only the root ends up expanded.
      treeView.CollapseAll();
      if ( treeView.Nodes.Count > 0 )
        treeView.Nodes[0].Expand();
      // The layout is applied only when doLoad attached at least one row under a parent it found.
      if ( success )
        if ( layoutStr != null && layoutStr.Length > 0 )
        {
          int layoutPos = 0;
          char[] charBuf = layoutStr.ToCharArray();
          // searchStripNodes returns true if any node was marked 'X'; only then is a pruning pass
          // needed.
          if ( searchStripNodes( treeView.Nodes[0], charBuf, ref layoutPos ) )
          {
            // Removing pruned nodes leaves a partial tree, and save would delete every stored row
            // for the tree and write back only what is left, so saving is switched off for this
            // instance.
            if ( doPrunes )
              if ( stripNodes( treeView.Nodes[0] ) )
                mMaySave = false;
          }
        }
      treeView.EndUpdate();
      treeView.Focus();
      return success;
    }
    /// <summary>
    /// Builds the string loadAll reads. For a root that is expanded with two children, the first
    /// collapsed and the second pruned, it returns "10X".
    /// </summary>
    public string getTreeLayout()
    {
      string usersTreeDisplay = "";
      if ( mTreeID < 0 ) return "";
      getNodeLayout( treeView.Nodes[0], ref usersTreeDisplay );
      return usersTreeDisplay;
    }
    private void getNodeLayout( TreeNode tNode, ref string usersTreeDisplay )
    {
      string isExpanded;

      // The prune mark is checked before the expanded state, so a pruned node always writes 'X'.
      if ( ((SdlTreeNode)tNode.Tag).mPruneValue == 'X' ) isExpanded = "X";
      else if ( tNode.IsExpanded ) isExpanded = "1";
      else isExpanded = "0";
      usersTreeDisplay = usersTreeDisplay + isExpanded;
      if ( tNode.Nodes.Count > 0 )
      {
        foreach ( TreeNode childNode in tNode.Nodes )
          getNodeLayout( childNode, ref usersTreeDisplay );
      }
    }
    /// <summary>
    /// Walks the tree in the same preorder that getNodeLayout writes, consuming one character per
    /// node; any other character still uses up a position. Once the string runs out, the remaining
    /// nodes keep their state and report no prune.
    /// </summary>
    private bool searchStripNodes( TreeNode onNode, char[] layoutStr, ref int layoutPos )
    {
      bool retVal = false;
      if ( layoutPos >= layoutStr.Length ) return false;
      SdlTreeNode tData = (SdlTreeNode)onNode.Tag;
      if ( layoutStr[layoutPos] == 'X' )
      {
        // The children of a pruned node are still read from the string, so the positions stay
        // aligned with getNodeLayout's output.
        markAsPruned( onNode, true );
        retVal = true;
      }
      else if ( layoutStr[layoutPos] == '1' ) onNode.Expand();
      else if ( layoutStr[layoutPos] == '0' ) onNode.Collapse();
      layoutPos++;
      if ( onNode.Nodes.Count > 0 )
      {
        foreach ( TreeNode childNode in onNode.Nodes )
          if ( searchStripNodes( childNode, layoutStr, ref layoutPos ) ) retVal = true;
      }
      return retVal;
    }
    /// <summary>
    /// Removes each node marked 'X' together with its whole subtree, and returns true if anything
    /// was removed.
    /// </summary>
    private bool stripNodes( TreeNode fromNode )
    {
      bool retVal = false;
      SdlTreeNode tData = (SdlTreeNode)fromNode.Tag;
      if ( tData.mPruneValue == 'X' )
      {
        fromNode.Remove();
        retVal = true;
      }
      else
      {
        bool removed = true;
        // After each removal the scan of the children restarts, because removing a node shifts the
        // positions of the later children; the loop ends when a full pass removes nothing.
        while ( removed )
        {
          removed = false;
          foreach ( TreeNode childNode in fromNode.Nodes )
            if ( stripNodes( childNode ) )
            {
              retVal = true; removed = true; break;
            }
        }
      }
      return retVal;
    }
    /// <summary>
    /// Pruning collapses the node, keeps its image index in mHoldImageIndex and shows image 4;
    /// unpruning expands it and restores the held index.
    /// </summary>
    public void markAsPruned( TreeNode pNode, bool isPruned )
    {
      SdlTreeNode tData = (SdlTreeNode)pNode.Tag;
      if ( isPruned )
      {
        tData.mPruneValue = 'X';
        pNode.Collapse();
        // The held index is overwritten on every call with true, so marking a node twice holds 4.
        tData.mHoldImageIndex = tData.mImageIndex;
        pNode.ImageIndex = pNode.SelectedImageIndex = tData.mImageIndex = 4;
      }
      else
      {
        tData.mPruneValue = '1';
        pNode.Expand();
        pNode.ImageIndex = pNode.SelectedImageIndex = tData.mImageIndex = tData.mHoldImageIndex;
      }
      // Writing tData back keeps Tag holding the changed data whether SdlTreeNode is a class or a
      // struct.
      pNode.Tag = tData;
    }

    //-------------------------------------
    // find accommodation products
    //   recursive search
    //-------------------------------------
    public bool stripFromTree( bool stripAccommodation )
    {
      // Removes accommodation and conference items when stripAccommodation is true, or every item
      // that is not accommodation when it is false; no item is exempt. Returns true if anything
      // was removed.
      bool retVal = false;
      if ( treeView.Nodes.Count > 0 )
        retVal = stripAccomFromTree( treeView.Nodes[0], stripAccommodation, -1, -1 );
      // The empty-branch pass runs only when the view has more than one top-level node; with a
      // single root it is skipped.
      if ( treeView.Nodes.Count > 1 )
        stripEmptyBranches( treeView.Nodes[0] );
      return retVal;
    }

    public bool stripFromTree( bool stripAccommodation, int productID )
    {
      // Like the one-argument form, but the node for productID and the node for its product type
      // are kept. A productID of 0 or less leaves both at -1, so nothing is exempt. Here the
      // empty-branch pass always runs when a root exists.
      bool retVal = false;
      if ( treeView.Nodes.Count > 0 )
      {
        int productTypeID = -1;
        if ( productID > 0 ) productTypeID = BrameviaProducts.getProductTypeID( productID );
        retVal = stripAccomFromTree( treeView.Nodes[0], stripAccommodation, productTypeID, productID );
        stripEmptyBranches( treeView.Nodes[0] );
      }
      return retVal;
    }


    //-------------------------------------
    // remove packages
    //   recursive search
    //-------------------------------------
    public bool stripPackagesFromTree()
    {
      // Removes every package node along with whatever it contains, then tidies empty folders
      // under the same top-level count rule as stripFromTree.
      bool retVal = false;
      if ( treeView.Nodes.Count > 0 )
        retVal = stripPackages( treeView.Nodes[0] );
      if ( treeView.Nodes.Count > 1 )
        stripEmptyBranches( treeView.Nodes[0] );
      return retVal;
    }

    //-------------------------------------
    // remove unwanted
    //   recursive search
    //-------------------------------------
    private bool stripEmptyBranches( TreeNode fromNode )
    {
      // Removes folder nodes, meaning those with no package, product or product type ID, once they
      // have no children. A node is tested before its children, so a folder that empties only
      // because its children went in this pass stays: in A > B with both empty, B is removed and A
      // remains.
      bool retVal = false;
      SdlTreeNode tData = (SdlTreeNode)fromNode.Tag;
      // The root of the tree is never removed, even once all of its children are gone.
      if ( fromNode.Parent != null &&
        tData.mPackageRateNameID <= 0 &&
        tData.mProductID <= 0 &&
        tData.mProductTypeID <= 0 &&
        fromNode.Nodes.Count <= 0 )
      {
        fromNode.Remove();
        retVal = true;
      }
      else
      {
        bool removed = true;
        while ( removed )
        {
          removed = false;
          foreach ( TreeNode childNode in fromNode.Nodes )
            if ( stripEmptyBranches( childNode ) )
            {
              retVal = true;
              removed = true;
              break;
            }
        }
      }
      return retVal;
    }

    //-------------------------------------
    // element must be removed?
    //-------------------------------------
    private bool mustStrip( TreeNode tNode,
      bool stripAccom, int leaveProductTypeID, int leaveProductID )
    {
      // For a product or product type with a known type, stripAccom true removes accommodation and
      // conference items. stripAccom false removes anything that is not accommodation, so a
      // conference type that is not also accommodation goes too. An unknown type keeps the node,
      // and a matching leave ID then cancels removal.
      bool removeElement = false;
      int i;
      SdlTreeNode tData = (SdlTreeNode)tNode.Tag;
      if ( tData.mProductID > 0 )
      {
        BrameviaProduct product = BrameviaProducts.getProduct( tData.mProductID );
        BrameviaProductType productType = BrameviaProductTypes.getProductType( product.ProductTypeID );
        if ( productType != null )
        {
          if ( productType.IsAccommodation && stripAccom ) removeElement = true;
          else if ( productType.IsConference && stripAccom ) removeElement = true;
          else if ( !productType.IsAccommodation && !stripAccom ) removeElement = true;
        }
        if ( leaveProductID > 0 )
          if ( product.ProductID == leaveProductID ) removeElement = false;
      }
      else if ( tData.mProductTypeID > 0 )
      {
        BrameviaProductType productType = BrameviaProductTypes.getProductType( tData.mProductTypeID );
        if ( productType != null )
        {
          if ( productType.IsAccommodation && stripAccom ) removeElement = true;
          else if ( productType.IsConference && stripAccom ) removeElement = true;
          else if ( !productType.IsAccommodation && !stripAccom ) removeElement = true;
        }
        if ( leaveProductTypeID > 0 )
          if ( productType.ProductTypeID == leaveProductTypeID ) removeElement = false;
      }
      else if ( tData.mPackageRateNameID > 0 )
      {
        // A package is judged by its rate name's accommodation products. With none, it is kept
        // when stripping accommodation and removed otherwise. With some, a leaveProductID keeps it
        // only if that product is among them; without one it is removed only when stripping
        // accommodation. A rate name missing from the list keeps the node.
        foreach ( BrameviaRateName rateName in BrameviaRateNames.mRateNames )
          if ( rateName.RateNameID == tData.mPackageRateNameID )
          {
            int[] accommProducts = BrameviaRateNames.getAccommodationProducts( rateName.RateNameID );
            if ( accommProducts == null )
            {
              if ( !stripAccom ) removeElement = true;
            }
            else
            {
              if ( leaveProductID > 0 )
              {
                for ( i = 0; i < accommProducts.Length; i++ )
                  if ( accommProducts[i] == leaveProductID ) return false;
                removeElement = true;
              }
              else
                if ( stripAccom ) removeElement = true;
            }
            break;
          }
      }
      return removeElement;
    }

    //-------------------------------------
    // find accommodation products
    //   recursive search
    //-------------------------------------
    private bool stripAccomFromTree( TreeNode fromNode,
      bool stripAccom, int leaveProductTypeID, int leaveProductID )
    {
      // Recurses from the root, removing each item node that mustStrip selects together with its
      // subtree, so the children of a removed node are never judged on their own.
      bool retVal = false;
      bool isNotRoot;
      SdlTreeNode tData = (SdlTreeNode)fromNode.Tag;
      // isNotRoot is true for any node carrying a product type, product or package ID; folders and
      // the root are never tested themselves, only searched.
      isNotRoot = (tData.mProductTypeID > 0) ? true : false;
      if ( !isNotRoot )
      {
        if ( tData.mProductID > 0 ) isNotRoot = true;
        if ( tData.mPackageRateNameID > 0 ) isNotRoot = true;
      }
      if ( isNotRoot && mustStrip( fromNode, stripAccom, leaveProductTypeID, leaveProductID ) )
      {
        fromNode.Remove();
        retVal = true;
      }
      else
      {
        // Restarts the child scan after each removal, for the same reason as in stripNodes.
        bool removed = true;
        while ( removed )
        {
          removed = false;
          foreach ( TreeNode childNode in fromNode.Nodes )
            if ( stripAccomFromTree( childNode, stripAccom, leaveProductTypeID, leaveProductID ) )
            {
              retVal = true; removed = true; break;
            }
        }
      }
      return retVal;
    }

    //-------------------------------------
    // remove packages
    //   recursive search
    //-------------------------------------
    private bool stripPackages( TreeNode fromNode )
    {
      // Returns true if any package node was removed.
      bool retVal = false;
      SdlTreeNode tData = (SdlTreeNode)fromNode.Tag;
      if ( tData.mPackageRateNameID > 0 )
      {
        fromNode.Remove();
        retVal = true;
      }
      else
      {
        bool removed = true;
        while ( removed )
        {
          removed = false;
          foreach ( TreeNode childNode in fromNode.Nodes )
            if ( stripPackages( childNode ) )
            {
              retVal = true; removed = true; break;
            }
        }
      }
      return retVal;
    }

    //---------------------------------------------------------------------------------
    // Load tree view from database
    //---------------------------------------------------------------------------------
    private bool doLoad( TreeNode rootNode, int treeID )
    {
      // Builds the tree under rootNode from this venue's rows for one tree number. Returns true
      // only if at least one row was attached under a parent that was found, so a tree holding
      // only its root row returns false.
      SdlTreeNode tData = new SdlTreeNode( mVenueID );
      bool hasConnects = false;
      string s;
      TreeNode treeNode, newNode;

      // The venue, tree number and database are checked before any query; each failed check
      // returns false and leaves the tree as createRoot made it.
      OleDbConnection con = SdlDB.newConnection();
      if ( mVenueID <= 0 ) return false;
      if ( treeID < 0 ) return false;
      if ( !SdlDB.Active ) return false;
      mTreeID = treeID;
      tData.mVenueID = mVenueID;
      tData.mName = mVenueName;
      tData.mDescription = "<root>";
      tData.mSeq = mSeq;
      newNode = rootNode;
      string selectFrom = "SELECT " +
        "TreeNodeID," +
        "VenueID," +
        "ParentNode," +
        "ProductTypeID,ProductID,Package_RateNameID," +
        "ImageIndex," +
        "AppsNotAllowed," +
        "Name,Description " +
        "FROM SdTreeNodes WHERE ";
      // Rows are ordered by Sequence, and saveNode hands out sequence numbers in preorder, so when
      // those are stored a row's parent is read before the row itself.
      s = selectFrom + "VenueID=" + mVenueID + " AND "
        + "TreeNumber=" + treeID
        + " ORDER BY VenueID,Sequence,TreeNodeID";

      OleDbCommand cmd = new OleDbCommand( s, con );
      try
      {
        con.Open();
        OleDbDataReader reader = cmd.ExecuteReader();
        while ( reader.Read() )
        {
          tData.mTreeNodeID = reader.GetInt32( 0 );
          tData.mVenueID = reader.GetInt32( 1 );
          tData.mParentNode = reader.GetInt32( 2 );
          tData.mProductTypeID = SdlDB.SQLGetId( reader, 3 );
          tData.mProductID = SdlDB.SQLGetId( reader, 4 );
          tData.mPackageRateNameID = SdlDB.SQLGetId( reader, 5 );
          // A missing image index falls back to image 2, and a missing description becomes empty.
          if ( reader.IsDBNull( 6 ) )
            tData.mImageIndex = 2;
          else
            tData.mImageIndex = reader.GetInt16( 6 );
          tData.mAppsNotAllowed = reader.GetInt32( 7 );
          s = reader.GetString( 8 );
          tData.mName = s.Trim();
          if ( reader.IsDBNull( 9 ) )
            tData.mDescription = "";
          else
          {
            s = reader.GetString( 9 );
            tData.mDescription = s.Trim();
          }
          // The row with parent -1 supplies the root's data and text.
          if ( tData.mParentNode == -1 )
          {
            rootNode.Tag = tData;
            rootNode.Text = tData.mName;
            newNode = rootNode;
          }
          else
          {
            // The subtree under the last parent found is searched first, which quickly finds
            // siblings that follow one another; the whole tree is searched only on a miss.
            treeNode = searchNode( newNode, tData.mParentNode );
            if ( treeNode != null )
            {
              hasConnects = true;
              newNode = treeNode;
              addNode( treeNode, tData, false );
            }
            else
            {
              treeNode = searchNode( rootNode, tData.mParentNode );
              if ( treeNode != null )
              {
                hasConnects = true;
                newNode = treeNode;
                addNode( treeNode, tData, false );
              }
              else
              {
                // A row whose parent cannot be found is still shown, under the root, with its name
                // given an "error:" prefix by addNode.
                addNode( rootNode, tData, true );
              }
            }
          }
        }
        reader.Close();
        con.Close();
      }
      catch ( Exception e )
      {
        con.Close();
        // Any failure is rethrown with the tree number in the message and the original exception
        // kept as the inner exception.
        throw new Exception( "Error loading TreeView-" + treeID, e );
      }
      return hasConnects;
    }

    /// <summary>
    /// Adds the venue name and LO number to the tree
    /// </summary>
    /// <param name="vID">Venue's ID number</param>
    /// <param name="vName">Venue's Name</param>
    /// <returns></returns>
    private string getVenueString( int vID, string vName )
    {
      // For example, venue 12 named "Hall" gives "Hall (lo12)".
      return vName + " (lo" + vID + ")";
    }

    /// <summary>
    /// Create a TreeView root node using the mVenueID ... mVenueName.
    /// usefull for initialising a new tree
    /// </summary>
    /// <returns>TreeNode of root you have just created</returns>
    public TreeNode newRoot()
    {
      // Replaces whatever the view holds with a fresh root labelled with the current venue's name
      // and ID.
      return createRoot( mVenueID, getVenueString( mVenueID, mVenueName ) );
    }

    /// <summary>
    /// Create a TreeView root node using the venue information provided... mVenueID ... mVenueName.
    /// usefull for initialising a new tree
    /// </summary>
    /// <param name="venueID"></param>
    /// <param name="venueName"></param>
    /// <returns>TreeNode of root you have just created</returns>
    public TreeNode newRoot( int venueID, string venueName )
    {
      // createRoot also makes venueID the instance's venue, so later loads and saves use it.
      return createRoot( venueID, getVenueString( venueID, venueName ) );
    }

    /// <summary>
    /// Create a TreeView root node using the venue information provided... mVenueID ... mVenueName.
    /// usefull for initialising a new tree
    /// </summary>
    /// <param name="venueID">Venue's ID number</param>
    /// <param name="rootName">Venue's name as it will appear on root node</param>
    /// <returns>TreeNode of root you have just created</returns>
    private TreeNode createRoot( int venueID, string rootName )
    {
      // The data is built with the previous mVenueID and then given the new one. The view is
      // cleared, so every existing node is discarded, and the root always gets image 1.
      SdlTreeNode tData = new SdlTreeNode( mVenueID );
      mSeq = 0;
      mVenueID = venueID;
      tData.mVenueID = mVenueID;
      tData.mName = rootName;
      tData.mDescription = "<root>";
      tData.mSeq = mSeq;
      treeView.Nodes.Clear();
      treeView.Nodes.Add( new TreeNode( tData.mName ) );
      treeView.Nodes[0].Tag = tData;
      treeView.Nodes[0].ImageIndex = treeView.Nodes[0].SelectedImageIndex = tData.mImageIndex = 1;
      return treeView.Nodes[0];
    }

    /// <summary>
    /// Deletes a branch/leaf from the tree
    /// </summary>
    /// <param name="delNode">Deleted node</param>
    public bool deleteNode( TreeNode delNode )
    {
      // Removes delNode and its subtree from its parent, located by position. The root cannot be
      // deleted and shows a warning box instead. Returns false if delNode is not among its
      // parent's children.
      bool retVal = false;
      if ( delNode.Parent == null )
      {
        MessageBox.Show( "Cannot delete the main tree", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning );
        return false;
      }
      int i = 0;
      for ( i = 0; i < delNode.Parent.Nodes.Count; i++ )
        if ( delNode.Parent.Nodes[i] == delNode )
        {
          delNode.Parent.Nodes.RemoveAt( i );
          retVal = true;
          break;
        }
      for ( i = 0; i < delNode.Nodes.Count; i++ )
        if ( delNode.Nodes[i] == delNode )
          delNode.Nodes.RemoveAt( i );
      return retVal;
    }

    /// <summary>
    /// Copy a node from one branch to an other
    /// </summary>
    /// <param name="parentNode">The node you are copying to</param>
    /// <param name="thisNode">The node you are copying from</param>
    /// <returns>The Node created</returns>
    public TreeNode copyNode( TreeNode parentNode, TreeNode thisNode )
    {
      // The top copy reuses thisNode's Tag data and image as they stand. Each descendant goes
      // through addNode instead, so it takes its text, colours and image from the current product,
      // type and rate-name lists.
      TreeNode newNode = null;
      SdlTreeNode tData = (SdlTreeNode)thisNode.Tag;
      newNode = new TreeNode();
      newNode.Text = tData.mName;
      newNode.Tag = tData;
      newNode.ImageIndex = newNode.SelectedImageIndex = tData.mImageIndex;
      foreach ( TreeNode childNode in thisNode.Nodes )
        copyChildNodes( newNode, childNode );
      parentNode.Nodes.Add( newNode );
      return newNode;
    }

    private void copyChildNodes( TreeNode parentNode, TreeNode thisNode )
    {
      // addNode does not attach inactive or unmatched items, so such a node, and anything copied
      // below it, ends up outside the tree.
      TreeNode newNode = addNode( parentNode, (SdlTreeNode)thisNode.Tag );
      foreach ( TreeNode childNode in thisNode.Nodes )
        copyChildNodes( newNode, childNode );
    }

    /// <summary>
    /// Add a new node to a parent node
    /// </summary>
    /// <param name="parentNode">TreeNode that you are adding the node to</param>
    /// <param name="tData">Data to load into the new TreeNode</param>
    /// <returns>New TreeNode</returns>
    public TreeNode addNode( TreeNode parentNode, SdlTreeNode tData )
    {
      // Adds a normal node; error marking is used only by doLoad.
      return addNode( parentNode, tData, false );
    }


    /// <summary>
    /// Will append availiability and/or pricing to the names displayed on the tree view
    /// </summary>
    /// <param name="rateNameID">Type of rate to show</param>
    /// <param name="rateDate">Dates availability/rates data</param>
    /// <param name="doSimple">Replace the node text with the item description instead of appending it</param>
    public void displayAdditionalInfo( int rateNameID, DateTime rateDate, bool doSimple )
    {
      // Needs the active venue to have a default rate, which also stands in when rateNameID is 0
      // or less. A rate ID with no entry in the rate-name list leaves the tree untouched.
      string rateName = "";
      if ( SdlVenues.ActiveVenue.DefaultRateNameID <= 0 )
      {
        MessageBox.Show( "No default Rate was setup in the Venue's settings...", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information );
        return;
      }
      if ( rateNameID <= 0 ) rateNameID = SdlVenues.ActiveVenue.DefaultRateNameID;
      if ( BrameviaRateNames.mRateNames != null ) for ( int i = 0; i < BrameviaRateNames.mRateNames.Length; i++ )
        {
          if ( BrameviaRateNames.mRateNames[i].RateNameID == rateNameID )
          {
            rateName = BrameviaRateNames.mRateNames[i].Name;
            break;
          }
        }
      if ( rateName.Length <= 0 ) return;
      if ( mRatePricesForRateNameID != rateNameID )
      {
        mRatePricesForRateNameID = rateNameID;
      }
      // The suffix is appended on every call, so calling twice repeats it on the root's text.
      treeView.Nodes[0].Text = treeView.Nodes[0].Text + " using Rate '" +
        rateName + "' on " + rateDate.Date.ToLongDateString();
      addAddAdditionalInfo( treeView.Nodes[0], rateNameID, rateDate, doSimple );
    }

    string getProductString( int productID, string pText, DateTime rateDate, bool doSimple )
    {
      // With doSimple the text becomes the product's description plus a space; otherwise it is the
      // trimmed text with the description in brackets, so "Room" with description "Double" gives
      // "Room (Double) ". An unknown ID returns the text unchanged.
      string retVal = pText;
      foreach ( BrameviaProduct product in BrameviaProducts.mProducts )
        if ( product.ProductID == productID )
        {
          if ( doSimple )
            retVal = product.Description + " ";
          else
            retVal = pText.Trim() + " (" + product.Description + ") ";
          break;
        }
      return retVal;
    }

    string getPackageString( int packageRateNameID, string pText, DateTime rateDate, bool doSimple )
    {
      // Works like getProductString but uses the package's rate-name description; the caller
      // checks that the rate-name list exists.
      string retVal = pText;
      for ( int i = 0; i < BrameviaRateNames.mRateNames.Length; i++ )
        if ( BrameviaRateNames.mRateNames[i].RateNameID == packageRateNameID )
        {
          if ( doSimple )
            retVal = BrameviaRateNames.mRateNames[i].Description + " ";
          else
            retVal = pText.Trim() + " (" + BrameviaRateNames.mRateNames[i].Description + ") ";
          break;
        }
      return retVal;
    }

    private void addAddAdditionalInfo( TreeNode fromNode, int rateNameID, DateTime rateDate, bool doSimple )
    {
      SdlTreeNode tData;
      // Visits every descendant of fromNode but not fromNode itself; nodes with neither a product
      // nor a package ID keep their text.
      foreach ( TreeNode childNode in fromNode.Nodes )
      {
        tData = (SdlTreeNode)childNode.Tag;
        if ( tData.mProductID > 0 )
        {
          childNode.Text = getProductString( tData.mProductID, childNode.Text, rateDate, doSimple );
        }
        else if ( tData.mPackageRateNameID > 0 && BrameviaRateNames.mRateNames != null )
        {
          childNode.Text = getPackageString( tData.mPackageRateNameID, childNode.Text, rateDate, doSimple );
        }
        if ( childNode.Nodes.Count > 0 ) addAddAdditionalInfo( childNode, rateNameID, rateDate, doSimple );
      }
    }
    //---------------------------------------------------------------------------------
    // Add a new node to the ParentNode (If none specified, add to root)
    //---------------------------------------------------------------------------------
    private TreeNode addNode( TreeNode parentNode, SdlTreeNode tData, bool err )
    {
      // Builds a node from tData and attaches it to parentNode only when the item is active.
      bool isActive = false;
      TreeNode newNode = new TreeNode();
      tData.mError = err;
      // Error nodes keep the missing parent ID in their description and show "error:" before their
      // name.
      if ( err )
      {
        tData.mDescription = "ParentNode " + tData.mParentNode +
          " not found for Node " + tData.mName;
        tData.mName = "error:" + tData.mName;
      }
      newNode.Text = tData.mName;
      // tData's own image is used only when it is non-negative and the view has an image list; a
      // product or type match below replaces it.
      if ( tData.mImageIndex >= 0 )
        if ( treeView.ImageList != null )
          newNode.ImageIndex = newNode.SelectedImageIndex = tData.mImageIndex;

      // Product and type nodes take their name, description and image from the cached lists, so
      // stored names are refreshed on every load. Active products show "Name - Description", and
      // inactive ones show "Name (inactive)".
      if ( tData.mProductID > 0 )
      {

        foreach ( BrameviaProduct product in BrameviaProducts.mProducts )
        {
          if ( product.ProductID == tData.mProductID )
          {
            newNode.ForeColor = product.ForeColor;
            newNode.BackColor = product.BackColor;
            isActive = product.IsActive;
            if ( product.IsActive )
              newNode.Text = product.Name + " - " + product.Description;
            else
              newNode.Text = product.Name + " (inactive)";
            tData.mName = product.Name;
            tData.mDescription = product.Description;
            newNode.SelectedImageIndex = newNode.ImageIndex = product.ImageIndex;
            tData.mImageIndex = (short)product.ImageIndex;
            break;
          }
        }
      }
      else if ( tData.mProductTypeID > 0 )
      {
        foreach ( BrameviaProductType productType in BrameviaProductTypes.mProductTypes )
        {
          if ( productType.ProductTypeID == tData.mProductTypeID )
          {
            newNode.Text = productType.Name;
            tData.mName = productType.Name;
            tData.mDescription = productType.Description;
            isActive = productType.IsActive;
            if ( !productType.IsActive )
              newNode.Text = newNode.Text + " (inactive)";
            newNode.SelectedImageIndex = newNode.ImageIndex = productType.ImageIndex;
            tData.mImageIndex = (short)productType.ImageIndex;
            break;
          }
        }
      }
      else if ( tData.mPackageRateNameID > 0 )
      {
        foreach ( BrameviaRateName rateName in BrameviaRateNames.mRateNames )
        {
          if ( rateName.RateNameID == tData.mPackageRateNameID )
          {
            tData.mName = rateName.Name;
            tData.mDescription = rateName.Description;
            isActive = rateName.IsActive;
            // For an inactive package the suffix is added to the name read from the row, because
            // newNode.Text was set before the lookup.
            if ( rateName.IsActive )
              newNode.Text = rateName.Name + " - " + rateName.Description;
            else newNode.Text = newNode.Text + " (inactive)";
            break;
          }
        }
      }
      else isActive = true;
      newNode.Tag = tData;
      // A plain folder is always active. isActive stays false when an ID has no match in its list,
      // so unknown items, like inactive ones, are built but not attached, and the returned node is
      // detached.
      if ( isActive )
      {
        parentNode.Nodes.Add( newNode );
        if ( !err )
        {
          // The parent records the ID of its most recently attached child; error nodes leave the
          // root's record alone.
          SdlTreeNode parentData = (SdlTreeNode)parentNode.Tag;
          parentData.mChildNode = tData.mTreeNodeID;
          parentNode.Tag = parentData;
        }
        return parentNode.Nodes[parentNode.Nodes.Count - 1];
      }
      else return newNode;
    }

    //---------------------------------------------------------------------------------
    // Recursive search for TreeNode with matching ID
    //---------------------------------------------------------------------------------
    public TreeNode searchNode( TreeNode fromNode, int nodeID )
    {
      // Searches depth first in preorder and returns the first node whose mTreeNodeID matches, or
      // null; a null start means the root.
      if ( fromNode == null ) fromNode = treeView.Nodes[0];
      if ( ((SdlTreeNode)fromNode.Tag).mTreeNodeID == nodeID ) return fromNode;
      foreach ( TreeNode childNode in fromNode.Nodes )
      {
        if ( ((SdlTreeNode)childNode.Tag).mTreeNodeID == nodeID ) return childNode;
        if ( childNode.Nodes.Count > 0 )
        {
          TreeNode returnNode = searchNode( childNode, nodeID );
          if ( returnNode != null ) return returnNode;
        }
      }
      return null;
    }

    //---------------------------------------------------------------------------------
    // Save new ordering from TreeView to database
    //---------------------------------------------------------------------------------
    public bool save()
    {
      // Deletes every stored row for this tree and venue, then writes the whole tree back through
      // saveNode.
      bool savedOk = false;
      string sql = "DELETE FROM SdTreeNodes WHERE TreeNumber=" + mTreeID + " AND VenueID=" + mVenueID;
      OleDbConnection conDel = SdlDB.newConnection();
      // These guards run before the delete, so when any of them fails the SQL built above is never
      // sent.
      if ( mTreeID < 0 ) return false;
      if ( !mMaySave ) return false;
      if ( !SdlDB.Active ) return false;
      // The delete runs outside the try, so a failure here propagates without the wrapping
      // message.
      conDel.Open();
      OleDbCommand cmdDel = new OleDbCommand( sql, conDel );
      cmdDel.ExecuteNonQuery();
      conDel.Close();
      try
      {
        mSeq = 0;
        conDel.Open();
        // Each node writes its own rows, so the connection opened here is not the one saveNode
        // uses. The result reflects the writes of every node in the tree.
        if ( saveNode( null ) ) savedOk = true;
        conDel.Close();
      }
      catch ( Exception e )
      {
        conDel.Close();
        throw new Exception( "Could not save TreeView", e );
      }
      // The venue's product change is signalled whenever the writes finish without an exception,
      // even if some append returned false.
      SdlDB.appsProductsChanged( mVenueID );
      return savedOk;
    }

    //---------------------------------------------------------------------------------
    // save next node in branch (recursive function)
    //---------------------------------------------------------------------------------
    private bool saveNode( TreeNode tNode )
    {
      // Writes tNode and then its children, depth first. Returns false if any append returned
      // false, but still writes the rest.
      bool success = false;
      int newParentNode;
      SdlTreeNode tData;
      OleDbConnection con = SdlDB.newConnection();
      if ( tNode == null ) tNode = treeView.Nodes[0];
      // Each node takes a new number from the SdTreeNodes sequence. Its children record that
      // number as their parent before they are written, and the same value is handed to this
      // node's append, so the stored links are renumbered on every save.
      newParentNode = SdlSequence.getNextValue( con, "SdTreeNodes" );
      if ( tNode.Nodes.Count > 0 )
      {
        foreach ( TreeNode childNode in tNode.Nodes )
        {
          tData = (SdlTreeNode)childNode.Tag;
          tData.mParentNode = newParentNode;
          childNode.Tag = tData;
        }
      }
      tData = (SdlTreeNode)tNode.Tag;
      // mSeq is incremented before the children are written, so a node always gets a lower number
      // than its descendants: root 1, first child 2, that child's first child 3.
      success = tData.append( mTreeID, newParentNode, ++mSeq );

      if ( tNode.Nodes.Count > 0 )
      {
        foreach ( TreeNode childNode in tNode.Nodes )
          if ( !saveNode( childNode ) ) success = false;
      }
      return success;
    }

    /// <summary>
    /// Search for all Parent Heirachy to a specific product
    /// </summary>
    /// <param name="productID">ID of product you are searching for</param>
    /// <returns>Array of all BrameviaTreeNode with 'Product Data'</returns>
    public SdlTreeNode[] searchParents( int productID )
    {
      // Returns the Tag data of the direct parent of each node whose product ID matches, in
      // preorder with one entry per match, or null when nothing matches. For root > A > product 7
      // and root > B > product 7 it returns A's data, then B's.
      SdlTreeNode[] tData = null;
      TreeNode rootNode = treeView.Nodes[0];
      searchProductParents( rootNode, productID, ref tData );
      return tData;
    }

    /// <summary>
    /// Adds node to SdlTreeNode Array
    /// </summary>
    /// <param name="pData"></param>
    /// <param name="pNodes"></param>
    /// <returns></returns>
    private SdlTreeNode[] addToArray( SdlTreeNode pData, SdlTreeNode[] pNodes )
    {
      // Returns a new array one element longer with pData last; a null pNodes gives a one-element
      // array. Every call copies the whole array.
      SdlTreeNode[] retVal = null;
      if ( pNodes == null )
      {
        retVal = new SdlTreeNode[1];
      }
      else
      {
        retVal = new SdlTreeNode[pNodes.Length + 1];
        Array.Copy( pNodes, retVal, pNodes.Length );
      }
      retVal[retVal.Length - 1] = pData;
      return retVal;

    }

    /// <summary>
    /// Search the entire tree for a specific ProductID
    /// Returns all of the parents that lead to this node as an SdlTreeNode Array 
    /// </summary>
    /// <param name="fromNode">Start Search from this node </param>
    /// <param name="productID">Product's Id we are searching for</param>
    /// <param name="pNodes">Returning Parents from root -> product</param>
    private void searchProductParents( TreeNode fromNode, int productID, ref SdlTreeNode[] pNodes )
    {
      SdlTreeNode tData;
      // Only children are tested, so a matching fromNode adds nothing itself.
      foreach ( TreeNode childNode in fromNode.Nodes )
      {
        tData = (SdlTreeNode)childNode.Tag;
        if ( tData.mProductID == productID ) pNodes = addToArray( (SdlTreeNode)fromNode.Tag, pNodes );
        if ( childNode.Nodes.Count > 0 ) searchProductParents( childNode, productID, ref pNodes );
      }
    }
  }

  /// <summary>
  /// Summary description for BrameviaTreeLayout.
  /// </summary>
  public class BrameviaTreeLayouts
  {
    /// <summary>
    /// Stays -1 until load finds a row or save takes a new sequence number.
    /// </summary>
    private int mTreeLayoutID = -1;
    private string mDescription = "";
    private string mLayoutString = "";
    public BrameviaTreeLayouts()
    {
      mTreeLayoutID = -1;
      mDescription = "";
      mLayoutString = "";
    }

    public string Description
    {
      get { return mDescription; }
      set { mDescription = value; }
    }
    public string LayoutString
    {
      get { return mLayoutString; }
      set { mLayoutString = value; }
    }

    public bool load( int venueID, int layoutNum )
    {
      // The fields are cleared first, so a miss leaves empty values and returns false. When
      // several rows share the venue and layout number, only the first one read is used.
      bool retVal = false;
      string sql;
      OleDbConnection con = SdlDB.newConnection();
      mTreeLayoutID = -1;
      mDescription = "";
      mLayoutString = "";
      try
      {
        sql = "SELECT TOP 1 TreeLayoutID,Description,LayoutStr FROM SdTreeLayouts WHERE VenueID=" + venueID + " AND LayoutNum=" + layoutNum;
        OleDbCommand cmd = new OleDbCommand( sql, con );
        con.Open();
        OleDbDataReader reader = cmd.ExecuteReader();
        if ( reader.Read() )
        {
          retVal = true;
          mTreeLayoutID = reader.GetInt32( 0 );
          if ( reader.IsDBNull( 1 ) ) mDescription = "";
          else mDescription = reader.GetString( 1 ).Trim();
          if ( reader.IsDBNull( 2 ) ) mLayoutString = "";
          else mLayoutString = reader.GetString( 2 ).Trim();
        }
        reader.Close();
        con.Close();
      }
      catch ( Exception e )
      {
        con.Close();
        // Rethrows with the layout number and venue in the message and the original exception kept
        // as the inner exception.
        throw new Exception( "Error loading TreeLayout(" + layoutNum + ") for VenueID(" + venueID + ")", e );
      }
      return retVal;
    }

    public bool save( int venueID, int layoutNum )
    {
      // Replaces the stored layout: every row for this venue and layout number is deleted first,
      // and a failure during the delete is ignored.
      bool retVal = false;
      string sql;
      OleDbConnection con = SdlDB.newConnection();
      sql = "DELETE FROM SdTreeLayouts WHERE LayoutNum=" + layoutNum
        + " AND VenueID=" + venueID;
      try
      {
        con.Open();
        OleDbCommand cmd = new OleDbCommand( sql, con );
        cmd.ExecuteNonQuery();
        con.Close();
      }
      catch
      {
        con.Close();
      }
      // An empty layout string stops right after the delete and reports success, so saving an
      // empty string removes the layout.
      if ( mLayoutString.Length <= 0 ) return true;
      // A new ID is taken on every save.
      mTreeLayoutID = SdlSequence.getNextValue( con, "SdTreeLayouts" );

      sql = "INSERT INTO SdTreeLayouts ("
        + "TreeLayoutID,"
        + "VenueID,"
        + "LayoutNum,"
        + "Description,"
        + "LayoutStr"
        + ") VALUES ("
        + mTreeLayoutID + ","
        + SdlDB.SQLSetIdStr( venueID ) + ","
        + layoutNum + ","
        + VelreNix.Tables.SQLString( "SdTreeLayouts", "Description", mDescription, true ) + ","
        + VelreNix.Tables.SQLString( "SdTreeLayouts", "LayoutStr", mLayoutString, true )
        + ")";
      try
      {
        con.Open();
        OleDbCommand cmd = new OleDbCommand( sql, con );
        // Success means exactly one row was inserted.
        retVal = (cmd.ExecuteNonQuery() == 1);
        con.Close();
      }
      catch ( Exception e )
      {
        con.Close();
        throw new Exception( "Error saving TreeLayout(" + layoutNum + ") for VenueID(" + venueID + ")", e );
      }
      return retVal;
    }
  }
}
