/*
 * Holds one field of a payment code with its type, state, value and optional custom text. The
 * plain URL format converts it to a QuestionModel, whose Id is the field type's number.
 * Serialization.ConvertQuestionModelToPaymentField converts it back.
 */
namespace Daldefen.QRCode.Models
{
	using Daldefen.QRCode.Enums;

	public class PaymentField
	{
		public PaymentFieldType Type { get; set; }

		public string CustomText { get; set; }

		public PaymentFieldState State { get; set; }

		public string Value { get; set; }

		public PaymentField(PaymentFieldType type)
		{
			Type = type;
			State = PaymentFieldState.Normal;
			Value = string.Empty;
		}

		/// <summary>
		/// Custom fields get the Text type, but Hidden or ReadOnly state overrides it. A hidden
		/// custom field gets Hidden, and a normal non-custom field gets a null type, which
		/// serialization leaves out.
		/// </summary>
		internal QuestionModel ToQuestionModel()
		{
			int? questionType = null;

			if (Type == PaymentFieldType.Custom)
			{
				questionType = (int)QuestionDataType.Text;
			}

			switch (State)
			{
				case PaymentFieldState.Hidden:
					questionType = (int)QuestionDataType.Hidden;
					break;

				case PaymentFieldState.ReadOnly:
					questionType = (int)QuestionDataType.ReadOnly;
					break;
			}

			return new QuestionModel((int)Type, Value, questionType, CustomText);
		}
	}
}
