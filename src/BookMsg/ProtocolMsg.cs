/*
 * Defines the binary messages exchanged with the server: each request class writes a 16-byte
 * header and then its own fields into a ByteArray, and each reply class reads the header and then
 * its fields back in a fixed order. Every request's packData runs the same steps: packHeader
 * writes placeholders, the payload fields are written, and packTail patches the length and
 * checksum into the header last. Each request id starts at 1000, and the matching reply id is the
 * request id plus 10000. Reading works only if field order and types match the sender's layout,
 * because nothing in the buffer marks where one field ends.
 */
using System;
using System.Collections.Generic;

namespace BookMsg
{
	/// <summary>
	/// 包头128位，一包数据不超过65535(0XFFFF)。
	/// 包头：data_len(4字节) + protocol_id(4) + check_data(8)。
	/// </summary>
	public class MsgHead
	{
		public MsgHead()
		{
			// Starting value of the checksum field. packHeader writes whatever check_data holds,
			// so packTail computes the checksum over a buffer that contains this value, and then
			// replaces it.
			check_data = 84787443331725349ul;
		}
		
		/// <summary>
		/// Packs the header only, which is all ReqHeart needs. Subclasses with a payload write it
		/// between packHeader and packTail instead of calling this.
		/// </summary>
		public virtual void packData(ByteArray ba)
		{
			packHeader(ba);
			packTail(ba);
		}
		
		/// <summary>
		/// Reads only the 16-byte header. Reply classes override this, call it first, and then read
		/// their payload from the position where it stops.
		/// </summary>
		public virtual void getData(ByteArray ba)
		{
			getHeader(ba);
		}
		
		/// <summary>
		/// Writes data_len, protocol_id and check_data as they stand. The first and third are
		/// placeholders until packTail patches them at offsets 0 and 8.
		/// </summary>
		protected void packHeader(ByteArray ba)
		{
			ba.write(data_len);
			ba.write(protocol_id);
			ba.write(check_data);
		}
		
		/// <summary>
		/// Must run after every payload field is written. The length leaves out its own 4-byte
		/// field: a ReqEnterHall packet is 16 header bytes plus a 4-byte userID, 20 in all, so
		/// data_len is 16. The length is patched before the checksum so that the checksum covers
		/// the final length. The checksum is then written over the 8 bytes at offset 8.
		/// </summary>
		protected void packTail(ByteArray ba)
		{
			data_len = (uint)ba.size - 4;
			ba.update(data_len, 0);
			check_data = Crc64.CRC64.Compute(ba.getBytes());
			ba.update(check_data, 8);
		}
		
		protected void getHeader(ByteArray ba)
		{
			ba.read(ref data_len);
			ba.read(ref protocol_id);
			ba.read(ref check_data);
		}
		
		/// <summary>
		/// Number of bytes that follow this field, either set by packTail or read from a received
		/// buffer.
		/// </summary>
		public uint data_len;
		public uint protocol_id;
		public UInt64 check_data;
	}
	
	/// <summary>
	/// 心跳请求。
	/// 格式：MsgHead
	/// 备注：验证login服务器是否异常掉线
	/// </summary>
	public class ReqHeart : MsgHead
	{
		public ReqHeart() 
		{
			protocol_id = 1000u;
		}

		/// <summary>
		/// Unpacks a received buffer. Only the header is read, and protocol_id comes from the data
		/// rather than from the constructor.
		/// </summary>
		public ReqHeart(byte[] buf)
		{
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}
		
		/// <summary>
		/// Header only, 16 bytes in all, so packTail sets data_len to 12.
		/// </summary>
		public override void packData(ByteArray ba)
		{
			base.packData(ba);
		}
	}
	
	/// <summary>
	/// 心跳应答。
	/// 格式：MsgHead + result
	/// </summary>
	public class RecHeart : MsgHead 
	{
		public RecHeart() 
		{
			protocol_id = 11000u;
		}

		/// <summary>
		/// The virtual getData call in the constructor dispatches to the override below, so result
		/// is filled as well as the header.
		/// </summary>
		public RecHeart(byte[] buf)
		{
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}
		
		public override void getData(ByteArray ba)
		{
			base.getData(ba);
			
			ba.read(ref result);
		}
		public sbyte result;
	}
	
	/// <summary>
	/// 1进入大厅请求。
	/// 格式：MsgHead + userID
	/// </summary>
	public class ReqEnterHall : MsgHead
	{
		public ReqEnterHall() 
		{
			protocol_id = 1001u;
		}

