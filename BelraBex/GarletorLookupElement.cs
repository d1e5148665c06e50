using System.Data.OleDb;
using System.Windows.Forms;

namespace BelraBex
{
	/// <summary>
	/// Encapsulates a lookup list element.
	/// </summary>
	public class GarletorLookupElement
	{
        /// <summary>
        /// ToString returns the name, so a combo box or list shows the name even when no
        /// DisplayMember is set.
        /// </summary>
        private string mName;
        private int mID;

        public GarletorLookupElement(int ID,string Name)
        {
            mName = Name;
            mID = ID;
        }
        
        override public string  ToString()
        {
            return mName;
        }

        /// <summary>
        /// Gets or sets the name of the lookup element.
        /// </summary>
        virtual public string name
        {
            get
            {
                return mName;
            }
            set
            {
                mName = value;
            }
        }
        /// <summary>
        /// Gets or sets the value of the lookup element.
        /// </summary>
        virtual public object val
        {
            get
            {
                return mID;
            }
            set
            {
                // Setting val to anything that is not a boxed int throws an InvalidCastException.
                mID = (int)value;
            }
        }

        /// <summary>
        /// Gets the ID of the lookup element.
        /// </summary>
        public int ID
        {
            get
            {
                return mID;
            }
        }
	}
}
