using System;
using System.Collections;
using System.ComponentModel;

namespace Caltanex
{
	/// <summary>
	/// The Yes/No property type of the PropertyBrowser.
	/// </summary>
	public enum YesNo
	{
		No,
		Yes
	}

	/// <summary>
	/// A left and a right margin, written "left,right".
	/// </summary>
	[TypeConverter(typeof(MarginsConverter))]
	public struct Margins
	{
		private short pLeft;
		private short pRight;

		public Margins(short Left, short Right)
		{
			pLeft = Left;
			pRight = Right;
		}

		public short Left
		{
			get { return pLeft; }
		}

		public short Right
		{
			get { return pRight; }
		}

		/// <summary>
		/// Left in the low word and right in the high word, as Win32 margins are passed.
		/// </summary>
		public int ToInt32()
		{
			return (pRight << 16) | (ushort)pLeft;
		}

		public override string ToString()
		{
			return pLeft.ToString() + "," + pRight.ToString();
		}
	}

	/// <summary>
	/// One property of a PropertyTable: its name, type, category and description, the editor
	/// attributes it is shown with, and the IDs that tie it to its rows in the PropertyBrowser's
	/// tables.
	/// </summary>
	public class PropertySpec
	{
		private string pName;
		private Type pType;
		private string pCategory;
		private string pDescription;
		private object pID = null;
		private object pValueID = null;
		private object pDefaultValue = null;
		private bool pIsMetric = true;
		private Attribute[] pAttributes = null;
		private string[] pEnums = new string[0];

		public PropertySpec(string Name, Type type, string Category, string Description)
		{
			pName = Name;
			pType = type;
			pCategory = Category;
			pDescription = Description;
		}

		public string Name { get { return pName; } }

		public Type Type { get { return pType; } }

		/// <summary>
		/// The assembly-qualified name of the type, e.g. "System.DateTime, mscorlib, ...".
		/// </summary>
		public string TypeName { get { return pType.AssemblyQualifiedName; } }

		public string Category { get { return pCategory; } }

		public string Description
		{
			get { return pDescription; }
			set { pDescription = value; }
		}

		/// <summary>
		/// The ID of the property's row in the property list table.
		/// </summary>
		public object ID
		{
			get { return pID; }
			set { pID = value; }
		}

		/// <summary>
		/// The ID of the property's row in the values table; null while it has no stored value.
		/// </summary>
		public object ValueID
		{
			get { return pValueID; }
			set { pValueID = value; }
		}

		public object DefaultValue
		{
			get { return pDefaultValue; }
			set { pDefaultValue = value; }
		}

		/// <summary>
		/// Whether the measurement, volume, mass and temperature editors expect metric units.
		/// </summary>
		public bool isMetric
		{
			get { return pIsMetric; }
			set { pIsMetric = value; }
		}

		/// <summary>
		/// Attributes the property is shown with, such as its TypeConverter.
		/// </summary>
		public Attribute[] Attributes
		{
			get { return pAttributes; }
			set { pAttributes = value; }
		}

		/// <summary>
		/// The choices of a list property.
		/// </summary>
		public string[] Enums
		{
			get { return pEnums; }
			set { pEnums = value; }
		}
	}

	public class PropertySpecCollection : CollectionBase
	{
		public PropertySpec this[int index]
		{
			get { return (PropertySpec)List[index]; }
		}

		public int Add(PropertySpec Spec)
		{
			return List.Add(Spec);
		}

		/// <summary>
		/// Index of the first property with this name, or -1.
		/// </summary>
		public int IndexOf(string Name)
		{
			for (int i = 0; i < List.Count; i++)
				if (this[i].Name == Name)
					return i;
			return -1;
		}

		/// <summary>
		/// Index of the property with this name in this category, or -1.
		/// </summary>
		public int IndexOf(string Name, string Category)
		{
			for (int i = 0; i < List.Count; i++)
				if (this[i].Name == Name && this[i].Category == Category)
					return i;
			return -1;
		}
	}

