/*
 * Holds one row of SdEmailAddresses and moves it to and from the database over OleDb connections
 * from JalvaVel.GarletorDB. An object starts blank, with both IDs at -1, or is filled by load (by
 * address ID) or loadFromContact (first row for a contact). save then inserts when the address ID
 * is not positive and updates otherwise. Two static helpers work without an instance: getContact
 * maps an address to a contact ID and getLikeEmailAddresses collects addresses that start with a
 * prefix. Each database method opens and closes its own connection and wraps failures in an
 * Exception that carries the original as inner exception.
 */
using System;

namespace BelraBex
{
	/// <summary>
/// Summary description for GarletorEmailAddress.
/// </summary>
public class GarletorEmailAddress
{
    /// <summary>
    /// -1 marks an address not yet in the database; save treats any ID of 0 or less as new and
    /// inserts it.
    /// </summary>
    private int mEmailAddressID = -1;
    /// <summary>
    /// While this stays -1, save writes nothing.
    /// </summary>
    private int mContactID = -1;
    private string mEmailAddress = "";

    // Initialize a new object.
    public GarletorEmailAddress()
    {
        initNew();
    }

    /// <summary>
    /// Initializes a new object.
    /// </summary>
    public void initNew()
    {
        // Resets all three fields to the blank-object values, so a loaded object can be reused for
        // a new address.
        mEmailAddressID = -1;
        mContactID = -1;
        mEmailAddress = "";
    }

    /// <summary>
    /// Initializes a new object to the argument passed in or loads from the database.
    /// </summary>
    /// <param name="pEmailAddressID">ID of the email address to load.</param>
    public GarletorEmailAddress(int pEmailAddressID)
    {
        // Only positive IDs reach the database; if no row matches, the ID is kept while contact
        // and address keep their defaults.
        if(pEmailAddressID > 0)
        {
            load(pEmailAddressID);
        }
        else
        {
            initNew();
        }
    }

    /// <summary>
    /// Properties for the email addres object.
    /// </summary>
    public int EmailAddressID
    {
        get
        {
            return mEmailAddressID;
        }
        set
        {
            mEmailAddressID = value;
        }
    }
    public int ContactID
    {
        get
        {
            return mContactID;
        }
        set
        {
            mContactID = value;
        }
    }
    public string EmailAddress
    {
        get
        {
            return mEmailAddress;
        }
        set
        {
            mEmailAddress = value;
        }
    }

    /// <summary>
    /// Loads the email address for the contact specified.
    /// </summary>
    /// <param name="contactID">Contact ID to load email addresses for.</param>
    public bool loadFromContact(int contactID)
    {
        bool retVal = false;
        string sql;
        System.Data.OleDb.OleDbConnection oconn = JalvaVel.GarletorDB.newConnection();

        // The contact ID is stored before the checks below, so the object points at the requested
        // contact even when the method returns false.
        mContactID = contactID;

        if (contactID <= 0)
            return false;

        if(!JalvaVel.GarletorDB.Active)
            return false;

        // TOP 1 reads a single address even if the contact has several; with no ORDER BY, which
        // one is returned is left to the database.
        sql = "SELECT TOP 1 EmailAddressID,ContactID,EmailAddress "
            + "FROM SdEmailAddresses "
            + "WHERE ContactID=" + mContactID;
        System.Data.OleDb.OleDbCommand sqlCommand = new System.Data.OleDb.OleDbCommand(sql,oconn);
        oconn.Open();
        try
        {        
            System.Data.OleDb.OleDbDataReader sqlReader = sqlCommand.ExecuteReader();
            // retVal becomes true only when a row exists; a NULL column leaves the field's
            // previous value in place.
            if(sqlReader.Read())
            {
                retVal = true;

                if (!sqlReader.IsDBNull(0))
                    mEmailAddressID = JalvaVel.GarletorDB.SQLGetId(sqlReader,0);

                if (!sqlReader.IsDBNull(1))
                    mContactID = JalvaVel.GarletorDB.SQLGetId(sqlReader,1);

                if (!sqlReader.IsDBNull(2))
                    mEmailAddress = sqlReader.GetString(2);

            }
            sqlReader.Close();
            sqlCommand.Connection.Close();
        }catch (Exception e)
        {
           // The connection is closed before the error is rethrown, with the contact ID in the
           // message.
           oconn.Close();
           throw new Exception("Error loading email address for contact " + contactID.ToString(),e);
        }
        return retVal;
    }

    /// <summary>
    /// Loads the email address from the database.
    /// </summary>
    /// <param name="pEmailAddressID">ID of the email address to load.</param>
    public bool load(int pEmailAddressID)
    {
        bool retVal = false;
        string sql;
        System.Data.OleDb.OleDbConnection oconn = JalvaVel.GarletorDB.newConnection();

        mEmailAddressID = pEmailAddressID;

        // Only an ID of 0 is rejected here; negative IDs still run the query.
        if (pEmailAddressID == 0)
            return false;

        if(!JalvaVel.GarletorDB.Active)
            return false;

        sql = "SELECT EmailAddressID,ContactID,EmailAddress "
            + "FROM SdEmailAddresses "
            + "WHERE EmailAddressID=" + mEmailAddressID;
        System.Data.OleDb.OleDbCommand sqlCommand = new System.Data.OleDb.OleDbCommand(sql,oconn);
        oconn.Open();
        try
        {        
            System.Data.OleDb.OleDbDataReader sqlReader = sqlCommand.ExecuteReader();
            if(sqlReader.Read())
            {
                retVal = true;

                if (!sqlReader.IsDBNull(0))
                    mEmailAddressID = JalvaVel.GarletorDB.SQLGetId(sqlReader,0);

                if (!sqlReader.IsDBNull(1))
                    mContactID = JalvaVel.GarletorDB.SQLGetId(sqlReader,1);

                if (!sqlReader.IsDBNull(2))
                    mEmailAddress = sqlReader.GetString(2);

            }
            sqlReader.Close();
            sqlCommand.Connection.Close();
        }catch (Exception e)
        {
           oconn.Close();
           throw new Exception("Error loading email address " + pEmailAddressID.ToString(),e);
        }
        return retVal;
    }

