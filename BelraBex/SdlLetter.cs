/*
 * Stores letters and their file attachments in OLE DB tables. SdlLetter loads by LetterID, or by
 * TaskID when no letter ID is set, converts embedded images through SdlTemplate, and then loads
 * its attachments. Saving updates or inserts the letter, deletes all its attachment rows and
 * re-inserts every attachment in the list under new IDs. SdlAttachment serves emails, faxes and
 * letters alike, choosing its table from a type string of "Email", "Fax" or "Letter". For each
 * attachment it loads or saves a file name, a length and byte data.
 */
using System;
using System.Collections;
using System.Data.OleDb;
using JalvaVel;

namespace BelraBex
{
	public class SdlLetter
	{
		private int			mLetterID;
		private int			mTaskID;
		private string		mBody;
		/// <summary>
		/// Only held for callers; load and save here neither read nor change it.
		/// </summary>
		private bool		mDirty;
		/// <summary>
		/// ArrayList of SdlAttachment objects; load replaces its contents and save writes all of
		/// them.
		/// </summary>
		private ArrayList	mAttachmentObjects;


		public SdlLetter()
		{
			initialise();
		}

		public bool dirty
		{
			get { return mDirty; }
			set { mDirty = value; }
		}

		public System.Collections.ArrayList attachmentObjects
		{
			get { return mAttachmentObjects; }
			set { mAttachmentObjects = value; }
		}

		public int LetterID
		{
			get { return mLetterID; }
			set { mLetterID = value; }
		}

		public string body
		{
			get	{ return mBody; }
			set { mBody = value; }
		}

		public int taskID
		{
			get { return mTaskID; }
			set { mTaskID = value; }
		}

		public void initialise()
		{
			// -1 for both IDs means there is nothing to load; load needs at least one of them to
			// be 0 or more.
			mLetterID = -1;
			mTaskID = -1;
			mBody = "";
			mDirty = false;
			mAttachmentObjects = new ArrayList();
		}

		/// <summary>
		/// Looks up by LetterID if it is 0 or more, otherwise by TaskID, and returns true only if a
		/// row was read. For example, a TaskID lookup with no match leaves LetterID at -1, so
		/// loadAllAttachments skips its query and leaves the list as it was.
		/// </summary>
		public bool load()
		{
			bool loaded = false;
			OleDbConnection conn = SdlDB.newConnection();
					
			if ((mLetterID >= 0) || (mTaskID >= 0))
			{
				string sql;
				if (mLetterID >= 0)
				{
					sql = "SELECT LetterID, TaskID, Data " +
						  " FROM SdLetters WHERE LetterID = "+mLetterID.ToString();
				}
				else
				{
					sql = "SELECT LetterID, TaskID, Data " +
						" FROM SdLetters WHERE TaskID = "+mTaskID.ToString();
				}
						  
				conn.Open();
				OleDbCommand  cmd = new OleDbCommand(sql, conn);
				OleDbDataReader result = cmd.ExecuteReader();
				if (result.Read())
				{
					mLetterID = (result.IsDBNull(0) ? -1 : SdlDB.SQLGetId(result,0));
					mTaskID			= (result.IsDBNull(1) ? -1 : SdlDB.SQLGetId(result,1));
					mBody			= (result.IsDBNull(2) ? "" : result.GetString(2));

					loaded			= true;
				}
				result.Close();
				conn.Close();

				// Runs after the connection is closed, even when no row was read.
				mBody = SdlTemplate.loadImages(mBody);

				SdlAttachment.loadAllAttachments(mLetterID, this.mAttachmentObjects, "Letter");
			}
			return loaded;
		}

