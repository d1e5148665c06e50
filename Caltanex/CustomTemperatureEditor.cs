/*
 * Checks temperature text for a property grid by its unit suffix and chooses Celsius or Kelvin
 * suffixes when the edited property's isMetric flag is set, otherwise Fahrenheit. Both directions
 * return the text unchanged or throw ArgumentException.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Caltanex
{
	/// <summary>
	/// Summary description for CustomTemperatureEditor.
	/// </summary>
	class CustomTemperatureEditor  : StringConverter
	{
		/// <summary>
		/// Needs a PropertyTable as the context instance. Null and DBNull come back unchanged, and
		/// blank text becomes string.Empty.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value == null || value == System.DBNull.Value)
				return value;
			else
			{
				string pasString = value.ToString();
				PropertyTable propertyTable = (PropertyTable) context.Instance;

				if (pasString.Trim().Length > 0)
					if (propertyTable.Properties[propertyTable.Properties.IndexOf(context.PropertyDescriptor.Name)].isMetric)
					{
						// Only the final letters of the uppercased text are tested. "20c" and "300
						// K" pass, while "20 C " with a trailing space throws.
						if (
							! pasString.ToUpper().EndsWith("C") &&
							! pasString.ToUpper().EndsWith("CELSIUS") &&
							! pasString.ToUpper().EndsWith("KELVIN") &&
							! pasString.ToUpper().EndsWith("K") )
							throw new System.ArgumentException("You must enter a valid temperature in Metric units before continuing.");
						else
						{
							return pasString;
						}
					}
					else
					{
						// "68 F" and "68 fahrenheit" pass. "68 °" throws.
						if (
							! pasString.ToUpper().EndsWith("F") &&
							! pasString.ToUpper().EndsWith("FAHRENHEIT") )
							throw new System.ArgumentException("You must enter a valid temperature in US Stanard units before continuing.");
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
		/// Runs the same suffix checks as ConvertFrom and ignores destinationType, so a stored
		/// value that does not match the current isMetric flag throws when it is displayed.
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

			if (pasString.Trim().Length > 0)
				if (propertyTable.Properties[propertyTable.Properties.IndexOf(context.PropertyDescriptor.Name)].isMetric)
				{
					if (
						! pasString.ToUpper().EndsWith("C") &&
						! pasString.ToUpper().EndsWith("CELSIUS") &&
						! pasString.ToUpper().EndsWith("KELVIN") &&
						! pasString.ToUpper().EndsWith("K") )
						throw new System.ArgumentException("You must enter a valid temperature in Metric units before continuing.");
					else
					{
						return pasString;
					}
				}
				else
				{
					if (
						! pasString.ToUpper().EndsWith("F") &&
						! pasString.ToUpper().EndsWith("FAHRENHEIT") )
						throw new System.ArgumentException("You must enter a valid temperature in US Stanard units before continuing.");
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
