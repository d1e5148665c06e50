/*
 * Keeps one user's report favorites: named headings, each holding a list of report ids, stored as
 * rows of the SdlReportFavorites table. The constructor loads the rows for the given user into an
 * in-memory array. Adding or renaming a heading changes that array and then calls saveAll, which
 * deletes all of the user's rows and inserts every heading again with a fresh id from SdlSequence.
 * removeHeader works the other way: it deletes one row directly and then reloads the array. Report
 * ids are kept in a single comma-separated column and split back into integers on load.
 */
namespace BelraBex
{
using System;
using System.Data.OleDb;
using System.Data;
using JalvaVel;
using BelraBex;

	public class SdlReportFavorites 
		{
		#region Public Structures

		/// <summary>
		/// Because this is a struct, addReport and removeReport change only the value they are
		/// called on, so call them on an array element such as ReportFavorites[j] and not on a
		/// local copy.
		/// </summary>
		public struct ReportStruct
			{
			public int mReportFavoriteID;
			public int[] mReports;
			public string mName;

			public override string ToString()
				{
				return mName;
				}

			/// <summary>
			/// Appends the id only if it is not already present, and reallocates the array one slot
			/// larger each time; e.g. {4,7} plus 9 gives {4,7,9}, while plus 7 leaves {4,7}. The
			/// result is true in every case.
			/// </summary>
			public bool addReport(int pReportID)
				{
				if ((mReports == null) || (mReports.Length <= 0))
					{
					mReports = new int[1];
					mReports[0] = pReportID;
					}
				else
					{
					int j;
					for (j = 0; j < mReports.Length; j++)
						{
						if (mReports[j] == pReportID) return true;
						}

					int[] nRP = new int[mReports.Length + 1];
					for (j = 0; j < mReports.Length; j++) nRP[j] = mReports[j];

					nRP[mReports.Length] = pReportID;
					mReports = nRP;
					}

				return true;
				}

			/// <summary>
			/// Copies the other ids, in order, into an array one shorter; e.g. {4,7,9} minus 7
			/// gives {4,9}. Removing the last remaining id sets the list to null, the same state
			/// loadAll uses for a heading with no reports.
			/// </summary>
			public bool removeReport(int pReportID)
				{
				if ((mReports == null) || (mReports.Length <= 0)) return true;

				if (Array.IndexOf(mReports, pReportID) < 0) return true;

				if (mReports.Length == 1)
					{
					mReports = null;
					}
				else
					{
					int k = 0;
					int[] nRP = new int[mReports.Length - 1];

					for (int j = 0; j < mReports.Length; j++)
						{
						if (mReports[j] != pReportID)
							{
							nRP[k] = mReports[j];
							k++;
							}
						}

					mReports = nRP;
					}

				return true;
				}
			}

		#endregion

		#region Public Properties

		public ReportStruct[] ReportFavorites
			{
			get
				{
				return mReportFavorites;
				}
			}

		#endregion

		#region Private Variables

		/// <summary>
		/// The initializer reads the active user, but the constructor body then overwrites it with
		/// pUserID.
		/// </summary>
		private int mUserID = SdlUsers.ActiveUser.UserID;
		private ReportStruct[] mReportFavorites = null;

		#endregion

		#region Constructors and Destructor

		public SdlReportFavorites(int pUserID)
			{
			mUserID = pUserID;

			if (mReportFavorites == null)
				{
				loadAll();
				}
			}

		#endregion

		#region Load and Save

		/// <summary>
		/// Counts the user's rows first so the array can be sized, and stops early if the reader
		/// returns more rows than were counted. Returns true only if at least one heading was read;
		/// with no rows the array stays null and the result is false.
		/// </summary>
		public bool loadAll()
			{
			char[] nDel = new char[1];
			nDel[0] = ',';

			int j = 0, k = 0;
			int nCount;
			string nStr, nSQL;
			string[] cDel = {};
			OleDbCommand nCommand;
			OleDbDataReader nReader;

			OleDbConnection nConnection = SdlDB.newConnection();

			// If the connection doesn't work then just return
			if (!SdlDB.Active) return false;

			mReportFavorites = null;

			try
				{
				nCount = SdlDB.countRows("SdlReportFavorites", "WHERE UserID=" + mUserID);

				if (nCount > 0)
					{
					mReportFavorites = new ReportStruct[nCount];

					nSQL = "SELECT ReportFavoriteID,Name,Reports" +
							" FROM SdlReportFavorites" +
							" WHERE UserID=" + mUserID;

					nCommand = new OleDbCommand(nSQL, nConnection);
					nConnection.Open();

					nReader = nCommand.ExecuteReader();

					j = 0;
					k = 0;
					while (nReader.Read())
						{
						if (j >= nCount)
							{
							break;
							}

						mReportFavorites[j].mReportFavoriteID = SdlDB.SQLGetId(nReader, 0);

						if (nReader.IsDBNull(1))
							mReportFavorites[j].mName = "Unknown";
						else
							mReportFavorites[j].mName = nReader.GetString(1);

						mReportFavorites[j].mReports = null;

						if (!nReader.IsDBNull(2))
							{
							nStr = nReader.GetString(2);
							if (nStr.Trim().Length > 0)
								{
								// A stored value of "4,7,9" becomes {4,7,9}. A piece that is not
								// numeric makes Convert.ToInt32 throw, which the catch below
								// wraps.
								cDel = nStr.Split(nDel);
								mReportFavorites[j].mReports = new int[cDel.Length];

								k = 0;
								while (k < cDel.Length)
									{
									mReportFavorites[j].mReports[k] = Convert.ToInt32(cDel[k]);

									k++;
									}
								}
							}

						j++;
						}

					nReader.Close();
					nConnection.Close();
					}
				}
			catch (Exception eOuter)
				{
				nConnection.Close();
				throw new Exception("Could not load Reports", eOuter);
				}

			return (j > 0);
			}

