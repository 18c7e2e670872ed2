/*
 * Defines the messages of an interscholastic match. Request classes serialize their public fields
 * into a ByteArray in packData, in this order: header, fields in wire order, tail. Received
 * classes parse a byte buffer inside their constructor by calling getData, which reads the header
 * and then each field in the exact order the sender wrote it. Each class also carries static XLua
 * DelegateBridge fields. When a constructor's bridge is set, it runs after the built-in work; when
 * a getData or packData bridge is set, it replaces the method body entirely.
 */
using System.Collections.Generic;

namespace BookMsg
{
  /// <summary>
  /// Received message built wholly inside its constructor: after construction every field already
  /// holds parsed data, and the champion list holds one grade number and name per entry.
  /// </summary>
  public class OnInterscholasticOver : MsgHead
  {
    public ulong matchId; // 比赛ID
    public string matchName; // 比赛名字
    public byte gradeNo; // 赛制年级
    public string championName; // 年级冠军姓名
    public List<InterscholasticChampion> listChampion; // 年级冠军列表
    /// <summary>
    /// Static hooks shared by all instances. The ctor hook runs only after getData has filled the
    /// fields; the getData hook, when non-null, takes over parsing in place of the built-in reads.
    /// </summary>
    private static XLua.DelegateBridge _c__Hotfix0_ctor;
    private static XLua.DelegateBridge __Hotfix0_getData;

    public OnInterscholasticOver(byte[] buf)
    {
      // The strings and the list are created before parsing because getData adds champions to
      // listChampion rather than assigning a new list; a null list would throw on the first entry.
      matchName = string.Empty;
      championName = string.Empty;
      listChampion = new List<InterscholasticChampion>();
      protocol_id = 23529;
      // Reading starts at offset 0, so buf must begin with this message's header; any leading
      // bytes would shift every field.
      ByteArray ba = new ByteArray(buf, 0);
      getData(ba);

      if (_c__Hotfix0_ctor != null) {
        _c__Hotfix0_ctor.__Gen_Delegate_Imp2(this, buf);
      }

    }

    public override void getData(ByteArray ba)
    {
      // A registered hook performs the whole parse, header included. The early return stops the
      // built-in reads from consuming the buffer a second time.
      if (__Hotfix0_getData != null) {
        __Hotfix0_getData.__Gen_Delegate_Imp2(this, ba);
        return;
      }

      // Wire order after the header is an 8-byte matchId, a length-prefixed name, a 1-byte grade,
      // a length-prefixed champion name, then a 2-byte entry count; reordering any read shifts all
      // later ones.
      getHeader(ba);
      ba.read(ref matchId);
      ba.read(ref matchName);
      ba.read(ref gradeNo);
      ba.read(ref championName);
      ushort listChampionLength = 0;
      ba.read(ref listChampionLength);
      // The count is a ushort, so at most 65535 champions; a count of 0 leaves the list empty.
      // Each entry is a byte grade followed by a length-prefixed name, appended after any entries
      // already in the list.
      for (ushort i=0; i<listChampionLength; ++i)
      {
        InterscholasticChampion val_listChampion = new InterscholasticChampion();
        ba.read(ref val_listChampion.gradeNo);
        ba.read(ref val_listChampion.championName);
        listChampion.Add(val_listChampion);
      }
    }
    /// <summary>
    /// Calls MsgHead.getData directly, bypassing this override and its hook check.
    /// </summary>
    private void __callBase_getData(ByteArray ba)
    {
      base.getData(ba);
    }
  }

  /// <summary>
  /// Outgoing request: the caller sets matchId and type, then packData turns them into bytes.
  /// </summary>
  public class ReqInterscholasticRank : MsgHead
  {
    public ulong matchId; // 比赛ID
    public byte type; // 类型 0最强小脑 1幸运铁
    private static XLua.DelegateBridge _c__Hotfix0_ctor;
    private static XLua.DelegateBridge __Hotfix0_packData;

    public ReqInterscholasticRank()
    {
      // protocol_id is assigned before the constructor hook runs, so the hook sees it already set.
      protocol_id = 3525;

      if (_c__Hotfix0_ctor != null) {
        _c__Hotfix0_ctor.__Gen_Delegate_Imp3(this);
      }

    }

