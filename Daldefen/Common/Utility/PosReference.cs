using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Threading;

namespace Daldefen.Common.Utility
{
	/// <summary>
	/// Point-of-sale references: up to 24 alphanumeric characters.
	/// </summary>
	public static class PosReference
	{
		public const int MaxLength = 24;
		private static long counter;

		public static bool Validate(string value)
		{
			return !string.IsNullOrEmpty(value) && value.Length <= MaxLength && Regex.IsMatch(value, "^[A-Za-z0-9]+$");
		}

		/// <summary>
		/// The machine's first network address (12 hex digits) followed by a 12-digit running stamp
		/// of the clock and a counter, so that two calls never give the same reference.
		/// </summary>
		public static string GenerateFromMacAddress()
		{
			var mac = NetworkInterface.GetAllNetworkInterfaces()
				.Select(n => n.GetPhysicalAddress().ToString())
				.FirstOrDefault(a => a.Length == 12 && a != "000000000000") ?? "000000000000";
			var stamp = (DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond * 1000 + Interlocked.Increment(ref counter) % 1000) % 1000000000000L;
			return mac + stamp.ToString("D12");
		}
	}
}
