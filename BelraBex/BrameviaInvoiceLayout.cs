/*
 * Keeps the invoice layout of the active venue, which products or product types stay itemised, in
 * one static array shared by every instance. The first instance built loads it from the database.
 * Add and remove calls change only that array in memory; Save then rewrites the venue's rows from
 * it. The summary flags and display choices are read live from the active venue on each access.
 */
using System;
using System.Data.OleDb;
using JalvaVel;

namespace BelraBex
{
	/// <summary>
	/// How invoices show their lines: the active venue's summary settings, and the products and
	/// product types that are never summarised (SdlInvoiceLayouts), loaded when an instance is built.
	/// </summary>
	public class BrameviaInvoiceLayout
	{
		/// <summary>One product or product type kept itemised on invoices.</summary>
		public struct InvoiceLayoutInfo
		{
			public int mProductID;
			public int mProductTypeID;
		}

		/// <summary>
		/// Null means not loaded yet. The constructor loads only while it is null, so after the
		/// first load every instance sees the same list, including later changes.
		/// </summary>
		public static InvoiceLayoutInfo[] mInvoiceLayouts = null;

		/// <summary>
		/// These flags are false, and the two display settings below 0, whenever no venue is
		/// active.
		/// </summary>
		public static bool SummarisePackages { get { return SdlVenues.ActiveVenue != null && SdlVenues.ActiveVenue.InvSummarisePackages; } }
		public static bool SummariseByDay { get { return SdlVenues.ActiveVenue != null && SdlVenues.ActiveVenue.InvSummariseByDay; } }
		public static bool SummariseByCat { get { return SdlVenues.ActiveVenue != null && SdlVenues.ActiveVenue.InvSummariseByCat; } }
		public static bool SummarisePOSTrans { get { return SdlVenues.ActiveVenue != null && SdlVenues.ActiveVenue.InvSummarisePOSTrans; } }
		public static bool ExclLevyFromPackage { get { return SdlVenues.ActiveVenue != null && SdlVenues.ActiveVenue.ExclLevyFromPackage; } }
		public static bool ShowRateName { get { return SdlVenues.ActiveVenue != null && SdlVenues.ActiveVenue.ShowRateName; } }
		public static bool ShowRateNameNonAcc { get { return SdlVenues.ActiveVenue != null && SdlVenues.ActiveVenue.ShowRateNameNonAcc; } }
		/// <summary>0 = comments, 1 = product description, 2 = product category.</summary>
		public static int InvoiceDisplay { get { return SdlVenues.ActiveVenue == null ? 0 : SdlVenues.ActiveVenue.InvoiceDisplay; } }
		public static int InvoiceDisplayNonAcc { get { return SdlVenues.ActiveVenue == null ? 0 : SdlVenues.ActiveVenue.InvoiceDisplayNonAcc; } }

		public BrameviaInvoiceLayout()
		{
			// Only the first instance reads the table. Later instances reuse the list even if the
			// active venue has changed since.
			if (mInvoiceLayouts == null) load();
		}

		public InvoiceLayoutInfo[] InvoiceLayouts
		{
			get { return mInvoiceLayouts; }
			// Assigning replaces the list for every instance, not just this one.
			set { mInvoiceLayouts = value; }
		}

		public bool AddNewProductID(int pProductID)
		{
			// -1 marks the unused half of the pair, so a row holds either a product or a product
			// type.
			return add(pProductID, -1);
		}

		public bool AddNewProductTypeID(int pProductTypeID)
		{
			return add(-1, pProductTypeID);
		}

		public bool RemoveProductID(int pProductID)
		{
			return remove(pProductID, -1);
		}

		public bool RemoveProductTypeID(int pProductTypeID)
		{
			return remove(-1, pProductTypeID);
		}

		/// <summary>False when the ID is not positive or already listed.</summary>
		private bool add(int pProductID, int pProductTypeID)
		{
			// Both ids at zero or below leave the list unchanged and give false.
			if (pProductID <= 0 && pProductTypeID <= 0) return false;
			int count = mInvoiceLayouts == null ? 0 : mInvoiceLayouts.Length;
			// Only the id being added is compared. Adding product 7 to a list holding {7, -1}
			// gives false, while adding product type 7 would still succeed.
			for (int i = 0; i < count; i++)
				if ((pProductID > 0 && mInvoiceLayouts[i].mProductID == pProductID) || (pProductTypeID > 0 && mInvoiceLayouts[i].mProductTypeID == pProductTypeID))
					return false;
			// A new array one longer is built and swapped in, so an array a caller got earlier
			// from InvoiceLayouts is not changed.
			InvoiceLayoutInfo[] layouts = new InvoiceLayoutInfo[count + 1];
			if (count > 0) Array.Copy(mInvoiceLayouts, layouts, count);
			layouts[count].mProductID = pProductID;
			layouts[count].mProductTypeID = pProductTypeID;
			mInvoiceLayouts = layouts;
			return true;
		}

