/*
 * Message classes for account lookup, logout, face and fingerprint login, and machine-code
 * registration, plus the records their replies carry. Req classes write their fields between
 * packHeader and packTail in declaration order. Rec classes call getHeader and then read fields in
 * the same order, with lists sent as a UInt16 count followed by fixed-order records. Most response
 * ids here are the request id plus 20000; the face-login pair, 4002 and 14002, differs by 10000.
 * Every string field is set to string.Empty in every constructor of its class, so none starts out
 * null.
 */
using System;
using System.Collections.Generic;

namespace BookMsg {
	/// <summary>
	/// 配置项：键值对，登录后由 recLoginConfig 读取
	/// </summary>
	public class ConfigInfo {
		public string key;
		public string value;

		public ConfigInfo() {
			key = string.Empty;
			value = string.Empty;
		}
	}

	/// <summary>
	/// 背包物品
	/// </summary>
	public class BagInfo {
		public uint itemID;
		public uint itemCount;

		public BagInfo() {
		}
	}

	/// <summary>
	/// 公告
	/// </summary>
	public class AnnounceInfo {
		public uint noticeID;
		public byte type;
		public string note;

		public AnnounceInfo() {
			note = string.Empty;
		}
	}

	/// <summary>
	/// 按账号取用户ID
	/// </summary>
	public class ReqGetUserID : MsgHead {
		public string code;

		public ReqGetUserID()
			: base() {
			code = string.Empty;
			protocol_id = 2001;
		}

		public ReqGetUserID(byte[] buf): base() {
			code = string.Empty;
			ByteArray ba = new ByteArray(buf);
			// ReqGetUserID has no getData override, so parsing here relies on MsgHead's version.
			getData(ba);
		}

		public override void packData(ByteArray ba) {
			packHeader(ba);

			// Only the code string is sent after the header.
			ba.write(code);

			packTail(ba);
		}
	}

	public class RecGetUserID : MsgHead {
		public sbyte result;
		public uint userID;

		public RecGetUserID()
			: base() {
			protocol_id = 22001;
		}

		public RecGetUserID(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void getData(ByteArray ba) {
			getHeader(ba);

			// result is signed and precedes userID. Both are read whatever result holds, since
			// getData has no branch.
			ba.read(ref result);
			ba.read(ref userID);
		}
	}

	/// <summary>
	/// 按拼音首字母查找本校学生
	/// </summary>
	public class PinyinInfo {
		public uint userID;
		public string account;
		public string name;
		public byte gradeNo;
		public byte classNo;

		public PinyinInfo() {
			account = string.Empty;
			name = string.Empty;
		}
	}

	public class ReqGetUserPinyin : MsgHead {
		public uint schoolID;
		public string pinyin;

		public ReqGetUserPinyin()
			: base() {
			pinyin = string.Empty;
			protocol_id = 2002;
		}

		public ReqGetUserPinyin(byte[] buf): base() {
			pinyin = string.Empty;
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void packData(ByteArray ba) {
			packHeader(ba);

			// schoolID is written before the pinyin string, and the server reads them in that
			// order.
			ba.write(schoolID);
			ba.write(pinyin);

			packTail(ba);
		}
	}

	public class RecGetUserPinyin : MsgHead {
		public List<PinyinInfo> listPinyin;

		public RecGetUserPinyin()
			: base() {
			listPinyin = new List<PinyinInfo>();
			protocol_id = 22002;
		}

		public RecGetUserPinyin(byte[] buf): base() {
			listPinyin = new List<PinyinInfo>();
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void getData(ByteArray ba) {
			getHeader(ba);

			UInt16 listPinyinCount = 0;
			ba.read(ref listPinyinCount);
			// Each row is userID, account, name, gradeNo, classNo, which is the same five fields
			// in the same order as the rows in RecFaceDetectLogin.
			for(UInt16 i=0;i<listPinyinCount;i++) {
				PinyinInfo item = new PinyinInfo();
				ba.read(ref item.userID);
				ba.read(ref item.account);
				ba.read(ref item.name);
				ba.read(ref item.gradeNo);
				ba.read(ref item.classNo);
				listPinyin.Add(item);
			}
		}
	}

	public class ReqLogout : MsgHead {
		public uint userID;

		public ReqLogout()
			: base() {
			protocol_id = 2010;
		}

		public ReqLogout(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void packData(ByteArray ba) {
			packHeader(ba);

			ba.write(userID);

			packTail(ba);
		}
	}

	public class RecLogout : MsgHead {
		public sbyte result;

		public RecLogout()
			: base() {
			protocol_id = 22010;
		}

		public RecLogout(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void getData(ByteArray ba) {
			getHeader(ba);

			// The reply carries only the signed result after the header.
			ba.read(ref result);
		}
	}

	/// <summary>
	/// 人脸识别登录：上传的照片名 + 学校，返回匹配的账号列表
	/// </summary>
	public class FaceDetectInfo {
		public uint userID;
		public string account;
		public string name;
		public byte gradeNo;
		public byte classNo;

		public FaceDetectInfo() {
			account = string.Empty;
			name = string.Empty;
		}
	}

	public class ReqFaceDetectLogin : MsgHead {
		public string facename;
		public uint schoolID;

		public ReqFaceDetectLogin()
			: base() {
			facename = string.Empty;
			protocol_id = 4002;
		}

