using System;
using System.Collections;
using SdlDisplayValue = BelraBex.GarletorDisplayValue;

namespace BelraBex
{
	/// <summary>
	/// This is a helper class to create a SearchCriterium
	/// </summary>
	public class SearchCriterium
	{
		/// <summary>
		/// The Field name of the paramset
		/// </summary>
		string mFieldName;
		/// <summary>
		/// The filter part of the SearchCriterium
		/// </summary>
		string mFilter;
		/// <summary>
		/// The values that fill the placeholders of the filter
		/// </summary>
		ArrayList mValues;

		/// <summary>
		/// Creats a SearchCriterium.
		/// </summary>
		/// <param name="fieldname">The name of the Field that can be searched</param>
		/// <param name="filter">The filter for example: ={0} in case you need to filter on id</param>
		/// <param name="values">A list of SdlDisplayValue's</param>

		public SearchCriterium( string fieldname, string filter,System.Collections.IList values )
		{
			mValues = new System.Collections.ArrayList();
			this.FieldName = fieldname;
			this.Filter = filter;
			// Each item in values must be an SdlDisplayValue. Anything else makes the 'as' cast
			// yield null, and reading Value then throws.
			foreach( object o in values )
				mValues.Add((o as SdlDisplayValue).Value);
		}
		/// <summary>
		/// Hacky and simple way to see if known values fit into the SearchCriterium.
		/// </summary>
		/// <remarks>This will only check on the number of values need to fill the SearchCriterium</remarks>
		public bool SeemsValid()
		{
			int valcount=0;
			// Counts the '?' placeholders and returns false as soon as they outnumber the stored
			// values. For example, "BETWEEN ? AND ?" with one value gives false. Extra values
			// still pass.
			int index = mFilter.IndexOf("?");
			while (index > -1)
			{
				index = mFilter.IndexOf("?", index+1);
				valcount++;
				if (mValues.Count < valcount)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Get or set the FieldName
		/// </summary>
		public string FieldName
		{
			get { return mFieldName;}
			set	{ mFieldName = value; }
		}
		/// <summary>
		/// Get or Set the filter
		/// </summary>
		public string Filter
		{
			// The field name fills the {0} placeholder. A filter of "{0} = ?" with FieldName
			// "Name" reads "Name = ?". Any other braces in the filter must be doubled, or
			// string.Format throws.
			get { return string.Format(mFilter, mFieldName);}
			set	{ mFilter = value; }
		}

		/// <summary>
		/// Get the list of Values 
		/// </summary>
		public ArrayList Values
		{
			get	{ return mValues; }
		}
	}
}
