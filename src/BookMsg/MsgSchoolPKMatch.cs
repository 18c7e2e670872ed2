/*
 * Message classes for the school PK match. Each Req class writes its fields between packHeader and
 * packTail, and each Rec or On class calls getHeader and then reads its fields in a fixed order.
 * Reply ids here are the matching request id plus 10000 (3440 and 13440, for instance), and pushes
 * use ids in the 23000s. A list on the wire is a UInt16 count followed by that many records, and
 * each record is read field by field into a new item. The byte[] constructors wrap the buffer in a
 * ByteArray and decode it at once.
 */
using System;
using System.Collections.Generic;

namespace BookMsg {
	/// <summary>
	/// 校内PK排名
	/// </summary>
	public class SchoolPKRankInfo {
		/// <summary>
		/// RecSchoolPKRank.getData fills these fields in the order rank, name, classNo, score. name
		/// starts empty, so it is not null before a read.
		/// </summary>
		public ushort rank;
		public string name;
		public byte classNo;
		public uint score;

		public SchoolPKRankInfo() {
			name = string.Empty;
		}
	}

	public class ReqSchoolPKRank : MsgHead {
		/// <summary>
		/// These are written as type, gradeNo, matchid with widths byte, byte, uint, and the
		/// receiver has to read them in the same order and widths.
		/// </summary>
		public byte type;
		public byte gradeNo;
		public uint matchid;

		public ReqSchoolPKRank()
			: base() {
			protocol_id = 3440;
		}

		public ReqSchoolPKRank(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void packData(ByteArray ba) {
			packHeader(ba);

			ba.write(type);
			ba.write(gradeNo);
			ba.write(matchid);

			packTail(ba);
		}
	}

	public class RecSchoolPKRank : MsgHead {
		/// <summary>
		/// Both constructors create this list empty before getData runs, so getData only appends to
		/// it. A count of zero leaves it empty.
		/// </summary>
		public List<SchoolPKRankInfo> listRank;

		public RecSchoolPKRank()
			: base() {
			listRank = new List<SchoolPKRankInfo>();
			protocol_id = 13440;
		}

		public RecSchoolPKRank(byte[] buf): base() {
			listRank = new List<SchoolPKRankInfo>();
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void getData(ByteArray ba) {
			getHeader(ba);

			// The record count is a UInt16, so one reply carries at most 65535 entries. Each
			// record is rank, name, classNo, score, and any mismatch with the sender shifts every
			// later field.
			UInt16 listRankCount = 0;
			ba.read(ref listRankCount);
			for(UInt16 i=0;i<listRankCount;i++) {
				SchoolPKRankInfo item = new SchoolPKRankInfo();
				ba.read(ref item.rank);
				ba.read(ref item.name);
				ba.read(ref item.classNo);
				ba.read(ref item.score);
				listRank.Add(item);
			}
		}
	}

	/// <summary>
	/// 海选结束
	/// </summary>
	public class ReqSchoolPKSelectionEnd : MsgHead {
		public uint matchId;
		public ushort right;

		public ReqSchoolPKSelectionEnd()
			: base() {
			protocol_id = 3422;
		}

		public ReqSchoolPKSelectionEnd(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void packData(ByteArray ba) {
			packHeader(ba);

			ba.write(matchId);
			ba.write(right);

			packTail(ba);
		}
	}

	public class RecSchoolPKSelectionEnd : MsgHead {

		public RecSchoolPKSelectionEnd()
			: base() {
			protocol_id = 13422;
		}

		public RecSchoolPKSelectionEnd(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		/// <summary>
		/// This reads only the header, because the reply has no body fields.
		/// </summary>
		public override void getData(ByteArray ba) {
			getHeader(ba);

		}
	}

	/// <summary>
	/// 进入比赛：参赛选手列表
	/// </summary>
	public class RecSchoolPKEnterMatch : MsgHead {
		public sbyte result;
		public string msg;
		public uint matchId;
		public List<SchoolPKPlayerInfo> listPlayer;

