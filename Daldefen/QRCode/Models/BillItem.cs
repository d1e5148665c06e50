/*
 * Plain data for one bill line; encoding stores only quantity, price, group ids, inventory id and
 * name, rebuilding the rest.
 */
namespace Daldefen.QRCode.Models
{
	using System.Collections.Generic;

	public class BillItem
	{
		public int MerchantInventoryId { get; set; }

		public int Quantity { get; set; }

		public int UnitPrice { get; set; }

		public int TotalPrice { get; set; }

		public int Sequence { get; set; }

		public string Name { get; set; }

		public IList<int> GroupIds { get; set; }
	}
}