    public override void packData(ByteArray ba)
    {
      // A registered hook writes the whole message itself, and the built-in header, fields and
      // tail are skipped.
      if (__Hotfix0_packData != null) {
        __Hotfix0_packData.__Gen_Delegate_Imp2(this, ba);
        return;
      }

      // The body between header and tail is 9 bytes: matchId as 8 big-endian bytes, then type as
      // one byte. packTail comes only after every field.
      packHeader(ba);
      ba.write(matchId);
      ba.write(type);
      packTail(ba);
    }
    /// <summary>
    /// Calls MsgHead.packData directly, bypassing this override and its hook check.
    /// </summary>
    private void __callBase_packData(ByteArray ba)
    {
      base.packData(ba);
    }
  }

  /// <summary>
  /// Plain record with no parsing of its own; RecInterscholasticRank.getData fills it field by
  /// field, so the wire layout lives in that method.
  /// </summary>
  public class InterscholasticRankInfo
  {
    public ushort rank; // 排名
    public uint schoolId; // 学校ID
    public uint userId; // 玩家ID
    public ushort score; // 分数
    private static XLua.DelegateBridge _c__Hotfix0_ctor;

    public InterscholasticRankInfo()
    {

      if (_c__Hotfix0_ctor != null) {
        _c__Hotfix0_ctor.__Gen_Delegate_Imp3(this);
      }

    }
  }

  public class RecInterscholasticRank : MsgHead
  {
    public ulong matchId; // 比赛ID
    public byte type; // 类型 0最强小脑 1幸运铁
    public List<InterscholasticRankInfo> listRank; // 排名列表
    public ushort rankNo; // 自己排名
    private static XLua.DelegateBridge _c__Hotfix0_ctor;
    private static XLua.DelegateBridge __Hotfix0_getData;

    public RecInterscholasticRank(byte[] buf)
    {
      // The list must exist before getData runs, since parsed entries are added to it.
      listRank = new List<InterscholasticRankInfo>();
      protocol_id = 13525;
      ByteArray ba = new ByteArray(buf, 0);
      getData(ba);

      if (_c__Hotfix0_ctor != null) {
        _c__Hotfix0_ctor.__Gen_Delegate_Imp2(this, buf);
      }

    }

    public override void getData(ByteArray ba)
    {
      if (__Hotfix0_getData != null) {
        __Hotfix0_getData.__Gen_Delegate_Imp2(this, ba);
        return;
      }

      // Layout: header, 8-byte matchId, 1-byte type, 2-byte count, then count entries of 12 bytes
      // each (2 rank, 4 school, 4 user, 2 score), then a 2-byte rankNo. With 3 entries the list
      // takes 36 bytes, so rankNo starts 47 bytes after the header.
      getHeader(ba);
      ba.read(ref matchId);
      ba.read(ref type);
      ushort listRankLength = 0;
      ba.read(ref listRankLength);
      for (ushort i=0; i<listRankLength; ++i)
      {
        InterscholasticRankInfo val_listRank = new InterscholasticRankInfo();
        ba.read(ref val_listRank.rank);
        ba.read(ref val_listRank.schoolId);
        ba.read(ref val_listRank.userId);
        ba.read(ref val_listRank.score);
        listRank.Add(val_listRank);
      }
      // rankNo comes after the list, so its position depends on the count read above; a wrong
      // entry size would misread it.
      ba.read(ref rankNo);
    }
    private void __callBase_getData(ByteArray ba)
    {
      base.getData(ba);
    }
  }

  public class ReqInterscholasticAchievement : MsgHead
  {
    public ulong matchId; // 比赛ID
    public uint schoolId; // 学校ID
    private static XLua.DelegateBridge _c__Hotfix0_ctor;
    private static XLua.DelegateBridge __Hotfix0_packData;

    public ReqInterscholasticAchievement()
    {
      protocol_id = 3526;

      if (_c__Hotfix0_ctor != null) {
        _c__Hotfix0_ctor.__Gen_Delegate_Imp3(this);
      }

    }

