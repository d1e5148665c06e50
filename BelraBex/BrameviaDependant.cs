/*
 * Maps one dependant of a contact to a row of the SdDependants table and moves it in and out
 * through OleDb. The dependant ID is the state the three data methods share. While it is -1, the
 * default and what the one-argument constructor leaves, save() takes the INSERT path and draws a
 * new ID from the SdDependants sequence. Any ID of zero or more makes save() update, load() read
 * and delete() remove that row. Each method opens its own connection and closes it before
 * returning, and the birth date is written and read together with birthDateKnown, so an unknown
 * date goes to the database as NULL.
 */
using System;
using JalvaVel;
using System.Data.OleDb;

namespace BelraBex
{
	/// <summary>
	/// Summary description for BrameviaDependant.
	/// </summary>
	public class BrameviaDependant
	{
     

		private string mfirstName = "";

		/// <summary>
		/// Decides whether save() writes the birth date or NULL; load() sets it from whether the
		/// Birthdate column is NULL.
		/// </summary>
		public bool birthDateKnown 
		{ 
			get{return mBirthDateKnown;}
			set{mBirthDateKnown = value;}
		}
		public string firstName{
			get{return mfirstName;}
			set{mfirstName = value;}
		}
		private string mlastName = "";
	
		private int		mcontactID;
		public int		contactID{
			get{return mcontactID;}
			set{mcontactID = value;}
		}
	
		public string lastName{
			get{return mlastName;}
			set{mlastName = value;}
		}


		private int mtitle = 0;
		public int title{
			get{return mtitle;}
			set{mtitle = value;}
		}

		/// <summary>
		/// Starts as the current time and is only written when birthDateKnown is true, so its value
		/// means nothing while that flag is false.
		/// </summary>
		private DateTime mbirthDate=System.DateTime.Now;
		public DateTime birthDate{
			get{return mbirthDate;}
			set{mbirthDate = value;}
		}
	

		private int mdependantType=0;
		public int dependantType{
			get{return mdependantType;}
			set{mdependantType = value;}
		}
	
		private bool misMale = false;
		public bool isMale{
			get{return misMale;}
			set{misMale = value;}
		}
		/// <summary>
		/// Not stored separately: it is the inverse of isMale, so setting isFemale to true sets
		/// isMale to false, and the reverse.
		/// </summary>
		public bool isFemale{
			get{return !misMale;}
			set{misMale = (!value);}
		}

	/// <summary>
	/// -1 marks a dependant not yet in the table; save() replaces it with the sequence value only
	/// after a successful INSERT.
	/// </summary>
	private int mdependantID = -1;
	private bool mBirthDateKnown = false ;

	public BrameviaDependant(int contactID)
	{
		mcontactID = contactID;
	}

	/// <summary>
	/// Use this constructor to update, load or delete an existing row, since those paths need an ID
	/// of zero or more.
	/// </summary>
	public BrameviaDependant(int dependantID , int contactID)
	{
		mdependantID = dependantID;
		mcontactID = contactID;
	}

