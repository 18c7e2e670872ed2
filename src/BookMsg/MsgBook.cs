/*
 * Message classes for the book, chapter, answering and exam exchanges with the server. Each Req
 * class sets its protocol id and serialises its fields in declaration order between packHeader and
 * packTail. Each Rec class reads the header and then its fields in the same fixed order. Lists are
 * sent as a UInt16 count followed by that many records, and the plain Info classes are the records
 * those lists hold. In this file each response id is its request id plus 20000, for example 2220
 * and 22220.
 */
using System;
using System.Collections.Generic;

namespace BookMsg {
	/// <summary>
	/// 书目：书库列表中的一本书
	/// </summary>
	public class BookInfo {
		public uint bookID;
		public string bookName;
		public byte hot;
		public byte recommend;
		public string updateTime;

		public BookInfo() {
			// Strings start as empty rather than null, so a record that is only partly filled
			// still has usable text fields.
			bookName = string.Empty;
			updateTime = string.Empty;
		}
	}

	/// <summary>
	/// 章节信息
	/// </summary>
	public class ChapterInfo {
		public byte star;
		public uint cd;
		public byte state;

		public ChapterInfo() {
		}
	}

	public class ReqChapterInfo : MsgHead {
		public uint userID;
		public uint bookID;

		public ReqChapterInfo()
			: base() {
			protocol_id = 2210;
		}

		public ReqChapterInfo(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			// ReqChapterInfo does not override getData, so parsing here goes through MsgHead's
			// version.
			getData(ba);
		}

		/// <summary>
		/// The write order here is the wire layout: userID then bookID; swapping these lines
		/// changes what the server reads.
		/// </summary>
		public override void packData(ByteArray ba) {
			packHeader(ba);

			ba.write(userID);
			ba.write(bookID);

			packTail(ba);
		}
	}

	public class RecChapterInfo : MsgHead {
		public List<ChapterInfo> listChapter;

		public RecChapterInfo()
			: base() {
			listChapter = new List<ChapterInfo>();
			protocol_id = 22210;
		}

		public RecChapterInfo(byte[] buf): base() {
			// The list is created before getData because getData only appends to it.
			listChapter = new List<ChapterInfo>();
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void getData(ByteArray ba) {
			getHeader(ba);

			// The count is read as UInt16, so one message carries at most 65535 chapters; a count
			// of 0 leaves listChapter empty.
			UInt16 listChapterCount = 0;
			ba.read(ref listChapterCount);
			// Each record is three reads in the order star, cd, state; for example, a count of 2
			// consumes two such triples.
			for(UInt16 i=0;i<listChapterCount;i++) {
				ChapterInfo item = new ChapterInfo();
				ba.read(ref item.star);
				ba.read(ref item.cd);
				ba.read(ref item.state);
				listChapter.Add(item);
			}
		}
	}

	/// <summary>
	/// 开始答题：result 非 1 时 cd 为剩余冷却秒数
	/// </summary>
	public class ReqAnswerBegin : MsgHead {
		public uint userID;
		public uint bookID;
		public uint chapterID;

		public ReqAnswerBegin()
			: base() {
			protocol_id = 2220;
		}

		public ReqAnswerBegin(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void packData(ByteArray ba) {
			packHeader(ba);

			ba.write(userID);
			ba.write(bookID);
			ba.write(chapterID);

			packTail(ba);
		}
	}

	public class RecAnswerBegin : MsgHead {
		public sbyte result;
		public uint cd;

		public RecAnswerBegin()
			: base() {
			protocol_id = 22220;
		}

		public RecAnswerBegin(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void getData(ByteArray ba) {
			getHeader(ba);

			// result must be read before cd, matching the server's field order.
			ba.read(ref result);
			ba.read(ref cd);
		}
	}

	/// <summary>
	/// 章节排名
	/// </summary>
	public class RankInfo {
		public ushort rank;
		public string name;
		public ushort star;

		public RankInfo() {
			name = string.Empty;
		}
	}

	/// <summary>
	/// 答题结束
	/// </summary>
	public class ReqAnswerEnd : MsgHead {
		public uint userID;
		public uint bookID;
		public uint chapterID;
		public ushort mright;
		public ushort tright;
		/// <summary>
		/// Sent as a float. ba.write is chosen by the field's static type, so changing this type
		/// changes the overload used and the bytes sent.
		/// </summary>
		public float answerTime;

		public ReqAnswerEnd()
			: base() {
			protocol_id = 2221;
		}

		public ReqAnswerEnd(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void packData(ByteArray ba) {
			packHeader(ba);

			ba.write(userID);
			ba.write(bookID);
			ba.write(chapterID);
			ba.write(mright);
			ba.write(tright);
			ba.write(answerTime);

			packTail(ba);
		}
	}

	public class RecAnswerEnd : MsgHead {
		public byte state;
		public byte chapterStar;
		public byte tryNum;
		public uint awardGold;
		public uint gold;
		public uint star;
		public List<RankInfo> listRank;
		public RankInfo myRank;