    public override void packData(ByteArray ba)
    {
      if (__Hotfix0_packData != null) {
        __Hotfix0_packData.__Gen_Delegate_Imp2(this, ba);
        return;
      }

      // The body is matchId as 8 bytes, then schoolId as 4, both big-endian.
      packHeader(ba);
      ba.write(matchId);
      ba.write(schoolId);
      packTail(ba);
    }
    private void __callBase_packData(ByteArray ba)
    {
      base.packData(ba);
    }
  }

  public class RecInterscholasticAchievement : MsgHead
  {
    public ulong matchId; // 比赛ID
    public byte finalRank; // 最终排名
    public byte selectionRank; // 复赛排名
    public List<InterscholasticAchievementInfo> listAchievement; // 战绩列表
    private static XLua.DelegateBridge _c__Hotfix0_ctor;
    private static XLua.DelegateBridge __Hotfix0_getData;

    public RecInterscholasticAchievement(byte[] buf)
    {
      // Created before getData because each parsed entry is added to this list.
      listAchievement = new List<InterscholasticAchievementInfo>();
      protocol_id = 13526;
      ByteArray ba = new ByteArray(buf, 0);
      getData(ba);

      if (_c__Hotfix0_ctor != null) {
        _c__Hotfix0_ctor.__Gen_Delegate_Imp2(this, buf);
      }

    }

    public override void getData(ByteArray ba)
    {
      if (__Hotfix0_getData != null) {
        __Hotfix0_getData.__Gen_Delegate_Imp2(this, ba);
        return;
      }

      // After the header come an 8-byte matchId, a 1-byte finalRank, a 1-byte selectionRank and a
      // 2-byte count.
      getHeader(ba);
      ba.read(ref matchId);
      ba.read(ref finalRank);
      ba.read(ref selectionRank);
      ushort listAchievementLength = 0;
      ba.read(ref listAchievementLength);
      // Each entry reads stage, myScore, competitorScore, competitorSchool and isWin in that
      // order. The read overload, and so the number of bytes consumed, follows each field's
      // declared type in InterscholasticAchievementInfo.
      for (ushort i=0; i<listAchievementLength; ++i)
      {
        InterscholasticAchievementInfo val_listAchievement = new InterscholasticAchievementInfo();
        ba.read(ref val_listAchievement.stage);
        ba.read(ref val_listAchievement.myScore);
        ba.read(ref val_listAchievement.competitorScore);
        ba.read(ref val_listAchievement.competitorSchool);
        ba.read(ref val_listAchievement.isWin);
        listAchievement.Add(val_listAchievement);
      }
    }
    private void __callBase_getData(ByteArray ba)
    {
      base.getData(ba);
    }
  }

  public class ReqInterscholasticWatch : MsgHead
  {
    public ulong matchId; // 比赛ID
    public ulong roomId; // 房间id
    private static XLua.DelegateBridge _c__Hotfix0_ctor;
    private static XLua.DelegateBridge __Hotfix0_packData;

    public ReqInterscholasticWatch()
    {
      protocol_id = 3527;

      if (_c__Hotfix0_ctor != null) {
        _c__Hotfix0_ctor.__Gen_Delegate_Imp3(this);
      }

    }

    public override void packData(ByteArray ba)
    {
      if (__Hotfix0_packData != null) {
        __Hotfix0_packData.__Gen_Delegate_Imp2(this, ba);
        return;
      }

      // The body is 16 bytes: matchId, then roomId, 8 bytes each.
      packHeader(ba);
      ba.write(matchId);
      ba.write(roomId);
      packTail(ba);
    }
    private void __callBase_packData(ByteArray ba)
    {
      base.packData(ba);
    }
  }

  public class ReqInterscholasticSelectionRank : MsgHead
  {
    public ulong matchId; // 比赛ID
    private static XLua.DelegateBridge _c__Hotfix0_ctor;
    private static XLua.DelegateBridge __Hotfix0_packData;

    public ReqInterscholasticSelectionRank()
    {
      protocol_id = 3528;

      if (_c__Hotfix0_ctor != null) {
        _c__Hotfix0_ctor.__Gen_Delegate_Imp3(this);
      }

    }

