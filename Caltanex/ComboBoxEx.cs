using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Globalization;
using System.Security.Permissions;
using System.Runtime.InteropServices;



namespace Caltanex
{
	#region Delegates

	/// <summary>		
	/// Delegate for the BeforeDisplayItem event.
	/// </summary>
	public delegate void BeforeDisplayItemEventHandler(object sender, BeforeDisplayItemEventArgs e);

	#endregion

	#region Comboxbox

	#region ComboBoxEx

	/// <summary>
	/// A combo box with auto-complete and limit-to-list support.
	/// </summary>
	[DefaultProperty("Text")]
	[ToolboxBitmap(typeof(ComboBoxEx), "ComboBoxEx.bmp")]
	[DefaultEvent("Click")]
	public class ComboBoxEx : ComboBoxBaseEx
	{
		#region Events

		/// <summary>
		/// Event handler for a change in the Selected Format String
		/// </summary>
		public event EventHandler FormatStringChanged;

		/// <summary>
		/// Event handler for a change in the Selected Index
		/// </summary>
		public event EventHandler SelectedIndexChanged;

		/// <summary>
		/// Event handler for a change in the Selected Item
		/// </summary>
		public event EventHandler SelectedItemChanged;

		#endregion

		#region Private Variables

		/// <summary>
		/// Sent when a mouse click activates the window; WndProc uses it to restore the
		/// auto-complete selection after the click has moved the caret.
		/// </summary>
		private const int WM_MOUSEACTIVATE = 0x0021;

		private Timer tSelect = null;

		private ComboItem pSelectedItem;

		/// <summary>
		/// Value returns this when nothing is selected. DBNull.Value is the default so an empty
		/// control fits data-bound null fields.
		/// </summary>
		private object pNullValue = DBNull.Value;
		private bool pLimitToList = true;
		private bool pAutoComplete = true;
		private ItemsCollection pItems = new ItemsCollection();
		private int pSelectedIndex = -1;
		private ValueDataTypes pDataType = ValueDataTypes.Integer;
		private object pDataSource = null;
		private string pDisplayMember = string.Empty;
		private string pValueMember = string.Empty;

		private int pDisplayItemCount = 8;

		private System.ComponentModel.Container components = null;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the ComboBoxEx class.
		/// </summary>
		public ComboBoxEx()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Items the user adds, removes or changes must re-sync Value and the selection, so the
			// control listens to its own collection.
			pItems.ListChanged += new ListChangedEventHandler(pItems_ListChanged);

			// The delay lets the default click handling place the caret first, so the tick can
			// select from the caret to the end. At 20 ms the selection shows up with no visible
			// lag.
			tSelect = new Timer();
			tSelect.Enabled = false;
			tSelect.Interval = 20;
			tSelect.Tick+=new EventHandler(tSelect_Tick);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
				components.Dispose();

			if(disposing)
				DetachDataSource();

			base.Dispose(disposing);
		}

		/// <summary>
		/// Stops listening to the change events of the current data source.
		/// </summary>
		private void DetachDataSource()
		{
			if(pDataSource is DataView)
				((DataView)pDataSource).ListChanged -= new ListChangedEventHandler(DefaultView_ListChanged);
			else if(pDataSource is DataTable)
				((DataTable)pDataSource).DefaultView.ListChanged -= new ListChangedEventHandler(DefaultView_ListChanged);
			else if(pDataSource is IBindingList)
				((IBindingList)pDataSource).ListChanged -= new ListChangedEventHandler(DefaultView_ListChanged);
		}

		#endregion

		#region Private Methods
		
		/// <summary>
		/// This method is used to configure the dropdown for this control when control is attached to a form
		/// </summary>
		protected override void SetDropDown()
		{			
			// The drop-down form takes this control so it can read Items and write the chosen
			// index back.
			pDropDown = new Forms.frmDropDownList(this);			

			base.SetDropDown();
		}

