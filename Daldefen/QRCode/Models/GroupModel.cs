/*
 * Collects the questions that serialize under one group id; ToString gives "id[q1,q2", or an empty
 * string when the group has no questions.
 */
namespace Daldefen.QRCode.Models
{
	using System.Collections.Generic;

	using Daldefen.QRCode.Utility;

	internal class GroupModel
	{
		public int Id;

		internal List<QuestionModel> Questions { get; set; }

		public GroupModel(int groupId)
		{
			Id = groupId;
			Questions = new List<QuestionModel>();
		}

		public override string ToString()
		{
			return Serialization.Serialize(this);
		}
	}
}