    public static int getContact(string emailAddy)
    {
        string sql;
        System.Data.OleDb.OleDbConnection oconn = JalvaVel.GarletorDB.newConnection();
        // -1 is returned when no row matches or ContactID is NULL; if several rows share the
        // address, only the first one read is used.
        int contactID = -1;
        sql = "SELECT ContactID FROM SdEmailAddresses WHERE EmailAddress = ?";
        System.Data.OleDb.OleDbCommand sqlCommand = new System.Data.OleDb.OleDbCommand(sql, oconn);
        // OleDb binds parameters by position to each ?, so the name is only a label; a null
        // address is sent as an empty string.
        sqlCommand.Parameters.AddWithValue("@EmailAddress", emailAddy ?? "");
        oconn.Open();
        try
        {        
            System.Data.OleDb.OleDbDataReader sqlReader = sqlCommand.ExecuteReader();
            if(sqlReader.Read())
            {
                if (!sqlReader.IsDBNull(0))
                    contactID = JalvaVel.GarletorDB.SQLGetId(sqlReader,0);
            }
            sqlReader.Close();
            sqlCommand.Connection.Close();
        }catch (Exception e)
        {
           oconn.Close();
           throw new Exception("Error looking up email address " + emailAddy,e);
        }
        return contactID;
    }

    /// <summary>
    /// Results are appended to the caller's list without clearing it first, and NULL addresses are
    /// skipped.
    /// </summary>
    public static void getLikeEmailAddresses(string like, System.Collections.IList list)
    {
        string sql;
        System.Data.OleDb.OleDbConnection oconn = JalvaVel.GarletorDB.newConnection();

        sql = "SELECT EmailAddress FROM SdEmailAddresses WHERE EmailAddress LIKE ?";
        System.Data.OleDb.OleDbCommand sqlCommand = new System.Data.OleDb.OleDbCommand(sql, oconn);
        sqlCommand.Parameters.AddWithValue("@EmailAddress", like + "%");
        oconn.Open();
        try
        {        
            System.Data.OleDb.OleDbDataReader sqlReader = sqlCommand.ExecuteReader();
            while(sqlReader.Read())
            {
                if (!sqlReader.IsDBNull(0))
                    list.Add(sqlReader.GetString(0));
            }
            sqlReader.Close();
            sqlCommand.Connection.Close();
        }catch (Exception e)
        {
           oconn.Close();
           throw new Exception("Error fetching email addresses ",e);
        }
    }
    

    /// <summary>
    /// Saves the email address.
    /// </summary>
    public bool save()
    {
        string sql;
        System.Data.OleDb.OleDbConnection oconn = JalvaVel.GarletorDB.newConnection();

        // Returns false only when the database is inactive or a new address is empty; it returns
        // true when ContactID is -1 even though nothing was written.
        if(!JalvaVel.GarletorDB.Active)
            return false;

        if (ContactID != -1 )
        {
            if (mEmailAddressID <= 0)
            {
                // Only inserts need a non-empty address; the UPDATE branch writes an empty string
                // as given.
                if (EmailAddress.Length < 1)
                    return false;

                // The new ID is stored on the object before the INSERT runs, so later saves of
                // this object take the UPDATE branch.
                mEmailAddressID = GarletorSequence.getNextValue(oconn,"SdEmailAddresses");

                sql = "INSERT INTO SdEmailAddresses (EmailAddressID,ContactID,EmailAddress) VALUES ("
                    + JalvaVel.GarletorDB.SQLSetIdStr(EmailAddressID) + ","
                    + JalvaVel.GarletorDB.SQLSetIdStr(ContactID) + ","
                    + VelreNix.Tables.SQLString("SdEmailAddresses","EmailAddress",EmailAddress,false)
                    + ")";
            }
            else
            {
                // Rewrites both the contact and the address text of the row with this ID.
                sql = "UPDATE SdEmailAddresses SET ContactID=" + JalvaVel.GarletorDB.SQLSetIdStr(ContactID)
                    + ",EmailAddress ="  + VelreNix.Tables.SQLString("SdEmailAddresses","EmailAddress",EmailAddress,false)
                    + " WHERE EmailAddressID =" + EmailAddressID.ToString();
            }

            try
            {
                oconn.Open();
                System.Data.OleDb.OleDbCommand sqlCommand = new System.Data.OleDb.OleDbCommand(sql,oconn);
                sqlCommand.ExecuteNonQuery();
                oconn.Close();
            }catch (Exception e)
            {
                oconn.Close();
                throw new Exception("Error updating email address" + mEmailAddressID.ToString(),e);
            }
        }
        return true;
    }
}
}
