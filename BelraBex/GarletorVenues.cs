/*
 * Keeps the static list of venues and the index of the active one, loading the list once from
 * SdVenues and switching venues on request. The constructor reads every positive VenueID, builds a
 * venue info object for each and activates the first; later instances load nothing while the
 * static array is set. Activating a venue points GarletorDB.PMS2WEB at its CRS address. When the
 * venue actually changes, it also raises callerSwitchFunc for any subscriber.
 */
using System;
using System.Windows.Forms;
using System.Data.OleDb;
using JalvaVel;
using GarletorVenueInfo = BelraBex.SdlVenueInfo;
using GarletorUsers = BelraBex.SdlUsers;
using GarletorContact = BelraBex.SdlContact;


namespace BelraBex
{
	public class GarletorVenues
	{
		public static GarletorVenueInfo[] mVenues;
		/// <summary>
		/// Index into mVenues. It starts at 0 as a static default, so the first venue loaded counts
		/// as active before any switch.
		/// </summary>
		private static int mActiveRow;

		public delegate void GarletorVenuesSwitchFunc();
		public static event GarletorVenuesSwitchFunc callerSwitchFunc; // use of delegate to call form in a static behaving cache

		/// <summary>
		/// Static object refering to currently active venue's details.
		/// </summary>
		public static GarletorVenueInfo ActiveVenue
		{
			get
			{
				if(mVenues != null)
				{
					return mVenues[mActiveRow];
				}
				return null;
			}
		}

		/// <summary>
		/// Set/ reset the currently active venue. if set outside range of venues
		/// then prompt error and no action taken.
		/// </summary>
		public static int ActiveVenueRow
		{
			get
			{
				return mActiveRow;
			}
			set
			{
				bool res=false;
				if(mVenues !=null)
					if(value >= 0 && value < mVenues.Length)
						res = GarletorVenueActivate(mVenues[value].VenueID);
			
				if(!res)
					MessageBox.Show("Error: Setting of GarletorVenue.ActiveVenueRow is illegal...",
						"GarletorVenue", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}
		
		public static int ActiveVenueID
		{
			get
			{
				// Returns -1 when no venues are loaded.
				if(mVenues == null || mVenues[mActiveRow] == null)
					return -1;
				else
					return mVenues[mActiveRow].VenueID;
			}
		}

		public GarletorContact ActiveUser
		{
			get{return GarletorUsers.ActiveUser;}
		}

		public GarletorVenues()
		{
			int retStatus;
			int rows=0;
			int[] venueIDs=null;

			OleDbCommand myCommand;
			OleDbDataReader myReader;
			string sqlCommand;
			OleDbConnection myConnection = GarletorDB.newConnection();

			if(!GarletorDB.Active)
				return;

			if(mVenues != null)
				return;

			try
			{
				// The count sizes the ID array before the read, so the list takes two queries with
				// the same WHERE condition.
				rows = GarletorDB.countRows("SdVenues","WHERE VenueID>0");

				if(rows > 0)
				{
					venueIDs = new int[rows];
                    sqlCommand = "SELECT VenueID FROM SdVenues WHERE VenueID>0";
					myCommand = new OleDbCommand(sqlCommand,myConnection);
					myConnection.Open();
					myReader = myCommand.ExecuteReader();
					retStatus = 0;

					while(myReader.Read())
					{
						venueIDs[retStatus] = JalvaVel.GarletorDB.SQLGetId(myReader,0);
                        retStatus++;
					}
					myReader.Close();
					myCommand.Connection.Close();
				}
			}
			catch(Exception e)
			{
				myConnection.Close();
				throw new Exception("GarletorVenue : Error in Venues table, "
					+ "could not read all Venues' details...",e);
			}

			if(rows > 0 && venueIDs != null)
			{
				mVenues = new GarletorVenueInfo[rows];
				for(retStatus=0;retStatus<rows;retStatus++)
				{
					mVenues[retStatus] = new GarletorVenueInfo(venueIDs[retStatus]);
				}
				// When mActiveRow is 0, as on the first load, activating venueIDs[0] takes the
				// fast path: it sets the URL and returns without raising callerSwitchFunc.
				GarletorVenueActivate(venueIDs[0]);
			}
		}

		public static bool GarletorVenueActivate(int vID)
		{
			if(mVenues==null)
				return false;
			// Re-activating the current venue only refreshes the service URL; the event and the
			// garbage collection below are skipped.
			if(mVenues[mActiveRow].VenueID == vID)
			{
                GarletorDB.PMS2WEB.Url = mVenues[mActiveRow].CRSAddress;
				return true;
			}
			// An unknown ID returns false and leaves the active row unchanged; the ActiveVenueRow
			// setter turns that false into an error message box.
			for(int i=0;i<mVenues.Length;i++)
				if(mVenues[i].VenueID == vID)
				{
					mActiveRow=i;
                    GarletorDB.PMS2WEB.Url = mVenues[mActiveRow].CRSAddress;
					if(callerSwitchFunc != null)
						callerSwitchFunc();
					GC.Collect();
					return true;
				}
			return false;
		}
	}
}