		public bool save()
		{
			bool saved = false;

			OleDbConnection conn = SdlDB.newConnection();

			// Line breaks are stripped before saving, so the stored body never contains \n or \r
			// characters.
			mBody = mBody.Replace("\n","");
			mBody = mBody.Replace("\r","");

			this.mBody = SdlTemplate.saveImages(this.mBody);

			string sql;
			OleDbCommand cmd;

			conn.Open();
			
			// An ID of 0 or more updates the row; otherwise the next SdLetters sequence value
			// becomes the new key.
			if (mLetterID >= 0)
			{
				//UPDATE
				sql   = "UPDATE SdLetters SET TaskID = ?, Data = ? " +
						" WHERE  LetterID = "+mLetterID.ToString();
				cmd = new OleDbCommand(sql,conn);
								
				cmd.Parameters.Add("TaskID",OleDbType.Integer).Value = SdlDB.SQLSetIdParm(this.mTaskID);
				cmd.Parameters.Add("Data",OleDbType.VarChar).Value = this.mBody;

				saved = (cmd.ExecuteNonQuery() > 0);

			}
			else 
			{
				//INSERT
				if((mLetterID = SdlSequence.getNextValue(conn, "SdLetters")) >= 0)
				{
					sql = "INSERT INTO SdLetters (LetterID, TaskID, Data) " +
						  " VALUES (?,?,?)";
					cmd = new OleDbCommand(sql,conn);
				
					// The name FaxID has no effect; OLE DB binds this value to the first ? because
					// it is added first.
					cmd.Parameters.Add("FaxID", OleDbType.Integer).Value = SdlDB.SQLSetIdParm(this.mLetterID);
					cmd.Parameters.Add("TaskID",OleDbType.Integer).Value = SdlDB.SQLSetIdParm(this.mTaskID);
					cmd.Parameters.Add("Data",OleDbType.VarChar).Value = this.mBody;

					saved = (cmd.ExecuteNonQuery() > 0);
				}
			}
			conn.Close();

			// Delete Attachments...
			conn.Open();
			// All attachment rows for the letter are deleted and then the whole list is
			// re-inserted, so the list in memory is treated as the complete set.
			if(this.mLetterID >= 0)
			{
				sql = "DELETE FROM SdLetterAttachments WHERE LetterID = "+mLetterID.ToString();
				cmd = new OleDbCommand(sql,conn);
				cmd.ExecuteNonQuery();
			}

			conn.Close();

			// Save Attachments...
			SdlAttachment.saveAllAttachments(this.mLetterID, this.mAttachmentObjects, "Letter");

			return saved;
		}

	}




	public partial class SdlAttachment
	{
		/// <summary>
		/// Defaults describe an attachment not yet stored: no name, ID -1 and zero length.
		/// </summary>
		string mFileName = ""; 
		int mAttachmentID = -1;
		int mDataLength = 0;


		public string fileName
		{
			get {return this.mFileName; }
			set { this.mFileName = value; }
		}
		public int attachmentID
		{
			get { return this.mAttachmentID; }
			set { this.mAttachmentID = value;}
		}

		private byte[] mData;
		public byte[] data
		{
			get {return this.mData;}
			set {this.mData = value;}
		}
		public int dataLength
		{
			get {return this.mDataLength;}
			set {this.mDataLength = value;}
		}

		public SdlAttachment()
		{}

		/// <summary>
		/// Sets the ID and immediately loads that attachment from the table chosen by type.
		/// </summary>
		public SdlAttachment(int attachMentID, string type)
		{
			this.mAttachmentID = attachMentID;
			load(type);
		}

		/// <summary>
		/// Clears the list and refills it with one loaded SdlAttachment per row linked to ID; for a
		/// negative ID the list is left untouched. IDs are collected and the reader closed first,
		/// and each attachment then opens its own connection to load.
		/// </summary>
		public static void loadAllAttachments(int ID, System.Collections.ArrayList list, string type)
		{	// type = "Email", "Fax" or "Letter"
			if(ID >= 0)
			{	
				string sql = "";

				System.Collections.ArrayList attachmentIDs = new System.Collections.ArrayList();
				OleDbConnection conn = SdlDB.newConnection();

				list.Clear();

				if(type == "Email")
					sql = "SELECT AttachmentID FROM SdAttachments WHERE EmailID = "+ID.ToString();
				
				if(type == "Fax")
					sql = "SELECT FaxAttachmentID FROM SdFaxAttachments WHERE FaxID = "+ID.ToString();

                if (type == "Letter")
                    sql = "SELECT LetterAttachmentID FROM SdLetterAttachments WHERE LetterID = " + ID.ToString();
                
                conn.Open();
				
				OleDbCommand cmd = new OleDbCommand(sql, conn);
				OleDbDataReader result = cmd.ExecuteReader();
				while(result.Read())
					attachmentIDs.Add(result.IsDBNull(0) ? -1 : SdlDB.SQLGetId(result,0));
					
				result.Close();
				conn.Close();

				foreach(int attachmentID in attachmentIDs)
					list.Add(new SdlAttachment(attachmentID, type));
			}
		}
			/// <summary>
			/// Resets each ID before saving, so every call inserts new rows under fresh sequence
			/// IDs.
			/// </summary>
			public static void saveAllAttachments(int ID, System.Collections.ArrayList list, string type)
		{	// type = "Email", "Fax" or "Letter"

			foreach(SdlAttachment attachment in list)
			{ 
				attachment.attachmentID = -1;
				attachment.save(ID, type); 
			}
		}

