/*
 * Holds one match's details in public fields; both strings and listBooks start empty rather than
 * null.
 */
using System.Collections.Generic;

namespace BookMsg
{
	public class InterscholasticMatchInfo
	{
		public ulong matchId;

		public byte state;

		public byte curStage;

		public string allStage = string.Empty;

		public List<uint> listBooks = new List<uint>();

		public string beginTime = string.Empty;

		public byte gradeNo;

		public ushort playerCount;

		public byte isRead;
	}
}
