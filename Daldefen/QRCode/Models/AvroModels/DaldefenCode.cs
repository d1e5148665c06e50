/*
 * An Avro specific record holding a whole code. It carries merchant and site ids, currency, name,
 * point-of-sale reference, amount, tip option, show-tip and split-bill flags, reference, optional
 * item-name bytes, and lists of BillItem and PaymentField records. Its schema repeats the BillItem
 * and PaymentField record definitions inline, so those layouts must stay in step with the schemas
 * of those two classes. Get and Put map positions 0 to 12 to the properties in schema order, and
 * the Avro reader and writer rely on that order. Currency and TipOption travel as plain ints here,
 * not as enums.
 */
namespace Daldefen.QRCode.Models.AvroModels
{
	using System;
	using System.Collections.Generic;
	using Avro;
	using Avro.Specific;

	public class DaldefenCode : ISpecificRecord
	{
		/// <summary>
		/// BillItemNames is the only top-level field declared as a union with null. Name,
		/// PosReference and Reference are plain strings, so the schema gives them no null branch.
		/// </summary>
		public static Schema _SCHEMA = Avro.Schema.Parse("{\"type\":\"record\",\"name\":\"DaldefenCode\",\"namespace\":\"Daldefen.QRCode.Models.AvroModels\",\"fields\":[{\"name\":\"MerchantId\",\"type\":\"int\"},{\"name\":\"MerchantSiteId\",\"type\":\"int\"},{\"name\":\"Currency\",\"type\":\"int\"},{\"name\":\"Name\",\"type\":\"string\"},{\"name\":\"PosReference\",\"type\":\"string\"},{\"name\":\"Amount\",\"type\":\"int\"},{\"name\":\"TipOption\",\"type\":\"int\"},{\"name\":\"ShowTip\",\"type\":\"boolean\"},{\"name\":\"SplitBill\",\"type\":\"boolean\"},{\"name\":\"Reference\",\"type\":\"string\"},{\"name\":\"BillItemNames\",\"type\":[\"null\",\"bytes\"]},{\"name\":\"BillItems\",\"type\":{\"type\":\"array\",\"items\":{\"type\":\"record\",\"name\":\"BillItem\",\"namespace\":\"Daldefen.QRCode.Models.AvroModels\",\"fields\":[{\"name\":\"MerchantInventoryId\",\"type\":\"int\"},{\"name\":\"Qty\",\"type\":\"int\"},{\"name\":\"ItemPrice\",\"type\":\"int\"},{\"name\":\"GroupIds\",\"type\":{\"type\":\"array\",\"items\":\"int\"}}]}}},{\"name\":\"PaymentFields\",\"type\":{\"type\":\"array\",\"items\":{\"type\":\"record\",\"name\":\"PaymentField\",\"namespace\":\"Daldefen.QRCode.Models.AvroModels\",\"fields\":[{\"name\":\"Type\",\"type\":\"int\"},{\"name\":\"State\",\"type\":\"int\"},{\"name\":\"CustomText\",\"type\":[\"null\",\"string\"]},{\"name\":\"Value\",\"type\":[\"null\",\"string\"]}]}}}]}");
		private int _MerchantId;
		private int _MerchantSiteId;
		private int _Currency;
		private string _Name;
		private string _PosReference;
		/// <summary>
		/// A 32-bit int, so the amount is held as a whole number.
		/// </summary>
		private int _Amount;
		private int _TipOption;
		private bool _ShowTip;
		private bool _SplitBill;
		private string _Reference;
		/// <summary>
		/// Raw bytes, or null through the union's null branch.
		/// </summary>
		private byte[] _BillItemNames;
		/// <summary>
		/// Put stores whatever list object it is handed, without copying it.
		/// </summary>
		private IList<BillItem> _BillItems;
		private IList<PaymentField> _PaymentFields;
		public virtual Schema Schema
		{
			get
			{
				return DaldefenCode._SCHEMA;
			}
		}
		public int MerchantId
		{
			get
			{
				return this._MerchantId;
			}
			set
			{
				this._MerchantId = value;
			}
		}
		public int MerchantSiteId
		{
			get
			{
				return this._MerchantSiteId;
			}
			set
			{
				this._MerchantSiteId = value;
			}
		}
		public int Currency
		{
			get
			{
				return this._Currency;
			}
			set
			{
				this._Currency = value;
			}
		}
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				this._Name = value;
			}
		}
		public string PosReference
		{
			get
			{
				return this._PosReference;
			}
			set
			{
				this._PosReference = value;
			}
		}
		public int Amount
		{
			get
			{
				return this._Amount;
			}
			set
			{
				this._Amount = value;
			}
		}
		public int TipOption
		{
			get
			{
				return this._TipOption;
			}
			set
			{
				this._TipOption = value;
			}
		}
		public bool ShowTip
		{
			get
			{
				return this._ShowTip;
			}
			set
			{
				this._ShowTip = value;
			}
		}
		public bool SplitBill
		{
			get
			{
				return this._SplitBill;
			}
			set
			{
				this._SplitBill = value;
			}
		}
		public string Reference
		{
			get
			{
				return this._Reference;
			}
			set
			{
				this._Reference = value;
			}
		}
		public byte[] BillItemNames
		{
			get
			{
				return this._BillItemNames;
			}
			set
			{
				this._BillItemNames = value;
			}
		}
		public IList<BillItem> BillItems
		{
			get
			{
				return this._BillItems;
			}
			set
			{
				this._BillItems = value;
			}
		}
		public IList<PaymentField> PaymentFields
		{
			get
			{
				return this._PaymentFields;
			}
			set
			{
				this._PaymentFields = value;
			}
		}
		public virtual object Get(int fieldPos)
		{
			switch(fieldPos)
			{
			case 0: return this.MerchantId;
			case 1: return this.MerchantSiteId;
			case 2: return this.Currency;
			case 3: return this.Name;
			case 4: return this.PosReference;
			case 5: return this.Amount;
			case 6: return this.TipOption;
			case 7: return this.ShowTip;
			case 8: return this.SplitBill;
			case 9: return this.Reference;
			// Returns the array itself, not a copy, so a caller's changes affect this record.
			case 10: return this.BillItemNames;
			case 11: return this.BillItems;
			case 12: return this.PaymentFields;
			// Negative positions and positions above 12 throw.
			default: throw new AvroRuntimeException("Bad index " + fieldPos + " in Get()");
			}
		}
		public virtual void Put(int fieldPos, object fieldValue)
		{
			switch(fieldPos)
			{
			// Value fields are unboxed: a null value throws NullReferenceException and a different
			// boxed type throws InvalidCastException.
			case 0: this.MerchantId = (System.Int32)fieldValue; break;
			case 1: this.MerchantSiteId = (System.Int32)fieldValue; break;
			case 2: this.Currency = (System.Int32)fieldValue; break;
			case 3: this.Name = (System.String)fieldValue; break;
			case 4: this.PosReference = (System.String)fieldValue; break;
			case 5: this.Amount = (System.Int32)fieldValue; break;
			case 6: this.TipOption = (System.Int32)fieldValue; break;
			// A null here throws; it does not become false.
			case 7: this.ShowTip = (System.Boolean)fieldValue; break;
			case 8: this.SplitBill = (System.Boolean)fieldValue; break;
			case 9: this.Reference = (System.String)fieldValue; break;
			// A null array is accepted, which matches the schema's null branch.
			case 10: this.BillItemNames = (byte[])fieldValue; break;
			// The supplied object must implement IList of the generated record type, otherwise the
			// cast throws InvalidCastException.
			case 11: this.BillItems = (IList<BillItem>)fieldValue; break;
			case 12: this.PaymentFields = (IList<PaymentField>)fieldValue; break;
			default: throw new AvroRuntimeException("Bad index " + fieldPos + " in Put()");
			}
		}
		public DaldefenCode()
		{
		}
	}
}