    public override void packData(ByteArray ba)
    {
      if (__Hotfix0_packData != null) {
        __Hotfix0_packData.__Gen_Delegate_Imp2(this, ba);
        return;
      }

      // The body is only the 8-byte matchId.
      packHeader(ba);
      ba.write(matchId);
      packTail(ba);
    }
    private void __callBase_packData(ByteArray ba)
    {
      base.packData(ba);
    }
  }

  public class RecInterscholasticSelectionRank : MsgHead
  {
    public ulong matchId; // 比赛ID
    public List<InterscholasticSelectionRankInfo> listRank; // 复赛排名列表
    private static XLua.DelegateBridge _c__Hotfix0_ctor;
    private static XLua.DelegateBridge __Hotfix0_getData;

    public RecInterscholasticSelectionRank(byte[] buf)
    {
      listRank = new List<InterscholasticSelectionRankInfo>();
      protocol_id = 13528;
      ByteArray ba = new ByteArray(buf, 0);
      getData(ba);

      if (_c__Hotfix0_ctor != null) {
        _c__Hotfix0_ctor.__Gen_Delegate_Imp2(this, buf);
      }

    }

    public override void getData(ByteArray ba)
    {
      if (__Hotfix0_getData != null) {
        __Hotfix0_getData.__Gen_Delegate_Imp2(this, ba);
        return;
      }

      getHeader(ba);
      ba.read(ref matchId);
      ushort listRankLength = 0;
      ba.read(ref listRankLength);
      // Each entry reads seven fields in this order. Because read picks its overload from each
      // field's declared type, changing a type in InterscholasticSelectionRankInfo changes how
      // many bytes an entry consumes.
      for (ushort i=0; i<listRankLength; ++i)
      {
        InterscholasticSelectionRankInfo val_listRank = new InterscholasticSelectionRankInfo();
        ba.read(ref val_listRank.schoolId);
        ba.read(ref val_listRank.schoolName);
        ba.read(ref val_listRank.roundsNum);
        ba.read(ref val_listRank.roundsWin);
        ba.read(ref val_listRank.roundsLose);
        ba.read(ref val_listRank.score);
        ba.read(ref val_listRank.isPass);
        listRank.Add(val_listRank);
      }
    }
    private void __callBase_getData(ByteArray ba)
    {
      base.getData(ba);
    }
  }

  public class ReqInterscholasticReady : MsgHead
  {
    public ulong roomId; // 房间ID
    public ulong matchId; // 比赛ID
    private static XLua.DelegateBridge _c__Hotfix0_ctor;
    private static XLua.DelegateBridge __Hotfix0_packData;

    public ReqInterscholasticReady()
    {
      protocol_id = 3530;

      if (_c__Hotfix0_ctor != null) {
        _c__Hotfix0_ctor.__Gen_Delegate_Imp3(this);
      }

    }

    public override void packData(ByteArray ba)
    {
      if (__Hotfix0_packData != null) {
        __Hotfix0_packData.__Gen_Delegate_Imp2(this, ba);
        return;
      }

      // roomId is written before matchId, the reverse of ReqInterscholasticWatch; the byte order
      // of fields must match what the receiver parses.
      packHeader(ba);
      ba.write(roomId);
      ba.write(matchId);
      packTail(ba);
    }
    private void __callBase_packData(ByteArray ba)
    {
      base.packData(ba);
    }
  }

  /// <summary>
  /// Holds one side of a room. OnInterscholasticRoomInfo reads directly into an instance's fields
  /// instead of building a new one.
  /// </summary>
  public class InterscholasticRoomSchoolInfo
  {
    public uint schoolId; // 学校Id
    public string name; // 学校名
    public byte score; // 学校得分
    public List<InterscholasticRoomPlayerInfo> listPlayer; // 队员信息
    private static XLua.DelegateBridge _c__Hotfix0_ctor;

    public InterscholasticRoomSchoolInfo()
    {
      // name and listPlayer are created here so the room parser can read into name and add to
      // listPlayer without allocating them.
      name = string.Empty;
      listPlayer = new List<InterscholasticRoomPlayerInfo>();

      if (_c__Hotfix0_ctor != null) {
        _c__Hotfix0_ctor.__Gen_Delegate_Imp3(this);
      }

    }
  }

