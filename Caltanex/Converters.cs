/*
 * TypeConverters that let a property grid display, edit and check values. They cover a Margins
 * pair written as "left,right", database cells of loose type, drop-down lists, and
 * culture-formatted dates, currency, integers, decimals and percents, plus unit-suffix checks for
 * measurements and volumes. The list and unit converters cast context.Instance to PropertyTable or
 * PropertyBrowser and find the edited property by context.PropertyDescriptor.Name, so they work
 * only when the grid is showing that type. Each override handles its own cases and hands anything
 * else to its base converter.
 */
using System;
using System.Globalization;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;

namespace Caltanex
{
	/// <summary>
	/// Converts a margins value to and from its string form
	/// </summary>
	public class MarginsConverter : System.ComponentModel.ExpandableObjectConverter 
	{

		/// <summary>
		/// Accepting Margins itself lets ConvertFrom pass an existing instance straight back.
		/// </summary>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			//We can accept a string, or a margins
			if (sourceType == typeof(string))
				return true;
			if (sourceType == typeof(Margins))
				return true;
			return base.CanConvertFrom(context, sourceType);
		}	
		
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// InstanceDescriptor support lets the designer serialize a Margins as a call to its
			// constructor that takes two shorts.
			if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
				return true;
			if (destinationType == typeof(int))
				return true;
			if (destinationType == typeof(string))
				return true;
			if (destinationType == typeof(Margins))
				return true;			
			return base.CanConvertTo(context, destinationType);
		}
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				short l, r;
				try 
				{
					// Only the first two comma-separated parts are read, each as an Int16 in the
					// current culture with surrounding spaces allowed. So "10, 20" gives
					// Margins(10, 20) and "1,2,3" ignores the 3, while "10" or "70000,1" fail and
					// become an InvalidOperationException.
					string[] parts = value.ToString().Split(",".ToCharArray());
					l = Convert.ToInt16(parts[0]);
					r = Convert.ToInt16(parts[1]);
				} 
				catch 
				{
					throw new InvalidOperationException(value.ToString() + " is not a valid value for Int16");
				}			
				return new Margins(l, r);
			}
			if (value is Margins)
				return value;
			return base.ConvertFrom(context, culture, value);
		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, 
			object value, Type destinationType)
		{
			// A Margins value converts to int through ToInt32 and to string through ToString;
			// other destinations fall through.
			if (value.GetType() == typeof(Margins)) 
			{
				Margins size = ((Margins)value);

				if (destinationType == typeof(int)) 
				{
					return size.ToInt32();
				}
				if (destinationType == typeof(string)) 
				{
					return size.ToString();
				}
				if (destinationType == typeof(InstanceDescriptor)) 
				{
					//The object's constructor takes two 16-bit integers ( short ).
					ConstructorInfo constructorInfo = typeof(Margins).GetConstructor(new Type[] {typeof(short), typeof(short)});
					// Left and Right are passed in constructor order, so the designer's generated
					// call rebuilds the same margins.
					return new InstanceDescriptor(constructorInfo, new object[] {size.Left, size.Right});
				}
			}
			// Converting to Margins repeats ConvertFrom's string parsing, so the same rules and
			// errors apply.
			if (destinationType == typeof(Margins))
			{
				if (value is Margins)
					return value;
				if (value is string)
				{
					short x, y;
					try 
					{
						string[] parts = value.ToString().Split(",".ToCharArray());
						x = Convert.ToInt16(parts[0]);
						y = Convert.ToInt16(parts[1]);
					} 
					catch 
					{
						throw new InvalidOperationException(value.ToString() + " is not a valid value for Int16");
					}			
					return new Margins(x, y);
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	/// <summary>
	/// Converts database values to be used in control.
	/// </summary>
	public class ValueConverter : TypeConverter 
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
				return true;			
			return base.CanConvertFrom(context, sourceType);
		}
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(string))
				return true;
			if (destinationType == typeof(int))
				return true;
			if (destinationType == typeof(Guid))
				return true;
			if (destinationType == typeof(double))
				return true;
			if (destinationType == typeof(byte))
				return true;
			if (destinationType == typeof(DateTime))
				return true;
			return base.CanConvertTo(context, destinationType);
		}

		// Overrides the ConvertFrom method of TypeConverter.
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) 
		{
			// Any value is returned as it is, including non-string types, so the grid stores
			// exactly what it was given.
			return value;
		}
		// Overrides the ConvertTo method of TypeConverter.
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, 
			object value, Type destinationType)
		{
			object retVal;
			// Null and DBNull go to the base converter, which returns empty text for a string
			// target and throws NotSupportedException for the other targets. Each typed branch
			// also falls back to the base on failure, so an unconvertible value ends in the same
			// exception.
			if ((value != null) && (value != System.DBNull.Value))
			{
				// Converting to a String Type
				if (destinationType == typeof(string))
				{
					retVal = value.ToString();
				}
				else if (destinationType == typeof(int))
				{
					try
					{
						retVal = System.Convert.ToInt32(value);
					}
					catch
					{
						retVal = base.ConvertTo(context, culture, value, destinationType);
					}
				}
				else if (destinationType == typeof(Guid))
				{
					try
					{
						// This is a direct unbox, so only a boxed Guid succeeds; Guid text goes to
						// the base converter and fails.
						retVal = (System.Guid) value;
					}
					catch
					{
						retVal = base.ConvertTo(context, culture, value, destinationType);
					}
				}
				else if (destinationType == typeof(double))
				{
					try
					{
						retVal = System.Convert.ToDouble(value);
					}
					catch
					{
						retVal = base.ConvertTo(context, culture, value, destinationType);
					}
				}
				else if (destinationType == typeof(byte))
				{
					try
					{
						retVal = System.Convert.ToByte(value);
					}
					catch
					{
						retVal = base.ConvertTo(context, culture, value, destinationType);
					}
				}
				else if (destinationType == typeof(DateTime))
				{
					try
					{
						retVal = System.Convert.ToDateTime(value);
					}
					catch
					{
						retVal = base.ConvertTo(context, culture, value, destinationType);
					}
				}
				else
				{
					retVal = base.ConvertTo(context, culture, value, destinationType);
				}
			}
			else
			{
				// to be compatible with MS TypeConverters
				retVal = base.ConvertTo(context, culture, value, destinationType);
			}

			return retVal;
		}
	}

	//Provides a list editor for the Native Property instance.
	class CustomListEditor : StringConverter
	{
		// Get a list of all possible values
		public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) 
		{
			PropertyTable propertyTable = (PropertyTable)context.Instance;
			// Finds the edited property by its descriptor name in the PropertyTable and offers its
			// Enums as the choices. Because the standard values are exclusive, the grid does not
			// accept free text.
			return new TypeConverter.StandardValuesCollection(propertyTable.Properties[propertyTable.Properties.IndexOf(context.PropertyDescriptor.Name)].Enums);
		}
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) 
		{
			return true;
		}
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) 
		{
			return true;
		}
	}

	/// <summary>
	/// Provides a lister for the selected Property instance
	/// </summary>
	class PropertyBrowserFieldLister : StringConverter 
	{
		// Get a list of all possible values
		public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) 
		{
			PropertyBrowser propertyBrowser = (PropertyBrowser)context.Instance;
			System.Data.DataTable fieldTable = null;
			
			// Select the correct table
			switch (context.PropertyDescriptor.Name)
			{
				// Each name picks the table whose columns that property may refer to; any other
				// name leaves fieldTable null.
				case "ValueIDField":
				case "ValueField":
				case "ValueReferenceField":
					fieldTable = propertyBrowser.ValuesTable;
					break;
				case "PropertyEnumLinkField":
				case "PropertyEnumDisplayField":
					fieldTable = propertyBrowser.PropertyEnumsTable;
					break;
				case "PropertyDataTypeField":
				case "PropertyDescriptionField":
				case "PropertyDisplayField":
				case "PropertyIDField":
				case "PropertyCategoryNameField":
					fieldTable = propertyBrowser.PropertyListTable;
					break;
				default:
					break;
			}

			// If we found a table, use it's columns as the standard values!
			if (fieldTable != null) 
			{
				// The column names become the choices, in column order. With no table the list is
				// empty, and since the values are exclusive, nothing can be picked.
				System.Collections.ArrayList fieldsList = new System.Collections.ArrayList();
				foreach (System.Data.DataColumn column in fieldTable.Columns)
					fieldsList.Add(column.ColumnName);
				return new TypeConverter.StandardValuesCollection(fieldsList);
			}
			else
				return new TypeConverter.StandardValuesCollection(new System.Collections.ArrayList());
		}
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) 
		{
			return true;
		}
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) 
		{
			return true;
		}
	}
	
	/// <summary>
	/// Converts a date value to a specific format
	/// </summary>
	class CustomDateEditor : DateTimeConverter
	{

		// Overrides the ConvertTo method of TypeConverter.
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (value is DateTime) 
			{
				if (destinationType == typeof(string)) 
				{
					DateTime dateTime = ((DateTime) value);
					// Formats in the current culture, not the culture argument: abbreviated month
					// name, day without a leading zero and four-digit year, with "/" replaced by
					// the culture's date separator. Parsing back is left to DateTimeConverter.
					return dateTime.ToString("MMM/d/yyyy");
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	/// <summary>
	/// Converts a date + time item to a specific format
	/// </summary>
	class CustomDateTimeEditor : DateTimeConverter
	{

		// Overrides the ConvertTo method of TypeConverter.
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (value is DateTime) 
			{
				if (destinationType == typeof(string)) 
				{
					DateTime dateTime = ((DateTime) value);
					// Adds a 12-hour time with minutes and the AM/PM designator; ":" becomes the
					// culture's time separator.
					return dateTime.ToString("MMM/d/yyyy h:mm tt");
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	/// <summary>
	/// Converts a decimal (currency) value to a specific format (nn.nn)
	/// </summary>
	class CustomCurrencyEditor : DecimalConverter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) 
		{
			// NumberStyles.Any with the current culture accepts currency symbols, group separators
			// and parentheses, so "$1,234.50" parses to 1234.50 under en-US.
			if (value is string)
				return decimal.Parse(value.ToString(), System.Globalization.NumberStyles.Any);
			return base.ConvertFrom(context, culture, value);
		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, 
			object value, Type destinationType)
		{
			// A string value is reparsed as a double and formatted the same way, so typed text is
			// shown again as currency.
			if (value is decimal) 
			{
				if (destinationType == typeof(string)) 
				{
					decimal val = (decimal) value;
					// The "c" format uses the current culture's symbol and decimal digits, so
					// 1234.5 shows as "$1,234.50" under en-US.
					return val.ToString("c");
				}
			}
			else if (value is double) 
			{
				if (destinationType == typeof(string)) 
				{
					double val = (double) value;
					return val.ToString("c");
				}
			}
			else if (value is string) 
				return Double.Parse(value.ToString(), System.Globalization.NumberStyles.Any).ToString("c");
            
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	/// <summary>
	/// Converts an I4 value to a specific format (nnnn)
	/// </summary>
	class CustomIntEditor : Int32Converter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) 
		{
			// Non-empty text is parsed with NumberStyles.Any, so "1,000" gives 1000 and "12.0"
			// gives 12, while "12.5" throws an OverflowException. Empty text returns string.Empty
			// rather than an int.
			if (value is string)
				if ((value != null) && (value != System.DBNull.Value) && (value.ToString() != string.Empty))
					return int.Parse(value.ToString(), System.Globalization.NumberStyles.Any);
				else 
					return string.Empty;
			else
				return base.ConvertFrom(context, culture, value);
		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, 
			object value, Type destinationType)
		{
			if (value is int) 
			{
				if (destinationType == typeof(string)) 
				{
					if ((value == null) || (value == System.DBNull.Value) || (value.ToString() == string.Empty))
						return string.Empty;
					else
						return System.Convert.ToInt32(value).ToString();
				}
			}
			else if (value is string)
			{
				// The text is reparsed and written again without separators, so "1,000" shows as
				// "1000".
				if ((value == null) || (value == System.DBNull.Value) || (value.ToString() == string.Empty))
					return string.Empty;
				else
					return int.Parse(value.ToString(), System.Globalization.NumberStyles.Any).ToString();
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
		public override bool IsValid(ITypeDescriptorContext context, object value) 
		{
			// Null and DBNull count as valid, so an empty cell passes validation.
			if ((value == null) || (value == System.DBNull.Value))
				return true;
			else
				return base.IsValid(context, value);
		}

	}

	/// <summary>
	/// Converts a decimal value to a specific format (nn.nn)
	/// </summary>
	class CustomDecimalEditor : DecimalConverter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) 
		{
			if (value is string)
				if ((value != null) && (value != System.DBNull.Value) && (value.ToString() != string.Empty))
					return decimal.Parse(value.ToString(), System.Globalization.NumberStyles.Any);
				else 
					return string.Empty;
			else
				return base.ConvertFrom(context, culture, value);
		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, 
			object value, Type destinationType)
		{
			// Only int and string values are handled here; a decimal value goes to
			// DecimalConverter's own formatting.
			if (value is int) 
			{
				if (destinationType == typeof(string)) 
				{
					if ((value == null) || (value == System.DBNull.Value) || (value.ToString() == string.Empty))
						return string.Empty;
					else
						return System.Convert.ToDecimal(value).ToString();
				}
			}
			else if (value is string)
			{
				// Decimal parsing keeps trailing zeros, so "1,234.50" shows as "1234.50" under
				// en-US.
				if ((value == null) || (value == System.DBNull.Value) || (value.ToString() == string.Empty))
					return string.Empty;
				else
					return decimal.Parse(value.ToString(), System.Globalization.NumberStyles.Any).ToString();
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
		public override bool IsValid(ITypeDescriptorContext context, object value) 
		{
			if ((value == null) || (value == System.DBNull.Value))
				return true;
			else
				return base.IsValid(context, value);
		}

	}

	/// <summary>
	/// Converts a percent value to a specific format (nn%)
	/// </summary>
	class CustomPercentEditor : SingleConverter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// A percent sign, looked up in the culture argument, marks the text as a percent, so
			// "45%" gives 0.45. The sign is removed as the current culture defines it. Text
			// without the sign is taken as the stored fraction, so "45" gives 45.
			if (value is string)
				if (value.ToString().IndexOf(culture.NumberFormat.PercentSymbol) > -1)
					return float.Parse(value.ToString().Replace(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.PercentSymbol, ""), 
						System.Globalization.NumberStyles.Any) / 100.0f;
				else
					return float.Parse(value.ToString(), System.Globalization.NumberStyles.Any);
			return base.ConvertFrom(context, culture, value);
		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, 
			object value, Type destinationType)
		{
			if (value is decimal) 
			{
				if (destinationType == typeof(string)) 
				{
					decimal val = (decimal) value;
					// "p" multiplies by 100, so 0.45 shows as 45 percent in the current culture's
					// percent pattern.
					return val.ToString("p");
				}
			}
			else if (value is Single) 
			{
				if (destinationType == typeof(string)) 
				{
					float val = (float) value;
					return val.ToString("p");
				}
			}
			else if (value is Double) 
			{
				if (destinationType == typeof(string)) 
				{
					double val = (double) value;
					return val.ToString("p");
				}
			}
			else if (value is string) 
			{
				// Text here is parsed as a plain number without percent handling and then shown as
				// a percent, so "0.45" shows as 45 percent.
				return float.Parse(value.ToString(), System.Globalization.NumberStyles.Any).ToString("p");
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	/// <summary>
	/// Validates a measurement (length) value in Metric or US units.
	/// </summary>
	class CustomMeasurementEditor : StringConverter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) 
		{
			string retVal;
			
			if ((value == null) || (value == System.DBNull.Value))
				return value;
			else
			{
				retVal = value.ToString();
				PropertyTable propertyTable = (PropertyTable)context.Instance;
				// Whitespace-only text becomes empty. Otherwise the property's isMetric flag,
				// found by descriptor name in the PropertyTable, picks the list of allowed
				// suffixes. Only the case-insensitive ending is checked, not the number before it.
				if (retVal.Trim().Length > 0)
					if (propertyTable.Properties[propertyTable.Properties.IndexOf(context.PropertyDescriptor.Name)].isMetric)
					{
						// Any text ending in M or H passes, such as "12 mm" or "3m". A miss raises
						// a FormatException, while the US branch raises an ArgumentException.
						if ((!retVal.ToUpper().EndsWith("MM")) && (!retVal.ToUpper().EndsWith("M")) && (!retVal.ToUpper().EndsWith("CM")) && (!retVal.ToUpper().EndsWith("DM")) && (!retVal.ToUpper().EndsWith("KM")) && (!retVal.ToUpper().EndsWith("H")))
							throw (new System.FormatException("You must enter a valid measurement in Metric units before continuing."));
						return retVal;
					}
					else
					{
						// Accepted endings include the foot and inch marks, so 3' and 12" pass, as
						// do "4 in" and "2 feet".
						if ((!retVal.ToUpper().EndsWith("'")) && (!retVal.ToUpper().EndsWith("\"")) && (!retVal.ToUpper().EndsWith("IN")) && (!retVal.ToUpper().EndsWith("FEET")) && (!retVal.ToUpper().EndsWith("FOOT")) && (!retVal.ToUpper().EndsWith("YARD")) && (!retVal.ToUpper().EndsWith("ACRE")) && (!retVal.ToUpper().EndsWith("ACRES")))
							throw (new System.ArgumentException("You must enter a valid measurement in US Stanard units before continuing."));
						return retVal;
					}
				else
					return string.Empty;
			}			
		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, 
			object value, Type destinationType)
		{
			string retVal;
			if ((value == null) || (value == System.DBNull.Value))
				return value;
			else
			{
				// Display applies the same checks as input, so a stored value without a valid
				// suffix throws when the grid renders it.
				retVal = value.ToString();
				PropertyTable propertyTable = (PropertyTable)context.Instance;
				if (retVal.Trim().Length > 0)
					if (propertyTable.Properties[propertyTable.Properties.IndexOf(context.PropertyDescriptor.Name)].isMetric)
					{
						if ((!retVal.ToUpper().EndsWith("MM")) && (!retVal.ToUpper().EndsWith("M")) && (!retVal.ToUpper().EndsWith("CM")) && (!retVal.ToUpper().EndsWith("DM")) && (!retVal.ToUpper().EndsWith("KM")) && (!retVal.ToUpper().EndsWith("H")))
							throw (new System.FormatException("You must enter a valid measurement in Metric units before continuing."));
						return retVal;
					}
					else
					{
						if ((!retVal.ToUpper().EndsWith("'")) && (!retVal.ToUpper().EndsWith("\"")) && (!retVal.ToUpper().EndsWith("IN")) && (!retVal.ToUpper().EndsWith("FEET")) && (!retVal.ToUpper().EndsWith("FOOT")) && (!retVal.ToUpper().EndsWith("YARD")) && (!retVal.ToUpper().EndsWith("ACRE")) && (!retVal.ToUpper().EndsWith("ACRES")))
							throw (new System.ArgumentException("You must enter a valid measurement in US Stanard units before continuing."));
						return retVal;
					}
				else
					return string.Empty;
			}
		}
	}

	/// <summary>
	/// Converts a volume value to a specific format (depending on Metric or US settings)
	/// </summary>
	class CustomVolumeEditor : StringConverter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string retVal;
			if ((value == null) || (value == System.DBNull.Value))
				return value;
			else
			{
				retVal = value.ToString();
				PropertyTable propertyTable = (PropertyTable)context.Instance;
				// Follows the same flow as CustomMeasurementEditor but with volume suffixes, and
				// both branches throw an ArgumentException. Only text entry is checked, because
				// display uses StringConverter's ConvertTo.
				if (retVal.Trim().Length > 0)
					if (propertyTable.Properties[propertyTable.Properties.IndexOf(context.PropertyDescriptor.Name)].isMetric)
					{
						// Any text ending in L passes, such as "2 l" or "500 ml", and "M3"
						// likewise covers "CM3" and "MM3".
						if ((!retVal.ToUpper().EndsWith("M3")) && (!retVal.ToUpper().EndsWith("CUBIC METRES")) && (!retVal.ToUpper().EndsWith("CM3")) && (!retVal.ToUpper().EndsWith("MM3")) && (!retVal.ToUpper().EndsWith("L")) && (!retVal.ToUpper().EndsWith("LITRE")) && (!retVal.ToUpper().EndsWith("MILLILITRES")) && (!retVal.ToUpper().EndsWith("ML")) && (!retVal.ToUpper().EndsWith("DECILITRES")) && (!retVal.ToUpper().EndsWith("DECALITRE")))
							throw (new System.ArgumentException("You must enter a valid volume in Metric units before continuing."));
						return retVal;
					}
					else
					{
						if ((!retVal.ToUpper().EndsWith("CUBIC FEET")) && (!retVal.ToUpper().EndsWith("CUBIC INCHES")) && (!retVal.ToUpper().EndsWith("CUBIC YARDS")) && (!retVal.ToUpper().EndsWith("PINT")) && (!retVal.ToUpper().EndsWith("PINTS")) && (!retVal.ToUpper().EndsWith("QUARTS")) && (!retVal.ToUpper().EndsWith("QUART")) && (!retVal.ToUpper().EndsWith("GALLON")) && (!retVal.ToUpper().EndsWith("GALLONS")))
							throw (new System.ArgumentException("You must enter a valid volume in US Stanard units before continuing."));
						return retVal;
					}
				else
					return string.Empty;
			}
		}
	}
}