		/// <summary>
		/// Save the report favorites
		/// </summary>
		public bool saveAll()
			{
			int j;
			string nSQL;
			OleDbCommand nCommand;

			OleDbConnection nConnection = SdlDB.newConnection();

			// If the connection doesn't work then just return
			if (!SdlDB.Active) return false;

			// If there are no favorites then there is nothing to save
			if ((mReportFavorites == null) || (mReportFavorites.Length <= 0)) return false;

			try
				{
				nConnection.Open();

				if (mReportFavorites.Length > 0)
					{
					nSQL = "DELETE FROM SdlReportFavorites" +
							" WHERE ReportFavoriteID IS NOT NULL" +
							" AND UserID=" + mUserID;

					nCommand = new OleDbCommand(nSQL, nConnection);
					nCommand.ExecuteNonQuery();
					}

				for (j = 0; j < mReportFavorites.Length; j++)
					{
					// Get the next id for the report favorite
					mReportFavorites[j].mReportFavoriteID = SdlSequence.getNextValue(nConnection, "SdlReportFavorites");

					// The report list goes inside the quotes as comma-separated text. For {4,7}
					// the loop builds '4,7,' and the Substring call removes the trailing comma; a
					// null or empty list is stored as ''.
					nSQL = "INSERT INTO SdlReportFavorites (ReportFavoriteID,Name,UserID,Reports)" +
							" VALUES (" +
							SdlDB.SQLSetIdStr(mReportFavorites[j].mReportFavoriteID) + "," +
							VelreNix.Tables.SQLString("SdlReportFavorites", "Name", mReportFavorites[j].mName, false) + "," +
							SdlDB.SQLSetIdStr(mUserID) + ",'";

					if ((mReportFavorites[j].mReports != null) && (mReportFavorites[j].mReports.Length > 0))
						{
						for (int k = 0; k < mReportFavorites[j].mReports.Length; k++)
							{
							nSQL += mReportFavorites[j].mReports[k].ToString() + ",";
							}

						nSQL = nSQL.Substring(0, nSQL.Length - 1);
						}

					nSQL += "')";

					nCommand = new OleDbCommand(nSQL, nConnection);
					nCommand.ExecuteNonQuery();
					}

				nConnection.Close();
				}
			catch (Exception eOuter)
				{
				nConnection.Close();
				throw new Exception("Could not save the Rate", eOuter);
				}

			return true;
			}

		#endregion

		#region Add and Remove Reports and Headers

		/// <summary>
		/// The new heading is named from the new count, e.g. "Heading 3" when two already exist.
		/// Its id stays -1 until saveAll assigns a real one.
		/// </summary>
		public bool addHeader()
			{
			ReportStruct nRF;

			if ((mReportFavorites == null) || (mReportFavorites.Length <= 0))
				{
				mReportFavorites = new ReportStruct[1];

				nRF.mReportFavoriteID = -1;
				nRF.mName = "Heading 1";
				nRF.mReports = null;

				mReportFavorites[0] = nRF;
				}
			else
				{
				ReportStruct[] nRFs = new ReportStruct[mReportFavorites.Length + 1];

				for (int j = 0; j < mReportFavorites.Length; j++)
					{
					nRFs[j] = mReportFavorites[j];
					}

				nRF.mReportFavoriteID = -1;
				nRF.mName = "Heading " + (mReportFavorites.Length + 1);
				nRF.mReports = null;

				nRFs[mReportFavorites.Length] = nRF;
				mReportFavorites = nRFs;
				}

			return saveAll();
			}

		/// <summary>
		/// Ids of zero or less are rejected, and this includes the -1 of a heading that has not
		/// been saved. The result is loadAll's, so deleting the user's last heading returns false
		/// even though the delete ran.
		/// </summary>
		public bool removeHeader(int pReportFavoriteID)
			{
			string nSQL;
			OleDbCommand nCommand;
			OleDbConnection nConnection = SdlDB.newConnection();

			// If the connection doesn't work then just return
			if (!SdlDB.Active) return false;

			if (pReportFavoriteID <= 0) return false;

			try
				{
				nConnection.Open();

				nSQL = "DELETE FROM SdlReportFavorites WHERE ReportFavoriteID=" + pReportFavoriteID;

				nCommand = new OleDbCommand(nSQL, nConnection);
				nCommand.ExecuteNonQuery();

				nConnection.Close();
				}
			catch (Exception eOuter)
				{
				nConnection.Close();
				throw new Exception("Could not delete the report", eOuter);
				}

			return loadAll();
			}

		/// <summary>
		/// Rename a header
		/// </summary>
		public void renameHeader(int pReportFavoriteID, string pName)
			{
			if ((mReportFavorites == null) || (mReportFavorites.Length <= 0)) return;

			for (int j = 0; j < mReportFavorites.Length; j++)
				{
				if (mReportFavorites[j].mReportFavoriteID == pReportFavoriteID)
					{
					if (mReportFavorites[j].mName != pName)
						{
						mReportFavorites[j].mName = pName;
						saveAll();
						}

					break;
					}
				}
			}

		#endregion
		}
}
