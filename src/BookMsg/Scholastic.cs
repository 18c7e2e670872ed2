/*
 * Defines the client messages for an inter-school match feature. Request classes set a protocol id
 * in their constructor and serialise their public fields in packData, between packHeader and
 * packTail. Received classes take a raw byte buffer, wrap it in a ByteArray starting at offset 0,
 * and decode it at once in getData. Decoding is strictly positional: the header is read first,
 * then each field in a fixed order, and ushort count prefixes drive the nested loops that fill the
 * lists. Each reply whose request appears here has an id 10000 above that request (3500 pairs with
 * 13500), while notifications use ids from 23512 upward.
 */
using System.Collections.Generic;

namespace BookMsg
{
    //请求赛事列表
	public class ReqInterscholasticMatchList : MsgHead
	{
		/// <summary>
		/// The only payload of this request, written as a uint straight after the header.
		/// </summary>
		public uint userId;
		public ReqInterscholasticMatchList()
		{
			this.protocol_id = 3500;
		}
		
		/// <summary>
		/// Every request follows the same order: header, payload fields, tail. The other end
		/// decodes by position, so adding, removing or reordering a write between these calls
		/// changes the layout it must expect.
		/// </summary>
		public override void packData(ByteArray ba)
		{
			this.packHeader(ba);
			ba.write(userId);
			this.packTail(ba);
		}
	}

    //推送赛事列表
    public class RecInterscholasticMatchList : MsgHead
    {
        public List<InterscholasticMatchInfo> listMatch;
        public byte notReadNo;

        /// <summary>
        /// The list is created before getData runs because decoding appends to it directly. The
        /// buffer is read from offset 0, so buf must begin with the message header.
        /// </summary>
        public RecInterscholasticMatchList(byte[] buf)
        {
            this.protocol_id = 13500;
            listMatch = new List<InterscholasticMatchInfo>();
            ByteArray ba = new ByteArray(buf, 0);
            getData(ba);
        }

        public override void getData(ByteArray ba)
        {
            this.getHeader(ba);
            // The match count is a ushort, so at most 65535 matches can be listed. A count of 0
            // leaves listMatch empty, but notReadNo is still read afterwards.
            ushort cnt = 0;
            ba.read(ref cnt);
            for (ushort i = 0; i < cnt; ++i)
            {
                InterscholasticMatchInfo info = new InterscholasticMatchInfo();
                ba.read(ref info.matchId);
                ba.read(ref info.state);
                ba.read(ref info.curStage);
                ba.read(ref info.allStage);
                // Each match carries its own book count. For example, bookCnt = 3 reads three
                // uints into listBooks before beginTime. A wrong count shifts every later field of
                // this entry and of all entries after it.
                ushort bookCnt = 0;
                ba.read(ref bookCnt);
                // bookId is reused on every pass. Because uint is a value type, each Add stores
                // the value read in that pass.
                uint bookId = 0;
                for (ushort j = 0; j < bookCnt; ++j)
                {
                    ba.read(ref bookId);
                    info.listBooks.Add(bookId);
                }
                ba.read(ref info.beginTime);
                ba.read(ref info.gradeNo);
                ba.read(ref info.playerCount);
                listMatch.Add(info);
            }
            
            // notReadNo trails the whole list and is read only after every match entry has been
            // consumed.
            ba.read(ref notReadNo);
        }
    }

    //请求赛事详情
    public class ReqInterscholasticMatchDetail : MsgHead
	{
		/// <summary>
		/// Sent as a ulong; the reply echoes a matchId of the same type before the match name.
		/// </summary>
		public ulong matchId;
		public ReqInterscholasticMatchDetail()
		{
			this.protocol_id = 3501;
		}
		
		public override void packData(ByteArray ba)
		{
			this.packHeader(ba);
			ba.write(matchId);
			this.packTail(ba);
		}
	}

	/// <summary>
	/// One school row of the match detail reply. name starts empty so it is non-null before
	/// decoding assigns it.
	/// </summary>
	public class InterscholasticDetailSchoolInfo
	{
		public uint schoolId;
		public string name;
		public InterscholasticDetailSchoolInfo()
		{
			name = string.Empty;
		}
	}
    
