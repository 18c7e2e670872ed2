/*
 * Holds the school PK messages: requests that send a user, grade, class or match id, and responses
 * that return lists of classes, books and matches or a result with a message. Request classes set
 * protocol_id in their parameterless constructors and serialize in packData between packHeader and
 * packTail. Response classes exist only with a byte[] constructor that parses the buffer
 * immediately through getData. SchoolPKMatchInfo carries one match and is filled with the same
 * field sequence by both the match-list response and the single-match response, so a change to
 * that layout must be made in both readers.
 */
using System;
using System.Collections.Generic;

namespace BookMsg
{
    public class ReqSchoolPKTeacherClass : MsgHead {
        public UInt32 userId;

        public ReqSchoolPKTeacherClass()
            : base() {
            protocol_id = 3400;
        }

        public override void packData(ByteArray ba) {
            packHeader(ba);

            ba.write(userId);
            
            packTail(ba);
        }
    }

    /// <summary>
    /// Plain holder with no constructor; all four fields keep their zero defaults until
    /// RecSchoolPKTeacherClass.getData reads them.
    /// </summary>
    public class SchoolPKTeacherClass {
        public UInt32 gradeId;
        public byte gradeNo;
        public UInt32 classId;
        public byte classNo;
    }

    public class RecSchoolPKTeacherClass : MsgHead {
        public List<SchoolPKTeacherClass> listClass;

        public RecSchoolPKTeacherClass(byte[] buf)
            : base() {
            listClass = new List<SchoolPKTeacherClass>();
            ByteArray ba = new ByteArray(buf);
            getData(ba);
        }

        /// <summary>
        /// The body is a UInt16 count followed by that many records of grade id, grade number,
        /// class id and class number. A count of 0 leaves listClass empty.
        /// </summary>
        public override void getData(ByteArray ba) {
            getHeader(ba);

            UInt16 num = 0;
            ba.read(ref num);
            // The index is an int compared against a UInt16 count, so it can never wrap before
            // reaching the count.
            for (int i = 0; i < num; i++) {
                SchoolPKTeacherClass item = new SchoolPKTeacherClass();
                ba.read(ref item.gradeId);
                ba.read(ref item.gradeNo);
                ba.read(ref item.classId);
                ba.read(ref item.classNo);
                listClass.Add(item);
            }
        }
    }

    public class ReqSchoolPKBookList : MsgHead {
        public byte gradeNo;
        public byte type;
        public UInt32 classId;

        public ReqSchoolPKBookList()
            : base() {
            protocol_id = 3401;
        }

        /// <summary>
        /// The body is gradeNo, type, classId in that order, with a byte, a byte and then a UInt32.
        /// </summary>
        public override void packData(ByteArray ba) {
            packHeader(ba);

            ba.write(gradeNo);
            ba.write(type);
            ba.write(classId);

            packTail(ba);
        }
    }

    public class SchoolPKBookInfo {
        public UInt32 bookID;
        public string bookName;
        public byte type;
        public byte passRate;

        /// <summary>
        /// bookName starts empty; the numeric fields default to zero until read.
        /// </summary>
        public SchoolPKBookInfo(){
            bookName = string.Empty;
        }
    }

    public class RecSchoolPKBookList : MsgHead {
        public List<SchoolPKBookInfo> listBooks;

        public RecSchoolPKBookList(byte[] buf)
            : base() {
            listBooks = new List<SchoolPKBookInfo>();
            ByteArray ba = new ByteArray(buf);
            getData(ba);
        }

        /// <summary>
        /// Each entry is a book id, a name string, a type byte and a passRate byte, repeated for
        /// the UInt16 count read first.
        /// </summary>
        public override void getData(ByteArray ba) {
            getHeader(ba);

            UInt16 len = 0;
            ba.read(ref len);
            for (int i = 0; i < len; i++)
            {
                SchoolPKBookInfo item = new SchoolPKBookInfo();
                ba.read(ref item.bookID);
                ba.read(ref item.bookName);
                ba.read(ref item.type);
                ba.read(ref item.passRate);
                listBooks.Add(item);
            }
        }
    }

    public class ReqSchoolPKCreateMatch : MsgHead {
        public byte type;
        public UInt32 gradeclassId;
        public List<UInt32> listBooks;
        public string time;

        public ReqSchoolPKCreateMatch()
            : base() {
            listBooks = new List<UInt32>();
            time = string.Empty;
            protocol_id = 3402;
        }

