/*
 * Holds one payment type (ID, name, description and active flag) and saves it to the
 * SdlPaymentTypes table. The record is inserted when it has no positive ID and updated otherwise.
 * After a successful write, the shared cache in SdlPaymentTypes is cleared and loaded again.
 */
using System;
using System.Windows.Forms;
using JalvaVel;
using System.Data.OleDb;

namespace BelraBex
{
	public class SdlPaymentType
	{
		private int mPaymentTypeID=-1;
		private string mName="";
		private string mDescription="";
		private bool mIsActive=true;

		public int PaymentTypeID
		{
			get{return(mPaymentTypeID);}
			set{mPaymentTypeID=value;}
		}

		public string Name
		{
			get{return(mName);}
			set{mName=value;}
		}
		public string Description
		{
			get{return(mDescription);}
			set{mDescription=value;}
		}
		public bool IsActive
		{
			get{return(mIsActive);}
			set{mIsActive=value;}
		}


		public SdlPaymentType()
		{
			mPaymentTypeID=-1;
			mName="";
			mDescription="";
			mIsActive=true;
		}

		public bool save()
		{
			bool stat=false;
			string SQL="";
			string name=(mName==null ? "" : mName);
			// A null or blank description is stored as a database null; any other description is
			// stored trimmed.
			object description=((mDescription==null || mDescription.Trim().Length==0) ? (object)DBNull.Value : mDescription.Trim());
			OleDbCommand cmd=null;
			OleDbConnection conn=SdlDB.newConnection();

			if (!SdlDB.Active) 
				return(false);


			// Kept so that a failed insert can put the ID back, which lets the next save try an
			// insert again.
			int originalID=mPaymentTypeID;
			if(mPaymentTypeID<=0)
			{
				//Insert
				mPaymentTypeID=SdlSequence.getNextValue(conn,"SdlPaymentTypes");
				name=mName.Trim();
				SQL="INSERT INTO SdlPaymentTypes (PaymentTypeID,Name,Description,IsActive) VALUES (";
				SQL+=mPaymentTypeID.ToString()+",";
				// Name and Description are bound by position, in that order. The ID and IsActive
				// are written into the SQL as literal text.
				SQL+="?,";
				SQL+="?,";
				SQL+=SdlDB.SQLBoolean(mIsActive)+")";
			}
			else
			{
				//Update
				SQL="UPDATE SdlPaymentTypes SET ";
				SQL+="Name=?,";
				SQL+="Description=?,";
				SQL+="IsActive="+SdlDB.SQLBoolean(mIsActive);
				SQL+=" WHERE PaymentTypeID="+mPaymentTypeID.ToString();
			}

			try
			{
				conn.Open();
				cmd=new OleDbCommand(SQL,conn);
				cmd.Parameters.Add("Name",OleDbType.VarChar).Value=name;
				cmd.Parameters.Add("Description",OleDbType.VarChar).Value=description;
				// Returns true only when exactly one row was affected.
				stat=(cmd.ExecuteNonQuery()==1);
				conn.Close();
				SdlPaymentTypes.mPaymentTypes=null;
				// Constructing SdlPaymentTypes after nulling its array makes the constructor
				// reload every payment type from the database.
				SdlPaymentTypes reload=new SdlPaymentTypes();				
			}
			catch(Exception err)
			{
				conn.Close();
				Exception wrapped=new Exception("Could not save PaymentTypeID="+mPaymentTypeID, err);
				// The ID is restored only when the insert path failed. A failed update keeps its
				// existing ID.
				if(originalID<=0 && !stat)
					mPaymentTypeID=originalID;
				throw wrapped;
			}

			return(stat);
		}


	}
}
