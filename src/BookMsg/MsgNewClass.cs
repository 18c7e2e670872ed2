/*
 * Defines login-related request and response messages, each derived from MsgHead. Request classes
 * set a protocol_id in their parameterless constructor, and packData writes the header, then the
 * body fields, then the tail into a ByteArray. Response classes read the header and then the body
 * from a received buffer in getData. The order of the writes and reads is the wire layout, so it
 * must match what the peer sends or expects. Strings and lists are created before parsing, so a
 * field that is never read is empty rather than null.
 */
using System;
using System.Collections.Generic;

namespace BookMsg { 
    public class ReqNewLogin : MsgHead {
		public byte action;
		public string code;
		public string pwd;
		public UInt32 schoolID;
		public string platform;
        public string machineCode;
        public string version;

        /// <summary>
        /// Every string starts empty, so packData never writes a null string for a field the caller
        /// leaves unset. The id 2003 identifies this request, and its response class below uses
        /// 22003.
        /// </summary>
        public ReqNewLogin()
            : base() {
			code = string.Empty;
			pwd = string.Empty;
			platform = string.Empty;
            machineCode = string.Empty;
            version= string.Empty;
			protocol_id = 2003;
		}

		/// <summary>
		/// Gives the strings the same empty defaults as the parameterless constructor, then wraps
		/// buf in a ByteArray and parses it at once with getData.
		/// </summary>
		public ReqNewLogin(byte[] buf): base() {
			code = string.Empty;
			pwd = string.Empty;
			platform = string.Empty;
            machineCode = string.Empty;
            version = string.Empty;
            ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		/// <summary>
		/// The sequence between packHeader and packTail is the request body: action, code, pwd,
		/// schoolID, platform, machineCode, version. Moving or inserting a write shifts every field
		/// after it in the bytes the server parses.
		/// </summary>
		public override void packData(ByteArray ba) {
			packHeader(ba);

			ba.write(action);
			ba.write(code);
			ba.write(pwd);
			ba.write(schoolID);
			ba.write(platform);
            ba.write(machineCode);
            ba.write(version);
			
			packTail(ba);
		}
	}

	public class TimeInfo {
		public UInt16 time1;
		public UInt16 time2;
		public byte type;

		public TimeInfo(){}
	}

	public class RecNewLogin : MsgHead {
		/// <summary>
		/// Signed, unlike the byte result fields of the other responses, so negative values arrive
		/// intact.
		/// </summary>
		public SByte result;
		public UInt32 userID;
		public string account;
		public string name;
		public UInt32 schoolID;
		public string schoolName;
		public byte userType;
		public UInt32 gradeID;
		public byte gradeNo;
		public UInt32 classID;
		public byte classNo;

		public UInt32 gold;
		public UInt32 star;
		public byte sex;
		public UInt32 pet;
		public UInt32 cloth;

		public UInt32 lastBookID;
		public UInt32 lastChapterID;

		public byte fingerFlag;
		public byte specialFlag;

		public string serverTime;

		public UInt16 quitTime1;
		public UInt16 quitTime2;
		public byte quitType;

		public string qrCodeString;
        public byte schoolType;
        public string tips;
        public UInt16 restSecond;

        /// <summary>
        /// protocol_id 22003 is set only here. The byte[] constructor leaves it to whatever
        /// getHeader reads.
        /// </summary>
        public RecNewLogin()
            : base() {
			account = string.Empty;
			name = string.Empty;
			schoolName = string.Empty;
			serverTime = string.Empty;
			qrCodeString = string.Empty;
            tips = string.Empty;
			protocol_id = 22003;
		}

		public RecNewLogin(byte[] buf): base() {
			account = string.Empty;
			name = string.Empty;
			schoolName = string.Empty;
			serverTime = string.Empty;
			qrCodeString = string.Empty;
            tips = string.Empty;
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		/// <summary>
		/// The reads take the buffer in sequence with no offsets or tags, so each must match the
		/// server's field type and position. A missing or extra read misaligns every later field,
		/// up to restSecond, which is the final value in the body.
		/// </summary>
		public override void getData(ByteArray ba) {
			getHeader(ba);

			ba.read(ref result);
			ba.read(ref userID);
			ba.read(ref account);
			ba.read(ref name);
			ba.read(ref schoolID);
			ba.read(ref schoolName);
			ba.read(ref userType);
			ba.read(ref gradeID);
			ba.read(ref gradeNo);
			ba.read(ref classID);
			ba.read(ref classNo);

			ba.read(ref gold);
			ba.read(ref star);
			ba.read(ref sex);
			ba.read(ref pet);
			ba.read(ref cloth);

			ba.read(ref lastBookID);
			ba.read(ref lastChapterID);

			ba.read(ref fingerFlag);
			ba.read(ref specialFlag);

			// serverTime arrives as a string, not a number, so any conversion to a time value is
			// left to the caller.
			ba.read(ref serverTime);

			ba.read(ref quitTime1);
			ba.read(ref quitTime2);
			ba.read(ref quitType);

			ba.read(ref qrCodeString);

            ba.read(ref schoolType);
            ba.read(ref tips);

            ba.read(ref restSecond);
        }
	}

	public class ReqLoginConfig : MsgHead {
		public UInt32 userID;

