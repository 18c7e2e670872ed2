using System.IO.Hashing;

namespace Crc64
{
	/// <summary>
	/// The CRC-64 (ECMA-182) that MsgHead puts in check_data; System.IO.Hashing does the work.
	/// </summary>
	public static class CRC64
	{
		public static ulong Compute(byte[] data)
		{
			return System.IO.Hashing.Crc64.HashToUInt64(data);
		}
	}
}
