/*
 * Checks mass text typed into a property grid against the unit suffixes allowed for that
 * property's unit system and passes accepted text through unchanged. Both conversion directions
 * run the same check. Each one reads the PropertyTable being edited from the context and looks up
 * the edited property's isMetric flag. It then either returns the text as typed or throws
 * ArgumentException.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Caltanex
{
	/// <summary>
	/// Summary description for CustomMassEditor.
	/// </summary>
	class CustomMassEditor : StringConverter
	{
		/// <summary>
		/// Turns edited text into the stored value, but only checks the unit suffix. No number is
		/// parsed, so "abc kg" passes.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Null and DBNull are passed back as they are, before any cast of the context
			// instance.
			if (value == null || value == System.DBNull.Value)
				return value;
			else
			{
				string pasString = value.ToString();
				// The context instance must be a PropertyTable, or this cast throws.
				PropertyTable propertyTable = (PropertyTable) context.Instance;

				// Text that is empty or only whitespace is stored as string.Empty without any unit
				// check.
				if (pasString.Trim().Length > 0)
					if (propertyTable.Properties[propertyTable.Properties.IndexOf(context.PropertyDescriptor.Name)].isMetric)
					{
						// The check runs on the untrimmed, uppercased text. "5 kg" passes through
						// the G test, while "5 kg " with a trailing space and "5 kgs" both throw.
						if (
							! pasString.ToUpper().EndsWith("G") &&
							! pasString.ToUpper().EndsWith("KG")	&&
							! pasString.ToUpper().EndsWith("TONNE") &&
							! pasString.ToUpper().EndsWith("TONNES") &&
							! pasString.ToUpper().EndsWith("T") &&
							! pasString.ToUpper().EndsWith("CARATS") &&
							! pasString.ToUpper().EndsWith("CARAT")

							)
							throw new System.ArgumentException("You must enter a valid mass in Metric units before continuing.",pasString);
						else
						{
							// Accepted text is returned exactly as typed, with its original case
							// and spacing.
							return pasString;
						}
					}
					else
					{
						// US units are checked whenever isMetric is false. "12 lbs" passes, but
						// "12 lb." throws.
						if (
							! pasString.ToUpper().EndsWith("LB") &&
							! pasString.ToUpper().EndsWith("LBS") &&
							! pasString.ToUpper().EndsWith("POUND") &&
							! pasString.ToUpper().EndsWith("POUNDS") &&
							! pasString.ToUpper().EndsWith("GRAINS") &&
							! pasString.ToUpper().EndsWith("GRAIN") &&
							! pasString.ToUpper().EndsWith("OUNCES") &&
							! pasString.ToUpper().EndsWith("OUNCE") &&
							! pasString.ToUpper().EndsWith("SLUG") &&
							! pasString.ToUpper().EndsWith("SLUGS") &&
							! pasString.ToUpper().EndsWith("TONS") &&
							! pasString.ToUpper().EndsWith("TON") &&
							! pasString.ToUpper().EndsWith("STONE") &&
							! pasString.ToUpper().EndsWith("STONES")  )
							throw new System.ArgumentException("You must enter a valid mass in US Stanard units before continuing.",pasString);
						else
						{
							return pasString;
						}
					}
				else
					return string.Empty;
			}
		}

		/// <summary>
		/// Runs the same checks as ConvertFrom for display. It ignores destinationType and culture
		/// and always returns the string or the original null.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
			System.Type destinationType)
		{
			if (value == null || value == System.DBNull.Value)
				return value;
			else
			{
				string pasString = value.ToString();
				PropertyTable propertyTable = (PropertyTable) context.Instance;

			// As in ConvertFrom, whitespace-only text becomes string.Empty.
			if (pasString.Trim().Length > 0)
				if (propertyTable.Properties[propertyTable.Properties.IndexOf(context.PropertyDescriptor.Name)].isMetric)
				{
					// A value already stored that no longer matches the flag throws here too, for
					// example "5 kg" after isMetric is set to false.
					if (
						! pasString.ToUpper().EndsWith("G") &&
						! pasString.ToUpper().EndsWith("KG") &&
						! pasString.ToUpper().EndsWith("TONNE") &&
						! pasString.ToUpper().EndsWith("TONNES") &&
						! pasString.ToUpper().EndsWith("T") &&
						! pasString.ToUpper().EndsWith("CARATS") &&
						! pasString.ToUpper().EndsWith("CARAT")

						)
						throw new System.ArgumentException("You must enter a valid mass in Metric units before continuing.",pasString);
					else
					{
						return pasString;
					}
				}
				else
				{
					if (
						! pasString.ToUpper().EndsWith("LB") &&
						! pasString.ToUpper().EndsWith("LBS") &&
						! pasString.ToUpper().EndsWith("POUND") &&
						! pasString.ToUpper().EndsWith("POUNDS") &&
						! pasString.ToUpper().EndsWith("GRAINS") &&
						! pasString.ToUpper().EndsWith("GRAIN") &&
						! pasString.ToUpper().EndsWith("OUNCES") &&
						! pasString.ToUpper().EndsWith("OUNCE") &&
						! pasString.ToUpper().EndsWith("SLUG") &&
						! pasString.ToUpper().EndsWith("SLUGS") &&
						! pasString.ToUpper().EndsWith("TONS") &&
						! pasString.ToUpper().EndsWith("TON") &&
						! pasString.ToUpper().EndsWith("STONE") &&
						! pasString.ToUpper().EndsWith("STONES")  )
						throw new System.ArgumentException("You must enter a valid mass in US Stanard units before continuing.",pasString);
					else
					{
						return pasString;
					}
				}
				else
					return string.Empty;
			}
		}

	}
}
