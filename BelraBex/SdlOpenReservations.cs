/*
 * Records which user holds a reservation open, using rows in the SsOpenReservations table. Each
 * row holds a reservation ID, a group folio and a user ID. reservationExist is the entry point. It
 * looks for another user's hold and, if one exists, asks in a message box whether to take it over.
 * When the user agrees, or when no hold exists, it adds a row for the active user. The remove
 * methods clear one reservation, all of the active user's holds, or every hold. Each method opens
 * its own connection and wraps any failure in a new Exception.
 */
using System;
using System.Windows.Forms;
using JalvaVel;
using System.Data.OleDb;

namespace BelraBex
{
	public class SdlOpenReservations
	{
		/// <summary>
		/// Returns true only when another user holds the reservation and the active user either
		/// declines to take it over or the new row cannot be added. Returns false when the database
		/// is inactive, when pRes is null, when the ID is not positive, or when this user now holds
		/// the reservation.
		/// </summary>
		public static bool reservationExist(BrameviaReservation pRes)
		{
			if (!SdlDB.Active) 
				return(false);

			if(pRes==null)
				return(false);

			if(pRes.ReservationID<=0)
				return(false);

			int resID=pRes.ReservationID;
			// A positive group folio switches the lookup and the clearing to the whole group
			// rather than the single reservation.
			int groupID=pRes.GroupReservationFolio;
			int userID=-1;
			string msg="";


			// Check DB to see if reservation is open
			userID=getUserID(resID,groupID);
			
			if(userID>0)
			{
				// *** Reservation is being used
				if(groupID>0)
					msg="This group reservation is currently active and held by "+SdlUsers.getUserFromUserID(userID).getDisplayName();
				else
					msg="This reservation is currently active and held by "+SdlUsers.getUserFromUserID(userID).getDisplayName();

				msg+="\n\nDo you wish to reset the active status on this reservation ?";
				// The default button is No, so pressing Enter leaves the other user's hold in
				// place.
				DialogResult res=MessageBox.Show(msg,"Reservation in use",MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button2);
				if(res==DialogResult.Yes)
				{
					// Close off the reservation
					removeReservation(resID);
					// removeReservation deletes only this user's own row for the reservation. This
					// call then deletes every other user's holds, so the insert below leaves the
					// active user as the only holder.
					removeOtherHolders(resID,groupID);
					// Add this user to the reservation
					if(addReservation(pRes))
						return(false);
				}
			}
			else
			{
				// *** No active reservation..
				if(addReservation(pRes))
					return(false);
			}

			// Reached only when the insert failed or the takeover was declined, so userID tells
			// whether another user still holds the reservation.
			return(userID > 0 ? true : false);
		}

		/// <summary>
		/// Rows for the active user are excluded. When several users match, the loop keeps the last
		/// row read. The result stays -1 if no row exists.
		/// </summary>
		private static int getUserID(int resID,int groupResID)
		{
			int userID=-1;
			string SQL="";
			OleDbCommand cmd;
			OleDbDataReader rdr;
			OleDbConnection conn=SdlDB.newConnection();			

			try
			{
				SQL="SELECT UserID FROM SsOpenReservations";
				if(groupResID>0)
					SQL+=" WHERE UserID!="+SdlUsers.ActiveUser.UserID+" AND Group_ReservationID="+groupResID;
				else
					SQL+=" WHERE UserID!="+SdlUsers.ActiveUser.UserID+" AND ReservationID="+resID;

				
				conn.Open();
				cmd = new OleDbCommand(SQL, conn);
				rdr=cmd.ExecuteReader();

				while(rdr.Read())
				{
					userID=SdlDB.SQLGetId(rdr,0);
				}

				rdr.Close();
				conn.Close();
			}
			catch(Exception err)
			{
				conn.Close();
				throw new Exception("Could not load user details",err);
			}

			return(userID);
		}