	/// <summary>
	/// An object whose properties are defined at run time by its PropertySpecs and whose values
	/// are held in the table itself, so a PropertyGrid can show and edit them.
	/// </summary>
	public class PropertyTable : ICustomTypeDescriptor
	{
		private PropertySpecCollection pProperties = new PropertySpecCollection();
		private Hashtable pValues = new Hashtable();

		public PropertySpecCollection Properties
		{
			get { return pProperties; }
		}

		/// <summary>
		/// The value of the named property; null while it has none.
		/// </summary>
		public object this[string Name]
		{
			get { return pValues[Name]; }
			set { pValues[Name] = value; }
		}

		#region ICustomTypeDescriptor

		AttributeCollection ICustomTypeDescriptor.GetAttributes() { return TypeDescriptor.GetAttributes(this, true); }
		string ICustomTypeDescriptor.GetClassName() { return TypeDescriptor.GetClassName(this, true); }
		string ICustomTypeDescriptor.GetComponentName() { return TypeDescriptor.GetComponentName(this, true); }
		TypeConverter ICustomTypeDescriptor.GetConverter() { return TypeDescriptor.GetConverter(this, true); }
		EventDescriptor ICustomTypeDescriptor.GetDefaultEvent() { return TypeDescriptor.GetDefaultEvent(this, true); }
		PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty() { return pProperties.Count > 0 ? ((ICustomTypeDescriptor)this).GetProperties()[0] : null; }
		object ICustomTypeDescriptor.GetEditor(Type editorBaseType) { return TypeDescriptor.GetEditor(this, editorBaseType, true); }
		EventDescriptorCollection ICustomTypeDescriptor.GetEvents() { return TypeDescriptor.GetEvents(this, true); }
		EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes) { return TypeDescriptor.GetEvents(this, attributes, true); }
		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties() { return ((ICustomTypeDescriptor)this).GetProperties(new Attribute[0]); }
		object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd) { return this; }

		/// <summary>
		/// One descriptor per PropertySpec, carrying its category, description and attributes.
		/// </summary>
		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
		{
			ArrayList props = new ArrayList();
			foreach (PropertySpec spec in pProperties)
			{
				ArrayList attrs = new ArrayList();
				attrs.Add(new CategoryAttribute(spec.Category));
				attrs.Add(new DescriptionAttribute(spec.Description));
				if (spec.Attributes != null)
					attrs.AddRange(spec.Attributes);
				props.Add(new PropertySpecDescriptor(spec, this, (Attribute[])attrs.ToArray(typeof(Attribute))));
			}
			return new PropertyDescriptorCollection((PropertyDescriptor[])props.ToArray(typeof(PropertyDescriptor)));
		}

		#endregion

		private class PropertySpecDescriptor : PropertyDescriptor
		{
			private PropertySpec pSpec;
			private PropertyTable pTable;

			public PropertySpecDescriptor(PropertySpec Spec, PropertyTable Table, Attribute[] Attrs) : base(Spec.Name, Attrs)
			{
				pSpec = Spec;
				pTable = Table;
			}

			public override Type ComponentType { get { return pTable.GetType(); } }
			public override bool IsReadOnly { get { return Attributes.Matches(ReadOnlyAttribute.Yes); } }
			public override Type PropertyType { get { return pSpec.Type; } }
			public override object GetValue(object component) { return pTable[pSpec.Name]; }
			public override bool CanResetValue(object component) { return pSpec.DefaultValue != null && !pSpec.DefaultValue.Equals(GetValue(component)); }
			public override void ResetValue(object component) { SetValue(component, pSpec.DefaultValue); }
			public override bool ShouldSerializeValue(object component) { return !Common.CompareValues(GetValue(component), pSpec.DefaultValue); }

			public override void SetValue(object component, object value)
			{
				pTable[pSpec.Name] = value;
				OnValueChanged(component, EventArgs.Empty);
			}
		}
	}
}
