/*
 * Turns payment codes into scan URLs and back, in two formats. The plain format sorts payment
 * fields into groups of questions through SerializeQuestions and the group and question overloads
 * of Serialize. It places them after the type, merchant and site numbers, and can AES128-encrypt
 * that payload; DeserializeDaldefenCode takes the plain string apart again through
 * DeserializeGroup and DeserializeQuestion. The bill-item format maps a code and its items to an
 * Avro record, writes it as Avro binary, compresses it with Lzma and encodes it as Ascii85;
 * DeserializeEncryptedCode reverses those steps. Both read paths call DaldefenCode.Initialize with
 * the merchant details before constructing the code object.
 */
namespace Daldefen.QRCode.Utility
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.IO.Compression;
	using System.Linq;
	using System.Text;
	using System.Text.RegularExpressions;

	using Avro.IO;
	using Avro.Specific;

	using Daldefen.Common;
	using Daldefen.Common.Utility;
	using Daldefen.Common.Utility.Encryption;
	using Daldefen.QRCode.Enums;
	using Daldefen.QRCode.Models;

	using AvroModels = Daldefen.QRCode.Models.AvroModels;

	internal static class Serialization
	{
		public static readonly string HttpDomain = "http://2.scan.example";
		public static readonly string BillItemsHttpDomain = "http://5.scan.example";
		/// <summary>
		/// Plain URL: domain, code type, then merchant id, site id and the group string, all colon
		/// separated after i=.
		/// </summary>
		public static readonly string BaseUrlBuild = "{0}?t={1}&i={2}:{3}:{4}";
		/// <summary>
		/// Encrypted URL: the identifier goes in e= and the AES128 result of "merchant:site:groups"
		/// in i=.
		/// </summary>
		public static readonly string EncryptedBaseUrlBuild = "{0}?t={1}&e={2}&i={3}";
		/// <summary>
		/// Group id, an opening bracket and the comma-joined questions, with no closing bracket,
		/// e.g. 7[5|abc,6|x.
		/// </summary>
		public static readonly string NewGroup = "{0}[{1}";
		public static readonly string NewQuestion = "{0}|{1}|{2}|{3}";
		/// <summary>
		/// Same as NewQuestion with an n after the id, which DeserializeQuestion reads back as the
		/// optional flag.
		/// </summary>
		public static readonly string NewOptionalQuestion = "{0}n|{1}|{2}|{3}";

		/// <summary>
		///     Serializes the specified groups to a colon delimited string.
		/// </summary>
		public static string Serialize(GroupModel[] groups)
		{
			// Groups are joined by ':', the separator DeserializeDaldefenCode later splits on to
			// recover them one per part.
			return string.Join(":", groups.Select(Serialize).ToList());
		}

		/// <summary>
		///     Serializes the specified group to a colon delimited string.
		/// </summary>
		public static string Serialize(GroupModel group)
		{
			// An empty group yields an empty string rather than "id[".
			if (group.Questions.Count == 0)
			{
				return string.Empty;
			}

			var questions = string.Join(",", @group.Questions.Select(Serialize).ToList());

			return string.Format(NewGroup, group.Id, questions);
		}

		/// <summary>
		///     Serializes the specified question to a colon delimited string.
		/// </summary>
		public static string Serialize(QuestionModel question)
		{
			// TrimEnd drops separators left by a null Type or Text: Id 5, answer abc and no type
			// or text format as 5|abc|| and become 5|abc. Every trailing empty part is removed, so
			// DeserializeQuestion sees those parts as absent.
			if (question.Optional)
			{
				return string.Format(
					NewOptionalQuestion,
					question.Id,
					question.DefaultAnswer,
					question.Type,
					question.Text).TrimEnd('|');
			}
			
			return string.Format(
					NewQuestion,
					question.Id,
					question.DefaultAnswer,
					question.Type,
					question.Text).TrimEnd('|');
		}

		/// <summary>
		///     Serializes the specified Daldefen Code to a colon delimited string.
		/// </summary>
		public static string Serialize(DaldefenCode code)
		{
			// A zero identifier and an empty key always select the unencrypted branch.
			return Serialize(code, 0, string.Empty);
		}

		/// <summary>
		///     Serializes the specified Daldefen Code to a colon delimited string with the associated identifier and key if any.
		/// </summary>
		public static string Serialize(DaldefenCode code, int identifier, string key)
		{
			var paymentFieldsString = SerializeQuestions(
				code.PaymentFields.Select(x => x.ToQuestionModel()));

			string shortUrl;

			// Encryption needs both a positive identifier and a non-blank key; otherwise merchant,
			// site and fields appear readable in the URL.
			if (identifier > 0 && !string.IsNullOrWhiteSpace(key))
			{
				var encryptResult = AES128.Encrypt(
					code.MerchantDetails.MerchantId + ":" + code.MerchantDetails.SiteId + ":" + paymentFieldsString,
					key);

				shortUrl = string.Format(EncryptedBaseUrlBuild, HttpDomain, (int)code.Type, identifier, encryptResult);
			}
			else
			{
				// For example type 1, merchant 12 and site 3 give HttpDomain?t=1&i=12:3: followed
				// by the group string.
				shortUrl = string.Format(
					BaseUrlBuild,
					HttpDomain,
					(int)code.Type,
					code.MerchantDetails.MerchantId,
					code.MerchantDetails.SiteId,
					paymentFieldsString);
			}

			return shortUrl;
		}

		/// <summary>
		///     Serializes a collection of questions into string
		/// </summary>
		/// <param name="questions">The collection of questions.</param>
		private static string SerializeQuestions(IEnumerable<QuestionModel> questions)
		{
			// Questions are bucketed by DetermineGroupId, keeping groups in order of first
			// appearance and questions in input order. Every group made here receives at least one
			// question, so none serializes to an empty string.
			var groups = new List<GroupModel>();

			foreach (var question in questions)
			{
				var groupId = DetermineGroupId((PaymentFieldType)question.Id);

				if (groups.All(x => x.Id != groupId))
				{
					groups.Add(new GroupModel(groupId));
				}

				groups.Find(x => x.Id == groupId).Questions.Add(question);
			}

			return Serialize(groups.ToArray());
		}

		public static string SerializeWithBillItems(DaldefenCode code, BillItem[] billItems)
		{
			// The bytes go through Avro binary, then Lzma, then Ascii85; DeserializeEncryptedCode
			// undoes these in reverse order.
			var daldefenCode = ConvertDaldefenCodeToAvroModel(code, billItems);

			using (var dataStream = new MemoryStream())
			{
				var daldefenCodeEncoder = new BinaryEncoder(dataStream);
				var writer = new SpecificDefaultWriter(AvroModels.DaldefenCode._SCHEMA);

				// Encode the Daldefen Code to bytes
				writer.Write(daldefenCode, daldefenCodeEncoder);

				var encodedBytes = Lzma.Compress(dataStream.ToArray());
				var ascii85EncodedString = new Ascii85().Encode(encodedBytes);

				// The URL carries only the type and the encoded bytes; merchant details travel
				// inside the Avro record.
				return string.Format("{0}?t={1}&i={2}", BillItemsHttpDomain, (int)code.Type, ascii85EncodedString);
			}
		}

		/// <summary>
		///     Deserializes a question string to a Question object.
		/// </summary>
		public static QuestionModel DeserializeQuestion(string input)
		{
			Guard.ArgumentNotNullOrEmpty(input, "question string");
			
			var question = new QuestionModel();
			// Parts are positional: id with optional n, default answer, type, text. Missing parts
			// keep their defaults (Type stays null) and parts after the fourth are ignored, e.g.
			// "5n|abc" gives Id 5, Optional true, DefaultAnswer abc.
			var questionArray = input.Split('|');

			for (var i = 0; i < questionArray.Length; i++)
			{
				questionArray[i] = questionArray[i].Trim();
				switch (i)
				{
					case 0:
						// Remove optional flag and add it to the question model.
						var optional = questionArray[i].EndsWith("n");
						questionArray[i] = questionArray[i].Replace("n", string.Empty);
						
						Guard.ArgumentIsInteger(questionArray[i], "QuestionId");
						
						question.Id = int.Parse(questionArray[i]);
						question.Optional = optional;
						break;
					case 1:
						question.DefaultAnswer = questionArray[i];
						break;
					case 2:
						Guard.ArgumentIsInteger(questionArray[i], "Question Type");
						
						question.Type = int.Parse(questionArray[i]);
						break;
					case 3:
						question.Text = questionArray[i];
						break;
				}
			}

			return question;
		}

		/// <summary>
		///     Deserializes a group string to a Group object.
		/// </summary>
		public static GroupModel DeserializeGroup(string input)
		{
			// The pattern is unanchored, so text before the digits can still match; the Guard
			// check on the id part below catches that case.
			const string GroupPattern = "[0-9]+\\[.+";
			
			if (!Regex.IsMatch(input, GroupPattern))
			{
				throw new ArgumentException("Invalid Group string.");
			}

			var groupSplit = input.Split('[');

			Guard.ArgumentIsInteger(groupSplit[0], "Group Id");
			
			var group = new GroupModel(int.Parse(groupSplit[0]));
			// Questions are split on ',' as joined by Serialize(GroupModel), and each is parsed by
			// DeserializeQuestion.
			var questionStrings = groupSplit[1].Split(',');

			group.Questions.AddRange(questionStrings.Select(DeserializeQuestion));
			return group;
		}

		/// <summary>
		///     Deserializes a full colon delimited string into DaldefenCode.
		/// </summary>
		public static DaldefenCode DeserializeDaldefenCode(string input)
		{
			if (!IsValidQrCodeString(input))
			{
				throw new ArgumentException("Invalid Daldefen Code string.");
			}

			// After the domain is removed, ?t= is dropped and &i= becomes ':', so
			// ?t=1&i=12:3:7[5|abc becomes 1:12:3:7[5|abc. The first three parts are then type,
			// merchant and site, and every later part is one group.
			input = Regex.Replace(input, @"http://[0-9]+\.scan\.example", string.Empty);
			input = input.Replace("?t=", string.Empty).Replace("&i=", ":");

			var split = input.Split(':').ToList();

			var encryptedValue = Convert.ToInt32(split[0]);
			var merchantId = int.Parse(split[1]);
			var merchantSiteId = int.Parse(split[2]);

			split.RemoveRange(0, 3);

			// Sets QuestionModel to the collection of PaymentFields
			List<PaymentField> paymentFields =
				split.Select(DeserializeGroup).SelectMany(x => x.Questions).Select(ConvertQuestionModelToPaymentField).ToList();

			var name = string.Empty;

			// Gets Merchant Name from list of Questions
			if (paymentFields.Any(x => x.Type == PaymentFieldType.MerchantName))
			{
				name = paymentFields.Find(x => x.Type == PaymentFieldType.MerchantName).Value;
			}

			var currency = 0;

			// Gets Currency Type from list of Questions
			if (paymentFields.Any(x => x.Type == PaymentFieldType.Currency))
			{
				// The currency field holds the enum name; it is upper-cased before Enum.Parse, and
				// an unknown name throws.
				currency = (int)Enum.Parse(
					typeof(Currency),
					paymentFields.Find(x => x.Type == PaymentFieldType.Currency).Value.ToUpper());
			}

			// Merchant details go through DaldefenCode.Initialize before the code object is
			// constructed, in the same order as ConvertAvroModelToDaldefenCode.
			DaldefenCode.Initialize(merchantId, merchantSiteId, (Currency)currency, name);

			var code = new DaldefenCode(false)
			{
				Type = (DaldefenCodeType)encryptedValue,
				PaymentFields = paymentFields
			};

			// Add Default Tip if specified as question
			if (code.PaymentFields.Any(x => x.Type == PaymentFieldType.Tip))
			{
				// The Tip field value must parse as an integer and is cast straight to TipOption.
				code.DefaultTip = (TipOption)int.Parse(paymentFields.Find(x => x.Type == PaymentFieldType.Tip).Value);
			}

			return code;
		}

		/// <summary>
		///     Deserializes an encrpyed Daldefen Code string into a Daldefen Code.
		/// </summary>
		public static DaldefenCode DeserializeEncryptedCode(string input)
		{
			Guard.ArgumentNotNullOrEmpty(input, "input");

			var ascii85 = new Ascii85();

			// The prefix skipped is the bill-item domain plus "?t=0&i=", so its length fits a type
			// written as one character.
			var entry = input.Substring((BillItemsHttpDomain + "?t=0&i=").Length);

			using (var dataStream = new MemoryStream(Lzma.Decompress(ascii85.Decode(entry))))
			{
				var result = new AvroModels.DaldefenCode();
				var decoder = new BinaryDecoder(dataStream);

				var reader = new SpecificReader<AvroModels.DaldefenCode>(AvroModels.DaldefenCode._SCHEMA, AvroModels.DaldefenCode._SCHEMA);

				reader.Read(result, decoder);

				// Skip(2) removes the two bytes CompressBillItemNames writes ahead of the deflate
				// data; an array of zero or one byte is left as it is.
				if (result.BillItemNames.Length > 1)
				{
					result.BillItemNames = result.BillItemNames.Skip(2).ToArray();
				}

				var billItemString = string.Empty;

				using (var outputStream = new MemoryStream())
				{
					// A null name array inflates from an empty stream, giving an empty string and
					// so unnamed items.
					using (var inputStream = new MemoryStream(result.BillItemNames ?? new byte[0]))
					{
						using (var zip = new DeflateStream(inputStream, CompressionMode.Decompress, true))
						{
							zip.CopyTo(outputStream);
							zip.Close();
							
							outputStream.Position = 0;
							billItemString = Encoding.UTF8.GetString(outputStream.ToArray());
						}
					}
				}

				return ConvertAvroModelToDaldefenCode(result, billItemString);
			}
		}

		internal static DaldefenCode ConvertAvroModelToDaldefenCode(AvroModels.DaldefenCode daldefenCode, string billItemsString)
		{
			Guard.ArgumentNotNull(daldefenCode, "daldefenCode");

			DaldefenCode.Initialize(
				daldefenCode.MerchantId,
				daldefenCode.MerchantSiteId,
				(Currency)Enum.Parse(typeof(Currency), daldefenCode.Currency.ToString()),
				daldefenCode.Name);

			var code = new DaldefenCode(true)
			{
				BillAmount = daldefenCode.Amount / 100M,
				PosReference = daldefenCode.PosReference,
				Reference = daldefenCode.Reference,
				ShowTip = daldefenCode.ShowTip,
				SplitBill = daldefenCode.SplitBill,
				DefaultTip = (TipOption)daldefenCode.TipOption,
			};

			var billItemList = new List<BillItem>();
			// Names are matched to items by index; items past the end of the name list get an
			// empty name.
			var billItemNames = billItemsString.Split(
					new[] { '|' }, 
					StringSplitOptions.RemoveEmptyEntries).ToList();
			
			for (var i = 0; i < daldefenCode.BillItems.Count; i++)
			{
				var billItem = daldefenCode.BillItems[i];
				
				var qty = billItem.Qty;
				var itemPrice = billItem.ItemPrice;

				billItemList.Add(
					new BillItem
					{
						Name = billItemNames.Count > 0 && billItemNames.Count > i
							? billItemNames[i]
							: string.Empty,
						UnitPrice = itemPrice,
						TotalPrice = itemPrice * qty,
						Quantity = billItem.Qty,
						MerchantInventoryId = billItem.MerchantInventoryId,
						Sequence = i,
						GroupIds = billItem.GroupIds ?? new List<int>()
					});
			}

			code.BillItems = billItemList;

			foreach (var field in daldefenCode.PaymentFields)
			{
				code.PaymentFields.Add(
					new PaymentField((PaymentFieldType)Enum.Parse(typeof(PaymentFieldType), field.Type.ToString()))
					{
						CustomText = field.CustomText,
						Value = field.Value,
						State = (PaymentFieldState)Enum.Parse(typeof(PaymentFieldState), field.State.ToString())
					});
			}

			return code;
		}

		internal static AvroModels.DaldefenCode ConvertDaldefenCodeToAvroModel(DaldefenCode code, BillItem[] billItems)
		{
			// Serialize bill items
			var billItemsAvro = billItems.Select(
				billItem => new AvroModels.BillItem
				{
					Qty = billItem.Quantity,
					ItemPrice = billItem.UnitPrice,
					GroupIds = billItem.GroupIds,
					MerchantInventoryId = billItem.MerchantInventoryId
				})
				.ToList();

			// Compress bill item names
			var compressBillItemNames = CompressBillItemNames(billItems);

			// Serialize payment fields
			var paymentFields = code.PaymentFields.Where(x => !(new[]
			    {
			        PaymentFieldType.Currency,
			        PaymentFieldType.MerchantName,
			        PaymentFieldType.PointofSaleUniqueReference,
			        PaymentFieldType.Tip,
			        PaymentFieldType.SplitBill,
			        PaymentFieldType.Reference
			    }.Contains(x.Type))).Select(
				x => new AvroModels.PaymentField
				{
					CustomText = x.CustomText,
					State = (int)x.State,
					Type = (int)x.Type,
					Value = x.Value
				});

			var daldefenCode = new AvroModels.DaldefenCode
			{
				MerchantId = (int)code.MerchantDetails.MerchantId,
				MerchantSiteId = (int)code.MerchantDetails.SiteId,
				Currency = (int)code.MerchantDetails.Currency,
				Name = code.MerchantDetails.Name,

				PosReference = code.PosReference,
				Amount = (int)(code.BillAmount * 100),
				TipOption = (int)code.DefaultTip,
				ShowTip = code.ShowTip,
				SplitBill = code.SplitBill,
				Reference = code.Reference,

				BillItemNames = compressBillItemNames,
				BillItems = billItemsAvro.ToArray(),
				PaymentFields = paymentFields.ToArray()
			};

			return daldefenCode;
		}

		private static byte[] CompressBillItemNames(IEnumerable<BillItem> billItems)
		{
			// Names are lower-cased and joined with '|', the separator the reader splits on; a
			// null Name throws at ToLower.
			var billItemNames = string.Join("|", billItems.Select(b => b.Name.ToLower()));
			using (var outputStream = new MemoryStream())
			{
				// The zlib header that DeserializeEncryptedCode skips before inflating.
				outputStream.Write(new byte[] { 0x78, 0x9C }, 0, 2);
				using (var zip = new DeflateStream(outputStream, CompressionMode.Compress, true))
				{
					using (var inputStream = new MemoryStream(Encoding.UTF8.GetBytes(billItemNames)))
					{
						inputStream.WriteTo(zip);
						// Closing the deflate stream flushes its final block, and leaveOpen keeps
						// outputStream usable for ToArray.
						zip.Close();
						return outputStream.ToArray();
					}
				}
			}
		}

		private static PaymentField ConvertQuestionModelToPaymentField(QuestionModel question)
		{
			// This is the inverse of PaymentField.ToQuestionModel: Hidden and ReadOnly types
			// restore those states, and any other type, including Text for custom fields, gives
			// Normal.
			var state = PaymentFieldState.Normal;

			switch (question.Type)
			{
				case (int)QuestionDataType.Hidden:
					state = PaymentFieldState.Hidden;
					break;
				case (int)QuestionDataType.ReadOnly:
					state = PaymentFieldState.ReadOnly;
					break;
			}

			return new PaymentField((PaymentFieldType)question.Id)
					{
						CustomText = question.Text,
						State = state,
						Value = question.DefaultAnswer
					};
		}

		private static bool IsValidQrCodeString(string input)
		{
			// The pattern requires three numbers after i= and a '[' opening the first group. Only
			// the plain form with at least one field matches it.
			const string qrCodePattern = @"http://[0-9]+\.scan\.example\?t=[0-9]+&i=[0-9]+:[0-9]+:[0-9]+\[.+";
			return Regex.IsMatch(input, qrCodePattern);
		}

		private static int DetermineGroupId(PaymentFieldType type)
		{
			// Merchant name and currency share group 10, custom fields go to group 8 and every
			// other type to group 7.
			switch (type)
			{
				case PaymentFieldType.MerchantName:
				case PaymentFieldType.Currency:
					return 10;
				case PaymentFieldType.Custom:
					return 8;
				default:
					return 7;
			}
		}
	}
}