		public ReqFaceDetectLogin(byte[] buf): base() {
			facename = string.Empty;
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void packData(ByteArray ba) {
			packHeader(ba);

			// facename goes before schoolID here, the opposite of ReqGetUserPinyin, which sends
			// the school first and then the text.
			ba.write(facename);
			ba.write(schoolID);

			packTail(ba);
		}
	}

	public class RecFaceDetectLogin : MsgHead {
		public sbyte result;
		public string faceCode;
		public List<FaceDetectInfo> listFaceDetect;

		public RecFaceDetectLogin()
			: base() {
			faceCode = string.Empty;
			listFaceDetect = new List<FaceDetectInfo>();
			protocol_id = 14002;
		}

		public RecFaceDetectLogin(byte[] buf): base() {
			faceCode = string.Empty;
			listFaceDetect = new List<FaceDetectInfo>();
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void getData(ByteArray ba) {
			getHeader(ba);

			ba.read(ref result);
			// faceCode is read between result and the list count, so the list always follows it in
			// the stream.
			ba.read(ref faceCode);
			UInt16 listFaceDetectCount = 0;
			ba.read(ref listFaceDetectCount);
			// A count of 0 gives an empty listFaceDetect; a count of 3 reads three five-field
			// records.
			for(UInt16 i=0;i<listFaceDetectCount;i++) {
				FaceDetectInfo item = new FaceDetectInfo();
				ba.read(ref item.userID);
				ba.read(ref item.account);
				ba.read(ref item.name);
				ba.read(ref item.gradeNo);
				ba.read(ref item.classNo);
				listFaceDetect.Add(item);
			}
		}
	}

	/// <summary>
	/// 注册机器码
	/// </summary>
	public class ReqRegMac : MsgHead {
		public uint schoolID;
		public string mac;
		public string macNew;

		public ReqRegMac()
			: base() {
			mac = string.Empty;
			macNew = string.Empty;
			protocol_id = 2401;
		}

		public ReqRegMac(byte[] buf): base() {
			mac = string.Empty;
			macNew = string.Empty;
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void packData(ByteArray ba) {
			packHeader(ba);

			// Sends schoolID and then two strings, mac before macNew.
			ba.write(schoolID);
			ba.write(mac);
			ba.write(macNew);

			packTail(ba);
		}
	}

	public class RecRegMac : MsgHead {
		public uint schoolID;
		public string maccode;
		public byte specialFlag;

		public RecRegMac()
			: base() {
			maccode = string.Empty;
			protocol_id = 22401;
		}

		public RecRegMac(byte[] buf): base() {
			maccode = string.Empty;
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void getData(ByteArray ba) {
			getHeader(ba);

			ba.read(ref schoolID);
			ba.read(ref maccode);
			// specialFlag is the last byte of this reply; RecNewSchoolByMac also carries a
			// specialFlag, read third there.
			ba.read(ref specialFlag);
		}
	}

	/// <summary>
	/// 按机器码取学校
	/// </summary>
	public class ReqNewSchoolByMac : MsgHead {
		public string mac;

		public ReqNewSchoolByMac()
			: base() {
			mac = string.Empty;
			protocol_id = 2400;
		}

		public ReqNewSchoolByMac(byte[] buf): base() {
			mac = string.Empty;
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void packData(ByteArray ba) {
			packHeader(ba);

			ba.write(mac);

			packTail(ba);
		}
	}

	public class RecNewSchoolByMac : MsgHead {
		public uint schoolID;
		public byte schoolType;
		public byte specialFlag;
		public byte cameraFlag;
		public uint gradeID;
		public byte gradeNo;
		public uint classID;
		public byte classNo;

		public RecNewSchoolByMac()
			: base() {
			protocol_id = 22400;
		}

		public RecNewSchoolByMac(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void getData(ByteArray ba) {
			getHeader(ba);

			// Each read uses the overload for the field's declared type. The mix of uint and byte
			// fields and their order together fix the layout, so neither can change alone.
			ba.read(ref schoolID);
			ba.read(ref schoolType);
			ba.read(ref specialFlag);
			ba.read(ref cameraFlag);
			ba.read(ref gradeID);
			ba.read(ref gradeNo);
			ba.read(ref classID);
			ba.read(ref classNo);
		}
	}

	/// <summary>
	/// 注册指纹
	/// </summary>
	public class ReqRegFinger : MsgHead {
		public uint userID;
		public string finger1;
		public string finger2;
		public string fingerTemplate;

		public ReqRegFinger()
			: base() {
			finger1 = string.Empty;
			finger2 = string.Empty;
			fingerTemplate = string.Empty;
			protocol_id = 2101;
		}

		public ReqRegFinger(byte[] buf): base() {
			finger1 = string.Empty;
			finger2 = string.Empty;
			fingerTemplate = string.Empty;
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void packData(ByteArray ba) {
			packHeader(ba);

			// userID goes first, then the three strings in the order finger1, finger2,
			// fingerTemplate.
			ba.write(userID);
			ba.write(finger1);
			ba.write(finger2);
			ba.write(fingerTemplate);

			packTail(ba);
		}
	}

	public class RecRegFinger : MsgHead {
		public sbyte result;
		public string msg;

		public RecRegFinger()
			: base() {
			msg = string.Empty;
			protocol_id = 22101;
		}

		public RecRegFinger(byte[] buf): base() {
			msg = string.Empty;
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void getData(ByteArray ba) {
			getHeader(ba);

			// msg is read after result whatever result holds.
			ba.read(ref result);
			ba.read(ref msg);
		}
	}
}
