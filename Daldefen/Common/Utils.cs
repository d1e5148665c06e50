using Daldefen.Common.Utility;

namespace Daldefen.Common
{
	public static class Utils
	{
		/// <summary>
		/// A new point-of-sale reference for a code: unique per call, and valid under PosReference.Validate.
		/// </summary>
		public static string CreatePosReference()
		{
			return PosReference.GenerateFromMacAddress();
		}
	}
}