	public bool save()
	{
		bool	valid=false;
		string  query;
		System.Data.OleDb.OleDbCommand command;

		System.Data.OleDb.OleDbConnection DBconnection = JalvaVel.SdlDB.newConnection();
		DBconnection.Open();
		if (mdependantID>=0)
		{
			// the normal case an update !
			query = "UPDATE SdDependants SET IsMale = ?, Lastname = ?, Firstname = ?, Birthdate = ?, TitleID = ?, DependantTypeID = ?, ContactID = ? WHERE  DependantID = " + mdependantID.ToString();
			// OleDb binds the ? markers by position, not by name, so the Parameters.Add calls must
			// stay in the same order as the columns in the SET list; the INSERT below relies on
			// the same rule.
			command = new System.Data.OleDb.OleDbCommand(query, DBconnection);
			command.Parameters.Add("IsMale" , System.Data.OleDb.OleDbType.Boolean).Value = misMale;
			command.Parameters.Add("Lastname" , System.Data.OleDb.OleDbType.VarChar).Value = mlastName;
			command.Parameters.Add("Firstname" , System.Data.OleDb.OleDbType.VarChar).Value = mfirstName;
			if (birthDateKnown)
			{
				command.Parameters.Add("Birthdate" , System.Data.OleDb.OleDbType.Date).Value = mbirthDate.Date;
			}
			else
			{
				command.Parameters.Add("Birthdate" , System.Data.OleDb.OleDbType.Date).Value = DBNull.Value;
			}
			// The UPDATE passes mtitle through SQLSetIdParm, as the INSERT does.
			command.Parameters.Add("TitleID" , System.Data.OleDb.OleDbType.Integer).Value = SdlDB.SQLSetIdParm(mtitle);
			command.Parameters.Add("DependantTypeID" , System.Data.OleDb.OleDbType.Integer).Value = SdlDB.SQLSetIdParm(mdependantType);
			command.Parameters.Add("ContactID" , System.Data.OleDb.OleDbType.Integer).Value = SdlDB.SQLSetIdParm(mcontactID);
            valid = command.ExecuteNonQuery() > 0;
        }
        else
    {
            // The new ID is stored in the object only after the INSERT succeeds, so a failed
            // insert leaves a later save() taking the INSERT path again.
            int newID;
            // If the sequence returns a negative value nothing is inserted, and save() returns
            // false with the ID still -1.
            if ((newID = SdlSequence.getNextValue(DBconnection, "SdDependants")) >= 0)
            {
                // new dependant !
                query =
                    "INSERT INTO SdDependants (IsMale, Lastname, Firstname, Birthdate, TitleID, DependantTypeID, " +
                    "ContactID, DependantID) " +
                    " VALUES (?,?,?,?,?,?,?,?)";
                command = new System.Data.OleDb.OleDbCommand(query, DBconnection);
                command.Parameters.Add("IsMale", System.Data.OleDb.OleDbType.Boolean).Value = misMale;
                command.Parameters.Add("Lastname", System.Data.OleDb.OleDbType.VarChar).Value = mlastName;
                command.Parameters.Add("Firstname", System.Data.OleDb.OleDbType.VarChar).Value = mfirstName;
                if (birthDateKnown)
                {
                    command.Parameters.Add("Birthdate", System.Data.OleDb.OleDbType.Date).Value = mbirthDate.Date;
                }
                else
                {
                    command.Parameters.Add("Birthdate", System.Data.OleDb.OleDbType.Date).Value = DBNull.Value;
                }
                command.Parameters.Add("TitleID", System.Data.OleDb.OleDbType.Integer).Value =
                    SdlDB.SQLSetIdParm(mtitle);
                command.Parameters.Add("DependantTypeID", System.Data.OleDb.OleDbType.Integer).Value =
                    SdlDB.SQLSetIdParm(mdependantType);
                command.Parameters.Add("ContactID", System.Data.OleDb.OleDbType.Integer).Value =
                    SdlDB.SQLSetIdParm(mcontactID);
                command.Parameters.Add("DependantID", System.Data.OleDb.OleDbType.Integer).Value =
                    SdlDB.SQLSetIdParm(newID);

                valid = command.ExecuteNonQuery() > 0;
                if (valid)
                {
                    mdependantID = newID;
                }
            }
        }
            
            

		DBconnection.Close();
		return(valid);
	}

	/// <summary>
	/// Sets all this object's variables from the storage system.
	/// The dependantID must be set before calling this method.
	/// </summary>
	/// <returns>false if dependantID is -1 or there was an error, otherwise true</returns>
	public bool load()
	{	
		bool	valid=false;
		System.Data.OleDb.OleDbConnection DBconnection = JalvaVel.SdlDB.newConnection();
		// With no ID set the method returns false without opening the connection.
		if (mdependantID>=0)
		{
			string	query = "SELECT Lastname, Firstname, Birthdate, TitleID, DependantTypeID, IsMale, ContactID " +
				" FROM SdDependants WHERE DependantID = " + mdependantID.ToString();
			DBconnection.Open();
			System.Data.OleDb.OleDbCommand command = new System.Data.OleDb.OleDbCommand(query, DBconnection);
			System.Data.OleDb.OleDbDataReader reader = command.ExecuteReader();
			// A missing row leaves every field unchanged and the method returns false.
			if (reader.Read())
			{
				mlastName = reader.IsDBNull(0)? "" :reader.GetString(0);
				mfirstName = reader.IsDBNull(1)? "" :reader.GetString(1);
				// On a NULL birth date only the flag is cleared; mbirthDate keeps whatever value
				// it held before.
				if (!reader.IsDBNull(2))
				{ 
					mbirthDate = reader.GetDateTime(2);
					birthDateKnown = true;
				}
				else
				{
					birthDateKnown = false;
				}
				// NULL title, type and contact columns become 0, and a NULL IsMale column below is
				// read as male.
				mtitle = reader.IsDBNull(3)? 0 : SdlDB.SQLGetId(reader,3);
				mdependantType = reader.IsDBNull(4)? 0 : SdlDB.SQLGetId(reader,4);
				misMale = reader.IsDBNull(5)? true :reader.GetBoolean(5);
				mcontactID = reader.IsDBNull(6)? 0 : SdlDB.SQLGetId(reader,6);
				valid=true;
			}
			reader.Close();
			DBconnection.Close();
		}
		return(valid);
	}
	
	/// <summary>
	/// Deletes from the store the dependant with the dependantID set
	/// </summary>
	public bool delete()
	{
		bool	valid=false;
		string  query;
		System.Data.OleDb.OleDbCommand command;

		System.Data.OleDb.OleDbConnection DBconnection = JalvaVel.SdlDB.newConnection();
		DBconnection.Open();
		// Returns true only when a row was actually deleted. The object's fields, its ID included,
		// are left as they were, so a later save() runs an UPDATE that matches no row and returns
		// false.
		if (mdependantID>=0)
		{
			query = "DELETE FROM  SdDependants WHERE DependantID = " + mdependantID.ToString();
			command = new System.Data.OleDb.OleDbCommand(query, DBconnection);
			valid = command.ExecuteNonQuery() > 0;
		}

		DBconnection.Close();
		return(valid);
	}

	}
}
