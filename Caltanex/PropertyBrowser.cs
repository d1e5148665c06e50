/*
 * Shows rows of a property-definition DataTable as editable entries in a PropertyGrid, and keeps a
 * separate values DataTable in step with user edits. FillProperties clears the PropertyTable bag.
 * For each definition row it builds a PropertySpec whose type, description prefix and type
 * converter come from an integer type code, then loads the current value from the values table by
 * matching the reference field to the property ID. When the user edits an entry, the grid's change
 * handler adds, updates or deletes the matching values row and then raises this control's own
 * PropertyValueChanged. The field-name properties must be set before calling FillProperties.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.IO;


namespace Caltanex
{
	[ToolboxBitmap(typeof(PropertyBrowser), "PropertyBrowser.bmp")]
	public class PropertyBrowser : System.Windows.Forms.UserControl
	{
		#region Variables
		private System.Windows.Forms.PropertyGrid propertyGrid;
		private System.ComponentModel.Container components = null;
		private System.Data.DataTable pPropertyTable;
		/// <summary>
		/// Optional table of list choices for type code 5 properties; its rows are linked to a
		/// property through PropertyEnumLinkField and shown through PropertyEnumDisplayField.
		/// </summary>
		private System.Data.DataTable pPropertyEnumsTable;ArrayList alEnumFiles = new ArrayList();
		private System.Data.DataTable pValuesTable;
		/// <summary>
		/// Dirty is true while values are being pushed into the bag, so
		/// propertyGrid_PropertyValueChanged ignores those changes and writes nothing back to the
		/// values table.
		/// </summary>
		private bool Dirty = false;private HiButton btnAddItem;
		#endregion
		
		#region Constructors / Destructors

		public PropertyBrowser()
		{
			InitializeComponent();
			// pBag is created by its field initializer before this body runs, so the grid starts
			// out showing an empty bag.
			propertyGrid.SelectedObject = pBag;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if (components != null) 
					components.Dispose();
			
			// Every path held in alEnumFiles is deleted whether or not disposing is true; a failed
			// delete is swallowed so the remaining paths and base disposal still run.
			for (int i = 0; i < alEnumFiles.Count; i++)
			{
				try
				{
					File.Delete(alEnumFiles[i].ToString());
				}
				catch
				{}
			}
			base.Dispose( disposing );
		}

		#endregion		

		#region Designer generated code
		/// <summary>
		/// Holds the PropertySpec list the grid shows, and is indexed by display label to store
		/// each property's current value; FillProperties clears and rebuilds it.
		/// </summary>
		private PropertyTable pBag = new PropertyTable();
		private string pPropertyIDField = string.Empty;
		private string pPropertyDisplayField = string.Empty;
		private string pPropertyDescriptionField = string.Empty;
		private string pPropertyDataTypeField = string.Empty;
		private string pPropertyCategoryNameField = string.Empty;
		private string pPropertyEnumLinkField = string.Empty;
		private string pPropertyEnumDisplayField = string.Empty;
		private string pValueReferenceField = string.Empty;
		private string pValueField = string.Empty;
		private string pValueIDField = string.Empty;
		/// <summary>
		/// Copied into each PropertySpec's isMetric flag only when that spec is created, so a
		/// change here takes effect at the next FillProperties.
		/// </summary>
		private MeasurementSystems pMeasurementSystem = MeasurementSystems.Metric;
		#endregion

		#region Properties
		[DescriptionAttribute("The Data Table that will display the properties in the property grid.")]
		public System.Data.DataTable PropertyListTable
		{ 
			get{return pPropertyTable;}
			set
			{
				if(pPropertyTable != value)
					pPropertyTable = value;
			}
		}
		[DefaultValueAttribute("")]
		[TypeConverterAttribute(typeof(PropertyBrowserFieldLister))]
		public string PropertyIDField
		{
			get
			{
				return pPropertyIDField;
			}
			set
			{
				pPropertyIDField = value;
			}
		}
		[DefaultValueAttribute("")]
		[TypeConverterAttribute(typeof(PropertyBrowserFieldLister))]
		public string PropertyDisplayField
		{
			get
			{
				return pPropertyDisplayField;
			}
			set
			{
				pPropertyDisplayField = value;
			}
		}
		[DefaultValueAttribute("")]
		[TypeConverterAttribute(typeof(PropertyBrowserFieldLister))]
		public string PropertyDescriptionField
		{
			get
			{
				return pPropertyDescriptionField;
			}
			set
			{
				pPropertyDescriptionField = value;
			}
		}
		[DefaultValueAttribute("")]
		[TypeConverterAttribute(typeof(PropertyBrowserFieldLister))]
		public string PropertyDataTypeField
		{
			get
			{
				return pPropertyDataTypeField;
			}
			set
			{
				pPropertyDataTypeField = value;
			}
		}
		[DefaultValueAttribute("")]
		[TypeConverterAttribute(typeof(PropertyBrowserFieldLister))]
		[DescriptionAttribute("The field used to define categories that the properties will be grouped into.")]
		public string PropertyCategoryNameField
		{
			get
			{
				return pPropertyCategoryNameField;
			}
			set
			{
				pPropertyCategoryNameField = value;
			}
		}
		[DescriptionAttribute("The Data Table that will display enumerations for values in the property grid.")]
		public System.Data.DataTable PropertyEnumsTable
		{
			get
			{
				return pPropertyEnumsTable;
			}
			set
			{
				pPropertyEnumsTable = value;
			}
		}
		[DefaultValueAttribute("")]
		[TypeConverterAttribute(typeof(PropertyBrowserFieldLister))]
		public string PropertyEnumLinkField
		{
			get
			{
				return pPropertyEnumLinkField;
			}
			set
			{
				pPropertyEnumLinkField = value;
			}
		}
		[DefaultValueAttribute("")]
		[TypeConverterAttribute(typeof(PropertyBrowserFieldLister))]
		public string PropertyEnumDisplayField
		{
			get
			{
				return pPropertyEnumDisplayField;
			}
			set
			{
				pPropertyEnumDisplayField = value;
			}
		}
		[DescriptionAttribute("The Data Table that is responsible for the values that will be associated with each property.")]
		public System.Data.DataTable ValuesTable
		{
			get{return pValuesTable;}
			set
			{
				pValuesTable = value;
			}
		}
		[DefaultValueAttribute("")]
		[TypeConverterAttribute(typeof(PropertyBrowserFieldLister))]
		public string ValueReferenceField
		{
			get
			{
				return pValueReferenceField;
			}
			set
			{
				pValueReferenceField = value;
			}
		}
		[DefaultValueAttribute("")]
		[TypeConverterAttribute(typeof(PropertyBrowserFieldLister))]
		public string ValueField
		{
			get
			{
				return pValueField;
			}
			set
			{
				pValueField = value;
			}
		}
		[DefaultValueAttribute("")]
		[TypeConverterAttribute(typeof(PropertyBrowserFieldLister))]
		public string ValueIDField
		{
			get
			{
				return pValueIDField;
			}
			set
			{
				pValueIDField = value;
			}
		}
		/// <summary>
		/// Enumerations specifying the type of Measurement System that will be used to verify linear, volume, and mass inputs
		/// </summary>
		public enum MeasurementSystems
		{
			Metric,
			USStandard
		}
		
		/// <summary>
		/// Gets/Sets the type of measurement system to use to validate certain types.
		/// </summary>
		[DefaultValueAttribute(MeasurementSystems.Metric)]
		[DescriptionAttribute("Gets/Sets the type of measurement system to use to validate certain types.")]
		public MeasurementSystems MeasurementSystem
		{
			get
			{
				return pMeasurementSystem;
			}
			set
			{
				pMeasurementSystem = value;
			}
		}
		#endregion

		#region Functions
		/// <summary>
		/// Rows are loaded only when the property table, the values table and the ID, display,
		/// description, value reference, value and value ID field names are all set; otherwise this
		/// returns without touching the grid. Category, data type and enum fields are optional
		/// here. Existing specs are cleared first, so calling this again rebuilds the grid from the
		/// current tables.
		/// </summary>
		public void FillProperties()
		{
			if (pPropertyTable == null || pPropertyIDField == string.Empty || pPropertyDisplayField == string.Empty
				|| pPropertyDescriptionField == string.Empty || pValuesTable == null || pValueReferenceField == string.Empty
				|| pValueField == string.Empty || pValueIDField == string.Empty) 	
				return;

			pBag.Properties.Clear();

			foreach (DataRow row in pPropertyTable.Rows)
				FillPropertyRow(row);

			propertyGrid.SelectedObject = pBag;

			propertyGrid.Invalidate();
			propertyGrid.Update();
		}

		/// <summary>
		/// Turns one definition row into a PropertySpec and its value. A row whose data type field
		/// is unset or DBNull adds nothing, because all the work sits inside that check.
		/// </summary>
		private void FillPropertyRow(DataRow row)
		{
			string[] items = new string[0];
			// Used when no category field is configured, so every property then groups under this
			// one label.
			string propertyCategory = "No Category";
			Dirty = true;

			object PropertyID = row[pPropertyIDField];
			object PropertyDisplay = row[pPropertyDisplayField];
			string PropertyDescription = string.Empty;
			if (pPropertyDescriptionField != string.Empty)
				PropertyDescription = Common.ReturnString(row[pPropertyDescriptionField]);
			if (pPropertyCategoryNameField != null && pPropertyCategoryNameField != string.Empty)
				propertyCategory = Common.ReturnString(row[pPropertyCategoryNameField]);
			
			Type propType = typeof(string);
			if (pPropertyDataTypeField != string.Empty && row[pPropertyDataTypeField] != System.DBNull.Value)
			{
				// The integer type code picks the spec's CLR type and a prefix for the
				// description: code 7 turns a description of Quantity into (Number (with no
				// decimals)) Quantity with type Int32. Codes 8 to 11 hold their values as strings.
				// Codes outside 0 to 12 keep the string type and an unprefixed description.
				switch (Convert.ToInt32(row[pPropertyDataTypeField]))
				{
					case 0:
						propType = typeof(string);
						PropertyDescription = "(Text) " + PropertyDescription;
						break;
					case 1:
						propType = typeof(DateTime);
						PropertyDescription = "(Date) " + PropertyDescription;
						break;
					case 2:
						propType = typeof(DateTime);
						PropertyDescription = "(Date & Time) " + PropertyDescription;
						break;
					case 3:
						propType = typeof(YesNo);
						PropertyDescription = "(Yes/No) " + PropertyDescription;
						break;
					case 4:
						propType = typeof(Single);
						PropertyDescription = "(Percent) " + PropertyDescription;
						break;
					case 5:
						if (pPropertyEnumsTable != null)
						{
							// Single quotes in the ID are doubled so the DataTable filter stays a
							// valid quoted literal. The choice array gets one extra slot left
							// empty, so three linked rows give four items with the last one empty;
							// without an enums table the list stays empty.
							DataRow[] enumrows = pPropertyEnumsTable.Select(pPropertyEnumLinkField + " = '" + PropertyID.ToString().Replace("'", "''") + "'");
							items = new string[enumrows.Length + 1];
							for (int i = 0; i < enumrows.Length; i++)
								items[i] = enumrows[i][pPropertyEnumDisplayField].ToString();
							items[enumrows.Length] = string.Empty;
						}
						propType = typeof(string);
						PropertyDescription = "(List) " + PropertyDescription;

						break;
					case 6:
						propType = typeof(Double);
						PropertyDescription = "(Currency) " + PropertyDescription;
						break;
					case 7:
						propType = typeof(Int32);
						PropertyDescription = "(Number (with no decimals)) " + PropertyDescription;
						break;
					case 8:
						propType = typeof(String);
						PropertyDescription = "(Linear Measurement) " + PropertyDescription;
						break;
					case 9:
						propType = typeof(String);
						PropertyDescription = "(Volume) " + PropertyDescription;
						break;
					case 10:
						propType = typeof(String);
						PropertyDescription = "(Mass/Weight) " + PropertyDescription;
						break;
					case 11:
						propType = typeof(String);
						PropertyDescription = "(Temperature) " + PropertyDescription;
						break;
					case 12:
						propType = typeof(Decimal);
						PropertyDescription = "(Number (with decimals)) " + PropertyDescription;
						break;
				}
				// Specs are matched by display label and category together, so a later row with
				// the same pair reuses the existing spec and only replaces its description.
				int intPos = pBag.Properties.IndexOf(PropertyDisplay.ToString(), propertyCategory);

				if (intPos < 0)
				{
					PropertySpec ps = new PropertySpec(PropertyDisplay.ToString(), propType, propertyCategory, PropertyDescription.ToString());
					ps.ID = PropertyID;
					pBag.Properties.Add(ps);
					intPos = pBag.Properties.Count - 1;
					pBag.Properties[intPos].isMetric = (pMeasurementSystem == MeasurementSystems.Metric);
					
					// Converter attributes are attached only to a newly created spec. Codes 0 and
					// 3 get none and rely on their type alone, and code 7 also sets its default
					// value to null.
					switch (Convert.ToInt32(row[pPropertyDataTypeField]))
					{
						case 1:
							pBag.Properties[intPos].Attributes = new Attribute[] { new TypeConverterAttribute(typeof(CustomDateEditor))};
							break;
						case 2:
							pBag.Properties[intPos].Attributes = new Attribute[] { new TypeConverterAttribute(typeof(CustomDateTimeEditor))};
							break;
						case 4:
							pBag.Properties[intPos].Attributes = new Attribute[] { new TypeConverterAttribute(typeof(CustomPercentEditor))};
							break;
						case 5:
							pBag.Properties[intPos].Enums = items;
							pBag.Properties[intPos].Attributes = new Attribute[] { new TypeConverterAttribute(typeof(CustomListEditor))};
							break;
						case 6:
							pBag.Properties[intPos].Attributes = new Attribute[] { new TypeConverterAttribute(typeof(CustomCurrencyEditor))};
							break;
						case 7:
							pBag.Properties[intPos].Attributes = new Attribute[] { new TypeConverterAttribute(typeof(CustomIntEditor))};
							pBag.Properties[intPos].DefaultValue = null;
							break;
						case 8:
							pBag.Properties[intPos].Attributes = new Attribute[] { new TypeConverterAttribute(typeof(CustomMeasurementEditor))};
							break;
						case 9:
							pBag.Properties[intPos].Attributes = new Attribute[] { new TypeConverterAttribute(typeof(CustomVolumeEditor))};
							break;
						case 10:
							pBag.Properties[intPos].Attributes = new Attribute[] { new TypeConverterAttribute(typeof(CustomMassEditor))};
							break;
						case 11:
							pBag.Properties[intPos].Attributes = new Attribute[] { new TypeConverterAttribute(typeof(CustomTemperatureEditor))};
							break;
						case 12:
							pBag.Properties[intPos].Attributes = new Attribute[] { new TypeConverterAttribute(typeof(CustomDecimalEditor))};
							break;
					}
				}
				else
					pBag.Properties[intPos].Description = PropertyDescription.ToString();

				// The property ID is passed as text, because SetPropertyValue compares it as a
				// quoted string against the values table's reference field.
				SetPropertyValue(row[pPropertyIDField].ToString(), intPos, PropertyDisplay, row);
			}
			Dirty = false;
		}

		/// <summary>
		/// Looks up the values row for one property and stores its converted value in the bag under
		/// the display label. Only the first matching row is used. With no match, the bag value is
		/// set to null and ValueID is left as it was; a row whose value is DBNull records its
		/// ValueID but sets no value.
		/// </summary>
		private void SetPropertyValue(string ReferenceValue, int Pos, object PropertyDisplay, System.Data.DataRow row)
		{
			Dirty = true;
			DataRow[] rows = pValuesTable.Select(pValueReferenceField + " = '" + ReferenceValue.Replace("'", "''") + "'");
			if (rows.Length == 0)
				pBag[PropertyDisplay.ToString()] = null;
			else
			{
				pBag.Properties[Pos].ValueID = rows[0][pValueIDField];
				if (rows[0][pValueField] != null && rows[0][pValueField] != System.DBNull.Value)
				{
					// The same type code used in FillPropertyRow picks the Common conversion, so
					// the stored value has the type chosen for the spec there; codes 8 to 11 stay
					// strings.
					switch (Convert.ToInt32(row[pPropertyDataTypeField]))
					{
						case 0:
						case 5:
							pBag[PropertyDisplay.ToString()] = rows[0][pValueField].ToString();
							break;
						case 1:
							pBag[PropertyDisplay.ToString()] = Common.ReturnDate(rows[0][pValueField]);
							break;
						case 2:
							pBag[PropertyDisplay.ToString()] = Common.ReturnDateTime(rows[0][pValueField]);
							break;
						case 3:
							pBag[PropertyDisplay.ToString()] = Common.ReturnYesNo(rows[0][pValueField]);
							break;
						case 4:
							pBag[PropertyDisplay.ToString()] = Common.ReturnSingle(rows[0][pValueField]);
							break;
						case 6:
							pBag[PropertyDisplay.ToString()] = Common.ReturnDouble(rows[0][pValueField]);
							break;
						case 7:
							pBag[PropertyDisplay.ToString()] = Common.ReturnInt(rows[0][pValueField]);
							break;
						case 8:
						case 9:
						case 10:
						case 11:
							pBag[PropertyDisplay.ToString()] = Common.ReturnString(rows[0][pValueField]);
							break;
						case 12:
							pBag[PropertyDisplay.ToString()] = Common.ReturnDecimal(rows[0][pValueField]);
							break;
					}
				}
			}
			Dirty = false;
		}
		#endregion
		
		#region Designer generated code
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PropertyBrowser));
			this.propertyGrid = new System.Windows.Forms.PropertyGrid();
			this.btnAddItem = new Caltanex.HiButton();
			this.SuspendLayout();
			// 
			// propertyGrid
			// 
			this.propertyGrid.CommandsVisibleIfAvailable = true;
			this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.propertyGrid.Font = new System.Drawing.Font("Tahoma", 8F);
			this.propertyGrid.LargeButtons = false;
			this.propertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.propertyGrid.Location = new System.Drawing.Point(0, 0);
			this.propertyGrid.Name = "propertyGrid";
			this.propertyGrid.Size = new System.Drawing.Size(328, 394);
			this.propertyGrid.TabIndex = 0;
			this.propertyGrid.Text = "PropertyGrid";
			this.propertyGrid.ToolbarVisible = false;
			this.propertyGrid.ViewBackColor = System.Drawing.SystemColors.Window;
			this.propertyGrid.ViewForeColor = System.Drawing.SystemColors.WindowText;
			this.propertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGrid_PropertyValueChanged);
			// 
			// btnAddItem
			// 
			this.btnAddItem.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnAddItem.Image = ((System.Drawing.Image)(resources.GetObject("btnAddItem.Image")));
			this.btnAddItem.Location = new System.Drawing.Point(301, 368);
			this.btnAddItem.Name = "btnAddItem";
			this.btnAddItem.Size = new System.Drawing.Size(24, 24);
			this.btnAddItem.TabIndex = 1;
			this.btnAddItem.Click += new System.EventHandler(this.btnAddItem_Click);
			// 
			// PropertyBrowser
			// 
			this.Controls.Add(this.btnAddItem);
			this.Controls.Add(this.propertyGrid);
			this.Name = "PropertyBrowser";
			this.Size = new System.Drawing.Size(328, 394);
			this.ResumeLayout(false);

		}
		#endregion

		#region Events
		public event System.Windows.Forms.PropertyValueChangedEventHandler PropertyValueChanged;	
		public event EventHandler AddButtonClicked;
		#endregion
		
		#region Handlers
		/// <summary>
		/// Writes a grid edit back to the values table, then forwards it. A spec with no ValueID
		/// and a non-empty new value gets a new values row; otherwise the existing row is found by
		/// ValueID and is either updated or, when the value was cleared, deleted.
		/// </summary>
		private void propertyGrid_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e)
		{
			if (Dirty)
				return;
			
			// Lookup is by label plus category, so two properties with the same label in
			// different categories resolve to the one that was edited.
			int intPos = pBag.Properties.IndexOf(e.ChangedItem.Label, e.ChangedItem.PropertyDescriptor.Category);
			PropertySpec ps = pBag.Properties[intPos];
			
			if (ps.ValueID == null && e.ChangedItem.Value != null && e.ChangedItem.Value != System.DBNull.Value && e.ChangedItem.Value.ToString() != string.Empty)
			{
				// A Guid is generated only when the value ID column is of type Guid; otherwise the
				// ID is whatever NewRow gave that column. It is copied to the spec before the row
				// is added, so later edits to this property take the update path.
				DataRow newrow = pValuesTable.NewRow();
				if (pValuesTable.Columns[pValueIDField].DataType == typeof(System.Guid))
					newrow[pValueIDField] = System.Guid.NewGuid();
				newrow[pValueReferenceField] = ps.ID;
				ps.ValueID = newrow[pValueIDField];
				
				try
				{
					// DateTime values are stored as text in the MMM/d/yyyy H:mm:ss pattern rather
					// than as DateTime objects; all other values are stored as given.
					if (e.ChangedItem.Value != null && e.ChangedItem.Value != System.DBNull.Value && ps.TypeName.StartsWith("System.DateTime"))
						newrow[pValueField] = Convert.ToDateTime(e.ChangedItem.Value).ToString("MMM/d/yyyy H:mm:ss");
					else
						newrow[pValueField] = e.ChangedItem.Value;
				}
				catch (Exception ex)
				{
					throw new Exception("Add Property Grid Error (Please report to Technical support immediately): (No ValueID) \r\n" + ex.Message);
				}
				pValuesTable.Rows.Add(newrow);
			}
			else
			{
				try
				{
					// Rows.Find searches by the values table's primary key, so that table needs
					// one for edits to be located. If no row matches, nothing is written back, but
					// the event is still raised.
					DataRow toedit = pValuesTable.Rows.Find(ps.ValueID);
					if (toedit != null)
					{
						if (e.ChangedItem.Value == null || e.ChangedItem.Value == System.DBNull.Value || e.ChangedItem.Value.ToString() == string.Empty)
						{
							// Clearing a value deletes its row and forgets the ValueID, so the
							// next non-empty entry creates a fresh row.
							toedit.Delete();
							ps.ValueID = null;
						}
						else
						{
							if (ps.TypeName.StartsWith("System.DateTime"))
								toedit[pValueField] = Convert.ToDateTime(e.ChangedItem.Value).ToString("MMM/d/yyyy H:mm:ss");
							else
								toedit[pValueField] = e.ChangedItem.Value;
							toedit.EndEdit();
						}
					}
				}
				catch (Exception ex)
				{
					throw new Exception("Edit Property Grid Error (Please report to Technical support immediately): " + ps.ValueID + "\r\n" + ex.Message);
				}
			}
			// A new args object is built from the changed item and old value, and it is raised
			// with this control as the sender rather than the inner grid.
			OnPropertyValueChanged(new PropertyValueChangedEventArgs(e.ChangedItem, e.OldValue));
		}
		#endregion				

		#region Event Definition
		protected virtual void OnPropertyValueChanged(PropertyValueChangedEventArgs e)
		{
			if (PropertyValueChanged != null)
				PropertyValueChanged(this, e);
		}
		#endregion	

		private void pPropertyTable_RowChanged(object sender, System.Data.DataRowChangeEventArgs e)
		{		
		}

		private void pValuesTable_RowChanged(object sender, System.Data.DataRowChangeEventArgs e)
		{		
		}

		/// <summary>
		/// The add button only raises AddButtonClicked; what gets added is left to subscribers.
		/// </summary>
		private void btnAddItem_Click(object sender, EventArgs e)
		{
			if (this.AddButtonClicked != null)
				AddButtonClicked(this, System.EventArgs.Empty);
		}
	}
}