        /// <summary>
        /// The book ids are written as a UInt16 count and then one UInt32 per book, followed by the
        /// time string.
        /// </summary>
        public override void packData(ByteArray ba) {
            packHeader(ba);
            ba.write(type);
            ba.write(gradeclassId);
            // The cast keeps only the low 16 bits, and the loop uses the same truncated count, so
            // the written count and the number of ids written always agree. For example, 65537
            // books send a count of 1 and only the first id.
            UInt16 count = (UInt16)listBooks.Count;
            ba.write(count);
            for(int i=0;i<count;i++)
            {
                ba.write(listBooks[i]);
            }
            ba.write(time);
            packTail(ba);
        }
    }

    public class RecSchoolPKCreateMatch : MsgHead {
        public byte result;
        public string msg;

        public RecSchoolPKCreateMatch(byte[] buf)
            : base() {
            msg = string.Empty;
            ByteArray ba = new ByteArray(buf);
            getData(ba);
        }

        /// <summary>
        /// The body is a result byte followed by a message string.
        /// </summary>
        public override void getData(ByteArray ba)
        {
            getHeader(ba);
            ba.read(ref result);
            ba.read(ref msg);
        }
    }

    public class RecSchoolPKCreateMatchStudent : MsgHead {
        public SchoolPKMatchInfo matchInfo;

        public RecSchoolPKCreateMatchStudent(byte[] buf)
            : base() {
            matchInfo = new SchoolPKMatchInfo();
            ByteArray ba = new ByteArray(buf);
            getData(ba);
        }

        /// <summary>
        /// Reads the same field sequence as one entry of RecSchoolPKMatchList, but for a single
        /// match with no leading match count and no trailing unread count.
        /// </summary>
        public override void getData(ByteArray ba)
        {
            getHeader(ba);
            ba.read(ref matchInfo.matchId);
            ba.read(ref matchInfo.matchType);
            ba.read(ref matchInfo.state);
            ba.read(ref matchInfo.curStage);
            ba.read(ref matchInfo.allStage);

            UInt16 countBooks = 0;
            UInt32 id = 0;
            ba.read(ref countBooks);
            // Book ids are appended to the list that the SchoolPKMatchInfo constructor created, so
            // the list exists before any Add.
            for (int i = 0; i < countBooks; i++)
            {
                ba.read(ref id);
                matchInfo.listBooks.Add(id);
            }

            ba.read(ref matchInfo.beginTime);
            ba.read(ref matchInfo.gradeId);
            ba.read(ref matchInfo.gradeNo);
            ba.read(ref matchInfo.classId);
            ba.read(ref matchInfo.classNo);
            ba.read(ref matchInfo.playerCount);
            ba.read(ref matchInfo.signup);
        }
    }

    public class ReqSchoolPKMatchList : MsgHead {
        public UInt32 userId;

        public ReqSchoolPKMatchList()
            : base()
        {
            protocol_id = 3410;
        }

        public override void packData(ByteArray ba)
        {
            packHeader(ba);
            ba.write(userId);
            packTail(ba);
        }
    }

    /// <summary>
    /// The constructor creates listBooks and empties the strings, so readers can append books
    /// directly. curStage is a byte while allStage is a string, and each is read with its own type.
    /// </summary>
    public class SchoolPKMatchInfo {
        public UInt32 matchId;
        public byte matchType;
        public byte state;
        public byte curStage;
        public string allStage;
        public List<UInt32> listBooks;
        public string beginTime;
        public UInt32 gradeId;
        public byte gradeNo;
        public UInt32 classId;
        public byte classNo;
        public UInt16 playerCount;
        public byte signup;

        public SchoolPKMatchInfo()
        {
            allStage = string.Empty;
            listBooks = new List<UInt32>();
            beginTime = string.Empty;
        }
    }

    public class RecSchoolPKMatchList: MsgHead {
        public List<SchoolPKMatchInfo> listMatch;
        public byte notReadNo;

        public RecSchoolPKMatchList(byte[] buf)
            : base()
        {
            listMatch = new List<SchoolPKMatchInfo>();
            ByteArray ba = new ByteArray(buf);
            getData(ba);
        }

