/*
 * Reads and writes how a venue's room types and rates map to one distribution channel's codes.
 * Each channel ID picks a pair of channel-specific room-code and hotel-code columns on
 * SdRoomTypes. LoadAll reads those columns and a room count for each room type, then runs one rate
 * query and groups the rates under their room types. SaveRooms first clears the channel's
 * room-code column for the whole venue, then writes each room's codes and replaces its rate codes
 * in SxRateCodes. An unmapped channel ID makes loading return an empty list and makes saving skip
 * every room.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace LANREVO
{
	[Serializable]
	public class RoomSetup
	{
		/// <summary>
		/// One rate of a room type on a channel. ProductTypeID is only used to match rates to rooms
		/// while loading. RoomName and RoomCode are copied from the owning room.
		/// </summary>
		public struct Rate
		{
			public Int32 RateNameID;
			public String RoomName;
			public String RoomCode;
			public String RateName;
			public String RateCode;
			public Int32 ProductTypeID;
		}

		#region Properties

		private Int32 mVenueID;
		public Int32 VenueID
		{
			get { return mVenueID; }
			set { mVenueID = value; }
		}
		private Int32 mChannelID;
		public Int32 ChannelID
		{
			get { return mChannelID; }
			set { mChannelID = value; }
		}
		private Int32 mProductTypeID;
		public Int32 ProductTypeID
		{
			get { return mProductTypeID; }
			set { mProductTypeID = value; }
		}
		private String mProductTypeName;
		public String ProductTypeName
		{
			get { return mProductTypeName; }
			set { mProductTypeName = value; }
		}
		/// <summary>
		/// Number of the venue's rooms of this type that count for the channel, as computed by the
		/// LoadAll query.
		/// </summary>
		private Int32 mRoomCount;
		public Int32 RoomCount
		{
			get { return mRoomCount; }
			set { mRoomCount = value; }
		}
		/// <summary>
		/// Value of the channel-specific room-code column chosen by get_SdRoomTypes_RoomCode, not
		/// of a fixed column.
		/// </summary>
		private String mRoomCode;
		public String RoomCode
		{
			get { return mRoomCode; }
			set { mRoomCode = value; }
		}
		/// <summary>
		/// Value of the channel-specific hotel-code column chosen by get_SdRoomTypes_HotelCode.
		/// </summary>
		private String mHotelCode;
		public String HotelCode
		{
			get { return mHotelCode; }
			set { mHotelCode = value; }
		}
		private List<Rate> mRates;
		public List<Rate> Rates
		{
			get { return mRates; }
			set { mRates = value; }
		}
		#endregion

		#region Constructors and Class Factory

		public RoomSetup()
		{
			initNew();
		}

		private void initNew()
		{
			// IDs start at -1 so that a new instance fails the "<= 0" checks in the load and save
			// methods until real IDs are set.
			mVenueID = -1;
			mChannelID = -1;
			mProductTypeID = -1;
			mProductTypeName = "";
			mRoomCount = 0;
			mRoomCode = "";
			mHotelCode = "";
			// Rates starts as an empty list, so the rate save loop can run on a default instance
			// without a null check.
			mRates = new List<Rate>();
		}

		#endregion

		#region Static Methods

		/// <summary>
		/// Returns an empty list when the venue ID is not positive or the channel has no mapped
		/// code columns; otherwise returns one entry per room type, each with its matching rates.
		/// </summary>
		internal static List<RoomSetup> LoadAll(Int32 pVenueID, Int32 pChannelID)
		{
			List<RoomSetup> lResult = new List<RoomSetup>();
			List<RoomSetup> lEmpty = new List<RoomSetup>();

			if (pVenueID <= 0)
			{
				return lEmpty;
			}
			// These names are spliced into the SQL as column names, so only the hard-coded values
			// from the two mapping methods may reach the query.
			String lSdRoomTypes_RoomCode = get_SdRoomTypes_RoomCode(pChannelID);
			String lSdRoomTypes_HotelCode = get_SdRoomTypes_HotelCode(pChannelID);
			if (String.IsNullOrEmpty(lSdRoomTypes_RoomCode))
			{
				return lEmpty;
			}
			if (String.IsNullOrEmpty(lSdRoomTypes_HotelCode))
			{
				return lEmpty;
			}
			
			// A room is linked to the channel if its ProductID is in SxChannelRooms for this venue
			// and channel, or if the channel has no SxChannelRooms rows for the venue at all. For
			// example, with no such rows the COUNT(*) = 0 branch is true and every room of the
			// venue is included. The same rule limits which room types are returned and how
			// RoomCount is computed. Results are ordered by DisplaySequence, then ProductTypeID.
			String lCommandText =
					" SELECT ProductTypeID " +
					",ProductTypeName " +
					",(SELECT COUNT(*) FROM SdRooms P (NOLOCK) WHERE P.ProductTypeID = SdRoomTypes.ProductTypeID AND P.VenueID = SdRoomTypes.VenueID AND " +
					"(P.ProductID IN (SELECT SxChannelRooms.ProductID FROM SxChannelRooms (NOLOCK) WHERE SxChannelRooms.VenueID=" + pVenueID + " AND SxChannelRooms.ChannelID=" + pChannelID.ToString() + ")  " +
					" OR " +
					"((SELECT COUNT(*) FROM SxChannelRooms (NOLOCK) WHERE SxChannelRooms.VenueID=" + pVenueID + " AND SxChannelRooms.ChannelID=" + pChannelID.ToString() + ") = 0))" +
					 ") AS RoomCount " +
					"," + lSdRoomTypes_RoomCode +
					"," + lSdRoomTypes_HotelCode +
					" FROM SdRoomTypes (NOLOCK) WHERE VenueID=" + pVenueID +
					" AND ProductTypeID IN " +
					"(SELECT ProductTypeID FROM SdRooms (NOLOCK) WHERE SdRooms.VenueID=" + pVenueID + " " +
					"AND (SdRooms.ProductID IN (SELECT SxChannelRooms.ProductID FROM SxChannelRooms (NOLOCK) WHERE SxChannelRooms.VenueID=" + pVenueID + " AND SxChannelRooms.ChannelID=" + pChannelID.ToString() + ") " +
					"OR ((SELECT COUNT(*) FROM SxChannelRooms (NOLOCK) WHERE SxChannelRooms.VenueID=" + pVenueID + " AND SxChannelRooms.ChannelID=" + pChannelID.ToString() + ") = 0))" + 
					") " +
					" ORDER BY DisplaySequence, ProductTypeID";

			try
			{
				List<Int32> lProductTypeIDs = new List<int>();
				
				using (SqlConnection conn = SdlDB.newConnection())
				{
					conn.Open();
					using (SqlCommand cmd = new SqlCommand(lCommandText, conn))
					{
						using (SqlDataReader result = cmd.ExecuteReader())
						{
							if (result.HasRows)
							{
								while (result.Read())
								{
									RoomSetup lRoomSetup = new RoomSetup();
									lRoomSetup.VenueID = pVenueID;
									lRoomSetup.ChannelID = pChannelID;
									lRoomSetup.ProductTypeID = SdlDB.SQLGetId(result, 0);
									lRoomSetup.ProductTypeName = SdlDB.SQLGetString(result, 1);
									lRoomSetup.RoomCount = SdlDB.SQLGetId(result, 2);
									lRoomSetup.RoomCode = SdlDB.SQLGetString(result, 3);
									lRoomSetup.HotelCode = SdlDB.SQLGetString(result, 4);
									// Only positive IDs go into the rate filter. Rows with other
									// IDs are still returned, but their rates are not requested.
									if (lRoomSetup.ProductTypeID > 0)
									{
										lProductTypeIDs.Add(lRoomSetup.ProductTypeID);
									}
									lResult.Add(lRoomSetup);
								}
							}
						}
					}
				}

				List<Rate> lProdTyprRates = new List<Rate>();
				// One query fetches rates for all collected room types instead of one query per
				// room.
				lProdTyprRates = getProductTypeRates(pChannelID, pVenueID, lProductTypeIDs);

				if (lResult != null && lResult.Count>0)
				{
					// Copies each loaded row and attaches the rates whose ProductTypeID matches.
					// The rate's RoomCode and RoomName come from the room row, not from the rate
					// query.
					for (int i=0; i < lResult.Count; i++)
					{
						RoomSetup lRoom = new RoomSetup();
						lRoom.VenueID = pVenueID;
						lRoom.ChannelID = pChannelID;
						lRoom.ProductTypeID = lResult[i].ProductTypeID;
						lRoom.ProductTypeName = lResult[i].ProductTypeName;
						lRoom.RoomCount = lResult[i].RoomCount;
						lRoom.RoomCode = lResult[i].RoomCode;
						lRoom.HotelCode = lResult[i].HotelCode;
						lRoom.Rates = new List<Rate>();
						if (lProdTyprRates != null && lProdTyprRates.Count > 0)
						{
							for (int j=0; j < lProdTyprRates.Count; j++)
							{
								if (lProdTyprRates[j].ProductTypeID == lResult[i].ProductTypeID)
								{
									Rate lRate = new Rate();
									lRate.RateCode = lProdTyprRates[j].RateCode;
									lRate.RateName = lProdTyprRates[j].RateName;
									lRate.RateNameID = lProdTyprRates[j].RateNameID;
									lRate.RoomCode = lResult[i].RoomCode;
									lRate.RoomName = lResult[i].ProductTypeName;
									lRoom.Rates.Add(lRate);
								}
							}
						}
						lEmpty.Add(lRoom);
					}
				}
			}
			catch (Exception excp)
			{
				SdlDB.WriteLog(excp, pVenueID, SdlDB.LogType.System);
				// Logs with the venue ID, then rethrows wrapped, so callers see a failure instead
				// of a partial list.
				throw new Exception("Error - Could not Load RoomSetup", excp);
			}
			return lEmpty;
		}

		#region Functions

		/// <summary>
		/// Maps a channel ID to the name of its hotel-code column on SdRoomTypes. Any unlisted ID
		/// returns "", which every caller treats as an unsupported channel. It covers the same
		/// twelve IDs as get_SdRoomTypes_RoomCode; a channel added to one must be added to the
		/// other, or load and save will return early.
		/// </summary>
		private static String get_SdRoomTypes_HotelCode(Int32 pChannelID)
		{
			String lResult = "";
			switch (pChannelID)
			{
				case 293:  // Agoda
					lResult = "AgodaHotelCode";
					break;
				case 84:  // BookingCom
					lResult = "BookingComHotelCode";
					break;
				case 12: // EReservation
					lResult = "eResHotelCode";
					break;
				case 157:  // Expedia
					lResult = "ExpediaHotelCode";
					break;
				case 512:  // HostelWorld
					lResult = "HostelWorldHotelCode";
					break;
				case 11:  // In1
					lResult = "In1HotelCode";
					break;
				case 492: // MyAllocator
					lResult = "MyAllocatorHotelCode";
					break;
				case 156:  // Ninexnbridge
					lResult = "NBridgeHotelCode";
					break;
				case 493:  // Sabre
					lResult = "SabreHotelCode";
					break;
				case 52:  // SiteMinder
					lResult = "SiteMinderHotelCode";
					break;
				case 42:  // Staah
					lResult = "StaahHotelCode";
					break;
				case 494:		// TripAdvisor
					lResult = "TripAdvisorHotelCode";
					break;
			}
			return lResult;
		}

		/// <summary>
		/// Maps a channel ID to the name of its room-code column on SdRoomTypes. Any unlisted ID
		/// returns "".
		/// </summary>
		private static String get_SdRoomTypes_RoomCode(Int32 pChannelID)
		{
			String lResult = "";
			switch (pChannelID)
			{
				case 293:  // Agoda
					lResult = "AgodaRoomCode";
					break;
				case 84:  // BookingCom
					lResult = "BookingComRoomCode";
					break;
				case 12: // EReservation
					lResult = "eResRoomCode";
					break;
				case 157:  // Expedia
					lResult = "ExpediaRoomCode";
					break;
				case 512:  // HostelWorld
					lResult = "HostelWorldRoomCode";
					break;
				case 11:  // In1
					lResult = "In1RoomCode";
					break;
				case 492: // MyAllocator
					lResult = "MyAllocatorRoomCode";
					break;
				case 156:  // Ninexnbridge
					lResult = "NBridgeRoomCode";
					break;
				case 493:  // Sabre
					lResult = "SabreRoomCode";
					break;
				case 52:  // SiteMinder
					lResult = "SiteMinderRoomCode";
					break;
				case 42:  // Staah
					lResult = "StaahRoomCode";
					break;
				case 494:		// TripAdvisor
					lResult = "TripAdvisorRoomCode";
					break;
			}
			return lResult;
		}

		/// <summary>
		/// Returns every rate of the channel for each room type of the venue. The join is on venue
		/// only, so each rate is paired with every room type. The scalar subquery then picks the
		/// rate code for that pair from SxRateCodes, and it must match at most one row.
		/// </summary>
		private static List<Rate> getProductTypeRates(Int32 pChannelID, Int32 pVenueID, List<Int32> pProdTypeIDs)
		{
			List<Rate> lResult = new List<Rate>();
			String lCommandText =
				" SELECT Rate.RateNameID, Rate.RateName "+
				",(SELECT RateCode FROM SxRateCodes (NOLOCK) WHERE Rate.RateNameID = SxRateCodes.RateNameID AND SxRateCodes.VenueID=" + pVenueID +
				" AND SxRateCodes.ChannelID=" +
				pChannelID + " AND SxRateCodes.ProductTypeID=SdRoomTypes.ProductTypeID)" +
				",SdRoomTypes.ProductTypeID " +
				"FROM SxChannelRates (NOLOCK) AS Rate "+
				"INNER JOIN SdRoomTypes (NOLOCK) ON SdRoomTypes.VenueID = Rate.VenueID "+
				"WHERE Rate.VenueID=" + pVenueID + " AND Rate.ChannelID=" + pChannelID;
			// Builds a literal IN list. For example, IDs [3, 7] give " AND
			// SdRoomTypes.ProductTypeID IN ( 3 , 7 )". An empty or null list adds no filter, so
			// all room types of the venue are used.
			if (pProdTypeIDs != null && pProdTypeIDs.Count>0)
			{
				lCommandText += " AND SdRoomTypes.ProductTypeID IN ( ";
				for (int i = 0; i < pProdTypeIDs.Count; i++)
				{
					if (i>0)
					{
						lCommandText += " , ";
					}

					lCommandText += pProdTypeIDs[i];
				}
				lCommandText += " )";
			}
			// Grouping removes duplicate rate and room-type pairs produced by the join.
			lCommandText += "GROUP BY SdRoomTypes.ProductTypeID,Rate.RateNameID,Rate.RateName,Rate.ChannelID";
			try
			{
				using (SqlConnection conn = SdlDB.newConnection())
				{
					conn.Open();
					using (SqlCommand cmd = new SqlCommand(lCommandText, conn))
					{
						using (SqlDataReader result = cmd.ExecuteReader())
						{
							if (result.HasRows)
							{
								while (result.Read())
								{
									Rate lRateCode = new Rate();
									lRateCode.RateNameID = SdlDB.SQLGetId(result, 0);
									lRateCode.RateName = SdlDB.SQLGetString(result, 1);
									lRateCode.RateCode = SdlDB.SQLGetString(result, 2);
									lRateCode.ProductTypeID = SdlDB.SQLGetId(result, 3);
									lResult.Add(lRateCode);
								}
							}
						}
					}
				}
			}
			catch (Exception excp)
			{
				SdlDB.WriteLog(excp, pVenueID, SdlDB.LogType.System);
				throw new Exception("Error - Could not get rates", excp);
			}
			return lResult;
		}

		/// <summary>
		/// Fetches a single room's rates on the channel. RoomName and RoomCode are taken from
		/// pRoom, and the rates' ProductTypeID is left at its default of 0.
		/// </summary>
		private static List<Rate> getProductTypeRates(RoomSetup pRoom, Int32 pChannelID, Int32 pVenueID)
		{
			List<Rate> lResult = new List<Rate>();
			String lCommandText =
				" SELECT Rate.RateNameID, Rate.RateName " +
				",(SELECT RateCode FROM SxRateCodes WHERE Rate.RateNameID = SxRateCodes.RateNameID AND SxRateCodes.VenueID=" + pVenueID +
				" AND SxRateCodes.ChannelID=" +
				pChannelID + " AND SxRateCodes.ProductTypeID=" + pRoom.ProductTypeID + ")" +
				"FROM SxChannelRates AS Rate " +
				"WHERE Rate.VenueID=" + pVenueID + " AND Rate.ChannelID=" + pChannelID;
			try
			{
				using (SqlConnection conn = SdlDB.newConnection())
				{
					conn.Open();
					using (SqlCommand cmd = new SqlCommand(lCommandText, conn))
					{
						using (SqlDataReader result = cmd.ExecuteReader())
						{
							if (result.HasRows)
							{
								while (result.Read())
								{
									Rate lRateCode = new Rate();
									lRateCode.RateNameID = SdlDB.SQLGetId(result, 0);
									lRateCode.RateName = SdlDB.SQLGetString(result, 1);
									lRateCode.RateCode = SdlDB.SQLGetString(result, 2);
									lRateCode.RoomName = pRoom.ProductTypeName;
									lRateCode.RoomCode = pRoom.RoomCode;
									lResult.Add(lRateCode);
								}
							}
						}
					}
				}
			}
			catch (Exception excp)
			{
				SdlDB.WriteLog(excp, pRoom.VenueID, SdlDB.LogType.System);
				throw new Exception("Error - Could not get rates", excp);
			}
			return lResult;
		}

		#endregion
		#endregion

		#region Save Methods

		/// <summary>
		/// Returns false only for a null or empty list. Otherwise it returns true, even when rooms
		/// are skipped or their channel is unmapped. The venue and channel of the first room are
		/// used for the reset, so all rooms in the list are expected to share them.
		/// </summary>
		internal static Boolean SaveRooms(List<RoomSetup> pRooms)
		{
			if (pRooms == null || pRooms.Count<=0)
			{
				return false;
			}
			// Clears the channel's room code on every room type of the venue first. Room types
			// absent from pRooms therefore end up with no code for this channel.
			resetRoomCodes(pRooms[0].VenueID, pRooms[0].ChannelID);
			for (int i=0;i<pRooms.Count;i++)
			{
				// Rates are saved only when the room-type update returns true. It returns false
				// for an unmapped channel, so that room's rate codes are left as they were.
				if (saveRoomSetupProduct(pRooms[i]))
				{
					saveRoomSetupRates(pRooms[i]);
				}
			}
			return true;
		}

		/// <summary>
		/// Writes the room's channel room code and hotel code to its SdRoomTypes row. It returns
		/// true and does nothing for a null room or non-positive IDs; saveRoomSetupRates then skips
		/// the same room through its own checks.
		/// </summary>
		private static Boolean saveRoomSetupProduct(RoomSetup pRoom)
		{
			if (pRoom == null || pRoom.ProductTypeID<=0 || pRoom.VenueID <= 0)
			{
				return true;
			}
			String lSdRoomTypes_RoomCode = get_SdRoomTypes_RoomCode(pRoom.ChannelID);
			String lSdRoomTypes_HotelCode = get_SdRoomTypes_HotelCode(pRoom.ChannelID);
			if (String.IsNullOrEmpty(lSdRoomTypes_RoomCode))
			{
				return false;
			}
			if (String.IsNullOrEmpty(lSdRoomTypes_HotelCode))
			{
				return false;
			}
			try
			{
				String lProdCommandText =
					"UPDATE SdRoomTypes SET " +
					lSdRoomTypes_RoomCode + "=@RoomCode, " +
					lSdRoomTypes_HotelCode + "=@HotelCode " +
					" WHERE ProductTypeID=@ProductTypeID AND VenueID=@VenueID";

				using (SqlConnection conn = SdlDB.newConnection())
				{
					conn.Open();
					using (SqlCommand cmd = new SqlCommand(lProdCommandText, conn))
					{
						cmd.Parameters.Add("@RoomCode", System.Data.SqlDbType.VarChar).Value =  SdlDB.setStringPar(pRoom.RoomCode, true);
						cmd.Parameters.Add("@HotelCode", System.Data.SqlDbType.VarChar).Value =  SdlDB.setStringPar(pRoom.HotelCode, true);
						cmd.Parameters.Add("@ProductTypeID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pRoom.ProductTypeID);
						cmd.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pRoom.VenueID);
						cmd.ExecuteNonQuery();
					}
				}
			}
			catch (Exception excp)
			{
				SdlDB.WriteLog(excp, pRoom.VenueID, SdlDB.LogType.System);
				throw new Exception("Error saving RoomSetup Products", excp);
			}
			return true;
		}

		/// <summary>
		/// Sets the channel's room-code column to the value of setStringPar(null, true) for every
		/// room type of the venue. The hotel-code column is not touched. It returns false for a
		/// non-positive venue or an unmapped channel, and SaveRooms ignores that result.
		/// </summary>
		private static Boolean resetRoomCodes(Int32 pVenueID, Int32 pChannelID)
		{
			if (pVenueID <= 0)
			{
				return false;
			}
			String lSdRoomTypes_RoomCode = get_SdRoomTypes_RoomCode(pChannelID);
			if (String.IsNullOrEmpty(lSdRoomTypes_RoomCode))
			{
				return false;
			}
			try
			{
				String lProdCommandText =
					"UPDATE SdRoomTypes SET " +
					lSdRoomTypes_RoomCode + "=@RoomCode " +
					" WHERE VenueID=@VenueID";

				using (SqlConnection conn = SdlDB.newConnection())
				{
					conn.Open();
					using (SqlCommand cmd = new SqlCommand(lProdCommandText, conn))
					{
						cmd.Parameters.Add("@RoomCode", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(null, true);
						cmd.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
						cmd.ExecuteNonQuery();
					}
				}
			}
			catch (Exception excp)
			{
				SdlDB.WriteLog(excp, pVenueID, SdlDB.LogType.System);
				throw new Exception("Error saving RoomSetup Products", excp);
			}
			return true;
		}

		/// <summary>
		/// Replaces the room's rate codes for the channel in SxRateCodes, using one connection for
		/// all rates. Unlike the room-type save, it also requires a positive ChannelID.
		/// </summary>
		private static void saveRoomSetupRates(RoomSetup pRoom)
		{
			if (pRoom == null || pRoom.ProductTypeID <= 0 || pRoom.VenueID <= 0 || pRoom.ChannelID <= 0)
			{
				return;
			}

			SqlConnection conn = SdlDB.newConnection();
			
			try
			{
				conn.Open();
				for (int i=0; i<pRoom.Rates.Count; i++)
				{

					// Rates without a positive RateNameID are skipped, and their stored codes stay
					// unchanged.
					if (pRoom.Rates[i].RateNameID > 0)
					{
						// Existing codes for this venue, channel, rate and room type are always
						// deleted first. This keeps at most one row per combination, as the
						// loading subquery requires.
						SqlCommand cmd =
							new SqlCommand(
								"DELETE FROM SxRateCodes WHERE VenueID=" + pRoom.VenueID +
								" AND ChannelID=" + pRoom.ChannelID + " AND RateNameID=" + pRoom.Rates[i].RateNameID +
								" AND ProductTypeID=" + pRoom.ProductTypeID, conn);
						cmd.ExecuteNonQuery();

						// A new row is inserted only for a non-empty code, so saving an empty
						// RateCode removes the rate's mapping.
						if (!String.IsNullOrEmpty(pRoom.Rates[i].RateCode))
						{
							cmd =
								new SqlCommand(
									"INSERT INTO SxRateCodes (VenueID, ChannelID, RateNameID, ProductTypeID, RateCode) " +
									" VALUES( " + pRoom.VenueID + "," +
												pRoom.ChannelID + "," +
												pRoom.Rates[i].RateNameID + "," +
												pRoom.ProductTypeID + "," +
												"@RateCode" +
												")", conn);
							cmd.Parameters.Add("@RateCode", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(pRoom.Rates[i].RateCode, false);
							cmd.ExecuteNonQuery();
						}
					}
				}
				conn.Close();
			}
			catch (Exception excp)
			{
				// The connection is closed before logging and rethrowing. The finally block closes
				// it again only if it is still open.
				conn.Close();
				SdlDB.WriteLog(excp, pRoom.VenueID, SdlDB.LogType.System);
				throw new Exception("Error saving RoomSetup Rates", excp);
			}
			finally
			{
				if (conn.State == System.Data.ConnectionState.Open)
				{
					conn.Close();
				}
			}
		}


		#endregion
	}
}
