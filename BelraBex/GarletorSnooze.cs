namespace BelraBex
{
	/// <summary>
	/// Summary description for GarletorSnooze.
	/// </summary>
	public class GarletorSnooze : GarletorLookupElement
	{
        private int mLength;

        /// <summary>
        /// Nooze List Constructor
        /// </summary>
        /// <param name="Id">Snooze ID</param>
        /// <param name="Name">Name For List</param>
        /// <param name="Length">Length in Minutes</param>
        public GarletorSnooze(int Id,string Name,int Length):base(Id,Name)
        {
            // The length is kept in minutes and is not checked, so zero or negative values are
            // stored as given.
            mLength = Length;
        }

        /// <summary>
        /// Snooze length in minutes.
        /// </summary>
        public int length
        {
            get
            {
                return mLength;
            }
            set
            {
                mLength = value;
            }
        }

        /// <summary>
        /// Gets the snooze itself as its value.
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