		public RecSchoolPKEnterMatch()
			: base() {
			msg = string.Empty;
			listPlayer = new List<SchoolPKPlayerInfo>();
			protocol_id = 13413;
		}

		public RecSchoolPKEnterMatch(byte[] buf): base() {
			msg = string.Empty;
			listPlayer = new List<SchoolPKPlayerInfo>();
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void getData(ByteArray ba) {
			getHeader(ba);

			// Fields are read as result, msg and matchId, then a UInt16 player count. Each player
			// record is userId, userName, clothId, sex, classId, classNo.
			ba.read(ref result);
			ba.read(ref msg);
			ba.read(ref matchId);
			UInt16 listPlayerCount = 0;
			ba.read(ref listPlayerCount);
			for(UInt16 i=0;i<listPlayerCount;i++) {
				SchoolPKPlayerInfo item = new SchoolPKPlayerInfo();
				ba.read(ref item.userId);
				ba.read(ref item.userName);
				ba.read(ref item.clothId);
				ba.read(ref item.sex);
				ba.read(ref item.classId);
				ba.read(ref item.classNo);
				listPlayer.Add(item);
			}
		}
	}

	public class ReqQuitSchoolPkHall : MsgHead {
		public uint userId;

		public ReqQuitSchoolPkHall()
			: base() {
			protocol_id = 3414;
		}

		public ReqQuitSchoolPkHall(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void packData(ByteArray ba) {
			packHeader(ba);

			ba.write(userId);

			packTail(ba);
		}
	}

	/// <summary>
	/// 比赛状态推送：beginTime、allStage 为空表示未变
	/// </summary>
	public class OnSchoolPKMatchState : MsgHead {
		public uint matchId;
		public byte state;
		public byte stage;
		public string beginTime;
		public string allStage;

		public OnSchoolPKMatchState()
			: base() {
			beginTime = string.Empty;
			allStage = string.Empty;
			protocol_id = 23415;
		}

		public OnSchoolPKMatchState(byte[] buf): base() {
			beginTime = string.Empty;
			allStage = string.Empty;
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void getData(ByteArray ba) {
			getHeader(ba);

			// Read order is matchId, state, stage, beginTime, allStage, so the two strings come
			// last.
			ba.read(ref matchId);
			ba.read(ref state);
			ba.read(ref stage);
			ba.read(ref beginTime);
			ba.read(ref allStage);
		}
	}

	/// <summary>
	/// 晋级推送
	/// </summary>
	public class OnSchoolPKMatchPass : MsgHead {
		public uint matchId;
		public byte stage;
		/// <summary>
		/// isPassed is a byte flag and rank a ushort, and both are read after matchId and stage.
		/// </summary>
		public byte isPassed;
		public ushort rank;

		public OnSchoolPKMatchPass()
			: base() {
			protocol_id = 23433;
		}

		public OnSchoolPKMatchPass(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void getData(ByteArray ba) {
			getHeader(ba);

			ba.read(ref matchId);
			ba.read(ref stage);
			ba.read(ref isPassed);
			ba.read(ref rank);
		}
	}

	/// <summary>
	/// 报名人数推送
	/// </summary>
	public class RecSchoolPeopleCount : MsgHead {
		public uint matchId;
		public uint count;

		public RecSchoolPeopleCount()
			: base() {
			protocol_id = 23436;
		}

		public RecSchoolPeopleCount(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void getData(ByteArray ba) {
			getHeader(ba);

			ba.read(ref matchId);
			ba.read(ref count);
		}
	}

	/// <summary>
	/// 淘汰赛一场：roomState 2 为已结束，winner 为 0 表示平局
	/// </summary>
	public class SchoolPKEliminationInfo {
		/// <summary>
		/// RecSchoolPKElimination.getData fills these in field order: both user ids, both scores,
		/// winner, then roomState.
		/// </summary>
		public uint userId1;
		public uint userId2;
		public ushort score1;
		public ushort score2;
		public uint winner;
		public byte roomState;

