/*
 * Declares three plain data holders with only public fields and no methods, so any code can read
 * or set each value directly.
 */
namespace BookMsg
{
	public class InterscholasticAchievementInfo
	{
		public byte stage;
		public byte myScore;
		public byte competitorScore;
		public uint competitorSchool;
		public byte isWin;
	}

	public class InterscholasticSelectionRankInfo
	{
		public uint schoolId;
		/// <summary>
		/// Starts as an empty string, so it reads as non-null until something assigns null.
		/// </summary>
		public string schoolName = string.Empty;
		public byte roundsNum;
		public byte roundsWin;
		public byte roundsLose;
		public ushort score;
		public byte isPass;
	}

	public class InterscholasticRoomPlayerInfo
	{
		public uint userId;
		public string name = string.Empty;
		public byte sex;
		public uint clothId;
		public uint petId;
		public byte gradeNo;
		public byte classNo;
		/// <summary>
		/// Signed, unlike the other single-byte fields here, so it can hold negative values.
		/// </summary>
		public sbyte state;
		public byte score;
		public byte hp;
		public uint title;
	}
}
