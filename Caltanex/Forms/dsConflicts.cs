using System;
using System.Data;
namespace Caltanex.Forms{
	/// <summary>
	/// The conflicts the resolver shows: one row per field, with the original value, your change,
	/// the other user's change and which of the two to keep.
	/// </summary>
	public class dsConflicts : DataSet{
		private DataTable pConflicts;

		public dsConflicts(){
			pConflicts = new DataTable("Conflicts");
			pConflicts.Columns.Add("FieldName", typeof(string));
			pConflicts.Columns.Add("OriginalValue", typeof(string));
			pConflicts.Columns.Add("YourChange", typeof(string));
			pConflicts.Columns.Add("TheirChange", typeof(string));
			pConflicts.Columns.Add("AcceptYours", typeof(bool));
			pConflicts.Columns.Add("AcceptTheirs", typeof(bool));
			this.Tables.Add(pConflicts);
		}

		public DataTable Conflicts{get{return pConflicts;}}
	}
}