		public RecAnswerEnd()
			: base() {
			listRank = new List<RankInfo>();
			// myRank is allocated up front because getData reads into its fields by ref; a null
			// myRank would throw at the first read.
			myRank = new RankInfo();
			protocol_id = 22221;
		}

		public RecAnswerEnd(byte[] buf): base() {
			listRank = new List<RankInfo>();
			myRank = new RankInfo();
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void getData(ByteArray ba) {
			getHeader(ba);

			ba.read(ref state);
			ba.read(ref chapterStar);
			ba.read(ref tryNum);
			ba.read(ref awardGold);
			ba.read(ref gold);
			ba.read(ref star);
			UInt16 listRankCount = 0;
			ba.read(ref listRankCount);
			// The rank rows are read first, and myRank's three fields follow the whole list. The
			// count must be correct for those trailing fields to line up.
			for(UInt16 i=0;i<listRankCount;i++) {
				RankInfo item = new RankInfo();
				ba.read(ref item.rank);
				ba.read(ref item.name);
				ba.read(ref item.star);
				listRank.Add(item);
			}
			ba.read(ref myRank.rank);
			ba.read(ref myRank.name);
			ba.read(ref myRank.star);
		}
	}

	/// <summary>
	/// 考试
	/// </summary>
	public class ExamInfo {
		public uint examID;
		public string beginTime;
		public string endTime;
		public int leftTime;
		public List<uint> listBook;

		public ExamInfo() {
			beginTime = string.Empty;
			endTime = string.Empty;
			// listBook starts empty because RecExam.getData appends each book id to it.
			listBook = new List<uint>();
		}
	}

	public class ReqExam : MsgHead {
		public uint userID;

		public ReqExam()
			: base() {
			protocol_id = 2300;
		}

		public ReqExam(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void packData(ByteArray ba) {
			packHeader(ba);

			ba.write(userID);

			packTail(ba);
		}
	}

	public class RecExam : MsgHead {
		public List<ExamInfo> listExam;

		public RecExam()
			: base() {
			listExam = new List<ExamInfo>();
			protocol_id = 22300;
		}

		public RecExam(byte[] buf): base() {
			listExam = new List<ExamInfo>();
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void getData(ByteArray ba) {
			getHeader(ba);

			UInt16 listExamCount = 0;
			ba.read(ref listExamCount);
			for(UInt16 i=0;i<listExamCount;i++) {
				ExamInfo item = new ExamInfo();
				ba.read(ref item.examID);
				ba.read(ref item.beginTime);
				ba.read(ref item.endTime);
				ba.read(ref item.leftTime);
				// Each exam carries its own UInt16 book count. For example, an exam with 2 books
				// reads 2 and then two uint ids before the next exam's examID.
				UInt16 listBookCount = 0;
				ba.read(ref listBookCount);
				for(UInt16 j=0;j<listBookCount;j++) {
					uint item1 = 0;
					ba.read(ref item1);
					item.listBook.Add(item1);
				}
				listExam.Add(item);
			}
		}
	}

	public class QuestionInfo {
		public uint bookID;
		public uint questionID;

		public QuestionInfo() {
		}
	}

	public class ReqExamBegin : MsgHead {
		public uint userID;
		public uint examID;

		public ReqExamBegin()
			: base() {
			protocol_id = 2301;
		}

		public ReqExamBegin(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void packData(ByteArray ba) {
			packHeader(ba);

			ba.write(userID);
			ba.write(examID);

			packTail(ba);
		}
	}

	public class RecExamBegin : MsgHead {
		public uint leftTime;
		public List<QuestionInfo> listQuestion;

		public RecExamBegin()
			: base() {
			listQuestion = new List<QuestionInfo>();
			protocol_id = 22301;
		}

		public RecExamBegin(byte[] buf): base() {
			listQuestion = new List<QuestionInfo>();
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void getData(ByteArray ba) {
			getHeader(ba);

			// leftTime precedes the question list in this reply, so it is read before the count.
			ba.read(ref leftTime);
			UInt16 listQuestionCount = 0;
			ba.read(ref listQuestionCount);
			for(UInt16 i=0;i<listQuestionCount;i++) {
				QuestionInfo item = new QuestionInfo();
				// Each question record is two uints, bookID then questionID, with no per-record
				// length.
				ba.read(ref item.bookID);
				ba.read(ref item.questionID);
				listQuestion.Add(item);
			}
		}
	}

	public class ReqExamEnd : MsgHead {
		public uint userID;
		public uint examID;
		public ushort right;

		public ReqExamEnd()
			: base() {
			protocol_id = 2302;
		}

		public ReqExamEnd(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void packData(ByteArray ba) {
			packHeader(ba);

			ba.write(userID);
			ba.write(examID);
			// right is a ushort written after the two uint ids.
			ba.write(right);

			packTail(ba);
		}
	}

	public class RecExamEnd : MsgHead {
		public int score;

		public RecExamEnd()
			: base() {
			protocol_id = 22302;
		}

		public RecExamEnd(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void getData(ByteArray ba) {
			getHeader(ba);

			// score is a signed int read directly after the header; it is the reply's only field.
			ba.read(ref score);
		}
	}
}
