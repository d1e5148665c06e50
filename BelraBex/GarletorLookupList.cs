/*
 * Keeps lookup elements in an array that is loaded lazily from a table and bound to WinForms
 * ComboBoxes. The base load uses the table, ID, name, where and order values from the constructor:
 * it counts rows, sizes the array with initialize, then fills it with setValue by position.
 * Subclasses override load and use the same initialize and setValue pair. The list property runs
 * load on first read; search reads the array directly instead.
 */
using System;
using System.Data.OleDb;
using System.Windows.Forms;

namespace BelraBex
{
	/// <summary>
	/// GarletorLookupList encapsulates a list of lookup elements.
	/// </summary>
	public class GarletorLookupList
	{
		/// <summary>
        /// The underlying array of lookup values.
		/// </summary>
		private System.Array mList;
        private string mTableName;
        private string mIDColumn;
        private string mNameColumn;
        private string mOrderClause;
        private string mWhereClause;
        /// <summary>
        /// initialize sets this before any row is read, so the list getter does not call load
        /// again.
        /// </summary>
        private bool mLoaded;

        public GarletorLookupList()
        {
        }

        public GarletorLookupList(string tableName,string idColumn,
                                string nameColumn,string whereClause,
                                string orderClause)
        {
            mTableName = tableName;
            mIDColumn = idColumn;
            mNameColumn = nameColumn;
            mOrderClause = orderClause;
            mWhereClause = whereClause;
            mLoaded = false;
        }

        public bool initialize(System.Type listType, int listSize)
        {
            if(mLoaded )
            {
                System.Array.Clear(mList,0,mList.GetLength(0));
            }
            // The array is typed GarletorLookupElement whatever listType is passed, so subclass
            // elements such as GarletorContactType fit in it.
            mList = System.Array.CreateInstance(typeof(GarletorLookupElement),listSize);
            mLoaded = true;
			return true;
        }

		public void insertTopValue(ComboBox cb, int ID, string name)
		{
			// If the first element already has this ID, nothing changes and the ComboBox is not
			// rebound.
			if(this.list.Length>0)
			{
				GarletorLookupElement first = (GarletorLookupElement)mList.GetValue(0);
				if(first.ID == ID)
					return;
			}
			// Builds an array one longer with the old elements from index 1; e.g. 3 elements
			// become 4 with the new one at index 0.
			System.Array temp = System.Array.CreateInstance(typeof(GarletorLookupElement),mList.Length+1);
			mList.CopyTo(temp,1);
			mList = temp;
			mList.SetValue(new GarletorLookupElement(ID,name),0);
			this.dataBind(cb);
       }

        public void setValue(object element, int position)
		{
			mList.SetValue(element,position);
		}

		public object getValue(int ID)
		{
			foreach(GarletorLookupElement element in this.list)
			{
				if(element.ID == ID)
				{
					return element;
				}
			}
			return null;
		}

        public string search(int ID)
        {
            // search does not trigger load, so before the list is loaded it returns an empty
            // string.
            if (mList != null)
            {
                foreach (GarletorLookupElement element in mList)
                {
                    if (element.ID == ID)
                    {
                        return element.name;
                    }
                }
            }
            return "";
        }

        public System.Array list
		{
			get
			{
				if(!mLoaded)
					load();
				return mList;
			}
		}

		protected virtual void load()
		{
			string sql;
			int nRows = 0;
            OleDbConnection dbConn = JalvaVel.GarletorDB.newConnection();
			dbConn.Open();
			// The where clause is appended as given, so it must include the WHERE keyword itself;
			// the order clause likewise needs its ORDER BY.
			sql = "Select count(*) from " + mTableName + " " + mWhereClause;
			OleDbCommand dbComm = new OleDbCommand(sql,dbConn);
			OleDbDataReader reader = dbComm.ExecuteReader();
			if(reader.Read())
			{
				nRows = reader.GetInt32(0);
			}
			reader.Close();
            this.initialize(typeof(GarletorLookupElement),nRows);
			sql = "SELECT " + mIDColumn + "," + mNameColumn
                        + " FROM " + mTableName + " " + mWhereClause + " " + mOrderClause;
			
			dbComm.CommandText = sql;
			reader = dbComm.ExecuteReader();
			int i = 0;
			while(reader.Read())
			{
				// The ID and name columns are read with GetInt32 and GetString, so both must be
				// non-NULL.
				this.setValue(new GarletorLookupElement(reader.GetInt32(0),reader.GetString(1)),i);
				i++;
			}
			reader.Close();
			dbConn.Close();
		}

		public virtual void dataBind(ComboBox cb)
		{
			cb.DataSource = this.list;
			// "val" and "name" are element property names; subclasses whose val returns the
			// element make SelectedValue the whole object.
			cb.ValueMember = "val";
			cb.DisplayMember = "name";
		}
        public virtual void dataBind(ComboBox cb,object ob,string bindProp)
        {
            cb.DataSource = this.list;
            cb.ValueMember = "val";
            cb.DisplayMember = "name";
            // Clearing first lets this be called again, since WinForms rejects a second binding on
            // SelectedValue.
            cb.DataBindings.Clear();
            cb.DataBindings.Add("SelectedValue",ob,bindProp);
        }
	}
}