  public class OnInterscholasticRoomInfo : MsgHead
  {
    public ulong roomId; // 房间id
    public List<uint> listBooks; // 试卷列表
    public ushort totalQuestion; // 回合总题数
    public ushort questionIndex; // 当前题目编
    public ushort totalTime; // 每题回答时间
    public float leftTime; // 剩余答题时间
    public InterscholasticRoomSchoolInfo school1; // 战斗双方学校信息
    public InterscholasticRoomSchoolInfo school2; // 战斗双方学校信息
    private static XLua.DelegateBridge _c__Hotfix0_ctor;
    private static XLua.DelegateBridge __Hotfix0_getData;

    public OnInterscholasticRoomInfo(byte[] buf)
    {
      // school1 and school2 must exist before getData, which reads straight into their fields;
      // listBooks is likewise appended to.
      listBooks = new List<uint>();
      school1 = new InterscholasticRoomSchoolInfo();
      school2 = new InterscholasticRoomSchoolInfo();
      protocol_id = 23530;
      ByteArray ba = new ByteArray(buf, 0);
      getData(ba);

      if (_c__Hotfix0_ctor != null) {
        _c__Hotfix0_ctor.__Gen_Delegate_Imp2(this, buf);
      }

    }

    public override void getData(ByteArray ba)
    {
      if (__Hotfix0_getData != null) {
        __Hotfix0_getData.__Gen_Delegate_Imp2(this, ba);
        return;
      }

      getHeader(ba);
      ba.read(ref roomId);
      {
        // Book ids are a ushort count followed by that many 4-byte ids. item is reset before each
        // read.
        ushort listBooksLength = 0;
        ba.read(ref listBooksLength);
        uint item;
        for (ushort i = 0; i < listBooksLength; ++i)
        {
          item = 0;
          ba.read(ref item);
          listBooks.Add(item);
        }
      }
      ba.read(ref totalQuestion);
      ba.read(ref questionIndex);
      ba.read(ref totalTime);
      // leftTime is a float, which ByteArray reads in host byte order without the swap applied to
      // integers, so its four bytes are taken as they stand.
      ba.read(ref leftTime);
      // Both schools use one layout: a 4-byte id, a length-prefixed name, a 1-byte score, then a
      // counted player list. school1 is read completely before school2 starts.
      ba.read(ref school1.schoolId);
      ba.read(ref school1.name);
      ba.read(ref school1.score);
      {
        ushort school1_listPlayerLength = 0;
        ba.read(ref school1_listPlayerLength);
        // Each player reads eleven fields in order; the bytes per player depend on the field types
        // declared in InterscholasticRoomPlayerInfo, and the name string makes each entry's size
        // vary.
        for (ushort i=0; i<school1_listPlayerLength; ++i)
        {
          InterscholasticRoomPlayerInfo school1_val_listPlayer = new InterscholasticRoomPlayerInfo();
          ba.read(ref school1_val_listPlayer.userId);
          ba.read(ref school1_val_listPlayer.name);
          ba.read(ref school1_val_listPlayer.clothId);
          ba.read(ref school1_val_listPlayer.sex);
          ba.read(ref school1_val_listPlayer.petId);
          ba.read(ref school1_val_listPlayer.gradeNo);
          ba.read(ref school1_val_listPlayer.classNo);
          ba.read(ref school1_val_listPlayer.state);
          ba.read(ref school1_val_listPlayer.score);
          ba.read(ref school1_val_listPlayer.hp);
          ba.read(ref school1_val_listPlayer.title);
          school1.listPlayer.Add(school1_val_listPlayer);
        }
      }
      ba.read(ref school2.schoolId);
      ba.read(ref school2.name);
      ba.read(ref school2.score);
      {
        ushort school2_listPlayerLength = 0;
        ba.read(ref school2_listPlayerLength);
        // Mirrors the school1 loop field for field; a change to the player layout has to be made
        // in both loops.
        for (ushort i=0; i<school2_listPlayerLength; ++i)
        {
          InterscholasticRoomPlayerInfo school2_val_listPlayer = new InterscholasticRoomPlayerInfo();
          ba.read(ref school2_val_listPlayer.userId);
          ba.read(ref school2_val_listPlayer.name);
          ba.read(ref school2_val_listPlayer.clothId);
          ba.read(ref school2_val_listPlayer.sex);
          ba.read(ref school2_val_listPlayer.petId);
          ba.read(ref school2_val_listPlayer.gradeNo);
          ba.read(ref school2_val_listPlayer.classNo);
          ba.read(ref school2_val_listPlayer.state);
          ba.read(ref school2_val_listPlayer.score);
          ba.read(ref school2_val_listPlayer.hp);
          ba.read(ref school2_val_listPlayer.title);
          school2.listPlayer.Add(school2_val_listPlayer);
        }
      }
    }
    private void __callBase_getData(ByteArray ba)
    {
      base.getData(ba);
    }
  }

