namespace BelraBex
{
	/// <summary>
	/// Summary description for GarletorContactType.
	/// </summary>
	public class GarletorContactType:GarletorLookupElement
	{
        /// <summary>
        /// The values are single bits so that one DataFlag integer can hold any mix of them; for
        /// example 1 + 16 + 128 = 145 means general, address and task data.
        /// </summary>
        public enum DataTypes
        {
            General = 1,
            Employee = 2,
            Family = 4,
            CommHist = 8,
            Address = 16,
            Profile = 32,
            Interest = 64,
            Tasks = 128,
        }
        private int mDataFlag;
        private int mDisplayFlag;


		///	<summary>
		///	Indicates this data should be visible in the contact browser
		///	</summary>
		public bool mustDisplay
		{
			get
			{
				// Any positive DisplayFlag counts as displayed; zero or a negative value hides the
				// type.
				return mDisplayFlag > 0;
			}
		}

		///	<summary>
		///	Indicates this contact has general data associated with it.
		///	</summary>
        public bool hasGeneralData
		{
			get
			{
				// Each hasXxxData property tests one bit, so the other bits in DataFlag have no
				// effect on the answer.
				return (mDataFlag & (int)DataTypes.General) > 0;
			}
		}

		///	<summary>
		///	Indicates this contact has employee data associated with it.
		///	</summary>
        public bool hasEmployeeData
		{
			get
			{
				return (mDataFlag & (int)DataTypes.Employee) > 0;
			}
		}

		///	<summary>
		///	Indicates this contact has family (spouse) data associated with it.
		///	</summary>
        public bool hasFamilyData
		{
			get
			{
				return (mDataFlag & (int)DataTypes.Family) > 0;
			}
		}

		///	<summary>
		///	Indicates this contact has communications history data associated with it.
		///	</summary>
        public bool hasCommHistData
		{
			get
			{
				return (mDataFlag & (int)DataTypes.CommHist) > 0;
			}
		}

		///	<summary>
		///	Indicates this contact has home address data associated with it.
		///	</summary>
        public bool hasAddressData
		{
			get
			{
				return (mDataFlag & (int)DataTypes.Address) > 0;
			}
		}

		///	<summary>
		///	Indicates this contact has client profile  data associated with it.
		///	</summary>
        public bool hasProfileData
		{
			get
			{
				return (mDataFlag & (int)DataTypes.Profile) > 0;
			}
		}

		///	<summary>
		///	Indicates this contact has  interest  data associated with it.
		///	</summary>
        public bool hasInterestData
		{
			get
			{
				return (mDataFlag & (int)DataTypes.Interest) > 0;
			}
		}

		///	<summary>
		///	Indicates this contact has  task  data associated with it.
		///	</summary>
        public bool hasTasksData
		{
			get
			{
				return (mDataFlag & (int)DataTypes.Tasks) > 0;
			}
		}


        /// <summary>
        /// The flags are stored as given and are not checked against DataTypes.
        /// </summary>
        public GarletorContactType(int Id, string Name, int DataFlag, int DisplayFlag) : base (Id,Name)
        {
            mDataFlag = DataFlag;
            mDisplayFlag = DisplayFlag;
        }


        public int dataFlag
        {
            get
            {
                return mDataFlag;
            }
            set
            {
                mDataFlag = value;
            }
        }

        /// <summary>
        /// As with snoozes, the type itself is the bound value, so a bound SelectedValue gives the
        /// full type with its flags.
        /// </summary>
        public override object val
        {
            get
            {
                return this;
            }
        }

	}
}