		public ReqEnterHall(byte[] buf)
		{
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}
		
		/// <summary>
		/// userID is written between the header and packTail so that data_len and the checksum both
		/// cover it.
		/// </summary>
		public override void packData(ByteArray ba)
		{
			packHeader(ba);
			
			ba.write(userID);
			
			packTail(ba);
		}
		public uint userID;
	}
	
	/// <summary>
	/// 进入大厅应答。
	/// 格式：MsgHead + result + pvpScore + brainPoint + listBooks：result(1),pvpScore(4),brainPoint(4),bookCount(2),bookID(4)*(bookCount)
	/// </summary>
	public class RecEnterHall : MsgHead
	{
		public RecEnterHall() 
		{
			listBooks = new List<uint>();
			protocol_id = 11001u;
		}

		/// <summary>
		/// The list is created before getData because getData appends to it; without this the read
		/// loop would meet a null list.
		/// </summary>
		public RecEnterHall(byte[] buf)
		{
			listBooks = new List<uint>();
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}
		
		public override void getData(ByteArray ba)
		{
			base.getData(ba);
			
			ba.read(ref result);
			ba.read(ref pvpScore);
			ba.read(ref brainPoint);

			// The book list has a 2-byte count in front, so it holds at most 65535 ids, and a
			// count of 0 leaves it empty. For a count of 2, the next 8 bytes are read as two
			// 4-byte ids.
			ushort listCount = 0;
			ba.read(ref listCount);
			uint bookID = 0;
			for(ushort i=0;i<listCount;i++)
			{
				ba.read(ref bookID);
				listBooks.Add(bookID);
			}
		}
		public sbyte result;
		public uint pvpScore;
		public uint brainPoint;
		public List<uint> listBooks;
	}
	
	/// <summary>
	/// 2PVP排行榜请求。
	/// 格式：MsgHead + userID + schoolID + gradeID 
	/// </summary>
	public class ReqPvpRank : MsgHead
	{
		public ReqPvpRank() 
		{
			protocol_id = 1002u;
		}
		
		public ReqPvpRank(byte[] buf)
		{
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}
		
		/// <summary>
		/// The payload is 12 bytes, so the packet is 28 bytes long and data_len is 24.
		/// </summary>
		public override void packData(ByteArray ba)
		{
			packHeader(ba);
			ba.write(userID);
			ba.write(schoolID);
			ba.write(gradeID);
			packTail(ba);
		}
		public uint userID;
		public uint schoolID;
		public uint gradeID;
	}

	public class ClassRankInfo
	{
		public uint gradeID; //4
		public byte gradeNo;//1
		public uint classID;//4
		public byte classNo;//1
		public uint classScoreWeek; //4
	}
	
	/// <summary>
	/// One player record as read by RecPvpRank. name starts out empty so that the record holds a
	/// non-null string before it is read.
	/// </summary>
	public class PlayerInfo
	{
		public PlayerInfo()
		{
			name = string.Empty;
		}

		public uint userID; //4
		public string name;
		public uint schoolID; //4
		public uint gradeID; //4
		public byte gradeNo;//1
		public uint classID;//4
		public byte classNo;//1
		public uint clothID;//4
		public byte sex;//1
		public uint pvpScore;//4
		public uint pvpRank;//4
	}

	/// <summary>
	/// 2PVP排行榜应答。
	/// 格式：MsgHead + listPlayerRank + selfRank
	/// </summary>
	public class RecPvpRank : MsgHead 
	{
		public RecPvpRank() 
		{
			listPvpRank = new List<PlayerInfo>();
			selfRank = new PlayerInfo();
			protocol_id = 11002u;
		}

		public RecPvpRank(byte[] buf)
		{
			listPvpRank = new List<PlayerInfo>();
			selfRank = new PlayerInfo();
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}
		
