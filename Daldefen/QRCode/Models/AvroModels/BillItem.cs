/*
 * An Avro specific record for one bill line: inventory id, quantity, item price and a list of
 * group ids. The Avro reader and writer access it through Get and Put. These map positions 0 to 3
 * to the properties in the same order as the schema's fields, so the schema string and both
 * switches must change together. The three numeric fields are Avro int, so they carry 32-bit whole
 * numbers only.
 */
namespace Daldefen.QRCode.Models.AvroModels
{
	using System;
	using System.Collections.Generic;
	using Avro;
	using Avro.Specific;

	public class BillItem : ISpecificRecord
	{
		/// <summary>
		/// Parsed once at type initialization; an invalid schema string would make the type
		/// unusable.
		/// </summary>
		public static Schema _SCHEMA = Avro.Schema.Parse("{\"type\":\"record\",\"name\":\"BillItem\",\"namespace\":\"Daldefen.QRCode.Models.AvroModels\",\"fields\":[{\"name\":\"MerchantInventoryId\",\"type\":\"int\"},{\"name\":\"Qty\",\"type\":\"int\"},{\"name\":\"ItemPrice\",\"type\":\"int\"},{\"name\":\"GroupIds\",\"type\":{\"type\":\"array\",\"items\":\"int\"}}]}");
		private int _MerchantInventoryId;
		private int _Qty;
		private int _ItemPrice;
		private IList<int> _GroupIds;
		public virtual Schema Schema
		{
			get
			{
				return BillItem._SCHEMA;
			}
		}
		public int MerchantInventoryId
		{
			get
			{
				return this._MerchantInventoryId;
			}
			set
			{
				this._MerchantInventoryId = value;
			}
		}
		public int Qty
		{
			get
			{
				return this._Qty;
			}
			set
			{
				this._Qty = value;
			}
		}
		public int ItemPrice
		{
			get
			{
				return this._ItemPrice;
			}
			set
			{
				this._ItemPrice = value;
			}
		}
		public IList<int> GroupIds
		{
			get
			{
				return this._GroupIds;
			}
			set
			{
				this._GroupIds = value;
			}
		}
		public virtual object Get(int fieldPos)
		{
			switch(fieldPos)
			{
			case 0: return this.MerchantInventoryId;
			case 1: return this.Qty;
			case 2: return this.ItemPrice;
			case 3: return this.GroupIds;
			// Any position outside 0 to 3 throws instead of returning null.
			default: throw new AvroRuntimeException("Bad index " + fieldPos + " in Get()");
			}
		}
		public virtual void Put(int fieldPos, object fieldValue)
		{
			switch(fieldPos)
			{
			// Unboxing casts: a null value throws NullReferenceException and another boxed type
			// throws InvalidCastException.
			case 0: this.MerchantInventoryId = (System.Int32)fieldValue; break;
			case 1: this.Qty = (System.Int32)fieldValue; break;
			case 2: this.ItemPrice = (System.Int32)fieldValue; break;
			// A null list is accepted here and stored as given.
			case 3: this.GroupIds = (IList<System.Int32>)fieldValue; break;
			default: throw new AvroRuntimeException("Bad index " + fieldPos + " in Put()");
			}
		}
		public BillItem()
		{
		}
	}
}