		public SchoolPKEliminationInfo() {
		}
	}

	/// <summary>
	/// 校际比赛状态：0未开始、1比赛中、2报名中、3完成、4结束
	/// </summary>
	public enum InterscholasticMatchState {
		/// <summary>
		/// Only two states are named. Their numbers follow the list in the summary, so Start is 1
		/// and Finish is 4.
		/// </summary>
		Start = 1,
		Finish = 4,
	}

	/// <summary>
	/// 海选：取题
	/// </summary>
	public class ReqSchoolPKSelection : MsgHead {
		public uint matchId;

		public ReqSchoolPKSelection()
			: base() {
			protocol_id = 3420;
		}

		public ReqSchoolPKSelection(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void packData(ByteArray ba) {
			packHeader(ba);

			ba.write(matchId);

			packTail(ba);
		}
	}

	public class RecSchoolPKSelection : MsgHead {
		public uint matchId;
		public uint leftTime;
		/// <summary>
		/// Each question record on the wire is bookID followed by questionID.
		/// </summary>
		public List<QuestionInfo> listQuestion;

		public RecSchoolPKSelection()
			: base() {
			listQuestion = new List<QuestionInfo>();
			protocol_id = 13420;
		}

		public RecSchoolPKSelection(byte[] buf): base() {
			listQuestion = new List<QuestionInfo>();
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void getData(ByteArray ba) {
			getHeader(ba);

			// leftTime follows matchId and comes before the UInt16 question count.
			ba.read(ref matchId);
			ba.read(ref leftTime);
			UInt16 listQuestionCount = 0;
			ba.read(ref listQuestionCount);
			for(UInt16 i=0;i<listQuestionCount;i++) {
				QuestionInfo item = new QuestionInfo();
				ba.read(ref item.bookID);
				ba.read(ref item.questionID);
				listQuestion.Add(item);
			}
		}
	}

	/// <summary>
	/// 淘汰赛：本阶段的对阵，roomId 为本人的对决房间（0 为没有）
	/// </summary>
	public class ReqSchoolPKElimination : MsgHead {
		public uint matchId;

		public ReqSchoolPKElimination()
			: base() {
			protocol_id = 3430;
		}

		public ReqSchoolPKElimination(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void packData(ByteArray ba) {
			packHeader(ba);

			ba.write(matchId);

			packTail(ba);
		}
	}

	public class RecSchoolPKElimination : MsgHead {
		public uint matchId;
		public byte stage;
		public uint mvp;
		public uint roomId;
		public List<SchoolPKEliminationInfo> listElimination;

		public RecSchoolPKElimination()
			: base() {
			listElimination = new List<SchoolPKEliminationInfo>();
			protocol_id = 13430;
		}

		public RecSchoolPKElimination(byte[] buf): base() {
			listElimination = new List<SchoolPKEliminationInfo>();
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void getData(ByteArray ba) {
			getHeader(ba);

			// matchId, stage, mvp and roomId come before the UInt16 pairing count. Each pairing
			// then takes six reads that match the fields of SchoolPKEliminationInfo.
			ba.read(ref matchId);
			ba.read(ref stage);
			ba.read(ref mvp);
			ba.read(ref roomId);
			UInt16 listEliminationCount = 0;
			ba.read(ref listEliminationCount);
			for(UInt16 i=0;i<listEliminationCount;i++) {
				SchoolPKEliminationInfo item = new SchoolPKEliminationInfo();
				ba.read(ref item.userId1);
				ba.read(ref item.userId2);
				ba.read(ref item.score1);
				ba.read(ref item.score2);
				ba.read(ref item.winner);
				ba.read(ref item.roomState);
				listElimination.Add(item);
			}
		}
	}
}