		public override void getData(ByteArray ba)
		{
			base.getData(ba);

			ushort listCount = 0;
			ba.read(ref listCount);
			// Each entry is read field by field in exactly this order, the same order used for
			// selfRank below. Changing the order on either side shifts every field after the
			// change.
			for(ushort i=0;i<listCount;i++)
			{
				PlayerInfo data = new PlayerInfo();
				ba.read(ref data.userID);
				ba.read(ref data.name);
				ba.read(ref data.schoolID);
				ba.read(ref data.gradeID);
				ba.read(ref data.gradeNo);
				ba.read(ref data.classID);
				ba.read(ref data.classNo);
				ba.read(ref data.clothID);
				ba.read(ref data.sex);
				ba.read(ref data.pvpScore);
				ba.read(ref data.pvpRank);
				listPvpRank.Add(data);
			}

			// The caller's own record follows the list directly and is read whatever the list
			// count is, including 0.
			ba.read(ref selfRank.userID);
			ba.read(ref selfRank.name);
			ba.read(ref selfRank.schoolID);
			ba.read(ref selfRank.gradeID);
			ba.read(ref selfRank.gradeNo);
			ba.read(ref selfRank.classID);
			ba.read(ref selfRank.classNo);
			ba.read(ref selfRank.clothID);
			ba.read(ref selfRank.sex);
			ba.read(ref selfRank.pvpScore);
			ba.read(ref selfRank.pvpRank);
		}

		public List<PlayerInfo> listPvpRank;
		public PlayerInfo selfRank;
	}

	/// <summary>
	/// 3班级PVP排行榜请求。
	/// 格式：MsgHead + userID + gradeID + classID
	/// </summary>
	public class ReqClassPvpInfo : MsgHead
	{
		public ReqClassPvpInfo() 
		{
			protocol_id = 1003u;
		}
		
		public ReqClassPvpInfo(byte[] buf)
		{
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}
		
		public override void packData(ByteArray ba)
		{
			packHeader(ba);
			ba.write(userID);
			ba.write(gradeID);
			ba.write(classID);
			packTail(ba);
		}

		public uint userID;
		public uint gradeID;
		public uint classID;
	}

	public class ClassmateInfo
	{
		public ClassmateInfo()
		{
			name = string.Empty;
		}

		public string name;
		public uint pvpScoreWeek;
	}

	/// <summary>
	/// 3班级PVP排行榜应答。
	/// 格式：MsgHead + gradeNo + classNo + classPvpScore + classPvpRank +classmateCount + list[name + pvpScoreWeek]
	/// </summary>
	public class RecClassPvpInfo : MsgHead
	{
		public RecClassPvpInfo()
		{
			
			listClassmate = new List<ClassmateInfo>();
			protocol_id = 11003u;
		}
		
		public RecClassPvpInfo(byte[] buf)
		{
			listClassmate = new List<ClassmateInfo>();
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}
		
		public override void getData(ByteArray ba)
		{
			base.getData(ba);
			// gradeNo and classNo are declared uint here, so they are read with the uint overload.
			// In PlayerInfo, fields with the same names are bytes.
			ba.read(ref gradeNo);
			ba.read(ref classNo);
			ba.read(ref classPvpScore);
			ba.read(ref classPvpRank);

			ushort classmateCount = 0;
			// Uses the same 2-byte count prefix as the other lists. Each classmate is a name
			// string followed by a 4-byte weekly score.
			ba.read(ref classmateCount);
			for(ushort i=0;i<classmateCount;i++)
			{
				ClassmateInfo recClassmateInfo = new ClassmateInfo();
				ba.read(ref recClassmateInfo.name);
				ba.read(ref recClassmateInfo.pvpScoreWeek);
				listClassmate.Add(recClassmateInfo);
			}
		}
		public uint gradeNo;
		public uint classNo;
		public uint classPvpScore;
		public uint classPvpRank;

		public List<ClassmateInfo> listClassmate;
	}

	/// <summary>
	/// 4智力点信息请求
	/// 格式：MsgHead + userID
	/// </summary>
	public class ReqBrainPoint : MsgHead
	{
		public ReqBrainPoint() 
		{
			protocol_id = 1004u;
		}
		
		public ReqBrainPoint(byte[] buf)
		{
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}
		
		public override void packData(ByteArray ba)
		{
			packHeader(ba);
			ba.write(userID);
			packTail(ba);
		}
		public uint userID;
	}

	/// <summary>
	/// 4智力点信息应答
	/// 格式：MsgHead + brainPoint + recoverTime：brainPoint(4),recoverTime(4)
	/// </summary>
	public class RecBrainPoint : MsgHead
	{
		public RecBrainPoint() 
		{
			protocol_id = 11004u;
		}
		
		public RecBrainPoint(byte[] buf)
		{
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}
		