    //推送赛事详情
    public class RecInterscholasticMatchDetail : MsgHead
    {
        public ulong matchId;
        public string matchName;
        public List<InterscholasticDetailSchoolInfo> listSchool;
        /// <summary>
        /// matchName and listSchool are set before getData, which reads into matchName and appends
        /// schools to listSchool.
        /// </summary>
        public RecInterscholasticMatchDetail(byte[] buf)
        {
            matchName = string.Empty;
            listSchool = new List<InterscholasticDetailSchoolInfo>();
            this.protocol_id = 13501;
            ByteArray ba = new ByteArray(buf, 0);
            getData(ba);
        }

        public override void getData(ByteArray ba)
        {
            this.getHeader(ba);
            ba.read(ref matchId);
            // matchName comes before the school count, so the string must be consumed exactly for
            // cnt to be read at the right position.
            ba.read(ref matchName);
            ushort cnt = 0;
            ba.read(ref cnt);
            for (ushort i = 0; i < cnt; ++i)
            {
                InterscholasticDetailSchoolInfo info = new InterscholasticDetailSchoolInfo();
                ba.read(ref info.schoolId);
                ba.read(ref info.name);
                listSchool.Add(info);
            }
        }
    }

    //请求学校人员列表
	public class ReqInterscholasticSchoolPlayer : MsgHead
	{
		public ulong matchId;
        /// <summary>
        /// Written after matchId; the reply reads matchId and schoolId back in the same order.
        /// </summary>
        public uint schoolId;
		public ReqInterscholasticSchoolPlayer()
		{
			this.protocol_id = 3502;
		}
		
		public override void packData(ByteArray ba)
		{
			this.packHeader(ba);
			ba.write(matchId);
            ba.write(schoolId);
			this.packTail(ba);
		}
	}

    //推送学校人员列表
    public class RecInterscholasticSchoolPlayer : MsgHead
    {
        public ulong matchId;
        public uint schoolId;
        public List<InterscholasticDetailPlayerInfo> listPlayer;

        public RecInterscholasticSchoolPlayer(byte[] buf)
        {
            this.protocol_id = 13502;
            listPlayer = new List<InterscholasticDetailPlayerInfo>();
            ByteArray ba = new ByteArray(buf, 0);
            getData(ba);
        }

        public override void getData(ByteArray ba)
        {
            this.getHeader(ba);
            ba.read(ref matchId);
            ba.read(ref schoolId);
            ushort cnt = 0;
            ba.read(ref cnt);
            // Each player here has seven fields, ending in likeNum and hasLike. This layout
            // differs from InterscholasticMatchPlayerInfo, which the enter-match reply uses, so
            // the two loops cannot share code.
            for (ushort i = 0; i < cnt; ++i)
            {
                InterscholasticDetailPlayerInfo info = new InterscholasticDetailPlayerInfo();
                ba.read(ref info.userId);
                ba.read(ref info.name);
                ba.read(ref info.sex);
                ba.read(ref info.clothId);
                ba.read(ref info.classNo);
                ba.read(ref info.likeNum);
                ba.read(ref info.hasLike);
                listPlayer.Add(info);
            }
        }
    }

    //请求点赞
    public class ReqInterscholasticLike : MsgHead
    {
        public ulong matchId;
        public uint userId;
        public ReqInterscholasticLike()
        {
            this.protocol_id = 3503;
        }

        /// <summary>
        /// The payload is matchId followed by userId; the reply returns a userId alongside the
        /// updated count.
        /// </summary>
        public override void packData(ByteArray ba)
        {
            this.packHeader(ba);
            ba.write(matchId);
            ba.write(userId);
            this.packTail(ba);
        }
    }

    //推送点赞
    public class RecInterscholasticLike : MsgHead
    {
        public byte result;
        public uint userId;
        /// <summary>
        /// A ushort, so the like count this reply can carry ranges from 0 to 65535.
        /// </summary>
        public ushort likeNum;

        public RecInterscholasticLike(byte[] buf)
        {
            this.protocol_id = 13503;
            ByteArray ba = new ByteArray(buf, 0);
            getData(ba);
        }

        public override void getData(ByteArray ba)
        {
            this.getHeader(ba);
            ba.read(ref result);
            ba.read(ref userId);
            ba.read(ref likeNum);
        }
    }

    //创建赛事给学生发送
    public class RecInterscholasticCreateToStudent : MsgHead
    {
        public InterscholasticMatchInfo matchInfo;
        /// <summary>
        /// Decodes the same per-match layout as one entry of RecInterscholasticMatchList, but for a
        /// single match with no leading count and no trailing notReadNo. matchInfo is allocated
        /// first because getData writes straight into its fields.
        /// </summary>
        public RecInterscholasticCreateToStudent(byte[] buf)
        {
            matchInfo = new InterscholasticMatchInfo();
            this.protocol_id = 13504;
            ByteArray ba = new ByteArray(buf, 0);
            getData(ba);
        }

