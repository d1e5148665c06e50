/*
 * The argument rules throw ArgumentException or one of its subtypes, with the given name as the
 * parameter name. IsTrue checks a state rather than a value, so it throws
 * InvalidOperationException with the name in its message. Each check returns without effect when
 * its rule holds.
 */
using System;

namespace Daldefen.Common
{
	/// <summary>
	/// Argument checks of the client library: each throws when its rule is broken and names the argument.
	/// </summary>
	public static class Guard
	{
		public static void ArgumentNotNull(object value, string name)
		{
			if (value == null)
			{
				throw new ArgumentNullException(name);
			}
		}

		public static void ArgumentNotNullOrEmpty(string value, string name)
		{
			if (string.IsNullOrEmpty(value))
			{
				throw new ArgumentException(name + " must not be null or empty.", name);
			}
		}

		public static void ArgumentIsInteger(string value, string name)
		{
			int parsed;
			// The parsed value is discarded; only whether the text parses as a 32-bit integer is
			// checked, so null text or a number beyond int's range also fails.
			if (!int.TryParse(value, out parsed))
			{
				throw new ArgumentException(name + " must be an integer.", name);
			}
		}

		public static void ArgumentNotLessThanZero(decimal value, string name)
		{
			if (value < 0)
			{
				throw new ArgumentOutOfRangeException(name, value, name + " must not be less than zero.");
			}
		}

		/// <summary>
		/// Unlike ArgumentNotLessThanZero, this check rejects zero as well.
		/// </summary>
		public static void ArgumentNotLessThanOrEqualToZero(decimal value, string name)
		{
			if (value <= 0)
			{
				throw new ArgumentOutOfRangeException(name, value, name + " must be greater than zero.");
			}
		}

		public static void IsTrue(bool condition, string name)
		{
			if (!condition)
			{
				throw new InvalidOperationException(name + " failed.");
			}
		}
	}
}
