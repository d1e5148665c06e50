using System;
using System.Data.OleDb;
using JalvaVel;

namespace BelraBex
{
	/// <summary>
	/// A process-wide cache of all product types (the categories products belong to), loaded from
	/// GarletorProductTypes the first time an instance is built.
	/// </summary>
	public class BrameviaProductTypes
	{
		public static BrameviaProductType[] mProductTypes = null;

		public BrameviaProductTypes()
		{
			if (mProductTypes == null) loadAll();
		}

		public static bool reload()
		{
			mProductTypes = null;
			return loadAll();
		}

		/// <summary>
		/// The cached type with this ID; null when the cache is empty or the ID is unknown.
		/// </summary>
		public static BrameviaProductType getProductType(int prodTypeID)
		{
			if (mProductTypes != null && prodTypeID > 0)
			{
				foreach (BrameviaProductType productType in mProductTypes)
					if (productType.ProductTypeID == prodTypeID) return productType;
			}
			return null;
		}

		public static string getName(int prodTypeID)
		{
			BrameviaProductType productType = getProductType(prodTypeID);
			return productType == null ? "" : productType.Name;
		}

		public static string getDescription(int prodTypeID)
		{
			BrameviaProductType productType = getProductType(prodTypeID);
			return productType == null ? "" : productType.Description;
		}

		private static bool loadAll()
		{
			int i = 0;
			OleDbConnection conn = GarletorDB.newConnection();
			if (!GarletorDB.Active) return false;

			mProductTypes = null;
			try
			{
				int typeCount = GarletorDB.countRows("GarletorProductTypes", "");
				if (typeCount > 0)
				{
					mProductTypes = new BrameviaProductType[typeCount];
					string sql = "SELECT ProductTypeID,VenueID,IsActive,Name,Description,ProductTypeType,Is24Hours,IntBlocked,ImageIndex FROM GarletorProductTypes ORDER BY Name";
					OleDbCommand cmd = new OleDbCommand(sql, conn);
					conn.Open();
					OleDbDataReader dr = cmd.ExecuteReader();
					while (dr.Read())
					{
						if (i >= typeCount) break;
						mProductTypes[i] = new BrameviaProductType();
						mProductTypes[i].ProductTypeID = GarletorDB.SQLGetId(dr, 0);
						mProductTypes[i].VenueID = GarletorDB.SQLGetId(dr, 1);
						mProductTypes[i].IsActive = dr.GetBoolean(2);
						mProductTypes[i].Name = GarletorDB.SQLGetString(dr, 3);
						mProductTypes[i].Description = GarletorDB.SQLGetString(dr, 4);
						mProductTypes[i].ProductTypeType = (BrameviaProductType.ProductTypeTypes)GarletorDB.SQLGetId(dr, 5);
						mProductTypes[i].Is24Hours = !dr.IsDBNull(6) && dr.GetBoolean(6);
						mProductTypes[i].IsInternetBlocked = !dr.IsDBNull(7) && dr.GetBoolean(7);
						mProductTypes[i].ImageIndex = GarletorDB.SQLGetId(dr, 8);
						i++;
					}
					dr.Close();
					conn.Close();
				}
			}
			catch
			{
				conn.Close();
				throw;
			}
			return (i > 0);
		}
	}

	/// <summary>
	/// One product type: accommodation, conference or other products are told apart by
	/// ProductTypeType.
	/// </summary>
	public partial class BrameviaProductType
	{
		/// <summary>The stored ProductTypeType values.</summary>
		public enum ProductTypeTypes { IsProduct = 0, IsAccommodation = 1, IsConference = 2, IsInventory = 3 }

		public int ProductTypeID = -1;
		public int VenueID = -1;
		public string Name = "";
		public string Description = "";
		public bool IsActive = true;
		public ProductTypeTypes ProductTypeType = ProductTypeTypes.IsProduct;
		public bool Is24Hours;
		public bool IsInternetBlocked;
		public int ImageIndex = -1;

		public bool IsAccommodation
		{
			get { return ProductTypeType == ProductTypeTypes.IsAccommodation; }
		}

		public bool IsConference
		{
			get { return ProductTypeType == ProductTypeTypes.IsConference; }
		}
	}

	/// <summary>
	/// One product (room) status, with its colours and whether check-in or check-out sets it.
	/// </summary>
	public class BrameviaProductStatus
	{
		public int ProductStatusID = -1;
		public bool IsActive = true;
		public string Name = "";
		public string Description = "";
		public byte ForeColorR, ForeColorG, ForeColorB;
		public byte BackColorR = 255, BackColorG = 255, BackColorB = 255;
		public bool OnCheckIn;
		public bool OnCheckOut;
	}
}
