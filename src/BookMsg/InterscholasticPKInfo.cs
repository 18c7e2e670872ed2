/*
 * Holds one PK room's details in public fields; school1 and school2 are created with each
 * instance, so neither starts null.
 */
namespace BookMsg
{
	public class InterscholasticPKInfo
	{
		public ulong roomId;

		public byte state;

		public uint winner;

		public uint mvp;

		public InterscholasticPKSchoolInfo school1 = new InterscholasticPKSchoolInfo();

		public InterscholasticPKSchoolInfo school2 = new InterscholasticPKSchoolInfo();
	}
}
