/*
 * Holds one player's details in public fields with no behavior; name starts empty, not null.
 */
namespace BookMsg
{
	public class InterscholasticDetailPlayerInfo
	{
		public uint userId;

		public string name = string.Empty;

		public byte sex;

		public uint clothId;

		public byte classNo;

		public ushort likeNum;

		public byte hasLike;

		public uint petId;
	}
}
