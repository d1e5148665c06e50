/*
 * Defines account types as lookup elements whose integer DataFlag is a bit mask of the data
 * sections an account of that type carries. A matching lookup list fills itself with every row of
 * the SdlAccountTypes table. Each has-property tests one bit, and DisplayFlag only matters as
 * being greater than zero.
 */
using System.Data.OleDb;
using JalvaVel;
using SdlLookupList = BelraBex.GarletorLookupList;
using SdlLookupElement = BelraBex.GarletorLookupElement;


namespace BelraBex
{
	public class SdlAccountType : SdlLookupElement
	{
		/// <summary>
		/// Values are powers of two so they combine in mDataFlag; e.g. 5 = General | Contacts makes
		/// hasGeneralData and hasContactData true and the rest false.
		/// </summary>
		public enum DataTypes
		{
			General			= 1,
			BankDetails		= 2,
			Contacts		= 4,
			ContactDetails	= 8,
			RateDetails		= 16
		};
		// Calculated from mDataFlag and mDisplayFlag
		public bool mustDisplay { get { return mDisplayFlag > 0; } }
		public bool hasGeneralData { get { return (this.mDataFlag & (int) DataTypes.General) > 0; } }
		public bool hasBankDetailData { get { return (this.mDataFlag & (int) DataTypes.BankDetails) > 0; } }
		public bool hasContactData { get { return (this.mDataFlag & (int) DataTypes.Contacts) > 0; } }
		public bool hasContactInfo { get { return (this.mDataFlag & (int) DataTypes.ContactDetails) > 0; } }
		public bool hasRateDetails { get { return (this.mDataFlag & (int)DataTypes.RateDetails) > 0; } }

		// Stored in DB
		private int		mDataFlag;
		/// <summary>
		/// A null DisplayFlag column loads as 0, so mustDisplay is false for that type.
		/// </summary>
		private int		mDisplayFlag;
		private bool	mInternalAccount;


		/// <summary>
		/// Instantiate and assign display values
		/// </summary>
		public SdlAccountType(int Id, string Name, int DataFlag, int DisplayFlag, bool InternalAccount) : base(Id, Name)
		{
			this.mDataFlag = DataFlag;
			this.mDisplayFlag = DisplayFlag;
			this.mInternalAccount = InternalAccount;
		}
		public int dataFlag
		{
			get { return this.mDataFlag; }
			set { mDataFlag = value; }
		}

		/// <summary>
		/// Returns the element itself, so code reading val gets the whole account type, not just
		/// its ID.
		/// </summary>
		public override object val
		{
			get
			{
				return this;
			}
		}

		public bool internalAccount
		{
			get
			{
				return this.mInternalAccount;
			}
			set
			{
				this.mInternalAccount = value;
			}
		}
	}


	public class SdlAccountTypes : SdlLookupList
	{
		public SdlAccountTypes()
		{}

		protected override void load() 
		{
			string selectStr;
			int count = 0;

			OleDbConnection conn = SdlDB.newConnection();
			conn.Open();

			// Rows are counted first and the count is passed to initialize with the element type.
			// Each row is then stored at its read position with setValue.
			count = SdlDB.countRows("SdlAccountTypes","");

			initialize(typeof(SdlAccountType), count);
		
			selectStr  = "SELECT AccountTypeID,Name,DataFlag,DisplayFlag,InternalAccount FROM SdlAccountTypes";


			OleDbDataReader result;
			OleDbCommand cmd = new OleDbCommand(selectStr, conn);
			result = cmd.ExecuteReader();

														 
			int i = 0;
			while(result.Read())
			{
				setValue(new SdlAccountType(result.GetInt32(0), result.GetString(1), result.GetInt32(2), 
					result.IsDBNull(3)?0:result.GetInt32(3), result.GetBoolean(4)), i);
				i++;
			}
			result.Close();

			//close connection
			conn.Close();
		}
	}
} 
