/*
 * An extender component that gives each Windows Forms control two design-time settings, a data
 * field and a control property, and uses them to move values between one row of a SQL Server table
 * and the controls. Once a connection, table and key field are all set, SetupTable builds an empty
 * typed DataTable from the table's column list. Setting ID then loads the row with that key and
 * writes each mapped field into its control's property by reflection. Update reads the control
 * properties back into the row and sends only the changed columns as an INSERT or UPDATE, turning
 * to a conflict dialog when the timestamp check matches no row. AddNew, Delete, GetField, SetField
 * and the indexers all work on the first row of that one cached DataTable.
 */
namespace Caltanex {
	using System;
	using System.IO;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Data;
	using System.Text;
	using System.Data.SqlClient;
	using System.Windows.Forms;
	using System.Collections;
	using System.ComponentModel;
	using System.Collections.Specialized;
	using System.Reflection;
	using Caltanex.Forms;


	/// <summary>
	/// The two ProvideProperty attributes pair by name with the Get/Set methods below, so the
	/// designer shows DataField and ControlProperty on every control that CanExtend accepts.
	/// </summary>
	[System.Drawing.ToolboxBitmapAttribute(typeof(Caltanex.DataBinding), "DataBinding.bmp")]
	[System.ComponentModel.ProvidePropertyAttribute("ControlProperty",typeof(System.Windows.Forms.Control))]
	[System.ComponentModel.ProvidePropertyAttribute("DataField",typeof(System.Windows.Forms.Control))]
	public class DataBinding : System.ComponentModel.Component, System.ComponentModel.IExtenderProvider {
		
		#region Vars
			
		/// <summary>
		/// Created in InitializeComponent and disposed in Dispose.
		/// </summary>
		private Container components = null;
		/// <summary>
		/// Keys are the extended controls and values are their ControlInformation. An entry is only
		/// created the first time either setter runs for a control, so controls never configured
		/// have no entry. Hashtable order is undefined, so the loops below visit controls in no
		/// fixed order.
		/// </summary>
		private Hashtable htControls = new Hashtable();
		/// <summary>
		/// Key of the loaded row; null means nothing is loaded. BindControls resets it to null when
		/// the fill fails or finds no row, and AddNew sets it to the new row's key.
		/// </summary>
		private object pID = null;
		private string pTable = String.Empty;
		/// <summary>
		/// Name of the optional concurrency column; when empty, updates match on the key alone.
		/// </summary>
		private string pTimeStamp = String.Empty;
		/// <summary>
		/// Starts as "ID", which matches the DefaultValue attribute on IDField so the designer does
		/// not serialize it.
		/// </summary>
		private string pIDField = "ID";
		/// <summary>
		/// When true, a successful insert or update reloads the row from the database before
		/// AcceptChanges.
		/// </summary>
		private bool pRefresh = false;
		internal SqlConnection pCon = null;
		/// <summary>
		/// Replaced on every BindControls call and used only for that fill.
		/// </summary>
		private SqlDataAdapter pDA = null;
		/// <summary>
		/// Built by SetupTable and then cleared and refilled by BindControls and AddNew; every read
		/// and write in this class uses its first row.
		/// </summary>
		private DataTable pDT = null;
		/// <summary>
		/// Refilled with every column name from sp_columns, in the order returned, each time
		/// SetupTable builds the schema.
		/// </summary>
		internal StringCollection scFields = new StringCollection();
		internal StringCollection scCurrentDateFields = new StringCollection();
		internal StringCollection scCurrentUTCDateFields = new StringCollection();
		internal StringCollection scCurrentDateOnlyFields = new StringCollection();

		#endregion Vars		
		#region Constructors

		/// <summary>
		/// Adding itself to the container lets the form's container dispose this component along
		/// with the others.
		/// </summary>
		public DataBinding(System.ComponentModel.IContainer container) {
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			InitializeComponent();
		}

		public DataBinding() {
			InitializeComponent();
		}
		
		#endregion Constructors
		#region Private Methods
		
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		
		#region Component Designer generated code
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
		}
		#endregion
		
		#endregion Private Methods
		#region Extender Provider
		
		/// <summary>
		/// Returns true for any Control unless it is also a DataBinding or a Container, so almost
		/// every control on the form gets the two extra properties.
		/// </summary>
		public bool CanExtend(object target)	{
			if(target is System.Windows.Forms.Control && !(target is Caltanex.DataBinding) && !(target is System.ComponentModel.Container))
				return true;
			else
				return false;
		}
		
		#region DataField
		[System.ComponentModel.ExtenderProvidedPropertyAttribute]
		[System.ComponentModel.DefaultValueAttribute("")]
		[System.ComponentModel.CategoryAttribute("Data")]
		[System.ComponentModel.TypeConverterAttribute(typeof(Caltanex.DataBinderExtenderFieldList))]
		[System.ComponentModel.DescriptionAttribute("Get/Sets the data field in the database that will be used to set the control")]
		public string GetDataField(System.Windows.Forms.Control control) {
			if(htControls[control] == null)
				return String.Empty;
			else {
				string result = ((ControlInformation)htControls[control]).DataField;
				if(result == null)
					result = String.Empty;
				return result;
			}
		}
		/// <summary>
		/// A null value is stored as an empty string. An entry is created on first use and is kept
		/// even when the value is set back to empty.
		/// </summary>
		public void SetDataField(System.Windows.Forms.Control control, string value) {
			if(value == null)
				value = String.Empty;
			if(!htControls.Contains(control))
				htControls[control] = new ControlInformation(control);
			((ControlInformation)htControls[control]).DataField = value;
		}
		#endregion
		#region ControlProperty
		[System.ComponentModel.ExtenderProvidedPropertyAttribute]
		[System.ComponentModel.DefaultValueAttribute("")]
		[System.ComponentModel.CategoryAttribute("Data")]
		[System.ComponentModel.TypeConverterAttribute(typeof(Caltanex.PropertyLister))]
		[System.ComponentModel.DescriptionAttribute("Get/Sets the control property that the database will be bound to.")]
		public string GetControlProperty(System.Windows.Forms.Control control) {
			if(htControls[control] == null)
				return String.Empty;
			else {
				string result = ((ControlInformation)htControls[control]).ControlProperty;
				if(result == null)
					result = String.Empty;
				return result;
			}
		}
		/// <summary>
		/// Same pattern as SetDataField. The name given here must be a public property of the
		/// control's type, since the binding code finds it with GetProperty.
		/// </summary>
		public void SetControlProperty(System.Windows.Forms.Control control, string value) {
			if(value == null)
				value = String.Empty;
			if(!htControls.Contains(control))
				htControls[control] = new ControlInformation(control);
			((ControlInformation)htControls[control]).ControlProperty = value;
		}
		#endregion ControlProperty
		
