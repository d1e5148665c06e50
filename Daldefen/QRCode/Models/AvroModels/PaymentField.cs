/*
 * An Avro specific record for one payment field. It holds integer type and state codes plus
 * optional custom text and value strings. Get and Put map positions 0 to 3 to these properties in
 * schema order for the Avro reader and writer. Type and State are plain ints in the encoded form.
 */
namespace Daldefen.QRCode.Models.AvroModels
{
	using System;
	using Avro;
	using Avro.Specific;

	public class PaymentField : ISpecificRecord
	{
		/// <summary>
		/// CustomText and Value are unions with null, so either may be absent in encoded data.
		/// </summary>
		public static Schema _SCHEMA = Avro.Schema.Parse("{\"type\":\"record\",\"name\":\"PaymentField\",\"namespace\":\"Daldefen.QRCode.Models.AvroModels\",\"fields\":[{\"name\":\"Type\",\"type\":\"int\"},{\"name\":\"State\",\"type\":\"int\"},{\"name\":\"CustomText\",\"type\":[\"null\",\"string\"]},{\"name\":\"Value\",\"type\":[\"null\",\"string\"]}]}");
		private int _Type;
		private int _State;
		private string _CustomText;
		private string _Value;
		public virtual Schema Schema
		{
			get
			{
				return PaymentField._SCHEMA;
			}
		}
		public int Type
		{
			get
			{
				return this._Type;
			}
			set
			{
				this._Type = value;
			}
		}
		public int State
		{
			get
			{
				return this._State;
			}
			set
			{
				this._State = value;
			}
		}
		public string CustomText
		{
			get
			{
				return this._CustomText;
			}
			set
			{
				this._CustomText = value;
			}
		}
		public string Value
		{
			get
			{
				return this._Value;
			}
			set
			{
				this._Value = value;
			}
		}
		public virtual object Get(int fieldPos)
		{
			switch(fieldPos)
			{
			case 0: return this.Type;
			case 1: return this.State;
			case 2: return this.CustomText;
			case 3: return this.Value;
			// Any position outside 0 to 3 throws.
			default: throw new AvroRuntimeException("Bad index " + fieldPos + " in Get()");
			}
		}
		public virtual void Put(int fieldPos, object fieldValue)
		{
			switch(fieldPos)
			{
			// Type and State unbox as Int32: null or another boxed type throws.
			case 0: this.Type = (System.Int32)fieldValue; break;
			case 1: this.State = (System.Int32)fieldValue; break;
			// String casts accept null, matching the null branch of the unions.
			case 2: this.CustomText = (System.String)fieldValue; break;
			case 3: this.Value = (System.String)fieldValue; break;
			default: throw new AvroRuntimeException("Bad index " + fieldPos + " in Put()");
			}
		}
		public PaymentField()
		{
		}
	}
}
