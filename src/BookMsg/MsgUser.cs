/*
 * Message classes for account and player actions: password change, face registration, notice and
 * task pushes, student profile, bag contents, equipping clothes or pets, and the rest check. Each
 * request writes its fields between packHeader and packTail, and each reply reads getHeader and
 * then its fields in the order the server writes them. Reply ids are the request id with one
 * leading digit added (2100 to 22100, 4000 to 14000, 1111 to 11111). 22155 and 22304 have no
 * request class here. The byte[] constructors decode the buffer at once through getData.
 */
using System;
using System.Collections.Generic;

namespace BookMsg {
	/// <summary>
	/// 修改密码：新旧密码均为 MD5(userID@jalvoto@密码)
	/// </summary>
	public class ReqChangePwd : MsgHead {
		public uint userID;
		public string pwd0;
		public string pwd1;

		public ReqChangePwd()
			: base() {
			pwd0 = string.Empty;
			pwd1 = string.Empty;
			protocol_id = 2100;
		}

		public ReqChangePwd(byte[] buf): base() {
			pwd0 = string.Empty;
			pwd1 = string.Empty;
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void packData(ByteArray ba) {
			packHeader(ba);

			ba.write(userID);
			// Both strings are written exactly as set, and packData does no hashing itself.
			// Callers therefore have to put the digests into pwd0 and pwd1 before packing.
			ba.write(pwd0);
			ba.write(pwd1);

			packTail(ba);
		}
	}

	public class RecChangePwd : MsgHead {
		public sbyte result;

		public RecChangePwd()
			: base() {
			protocol_id = 22100;
		}

		public RecChangePwd(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void getData(ByteArray ba) {
			getHeader(ba);

			ba.read(ref result);
		}
	}

	/// <summary>
	/// 人脸注册
	/// </summary>
	public class ReqFaceLivenessLogin : MsgHead {
		public uint userID;

		public ReqFaceLivenessLogin()
			: base() {
			protocol_id = 4000;
		}

		public ReqFaceLivenessLogin(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void packData(ByteArray ba) {
			packHeader(ba);

			ba.write(userID);

			packTail(ba);
		}
	}

	public class RecFaceLivenessLogin : MsgHead {
		public sbyte result;

		public RecFaceLivenessLogin()
			: base() {
			protocol_id = 14000;
		}

		public RecFaceLivenessLogin(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void getData(ByteArray ba) {
			getHeader(ba);

			ba.read(ref result);
		}
	}

	/// <summary>
	/// 新公告推送
	/// </summary>
	public class RecNewNotice : MsgHead {
		/// <summary>
		/// This is a single byte flag, and getData reads nothing else after the header.
		/// </summary>
		public byte newNotice;

		public RecNewNotice()
			: base() {
			protocol_id = 22155;
		}

		public RecNewNotice(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void getData(ByteArray ba) {
			getHeader(ba);

			ba.read(ref newNotice);
		}
	}

	/// <summary>
	/// 新阅读任务推送
	/// </summary>
	public class RecNewTask : MsgHead {
		public byte newTask;

		public RecNewTask()
			: base() {
			protocol_id = 22304;
		}

		public RecNewTask(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void getData(ByteArray ba) {
			getHeader(ba);

			ba.read(ref newTask);
		}
	}

	/// <summary>
	/// 学生信息
	/// </summary>
	public class BookLastInfo {
		/// <summary>
		/// RecStuInfo.getData fills these fields, bookID first and then bookName.
		/// </summary>
		public uint bookID;
		public string bookName;

		public BookLastInfo() {
			bookName = string.Empty;
		}
	}

	public class ReqStuInfo : MsgHead {
		public uint userID;

		public ReqStuInfo()
			: base() {
			protocol_id = 2151;
		}

		public ReqStuInfo(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void packData(ByteArray ba) {
			packHeader(ba);

			ba.write(userID);

			packTail(ba);
		}
	}

	public class RecStuInfo : MsgHead {
		public string name;
		public byte gradeNo;
		public byte classNo;
		public uint star;
		/// <summary>
		/// bookCount is its own uint on the wire and is not derived from listBook, so the two
		/// values can differ.
		/// </summary>
		public uint bookCount;
		public List<BookLastInfo> listBook;
		public byte sex;
		public uint clothing;
		public uint pet;

		public RecStuInfo()
			: base() {
			name = string.Empty;
			listBook = new List<BookLastInfo>();
			protocol_id = 22151;
		}