		public override void getData(ByteArray ba)
		{
			base.getData(ba);
			// Two 4-byte values read after the header, brainPoint first.
			ba.read(ref brainPoint);
			ba.read(ref recoverTime);
		}
		public uint brainPoint;
		public uint recoverTime;
	}

	/// <summary>
	/// 5退出大厅请求
	/// 格式：MsgHead + userID
	/// 备注：服务器收到退出请求后立删除该玩家信息。
	/// </summary>
	public class ReqQuitHall : MsgHead
	{
		public ReqQuitHall() 
		{
			protocol_id = 1005u;
		}
		
		public ReqQuitHall(byte[] buf)
		{
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}
		
		public override void packData(ByteArray ba)
		{
			packHeader(ba);
			ba.write(userID);
			packTail(ba);
		}
		public uint userID;
	}
	
	/// <summary>
	/// 5退出大厅应答
	/// 格式：MsgHead + result
	/// </summary>
	public class RecQuitHall : MsgHead
	{
		public RecQuitHall() 
		{
			protocol_id = 11005u;
		}
		
		public RecQuitHall(byte[] buf)
		{
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}
		
		public override void getData(ByteArray ba)
		{
			base.getData(ba);
			ba.read(ref result);
		}
		public sbyte result;
	}

	/// <summary>
	/// 6个人数据请求
	/// 格式：MsgHead + userID
	/// </summary>
	public class ReqPvpInfo : MsgHead
	{
		public ReqPvpInfo() 
		{
			protocol_id = 1006u;
		}
		
		public ReqPvpInfo(byte[] buf)
		{
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}
		
		public override void packData(ByteArray ba)
		{
			packHeader(ba);
			ba.write(userID);
			packTail(ba);
		}
		public uint userID;
	}

	/// <summary>
	/// 6个人数据信息应答
	/// 格式：MsgHead + userInfo
	/// userInfo："userID"(4),"playerName"(string),"schoolID"(4),"gradeNO"(1),"classNO"(1)
	/// ,"clothID"(4),"sex"(1),"pvpScore"(4),"pvpRank"(4),"weekChampion"(2)
	/// </summary>
	public class RecPvpInfo : MsgHead
	{
		public RecPvpInfo() 
		{
			name = string.Empty;
			protocol_id = 11006u;
		}

		public RecPvpInfo(byte[] buf)
		{
			name = string.Empty;
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void getData(ByteArray ba)
		{
			base.getData(ba);
			// Unlike PlayerInfo, this layout has no gradeID or classID and ends with a 2-byte
			// weekChampionCount. The reads must follow that sequence.
			ba.read(ref userID);
			ba.read(ref name);
			ba.read(ref schoolID);
			ba.read(ref gradeNo);
			ba.read(ref classNo);
			ba.read(ref clothID);
			ba.read(ref sex);
			ba.read(ref pvpScore);
			ba.read(ref pvpRank);
			ba.read(ref weekChampionCount);
		}
		public uint userID; //4
		public string name;
		public uint schoolID; //4
		public byte gradeNo;//1
		public byte classNo;//1
		public uint clothID;//4
		public byte sex;//1
		public uint pvpScore;//4
		public uint pvpRank;//4
		public ushort weekChampionCount;
	}

	/// <summary>
	/// 10自动PVP匹配请求
	/// 格式：MsgHead + userID
	/// </summary>
	public class ReqAutoMatch : MsgHead
	{
		public ReqAutoMatch() 
		{
			protocol_id = 1010u;
		}
		
		public ReqAutoMatch(byte[] buf)
		{
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}
		
		public override void packData(ByteArray ba)
		{
			packHeader(ba);
			ba.write(userID);
			packTail(ba);
		}
		public uint userID;
	}

	/// <summary>
	/// 10自动PVP匹配应答
	/// 格式：MsgHead + result + roomID：result(1),roomID(4)
	/// 备注：服务器匹配到玩家时返回roomID，未匹配到玩家时返回roomID：0
	/// </summary>
	public class RecAutoMatch : MsgHead
	{
		public RecAutoMatch() 
		{
			protocol_id = 11010u;
		}
		
		public RecAutoMatch(byte[] buf)
		{
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}
		
		public override void getData(ByteArray ba)
		{
			base.getData(ba);
			// result is 1 byte and roomID is 4 bytes, read in that order after the header.
			ba.read(ref result);
			ba.read(ref roomID);
		}
		public sbyte result;
		public uint roomID;
	}
}