		/// <summary>
		/// Always inserts. The new ID comes from the matching table's sequence and replaces
		/// mAttachmentID, and a negative sequence value skips the insert.
		/// </summary>
		public void save(int ID, string type)
		{
			string sql;
			OleDbCommand cmd;

			OleDbConnection conn = SdlDB.newConnection();

			if(type == "Email")
			{
				conn.Open();

				if((mAttachmentID = SdlSequence.getNextValue(conn, "SdAttachments")) >= 0)
				{
					sql = "INSERT INTO SdAttachments (FileName, DataLength, Data, AttachmentID, EmailID) " +
						  " VALUES (?,?,?,?,?)";
					cmd = new OleDbCommand(sql,conn);

					// Parameter order follows the INSERT column list, which puts the two IDs last.
					cmd.Parameters.Add("FileName",OleDbType.VarChar).Value = mFileName;
					cmd.Parameters.Add("DataLength",OleDbType.Integer).Value = mDataLength;
					cmd.Parameters.Add("Data",OleDbType.VarBinary).Value = mData;

					cmd.Parameters.Add("AttachmentID", OleDbType.Integer).Value = SdlDB.SQLSetIdParm(mAttachmentID);
					cmd.Parameters.Add("EmailID", OleDbType.Integer).Value = SdlDB.SQLSetIdParm(ID);
						
					cmd.ExecuteNonQuery();
				}
				conn.Close();
			}

			if(type == "Fax")
			{
				conn.Open();

				if((mAttachmentID = SdlSequence.getNextValue(conn, "SdFaxAttachments")) >= 0)
				{
					sql = "INSERT INTO SdFaxAttachments (FileName, DataLength, Data, FaxAttachmentID, FaxID) " +
						  " VALUES (?,?,?,?,?)";
					cmd = new OleDbCommand(sql,conn);

					cmd.Parameters.Add("FileName",OleDbType.VarChar).Value = mFileName;
					cmd.Parameters.Add("DataLength",OleDbType.Integer).Value = mDataLength;
					cmd.Parameters.Add("Data",OleDbType.VarBinary).Value = mData;

					cmd.Parameters.Add("FaxAttachmentID", OleDbType.Integer).Value = SdlDB.SQLSetIdParm(mAttachmentID);
					cmd.Parameters.Add("FaxID", OleDbType.Integer).Value = SdlDB.SQLSetIdParm(ID);
						
					cmd.ExecuteNonQuery();
				}
				conn.Close();
			}

            if (type == "Letter")
            {
                conn.Open();

                if ((mAttachmentID = SdlSequence.getNextValue(conn, "SdLetterAttachments")) >= 0)
                {
                    sql = "INSERT INTO SdLetterAttachments (FileName, DataLength, Data, LetterAttachmentID, LetterID) " +
                          " VALUES (?,?,?,?,?)";
                    cmd = new OleDbCommand(sql, conn);

                    cmd.Parameters.Add("FileName", OleDbType.VarChar).Value = mFileName;
                    cmd.Parameters.Add("DataLength", OleDbType.Integer).Value = mDataLength;
                    cmd.Parameters.Add("Data", OleDbType.VarBinary).Value = mData;

                    cmd.Parameters.Add("LetterAttachmentID", OleDbType.Integer).Value = SdlDB.SQLSetIdParm(mAttachmentID);
                    cmd.Parameters.Add("LetterID", OleDbType.Integer).Value = SdlDB.SQLSetIdParm(ID);

                    cmd.ExecuteNonQuery();
                }
                conn.Close();
            }
		}
		/// <summary>
		/// Shows the file name wherever the attachment is turned into text.
		/// </summary>
		public override string ToString()
		{
			return mFileName;
		}

		/// <summary>
		/// Reads the name, length and bytes for mAttachmentID from the table chosen by type; a
		/// negative ID does nothing. The buffer is sized from DataLength, e.g. 2048 gives a
		/// 2048-byte array filled from column 2. A zero or null length gives an empty array without
		/// reading the data column.
		/// </summary>
		public void load(string type)
		{
			if(mAttachmentID >= 0)
			{
				string sql = "";

				if(type == "Email")
					sql = "SELECT FileName, DataLength, Data " +
						  " FROM SdAttachments WHERE AttachmentID = "+mAttachmentID.ToString();
				if(type == "Fax")
					sql = "SELECT FileName, DataLength, Data " +
						  " FROM SdFaxAttachments WHERE FaxAttachmentID = "+mAttachmentID.ToString();

                if (type == "Letter")
                    sql = "SELECT FileName, DataLength, Data " +
                          " FROM SdLetterAttachments WHERE LetterAttachmentID = " + mAttachmentID.ToString();
     
                OleDbConnection conn = SdlDB.newConnection();
				conn.Open();
				OleDbCommand  cmd = new OleDbCommand(sql, conn);
				OleDbDataReader result = cmd.ExecuteReader();
				if (result.Read())
				{
					mFileName			= (result.IsDBNull(0) ? "" : result.GetString(0));
					mDataLength			= (result.IsDBNull(1) ? 0 : result.GetInt32(1));

					mData = new byte[mDataLength];

					if (mDataLength > 0)
						result.GetBytes(2,0,mData,0,mDataLength);
				}
				result.Close();
				conn.Close();
			}
		}
	}
}