        /// <summary>
        /// The body is a UInt16 match count, then each match's fields with its own UInt16-prefixed
        /// list of UInt32 book ids, then one notReadNo byte after all matches.
        /// </summary>
        public override void getData(ByteArray ba)
        {
            getHeader(ba);

            UInt16 countMatch = 0;
            UInt16 countBooks = 0;
            UInt32 id = 0;
            ba.read(ref countMatch);
            for (int i = 0; i < countMatch; i++)
            {
                SchoolPKMatchInfo item = new SchoolPKMatchInfo();
                ba.read(ref item.matchId);
                ba.read(ref item.matchType);
                ba.read(ref item.state);
                ba.read(ref item.curStage);
                ba.read(ref item.allStage);
                // countBooks and id are shared across matches and set back to zero before each
                // match's book list is read. Each match's ids go into that match's own listBooks.
                countBooks = 0;
                id = 0;
                ba.read(ref countBooks);
                for (int j = 0; j < countBooks; j++)
                {
                    ba.read(ref id);
                    item.listBooks.Add(id);
                }
                ba.read(ref item.beginTime);
                ba.read(ref item.gradeId);
                ba.read(ref item.gradeNo);
                ba.read(ref item.classId);
                ba.read(ref item.classNo);
                ba.read(ref item.playerCount);
                ba.read(ref item.signup);
                listMatch.Add(item);
            }
            // notReadNo comes after the whole list, so it is read only once every match and its
            // books have been consumed.
            ba.read(ref notReadNo);
        }
    }

    public class ReqSchoolPKSignup : MsgHead {
        public UInt32 matchId;

        public ReqSchoolPKSignup()
            : base()
        {
            protocol_id = 3411;
        }

        public override void packData(ByteArray ba)
        {
            packHeader(ba);
            ba.write(matchId);
            packTail(ba);
        }
    }

    public class RecSchoolPKSignup : MsgHead {
        public byte result;
        public string msg;
        public UInt32 matchId;
        public UInt16 playerCount;

        public RecSchoolPKSignup(byte[] buf)
            : base() {
            msg = string.Empty;
            ByteArray ba = new ByteArray(buf);
            getData(ba);
        }

        /// <summary>
        /// The layout is a result byte, a message string, the match id and a UInt16 player count.
        /// The cancel-signup response below reads the identical sequence.
        /// </summary>
        public override void getData(ByteArray ba)
        {
            getHeader(ba);
            ba.read(ref result);
            ba.read(ref msg);
            ba.read(ref matchId);
            ba.read(ref playerCount);
        }
    }

    public class ReqSchoolPKCancelSignup : MsgHead {
        public UInt32 matchId;

        public ReqSchoolPKCancelSignup()
            : base()
        {
            protocol_id = 3412;
        }

        public override void packData(ByteArray ba)
        {
            packHeader(ba);
            ba.write(matchId);
            packTail(ba);
        }
    }

    public class RecSchoolPKCancelSignup : MsgHead {
        public byte result;
        public string msg;
        public UInt32 matchId;
        public UInt16 playerCount;

        public RecSchoolPKCancelSignup(byte[] buf)
            : base()
        {
            msg = string.Empty;
            ByteArray ba = new ByteArray(buf);
            getData(ba);
        }

        /// <summary>
        /// Same four reads in the same order as RecSchoolPKSignup.getData; the two responses differ
        /// only by class.
        /// </summary>
        public override void getData(ByteArray ba)
        {
            getHeader(ba);
            ba.read(ref result);
            ba.read(ref msg);
            ba.read(ref matchId);
            ba.read(ref playerCount);
        }
    }

    public class ReqSchoolPKEnterMatch : MsgHead {
        public UInt32 matchId;
        public byte needPlayerList;

        public ReqSchoolPKEnterMatch() 
            : base()
        {
            protocol_id = 3413;
        }

        /// <summary>
        /// The body is the UInt32 matchId and then the single needPlayerList byte.
        /// </summary>
        public override void packData(ByteArray ba)
        {
            packHeader(ba);
            ba.write(matchId);
            ba.write(needPlayerList);
            packTail(ba);
        }
    }

    public class SchoolPKPlayerInfo {
        public UInt32 userId;
        public string userName;
        public UInt32 clothId;
        public byte sex;
        public UInt32 classId;
        public byte classNo;

        /// <summary>
        /// Only userName needs initializing; the numeric fields default to zero.
        /// </summary>
        public SchoolPKPlayerInfo(){
            userName = string.Empty;
        }
    }
}