		/// <summary>False when the ID is not listed.</summary>
		private bool remove(int pProductID, int pProductTypeID)
		{
			if (mInvoiceLayouts == null) return false;
			// Only the first matching entry is removed.
			int idx = Array.FindIndex(mInvoiceLayouts, l => (pProductID > 0 && l.mProductID == pProductID) || (pProductTypeID > 0 && l.mProductTypeID == pProductTypeID));
			if (idx < 0) return false;
			// For a list of 3 with a match at index 1, index 0 is copied first, then the 3 - 1 - 1
			// = 1 remaining entry moves from index 2 to index 1.
			InvoiceLayoutInfo[] layouts = new InvoiceLayoutInfo[mInvoiceLayouts.Length - 1];
			Array.Copy(mInvoiceLayouts, 0, layouts, 0, idx);
			Array.Copy(mInvoiceLayouts, idx + 1, layouts, idx, layouts.Length - idx);
			mInvoiceLayouts = layouts;
			return true;
		}

		private static bool load()
		{
			OleDbConnection conn = SdlDB.newConnection();
			// With no active database the list stays null, so the next instance built tries to
			// load again.
			if (!SdlDB.Active) return false;
			// Set to an empty array before reading, so a venue with no rows gives an empty list,
			// not null. If the read fails, whatever rows were read so far stay in place and are
			// not reloaded.
			mInvoiceLayouts = new InvoiceLayoutInfo[0];
			try
			{
				OleDbCommand cmd = new OleDbCommand("SELECT ProductID,ProductTypeID FROM SdlInvoiceLayouts WHERE VenueID=?", conn);
				cmd.Parameters.Add("VenueID", OleDbType.Integer).Value = SdlVenues.ActiveVenueID;
				conn.Open();
				OleDbDataReader dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					// The shared array grows by one per row, copying it each time.
					Array.Resize(ref mInvoiceLayouts, mInvoiceLayouts.Length + 1);
					mInvoiceLayouts[mInvoiceLayouts.Length - 1].mProductID = SdlDB.SQLGetId(dr, 0);
					mInvoiceLayouts[mInvoiceLayouts.Length - 1].mProductTypeID = SdlDB.SQLGetId(dr, 1);
				}
				dr.Close();
				conn.Close();
			}
			catch (Exception ex)
			{
				conn.Close();
				throw new Exception("Could not load the invoice layout", ex);
			}
			return true;
		}

		/// <summary>Replaces the venue's stored list with the one in memory.</summary>
		public bool Save()
		{
			OleDbConnection conn = SdlDB.newConnection();
			// With no active database nothing is deleted and the method gives false.
			if (!SdlDB.Active) return false;
			try
			{
				conn.Open();
				// The delete and the inserts share one connection but run as separate statements.
				// A failure part way leaves only the rows inserted so far.
				OleDbCommand cmd = new OleDbCommand("DELETE FROM SdlInvoiceLayouts WHERE VenueID=?", conn);
				cmd.Parameters.Add("VenueID", OleDbType.Integer).Value = SdlVenues.ActiveVenueID;
				cmd.ExecuteNonQuery();
				if (mInvoiceLayouts != null)
					foreach (InvoiceLayoutInfo layout in mInvoiceLayouts)
					{
						cmd = new OleDbCommand("INSERT INTO SdlInvoiceLayouts (VenueID,ProductID,ProductTypeID) VALUES (?,?,?)", conn);
						cmd.Parameters.Add("VenueID", OleDbType.Integer).Value = SdlVenues.ActiveVenueID;
						// Both ids are stored for every row, each passed through SQLSetIdParm,
						// including the -1 of the unused one.
						cmd.Parameters.Add("ProductID", OleDbType.Integer).Value = SdlDB.SQLSetIdParm(layout.mProductID);
						cmd.Parameters.Add("ProductTypeID", OleDbType.Integer).Value = SdlDB.SQLSetIdParm(layout.mProductTypeID);
						cmd.ExecuteNonQuery();
					}
				conn.Close();
			}
			catch (Exception ex)
			{
				conn.Close();
				throw new Exception("Could not save the invoice layout", ex);
			}
			return true;
		}
	}
}