		/// <summary>
		/// Deletes the holds of users other than the active user, matching rows as getUserID does.
		/// </summary>
		private static void removeOtherHolders(int resID,int groupResID)
		{
			string SQL;
			OleDbCommand cmd;
			OleDbConnection conn=SdlDB.newConnection();

			try
			{
				SQL="DELETE FROM SsOpenReservations";
				if(groupResID>0)
					SQL+=" WHERE UserID!=? AND Group_ReservationID=?";
				else
					SQL+=" WHERE UserID!=? AND ReservationID=?";

				conn.Open();
				cmd=new OleDbCommand(SQL,conn);
				cmd.Parameters.Add("UserID",OleDbType.Integer).Value=SdlUsers.ActiveUser.UserID;
				// Bound by position, so this value fills whichever column the WHERE uses: the
				// group folio when it is positive, otherwise the reservation ID.
				cmd.Parameters.Add("ReservationID",OleDbType.Integer).Value=(groupResID>0 ? groupResID : resID);
				cmd.ExecuteNonQuery();
				conn.Close();
			}
			catch(Exception err)
			{
				conn.Close();
				throw new Exception("Could not remove reservation",err);
			}
		}


		/// <summary>
		/// Returns true only when exactly one row was inserted for the active user. The ID values
		/// are formatted into the SQL text by SdlDB.SQLSetIdStr.
		/// </summary>
		private static bool addReservation(BrameviaReservation pRes)
		{
			bool stat=false;
			string SQL;
			OleDbCommand cmd;
			OleDbConnection conn=SdlDB.newConnection();			
			
			if (!SdlDB.Active) 
				return(false);

			if(pRes==null)
				return(false);

			try
			{
				SQL="INSERT INTO SsOpenReservations (ReservationID,Group_ReservationID,UserID) VALUES (";
				SQL+=SdlDB.SQLSetIdStr(pRes.ReservationID)+",";
				SQL+=SdlDB.SQLSetIdStr(pRes.GroupReservationFolio)+",";
				SQL+=SdlDB.SQLSetIdStr(SdlUsers.ActiveUser.UserID)+")";

				conn.Open();
				cmd=new OleDbCommand(SQL,conn);
				stat=(cmd.ExecuteNonQuery()==1);
				conn.Close();
			}
			catch(Exception err)
			{
				conn.Close();
				throw new Exception("Could not add user reservations",err);
			}

			return(stat);
		}

		/// <summary>
		/// Deletes only the active user's row for this reservation ID and does nothing for IDs of
		/// zero or below. It matches the ReservationID column only, not the group folio.
		/// </summary>
		public static void removeReservation(int pResID)
		{
			string SQL;
			OleDbCommand cmd;
			OleDbConnection conn=SdlDB.newConnection();			
			
			if (!SdlDB.Active) 
				return;
			
			if(pResID>0)
			{
				try
				{
					conn.Open();
					SQL="DELETE FROM SsOpenReservations WHERE ReservationID="+pResID.ToString()+" AND UserID="+SdlUsers.ActiveUser.UserID.ToString();
					cmd=new OleDbCommand(SQL,conn);
					cmd.ExecuteNonQuery();
					conn.Close();
				}
				catch(Exception err)
				{
					conn.Close();
					throw new Exception("Could not remove reservation",err);
				}
			}
		}

		/// <summary>
		/// Deletes every hold of the active user across all reservations.
		/// </summary>
		public static void removeUserReservations()
		{
			string SQL;
			OleDbCommand cmd;
			OleDbConnection conn=SdlDB.newConnection();			
			
			if (!SdlDB.Active) 
				return;

			try
			{
				conn.Open();
				SQL="DELETE FROM SsOpenReservations WHERE UserID="+SdlUsers.ActiveUser.UserID.ToString();
				cmd=new OleDbCommand(SQL,conn);
				cmd.ExecuteNonQuery();
				conn.Close();

			}
			catch(Exception err)
			{
				conn.Close();
				throw new Exception("Could not remove user reservations",err);
			}
		}

		/// <summary>
		/// Deletes the holds of all users, not only the active one.
		/// </summary>
		public static void removeAllReservations()
		{
			string SQL;
			OleDbCommand cmd;
			OleDbConnection conn=SdlDB.newConnection();			
			
			if (!SdlDB.Active) 
				return;

			try
			{
				conn.Open();
				SQL="DELETE FROM SsOpenReservations";
				cmd=new OleDbCommand(SQL,conn);
				cmd.ExecuteNonQuery();
				conn.Close();
			}
			catch(Exception err)
			{
				conn.Close();
				throw new Exception("Could not remove reservations",err);
			}
		}
	}
}