        public override void getData(ByteArray ba)
        {
            this.getHeader(ba);
            ba.read(ref matchInfo.matchId);
            ba.read(ref matchInfo.state);
            ba.read(ref matchInfo.curStage);
            ba.read(ref matchInfo.allStage);
            // Book ids are read the same way as in the match list reply, so a change to that
            // layout must be mirrored here.
            ushort bookCnt = 0;
            ba.read(ref bookCnt);
            uint bookId = 0;
            for (ushort j = 0; j < bookCnt; ++j)
            {
                ba.read(ref bookId);
                matchInfo.listBooks.Add(bookId);
            }
            ba.read(ref matchInfo.beginTime);
            ba.read(ref matchInfo.gradeNo);
            ba.read(ref matchInfo.playerCount);
        }
    }

    //请求进入赛事界面（点击赛事进去）
    public class ReqInterscholasticEnterMatch : MsgHead
    {
        public ulong matchId;
        /// <summary>
        /// Sent as a single byte after matchId; the reply's school and player block is decoded
        /// whatever value is sent.
        /// </summary>
        public byte needPlayerList;
        public ReqInterscholasticEnterMatch()
        {
            this.protocol_id = 3510;
        }

        public override void packData(ByteArray ba)
        {
            this.packHeader(ba);
            ba.write(matchId);
            ba.write(needPlayerList);
            this.packTail(ba);
        }
    }

    /// <summary>
    /// A school entry of the enter-match reply. listPlayer is created here so the decoder can Add
    /// players without allocating the list itself.
    /// </summary>
    public class InterScholasticMatchSchoolInfo
    {
        public uint schoolId;
        public string schoolName;
        public List<InterscholasticMatchPlayerInfo> listPlayer;
        public InterScholasticMatchSchoolInfo()
        {
            schoolName = string.Empty;
            listPlayer = new List<InterscholasticMatchPlayerInfo>();
        }
    }

    /// <summary>
    /// One player in the enter-match reply, decoded in field order: userId, name, sex, clothId,
    /// petId, classNo.
    /// </summary>
    public class InterscholasticMatchPlayerInfo
    {
        public uint userId;
        public string name;
        public byte sex;
        public uint clothId;
        public uint petId;
        public byte classNo;
        public InterscholasticMatchPlayerInfo()
        {
            name = string.Empty;
        }
    }
    //推送进入赛事界面（点击赛事进去）
    public class RecInterscholasticEnterMatch : MsgHead
    {
        public byte result;
        public string msg;
        public ulong matchId;
        public byte state;
        public byte curStage;
        /// <summary>
        /// Decoded as a string in this reply, read right after curStage.
        /// </summary>
        public string allStage;
        public List<uint> listBooks;
        public string stageTime;
        public byte gradeNo;
        public List<InterScholasticMatchSchoolInfo> listSchool;
        //更新信息
        public byte detailState;
        public byte detailStage;

        /// <summary>
        /// Every string and list is initialised before getData, because the decoder appends to
        /// listBooks and listSchool and reads into the strings.
        /// </summary>
        public RecInterscholasticEnterMatch(byte[] buf)
        {
            msg = string.Empty;
            allStage = string.Empty;
            listBooks = new List<uint>();
            stageTime = string.Empty;
            listSchool = new List<InterScholasticMatchSchoolInfo>();
            this.protocol_id = 13510;
            ByteArray ba = new ByteArray(buf, 0);
            getData(ba);
        }

