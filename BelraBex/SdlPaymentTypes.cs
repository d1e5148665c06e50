/*
 * Keeps every payment type in a static array shared by the whole process. Creating an instance
 * loads the array only when it is null. The lookups scan it by ID and return null or "" when the
 * array is null, the ID is not positive, or nothing matches. reload and SdlPaymentType.save clear
 * the array before loading it again.
 */
using System;
using System.Windows.Forms;
using JalvaVel;
using System.Data.OleDb;

namespace BelraBex
{
	public class SdlPaymentTypes
	{
		public SdlPaymentTypes()
		{
			if(mPaymentTypes==null)
				loadAll();
		}

		/// <summary>
		/// Public so that SdlPaymentType.save can clear it. It stays null when the table is empty
		/// or loading fails.
		/// </summary>
		public static SdlPaymentType[] mPaymentTypes=null;

		public static bool reload()
		{
			mPaymentTypes=null;
			return(loadAll());
		}

		public static SdlPaymentType getPaymentType(int payID)
		{
			if(mPaymentTypes!=null && payID>0)
			{
				foreach(SdlPaymentType type in mPaymentTypes)
				{
					if(payID==type.PaymentTypeID)
						return(type);
				}					
			}

			return(null);
		}

		public static string getName(int payTypeID)
		{
			if(mPaymentTypes!=null && payTypeID>0)
			{
				foreach(SdlPaymentType type in mPaymentTypes)
				{
					if(payTypeID==type.PaymentTypeID)
						return(type.Name);
				}					
			}

			return("");
		}

		public static string getDescription(int payTypeID)
		{
			if(mPaymentTypes!=null && payTypeID>0)
			{
				foreach(SdlPaymentType type in mPaymentTypes)
				{
					if(payTypeID==type.PaymentTypeID)
						return(type.Description);
				}					
			}

			return("");
		}


		/// <summary>
		/// Counts the rows, allocates an array of exactly that size, then reads rows ordered by ID,
		/// stopping once the array is full. Returns true when at least one payment type was read,
		/// and throws a wrapped Exception on failure.
		/// </summary>
		private static bool loadAll()		
		{
			int idx=0;
			int cnt=0;
			int id=0;
			string SQL="";
			OleDbCommand cmd=null;
			OleDbDataReader rdr=null;
			OleDbConnection conn=SdlDB.newConnection();

			if (!SdlDB.Active) 
				return(false);

			// Cleared before loading so that a failure or an empty table leaves the cache null
			// rather than stale.
			mPaymentTypes=null;

			try
			{
				cnt=SdlDB.countRows("SdlPaymentTypes","");
																			
				if(cnt>0)
				{
					mPaymentTypes=new SdlPaymentType[cnt];
					SQL="SELECT  PaymentTypeID,Name,Description,IsActive FROM SdlPaymentTypes ORDER BY PaymentTypeID,Name";
					cmd=new OleDbCommand(SQL,conn);
					conn.Open();
					rdr=cmd.ExecuteReader();
																		
					idx=0;
					while(rdr.Read())
					{
						// Stops reading if the table gained rows after the count, so the
						// fixed-size array is never overrun.
						if(idx>=cnt)
							break;

						id=SdlDB.SQLGetId(rdr,0);

						mPaymentTypes[idx]=new SdlPaymentType();
						mPaymentTypes[idx].PaymentTypeID=id;
						mPaymentTypes[idx].Name=rdr.GetString(1).Trim();
						if(rdr.IsDBNull(2))
						{
							mPaymentTypes[idx].Description="";
						}
						else
                        {
							mPaymentTypes[idx].Description=rdr.GetString(2).Trim();
						}
						mPaymentTypes[idx].IsActive=rdr.GetBoolean(3);

						idx++;							
					}	

					rdr.Close();
					conn.Close();
				}	
			}
			catch(Exception err)
			{
				conn.Close();
				throw new Exception("Could not load all the Payment Types",err);
			}
			
			return(idx>0);	
		}
	}
}
