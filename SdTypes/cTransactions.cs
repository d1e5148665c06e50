namespace SdTypes
{
	/// <summary>
	/// Summary description for cTransactions.
	/// </summary>
	public class cTransactions
	{
		/// <summary>
		/// Holds no state or members; only a placeholder type.
		/// </summary>
		public cTransactions()
		{
		}
	}
}