        public override void getData(ByteArray ba)
        {
            this.getHeader(ba);
            ba.read(ref result);
            ba.read(ref msg);
            ba.read(ref matchId);
            ba.read(ref state);
            ba.read(ref curStage);
            ba.read(ref allStage);
            // bookCnt first holds the book count and is later overwritten with the school count.
            ushort bookCnt = 0;
            uint bookId = 0;
            ba.read(ref bookCnt);
            for (ushort i = 0; i < bookCnt; ++i)
            {
                ba.read(ref bookId);
                listBooks.Add(bookId);
            }
            ba.read(ref stageTime);
            ba.read(ref gradeNo);
            // bookCnt is reused here as the school count. For example, 2 books are read, then a
            // school count of 3 overwrites bookCnt, and three schools follow, each with its own
            // player count. The book loop has already finished, so the reuse does not disturb it.
            ba.read(ref bookCnt);
            for (ushort i = 0; i < bookCnt; ++i)
            {
                InterScholasticMatchSchoolInfo schoolInfo = new InterScholasticMatchSchoolInfo();
                ba.read(ref schoolInfo.schoolId);
                ba.read(ref schoolInfo.schoolName);
                ushort cnt = 0;
                ba.read(ref cnt);
                // Each school's player count is held in its own cnt, separate from the school
                // count in bookCnt, so the two loops do not interfere.
                for (ushort j = 0; j < cnt; ++j)
                {
                    InterscholasticMatchPlayerInfo info = new InterscholasticMatchPlayerInfo();
                    ba.read(ref info.userId);
                    ba.read(ref info.name);
                    ba.read(ref info.sex);
                    ba.read(ref info.clothId);
                    ba.read(ref info.petId);
                    ba.read(ref info.classNo);
                    schoolInfo.listPlayer.Add(info);
                }
                listSchool.Add(schoolInfo);
            }
            // detailState and detailStage come after all schools and their players, so any
            // miscount in the nested loops corrupts these two bytes.
            ba.read(ref detailState);
            ba.read(ref detailStage);
        }
    }

    //请求退出赛事界面
    public class ReqInterscholasticLeaveMatch : MsgHead
    {
        public ulong matchId;
        public ReqInterscholasticLeaveMatch()
        {
            this.protocol_id = 3511;
        }

        public override void packData(ByteArray ba)
        {
            this.packHeader(ba);
            ba.write(matchId);
            this.packTail(ba);
        }
    }

    //推送退出赛事界面
    public class RecInterscholasticLeaveMatch : MsgHead
    {
        public byte result;
        public string msg;

        /// <summary>
        /// msg is set empty before decoding, so it holds a string before read assigns it.
        /// </summary>
        public RecInterscholasticLeaveMatch(byte[] buf)
        {
            msg = string.Empty;
            this.protocol_id = 13511;
            ByteArray ba = new ByteArray(buf, 0);
            getData(ba);
        }

        public override void getData(ByteArray ba)
        {
            this.getHeader(ba);
            ba.read(ref result);
            ba.read(ref msg);
        }
    }

    //通知赛事界面状态(通常在赛事界面)
    public class OnInterscholasticMatchState : MsgHead
    {
        /// <summary>
        /// A notification with no matching request in this set. Its fields are decoded in
        /// declaration order: matchId, state, stage, beginTime, detailState, detailStage.
        /// </summary>
        public ulong matchId;
        public byte state;
        public byte stage;
        public string beginTime;
        public byte detailState;
        public byte detailStage;

        public OnInterscholasticMatchState(byte[] buf)
        {
            beginTime = string.Empty;
            this.protocol_id = 23512;
            ByteArray ba = new ByteArray(buf, 0);
            getData(ba);
        }

        public override void getData(ByteArray ba)
        {
            this.getHeader(ba);
            ba.read(ref matchId);
            ba.read(ref state);
            ba.read(ref stage);
            ba.read(ref beginTime);
            ba.read(ref detailState);
            ba.read(ref detailStage);
        }
    }

    //请求赛事界面某个阶段的数据
    public class ReqInterscholasticMatchStageInfo : MsgHead
    {
        public ulong matchId;
        /// <summary>
        /// A single byte naming the stage whose data is requested; the reply echoes it after
        /// matchId.
        /// </summary>
        public byte stage;
        public ReqInterscholasticMatchStageInfo()
        {
            this.protocol_id = 3520;
        }

        public override void packData(ByteArray ba)
        {
            this.packHeader(ba);
            ba.write(matchId);
            ba.write(stage);
            this.packTail(ba);
        }
    }

    //每所学校选手顺序不变
    public class InterscholasticPKSchoolInfo
    {
        /// <summary>
        /// A byte, so a school's score in a PK is limited to 0–255.
        /// </summary>
        public uint schoolId;
        public byte score;
        public List<InterscholasticPKPlayerInfo> listPlayer;
        public InterscholasticPKSchoolInfo()
        {
            listPlayer = new List<InterscholasticPKPlayerInfo>();
        }
    }

    /// <summary>
    /// One player inside a PK side, decoded as userId, score, hp. score and hp are each limited to
    /// one byte.
    /// </summary>
    public class InterscholasticPKPlayerInfo
    {
        public uint userId;
        public byte score;
        public byte hp;
        public InterscholasticPKPlayerInfo()
        {

        }
    }

