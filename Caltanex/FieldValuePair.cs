using System;

namespace Caltanex
{
	/// <summary>
	/// Holds a string and an object that reference a field in a DataRow and
	/// a value used in a DropDown. Used in the DropDown Controls to
	/// create a dataset with one row containing the fields and values of
	/// the control displayed in the drop-down.
	/// </summary>
	public class FieldValuePair
	{
		/// <summary>
		/// Both fields start empty; the constructor replaces them with whatever it is given, null
		/// included.
		/// </summary>
		private string pField = String.Empty;
		private object pValue = null;

		/// <summary>
		/// Constructor, given the name of the DataTable's DataColumn name the
		/// field should be added to, and the value for that field.
		/// </summary>
		public FieldValuePair(string Field, object Value)
		{
			// Nothing is checked here, so a null or empty Field name is stored as given and only
			// fails later when used as a column name.
			pField = Field;
			pValue = Value;
		}

		/// <summary>
		/// Gets or sets the DataTable's DataColumn name the field should
		/// be added to.
		/// </summary>
		public string Field 
		{
			get { return pField; }
			set { pField = value; }
		}

		/// <summary>
		/// Gets or sets the value for the field.
		/// </summary>
		public object Value
		{
			get { return pValue; }
			set { pValue = value; }
		}
	}
}