  public class ReqInterscholasticAnswer : MsgHead
  {
    public ulong roomId; // 房间ID
    public ushort questionIndex; // 题目index
    public sbyte right; // 对错
    public ulong matchId; // 比赛ID
    private static XLua.DelegateBridge _c__Hotfix0_ctor;
    private static XLua.DelegateBridge __Hotfix0_packData;

    public ReqInterscholasticAnswer()
    {
      protocol_id = 3531;

      if (_c__Hotfix0_ctor != null) {
        _c__Hotfix0_ctor.__Gen_Delegate_Imp3(this);
      }

    }

    public override void packData(ByteArray ba)
    {
      if (__Hotfix0_packData != null) {
        __Hotfix0_packData.__Gen_Delegate_Imp2(this, ba);
        return;
      }

      // The body is 19 bytes: roomId 8, questionIndex 2, right as 1 signed byte, matchId 8.
      packHeader(ba);
      ba.write(roomId);
      ba.write(questionIndex);
      ba.write(right);
      ba.write(matchId);
      packTail(ba);
    }
    private void __callBase_packData(ByteArray ba)
    {
      base.packData(ba);
    }
  }

  public class OnInterscholasticAnswer : MsgHead
  {
    public ulong roomId; // 房间ID
    public ushort questionIndex; // 题目Index
    public uint answerId; // 答题人id
    public sbyte right; // 对错
    public byte schoolScore1; // 学校1分数
    public byte schoolScore2; // 学校2分数
    public uint nextQuestionID; // 下道题题目ID
    private static XLua.DelegateBridge _c__Hotfix0_ctor;
    private static XLua.DelegateBridge __Hotfix0_getData;

    public OnInterscholasticAnswer(byte[] buf)
    {
      protocol_id = 23531;
      ByteArray ba = new ByteArray(buf, 0);
      getData(ba);

      if (_c__Hotfix0_ctor != null) {
        _c__Hotfix0_ctor.__Gen_Delegate_Imp2(this, buf);
      }

    }

    public override void getData(ByteArray ba)
    {
      if (__Hotfix0_getData != null) {
        __Hotfix0_getData.__Gen_Delegate_Imp2(this, ba);
        return;
      }

      // The body has a fixed size of 21 bytes: roomId 8, questionIndex 2, answerId 4, right 1, two
      // 1-byte school scores, nextQuestionID 4. It contains no strings or lists, so every offset
      // is constant.
      getHeader(ba);
      ba.read(ref roomId);
      ba.read(ref questionIndex);
      ba.read(ref answerId);
      ba.read(ref right);
      ba.read(ref schoolScore1);
      ba.read(ref schoolScore2);
      ba.read(ref nextQuestionID);
    }
    private void __callBase_getData(ByteArray ba)
    {
      base.getData(ba);
    }
  }

  /// <summary>
  /// Record filled by OnInterscholasticPlayerState.getData; on the wire each entry is 7 bytes: a
  /// 4-byte userId, then one byte each for state, score and hp.
  /// </summary>
  public class InterscholasticRoomPlayerState
  {
    public uint userId; // 角色Id，队友
    public sbyte state; // 作答状态
    public byte score; // 当前积分，队友
    public byte hp; // 生命值，队友
    private static XLua.DelegateBridge _c__Hotfix0_ctor;

    public InterscholasticRoomPlayerState()
    {

      if (_c__Hotfix0_ctor != null) {
        _c__Hotfix0_ctor.__Gen_Delegate_Imp3(this);
      }

    }
  }

