/*
 * Message classes for game rooms and head-to-head answering matches. They cover room lookup, join
 * pushes, quitting and disbanding, starting, readying, per-question answers and the final result.
 * Req classes write their fields in declaration order between packHeader and packTail, and Rec
 * classes read them back after getHeader in the same order. A room member is a nine-field record
 * that RecRoomInfo, RecRoomJoin and RecMatchInfo each read inline in one identical order. Where a
 * request and reply share a name stem, the reply id is the request id plus 10000, for example 1311
 * and 11311.
 */
using System;
using System.Collections.Generic;

namespace BookMsg {
	/// <summary>
	/// 房间成员身份
	/// </summary>
	public enum RoomMemberType {
		/// <summary>
		/// Values start at 1 explicitly, so a zero byte matches no member type.
		/// </summary>
		roomOwner = 1,
		participant = 2,
		watcher = 3,
	}

	/// <summary>
	/// 退出房间的动作
	/// </summary>
	public enum ActionType {
		/// <summary>
		/// Also numbered from 1, so 0 matches no action.
		/// </summary>
		requestQuit = 1,
		quitResponse = 2,
		kickOut = 3,
	}

	/// <summary>
	/// 房间成员
	/// </summary>
	public class RoomMemberInfo {
		public uint userID;
		/// <summary>
		/// Stored as a raw byte, so RoomMemberType values must be cast to compare with it.
		/// </summary>
		public byte memberType;
		public string name;
		public byte sex;
		public byte gradeNo;
		public byte classNo;
		public uint clothID;
		public uint petID;
		/// <summary>
		/// hp is the last field of the member record on the wire and the only signed one.
		/// </summary>
		public int hp;

		public RoomMemberInfo() {
			name = string.Empty;
		}
	}

	public class ReqRoomInfo : MsgHead {
		public uint userID;
		public uint roomID;

		public ReqRoomInfo()
			: base() {
			protocol_id = 1300;
		}

		public ReqRoomInfo(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void packData(ByteArray ba) {
			packHeader(ba);

			ba.write(userID);
			ba.write(roomID);

			packTail(ba);
		}
	}

	public class RecRoomInfo : MsgHead {
		public uint roomID;
		public uint bookID;
		public List<RoomMemberInfo> listMember;

		public RecRoomInfo()
			: base() {
			listMember = new List<RoomMemberInfo>();
			protocol_id = 11300;
		}

		public RecRoomInfo(byte[] buf): base() {
			listMember = new List<RoomMemberInfo>();
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void getData(ByteArray ba) {
			getHeader(ba);

			ba.read(ref roomID);
			ba.read(ref bookID);
			UInt16 listMemberCount = 0;
			// Members follow roomID and bookID; a count of 0 yields an empty list.
			ba.read(ref listMemberCount);
			for(UInt16 i=0;i<listMemberCount;i++) {
				RoomMemberInfo item = new RoomMemberInfo();
				// The nine reads from userID to hp must stay in this order and match RecRoomJoin
				// and RecMatchInfo, which read the same record inline.
				ba.read(ref item.userID);
				ba.read(ref item.memberType);
				ba.read(ref item.name);
				ba.read(ref item.sex);
				ba.read(ref item.gradeNo);
				ba.read(ref item.classNo);
				ba.read(ref item.clothID);
				ba.read(ref item.petID);
				ba.read(ref item.hp);
				listMember.Add(item);
			}
		}
	}

	/// <summary>
	/// 成员加入房间推送
	/// </summary>
	public class RecRoomJoin : MsgHead {
		public RoomMemberInfo member;

		public RecRoomJoin()
			: base() {
			// member is allocated before getData because the reads write into its fields by ref.
			member = new RoomMemberInfo();
			protocol_id = 11310;
		}

		public RecRoomJoin(byte[] buf): base() {
			member = new RoomMemberInfo();
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void getData(ByteArray ba) {
			getHeader(ba);

			ba.read(ref member.userID);
			ba.read(ref member.memberType);
			ba.read(ref member.name);
			ba.read(ref member.sex);
			ba.read(ref member.gradeNo);
			ba.read(ref member.classNo);
			ba.read(ref member.clothID);
			ba.read(ref member.petID);
			ba.read(ref member.hp);
		}
	}

	public class ReqQuitRoom : MsgHead {
		public uint userID;
		public uint roomID;
		/// <summary>
		/// Sent as a byte, so an ActionType value needs an explicit cast to byte when filling it.
		/// </summary>
		public byte action;
		public uint memberID;

		public ReqQuitRoom()
			: base() {
			protocol_id = 1311;
		}

		public ReqQuitRoom(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void packData(ByteArray ba) {
			packHeader(ba);

			ba.write(userID);
			ba.write(roomID);
			// The server sees userID, roomID, action and memberID in that order.
			ba.write(action);
			ba.write(memberID);

			packTail(ba);
		}
	}

	public class RecQuitRoom : MsgHead {
		public byte action;
		public uint memberID;

		public RecQuitRoom()
			: base() {
			protocol_id = 11311;
		}

		public RecQuitRoom(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void getData(ByteArray ba) {
			getHeader(ba);

			// The push carries only action and memberID, read in that order.
			ba.read(ref action);
			ba.read(ref memberID);
		}
	}

	public class ReqDisbandRoom : MsgHead {
		public uint userID;
		public uint roomID;

		public ReqDisbandRoom()
			: base() {
			protocol_id = 1312;
		}

		public ReqDisbandRoom(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void packData(ByteArray ba) {
			packHeader(ba);

			ba.write(userID);
			ba.write(roomID);

			packTail(ba);
		}
	}