		/// <summary>
		/// Method used to set the display value of the control to the item selected from the dropdown
		/// </summary>
		protected override void SetValue()
		{
			((Forms.frmDropDownList)pDropDown).SetItem(pSelectedIndex);
		}


		/// <summary>
		/// This method is used to configure the dropdown for this control when it is clicked on
		/// </summary>
		protected override void SetupDropDown()
		{
			int width = 0;
			int height = 0;
            if (pDropDown == null || Parent == null)
                return;
			
			if (DropDownWidth == -1)
				width = base.Width;
			else
				width = DropDownWidth;

			// The list shows at most DisplayItemCount rows, and fewer when there are fewer items.
			// The extra 5 pixels cover the border. For example, 8 rows of 13 pixels give 8 * 13 +
			// 5 = 109.
			if (Items.Count >= DisplayItemCount)
				height = DisplayItemCount * ((Forms.frmDropDownList)pDropDown).lst.ItemHeight + 5;
			else
				height = Items.Count * ((Forms.frmDropDownList)pDropDown).lst.ItemHeight + 5;

			pDropDown.Size = new Size(width, height);

			int horOffset=0;
			int vertOffset = 0;

			// The list is right-aligned with the control only when it would run past the parent's
			// right edge and there is room on the left.
			if(Left + pDropDown.Width > Parent.Width && Right - pDropDown.Width > 0)
				horOffset = Width - pDropDown.Width;
			else
				horOffset=0;

			// The list opens upward only when it would run below the parent and fits above the
			// control. Otherwise it opens directly below.
			if(Bottom  + pDropDown.Height > Parent.Height && Top - pDropDown.Height > 0)
				vertOffset = -pDropDown.Height;
			else
				vertOffset = Height;

			pDropDown.Location = PointToScreen(new Point(horOffset, vertOffset));
		}
		/// <summary>
		/// Method to find the position in the collection of a specific search string
		/// </summary>
		/// <param name="FindText">the value to search for</param>
		/// <param name="Complete">if it's to be an exact search</param>
		/// <returns>an index of the value. -1 if not found</returns>
		private int FindString(string FindText, bool Complete)
		{			
			for(int i = 0; i < pItems.Count; i++)
			{
				ComboItem item = pItems[i];

				if(Complete)
				{
					if(item.Value == FindText)					
						return i;
					
				}
				else
				{
					// A prefix match ignores case, so typing "ab" finds "Abc". The first match in
					// list order wins.
					if(item.Value.ToUpper().StartsWith(FindText.ToUpper()))
						return i;

				}
			}

			return -1;
		}

		/// <summary>
		/// Find the index of a specific Value in the collection of items
		/// </summary>
		/// <param name="Value">the value to find</param>
		/// <returns>the index</returns>
		private int FindValue(object Value)
		{
			for(int i = 0; i < pItems.Count; i++)
			{
				ComboItem item = pItems[i];                 
				
				// The match is by key, not by displayed text. The first matching key wins if keys
				// repeat.
				if(Common.CompareValues(item.Key, Value))				
					return i;				
			}

			return -1;
		}

		#endregion

		#region Protected Methods
		
		/// <summary>
		/// used to capture the windows messages received by this window
		/// 
		/// pass along to the base
		/// and handle for auto-complete
		/// </summary>
		/// <param name="m"></param>
		protected override void WndProc(ref Message m)
		{
			base.WndProc (ref m);

			// After a click inside text that auto-complete has filled in, the timer re-selects the
			// completed tail.
			if(m.Msg == WM_MOUSEACTIVATE && pLimitToList && pAutoComplete && this.Text.Length > 0)
				tSelect.Enabled = true;
		}

		/// <summary>
		/// Intercept some key down events
		/// 
		/// left, move the selection start 1 char to the left and select to the end of the text
		/// right, move the selection start 1 char to the right and select to the end of the text
		/// </summary>
		/// <param name="e"></param>
		protected override void  OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown (e);
			
