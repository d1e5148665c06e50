namespace BelraBex
{
	/// <summary>
	/// Class to store a value and its display
	/// </summary>
	public class GarletorDisplayValue
	{
		//Class variables
		private object mValue;
		/// <summary>
		/// Display is returned by ToString, so list controls show this text while Value holds the
		/// stored data.
		/// </summary>
		private string mDisplay;

		//Defaut constuctor.
		public GarletorDisplayValue(){}

		//Main constructor.
        public GarletorDisplayValue(object val, string display)
		{
			Value = val;
			Display = display;
		}


		//Props
		//
		public object Value{get{return mValue;}set{mValue=value;}}
		//
		public string Display{get{return mDisplay;}set{mDisplay=value;}}
		//
		public override string ToString(){return Display;}

	}



}