	public class RecDisbandRoom : MsgHead {
		public uint roomID;

		public RecDisbandRoom()
			: base() {
			protocol_id = 11312;
		}

		public RecDisbandRoom(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void getData(ByteArray ba) {
			getHeader(ba);

			// roomID is the only field after the header.
			ba.read(ref roomID);
		}
	}

	public class ReqBeginMatch : MsgHead {
		public uint userID;
		public uint roomID;

		public ReqBeginMatch()
			: base() {
			protocol_id = 1320;
		}

		public ReqBeginMatch(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void packData(ByteArray ba) {
			packHeader(ba);

			ba.write(userID);
			ba.write(roomID);

			packTail(ba);
		}
	}

	/// <summary>
	/// 对战准备，返回对战信息
	/// </summary>
	public class ReqMatchReady : MsgHead {
		public uint userID;
		public uint roomID;

		public ReqMatchReady()
			: base() {
			protocol_id = 1400;
		}

		public ReqMatchReady(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void packData(ByteArray ba) {
			packHeader(ba);

			// Same two fields, in the same order, as ReqRoomInfo and ReqBeginMatch; only the
			// protocol id differs.
			ba.write(userID);
			ba.write(roomID);

			packTail(ba);
		}
	}

	public class RecMatchInfo : MsgHead {
		public uint roomID;
		public uint bookID;
		public List<RoomMemberInfo> listMember;
		public int totalTime;
		public int leftTime;
		public int totalQuestion;

		public RecMatchInfo()
			: base() {
			listMember = new List<RoomMemberInfo>();
			protocol_id = 11400;
		}

		public RecMatchInfo(byte[] buf): base() {
			listMember = new List<RoomMemberInfo>();
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void getData(ByteArray ba) {
			getHeader(ba);

			ba.read(ref roomID);
			ba.read(ref bookID);
			UInt16 listMemberCount = 0;
			ba.read(ref listMemberCount);
			for(UInt16 i=0;i<listMemberCount;i++) {
				RoomMemberInfo item = new RoomMemberInfo();
				ba.read(ref item.userID);
				ba.read(ref item.memberType);
				ba.read(ref item.name);
				ba.read(ref item.sex);
				ba.read(ref item.gradeNo);
				ba.read(ref item.classNo);
				ba.read(ref item.clothID);
				ba.read(ref item.petID);
				ba.read(ref item.hp);
				listMember.Add(item);
			}
			// Three ints follow the member list, so they can be read only after every member
			// record has been consumed. For example, 2 members means 18 member-field reads before
			// totalTime.
			ba.read(ref totalTime);
			ba.read(ref leftTime);
			ba.read(ref totalQuestion);
		}
	}

	/// <summary>
	/// 抢答
	/// </summary>
	public class ReqAnswer : MsgHead {
		public uint userID;
		public uint roomID;
		public ushort questionIndex;
		public sbyte right;

		public ReqAnswer()
			: base() {
			protocol_id = 1401;
		}

		public ReqAnswer(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void packData(ByteArray ba) {
			packHeader(ba);

			ba.write(userID);
			ba.write(roomID);
			ba.write(questionIndex);
			// right is a signed byte written last, after questionIndex.
			ba.write(right);

			packTail(ba);
		}
	}

	public class RecAnswer : MsgHead {
		public uint answerID;
		public ushort questionIndex;
		public sbyte right;
		public uint punishedID;
		public int punishedHP;
		public uint nextQuestionID;
		public byte nextQuestionType;

		public RecAnswer()
			: base() {
			protocol_id = 11401;
		}

		public RecAnswer(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void getData(ByteArray ba) {
			getHeader(ba);

			// Seven reads in declaration order; the two ids and hp that follow right are read even
			// when they are not used.
			ba.read(ref answerID);
			ba.read(ref questionIndex);
			ba.read(ref right);
			ba.read(ref punishedID);
			ba.read(ref punishedHP);
			ba.read(ref nextQuestionID);
			ba.read(ref nextQuestionType);
		}
	}

	/// <summary>
	/// 对战结果：type 3 为强制中断
	/// </summary>
	public class RecMatchOver : MsgHead {
		public byte type;
		public byte isDraw;
		public uint winnerID;
		public uint loserID;
		public uint winnerGold;
		public uint loserGold;
		public uint winnerPvpScore;
		public uint loserPvpScore;
		public int award;
		public int time;

		public RecMatchOver()
			: base() {
			// Sets only the protocol id; every result field stays zero until getData or the local
			// constructor fills it.
			protocol_id = 11402;
		}

		/// <summary>
		/// 本地结算（服务器未给出结果时）：isDraw 为 1 表示平局
		/// </summary>
		public RecMatchOver(byte isDraw, uint winnerID, uint loserID, int award)
			: this() {
			// Chaining to this() gives protocol id 11402, while type, gold, score and time stay 0.
			// For example, (0, 5, 7, 10) gives winner 5, loser 7, award 10 and isDraw 0.
			this.isDraw = isDraw;
			this.winnerID = winnerID;
			this.loserID = loserID;
			this.award = award;
		}

		public RecMatchOver(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void getData(ByteArray ba) {
			getHeader(ba);

			// Ten reads in declaration order: type first, then isDraw, four uint ids and amounts,
			// two uint scores, and finally the signed ints award and time.
			ba.read(ref type);
			ba.read(ref isDraw);
			ba.read(ref winnerID);
			ba.read(ref loserID);
			ba.read(ref winnerGold);
			ba.read(ref loserGold);
			ba.read(ref winnerPvpScore);
			ba.read(ref loserPvpScore);
			ba.read(ref award);
			ba.read(ref time);
		}
	}
}
