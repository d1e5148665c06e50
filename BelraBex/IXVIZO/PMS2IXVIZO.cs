/*
 * Sends the active venue's details to the IXVIZO database, skipping the whole run when SdlDB
 * reports no internet connection. It counts the visible, active accommodation products, then
 * checks that exactly one Clients row has both the active venue's ID and its name. On a match it
 * updates that row and then the venue's existing physical and postal Addresses rows. On any other
 * count it sends an e-mail instead. getAddressID runs on the shared SdlDB.IXVIZOConnection while
 * UpdateVenueInfo holds it open, and any failure is swallowed after the connection is closed.
 */
using System;
using JalvaVel;
using System.Data.OleDb;
using System.Reflection;
using System.Windows.Forms;
using TorbeTec;

namespace BelraBex.IXVIZO
{
	/// <summary>
	/// Summary description for PMS2IXVIZO.
	/// </summary>
	public class PMS2IXVIZO
	{
		/// <summary>
		/// Pushes the active venue's room count, version, licensed features and addresses to its
		/// Clients row in IXVIZO. When no single matching client is found, it e-mails support instead.
		/// </summary>
		public static void UpdateVenueInfo()
		{
			// Number of Clients rows matching both the venue name and ID; only a value of exactly
			// 1 leads to the update branch.
			int		startCount = 0;
			// Becomes the Rooms value. For example, three active visible accommodation products
			// plus one hidden one give 3.
			int		rtnCnt = 0;
            // A value of -1 means no address row was found; the address updates below run only for
            // IDs above 0.
            int     physAddrID = -1;
            int     postAddrID = -1;
			string	sql		   = "";

			if (!SdlDB.IsConnectedToInternet()) 
				return;

			AssemblyName name = AssemblyName.GetAssemblyName(Application.ExecutablePath);

			//  Count the number of products ?
			if (BrameviaProducts.mProducts != null) 
				foreach (BrameviaProduct p in BrameviaProducts.mProducts)
				{
					if (p.IsActive && ! p.IsHidden) 
					{
						if (BrameviaProducts.isAccommodation(p.ProductID)) 
						{
							rtnCnt++;
						}
					}
				}

			try
			{
				// The connection is opened once here and stays open for every query below,
				// including those in getAddressID, which does not open it itself.
				SdlDB.IXVIZOConnection.Open();

				// The venue name goes in as a positional parameter, while the ID is appended as
				// text; both must match.
				sql = "SELECT COUNT(*) FROM Clients WHERE Name=? AND ClientID="
					+ SdlVenues.ActiveVenueID.ToString();

				OleDbCommand cmd = new OleDbCommand(sql,SdlDB.IXVIZOConnection);
				cmd.Parameters.Add("Name",OleDbType.VarWChar).Value = SdlVenues.ActiveVenue.Name ?? string.Empty;
				OleDbDataReader reader = cmd.ExecuteReader();
				if (reader.Read())
				{
					startCount = reader.GetInt32(0);
				}
				reader.Close();
				// Both zero matches and several matches go to the e-mail branch.
				if( startCount == 1 ) 
				{
					// The flag columns are taken from the venue's licence checks, and DateSaved is
					// the only placeholder, so exactly one parameter is added below.
					sql = "UPDATE Clients SET Rooms="
                        + SdlDB.SQLSetIdStr(rtnCnt)
						+ ",Version=" 
						+ SdlDB.SQLString(name.Version.Major + "." + name.Version.Minor + "." + name.Version.Build)
						+ ",Website="
						+ SdlDB.SQLString(SdlVenues.ActiveVenue.WebSite)
						+ ",SBE="
						+ SdlDB.SQLBoolean(SdlVenues.ActiveVenue.IsLite)
						+ ",DEMO="
						+ SdlDB.SQLBoolean(SdlVenues.ActiveVenue.IsTrail)
						+ ",CMS="
						+ SdlDB.SQLBoolean(SdlVenues.ActiveVenue.mayRunApp( TorbeTec.GarletorSerial.ShAppTypes.ShCMS))
						+ ",CRM="
						+ SdlDB.SQLBoolean(SdlVenues.ActiveVenue.mayRunApp( TorbeTec.GarletorSerial.ShAppTypes.ShCRM))
						+ ",CSS="
						+ SdlDB.SQLBoolean(SdlVenues.ActiveVenue.mayRunApp( TorbeTec.GarletorSerial.ShAppTypes.ShCSS))
						+ ",SMS="
                        + SdlDB.SQLBoolean(SdlVenues.ActiveVenue.AllowSMSWebservice)
						+ ",NBINT="
						+ SdlDB.SQLBoolean(SdlVenues.ActiveVenue.mayRunApp( TorbeTec.GarletorSerial.ShAppTypes.ShNBint))
						+ ",DateSaved=? WHERE ClientID="
						+ SdlVenues.ActiveVenueID.ToString();
                   
					cmd = new OleDbCommand(sql,SdlDB.IXVIZOConnection);
					// OleDb binds ? placeholders by position, so the parameter name does not
					// affect matching.
					cmd.Parameters.Add("DateSaved",OleDbType.Date).Value = System.DateTime.Now;
					cmd.ExecuteNonQuery();
						
						
                    // Type 1 is looked up as physical and type 2 as postal, matching the
                    // AddressTypeID values written back below.
                    physAddrID = getAddressID(true, SdlDB.IXVIZOConnection);
                    postAddrID = getAddressID(false, SdlDB.IXVIZOConnection);
                    // Existing address rows are updated, but no new ones are inserted. A venue
                    // with no physical address row gets no physical address in IXVIZO.
                    if (physAddrID > 0 && SdlVenues.ActiveVenue != null)
                    {
                        // Writing AddressTypeID 1 and ClientID again keeps this row findable by
                        // getAddressID on the next run.
                        sql = "UPDATE Addresses SET Address="
                            + SdlDB.SQLString(SdlVenues.ActiveVenue.VenueAccount.AddressWorkAddress)
                            + ",City="
                            + SdlDB.SQLString(SdlVenues.ActiveVenue.VenueAccount.AddressWorkCity)
                            + ",Province="
                            + SdlDB.SQLString(SdlVenues.ActiveVenue.VenueAccount.AddressWorkProv)
                            + ",Code="
                            + SdlDB.SQLString(SdlVenues.ActiveVenue.VenueAccount.AddressWorkCode)
                            + ",CountryID="
                            + SdlDB.SQLSetIdStr(SdlVenues.ActiveVenue.VenueAccount.AddressWorkCntryID)
                            + ",AddressTypeID="
                            + SdlDB.SQLSetIdStr(1)
                            + ",IsPhysical="
                            + SdlDB.SQLBoolean(true)
                            + ",IsPostal="
                            + SdlDB.SQLBoolean(false)
                            + ",ClientID="
                            + SdlDB.SQLSetIdStr(SdlVenues.ActiveVenueID)
                            + " WHERE AddressID="
                            + physAddrID;

                        cmd = new OleDbCommand(sql, SdlDB.IXVIZOConnection);
                        cmd.ExecuteNonQuery();
                    }

                    if (postAddrID > 0 && SdlVenues.ActiveVenue != null)
                    {
                        sql = "UPDATE Addresses SET Address="
                            + SdlDB.SQLString(SdlVenues.ActiveVenue.VenueAccount.AddressPostalAddress)
                            + ",City="
                            + SdlDB.SQLString(SdlVenues.ActiveVenue.VenueAccount.AddressPostalCity)
                            + ",Province="
                            + SdlDB.SQLString(SdlVenues.ActiveVenue.VenueAccount.AddressPostalProv)
                            + ",Code="
                            + SdlDB.SQLString(SdlVenues.ActiveVenue.VenueAccount.AddressPostalCode)
                            + ",CountryID="
                            + SdlDB.SQLSetIdStr(SdlVenues.ActiveVenue.VenueAccount.AddressPostalCntryID)
                            + ",AddressTypeID="
                            + SdlDB.SQLSetIdStr(2)
                            + ",IsPhysical="
                            + SdlDB.SQLBoolean(false)
                            + ",IsPostal="
                            + SdlDB.SQLBoolean(true)
                            + ",ClientID="
                            + SdlDB.SQLSetIdStr(SdlVenues.ActiveVenueID)
                            + " WHERE AddressID=" + postAddrID;

                        cmd = new OleDbCommand(sql, SdlDB.IXVIZOConnection);
                        cmd.ExecuteNonQuery();
                    }

				} else {
					// The recipients are fixed; the subject and body carry the venue ID and name.
					string[] To = new string[] { "support@vendor.example"};
					string[] CC = new string[]  { "manager@vendor.example"};
					
					SdlMapiEmail sender = new SdlMapiEmail();

					sender.sendDirect("Incorrect LO Number (" + SdlVenues.ActiveVenueID + ")", SdlVenues.ActiveVenue.Name + " is using the incorrect LO Number(" + SdlVenues.ActiveVenueID + ") or was not found in IXVIZO.", To, CC, null,null);

				}
				// The connection is closed after either branch.
				SdlDB.IXVIZOConnection.Close();
			}
			catch
			{
				// Any error, whether from opening, querying or sending mail, ends here without
				// being rethrown, so the caller gets no signal.
				SdlDB.IXVIZOConnection.Close();
			}
		}

        /// <summary>
        /// Returns the AddressID of the first Addresses row of the active venue with type 1
        /// (physical) or 2 (postal), or -1 when there is no row or the value is null. It expects
        /// conn to be open already.
        /// </summary>
        static int getAddressID(bool isPhysical, OleDbConnection conn)
        {
            int addrID = -1;
            string sql = "";

            try
            {
                sql = "SELECT AddressID FROM Addresses WHERE ClientID = "
                    + SdlVenues.ActiveVenueID.ToString();

                if (isPhysical) sql += " AND AddressTypeID = 1";
                else sql += " AND AddressTypeID = 2";

                OleDbCommand cmd = new OleDbCommand(sql, conn);
                OleDbDataReader reader = cmd.ExecuteReader();
                if (reader.Read())
                {
                    // A row with a null AddressID is treated the same as a missing row.
                    if ( ! reader.IsDBNull(0) ) 
                        addrID = reader.GetInt32(0);
                }
                reader.Close();
            }
            catch
            {
                // Closing the connection on error means any later commands in UpdateVenueInfo fail
                // and end in its catch.
                conn.Close();
            }

            return addrID; 
        }
    }
}
