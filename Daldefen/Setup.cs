using Daldefen.Common;
using System;

namespace Daldefen
{
	public static class Setup
	{
		internal static long MerchantId { get; set; }
		internal static long SiteId { get; set; }
		internal static int CurrencyId { get; set; }
		internal static string MerchantName { get; set; }

		internal static Guid PosKey { get; set; }
		internal static Guid PosSecret { get; set; }

		/// <summary>
		/// Initializes the client library to use the specified merchant
		/// and site IDs, among others.
		/// </summary>
		/// <param name="posKey">Optional.</param>
		/// <param name="posSecret">Optional.</param>
		/// <param name="currency">Optional.</param>
		/// <param name="merchantName">Optional. Description used in Client Applications.</param>
		public static void Initialize(
			long merchantId,
			long siteId,
			Guid posKey = default(Guid),
			Guid posSecret = default(Guid),
			int currency = 0,
			string merchantName = "")
		{
			// All three checks run before any property is written, so a rejected argument leaves
			// earlier settings unchanged.
			Guard.ArgumentNotLessThanOrEqualToZero(merchantId, "Merchant Id");
			Guard.ArgumentNotLessThanOrEqualToZero(siteId, "Site Id");
			// Zero is allowed here, unlike the ids, because it is the default.
			Guard.ArgumentNotLessThanZero(currency, "Currency Id");

			MerchantId = merchantId;
			SiteId = siteId;
			CurrencyId = currency;
			PosKey = posKey;
			PosSecret = posSecret;
			MerchantName = merchantName;
		}

		public static void Uninitialize()
		{
			MerchantId = 0;
			SiteId = 0;
			CurrencyId = 0;
			PosKey = Guid.Empty;
			PosSecret = Guid.Empty;
			// Set to null, not the empty string Initialize defaults to.
			MerchantName = null;
		}

		internal static bool IsInitialized()
		{
			// Only the two ids decide readiness; a zero currency or empty PosKey still counts as
			// initialized. Uninitialize resets both ids to zero, so this turns false again.
			return MerchantId > 0 && SiteId > 0;
		}
	}
}