		public ReqLoginConfig()
            : base() {
			protocol_id = 2006;
		}

		public ReqLoginConfig(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void packData(ByteArray ba) {
			packHeader(ba);
			
			ba.write(userID);
			
			packTail(ba);
		}
	}

	public class RecLoginConfig : MsgHead {
		/// <summary>
		/// The three lists are filled by getData in the order config, bag, notice. The two flag
		/// bytes sit between bag and notice on the wire.
		/// </summary>
		public List<ConfigInfo> listConfig;
		public List<BagInfo> listBag;
		public byte newNotice;
		public byte newTask;
		public List<AnnounceInfo> listNotice;

		public RecLoginConfig()
            : base() {
			listConfig = new List<ConfigInfo>();
			listBag = new List<BagInfo>();
			listNotice = new List<AnnounceInfo>();
			protocol_id = 22006;
		}

		public RecLoginConfig(byte[] buf): base() {
			listConfig = new List<ConfigInfo>();
			listBag = new List<BagInfo>();
			listNotice = new List<AnnounceInfo>();
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		/// <summary>
		/// The body is three UInt16-count-prefixed lists with newNotice and newTask between the
		/// second and third. One len variable is reused, and each ba.read(ref len) replaces the
		/// previous count before its loop runs. A count of 0 skips the loop and leaves that list
		/// empty.
		/// </summary>
		public override void getData(ByteArray ba) {
			getHeader(ba);

			UInt16 len = 0;
			ba.read(ref len);
			// i has the same UInt16 type as len and the test is i<len, so even a count of 65535
			// ends at i=65535 without wrapping.
			for(UInt16 i=0;i<len;i++) {
				ConfigInfo item = new ConfigInfo();
				ba.read(ref item.key);
				ba.read(ref item.value);
				listConfig.Add(item);
			}

			ba.read(ref len);
			for(UInt16 i=0;i<len;i++) {
				BagInfo item = new BagInfo();
				ba.read(ref item.itemID);
				ba.read(ref item.itemCount);
				listBag.Add(item);
			}

			ba.read(ref newNotice);
			ba.read(ref newTask);

			// Third count read into the same len; the notice list is last, so nothing follows it
			// in the body.
			ba.read(ref len);
			for(UInt16 i=0;i<len;i++) {
				AnnounceInfo item = new AnnounceInfo();
				ba.read(ref item.noticeID);
				ba.read(ref item.type);
				ba.read(ref item.note);
				listNotice.Add(item);
			}
		}
	}

	public class ReqCopywriting : MsgHead {
		public UInt32 userID;

		public ReqCopywriting()
            : base() {
			protocol_id = 2007;
		}

		public ReqCopywriting(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		public override void packData(ByteArray ba) {
			packHeader(ba);
			
			ba.write(userID);
			
			packTail(ba);
		}
	}

	/// <summary>
	/// One copywriting entry. The text starts empty so an entry is never null-valued before getData
	/// fills it.
	/// </summary>
	public class Copywriting {
		public ushort copywritingID;
		public byte copywritingType;
		public string copywriting;

		public Copywriting(){
			copywriting = string.Empty;
		}
	}

	public class RecCopywriting : MsgHead {
		public List<Copywriting> listCopywriting;

		public RecCopywriting()
            : base() {
			listCopywriting = new List<Copywriting>();
			protocol_id = 22007;
		}

		public RecCopywriting(byte[] buf): base() {
			listCopywriting = new List<Copywriting>();
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		/// <summary>
		/// A UInt16 count followed by that many entries, each with a ushort id, a type byte and a
		/// string. For example, a count of 2 yields two Copywriting objects appended in wire order.
		/// </summary>
		public override void getData(ByteArray ba) {
			getHeader(ba);

			UInt16 len = 0;
			ba.read(ref len);
			for(UInt16 i=0;i<len;i++) {
				Copywriting item = new Copywriting();
				ba.read(ref item.copywritingID);
				ba.read(ref item.copywritingType);
				ba.read(ref item.copywriting);
				listCopywriting.Add(item);
			}
		}

	}

	public class ReqTouristLogout : MsgHead {
		public UInt32 userid;

		public ReqTouristLogout()
            : base() {
			protocol_id = 2005;
		}

		public ReqTouristLogout(byte[] buf): base() {
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		/// <summary>
		/// The body is only the UInt32 userid between header and tail.
		/// </summary>
		public override void packData(ByteArray ba) {
			packHeader(ba);
			ba.write(userid);
			packTail(ba);
		}
	}

	public class RecTouristLogout : MsgHead {
		public byte result;
		public string qrstring;

		public RecTouristLogout()
            : base() {
			qrstring = string.Empty;
			protocol_id = 22005;
		}

		public RecTouristLogout(byte[] buf): base() {
			qrstring = string.Empty;
			ByteArray ba = new ByteArray(buf);
			getData(ba);
		}

		/// <summary>
		/// The body holds a result byte and then a string; qrstring keeps its empty default only if
		/// the read leaves it untouched.
		/// </summary>
		public override void getData(ByteArray ba)
		{
			getHeader(ba);
			ba.read(ref result);
			ba.read(ref qrstring);
		}
	}
}