		#endregion Extender Provider
		#region Component Properties
		
		/// <summary>
		/// Assigning the same instance again does nothing. Otherwise SetupTable runs once Table and
		/// IDField are also set, though it only builds the schema when the connection is open or in
		/// design mode.
		/// </summary>
		public SqlConnection Connection {
			get {
				return pCon;
			}
			set {
				if(pCon == value)
					return;
				pCon = value;
				if(pTable != null && pTable != String.Empty && pIDField != null && pIDField != String.Empty)
					SetupTable();
			}
		}
		[System.ComponentModel.DescriptionAttribute("Sets the current ID that will be used to load in data to the controls.")]
		[System.ComponentModel.BrowsableAttribute(false)]
		public object ID {
			get 
			{
				return pID;
			}
			set
			{
				// Equal values return before the checks, so reassigning the same ID never throws
				// even without a connection.
				if(Common.CompareValues(pID, value))
					return;
				if(pCon == null)
					throw new Exception("You must have a valid connection assigned to this Data Binder before you can continue.");
				if(pTable == null || pTable == String.Empty)
					throw new Exception("You must first set the Table property to a valid table in the database before you can set the ID value.");
				pID = value;
				BindControls();
			}
		}
		[System.ComponentModel.DefaultValueAttribute("")]
		[System.ComponentModel.DescriptionAttribute("Gets/Sets the table in the database that the items will be bound to.")]
		[System.ComponentModel.TypeConverterAttribute(typeof(Caltanex.TableLister))]
		public string Table {
			get 
			{
				return pTable;
			}
			set
			{
				if(Common.CompareValues(pTable, value))
					return;
				pTable = value;

				if(pCon != null && pIDField != null && pIDField != String.Empty && pTable != null && pTable != String.Empty)
					SetupTable();
			}
		}
		[System.ComponentModel.DefaultValueAttribute("")]
		[System.ComponentModel.DescriptionAttribute("If set allows the system to handle concurency violations eligantly.")]
		[System.ComponentModel.TypeConverterAttribute(typeof(Caltanex.DataBinderFieldList))]
		public string TimeStampField {
			get 
			{
				return pTimeStamp;
			}
			set
			{
				if(Common.CompareValues(pTimeStamp, value))
					return;
				pTimeStamp = value;

				if(pCon != null && pIDField != null && pIDField != String.Empty && pTable != null && pTable != String.Empty)
					SetupTable();
			}
		}
		[System.ComponentModel.DefaultValueAttribute("ID")]
		[System.ComponentModel.DescriptionAttribute("Gets/Sets the field that will be responsible for the primary key of the database.")]
		[System.ComponentModel.TypeConverterAttribute(typeof(Caltanex.DataBinderFieldList))]
		public string IDField {
			get 
			{
				return pIDField;
			}
			set
			{
				if(Common.CompareValues(pID, value))
					return;
				pIDField = value;
			
				if(pTable != null && pTable != String.Empty && pCon != null && pIDField != null && pIDField != String.Empty)
					SetupTable();
			}
		}
		[System.ComponentModel.DefaultValueAttribute(false)]
		[System.ComponentModel.DescriptionAttribute("Gets/Sets whether the data binder should reload the data from the database on updates/inserts.")]
		public bool Refresh {
			get 
			{
				return pRefresh;
			}
			set
			{
				pRefresh = value;
			}
		}
		[System.ComponentModel.DescriptionAttribute("Gets the status of the row. This is a way to determine if the row is new or not etc.")]
		[System.ComponentModel.BrowsableAttribute(false)]
		public DataRowState RowState {
			get {
				if(pDT != null && pDT.Rows.Count > 0)
					return pDT.Rows[0].RowState;
				else
					return DataRowState.Detached;
			}
		}
		/// <summary>
		/// The getter goes through GetField with the Current version, so an unknown field reads as
		/// DBNull rather than throwing. The setter goes through SetField, so bound controls update
		/// too.
		/// </summary>
		public object this[string FieldName] {
			get 
			{
				return this[FieldName, DataRowVersion.Current];
			}
			set 
			{
				SetField(FieldName, value);
			}
		}
		
		/// <summary>
		/// Read-only; it lets callers ask for the Original value, for example to see what was
		/// loaded before edits.
		/// </summary>
		public object this[string FieldName, DataRowVersion RowVersion] 
		{
			get 
			{
				return GetField(FieldName, RowVersion);				
			}
		}

		#endregion Component Properties
		#region Public Methods
		/// <summary>
		/// Checks to see if the field has been changed without reloading the entire data row. Note that the ID must be set before in order to do this operation.
		/// </summary>
		/// <param name="Field">The field inside the data row that is bound to the control (eg. Name asnd not Text) </param>
		/// <returns>Whether the control has changed and thus needs to be updated</returns>
		public bool HasFieldChanged(string Field) {
			// The field is matched case-insensitively against each control's DataField, and the
			// first control bound to it decides the result. If no control is bound to the field,
			// the method returns false.
			IDictionaryEnumerator enuControls = htControls.GetEnumerator();
			while(enuControls.MoveNext()) {
				System.Windows.Forms.Control boundControl = (Control)enuControls.Key;
				ControlInformation info = (ControlInformation)enuControls.Value;
				if(info.DataField.ToUpper() == Field.ToUpper()) {
					System.Type typ = boundControl.GetType();
					PropertyInfo pr = typ.GetProperty(info.ControlProperty);
					// The control's live property is compared with the Original version of the
					// row, not the Current one. For example, if the row loaded Name "Ann" and the
					// TextBox now shows "Anna", this returns true even before Update copies the
					// text into the row.
					return !Common.CompareValues(pr.GetValue(boundControl, null), pDT.Rows[0][Field, DataRowVersion.Original]);
				}
			}
			return false;
		}
		