		public RecStuInfo(byte[] buf): base() {
			name = string.Empty;
			listBook = new List<BookLastInfo>();
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void getData(ByteArray ba) {
			getHeader(ba);

			ba.read(ref name);
			ba.read(ref gradeNo);
			ba.read(ref classNo);
			ba.read(ref star);
			ba.read(ref bookCount);
			// The book list sits in the middle of the record. Its UInt16 count and all its entries
			// must be read exactly, or sex, clothing and pet are read from the wrong bytes.
			UInt16 listBookCount = 0;
			ba.read(ref listBookCount);
			for(UInt16 i=0;i<listBookCount;i++) {
				BookLastInfo item = new BookLastInfo();
				ba.read(ref item.bookID);
				ba.read(ref item.bookName);
				listBook.Add(item);
			}
			ba.read(ref sex);
			ba.read(ref clothing);
			ba.read(ref pet);
		}
	}

	/// <summary>
	/// 背包
	/// </summary>
	public class ReqBagInfo : MsgHead {
		public uint userID;

		public ReqBagInfo()
			: base() {
			protocol_id = 2110;
		}

		public ReqBagInfo(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void packData(ByteArray ba) {
			packHeader(ba);

			ba.write(userID);

			packTail(ba);
		}
	}

	public class RecBagInfo : MsgHead {
		/// <summary>
		/// Each bag entry on the wire is itemID followed by itemCount.
		/// </summary>
		public List<BagInfo> listBag;

		public RecBagInfo()
			: base() {
			listBag = new List<BagInfo>();
			protocol_id = 22110;
		}

		public RecBagInfo(byte[] buf): base() {
			listBag = new List<BagInfo>();
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void getData(ByteArray ba) {
			getHeader(ba);

			UInt16 listBagCount = 0;
			ba.read(ref listBagCount);
			for(UInt16 i=0;i<listBagCount;i++) {
				BagInfo item = new BagInfo();
				ba.read(ref item.itemID);
				ba.read(ref item.itemCount);
				listBag.Add(item);
			}
		}
	}

	public class ReqUseCloth : MsgHead {
		public uint userID;
		/// <summary>
		/// clothID is written after userID. RecUseCloth sends back a clothID next to its result.
		/// </summary>
		public uint clothID;

		public ReqUseCloth()
			: base() {
			protocol_id = 2111;
		}

		public ReqUseCloth(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void packData(ByteArray ba) {
			packHeader(ba);

			ba.write(userID);
			ba.write(clothID);

			packTail(ba);
		}
	}

	public class RecUseCloth : MsgHead {
		public sbyte result;
		public uint clothID;

		public RecUseCloth()
			: base() {
			protocol_id = 22111;
		}

		public RecUseCloth(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void getData(ByteArray ba) {
			getHeader(ba);

			// result is read before the returned clothID.
			ba.read(ref result);
			ba.read(ref clothID);
		}
	}

	public class ReqUsePet : MsgHead {
		public uint userID;
		public uint petID;

		public ReqUsePet()
			: base() {
			protocol_id = 2112;
		}

		public ReqUsePet(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void packData(ByteArray ba) {
			packHeader(ba);

			ba.write(userID);
			ba.write(petID);

			packTail(ba);
		}
	}

	public class RecUsePet : MsgHead {
		public sbyte result;
		public uint petID;

		public RecUsePet()
			: base() {
			protocol_id = 22112;
		}

		public RecUsePet(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void getData(ByteArray ba) {
			getHeader(ba);

			ba.read(ref result);
			ba.read(ref petID);
		}
	}

	/// <summary>
	/// 休息检查
	/// </summary>
	public class ReqCheckQuit : MsgHead {
		public uint userId;
		/// <summary>
		/// stopType is a signed byte written after userId.
		/// </summary>
		public sbyte stopType;

		public ReqCheckQuit()
			: base() {
			protocol_id = 1111;
		}

		public ReqCheckQuit(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void packData(ByteArray ba) {
			packHeader(ba);

			ba.write(userId);
			ba.write(stopType);

			packTail(ba);
		}
	}

	public class RecCheckQuit : MsgHead {
		public sbyte result;

		public RecCheckQuit()
			: base() {
			protocol_id = 11111;
		}

		public RecCheckQuit(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void getData(ByteArray ba) {
			getHeader(ba);

			ba.read(ref result);
		}
	}
}
