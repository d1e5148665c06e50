/*
 * Carries one question of the plain URL format: id, default answer, optional numeric type and
 * text, and an optional flag. ToString renders it as "id|answer|type|text".
 */
namespace Daldefen.QRCode.Models
{
	using Daldefen.QRCode.Utility;

	internal class QuestionModel
	{
		public int Id { get; set; }

		public string DefaultAnswer { get; set; }

		/// <summary>
		/// Null means no type part is written. Reading a string that has no third part also leaves
		/// it null.
		/// </summary>
		public int? Type { get; set; }

		public string Text { get; set; }

		public bool Optional { get; set; }

		public QuestionModel()
		{
		}

		public QuestionModel(int id, string defaultAnswer, int? type = null, string text = null, bool optional = false)
		{
			Id = id;
			DefaultAnswer = defaultAnswer;
			Type = type;
			Text = text;
			Optional = optional;
		}

		public override string ToString()
		{
			return Serialization.Serialize(this);
		}
	}
}