		public object GetField(string Field) {
			return GetField(Field, DataRowVersion.Current);
		}
		/// <summary>
		/// Throws when no row is loaded. Any failure while reading, such as an unknown column or
		/// asking for Original on a row that AddNew has just added, returns DBNull instead.
		/// </summary>
		public object GetField(string Field, DataRowVersion RowVersion) {
			if(pDT == null || pDT.Rows.Count == 0)
				throw new Exception("You must first set the ID value or add a new item before you can get a value.");
			try {
				return pDT.Rows[0][Field, RowVersion];
			}
			catch {
				return System.DBNull.Value;
			}
		}
		public void SetField(FieldValuePair FieldValuePair) {
			SetField(FieldValuePair.Field, FieldValuePair.Value);
		}
		/// <summary>
		/// Throws when no row is loaded. The row is written, and bound controls refreshed, only
		/// when Common.CompareValues finds the new value differs from the current one, so setting
		/// an equal value leaves RowState unchanged.
		/// </summary>
		public void SetField(string Field, object Value) {
			if(pDT == null || pDT.Rows.Count == 0)
				throw new Exception("You must first set the ID value or add a new item before you can set a value.");
			if(!Common.CompareValues(pDT.Rows[0][Field], Value)) {
				pDT.Rows[0][Field] = Value;
				// Every control whose DataField matches the field, ignoring case, gets the new
				// value converted to its property type.
				IDictionaryEnumerator enuControls = htControls.GetEnumerator();
				while(enuControls.MoveNext()) {
					System.Windows.Forms.Control boundControl = (Control)enuControls.Key;
					ControlInformation info = (ControlInformation)enuControls.Value;
					if(info.DataField.ToUpper() == Field.ToUpper()) {
						System.Type typ = boundControl.GetType();
						PropertyInfo pr = typ.GetProperty(info.ControlProperty);
						try {
							if(info.DataField != null && info.DataField != String.Empty && info.ControlProperty != null && info.ControlProperty != String.Empty) {
								// String, int, decimal and bool properties are converted through
								// the Common.Return* helpers. Guid is cast directly, and any other
								// type is assigned as is.
								if(pr.PropertyType == typeof(System.String))
									pr.SetValue(boundControl, Common.ReturnString(Value), null);
								else if(pr.PropertyType == typeof(System.Int32))
									pr.SetValue(boundControl, Common.ReturnInt(Value), null);
								else if(pr.PropertyType == typeof(System.Decimal))
									pr.SetValue(boundControl, Common.ReturnDecimal(Value), null);
								else if(pr.PropertyType == typeof(System.Guid))
									pr.SetValue(boundControl, (System.Guid)Value, null);
								else if(pr.PropertyType == typeof(System.Boolean))
									pr.SetValue(boundControl,Common.ReturnBool(Value),null);
								else 
									pr.SetValue(boundControl, Value, null);
							}
						}
						catch(Exception err) {
							// A failed conversion or assignment is only written to the console.
							// The row keeps the new value and the remaining controls are still
							// updated.
							Console.WriteLine("There was an error filling in the data. \n" + boundControl.Name + "\n" + info.DataField + "\n" + pr.PropertyType.ToString() + "\n" + err.Message);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Reloads the row by the current ID, discarding local edits. This is the way to refresh,
		/// because the ID setter ignores an equal value. The checks mirror the ID setter, plus a
		/// null or DBNull ID check.
		/// </summary>
		public void GetChanges() {
			if(pID == null || pID == System.DBNull.Value)
				throw new Exception("You must first set the ID of the item before you can refresh the changes.");
			if(pCon == null)
				throw new Exception("You must have a valid connection assigned to this Data Binder before you can continue.");
			if(pTable == null || pTable == String.Empty)
				throw new Exception("You must first set the Table property to a valid table in the database before you can set the ID value.");
			BindControls();
		}
		
		/// <summary>
		/// Returns true whenever the method finishes without throwing, including when nothing
		/// needed saving or the row turned out to be deleted. Failures surface as exceptions.
		/// </summary>
		public bool Update() {
			if(pDT == null || pDT.Rows.Count == 0)
				throw new Exception("You must have a current row loaded using the ID property before you can update.");
			// Broken, Connecting, Executing and Fetching are refused. Open and Closed reach the
			// default branch, and a Closed connection is opened further down.
			switch(pCon.State) {
				case ConnectionState.Broken:
					throw new DataException("The connection has been broken. As a result the update cannot proceed.");
				case ConnectionState.Connecting:
					throw new DataException("The connection has not completed connecting. As a result the update cannot proceed.");
				case ConnectionState.Executing:
				case ConnectionState.Fetching:
					throw new DataException("The connection has not completed connecting. As a result the update cannot proceed.");
				default:
					// The control values are copied into the row first, so whatever the user typed
					// since the load becomes the row's Current version.
					DataRow currow = pDT.Rows[0];
					IDictionaryEnumerator enuControls = htControls.GetEnumerator();
					while(enuControls.MoveNext()) {
						Control boundControl = (Control)enuControls.Key;
						ControlInformation info = (ControlInformation)enuControls.Value;
						if(info.DataField != null && info.DataField != String.Empty && info.ControlProperty != null && info.ControlProperty != String.Empty) {
							System.Type typ = boundControl.GetType();
							PropertyInfo pr = typ.GetProperty(info.ControlProperty);
							// Image properties are always written back as JPEG bytes, even if
							// unchanged; the image stays with the control, which still shows it.
							// A control showing no image writes NULL.
							if(pr.PropertyType == typeof(Image)) {
								Image img = (Image)pr.GetValue(boundControl, null);
								if(img == null)
									currow[info.DataField] = System.DBNull.Value;
								else {
									MemoryStream imageStream = new MemoryStream();
									img.Save(imageStream, ImageFormat.Jpeg);
									byte[] ByteData = imageStream.ToArray();
									currow[info.DataField] = ByteData;
									imageStream.Close();
								}
							}
							else if(!Common.CompareValues(pr.GetValue(boundControl, null), currow[info.DataField]))
								currow[info.DataField] = pr.GetValue(boundControl, null);
						}
					}
					// A row with no changes needs no database work.
					if(currow.RowState == DataRowState.Unchanged)
						return true;
					else {
						try {
							// A connection that was closed is opened here and left open
							// afterwards. An open failure becomes a DataException with the
							// original error discarded.
							if(pCon.State == ConnectionState.Closed)
								pCon.Open();
						}
						catch {
							throw new DataException("The connection was closed when the update function was called and it could not be automatically opened.");
						}
						SqlCommand cmd = new SqlCommand();
						cmd.Connection = pCon;
						StringBuilder sb = new StringBuilder();
						// A row added by AddNew takes the INSERT path; any other changed row takes
						// the UPDATE path.
						if(pDT.Rows[0].RowState == DataRowState.Added) {
							StringBuilder valueList = new StringBuilder();
							foreach(DataColumn col in pDT.Columns) {
								// The key and timestamp columns stay out of the column list. The
								// key is added separately as @__ID.
								if(col.ColumnName != pIDField && col.ColumnName != pTimeStamp) {
									// A column is sent when it differs from its column default,
									// or, with no default, when it is not DBNull. Columns still at
									// their defaults are left to the database. For example, a NOT
									// NULL int that SetupTable gave a default of 0 is omitted
									// while it is still 0.
									if((col.DefaultValue != System.DBNull.Value && !Common.CompareValues(currow[col], col.DefaultValue)) || (col.DefaultValue == System.DBNull.Value && !(currow[col] == System.DBNull.Value))) {
										if(sb.Length == 0) {
											// DEFAULT, TO and FROM are T-SQL reserved words, so
											// these three column names are bracketed. All other
											// names are written as they are.
											if (col.ColumnName.ToUpper() == "DEFAULT" || col.ColumnName.ToUpper() == "TO" || col.ColumnName.ToUpper() == "FROM")
												sb.Append("[" + col.ColumnName + "]");
											else
												sb.Append(col.ColumnName);
											// Each value goes in as a parameter named after its
											// column, so the two lists stay in the same order.
											valueList.Append("@" + col.ColumnName);
										}
										else {
											if (col.ColumnName.ToUpper() == "DEFAULT" || col.ColumnName.ToUpper() == "TO" || col.ColumnName.ToUpper() == "FROM")
												sb.Append(", [" + col.ColumnName + "]");
											else
												sb.Append(", " + col.ColumnName);
											valueList.Append(", @" + col.ColumnName);
										}
										cmd.Parameters.Add("@" + col.ColumnName, currow[col]);
									}
								}
							}
							// If every column is still at its default, the method returns true
							// without sending an INSERT.
							if(sb.ToString() == String.Empty)
								return true;
							else if(currow.RowState == DataRowState.Unchanged)
								return true;
							else {
								// For table Person with key ID and only Name set, this gives
								// "INSERT INTO Person (ID, Name) VALUES (@__ID, @Name)". The key
								// is always sent, using the value the row holds.
								cmd.CommandText = "INSERT INTO " + pTable + " (" + pIDField + ", " + sb.ToString() + ") VALUES (@__ID, " + valueList.ToString() + ")";
								cmd.Parameters.Add("@__ID", currow[pIDField]);
								try {
									cmd.ExecuteNonQuery();
									// The reload uses pID, which AddNew set to the new row's key,
									// so it fetches the row that was just inserted.
									if(pRefresh)
										BindControls();
									pDT.AcceptChanges();
									return true;
								}
								catch(Exception err) {
									// The SQL error text is appended, but the original exception
									// is not kept as the inner exception.
									throw new Exception("There was an error inserting the row. Check that all non-nullable columns have been correctly set. " + err.Message);
								}
							}
						}
						else {
							// Only columns whose Original and Current values differ are sent,
							// again leaving out the key and the timestamp.
							foreach(DataColumn col in pDT.Columns) {
								if(col.ColumnName != pIDField && col.ColumnName != pTimeStamp && !Common.CompareValues(currow[col, DataRowVersion.Original], currow[col, DataRowVersion.Current])) {
									// A null value is written as a literal NULL with no parameter;
									// any other value is written as @column. The same
									// reserved-word bracketing as the insert applies.
									if(sb.Length == 0)
										if(currow[col] == System.DBNull.Value || currow[col] == null)
											if (col.ColumnName.ToUpper() == "DEFAULT" || col.ColumnName.ToUpper() == "TO" || col.ColumnName.ToUpper() == "FROM")
												sb.Append("[" + col.ColumnName + "] = NULL");
											else
												sb.Append(col.ColumnName + " = NULL");
										else
											if (col.ColumnName.ToUpper() == "DEFAULT" || col.ColumnName.ToUpper() == "TO" || col.ColumnName.ToUpper() == "FROM")
												sb.Append("[" + col.ColumnName + "] = @" + col.ColumnName);
											else
												sb.Append(col.ColumnName + " = @" + col.ColumnName);
									else
										if(currow[col] == System.DBNull.Value || currow[col] == null)
											if (col.ColumnName.ToUpper() == "DEFAULT" || col.ColumnName.ToUpper() == "TO" || col.ColumnName.ToUpper() == "FROM")
												sb.Append(", [" + col.ColumnName + "] = NULL");
											else
												sb.Append(", " + col.ColumnName + " = NULL");
										else
											if (col.ColumnName.ToUpper() == "DEFAULT" || col.ColumnName.ToUpper() == "TO" || col.ColumnName.ToUpper() == "FROM")
												sb.Append(", [" + col.ColumnName + "] = @" + col.ColumnName);
											else
												sb.Append(", " + col.ColumnName + " = @" + col.ColumnName);
									// Parameters are added only for non-null values, which matches
									// the literal NULLs written above.
									if(currow[col] != System.DBNull.Value && currow[col] != null)
										cmd.Parameters.Add("@" + col.ColumnName, currow[col]);
								}
							}

							if(sb.ToString() == String.Empty)
								return true;
							else if(currow.RowState == DataRowState.Unchanged)
								return true;
							else {
								// With no timestamp column the statement matches on the key alone,
								// so the last writer wins.
								if(pTimeStamp == null || pTimeStamp == String.Empty)
									cmd.CommandText = "UPDATE " + pTable + " SET " + sb.ToString() + " WHERE " + pIDField + " = @__ID";
								else {
									// A DateTime timestamp is set to GETUTCDATE() by the server,
									// and the WHERE clause requires the stored value to equal the
									// one loaded. If a ModifiedByID column exists, the update also
									// matches when the stored ModifiedByID equals this row's
									// value.
									if(pDT.Columns[pTimeStamp].DataType == typeof(DateTime))
										if (currow.Table.Columns.Contains("ModifiedByID")) {
											cmd.CommandText = "UPDATE " + pTable + " SET " + pTimeStamp + " = GETUTCDATE(), " + sb.ToString() + " WHERE " + pIDField + " = @__ID AND (" + pTimeStamp + " = @" + pTimeStamp + " OR ModifiedByID = @__ModifiedByID)";
											cmd.Parameters.Add("@__ModifiedByID", currow["ModifiedByID"]);
										}
										else
											cmd.CommandText = "UPDATE " + pTable + " SET " + pTimeStamp + " = GETUTCDATE(), " + sb.ToString() + " WHERE " + pIDField + " = @__ID AND " + pTimeStamp + " = @" + pTimeStamp + "";
									else 
										cmd.CommandText = "UPDATE " + pTable + " SET " + sb.ToString() + " WHERE " + pIDField + " = @__ID AND " + pTimeStamp + " = @" + pTimeStamp + "";
									// The timestamp parameter carries the Original value, the one
									// read at load time, not any local edit.
									cmd.Parameters.Add("@" + pTimeStamp, currow[pTimeStamp, DataRowVersion.Original]);
								}
								// The key parameter comes from pID rather than the row's key
								// column.
								cmd.Parameters.Add("@__ID", pID);
								try {
									// Zero affected rows means either the key no longer exists or
									// the timestamp or ModifiedByID check failed; the COUNT query
									// below tells the two apart.
									if(cmd.ExecuteNonQuery() > 0) {
										if(pRefresh)
											BindControls();
										pDT.AcceptChanges();
										return true;
									}
									else {
										// The key is embedded as a quoted literal with single
										// quotes doubled, so pID 42 becomes WHERE ID = '42'. On
										// the deleted path the method returns without
										// AcceptChanges, so the row stays Modified.
										if(Convert.ToInt32(Common.ReturnValue("SELECT COUNT(*) FROM " + pTable + " WHERE " + pIDField + " = '" + pID.ToString().Replace("'", "''") + "'", pCon)) <= 0) {
											System.Windows.Forms.MessageBox.Show("This item has been deleted since you started to view it. As a result, your changes will be lost.");
											return true;
										}
										else {
											// The builder, command text and parameters are cleared
											// so the same command can be reused for the merge
											// update.
											sb.Length = 0;
											cmd.CommandText = String.Empty;
											cmd.Parameters.Clear();
											bool HasConflict = false;
											frmConflictResolver Resolve = new frmConflictResolver();
											// The current database row is read here, and a row
											// with this key was found by the count just above.
											DataRow dbvalue = Common.ReturnDataTable("SELECT * FROM " + pTable + " WHERE " + pIDField + " = '" + pID.ToString().Replace("'", "''") + "'", pCon).Rows[0];
											foreach(DataColumn col in dbvalue.Table.Columns) {
												// Only columns edited locally are considered. A
												// column is a conflict when the database value also
												// moved away from what was loaded and another
												// ModifiedByID (or, without that column, anyone) made
												// that change. Otherwise the local value is written
												// without asking.
												if(!Common.CompareValues(currow[col.ColumnName, DataRowVersion.Original], currow[col.ColumnName]) && col.ColumnName != pTimeStamp && col.ColumnName != pIDField) {
													if(!Common.CompareValues(dbvalue[col], currow[col.ColumnName, DataRowVersion.Original]) && (!dbvalue.Table.Columns.Contains("ModifiedByID") || !dbvalue["ModifiedByID"].Equals(currow["ModifiedByID"]))) {
														HasConflict = true;
														// Arguments are the column name, the loaded value,
														// the local value and the database value, in that
														// order.
														Resolve.AddConflict(col.ColumnName, currow[col.ColumnName, DataRowVersion.Original], currow[col.ColumnName], dbvalue[col]);
													}
													else {
														// Changes that do not conflict are collected into a
														// second UPDATE.
														if(sb.Length == 0)
															sb.Append(col.ColumnName + " = @" + col.ColumnName);
														else
															sb.Append(", " + col.ColumnName + " = @" + col.ColumnName);
														cmd.Parameters.Add("@" + col.ColumnName, currow[col.ColumnName]);
													}
												}
											}
											// This statement matches on the key only, with no
											// timestamp check. It runs before the dialog, so these
											// changes are saved even if the dialog is cancelled.
											if(sb.ToString() != String.Empty) {
												if(pTimeStamp == null || pTimeStamp == String.Empty)
													cmd.CommandText = "UPDATE " + pTable + " SET " + sb.ToString() + " WHERE " + pIDField + " = @__ID";
												else {
													if(pDT.Columns[pTimeStamp].DataType == typeof(DateTime))
														cmd.CommandText = "UPDATE " + pTable + " SET " + pTimeStamp + " = GETUTCDATE(), " + sb.ToString() + " WHERE " + pIDField + " = @__ID";
													else 
														cmd.CommandText = "UPDATE " + pTable + " SET " + sb.ToString() + " WHERE " + pIDField + " = @__ID";
												}
												cmd.Parameters.Add("@__ID", pID);
												cmd.ExecuteNonQuery();
											}
											// The dialog opens only when there was at least one
											// conflict. On OK, each result row with AcceptYours
											// true writes the local value over the database value;
											// other fields keep the database value. Cancel writes
											// nothing more.
											if(HasConflict && Resolve.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
												DataTable resolution = Resolve.GetResults();
												sb.Length = 0;
												cmd.CommandText = String.Empty;
												cmd.Parameters.Clear();
												foreach(DataRow row in resolution.Rows)
													if(Common.ReturnBool(row["AcceptYours"])) {
														if(sb.Length == 0)
															sb.Append(row["FieldName"].ToString() + " = @" + row["FieldName"].ToString());
														else
															sb.Append(", " + row["FieldName"].ToString() + " = @" + row["FieldName"].ToString());
														cmd.Parameters.Add("@" + row["FieldName"].ToString(), currow[row["FieldName"].ToString()]);
													}
												// If no result row chose the local value, no third
												// UPDATE is sent.
												if(sb.Length != 0) {
													if(pTimeStamp == null || pTimeStamp == String.Empty)
														cmd.CommandText = "UPDATE " + pTable + " SET " + sb.ToString() + " WHERE " + pIDField + " = @__ID";
													else {
														if(pDT.Columns[pTimeStamp].DataType == typeof(DateTime))
															cmd.CommandText = "UPDATE " + pTable + " SET " + pTimeStamp + " = GETUTCDATE(), " + sb.ToString() + " WHERE " + pIDField + " = @__ID";
														else 
															cmd.CommandText = "UPDATE " + pTable + " SET " + sb.ToString() + " WHERE " + pIDField + " = @__ID";
													}
													cmd.Parameters.Add("@__ID", pID);
													cmd.ExecuteNonQuery();
												}
											}
											// Without Refresh, AcceptChanges keeps the local
											// values in memory and in the controls, even for
											// fields where the database value was kept.
											if(pRefresh)
												BindControls();
											pDT.AcceptChanges();
											return true;
										}
									}
								}
								catch(System.Data.DBConcurrencyException err) {
									// A DBConcurrencyException whose message mentions
									// DeleteCommand is treated as a deleted record: the user is
									// told and the method returns true. Any other such exception
									// is rethrown.
									if(err.Message.IndexOf("DeleteCommand") > -1) { 
										System.Windows.Forms.MessageBox.Show("The record that you're working on has been deleted by another user. You'll have to recreate it if you still want the record to exist.");
										return true;
									}
									else {
										System.Console.WriteLine("Concurrency Violation thrown... wow!");
										throw err;
									}
								}
								catch(System.Data.SqlClient.SqlException err) {
									// A SqlException whose text starts with "This row has been
									// removed", ignoring case, is handled the same way as a
									// deleted record.
									if(err.Message.ToUpper().StartsWith("This row has been removed".ToUpper())) {
										System.Windows.Forms.MessageBox.Show("The record that you're working on has been deleted by another uer. You'll have to recreate it if you still want the record to exist.");
										return true;
									}
									else
										throw err;
								}
							}
						}
					}
			}
		}

		/// <summary>
		/// Returns false when no schema has been built and throws when no row is loaded. The DELETE
		/// matches the key as a quoted literal, as in Update. The cached row and pID are left as
		/// they were.
		/// </summary>
		public bool Delete() {
			if(pDT == null)
				return false;
			if(pDT.Rows.Count == 0)
				throw new Exception("You must have a current row loaded using the ID property before you can delete.");
			try {
				int result = Common.ExecuteCmd("DELETE FROM " + pTable + " WHERE " + pIDField + " = '" + pID.ToString().Replace("'", "''") + "'", pCon);
				// False means no row was deleted: none with this ID was found, or the statement failed.
				if (result > 0) 
					return true;
			    else
					return false;
			}
			catch {
				// Any failure, including a SQL error, returns false rather than throwing.
				return false;
			}
		}
		
		public bool AddNew() {
			// Passing an empty array means only column defaults and a generated Guid key fill the
			// new row.
			return AddNew(new FieldValuePair[0]);
		}

		public bool AddNew(FieldValuePair[] DefaultValues) {
			// The schema may need building first when AddNew is called before any load.
			if(pDT == null)
				SetupTable();
			try {
				// Clearing drops the loaded row and any unsaved edits to it.
				pDT.Clear();
				// NewRow starts each column at the default SetupTable gave it, or DBNull when it
				// has none.
				DataRow cur = pDT.NewRow();
				// Only a Guid key gets a fresh value here; other key types keep whatever NewRow
				// supplied.
				if(pDT.Columns[pIDField].DataType == typeof(System.Guid))
					cur[pIDField] = System.Guid.NewGuid();
				// Caller values override the column defaults. An unknown field name throws and is
				// rewrapped below with the original as the inner exception.
				foreach(FieldValuePair pair in DefaultValues)
					cur[pair.Field] = pair.Value;
				// After Rows.Add the row state is Added, which sends the next Update down the
				// INSERT path.
				pDT.Rows.Add(cur);

				IDictionaryEnumerator enuControls = htControls.GetEnumerator();
				while(enuControls.MoveNext()) {
					Control boundControl = (Control)enuControls.Key;
					ControlInformation info = (ControlInformation)enuControls.Value;
					// The controls are filled as in BindControls, so the form shows the defaults.
					// A DBNull image clears the control's image.
					if(info.DataField != null && info.DataField != String.Empty) {
						System.Type typ = boundControl.GetType();
						PropertyInfo pr = typ.GetProperty(info.ControlProperty);
						try {
							if(info.DataField != null && info.DataField != String.Empty && info.ControlProperty != null && info.ControlProperty != String.Empty) {
								if(pr.PropertyType == typeof(System.String))
									pr.SetValue(boundControl, Common.ReturnString(cur[info.DataField]), null);
								else if(pr.PropertyType == typeof(System.Int32))
									pr.SetValue(boundControl, Common.ReturnInt(cur[info.DataField]), null);
								else if(pr.PropertyType == typeof(System.Decimal))
									pr.SetValue(boundControl, Common.ReturnDecimal(cur[info.DataField]), null);
								else if(pr.PropertyType == typeof(System.Guid))
									pr.SetValue(boundControl, (System.Guid)cur[info.DataField], null);
								else if(pr.PropertyType == typeof(System.Boolean))
									pr.SetValue(boundControl,Common.ReturnBool(cur[info.DataField]),null);
								else if(pr.PropertyType == typeof(System.Drawing.Image) && cur[info.DataField] == System.DBNull.Value)
									pr.SetValue(boundControl, null, null);
								else 
									pr.SetValue(boundControl, cur[info.DataField], null);
							}
						}
						catch(Exception err) {
							Console.WriteLine("There was an error filling in the data. \n" + boundControl.Name + "\n" + info.DataField + "\n" + pr.PropertyType.ToString() + "\n" + err.Message);
						}
					}
				}
				// pID is set directly rather than through the ID setter, so no load happens.
				// Update, Delete and GetChanges then use this key.
				pID = cur[pIDField];
				return true;
			}
			catch(Exception err) {
				throw new Exception("There was an error creating the new row. Please check all passed values and try again.\r\n" + err.Message,err);
			}
		}
		
		#endregion Public Methods
		#region Private Methods
		
		/// <summary>
		/// Runs only when the connection is open or in design mode; otherwise pDT stays null and
		/// the callers check for that. Once the table is built, later calls return at once.
		/// </summary>
		private void SetupTable() {
			if(pCon.State == ConnectionState.Open || DesignMode) {
				if(pDT != null)
					return;
				// sp_columns returns one row per column with COLUMN_NAME, TYPE_NAME, NULLABLE and
				// COLUMN_DEF, which the loop below reads. The table name is placed inside the
				// quoted argument.
				SqlDataAdapter infoda = new SqlDataAdapter("sp_columns @table_name='" + pTable + "'", pCon);
				DataTable infotb = new DataTable();
				infoda.Fill(infotb);
				pDT = new DataTable(pTable);
				scCurrentDateFields.Clear();
				scCurrentUTCDateFields.Clear();
				scCurrentDateOnlyFields.Clear();
				scFields.Clear();
				// Each SQL type is mapped to a CLR column type. A NOT NULL column with no server
				// default (empty COLUMN_DEF) gets a local default so new rows are not null; for
				// example, a NOT NULL bit with no default starts as false. Nullable or
				// server-defaulted columns start as DBNull and are left out of inserts unless set.
				foreach (DataRow row in infotb.Rows) {
					scFields.Add(row["COLUMN_NAME"].ToString());
					switch(row["TYPE_NAME"].ToString().ToLower()) {
						case "uniqueidentifier":
							pDT.Columns.Add(row["COLUMN_NAME"].ToString(), typeof(System.Guid));
							// A non-nullable uniqueidentifier other than the key gets a Guid
							// default created while the schema is built.
							if(!Convert.ToBoolean(row["NULLABLE"]) && row["COLUMN_NAME"].ToString() != pIDField)
								pDT.Columns[row["COLUMN_NAME"].ToString()].DefaultValue = System.Guid.NewGuid();
							break;
						case "bigint":
							pDT.Columns.Add(row["COLUMN_NAME"].ToString(), typeof(System.Int64));
							if(!Convert.ToBoolean(row["NULLABLE"]) && Convert.ToString(row["COLUMN_DEF"]) == String.Empty)
								pDT.Columns[row["COLUMN_NAME"].ToString()].DefaultValue = 0;
							break;
						case "binary":
						case "image":
						case "varbinary":
						// Binary, image, varbinary and timestamp columns are all held as byte
						// arrays and get no local default.
						case "timestamp":
							pDT.Columns.Add(row["COLUMN_NAME"].ToString(), typeof(System.Byte[]));
							break;
						case "bit":
							pDT.Columns.Add(row["COLUMN_NAME"].ToString(), typeof(System.Boolean));
							if(!Convert.ToBoolean(row["NULLABLE"]) && Convert.ToString(row["COLUMN_DEF"]) == String.Empty)
								pDT.Columns[row["COLUMN_NAME"].ToString()].DefaultValue = false;
							break;
						case "datetime":
						case "smalldatetime":
							pDT.Columns.Add(row["COLUMN_NAME"].ToString(), typeof(System.DateTime));
							if(!Convert.ToBoolean(row["NULLABLE"]) && Convert.ToString(row["COLUMN_DEF"]) == String.Empty)
								pDT.Columns[row["COLUMN_NAME"].ToString()].DefaultValue = DateTime.Now;
							break;
						case "decimal":
						case "numeric":
							pDT.Columns.Add(row["COLUMN_NAME"].ToString(), typeof(System.Decimal));
							if(!Convert.ToBoolean(row["NULLABLE"]) && Convert.ToString(row["COLUMN_DEF"]) == String.Empty)
								pDT.Columns[row["COLUMN_NAME"].ToString()].DefaultValue = 0;
							break;
						case "int":
							pDT.Columns.Add(row["COLUMN_NAME"].ToString(), typeof(System.Int32));
							if(!Convert.ToBoolean(row["NULLABLE"]) && Convert.ToString(row["COLUMN_DEF"]) == String.Empty)
								pDT.Columns[row["COLUMN_NAME"].ToString()].DefaultValue = 0;
							break;
						case "tinyint":
							pDT.Columns.Add(row["COLUMN_NAME"].ToString(), typeof(System.Byte));
							if(!Convert.ToBoolean(row["NULLABLE"]) && Convert.ToString(row["COLUMN_DEF"]) == String.Empty)
								pDT.Columns[row["COLUMN_NAME"].ToString()].DefaultValue = 0;
							break;
						case "smallint":
							pDT.Columns.Add(row["COLUMN_NAME"].ToString(), typeof(System.Int16));
							if(!Convert.ToBoolean(row["NULLABLE"]) && Convert.ToString(row["COLUMN_DEF"]) == String.Empty)
								pDT.Columns[row["COLUMN_NAME"].ToString()].DefaultValue = 0;
							break;
						case "money":
						case "float":
							pDT.Columns.Add(row["COLUMN_NAME"].ToString(), typeof(System.Double));
							if(!Convert.ToBoolean(row["NULLABLE"]) && Convert.ToString(row["COLUMN_DEF"]) == String.Empty)
								pDT.Columns[row["COLUMN_NAME"].ToString()].DefaultValue = 0d;
							break;
						case "smallmoney":
						case "real":
							pDT.Columns.Add(row["COLUMN_NAME"].ToString(), typeof(System.Single));
							if(!Convert.ToBoolean(row["NULLABLE"]) && Convert.ToString(row["COLUMN_DEF"]) == String.Empty)
								pDT.Columns[row["COLUMN_NAME"].ToString()].DefaultValue = 0d;
							break;
						case "nchar":
						case "ntext":
						case "nvarchar":
						case "text":
						case "char":
						case "varchar":
							pDT.Columns.Add(row["COLUMN_NAME"].ToString(), typeof(System.String));
							if(!Convert.ToBoolean(row["NULLABLE"]) && Convert.ToString(row["COLUMN_DEF"]) == String.Empty)
								pDT.Columns[row["COLUMN_NAME"].ToString()].DefaultValue = String.Empty;
							break;
						// Any type not listed above gets an Object column with no default.
						default:
							pDT.Columns.Add(row["COLUMN_NAME"].ToString(), typeof(System.Object));
							break;
					}
					// The key column is matched ignoring case and becomes the DataTable primary
					// key, so each load keys the row on it.
					if(row["COLUMN_NAME"].ToString().ToUpper() == pIDField.ToUpper()) {
						pDT.PrimaryKey = new DataColumn[] {pDT.Columns[row["COLUMN_NAME"].ToString()]};
						switch(pDT.Columns[row["COLUMN_NAME"].ToString()].DataType.Name) {
							case "int":
							case "long":
								pDT.Columns[row["COLUMN_NAME"].ToString()].AutoIncrement = true;
								pDT.Columns[row["COLUMN_NAME"].ToString()].AutoIncrementStep = 1;
								break;
							default: 
								break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Does nothing when no ID is set, and also returns when SetupTable still could not build
		/// the schema.
		/// </summary>
		private void BindControls() {
			if(pID == null)
				return;
			else {
				if(pDT == null)
					SetupTable();
				if(pDT == null)
					return;
			}
			// Clearing before the fill leaves at most the one row for this key.
			pDT.Clear();
			// Because the adapter gets the connection string rather than pCon, it uses its own
			// connection, which Fill opens and closes; pCon does not have to be open here.
			pDA = new SqlDataAdapter("SELECT * FROM " + pTable + " WHERE " + pIDField + " = @__ID", pCon.ConnectionString);
			pDA.SelectCommand.Parameters.Add("@__ID", pID);
			try {
				pDA.Fill(pDT);
			}
			catch(Exception err) {
				// pID is reset before rethrowing, so ID reads null after a failed load and no row
				// stays loaded.
				pID = null;
				throw new Exception("The data could not be filled. " + err.Message);
			}
			// With no matching row pID becomes null and the controls keep whatever they showed
			// before.
			if(pDT.Rows.Count == 0)
				pID = null;
			else {
				DataRow cur = pDT.Rows[0];
				IDictionaryEnumerator enuControls = htControls.GetEnumerator();
				while(enuControls.MoveNext()) {
					Control boundControl = (Control)enuControls.Key;
					ControlInformation info = (ControlInformation)enuControls.Value;
					System.Type typ = boundControl.GetType();
					// The property is looked up by the name stored in ControlProperty on the
					// control's runtime type.
					PropertyInfo pr = typ.GetProperty(info.ControlProperty);
					try {
						if(info.DataField != null && info.DataField != String.Empty && info.ControlProperty != null && info.ControlProperty != String.Empty) {
							// Values convert as in SetField. A DBNull in a Guid field fails the
							// cast and is only logged.
							if(pr.PropertyType == typeof(System.String))
								pr.SetValue(boundControl, Common.ReturnString(cur[info.DataField]), null);
							else if(pr.PropertyType == typeof(System.Int32))
								pr.SetValue(boundControl, Common.ReturnInt(cur[info.DataField]), null);
							else if(pr.PropertyType == typeof(System.Decimal))
								pr.SetValue(boundControl, Common.ReturnDecimal(cur[info.DataField]), null);
							else if(pr.PropertyType == typeof(System.Guid))
								pr.SetValue(boundControl, (System.Guid)cur[info.DataField], null);
							else if(pr.PropertyType == typeof(System.Boolean))
								pr.SetValue(boundControl,Common.ReturnBool(cur[info.DataField]),null);
							// A row with no stored image clears the control's image.
							else if(pr.PropertyType == typeof(System.Drawing.Image) && cur[info.DataField] == System.DBNull.Value)
								pr.SetValue(boundControl, null, null);
							else if(pr.PropertyType == typeof(System.Drawing.Image)) {
								// Image columns are decoded from the stored bytes and the control
								// gets a copy that does not need the stream, so the stream can be
								// closed once the image has been set on the control.
								MemoryStream mem = null;
								try {
									mem = new MemoryStream((byte[])cur[info.DataField]);
									using(Image stored = Image.FromStream(mem))
										pr.SetValue(boundControl,new Bitmap(stored),null);
								}
								finally {
									mem.Close();
								}
							}
							else 
								pr.SetValue(boundControl, cur[info.DataField], null);
						}
					}
					catch(Exception err) {
						// Each control's failure is logged separately and the loop carries on with
						// the rest.
						Console.WriteLine("There was an error filling in the data. \n" + boundControl.Name + "\n" + info.DataField + "\n" + pr.PropertyType.ToString() + "\n" + err.Message);
					}
				}
			}
		}
		
		#endregion Private Methods
	}
}
