using System;
using System.Collections;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Reflection;
using System.Globalization;
using System.Windows.Forms;

namespace Caltanex
{
	/// <summary>
	/// This converter handles the scFields list for a databinding
	/// override control. This only isn't the generic list because
	/// it's an extended property for every control and it's useless
	/// to implement of all these controls.
	///
	/// The class is extended using an ExtenderProvidedProperty, so it
	/// has to be obtained using the correct path to the control.
	/// </summary>
	class DataBinderExtenderFieldList : StringConverter
	{
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			System.ComponentModel.ExtenderProvidedPropertyAttribute att =
				(System.ComponentModel.ExtenderProvidedPropertyAttribute)(context.PropertyDescriptor.Attributes[typeof(System.ComponentModel.ExtenderProvidedPropertyAttribute)]);

			DataBinding binding = (DataBinding)att.Provider;

			return new StandardValuesCollection( binding.scFields );
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return (true);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return (true);
		}
	}

	/// <summary>
	/// This takes a list of strings from a variable in another class.
	/// It in turn populates the screen of available values
	/// </summary>
	class DataBinderFieldList : StringConverter
	{
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			DataBinding binding = (DataBinding)context.Instance;

			return new StandardValuesCollection( binding.scFields );
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return (true);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return (true);
		}
	}

	/// <summary>
	/// Reads a .NET control instance into its properties.
	/// Used to populate the items in a ComboBox.
	/// </summary>
	class PropertyLister : StringConverter
	{
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// I need to display a list of properties of a given control.
			// The context passed is the control instance.

			ArrayList fieldsList = new ArrayList();

			if (context.Instance.GetType() == typeof(object[]))
			{
				object[] controls = (object[])context.Instance;

				foreach (Control c in controls)
				{
					Type ctrlType = c.GetType();

					PropertyInfo[] props = ctrlType.GetProperties();

					foreach (PropertyInfo pi in props)
					{
						if (!fieldsList.Contains(pi.Name))
							fieldsList.Add( pi.Name );
					}
				}
			}
			else
			{
				Control c = (Control)context.Instance;
				Type ctrlType = c.GetType();

				PropertyInfo[] props = ctrlType.GetProperties();

				foreach (PropertyInfo pi in props)
				{
						fieldsList.Add( pi.Name );
				}
			}	
			return new TypeConverter.StandardValuesCollection( fieldsList );
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return (true);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return (true);
		}
	}

	/// <summary>
	/// Returns a list of tablenames from a SQL server defined in another instance
	/// of a .NET control. Useful for populating a ComboBox containing a list of
	/// available tables.
	/// </summary>
	class TableLister : StringConverter
	{
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			DataBinding binding = (DataBinding)context.Instance;

			if (binding.pCon != null)
			{
				SqlDataReader sdr = Caltanex.Common.ReturnDataReader("sp_tables @table_type = \"'Table'\"",binding.pCon);

				System.Collections.Specialized.StringCollection tableNames = new System.Collections.Specialized.StringCollection();
				
				while  (sdr.Read() )
				{
					tableNames.Add(sdr["TABLE_NAME"].ToString());
				}
				sdr.Close();

				return new StandardValuesCollection( tableNames );
			}
			else
			{
				
				return new StandardValuesCollection( new System.Collections.Specialized.StringCollection() );
			}
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return (true);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return (true);
		}
	}

	/// <summary>
	/// Converts a list of Panels to a list of Tab ID's.
	/// </summary>
	class SelectedPageLister : TypeConverter
	{
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			Wizard ctrl = (Wizard)context.Instance;

			ArrayList pages = new ArrayList();
			
			//select controls that are panels
			foreach (System.Windows.Forms.Control c in ctrl.Controls)
				if (c is Panel)
					pages.Add(c);

			return new StandardValuesCollection(pages);
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return (true);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return (true);
		}

		#region Conversion functions 

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, 
			System.Type destinationType) 
		{
			if (destinationType == typeof(System.Windows.Forms.Panel)) 
			{
				if (value is System.Windows.Forms.Panel)
				{
					return (System.Windows.Forms.Panel) value ;
				}
				else
					return null;
			}
			else if (destinationType == typeof(string)) 
			{
				if (value == DBNull.Value || value == null)
					return null;

				else if (value is Panel)
				{
					return ((System.Windows.Forms.Panel) value).Name;
				}

				else
				{
					return value.ToString();
				}
			} 
			else 
			{
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}

		public override bool CanConvertTo( ITypeDescriptorContext context, Type destinationType )
   		{
			if ( destinationType == typeof(System.Windows.Forms.Panel) || destinationType == typeof(string))     
				return true;
            
			else
			{
				System.Diagnostics.Debug.WriteLine(destinationType.ToString());

				return base.CanConvertTo ( context, destinationType );
			}
		}

		public override bool CanConvertFrom( ITypeDescriptorContext context, Type sourceType )
		{
			if (sourceType == typeof(string) || sourceType == typeof(System.Windows.Forms.Panel))
				return true;

			return base.CanConvertFrom( context, sourceType);
		}

		public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value )
		{
			if (value is string)
			{
				Wizard ctrl = (Wizard)context.Instance;

				//select controls that are panels
				foreach (System.Windows.Forms.Control c in ctrl.Controls)
					if (c is Panel && c.Name == value.ToString())
						return c;
			}
			else
				if (value is System.Windows.Forms.Panel)
				return (System.Windows.Forms.Panel)value;

			return base.ConvertFrom( context, culture, value );
		}

		#endregion
	}

	/// <summary>
	/// Converts a list of Panels to a list of Tab ID's.
	/// </summary>
	class SelectedTabLister : TypeConverter
	{
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			XPTabControl ctrl = (XPTabControl)context.Instance;

			ArrayList pages = new ArrayList();
			
			//select controls that are panels
			foreach (System.Windows.Forms.Control c in ctrl.Controls)
				if (c is Panel)
					pages.Add(c);

			return new StandardValuesCollection(pages);
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return (true);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return (true);
		}

		#region Conversion functions 

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, 
			System.Type destinationType) 
		{
			if (destinationType == typeof(System.Windows.Forms.Panel)) 
			{
				if (value is System.Windows.Forms.Panel)
				{
					return (System.Windows.Forms.Panel) value ;
				}
				else
					return null;
			}
			else if (destinationType == typeof(string)) 
			{
				if (value == DBNull.Value || value == null)
					return null;

				else if (value is Panel)
				{
					return ((System.Windows.Forms.Panel) value).Name;
				}

				else
				{
					return value.ToString();
				}
			} 
			else 
			{
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}

		public override bool CanConvertTo( ITypeDescriptorContext context, Type destinationType )
   		{
			if ( destinationType == typeof(System.Windows.Forms.Panel) || destinationType == typeof(string))     
				return true;
            
			else
			{
				System.Diagnostics.Debug.WriteLine(destinationType.ToString());

				return base.CanConvertTo ( context, destinationType );
			}
		}

		public override bool CanConvertFrom( ITypeDescriptorContext context, Type sourceType )
		{
			if (sourceType == typeof(string) || sourceType == typeof(System.Windows.Forms.Panel))
				return true;

			return base.CanConvertFrom( context, sourceType);
		}

		public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value )
		{
			if (value is string)
			{
				XPTabControl ctrl = (XPTabControl)context.Instance;

				//select controls that are panels
				foreach (System.Windows.Forms.Control c in ctrl.Controls)
					if (c is Panel && c.Name == value.ToString())
						return c;
			}
			else
				if (value is System.Windows.Forms.Panel)
				return (System.Windows.Forms.Panel)value;

			return base.ConvertFrom( context, culture, value );
		}

		#endregion
	}



	
}//end of namespace