			if(pAutoComplete && pLimitToList && this.Text.Length > 0)
			{
				// When auto-complete is on, the arrow keys move the start of the highlighted
				// completion and keep the rest selected, rather than collapsing the selection.
				if(e.KeyCode == Keys.Left && this.SelectionStart > 0)
				{
					this.SelectionStart--;
					this.SelectionLength = this.Text.Length - this.SelectionStart;
					e.Handled = true;
				}
				else if(e.KeyCode == Keys.Right && this.SelectionStart < this.Text.Length)
				{
					this.SelectionStart++;
					this.SelectionLength = this.Text.Length - this.SelectionStart;
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// Intercept and check for valid values on key presses
		/// </summary>
		/// <param name="e"></param>
		protected override void  OnKeyPress(KeyPressEventArgs e)
		{					
			string strNewText = string.Empty;
			int newpos = this.SelectionStart;

			//Do nothing if the list is not limited to preset values and auto complete is not on                       			
			if(!pLimitToList && !pAutoComplete || e.KeyChar == Convert.ToChar(Keys.Escape))
			{
				base.OnKeyPress (e);
				return;
			}		
			
			// Backspace is handled here. When all the text is selected, the control is cleared and
			// Value is set to null.
			if(e.KeyChar == Convert.ToChar(8))
			{
				if(pAutoComplete)
				{
					if(this.SelectionStart == 0 && this.SelectionLength == this.Text.Length)
					{
						SetText(String.Empty);
						Value = DBNull.Value;
						e.Handled = true;
						base.OnKeyPress (e);
						return;
					}
								
					strNewText = this.Text.Remove(this.SelectionStart, this.SelectionLength);

					// Deleting the selection alone would leave the typed prefix unchanged, so one
					// more character before the caret is removed to act like a real backspace. For
					// example, "ab|c" with "c" selected becomes "a".
					if(strNewText != String.Empty && newpos > 0)
					{
						newpos--;
						strNewText = strNewText.Remove(newpos, 1);
					}
				}
				else
				{
					base.OnKeyPress (e);
					
					this.SelectionStart = this.Text.Length;
					Value = DBNull.Value;

					return;
				}
				
			}
			else
			{
				// This builds the text as it would read after the key press, so it can be tested
				// against the items before the key is accepted.
				strNewText = this.Text.Remove(this.SelectionStart, this.SelectionLength);
				strNewText = strNewText.Insert(newpos, e.KeyChar.ToString());
				newpos++;
			}

			//find the first index of an item that is like this
			int index = this.FindString(strNewText, false);	
			
			//if not found and it's limited to items, then reject the key press
			if(pLimitToList && index < 0)
			{
				e.Handled = true;
				return;
			}

			if(index > -1 && pAutoComplete && pLimitToList)
			{
				//we have a string that needs to be auto-completed
				//so reset the value based on the text presented
				e.Handled = true;
				string newstring = pItems[index].Value;
												
				// Value is set before SetText so the selected item is already current when the
				// text changes.
				Value = pItems[index].Key;				
				SetText(newstring);
				
				// This pumps pending messages so the new text is applied before the selection is
				// set over it.
				Application.DoEvents();

				//set the selection to select the extra characters that wer auto-added
				//to make it obvious what's been changed to the user
				this.SelectionStart = newpos;
				// This selects only the characters auto-complete added. For example, typing "ab"
				// that completes to "Abcd" selects "cd".
				this.SelectionLength = newstring.Length - newpos;				
			}
			else if(index > -1 && pAutoComplete)
			{
				e.Handled = true;

				string newstring = pItems[index].Value;	

				Value = pItems[index].Key;
				
				this.SelectionStart = newpos;
				this.SelectionLength = newstring.Length;				

				
			}
			else if(pLimitToList)
				Value = pItems[index].Key;
			
			//call the base key press, and let .Net handle the input
			base.OnKeyPress(e);
		}
		#endregion

		#region Designer Generated Code
		
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// a data source to use to create the list		
		/// </summary>
		[Category("Data"), 
		TypeConverter("System.Windows.Forms.Design.DataSourceConverter, System.Design"),
		Description("A data source to use to create the list")]
		[DefaultValue(null)]
		public object DataSource
		{
			get
			{
				return pDataSource;
			}
			set
			{
				if(pDataSource != null)
				{
					DetachDataSource();
					while(pItems.Count > 0)
						pItems.RemoveAt(pItems.Count - 1);
				}

				pDataSource = value;

				// DataView, DataTable and IBindingList sources fill the items through
				// DefaultView_ListChanged. IDictionary and ArrayList are copied once here. Null
				// and DBNull entries are skipped.
				if(pDataSource != null)
				{
					if(pDataSource is DataView)									
						((DataView)pDataSource).ListChanged +=new ListChangedEventHandler(DefaultView_ListChanged);				
					else if(pDataSource is DataTable)																	
						((DataTable)pDataSource).DefaultView.ListChanged +=new ListChangedEventHandler(DefaultView_ListChanged);									
					else if(pDataSource is IBindingList)																	
						((IBindingList)pDataSource).ListChanged +=new ListChangedEventHandler(DefaultView_ListChanged);									
					else if(pDataSource is IDictionary)
					{
						IDictionary dictionary = (IDictionary)pDataSource;

						foreach(DictionaryEntry de in dictionary)
						{
							if(de.Value != null && de.Value != DBNull.Value)
								pItems.Add(de.Key,de.Value.ToString());
						}
					}					
					else if(pDataSource is ArrayList)
					{
						ArrayList list = (ArrayList)pDataSource;

						for(int i=0;i<list.Count;i++)
						{
							if(list[i] != null && list[i] != DBNull.Value)
								pItems.Add(list[i],list[i].ToString());								
						}						
					}
					else
						throw new Exception("The Data Source must be of a valid type: ArrayList, IDictionary, DataTable, DataView, IBindingList");
				}
			}
		}
		
		/// <summary>
		/// The field to use to display in the list and the combo control
		/// </summary>
		[EditorAttribute("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design","System.Drawing.Design.UITypeEditor, System.Drawing"), 
		Category("Data"),
		Description("The field to use to display in the list and in the base of the combo control."),
		DefaultValue("")]
		public string DisplayMember
		{
			get
			{
				return pDisplayMember;
			}
			set
			{
				if(pDisplayMember == value)
					return;
				
				pDisplayMember = value;
			}
		}

		/// <summary>
		/// The field to use to get/set the value of the combo control when an Item is selected		
		/// </summary>
		[EditorAttribute("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design","System.Drawing.Design.UITypeEditor, System.Drawing"), 
		Category("Data"),
		Description("The field to use to get/set the value of the combo control when an Item is selected"),
		DefaultValue("")]
		public string ValueMember
		{
			get
			{
				return pValueMember;
			}
			set
			{
				if(pValueMember == value)
					return;
				
				pValueMember = value;
			}
		}
		
		
		/// <summary>
		/// The index of the current selected item in the list. Returns -1 if there isn't one
		/// </summary>
		[BrowsableAttribute(false)]
		[DefaultValue(-1)]
		[Description("The index of the current selected item in the list. Returns -1 if there isn't one")]
		public int SelectedIndex
		{
			get
			{
				return pSelectedIndex;
			}
			set
			{
				//don't do anything if the item is out of range
				if(value >= pItems.Count)
					return;

				//there is a valid index selected, so set the text based on that
				if(value > -1)
					SetText(pItems[value].Value);

				//if the value is the same, don't fire the events
				if(value == pSelectedIndex)
					return;
				
				//set the field and fire the changed event
				pSelectedIndex = value;
				OnSelectedIndexChanged(EventArgs.Empty);
				
				//set the selected item
				if(value < 0)
					SelectedItem = null;
				else
					SelectedItem = pItems[value];

			}
		}

		
		/// <summary>
		/// The currently selected ComboItem
		/// </summary>		
		[BrowsableAttribute(false)]
		[Description("The currently selected ComboItem")]
		public ComboItem SelectedItem
		{
			get
			{
				return pSelectedItem;
			}
			set
			{
				if(value == null)
				{
					// With LimitToList off, free text is kept when the selection is cleared.
					if(this.Text != String.Empty && pLimitToList)
						SetText(String.Empty);					

					pSelectedItem = value;					
					pValue = DBNull.Value;

					OnSelectedItemChanged(EventArgs.Empty);

					return;
				}

				//compare object values to prevent infinite loop of firing events
				if (!Common.CompareValues(pSelectedItem , value))
				{
					// SetText can re-enter and set the same item through TextChanged handlers. If
					// that happens the work is already done, so the method returns without firing
					// the event twice.
					SetText(value.ToString());

					if (Common.CompareValues(pSelectedItem , value)) 
						return;

					pSelectedItem = value;
					OnSelectedItemChanged(EventArgs.Empty);

					// Value and SelectedItem set each other. This comparison stops the mutual
					// recursion.
					if (!Common.CompareValues(pValue , value.Key)) 
						Value = pSelectedItem.Key;					
				}				

			}
		}
		
		/// <summary>
		/// Sets the data type of the value property for non-bound combos
		/// </summary>
		[Category("Data"),
		Description("Sets the data type of the value property for non-bound combos."),
		DefaultValue(ValueDataTypes.Integer)]		
		public ValueDataTypes ValueDataType
		{
			get
			{
				return pDataType;
			}
			set
			{
				if(pDataType == value)
					return;

				pDataType = value;
			}
		}
		
		/// <summary>
		/// Does the combo box auto-complete based on the text typed and the item collection
		/// </summary>
		[Category("Behavior"),
		Description("Does the combo box auto-complete based on the text typed and the list"),
		DefaultValue(true)]		
		public bool AutoComplete
		{
			get
			{
				return pAutoComplete;
			}
			set
			{
				pAutoComplete = value;
			}
		}
		
		/// <summary>
		/// Will the control limit what you type to entries that are in the list only
		/// </summary>
		[DefaultValue(true),
		Category("Behavior"),
		Description("Will the control limit what you type to entries that are in the list only")]
		public bool LimitToList
		{
			get
			{
				return pLimitToList;
			}
			set
			{
				pLimitToList = value;
			}
		}
		
		/// <summary>
		/// Returns if the current text is in the list or not
		/// </summary>
		[Description("Returns if the current text is in the list or not")]
		[Browsable(false)]
		public bool NotInList
		{
			get
			{
				int index = FindString(this.Text, true);
				// This returns true when the text is an exact, case-sensitive match for an item,
				// despite the name.
				return index > -1;				
			}
		}

		/// <summary>
		/// A collection containing the Items to be displayed in the dropdown
		/// </summary>
		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ItemsCollection Items 
		{
			get
			{
				return pItems;
			}
			set
			{
				// A new collection needs the drop-down rebound, and Value is assigned again so the
				// selection is looked up in the new items.
				pItems.ListChanged -= new ListChangedEventHandler(pItems_ListChanged);
				pItems = value;
				pItems.ListChanged += new ListChangedEventHandler(pItems_ListChanged);
				if(pDropDown != null)
					((Forms.frmDropDownList)pDropDown).ResetDataSource();
				Value = pValue;
			}
		}

		/// <summary>
		/// The value that will be returned in the case of a null.		
		/// </summary>
		[Category("Appearance"),
		Description("The value that will be returned in the case of a null."),
		DefaultValue(""),
		TypeConverter(typeof(StringConverter))]
		public object NullValue 
		{
			get 
			{
				return pNullValue; 
			}
			set 
			{
				object oldValue = pNullValue;
				pNullValue = value;
				// Value follows the new NullValue only when it is null or still equal to the old
				// NullValue.
				if (pValue == null || pValue == DBNull.Value || Common.CompareValues(oldValue , pValue)) 
					pValue = value;
			}
		}

		
		/// <summary>
		/// Gets/Sets the number of items to drop down.
		/// </summary>
		[Category("Appearance"),
		Description("Gets/Sets the number of items to drop down."),
		DefaultValue(8)]
		public int DisplayItemCount
		{
			get { return pDisplayItemCount; }
			set 
			{
				if( pDisplayItemCount == value)
					return;
				
				pDisplayItemCount = value; 
			}
		}

		
		#endregion
        
		#region Events

		#region FormatStringChanged

		/// <summary>
		/// Event handler for a change in the Selected Format String
		/// </summary>
		protected virtual void OnFormatStringChanged(EventArgs e)
		{
			UpdateEditText();
			if(FormatStringChanged != null)
				FormatStringChanged(this, e);
		}

		#endregion
        
		#region SelectedIndexChanged

		/// <summary>
		/// Event handler for a change in the Selected Index
		/// </summary>
		protected virtual void OnSelectedIndexChanged(EventArgs e)
		{
			if (SelectedIndexChanged != null) 
				SelectedIndexChanged(this, e);
		}

		#endregion

		#region SelectedItemChanged

		/// <summary>
		/// Event handler for a change in the Selected Item
		/// </summary>
		protected virtual void OnSelectedItemChanged(EventArgs e)
		{
			if (SelectedItemChanged != null) 
				SelectedItemChanged(this, e);
		}

		#endregion

		#endregion

		#region Events in this class that are Overrides or Events of the Editcontrol class

		#region Value

		/// <summary>
		/// Gets or sets the value for this control of this class
		/// </summary>
		public override object Value
		{
			get 
			{
				object newvalue;

				// An empty value gives free text when the list is not limited, otherwise
				// NullValue, otherwise DBNull.
				if(pValue==null || pValue== DBNull.Value)
				{	
					if(this.Text != "" && !pLimitToList)
						newvalue = this.Text;
					else if(pNullValue != null )
						newvalue = pNullValue;
					else
						newvalue = DBNull.Value;						
				}
				else if(pDataSource != null && pSelectedItem != null)					
					newvalue = pSelectedItem.Key;
				else if(pSelectedItem == null && !pLimitToList)
					newvalue = pValue;
				else if(!(pValue is string))						
					newvalue = pValue;
				else
				{	
					// A string value from an unbound list is converted to ValueDataType. Parsing
					// can throw for Byte, Double, Integer and DateTime. Only Guid falls back to
					// NullValue when it fails.
					switch(pDataType)
					{
						case ValueDataTypes.Byte:
							newvalue = Byte.Parse(pValue.ToString(), NumberStyles.Any);
							break;
						case ValueDataTypes.DateTime:
							newvalue = Convert.ToDateTime(pValue);
							break;
						case ValueDataTypes.Double:
							newvalue = Double.Parse(pValue.ToString(), NumberStyles.Any);
							break;
						case ValueDataTypes.Guid:
							if(pValue is Guid)
								newvalue = (Guid)pValue;
							else
							{
								try
								{
									newvalue = new Guid(pValue.ToString());
								}
								catch
								{
									newvalue = pNullValue;
								}
							}
							
							break;
						case ValueDataTypes.Integer:
							newvalue = Int32.Parse(pValue.ToString(), NumberStyles.Any);
							break;
						default:
							newvalue = pValue.ToString();
							break;						
					}
					
				}
				
				return newvalue;		

			}
			set
			{
				//Hide a dropdown if visible
				if (ShowingDropDown)
				{
					HideDropDown();
					this.Focus();
				}				
				//Don't do anything if the value hasn't changed. Helps to prevent infinite loop with value changed and item selected
				if (Common.CompareValues(pValue , value) )
				{
					//Reset text to be the value so the text of the selected item is displayed
					if (value!= null && value != DBNull.Value && !Common.CompareValues(value , pNullValue)) 
					{
						if (pSelectedItem != null) 
						{
							SetText(pSelectedItem.Value);
							return;
						}
					}
					else if (Common.CompareValues(value , pNullValue )) 
					{						
						int index = FindValue(value);

						// An index of 0 falls through to NullText, so an item at position 0 with
						// the null key shows NullText.
						if (index > 0)
							SetText(pItems[index].Value);
						else
							SetText(NullText);						
					}
					else
					{
						//the value is the same, but it's an empty record, reset the text for empty
						if(this.Text != string.Empty)
						{
							SetText(string.Empty);
							return;
						}
					}
				}

				//State of null may get changed here, capture it now
				bool oldNull = IsNull;
				//if it's null then update the null/text
				if (value== null || value == DBNull.Value)
				{
					pValue = pNullValue;
					if(pLimitToList)
						SetText(NullText);					
					
					OnValueChanged();
					SelectedIndex = -1;					
				}
				else
				{
					int index = FindValue(value);
					
					//limited to list and no valid index found, don't allow it to be set
					if(pLimitToList && index < 0)
					{
						//no items in collection, set value anyway
						if(pItems.Count == 0)
							pValue = value;

						return;
					}

					pValue = value;
					// SelectedIndex is set before OnValueChanged, so handlers see the new
					// selection.
					SelectedIndex = index;
					OnValueChanged();
				}
				//if the null change, then fire the event
				if (oldNull != IsNull) 
					OnNullTextChanged(EventArgs.Empty);

				
			}
		}

		#endregion		

		#region isValid

		/// <summary>
		///  Validates that a value is in the list when the control is limited to the list
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		protected override bool isValid(object value)
		{			
			if(pLimitToList)
			{
				//No point if the value is empty or null
				if(value == null || value == DBNull.Value)
					return true;
				
				// -1 = IndexNotFound by default
				int index=-1;

				// Strings are matched against display text, exactly and case-sensitively. Other
				// types are matched against keys.
				if(value.GetType()==System.Type.GetType("System.String"))
				{
					if(value.ToString() == string.Empty)
						return true;

					//see if there's a matching item by text
					index=FindString(value.ToString(),true);
				}
				else
					//not a string, try a conversion of the value
					index = FindValue(value);

				return index > -1;
			}
			else
				return true;
		}

		#endregion		

		#endregion

		#region Virtual Methods
		
		/// <summary>
		/// Method to use to set the text in the control
		/// override is availalbe for masked text box
		/// </summary>
		/// <param name="value"></param>
		protected virtual void SetText(string value)
		{            			
			this.Text = value;
		}

		/// <summary>
		/// A method to ensure this control is updated when a change to the Text happens externally
		/// </summary>
		protected override void UpdateEditText()
		{
			string value;

			if (pValue == null || pValue == DBNull.Value)
			{
				if(!pLimitToList && this.Text != string.Empty)
					value = this.Text;
				else
					value = NullText;
			}
			else
			{
				if(pSelectedItem == null)
					return;

				value = pSelectedItem.Value;
			}

			SetText(value);
		}

		#endregion

		#region Protected Methods
		
		/// <summary>
		/// To be overridden by derived classes to Validate the passed to value to this class
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		protected override object ValidateValue(object value)
		{
			//start with nothing
			object result = DBNull.Value;

			//is there something to check?
			if(value != DBNull.Value && value != null)
			{
				//if it's a an empty string, set to null
				if(value.ToString() != String.Empty)
				{
					//try to find the next index in the list
					int index = FindString(value.ToString(),false);

					// A prefix match stores the item's key rather than the text. With a limited
					// list and no match, the current value is kept.
					if(index > -1)				
						result = pItems[index].Key;										
					else if(!pLimitToList)
						result = value.ToString();
					else
						result = this.pValue;
				}
			}                  
            
			return result;            
		}


		#endregion

		#region Event Methods
		/// <summary>
		/// Changes to the bound list, change pitems
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DefaultView_ListChanged(object sender, ListChangedEventArgs e)
		{
			if(pDataSource != null)
			{
				// Only DataView and DataTable sources are mirrored here. Other IBindingList
				// sources reach this handler too and are ignored.
				DataView dv = pDataSource is DataView ? (DataView)pDataSource : pDataSource is DataTable ? ((DataTable)pDataSource).DefaultView : null;
				if(dv == null)
					return;

				switch(e.ListChangedType)
				{					
					case ListChangedType.Reset:
						// A reset clears the items and refills them, and re-applies Value when the
						// current value's row reappears so the selection is restored.
						object resetValue = pValue;
						while(pItems.Count > 0)
							pItems.RemoveAt(pItems.Count - 1);
						for(int i=0; i<dv.Count; i++)
						{
							pItems.Add(dv[i][pValueMember],Common.ReturnString(dv[i][pDisplayMember]));
							if(Common.CompareValues(dv[i][pValueMember],resetValue))
								Value=resetValue;
						}
						break;
					case ListChangedType.ItemAdded:
						pItems.Add(dv[e.NewIndex][pValueMember],Common.ReturnString(dv[e.NewIndex][pDisplayMember]));
						if(Common.CompareValues(dv[e.NewIndex][pValueMember],pValue))
							Value=pValue;
						break;
					case ListChangedType.ItemChanged:
						// This relies on the items matching the view row for row. Index mapping
						// holds only while both keep the same order.
						pItems[e.NewIndex].Key = dv[e.NewIndex][pValueMember];
						pItems[e.NewIndex].Value = Common.ReturnString(dv[e.NewIndex][pDisplayMember]);
						break;
					case ListChangedType.ItemDeleted:
						pItems.RemoveAt(e.NewIndex);						
						break;
					case ListChangedType.ItemMoved:
						// The item is reinserted at the new index to mirror the view's move.
						ComboItem ci = pItems[e.OldIndex];
						pItems.RemoveAt(e.OldIndex);
						pItems.Insert(e.NewIndex, ci);
						break;
				}
			}            
		}

		/// <summary>
		/// Changes internal to pitems
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void pItems_ListChanged(object sender, ListChangedEventArgs e)
		{
			// Indexes outside the collection are ignored, except for deletions, whose index may
			// equal the new count. This also guards the pItems lookups below.
			if(e.ListChangedType != ListChangedType.ItemDeleted && (e.NewIndex >= pItems.Count || e.NewIndex < 0))
				return;

			// A value set before its item existed becomes selected when that item is added.
			if(pSelectedItem==null && pValue != null && pValue != DBNull.Value && 
				e.ListChangedType==ListChangedType.ItemAdded && Common.CompareValues(pItems[e.NewIndex].Key,pValue))
				Value=pValue;
			else if(e.ListChangedType == ListChangedType.ItemDeleted && e.NewIndex==pSelectedIndex && pLimitToList)
				Value = DBNull.Value;
			else if(e.ListChangedType == ListChangedType.ItemChanged && e.NewIndex==pSelectedIndex )
			{
				// This assigns the item's key to Value.
				Value = pItems[e.NewIndex].Key;
				UpdateEditText();
			}
		}

		/// <summary>
		/// This event handler method handles the wait before the text is selected.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void tSelect_Tick(object sender, EventArgs e)
		{
			tSelect.Enabled=false;			
			// The selection runs from the caret to the end, matching the auto-complete selection.
			this.SelectionLength = this.Text.Length - this.SelectionStart;
		}

		#endregion
	}
	#endregion

	#endregion

}
