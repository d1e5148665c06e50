using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Caltanex
{
	/// <summary>
	/// The data type a ComboBoxEx converts a string value to when it is not bound.
	/// </summary>
	public enum ValueDataTypes
	{
		Byte,
		DateTime,
		Double,
		Guid,
		Integer,
		String
	}

	/// <summary>
	/// One entry of a ComboBoxEx: the Key is the value, the Value is the text shown.
	/// </summary>
	public class ComboItem
	{
		private object pKey;
		private string pValue;

		public ComboItem(object Key, string Value)
		{
			pKey = Key;
			pValue = Value;
		}

		public object Key
		{
			get { return pKey; }
			set { pKey = value; }
		}

		public string Value
		{
			get { return pValue; }
			set { pValue = value; }
		}

		/// <summary>
		/// The drop-down list shows an item by this text.
		/// </summary>
		public override string ToString()
		{
			return pValue;
		}
	}

	/// <summary>
	/// The items of a ComboBoxEx. It reports every change through ListChanged, which the combo and
	/// its drop-down list both follow.
	/// </summary>
	public class ItemsCollection : System.ComponentModel.BindingList<ComboItem>
	{
		public void Add(object Key, string Value)
		{
			Add(new ComboItem(Key, Value));
		}
	}

	/// <summary>
	/// Arguments of the BeforeDisplayItem event: the item about to be shown.
	/// </summary>
	public class BeforeDisplayItemEventArgs : EventArgs
	{
		private ComboItem pItem;

		public BeforeDisplayItemEventArgs(ComboItem Item)
		{
			pItem = Item;
		}

		public ComboItem Item
		{
			get { return pItem; }
		}
	}

	/// <summary>
	/// Base of the drop-down editors: a text box holding a Value, with a button (or F4, or
	/// Alt+Down) that opens a drop-down form below it. Derived controls build the form in
	/// SetDropDown, hand it the value in SetValue and place it in SetupDropDown; they check and
	/// convert values in isValid and ValidateValue, and show the value in UpdateEditText.
	/// </summary>
	[Designer(typeof(ComboBoxBaseEx.ComboBoxBaseExDesigner))]
	public class ComboBoxBaseEx : TextBox
	{
		public event EventHandler ValueChanged;
		public event EventHandler IsNullChanged;
		public event EventHandler NullTextChanged;

		/// <summary>
		/// The stored value; DBNull while the control is empty.
		/// </summary>
		protected object pValue = DBNull.Value;
		/// <summary>
		/// The drop-down form, built by the derived control in SetDropDown.
		/// </summary>
		protected Form pDropDown = null;
		private string pNullText = string.Empty;
		private int pDropDownWidth = -1;
		private Button btnDropDown;

		public ComboBoxBaseEx()
		{
			btnDropDown = new Button();
			btnDropDown.Dock = DockStyle.Right;
			btnDropDown.Width = SystemInformation.VerticalScrollBarWidth;
			btnDropDown.TabStop = false;
			btnDropDown.Cursor = Cursors.Default;
			btnDropDown.Paint += new PaintEventHandler(btnDropDown_Paint);
			btnDropDown.Click += new EventHandler(btnDropDown_Click);
			Controls.Add(btnDropDown);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && pDropDown != null)
				pDropDown.Dispose();
			base.Dispose(disposing);
		}

		#region Properties

		/// <summary>
		/// The value of the control; DBNull when it is empty.
		/// </summary>
		[Bindable(true), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual object Value
		{
			get { return pValue; }
			set
			{
				if (ShowingDropDown)
					HideDropDown();
				value = ValidateValue(value);
				if (Common.CompareValues(pValue, value))
					return;
				bool wasNull = IsNull;
				pValue = value;
				OnValueChanged();
				if (wasNull != IsNull)
					OnIsNullChanged();
			}
		}

		/// <summary>
		/// True when the value is null or DBNull. Setting true empties the control.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool IsNull
		{
			get { return pValue == null || pValue == DBNull.Value; }
			set
			{
				if (value)
					Value = DBNull.Value;
			}
		}

		/// <summary>
		/// The text shown while the control is empty.
		/// </summary>
		[Category("Appearance"), DefaultValue("")]
		public string NullText
		{
			get { return pNullText; }
			set
			{
				if (pNullText == Common.ReturnString(value))
					return;
				pNullText = Common.ReturnString(value);
				OnNullTextChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Width of the drop-down; -1 makes it as wide as the control.
		/// </summary>
		[Category("Appearance"), DefaultValue(-1)]
		public int DropDownWidth
		{
			get { return pDropDownWidth; }
			set { pDropDownWidth = value; }
		}

		[Browsable(false)]
		public bool ShowingDropDown
		{
			get { return pDropDown != null && pDropDown.Visible; }
		}

		#endregion

		#region Drop-down

		/// <summary>
		/// Builds the drop-down if needed, places it, hands it the value and shows it.
		/// </summary>
		public void ShowDropDown()
		{
			if (pDropDown == null)
				SetDropDown();
			if (pDropDown == null || ShowingDropDown)
				return;
			SetupDropDown();
			SetValue();
			pDropDown.Show();
			btnDropDown.Invalidate();
		}

		public void HideDropDown()
		{
			if (ShowingDropDown)
				pDropDown.Hide();
			btnDropDown.Invalidate();
		}

		/// <summary>
		/// The derived control builds pDropDown and then calls this, which closes the drop-down as
		/// soon as it loses the focus.
		/// </summary>
		protected virtual void SetDropDown()
		{
			if (pDropDown != null)
				pDropDown.Deactivate += new EventHandler(pDropDown_Deactivate);
		}

		/// <summary>
		/// Hands the current value to the drop-down before it is shown.
		/// </summary>
		protected virtual void SetValue()
		{
		}

		/// <summary>
		/// Places the drop-down just below the control.
		/// </summary>
		protected virtual void SetupDropDown()
		{
			if (pDropDown != null)
				pDropDown.Location = PointToScreen(new Point(0, Height));
		}

		#endregion

		#region Value handling

		protected virtual bool isValid(object value)
		{
			return true;
		}

		protected virtual object ValidateValue(object value)
		{
			return value;
		}

		/// <summary>
		/// Shows the value as text, or NullText while the control is empty.
		/// </summary>
		protected virtual void UpdateEditText()
		{
			base.Text = IsNull ? NullText : Common.ReturnString(pValue);
		}

		protected virtual void OnValueChanged()
		{
			UpdateEditText();
			if (ValueChanged != null)
				ValueChanged(this, EventArgs.Empty);
		}

		protected virtual void OnIsNullChanged()
		{
			if (IsNullChanged != null)
				IsNullChanged(this, EventArgs.Empty);
		}

		protected virtual void OnNullTextChanged(EventArgs e)
		{
			if (IsNull)
				UpdateEditText();
			if (NullTextChanged != null)
				NullTextChanged(this, e);
		}

		#endregion

		#region Overrides

		/// <summary>
		/// The drop-down is built once the control is placed on a form.
		/// </summary>
		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			if (Parent != null && pDropDown == null)
				SetDropDown();
		}

		/// <summary>
		/// Typed text becomes the value when focus leaves; text the control rejects keeps the focus.
		/// </summary>
		protected override void OnValidating(CancelEventArgs e)
		{
			if (!isValid(Text))
				e.Cancel = true;
			else
				Value = ValidateValue(Text);
			base.OnValidating(e);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F4 || (e.Alt && e.KeyCode == Keys.Down))
			{
				ShowDropDown();
				e.Handled = true;
			}
			base.OnKeyDown(e);
		}

		#endregion

		#region Event handlers

		private void pDropDown_Deactivate(object sender, EventArgs e)
		{
			HideDropDown();
		}

		private void btnDropDown_Click(object sender, EventArgs e)
		{
			if (ShowingDropDown)
				HideDropDown();
			else
			{
				Focus();
				ShowDropDown();
			}
		}

		private void btnDropDown_Paint(object sender, PaintEventArgs e)
		{
			ControlPaint.DrawComboButton(e.Graphics, btnDropDown.ClientRectangle, ShowingDropDown ? ButtonState.Pushed : ButtonState.Normal);
		}

		#endregion

		/// <summary>
		/// Designer of the drop-down editors.
		/// </summary>
		public class ComboBoxBaseExDesigner : ControlDesigner
		{
		}
	}
}
