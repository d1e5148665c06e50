/*
 * Drop-down calendar form for a DateCombo. The constructor copies the combo's calendar colors,
 * font and date range onto the MonthCalendar. SetValue puts the calendar on the combo's value or
 * on today, and choosing a date writes it back to the combo's Value. Whenever the calendar's size
 * changes, and on Load, the form resizes around the calendar and reports its width to the combo as
 * DropDownWidth. The Today button only moves the calendar to today; it does not update the combo.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
namespace Caltanex.Forms{
	/// <summary>
	/// Summary description for frmDateCombo.
	/// </summary>
	internal class frmDateCombo : System.Windows.Forms.Form{
		#region Private Members
		private DateCombo pCbo;
		private System.Windows.Forms.MonthCalendar calDropDown;
		private HiButton btnToday;
		private System.ComponentModel.Container components = null;
		#endregion Private Members

		#region Constructors, Dtor
		public frmDateCombo(DateCombo dateCombo){
			InitializeComponent();
			pCbo = dateCombo;
			// The null check comes after InitializeComponent, so the controls are already built
			// when it throws; every line after it dereferences pCbo.
			if (pCbo == null) throw new ArgumentNullException("dateCombo","DateCombo cannot be null.");
			calDropDown.BackColor = pCbo.CalendarMonthBackground;
			// A null CalendarFont falls back to the combo's own Font.
			if (pCbo.CalendarFont == null) calDropDown.Font = pCbo.Font;
			else calDropDown.Font = pCbo.CalendarFont;
			calDropDown.ForeColor = pCbo.CalendarForeColor;
			calDropDown.MaxDate = pCbo.MaxDate;
			calDropDown.MinDate = pCbo.MinDate;
			calDropDown.TitleBackColor = pCbo.CalendarTitleBackColor;
			calDropDown.TitleForeColor = pCbo.CalendarTitleForeColor;
		}
		protected override void Dispose(bool disposing){
			if( disposing )
				if(components != null)components.Dispose();
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		private void InitializeComponent(){
			this.calDropDown = new System.Windows.Forms.MonthCalendar();
			this.btnToday = new HiButton();
			this.SuspendLayout();

			// calDropDown
			this.calDropDown.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.calDropDown.DateSelected += new System.Windows.Forms.DateRangeEventHandler(this.calDropDown_DateSelected);
			this.calDropDown.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));
			this.calDropDown.Location = new System.Drawing.Point(0, 0);
			this.calDropDown.MaxDate = new System.DateTime(9999, 12, 31, 0, 0, 0, 0);
			this.calDropDown.Name = "calDropDown";
			this.calDropDown.TabIndex = 0;
			this.calDropDown.SizeChanged += new System.EventHandler(this.calDropDown_SizeChanged);
			
			//Button Today
			this.btnToday.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnToday.Font = new System.Drawing.Font("Tahoma", 8F);
			this.btnToday.Location = new System.Drawing.Point(85, 158);
			this.btnToday.Name = "btnToday";
			this.btnToday.Size = new System.Drawing.Size(49, 19);
			this.btnToday.TabIndex = 1;
			this.btnToday.Text = "Today";
			this.btnToday.Click += new System.EventHandler(this.btnToday_Click);

			// frmDateCombo
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(213, 178);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[]{this.btnToday, this.calDropDown});
			this.Font = new System.Drawing.Font("Tahoma", 8F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "frmDateCombo";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Load += new System.EventHandler(this.frmDateCombo_Load);
			this.ResumeLayout(false);
		}
		#endregion
		#endregion Constructors, Dtor

		#region Internal Methods
		internal void SetValue(object Value){
			// A null combo, or a value equal to NullDate, shows today; any other Value must be a
			// DateTime or the cast throws.
			if (pCbo.IsNull||Common.CompareValues(Value, pCbo.NullDate))
				calDropDown.SetDate(DateTime.Today);
			else
				calDropDown.SetDate((DateTime)Value);
		}
		#endregion Internal Methods

		#region Public Members
		[Category("Behavior"),Description("Gets theDateCombo control associated with this form.")]
		public DateCombo DateCombo{get{return pCbo;}}
		#endregion Public Members

		#region Overrides
		protected override void OnPaint(PaintEventArgs e){
			base.OnPaint (e);
			ControlPaint.DrawBorder(e.Graphics, new Rectangle(0, 0, this.Size.Width, this.Size.Height), SystemColors.WindowText, ButtonBorderStyle.Solid);
		}
		#endregion Overrides

		#region Events
		private void calDropDown_DateSelected(object sender, DateRangeEventArgs e){
			pCbo.Value = e.Start;
		}
		
		private void calDropDown_SizeChanged(object sender, EventArgs e){
			calDropDown.Left = 1;
			this.Width = calDropDown.Width + 3;
			this.Height = calDropDown.Height + 23;
			btnToday.Size = new Size(49, 19);
			// Centres the button and places it 3 pixels above the bottom edge; for example, a
			// calendar width of 227 gives a form width of 230 and a button Left of (230-49)/2 =
			// 90.
			btnToday.Location = new System.Drawing.Point((this.Width-btnToday.Width)/2, this.Height-btnToday.Height-3);
			pCbo.DropDownWidth = this.Width;
		}

		private void btnToday_Click(object sender, System.EventArgs e){
			calDropDown.SetDate(DateTime.Today);
		}

		private void frmDateCombo_Load(object sender, System.EventArgs e)
		{
			calDropDown_SizeChanged(this, EventArgs.Empty);
		}
		#endregion Events
	}
}
