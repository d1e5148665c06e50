/*
 * A drop-down calculator for a NumberEditor, built from a display label and a grid of HiButton
 * keys. Clicks and typed keys both go through PressKey, which works on three shared fields: the
 * running total, the pending operator and a flag marking that the next digit starts a fresh entry.
 * SetValue loads the editor's value before use, and "=" writes the result back to the editor's
 * Value.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
namespace Caltanex.Forms{
	/// <summary>
	/// The calculator that drops down from a NumberEditor. It starts from the editor's value, and
	/// "=" (or Enter) writes the result back to the editor, which closes it.
	/// </summary>
	internal class frmCalcCombo : System.Windows.Forms.Form{
		/// <summary>
		/// Keys fill the grid row by row, four to a row: key i sits at column i % 4 and row i / 4,
		/// so "+" (index 15) lands at column 3, row 3.
		/// </summary>
		private const string KeyCaps = "789/456*123-0.=+";
		private NumberEditor pCbo;
		private Label lblDisplay;
		private decimal pAccumulator = 0;
		private string pOperator = string.Empty;
		/// <summary>
		/// Set after an operator, "=" or SetValue, so that the next digit replaces the display
		/// instead of being appended to it.
		/// </summary>
		private bool pNewEntry = true;

		public frmCalcCombo(NumberEditor numberEditor){
			if (numberEditor == null) throw new ArgumentNullException("numberEditor","NumberEditor cannot be null.");
			pCbo = numberEditor;
			InitializeComponent();
		}

		private void InitializeComponent(){
			this.SuspendLayout();
			this.lblDisplay = new Label();
			this.lblDisplay.BorderStyle = BorderStyle.Fixed3D;
			this.lblDisplay.TextAlign = ContentAlignment.MiddleRight;
			this.lblDisplay.BackColor = SystemColors.Window;
			this.lblDisplay.Bounds = new Rectangle(2, 2, 94, 22);
			this.lblDisplay.Text = "0";
			this.Controls.Add(this.lblDisplay);
			this.Controls.Add(NewKey("C", new Rectangle(98, 2, 30, 22)));
			for (int i = 0; i < KeyCaps.Length; i++)
				this.Controls.Add(NewKey(KeyCaps.Substring(i, 1), new Rectangle(2 + (i % 4) * 32, 26 + (i / 4) * 24, 30, 22)));
			this.ClientSize = new Size(130, 124);
			this.ControlBox = false;
			this.Font = new Font("Tahoma", 8F);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.KeyPreview = true;
			this.Name = "frmCalcCombo";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.KeyPress += new KeyPressEventHandler(this.frmCalcCombo_KeyPress);
			this.ResumeLayout(false);
		}

		private HiButton NewKey(string key, Rectangle bounds){
			HiButton b = new HiButton();
			b.Text = key;
			b.Bounds = bounds;
			b.TabStop = false;
			b.Click += new EventHandler(this.Key_Click);
			return b;
		}

		/// <summary>
		/// Starts a new calculation from the editor's value, or from 0 when it is empty.
		/// </summary>
		internal void SetValue(){
			pAccumulator = 0;
			pOperator = string.Empty;
			pNewEntry = true;
			lblDisplay.Text = pCbo.IsNull ? "0" : Convert.ToDecimal(pCbo.Value).ToString(CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Digits and the decimal separator build the entry; an operator applies the pending one;
		/// "=" applies it and hands the result to the editor; C starts again.
		/// </summary>
		internal void PressKey(string key){
			string separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
			switch (key){
				case "C":
					SetValue();
					lblDisplay.Text = "0";
					break;
				case "+": case "-": case "*": case "/":
					// The pending operator is applied before the new one is stored, so sums run
					// left to right: 2 + 3 * shows 5.
					Calculate();
					pOperator = key;
					pNewEntry = true;
					break;
				case "=":
					Calculate();
					pOperator = string.Empty;
					pNewEntry = true;
					pCbo.Value = decimal.Parse(lblDisplay.Text, CultureInfo.CurrentCulture);
					break;
				default:
					if (key == ".") key = separator;
					if (pNewEntry){
						lblDisplay.Text = "0";
						pNewEntry = false;
					}
					if (key == separator){
						// A second separator in the same entry is ignored.
						if (lblDisplay.Text.IndexOf(separator) < 0) lblDisplay.Text += separator;
					}
					else if (lblDisplay.Text == "0") lblDisplay.Text = key;
					else lblDisplay.Text += key;
					break;
			}
		}

		private void Calculate(){
			// With no pending operator the switch leaves current as it is, so the display value
			// simply becomes the accumulator.
			decimal current = decimal.Parse(lblDisplay.Text, CultureInfo.CurrentCulture);
			try{
				switch (pOperator){
					case "+": current = pAccumulator + current; break;
					case "-": current = pAccumulator - current; break;
					case "*": current = pAccumulator * current; break;
					case "/": current = pAccumulator / current; break;
				}
			}
			catch (ArithmeticException){
				// Division by zero or overflow clears the calculation.
				current = 0;
			}
			pAccumulator = current;
			lblDisplay.Text = current.ToString(CultureInfo.CurrentCulture);
		}

		private void Key_Click(object sender, EventArgs e){
			PressKey(((Control)sender).Text);
		}

		private void frmCalcCombo_KeyPress(object sender, KeyPressEventArgs e){
			string key = e.KeyChar.ToString();
			// Enter acts as "=" and Escape hides the drop-down without writing a value. A typed
			// culture separator becomes "." so that it matches KeyCaps.
			if (e.KeyChar == '\r') key = "=";
			else if (e.KeyChar == (char)27){
				pCbo.HideDropDown();
				e.Handled = true;
				return;
			}
			else if (key == CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator) key = ".";
			// Only KeyCaps characters and C are handled, and the key is upper-cased so that "c"
			// also clears.
			if (KeyCaps.IndexOf(key) > -1 || key.ToUpper() == "C"){
				PressKey(key.ToUpper());
				e.Handled = true;
			}
		}
	}
}
