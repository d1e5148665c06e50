using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Caltanex
{
	/// <summary>
	/// The kinds of entry TextBoxEx checks while typing and when focus leaves.
	/// </summary>
	public enum ValidationTypes
	{
		None,
		Email,
		IP,
		URL,
		Letters,
		Numbers,
		Currency,
		PhoneNumber,
		Mask,
		RegularExpression,
		ValidCharacters,
		InvalidCharacters
	}

	/// <summary>
	/// Base of the validated text boxes. It keeps the value held on entry so that Escape puts it
	/// back, and shows a validation message beside the box until an empty message clears it.
	/// </summary>
	public class TextBoxBaseEx : TextBox
	{
		/// <summary>
		/// The value on entry, saved by SaveOldValue and put back by RestoreOldValue.
		/// </summary>
		protected object pOldValue = null;
		private string pError = string.Empty;
		private ErrorProvider pErrorProvider = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && pErrorProvider != null)
				pErrorProvider.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Checks a whole value; derived boxes apply their own rules.
		/// </summary>
		protected virtual bool isValid(object value)
		{
			return true;
		}

		/// <summary>
		/// Redraws the text from the value; derived boxes decide the format.
		/// </summary>
		protected virtual void UpdateEditText()
		{
		}

		protected virtual void SaveOldValue()
		{
			pOldValue = Text;
		}

		protected virtual void RestoreOldValue()
		{
			Text = Common.ReturnString(pOldValue);
		}

		/// <summary>
		/// Shows the message beside the box. An empty message clears it and HasErrors turns false.
		/// </summary>
		protected void ShowError(string message)
		{
			pError = Common.ReturnString(message);
			if (pErrorProvider == null)
			{
				if (pError == string.Empty)
					return;
				pErrorProvider = new ErrorProvider();
			}
			pErrorProvider.SetError(this, pError);
		}

		/// <summary>
		/// True while a validation message is shown.
		/// </summary>
		[Browsable(false)]
		public bool HasErrors
		{
			get { return pError != string.Empty; }
		}

		protected override void OnEnter(EventArgs e)
		{
			SaveOldValue();
			base.OnEnter(e);
		}

		/// <summary>
		/// Escape puts back the value the box held when it was entered.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				RestoreOldValue();
				e.Handled = true;
			}
			base.OnKeyDown(e);
		}
	}
}