  public class OnInterscholasticPlayerState : MsgHead
  {
    public ulong roomId; // 房间ID
    public List<InterscholasticRoomPlayerState> listState; // 玩家状态
    private static XLua.DelegateBridge _c__Hotfix0_ctor;
    private static XLua.DelegateBridge __Hotfix0_getData;

    public OnInterscholasticPlayerState(byte[] buf)
    {
      // Created before getData because parsed states are added to this list.
      listState = new List<InterscholasticRoomPlayerState>();
      protocol_id = 23532;
      ByteArray ba = new ByteArray(buf, 0);
      getData(ba);

      if (_c__Hotfix0_ctor != null) {
        _c__Hotfix0_ctor.__Gen_Delegate_Imp2(this, buf);
      }

    }

    public override void getData(ByteArray ba)
    {
      if (__Hotfix0_getData != null) {
        __Hotfix0_getData.__Gen_Delegate_Imp2(this, ba);
        return;
      }

      getHeader(ba);
      ba.read(ref roomId);
      ushort listStateLength = 0;
      ba.read(ref listStateLength);
      // Example: a count of 2 consumes the 2-byte count plus 14 bytes of entries after roomId.
      for (ushort i=0; i<listStateLength; ++i)
      {
        InterscholasticRoomPlayerState val_listState = new InterscholasticRoomPlayerState();
        ba.read(ref val_listState.userId);
        ba.read(ref val_listState.state);
        ba.read(ref val_listState.score);
        ba.read(ref val_listState.hp);
        listState.Add(val_listState);
      }
    }
    private void __callBase_getData(ByteArray ba)
    {
      base.getData(ba);
    }
  }

  public class OnInterscholasticWatcherJoin : MsgHead
  {
    public ulong roomId; // 房间id
    public uint userId; // 玩家id
    public string name; // 玩家姓名
    public byte sex; // 玩家性别
    public uint clothId; // 衣服Id
    public byte gradeNo; // 年级
    public byte classNo; // 班级
    public string schoolName; // 学校名
    private static XLua.DelegateBridge _c__Hotfix0_ctor;
    private static XLua.DelegateBridge __Hotfix0_getData;

    public OnInterscholasticWatcherJoin(byte[] buf)
    {
      name = string.Empty;
      schoolName = string.Empty;
      protocol_id = 23535;
      ByteArray ba = new ByteArray(buf, 0);
      getData(ba);

      if (_c__Hotfix0_ctor != null) {
        _c__Hotfix0_ctor.__Gen_Delegate_Imp2(this, buf);
      }

    }

    public override void getData(ByteArray ba)
    {
      if (__Hotfix0_getData != null) {
        __Hotfix0_getData.__Gen_Delegate_Imp2(this, ba);
        return;
      }

      // The two strings make later offsets depend on their encoded size: sex follows the name's
      // UTF-8 bytes, not its character count. A two-character Chinese name takes 6 bytes plus its
      // 2-byte prefix.
      getHeader(ba);
      ba.read(ref roomId);
      ba.read(ref userId);
      ba.read(ref name);
      ba.read(ref sex);
      ba.read(ref clothId);
      ba.read(ref gradeNo);
      ba.read(ref classNo);
      ba.read(ref schoolName);
    }
    private void __callBase_getData(ByteArray ba)
    {
      base.getData(ba);
    }
  }

  public class ReqInterscholasticWatcherLeave : MsgHead
  {
    public ulong roomId; // 房间id
    public uint userId; // 玩家id
    private static XLua.DelegateBridge _c__Hotfix0_ctor;
    private static XLua.DelegateBridge __Hotfix0_packData;

    public ReqInterscholasticWatcherLeave()
    {
      protocol_id = 3536;

      if (_c__Hotfix0_ctor != null) {
        _c__Hotfix0_ctor.__Gen_Delegate_Imp3(this);
      }

    }

    public override void packData(ByteArray ba)
    {
      if (__Hotfix0_packData != null) {
        __Hotfix0_packData.__Gen_Delegate_Imp2(this, ba);
        return;
      }

      // The body is roomId (8 bytes), then userId (4 bytes).
      packHeader(ba);
      ba.write(roomId);
      ba.write(userId);
      packTail(ba);
    }
    private void __callBase_packData(ByteArray ba)
    {
      base.packData(ba);
    }
  }

