/*
 * Defines ColumnFlag as single-bit values that combine with bitwise OR, and KeyType as three
 * distinct key kinds.
 */
using System.Data.OleDb;

namespace VelreNix
{
   //--------------
	public enum ColumnFlag : int
   //--------------
    {
	    ID = (1<<0), 
		Main= (1<<1),
		Required= (1<<2), 
		Visible = (1<<3)
    }

   //--------------
	public enum KeyType : int
   //--------------
    {
	    Data = 0, 
	    Sequence = 1, 
	    AutoInc = 2 
    }
}
