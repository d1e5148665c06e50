/*
 * Records a data field name and a control property name for the control given at construction;
 * both names start as empty strings and are plain get/set values.
 */
using System;
using System.Windows.Forms;

namespace Caltanex
{
	internal class ControlInformation
	{
		private Control pctl;
		private string pDataField = String.Empty;
		private string pControlProperty = String.Empty;

		public ControlInformation( Control ctl )
		{
			pctl = ctl;
		}

		public string DataField
		{
			get { return pDataField; }
			set { pDataField = value; }
		}

		public string ControlProperty  
		{ 
			get { return pControlProperty; }  
			set { pControlProperty = value; }
		}
	}
}