  public class OnInterscholasticWatcherLeave : MsgHead
  {
    public ulong roomId; // 房间id
    public uint userId; // 玩家id
    private static XLua.DelegateBridge _c__Hotfix0_ctor;
    private static XLua.DelegateBridge __Hotfix0_getData;

    public OnInterscholasticWatcherLeave(byte[] buf)
    {
      protocol_id = 23536;
      ByteArray ba = new ByteArray(buf, 0);
      getData(ba);

      if (_c__Hotfix0_ctor != null) {
        _c__Hotfix0_ctor.__Gen_Delegate_Imp2(this, buf);
      }

    }

    public override void getData(ByteArray ba)
    {
      if (__Hotfix0_getData != null) {
        __Hotfix0_getData.__Gen_Delegate_Imp2(this, ba);
        return;
      }

      // Reads the same two fields as ReqInterscholasticWatcherLeave writes, in the same order.
      getHeader(ba);
      ba.read(ref roomId);
      ba.read(ref userId);
    }
    private void __callBase_getData(ByteArray ba)
    {
      base.getData(ba);
    }
  }

  public class ReqInterscholasticHeart : MsgHead
  {
    public uint userId; // 玩家ID
    private static XLua.DelegateBridge _c__Hotfix0_ctor;
    /// <summary>
    /// Each constructor has its own hook: Hotfix0 for the parameterless one, Hotfix1 for the buffer
    /// one.
    /// </summary>
    private static XLua.DelegateBridge _c__Hotfix1_ctor;
    private static XLua.DelegateBridge __Hotfix0_packData;

    public ReqInterscholasticHeart()
    {
      protocol_id = 3537;

      if (_c__Hotfix0_ctor != null) {
        _c__Hotfix0_ctor.__Gen_Delegate_Imp3(this);
      }

    }
    /// <summary>
    /// Builds from a received buffer without assigning protocol_id. This class does not override
    /// getData, so parsing is whatever MsgHead.getData does.
    /// </summary>
    public ReqInterscholasticHeart(byte[] buf)
    {
      ByteArray ba = new ByteArray(buf, 0);
      getData(ba);

      if (_c__Hotfix1_ctor != null) {
        _c__Hotfix1_ctor.__Gen_Delegate_Imp2(this, buf);
      }

    }

    public override void packData(ByteArray ba)
    {
      if (__Hotfix0_packData != null) {
        __Hotfix0_packData.__Gen_Delegate_Imp2(this, ba);
        return;
      }

      // The body is just the 4-byte userId.
      packHeader(ba);
      ba.write(userId);
      packTail(ba);
    }
    private void __callBase_packData(ByteArray ba)
    {
      base.packData(ba);
    }
  }

  public class RecInterscholasticHeart : MsgHead
  {
    private static XLua.DelegateBridge _c__Hotfix0_ctor;
    private static XLua.DelegateBridge _c__Hotfix1_ctor;
    private static XLua.DelegateBridge __Hotfix0_getData;

    public RecInterscholasticHeart()
    {
      // protocol_id is assigned only in this constructor; the buffer constructor does not set it.
      protocol_id = 11000;

      if (_c__Hotfix0_ctor != null) {
        _c__Hotfix0_ctor.__Gen_Delegate_Imp3(this);
      }

    }
    public RecInterscholasticHeart(byte[] buf)
    {
      ByteArray ba = new ByteArray(buf, 0);
      getData(ba);

      if (_c__Hotfix1_ctor != null) {
        _c__Hotfix1_ctor.__Gen_Delegate_Imp2(this, buf);
      }

    }

    public override void getData(ByteArray ba)
    {
      if (__Hotfix0_getData != null) {
        __Hotfix0_getData.__Gen_Delegate_Imp2(this, ba);
        return;
      }

      // Only the header is read; this message has no body fields.
      getHeader(ba);
    }
    private void __callBase_getData(ByteArray ba)
    {
      base.getData(ba);
    }
  }
}