    //推送赛事界面某个阶段的数据
    public class RecInterscholasticMatchStageInfo : MsgHead
    {
        public ulong matchId;
        public byte stage;
        public List<InterscholasticPKInfo> listPK;
        public sbyte isPass;	//当前这个学校是否已经进入复赛，0不知道；1进入复赛；-1没有

        public RecInterscholasticMatchStageInfo(byte[] buf)
        {
            listPK = new List<InterscholasticPKInfo>();
            this.protocol_id = 13520;
            ByteArray ba = new ByteArray(buf, 0);
            getData(ba);
        }

        /// <summary>
        /// Each PK entry is decoded as roomId, state, winner, mvp, then two school blocks. Each
        /// block holds schoolId, score, a ushort player count and that many three-field players.
        /// isPass is read only after every PK.
        /// </summary>
        public override void getData(ByteArray ba)
        {
            this.getHeader(ba);
            ba.read(ref matchId);
            ba.read(ref stage);
            ushort cnt = 0;
            ba.read(ref cnt);
            for (ushort i = 0; i < cnt; ++i)
            {
                InterscholasticPKInfo info = new InterscholasticPKInfo();
                ba.read(ref info.roomId);
                ba.read(ref info.state);
                ba.read(ref info.winner);
                ba.read(ref info.mvp);
                // The first side is filled in full, including its players, before the second
                // side's schoolId is read.
                ba.read(ref info.school1.schoolId);
                ba.read(ref info.school1.score);
                ushort playerCnt = 0;
                ba.read(ref playerCnt);
                for (ushort j = 0; j < playerCnt; ++j)
                {
                    InterscholasticPKPlayerInfo player = new InterscholasticPKPlayerInfo();
                    ba.read(ref player.userId);
                    ba.read(ref player.score);
                    ba.read(ref player.hp);
                    info.school1.listPlayer.Add(player);
                }
                ba.read(ref info.school2.schoolId);
                ba.read(ref info.school2.score);
                // playerCnt is overwritten with the second side's count before its loop starts, so
                // the first side's count is not reused.
                ba.read(ref playerCnt);
                for (ushort j = 0; j < playerCnt; ++j)
                {
                    InterscholasticPKPlayerInfo player = new InterscholasticPKPlayerInfo();
                    ba.read(ref player.userId);
                    ba.read(ref player.score);
                    ba.read(ref player.hp);
                    info.school2.listPlayer.Add(player);
                }
                listPK.Add(info);
            }
            // A signed byte, so the value -1 decodes as negative rather than 255.
            ba.read(ref isPass);
        }
    }

    //某个比赛阶段开始通知
    public class OnInterscholasticPrepare : MsgHead
    {
        public ulong matchId;
        public string matchName;
        public byte gradeNo;
        public byte stage;
        public string beginTime;
        /// <summary>
        /// Both strings are set empty first, then filled by getData from the buffer.
        /// </summary>
        public OnInterscholasticPrepare(byte[] buf)
        {
            matchName = string.Empty;
            beginTime = string.Empty;
            this.protocol_id = 23520;
            ByteArray ba = new ByteArray(buf, 0);
            getData(ba);
        }

        public override void getData(ByteArray ba)
        {
            this.getHeader(ba);
            ba.read(ref matchId);
            ba.read(ref matchName);
            ba.read(ref gradeNo);
            ba.read(ref stage);
            ba.read(ref beginTime);
        }
    }

    //比赛阶段开始战斗通知
    public class OnInterscholasticBegin : MsgHead
    {
        public ulong matchId;
        public byte state;
        /// <summary>
        /// roomId is the last field, read after state.
        /// </summary>
        public ulong roomId;
        public OnInterscholasticBegin(byte[] buf)
        {
            this.protocol_id = 23521;
            ByteArray ba = new ByteArray(buf, 0);
            getData(ba);
        }

        public override void getData(ByteArray ba)
        {
            this.getHeader(ba);
            ba.read(ref matchId);
            ba.read(ref state);
            ba.read(ref roomId);
        }
    }

    //PK比分变化通知
    public class OnInterscholasticScore : MsgHead
    {
        public ulong matchId;
        public byte stage;
        /// <summary>
        /// Allocated before getData, which writes the PK fields and players into it.
        /// </summary>
        public InterscholasticPKInfo pk;

        public OnInterscholasticScore(byte[] buf)
        {
            pk = new InterscholasticPKInfo();
            this.protocol_id = 23522;
            ByteArray ba = new ByteArray(buf, 0);
            getData(ba);
        }

