/*
 * Keeps in-memory copies of the GarletorProducts and GarletorProductStatuses tables in static
 * arrays, loaded over OleDb, and answers lookups by product ID with linear scans.
 * BrameviaProducts.loadAll fills mProducts, either from the constructor or from reload. The static
 * getters read that array, and those that ask about a product's type also join to
 * BrameviaProductTypes.mProductTypes. BrameviaProduct.save writes one product with an INSERT or
 * UPDATE and then updates the cache through addProduct or resetProduct, so the array tracks the
 * table. BrameviaProductStatuses loads statuses the same way and applies a check-in or check-out
 * status to a cached product by changing its status ID and saving it.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing;

using JalvaVel;

namespace BelraBex {
  public partial class BrameviaProducts {
    /// <summary>
    /// Shared product cache. It stays null until loadAll reads a table with at least one row. Its
    /// order follows loadAll's ORDER BY, with products added later appended at the end. Every
    /// static lookup here scans it, and save() replaces or appends entries.
    /// </summary>
    public static BrameviaProduct[] mProducts = null;

    //---------------------------------------------------------------------

    public BrameviaProducts() {
      // Loads only when the cache is still null, so later instances reuse the same static array;
      // call reload() to pick up changes made to the table.
      if (mProducts == null) loadAll();
    }

    //---------------------------------------------------------------------

    public static bool reload() {
      // Nulling the cache first makes loadAll always run. If the database is inactive or the table
      // is empty, the cache stays null and every lookup returns its not-found value.
      mProducts = null;
      return loadAll();
    }

    //---------------------------------------------------------------------

    public static BrameviaProduct getProduct(int prodID) {
      // IDs of 0 or below are never matched, so an unsaved product with ID -1 is not found. The
      // first cached product with the ID wins.
      if (mProducts != null && prodID > 0) {
        foreach (BrameviaProduct product in mProducts) {
          if (prodID == product.ProductID) return product; // found
        }
      }
      return null;   // not found
    }

    //---------------------------------------------------------------------

    public static bool resetProduct(BrameviaProduct product) {
      // Puts the passed object itself into the matching slot, so later lookups return the caller's
      // instance. It returns false and leaves the cache unchanged when the cache is null, the ID
      // is not positive, or the ID is not cached.
      if (mProducts != null && product.ProductID > 0) {
        for (int i = 0; i < mProducts.Length; i++)
          if (mProducts[i].ProductID == product.ProductID) {
            mProducts[i] = product;
            return true; // found
          }
      }
      return false; // not found
    }

    //---------------------------------------------------------------------

    public static string getRateString(int productID, DateTime ratesDate) {
      return "";
    }

    //---------------------------------------------------------------------

    public static string getProductName(int prodID) {
      // The "" result for an unknown ID cannot be told apart from a cached product whose Name is
      // empty.
      if (mProducts != null && prodID > 0) {
        foreach (BrameviaProduct product in mProducts) {
          if (prodID == product.ProductID) return product.Name; // found
        }
      }
      return "";   // not found
    }

    //---------------------------------------------------------------------

    /// <summary>
    /// Gets the pos product pName in the products table, otherwise it adds a new one.
    /// </summary>
    /// <param name="pName">product/pos outlet name</param>
    /// <returns>ProdID or -1 if not found</returns>

    public static int getPOSProductID(string pName) {
      // -1 is returned when either cache is missing, when no "Point of Sale" type exists, or when
      // save() fails.
      int retVal = -1;

      // Both caches are required: the type cache to find the POS type, the product cache to search
      // and extend.
      if (BrameviaProductTypes.mProductTypes == null) return retVal;
      if (mProducts == null) return retVal;

      foreach (BrameviaProduct product in mProducts) {
        // A POS product matches only when both Name and Description equal pName, which is how one
        // is created below. A product with that name but another description is not reused, and a
        // new one is added.
        if (product.Name == pName && product.Description == pName) {
          return product.ProductID; // found
        }
      }

      // find the product type id for pos

      int posProdTypeID = -1;
      // The first type whose Name is exactly "Point of Sale" is used, compared case-sensitively.
      // If no such type exists, posProdTypeID stays -1 and nothing is added.
      foreach (BrameviaProductType productType in BrameviaProductTypes.mProductTypes) {
        if (productType.Name == "Point of Sale") {
          posProdTypeID = productType.ProductTypeID;
          break;
        }
      }

      // add the pos product

      if (posProdTypeID > 0) {
        BrameviaProduct addedProduct = new BrameviaProduct();
        addedProduct.Name = pName;
        addedProduct.Description = pName;
        addedProduct.ProductTypeID = posProdTypeID;
        // The constructor already sets the active venue; it is set again here from the same
        // source, at call time.
        addedProduct.VenueID = GarletorVenues.ActiveVenueID;
        // The array is grown here only after a successful save, and only if save() has not
        // already added the product on insert.
        if (addedProduct.save()) {
          if (getProduct(addedProduct.ProductID) == null) {
            BrameviaProduct[] ps = new BrameviaProduct[mProducts.Length + 1];
            Array.Copy(mProducts, ps, mProducts.Length);
            ps[mProducts.Length] = addedProduct;
            mProducts = ps;
          }
          // On insert, save() has replaced the -1 ID with the next sequence value, so this returns
          // the new row's ID.
          retVal = addedProduct.ProductID;
        }
      }
      return retVal;
    }

    //---------------------------------------------------------------------

    public static string getProductTellExt(int prodID) {
      // Returns the cached Postings text. The "" for an unknown ID matches what loadAll stores
      // when the Postings column was NULL.
      if (mProducts != null && prodID > 0) {
        foreach (BrameviaProduct product in mProducts) {
          if (prodID == product.ProductID) return product.Postings; // found
        }
      }
      return "";   // not found
    }

    //---------------------------------------------------------------------

    public static string getProductTypeName(int prodID) {
      if (mProducts != null && prodID > 0) {
        foreach (BrameviaProduct product in mProducts) {
          if (product.ProductID == prodID) {
            // BrameviaProductTypes.mProductTypes must be loaded once a product matches, because it
            // is scanned without a null check. The join goes from product to type through
            // ProductTypeID.
            foreach (BrameviaProductType productType in BrameviaProductTypes.mProductTypes) {
              if (productType.ProductTypeID == product.ProductTypeID) {
                return productType.Name;
              }
            }
            // Ends the product scan after the first ID match even when no type matches, so the
            // method returns "".
            break;  // found in products but not found in productTypes!
          }
        }
      }
      return "";    // not found
    }

    //---------------------------------------------------------------------

    public static int getProductDisplaySequence(int prodID) {
      if (mProducts != null && prodID > 0) {
        foreach (BrameviaProduct product in mProducts) {
          if (prodID == product.ProductID) return product.DisplaySequence; // found
        }
      }
      // 0 is also the default DisplaySequence of a new product, so a missing product looks the
      // same as one with sequence 0.
      return 0;   // not found
    }

    //---------------------------------------------------------------------

    /// <summary>
    /// returns the product type type
    /// </summary>
    /// <param name="prodTypeID">the products product type id</param>
    /// <returns>product type type</returns>

    public static BrameviaProductType.ProductTypeTypes getProductTypesType(int prodTypeID) {
      // The guard checks the product cache, yet the loop reads the type cache, so both must be
      // loaded. A type ID missing from the type cache falls through to IsAccommodation, the same
      // answer as a real accommodation type.
      if (mProducts != null && prodTypeID > 0) {
        foreach (BrameviaProductType productType in BrameviaProductTypes.mProductTypes) {
          if (productType.ProductTypeID == prodTypeID) return productType.ProductTypeType; // found
        }
      }
      return BrameviaProductType.ProductTypeTypes.IsAccommodation; // not found;
    }

    //---------------------------------------------------------------------

    /// <summary>
    /// returns the product product type type
    /// </summary>
    /// <param name="prodID">the product id</param>
    /// <returns>product product type type</returns>

    public static BrameviaProductType.ProductTypeTypes getProductsProductTypeType(int prodID) {
      // Two-step join. For example, product 12 with ProductTypeID 3 returns the ProductTypeType of
      // type 3. An unknown product, or a product whose type is not cached, falls back to
      // IsAccommodation.
      if (mProducts != null && prodID > 0) {
        foreach (BrameviaProduct product in mProducts) {
          if (product.ProductID == prodID) {
            foreach (BrameviaProductType productType in BrameviaProductTypes.mProductTypes) {
              if (productType.ProductTypeID == product.ProductTypeID)
                return productType.ProductTypeType; // found
            }
            break;  // not found in productTypes!
          }
        }
      }
      return BrameviaProductType.ProductTypeTypes.IsAccommodation; // not found;
    }

    //---------------------------------------------------------------------

    public static bool isAccommodation(int prodID) {
      // Has no null or ID guards, so both caches must be loaded before calling. An unknown product
      // or missing type gives false here, while getProductsProductTypeType gives IsAccommodation
      // for the same case.
      foreach (BrameviaProduct product in mProducts) {
        if (product.ProductID == prodID) {
          foreach (BrameviaProductType productType in BrameviaProductTypes.mProductTypes) {
            if (productType.ProductTypeID == product.ProductTypeID)
              return productType.ProductTypeType == BrameviaProductType.ProductTypeTypes.IsAccommodation; // found
          }
          break; // not found in productTypes!
        }
      }
      return false; // not found;
    }

    //---------------------------------------------------------------------

    public static bool accommodationExists() {
      if (mProducts == null) return false;

      // Returns true at the first product that is not hidden and whose type resolves to
      // IsAccommodation. Because getProductTypesType defaults to IsAccommodation, a product whose
      // type is missing from the type cache also counts.
      foreach (BrameviaProduct product in mProducts) {
        if (getProductTypesType(product.ProductTypeID) == BrameviaProductType.ProductTypeTypes.IsAccommodation) {
          if (!product.IsHidden) {
            return true;
          }
        }
      }

      return false;
    }

    //---------------------------------------------------------------------

    public static bool isConference(int prodID) {
      // Same shape and preconditions as isAccommodation, testing for IsConference instead.
      foreach (BrameviaProduct product in mProducts) {
        if (product.ProductID == prodID) {
          foreach (BrameviaProductType productType in BrameviaProductTypes.mProductTypes) {
            if (productType.ProductTypeID == product.ProductTypeID)
              return productType.ProductTypeType == BrameviaProductType.ProductTypeTypes.IsConference; // found
          }
          break; // not found in productTypes!
        }
      }
      return false; // not found;
    }

    //---------------------------------------------------------------------

    public static bool is24Hours(int prodID) {
      // Reads the Is24Hours flag of the product's type, not a flag on the product. An unknown
      // product or missing type gives false.
      foreach (BrameviaProduct product in mProducts) {
        if (product.ProductID == prodID) {
          foreach (BrameviaProductType productType in BrameviaProductTypes.mProductTypes) {
            if (productType.ProductTypeID == product.ProductTypeID) {
              return productType.Is24Hours; // found
            }
          }
          break; // not found in productTypes!
        }
      }
      return false; // not found;
    }

    //---------------------------------------------------------------------

    public static bool isInternetBlocked(int prodID) {
      // Reads IsInternetBlocked from the product's type, not the product's own IsInternetBlocked
      // property. Both caches must be loaded.
      foreach (BrameviaProduct product in mProducts) {
        if (product.ProductID == prodID) {
          foreach (BrameviaProductType productType in BrameviaProductTypes.mProductTypes) {
            if (productType.ProductTypeID == product.ProductTypeID) {
              return productType.IsInternetBlocked; // found
            }
          }
          break; // not found in productTypes!
        }
      }
      // Unlike the other flag lookups, the fallback is true: a product that is not cached, or
      // whose type is missing, is treated as blocked.
      return true; // not found -> default
    }

    //---------------------------------------------------------------------

    /// <summary>
    /// returns a products description
    /// </summary>
    /// <param name="prodID">the product id of a product</param>
    /// <returns>the products description</returns>

    public static string getProductDescription(int prodID) {
      if (mProducts != null && prodID > 0) {
        foreach (BrameviaProduct product in mProducts) {
          if (prodID == product.ProductID) return product.Description; // found
        }
      }
      return "";   // not found
    }

    //---------------------------------------------------------------------

    /// <summary>
    /// returns a products product type id
    /// </summary>
    /// <param name="prodID">the product id</param>
    /// <returns>the products product type id</returns>

    public static int getProductTypeID(int prodID) {
      // -1 matches the default ProductTypeID of a new BrameviaProduct, which save() refuses to
      // write.
      if (mProducts != null && prodID > 0) {
        foreach (BrameviaProduct product in mProducts) {
          if (prodID == product.ProductID) return product.ProductTypeID; // found
        }
      }
      return -1; // not found
    }

    //---------------------------------------------------------------------

    public static bool addProduct(BrameviaProduct pProduct) {
      // With a null cache the product is not cached and false is returned. Otherwise the array
      // grows by one through a full copy, and the product goes last. IDs are not checked, so
      // adding a cached ID leaves two entries, and lookups return the earlier one.
      if (mProducts == null) return false;

      BrameviaProduct[] ps = new BrameviaProduct[mProducts.Length + 1];
      Array.Copy(mProducts, ps, mProducts.Length);
      ps[mProducts.Length] = pProduct;
      mProducts = ps;

      return true;
    }

    //---------------------------------------------------------------------

    /// <summary>
    /// quite tricky function. Used for automatically assigning a room  with a given type to the reservation.
    /// </summary>
    /// <param name="pProductTypeID">the fixed room type</param>
    /// <param name="pArrival">the stay start date</param>
    /// <param name="pDeparture">the stay end date</param>
    /// <returns>a free product of the specified type or -1</returns>

    public static int getFirstAvailRoom(int pProductTypeID, DateTime pArrival, DateTime pDeparture) {
      int retVal = -1;
      int[] rmResrvStack;
      // Slot i of the returned counts is read as the reservation count for mProducts[i], so the
      // two arrays must be in the same order, and the counts must be no longer than the cache. A
      // null result gives -1.
      if ((rmResrvStack = GarletorVenues.ActiveVenue.countReservationsOnAllProducts(pArrival, pDeparture, true, "", "", -1)) != null) {
        if (rmResrvStack != null) {
          for (int i = 0; i < rmResrvStack.Length; i++) {
            // Picks the first product in cache order (venue, display sequence, type, name) that
            // has the requested type and zero reservations in the period, resolves to
            // accommodation and is active. Example: counts {2,0,0} with matching types at indices
            // 0 and 2 returns the product at index 2. Hidden products are not skipped.
            if (mProducts[i].ProductTypeID == pProductTypeID) { // found a room with the specified type
              if (rmResrvStack[i] == 0) { // allocate first free room
                if (isAccommodation(mProducts[i].ProductID) && mProducts[i].IsActive) {
                  retVal = mProducts[i].ProductID; // found a room
                  break;
                }
              }
            }
          }
        }
      }

      return retVal;
    }

    //---------------------------------------------------------------------

    private static bool loadAll() {
      // Counts the rows stored; the result is true only when at least one row was read.
      int i = 0;
      OleDbConnection conn = GarletorDB.newConnection();
      // When the database is inactive, this returns false before the cache is touched, so a cache
      // loaded earlier survives unless reload() already nulled it.
      if (!GarletorDB.Active) return false;

      mProducts = null;

      try {
        // The array is sized by a separate count query. Rows beyond that count are dropped by the
        // check in the loop. If fewer rows come back, the trailing slots stay null.
        int prodCount = GarletorDB.countRows("GarletorProducts", "");

        if (prodCount > 0) {
          mProducts = new BrameviaProduct[prodCount];

          // This ORDER BY fixes the cache order that getFirstAvailRoom relies on when it picks the
          // first free room.
          string sql = "SELECT ProductID,ProductTypeID,VenueID,Responsible_UserID,IsActive,IsTaxable,IntBlocked,IsHidden,IsDummy,Name,Description,DateCreated,DispSequence,ColForeR,ColForeG,ColForeB,ColBackR,ColBackG,ColBackB,ImageIndex,Postings,ProductStatusID,CostPerc FROM GarletorProducts ORDER BY VenueID,DispSequence,ProductTypeID,Name";
          OleDbCommand cmd = new OleDbCommand(sql, conn);
          conn.Open();
          OleDbDataReader dr = cmd.ExecuteReader();

          i = 0;
          while (dr.Read()) {
            if (i >= prodCount) break;

            int productID = GarletorDB.SQLGetId(dr, 0);
            // The constructor also sets VenueID to the active venue; the stored VenueID read below
            // overwrites it.
            mProducts[i] = new BrameviaProduct(productID);

            mProducts[i].ProductID = productID;
            mProducts[i].ProductTypeID = dr.GetInt32(1);
            mProducts[i].VenueID = GarletorDB.SQLGetId(dr, 2);
            mProducts[i].ResponsibleUserID = GarletorDB.SQLGetId(dr, 3);
            mProducts[i].IsActive = dr.GetBoolean(4);
            mProducts[i].IsTaxable = dr.GetBoolean(5);
            mProducts[i].IsInternetBlocked = dr.GetBoolean(6);
            mProducts[i].IsHidden = dr.GetBoolean(7);
            mProducts[i].IsDummy = dr.GetBoolean(8);
            mProducts[i].Name = dr.GetString(9);
            // NULL descriptions and postings are cached as "", so the getters never return null
            // for these fields.
            if (dr.IsDBNull(10))
              mProducts[i].Description = "";
            else
              mProducts[i].Description = dr.GetString(10);
            mProducts[i].DateCreated = dr.GetDateTime(11);
            mProducts[i].DisplaySequence = dr.GetInt32(12);
            mProducts[i].ForeColorR = dr.GetByte(13);
            mProducts[i].ForeColorG = dr.GetByte(14);
            mProducts[i].ForeColorB = dr.GetByte(15);
            mProducts[i].BackColorR = dr.GetByte(16);
            mProducts[i].BackColorG = dr.GetByte(17);
            mProducts[i].BackColorB = dr.GetByte(18);
            mProducts[i].ImageIndex = dr.GetInt32(19);
            if (dr.IsDBNull(20))
              mProducts[i].Postings = "";
            else
              mProducts[i].Postings = dr.GetString(20);
            mProducts[i].ProductStatusID = GarletorDB.SQLGetId(dr, 21);
            // A NULL CostPerc is cached as -1, not the 0 default of a new product. save() writes
            // that -1 back as a number.
            mProducts[i].CostPerc = dr.IsDBNull(22) ? -1 : dr.GetDecimal(22);
            i++;
          }
          dr.Close();
          conn.Close();
        }
      }
      catch {
        // On any failure the connection is closed and the exception is rethrown. The cache may be
        // left partly filled, because the array was assigned before reading began.
        conn.Close();
        throw;
      }

      // An empty table yields false and leaves mProducts null.
      return (i > 0);
    }
  } //public class BrameviaProducts {

  //---------------------------------------------------------------------

  /// <summary>
  /// this class encapsulates an object in the GarletorProducts table.
  /// </summary>
  
  public partial class BrameviaProduct {
    public int ProductID {
      get { return mProductID; }
      set { mProductID = value; }
    }

    public int ProductTypeID {
      get { return mProductTypeID; }
      set { mProductTypeID = value; }
    }

    public int ProductStatusID {
      get { return mProductStatusID; }
      set { mProductStatusID = value; }
    }

    public int VenueID {
      get { return mVenueID; }
      set { mVenueID = value; }
    }

    public int ResponsibleUserID {
      get { return mResponsibleUserID; }
      set { mResponsibleUserID = value; }
    }

    public int DisplaySequence {
      get { return mDispSequence; }
      set { mDispSequence = value; }
    }

    /// <summary>
    /// in GarletorProducts table.
    /// </summary>
    
    public int ImageIndex {
      get { return mImageIndex; }
      set { mImageIndex = value; }
    }

    public bool IsActive {
      get { return mIsActive; }
      set { mIsActive = value; }
    }

    public bool IsTaxable {
      get { return mIsTaxable; }
      set { mIsTaxable = value; }
    }

    public bool IsInternetBlocked {
      get { return mInternetBlocked; }
      set { mInternetBlocked = value; }
    }

    public bool IsHidden {
      get { return mIsHidden; }
      set { mIsHidden = value; }
    }

    public bool IsDummy {
      get { return mIsDummy; }
      set { mIsDummy = value; }
    }

    public string Name {
      get { return mName; }
      set { mName = value; }
    }

    public string Description {
      get { return mDescription; }
      set { mDescription = value; }
    }

    public string Postings {
      get { return mPostings; }
      set { mPostings = value; }
    }

    /// <summary>
    /// Built from the three stored bytes with full opacity. Setting it keeps only R, G and B, so
    /// any alpha in the assigned Color is dropped.
    /// </summary>
    public Color ForeColor {
      get { return Color.FromArgb(mColorForeR, mColorForeG, mColorForeB); }
      set {
        mColorForeR = value.R;
        mColorForeG = value.G;
        mColorForeB = value.B;
      }
    }

    public byte ForeColorR {
      get { return mColorForeR; }
      set { mColorForeR = value; }
    }

    public byte ForeColorG {
      get { return mColorForeG; }
      set { mColorForeG = value; }
    }

    public byte ForeColorB {
      get { return mColorForeB; }
      set { mColorForeB = value; }
    }

    /// <summary>
    /// Same byte-triple storage as ForeColor. The default bytes give white, against the black
    /// default foreground.
    /// </summary>
    public Color BackColor {
      get { return Color.FromArgb(mColorBackR, mColorBackG, mColorBackB); }
      set {
        mColorBackR = value.R;
        mColorBackG = value.G;
        mColorBackB = value.B;
      }
    }

    public byte BackColorR {
      get { return mColorBackR; }
      set { mColorBackR = value; }
    }

    public byte BackColorG {
      get { return mColorBackG; }
      set { mColorBackG = value; }
    }

    public byte BackColorB {
      get { return mColorBackB; }
      set { mColorBackB = value; }
    }

    public DateTime DateCreated {
      get { return mDateCreated; }
      set { mDateCreated = value; }
    }

    public decimal CostPerc {
      get { return mCostPerc; }
      set { mCostPerc = value; }
    }

    /// <summary>
    /// -1 marks an unsaved product. save() inserts when it sees -1 and replaces it with the next
    /// sequence value.
    /// </summary>
    private int mProductID = -1;
    /// <summary>
    /// save() writes nothing while this is not positive.
    /// </summary>
    private int mProductTypeID = -1;
    private int mProductStatusID = -1;
    private int mVenueID = -1;
    private int mResponsibleUserID = -1;
    private int mImageIndex = 0;
    private bool mIsActive = true;
    private bool mIsTaxable = true;
    private string mName = "";
    private string mDescription = "";
    private string mPostings = "";
    private bool mInternetBlocked = false;
    private bool mIsHidden = false;
    private bool mIsDummy = false;
    private int mDispSequence = 0;
    private byte mColorForeR = 0;
    private byte mColorForeG = 0;
    private byte mColorForeB = 0;
    private byte mColorBackR = 255;
    private byte mColorBackG = 255;
    private byte mColorBackB = 255;
    /// <summary>
    /// Filled lazily by initProductType from the type cache. The ProductTypeID setter does not
    /// reset it.
    /// </summary>
    private BrameviaProductType mProductType = null;
    /// <summary>
    /// Set only by loadAll or by save() on insert.
    /// </summary>
    private DateTime mDateCreated;
    private decimal mCostPerc = 0;

    /// <summary>
    /// Every constructor sets the venue from the active venue at construction time.
    /// </summary>
    public BrameviaProduct(int prodID) {
      mProductID = prodID;
      mVenueID = GarletorVenues.ActiveVenueID;
    }

    public BrameviaProduct(int prodTypeID, int prodID) {
      mProductTypeID = prodTypeID;
      mProductID = prodID;
      mVenueID = GarletorVenues.ActiveVenueID;
    }

    public BrameviaProduct() {
      mVenueID = GarletorVenues.ActiveVenueID;
    }

    /// <summary>
    /// MemberwiseClone copies field values, so the clone shares the cached mProductType reference
    /// with the original.
    /// </summary>
    public BrameviaProduct shallowClone() {
      return (BrameviaProduct)MemberwiseClone();
    }

    //---------------------------------------------------------------------

    public bool save() {
      bool ok = false;
      bool isInsert = false;
      OleDbConnection conn = GarletorDB.newConnection();
      // Returns false without writing when the database is inactive or no product type is set.
      if (!GarletorDB.Active) return false;
      if (!(mProductTypeID > 0)) return false;

      // new product

      string sql;
      // Insert path. The sequence value is stored in mProductID before the INSERT runs, so if the
      // INSERT throws, the object keeps that ID, and the next save() takes the UPDATE path.
      if (mProductID == -1) {
        mProductID = GarletorSequence.getNextValue(conn,"GarletorProducts");
        mDateCreated = DateTime.Now;
        isInsert = true;
        // Only DateCreated goes in as an OleDb parameter, the "?" placeholder. All other values
        // are formatted into the SQL text, and CostPerc uses InvariantCulture so 12.5 is written
        // with a '.' whatever the locale.
        sql = "INSERT INTO GarletorProducts (ProductID,ProductTypeID,VenueID,Responsible_UserID,Name," +
              "IsActive,IsTaxable,IsHidden,IsDummy,IntBlocked,Description,Postings," +
              "DispSequence,ColForeR,ColForeG,ColForeB,ColBackR,ColBackG,ColBackB,ImageIndex,ProductStatusID,DateCreated,CostPerc) VALUES (" +
              GarletorDB.SQLSetIdStr(mProductID) +
              "," +
              GarletorDB.SQLSetIdStr(mProductTypeID) +
              "," +
              GarletorDB.SQLSetIdStr(mVenueID) +
              "," +
              GarletorDB.SQLSetIdStr(mResponsibleUserID) +
              "," +
              VelreNix.Tables.SQLString("GarletorProducts", "Name", mName, false) +
              "," +
              GarletorDB.SQLBoolean(mIsActive) +
              "," +
              GarletorDB.SQLBoolean(mIsTaxable) +
              "," +
              GarletorDB.SQLBoolean(mIsHidden) +
              "," +
              GarletorDB.SQLBoolean(mIsDummy) +
              "," +
              GarletorDB.SQLBoolean(mInternetBlocked) +
              "," +
              VelreNix.Tables.SQLString("GarletorProducts", "Description", mDescription, true) +
              "," +
              VelreNix.Tables.SQLString("GarletorProducts", "Description", mPostings, true) +
              "," +
              mDispSequence.ToString() +
              "," +
              mColorForeR.ToString() +
              "," +
              mColorForeG.ToString() +
              "," +
              mColorForeB.ToString() +
              "," +
              mColorBackR.ToString() +
              "," +
              mColorBackG.ToString() +
              "," +
              mColorBackB.ToString() +
              "," +
              mImageIndex.ToString() +
              "," +
              GarletorDB.SQLSetIdStr(mProductStatusID) +
              ",?," +
              mCostPerc.ToString(CultureInfo.InvariantCulture) +
              " )";
      
      } else { // existing product
        // The UPDATE leaves DateCreated and ProductID untouched and matches the row by ProductID.
        sql = "UPDATE GarletorProducts SET ProductTypeID=" +
              GarletorDB.SQLSetIdStr(mProductTypeID) +
              ",VenueID=" +
              GarletorDB.SQLSetIdStr(mVenueID) +
              ",Responsible_UserID=" +
              GarletorDB.SQLSetIdStr(mResponsibleUserID) +
              ",IsActive=" +
              GarletorDB.SQLBoolean(mIsActive) +
              ",IsTaxable=" +
              GarletorDB.SQLBoolean(mIsTaxable) +
              ",IntBlocked=" +
              GarletorDB.SQLBoolean(mInternetBlocked) +
              ",IsHidden=" +
              GarletorDB.SQLBoolean(mIsHidden) +
              ",IsDummy=" +
              GarletorDB.SQLBoolean(mIsDummy) +
              ",Name=" +
              GarletorDB.SQLString(mName) +
              ",Description=" +
              GarletorDB.SQLString(mDescription, true) +
              ",Postings=" +
              GarletorDB.SQLString(mPostings, true) +
              ",DispSequence=" +
              mDispSequence.ToString() +
              ",ColForeR=" +
              mColorForeR.ToString() +
              ",ColForeG=" +
              mColorForeG.ToString() +
              ",ColForeB=" +
              mColorForeB.ToString() +
              ",ColBackR=" +
              mColorBackR.ToString() +
              ",ColBackG=" +
              mColorBackG.ToString() +
              ",ColBackB=" +
              mColorBackB.ToString() +
              ",ImageIndex=" +
              mImageIndex.ToString() +
              ",ProductStatusID=" +
              GarletorDB.SQLSetIdStr(mProductStatusID) +
              ",CostPerc=" +
              mCostPerc.ToString(CultureInfo.InvariantCulture) +
              " WHERE ProductID=" +
              GarletorDB.SQLSetIdStr(mProductID);
      }

      try {
        conn.Open();
        OleDbCommand com = new OleDbCommand(sql, conn);
        // The parameter is added only for inserts, because only the INSERT text contains the
        // placeholder. Date drops the time of day, so the stored value is midnight of the creation
        // day.
        if (isInsert)
          com.Parameters.Add("DateCreated", OleDbType.Date).Value = mDateCreated.Date; // Non-null OleDbType.Date values can not be null. In addition, a DateTime value has to be a day between January 1st, 1753 and December 31st, 9999. 
        // Success means exactly one affected row. An UPDATE for an ID no longer in the table
        // affects 0 rows, returns false and skips all cache work.
        ok = (com.ExecuteNonQuery() == 1);
        conn.Close();
        if (ok) {
          // A new product gets a tree node and is appended to the cache. On update, the cached
          // entry is replaced by this instance, so the caller's object becomes the cached one.
          if (isInsert) {
            GarletorTreeNode treeNode = new GarletorTreeNode(mVenueID);
            treeNode.appendNew(0, mVenueID, mProductTypeID, mProductID, -1, mName, mDescription);
            BrameviaProducts.addProduct(this);
          }
          else
            BrameviaProducts.resetProduct(this);
          
          // Runs after both inserts and updates, once the cache already holds the saved object.
          GarletorDB.appsProductsChanged(mVenueID);
          // Every successful save of an inactive product removes it from all month rates, not only
          // the save that deactivates it.
          if(!mIsActive)
            BrameviaMonthRates.removeProductFromAllRates(mProductID);
        }
      }
      catch (Exception ex) {
        conn.Close();
        // Wraps the failure with the product and type IDs and keeps the original as the inner
        // exception. The connection is closed first.
        throw new Exception("Could not save ProductID=" + mProductID + " on ProductTypeID=" + mProductTypeID, ex);
      }
      return ok;
    }

    /// <summary>
    /// Looks up and keeps the product's type from the type cache. When no type matches, it returns
    /// false and leaves mProductType null, so the next call searches again.
    /// </summary>
    private bool initProductType() {
      if (mProductType != null) return true;
      for (int i = 0; i < BrameviaProductTypes.mProductTypes.Length; i++)
        
        if (BrameviaProductTypes.mProductTypes[i].ProductTypeID == mProductTypeID) {
          mProductType = BrameviaProductTypes.mProductTypes[i];
          return true;
        }
      return false;
    }

    /// <summary>
    /// Reads the product ID from the first SdPosSetup row for the active venue. Returns -1 when the
    /// database is inactive or no row exists. This differs from
    /// BrameviaProducts.getPOSProductID(string), which finds or creates a product by name.
    /// </summary>
    public static int getPOSProductID() {
      int posID = -1;
      OleDbConnection conn = GarletorDB.newConnection();
      if (!GarletorDB.Active) return posID;

      try {
        string sql =
          "SELECT ProductID FROM SdPosSetup WHERE VenueID=" +
          GarletorVenues.ActiveVenueID;
        OleDbCommand cmd = new OleDbCommand(sql, conn);
        conn.Open();
        OleDbDataReader dr = cmd.ExecuteReader();
        if (dr.Read()) {
          posID = GarletorDB.SQLGetId(dr, 0);
        }
        dr.Close();
        conn.Close();
      }
      catch (Exception ex) {
        conn.Close();
        throw new Exception("Could not get POS ProductID", ex);
      }

      return posID;
    }

    /// <summary>
    /// Same pattern as getPOSProductID, reading the SdTelSetup row of the active venue.
    /// </summary>
    public static int getTELProductID() {
      int 
        telID = -1;
      OleDbConnection
        conn = GarletorDB.newConnection();
      if (!GarletorDB.Active) 
        return telID;

      try {
        string 
          sql =
            "SELECT ProductID FROM SdTelSetup WHERE VenueID=" +
            GarletorVenues.ActiveVenueID;
        OleDbCommand cmd = new OleDbCommand(sql, conn);
        conn.Open();
        OleDbDataReader dr = cmd.ExecuteReader();
        if (dr.Read()) {
          telID = GarletorDB.SQLGetId(dr, 0);
        }
        dr.Close();
        conn.Close();
      }
      catch (Exception ex) {
        conn.Close();
        throw new Exception("Could not get TEL ProductID", ex);
      }
      return telID;
    }

    /// <summary>
    /// Reads the Directory column of the active venue's SdPosSetup row. Returns "" when the
    /// database is inactive or no row exists.
    /// </summary>
    public static string getPOSDirectory() {
      string
        dirStr = "";
      OleDbConnection
        conn = GarletorDB.newConnection();
      if (!GarletorDB.Active) 
        return dirStr;

      try {
        string
          sql = "SELECT Directory FROM SdPosSetup WHERE VenueID=" + GarletorVenues.ActiveVenueID;
        OleDbCommand 
          cmd = new OleDbCommand(sql, conn);
        
        conn.Open();
        OleDbDataReader 
          dr = cmd.ExecuteReader();
        
        if (dr.Read()) {
          dirStr = GarletorDB.SQLGetString(dr, 0);
        }
        dr.Close();
        conn.Close();
      }
      catch (Exception ex) {
        conn.Close();
        throw new Exception("Could not get POS Directory", ex);
      }

      return dirStr;
    }

    /// <summary>
    /// checks if there are active reservations on this product; may not be deactivated if so
    /// </summary>
    /// <returns>success (MAYDEACT)</returns>

    public bool mayDeactivate() {
      // Builds the WHERE clause for countRows: active reservations on this product whose status is
      // not Cancelled, compared by the enum's integer value. Returns true only when the count is
      // zero.
      string 
        sql = "WHERE IsActive=" + GarletorDB.SQLBoolean(true);
        sql += " AND ProductID=" + ProductID;
        sql += " AND ReservationStatusID<>" + (int)BrameviaReservation.Statuses.Cancelled;
      return (GarletorDB.countRows("SdReservations",sql) <= 0);
    }

    /// <summary>
    /// Sets commissionAmount to 0 and returns false when the product is unsaved, its type is not in
    /// the type cache, or accountID is not positive. Otherwise commission is treated as a
    /// percentage of amount.
    /// </summary>
    public bool getCommission(int accountID, decimal amount, out decimal commissionAmount) {
      double commission = 0;

      commissionAmount = 0;

      if (mProductID <= 0) return false;

      if (!initProductType()) return false;

      if (accountID <= 0) return false;

      BrameviaAccountRates accountRates = new BrameviaAccountRates(accountID);

      commissionAmount = (amount * (decimal)commission) / 100M;
      return true;
    }
  } //public class BrameviaProduct {

  //---------------------------------------------------------------------

  /// <summary>
  /// encapsulates the GarletorProductStatuses storage
  /// </summary>

  public class BrameviaProductStatuses {
    /// <summary>
    /// Status cache ordered by Code. Null until loadAll reads at least one row.
    /// </summary>
    public static BrameviaProductStatus[] mProductStatuses = null;

    //---------------------------------------------------------------------

    public BrameviaProductStatuses() {
      // Loads only on the first construction, like the product cache.
      if (mProductStatuses == null) loadAll();
    }

    //---------------------------------------------------------------------

    public static bool reload() {
      mProductStatuses = null;
      return loadAll();
    }

    //---------------------------------------------------------------------

    private static bool loadAll() {
      int i = 0;
      OleDbConnection conn = GarletorDB.newConnection();
      // When the database is inactive, this returns false before the status cache is cleared.
      if (!GarletorDB.Active) return false;

      mProductStatuses = null;

      try {
        // Same count-then-read pattern as the product loader: extra rows are dropped, and missing
        // rows leave null slots.
        int statusCount = GarletorDB.countRows("GarletorProductStatuses", "");
        if (statusCount > 0) {
          mProductStatuses = new BrameviaProductStatus[statusCount];

          string sql = "SELECT ProductStatusID,IsActive,Code,Description,ColForeR,ColForeG,ColForeB,ColBackR,ColBackG,ColBackB,OnCheckIn,OnCheckOut FROM GarletorProductStatuses ORDER BY Code";
          OleDbCommand cmd = new OleDbCommand(sql, conn);
          conn.Open();
          OleDbDataReader dr = cmd.ExecuteReader();

          i = 0;

          while (dr.Read()) {
            if (i >= statusCount) break;

            int productStatusID = GarletorDB.SQLGetId(dr, 0);
            mProductStatuses[i] = new BrameviaProductStatus();

            mProductStatuses[i].ProductStatusID = productStatusID;
            mProductStatuses[i].IsActive = dr.GetBoolean(1);
            // The Code column is stored in Name, trimmed. NULL Code and Description become "".
            if (dr.IsDBNull(2))
              mProductStatuses[i].Name = "";
            else
              mProductStatuses[i].Name = dr.GetString(2).Trim();
            if (dr.IsDBNull(3))
              mProductStatuses[i].Description = "";
            else
              mProductStatuses[i].Description = dr.GetString(3).Trim();
            mProductStatuses[i].ForeColorR = dr.GetByte(4);
            mProductStatuses[i].ForeColorG = dr.GetByte(5);
            mProductStatuses[i].ForeColorB = dr.GetByte(6);
            mProductStatuses[i].BackColorR = dr.GetByte(7);
            mProductStatuses[i].BackColorG = dr.GetByte(8);
            mProductStatuses[i].BackColorB = dr.GetByte(9);
            // These two flags decide which status activateStatusOnProduct picks at check-in and
            // check-out.
            mProductStatuses[i].OnCheckIn = dr.GetBoolean(10);
            mProductStatuses[i].OnCheckOut = dr.GetBoolean(11);
            i++;
          }
          dr.Close();
          conn.Close();
        }
      }
      catch {
        conn.Close();
        throw;
      }

      return (i > 0);
    }

    //---------------------------------------------------------------------
    /// <summary>
    /// activates the status defined as on check in
    /// </summary>
    /// <param name="pProductID">pproduct id</param>
    /// <returns>success</returns>
    public static bool activateCheckInStatusOnProduct(int pProductID) {
      // Applies the first status, in Code order, flagged OnCheckIn.
      return activateStatusOnProduct(pProductID, true);
    }

    //---------------------------------------------------------------------
    /// <summary>
    /// activates the status defined as on check out
    /// </summary>
    /// <param name="pProductID">pproduct id</param>
    /// <returns>success</returns>
    public static bool activateCheckOutStatusOnProduct(int pProductID) {
      // Applies the first status, in Code order, flagged OnCheckOut.
      return activateStatusOnProduct(pProductID, false);
    }

    private static bool activateStatusOnProduct(int pProductID, bool pCheckIn) {
      bool retValue = false;
      // Both caches are required. Returns false when either is null, when no product has the ID,
      // when no status carries the flag, or when save() fails.
      if (mProductStatuses == null) return retValue;
      if (BrameviaProducts.mProducts == null) return retValue;

      foreach (BrameviaProduct product in BrameviaProducts.mProducts) {
        if (product.ProductID == pProductID) {
          foreach (BrameviaProductStatus productStatus in mProductStatuses) {
            // pCheckIn is true in this branch, so the test selects statuses with OnCheckIn set.
            if (pCheckIn) {
              if (productStatus.OnCheckIn == pCheckIn) {
                product.ProductStatusID = productStatus.ProductStatusID;
                // The change is made on the cached object itself, and save() then writes it and
                // puts the same instance back into the cache.
                retValue = product.save();
                break;
              }
            }
            else {
              // pCheckIn is false here, so !pCheckIn is true and the test selects statuses with
              // OnCheckOut set.
              if (productStatus.OnCheckOut == !pCheckIn) {
                product.ProductStatusID = productStatus.ProductStatusID;
                retValue = product.save();
                break;
              }
            }
          }
          // Stops after the first product with the ID, whether or not a status was applied.
          break;
        }
      }
      return retValue;
    }
  } //public class BrameviaProductStatuses {
} //namespace BelraBex {