        /// <summary>
        /// Decodes one PK in the same layout as a listPK entry of RecInterscholasticMatchStageInfo,
        /// with matchId and stage in front. A change to the PK wire layout must be made in both
        /// places.
        /// </summary>
        public override void getData(ByteArray ba)
        {
            this.getHeader(ba);
            ba.read(ref matchId);
            ba.read(ref stage);
            ba.read(ref pk.roomId);
            ba.read(ref pk.state);
            ba.read(ref pk.winner);
            ba.read(ref pk.mvp);
            ba.read(ref pk.school1.schoolId);
            ba.read(ref pk.school1.score);
            ushort playerCnt = 0;
            ba.read(ref playerCnt);
            for (ushort j = 0; j < playerCnt; ++j)
            {
                InterscholasticPKPlayerInfo player = new InterscholasticPKPlayerInfo();
                ba.read(ref player.userId);
                ba.read(ref player.score);
                ba.read(ref player.hp);
                pk.school1.listPlayer.Add(player);
            }
            ba.read(ref pk.school2.schoolId);
            ba.read(ref pk.school2.score);
            ba.read(ref playerCnt);
            for (ushort j = 0; j < playerCnt; ++j)
            {
                InterscholasticPKPlayerInfo player = new InterscholasticPKPlayerInfo();
                ba.read(ref player.userId);
                ba.read(ref player.score);
                ba.read(ref player.hp);
                pk.school2.listPlayer.Add(player);
            }
        }
    }

    //某个阶段的结果通知
    public class OnInterscholasticPass : MsgHead
    {
        public ulong matchId;
        public byte stage;
        /// <summary>
        /// The passing school's id, score and rank are read first, then the failing school's, and
        /// both names come last, after all the numeric fields.
        /// </summary>
        public uint passSchool;
        public byte passScore;
        /// <summary>
        /// Ranks are ushorts while scores are single bytes, so the two halves of this reply are not
        /// the same width field by field.
        /// </summary>
        public ushort passRank;
        public uint failSchool;
        public byte failScore;
        public ushort failRank;
        public string passSchoolName;
        public string failSchoolName;
        public OnInterscholasticPass(byte[] buf)
        {
            passSchoolName = string.Empty;
            failSchoolName = string.Empty;
            this.protocol_id = 23523;
            ByteArray ba = new ByteArray(buf, 0);
            getData(ba);
        }

        public override void getData(ByteArray ba)
        {
            this.getHeader(ba);
            ba.read(ref matchId);
            ba.read(ref stage);
            ba.read(ref passSchool);
            ba.read(ref passScore);
            ba.read(ref passRank);
            ba.read(ref failSchool);
            ba.read(ref failScore);
            ba.read(ref failRank);
            ba.read(ref passSchoolName);
            ba.read(ref failSchoolName);
        }
    }

    //比赛结果通知
    public class OnInterscholasticChampion : MsgHead
    {
        /// <summary>
        /// Decoded as matchId, matchName and gradeNo, then the champion's id, name and score, then
        /// the runner-up's id, name and score.
        /// </summary>
        public ulong matchId;
        public string matchName;
        public byte gradeNo;
        public uint championId;
        public string championName;
        public byte championScore;
        public uint secondId;
        public string secondName;
        public byte secondScore;
        /// <summary>
        /// All three strings are set empty before getData reads them from the buffer.
        /// </summary>
        public OnInterscholasticChampion(byte[] buf)
        {
            matchName = string.Empty;
            championName = string.Empty;
            secondName = string.Empty;
            this.protocol_id = 23524;
            ByteArray ba = new ByteArray(buf, 0);
            getData(ba);
        }

        public override void getData(ByteArray ba)
        {
            this.getHeader(ba);
            ba.read(ref matchId);
            ba.read(ref matchName);
            ba.read(ref gradeNo);
            ba.read(ref championId);
            ba.read(ref championName);
            ba.read(ref championScore);
            ba.read(ref secondId);
            ba.read(ref secondName);
            ba.read(ref secondScore);
        }
    }

    //获取之前的冠军列表
    public class InterscholasticChampion
    {
        /// <summary>
        /// Holds one earlier champion per grade. No decoder here fills it, and championName
        /// defaults to empty.
        /// </summary>
        public byte gradeNo;
        public string championName;
        public InterscholasticChampion()
        {
            championName = string.Empty;
        }
    }
}
