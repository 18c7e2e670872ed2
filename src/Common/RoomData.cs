/*
 * Holds the current battle room's ids, its watchers, its members keyed by uint, the book list,
 * game type and state, plus an error callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BookMsg;

namespace BookGame
{
    /// <summary>
    /// 当前对战房间的数据
    /// </summary>
    public class RoomData
    {
        public enum GameType
        {
            PVP,
            PKRobot,
            SchoolPK,
        }

        public enum RoomState
        {
            None,
            Waiting,
            Matching,
        }

        public uint roomID;
        public uint roomOwner;
        public uint participant;
        public List<uint> watcher = new List<uint>();
        public Dictionary<uint, RoomMemberInfo> member = new Dictionary<uint, RoomMemberInfo>();
        public RoomMemberType memberType;
        public List<uint> books = new List<uint>();
        public GameType gameType;
        public RoomState state;
        public Action onError;

        /// <summary>
        /// 清除成员；书目保留，校内PK的对决用 begin 时给出的书目
        /// </summary>
        public void clear()
        {
            // clear resets only the ids and member collections; memberType, gameType, state and
            // onError keep their values.
            roomID = roomOwner = participant = 0;
            watcher.Clear();
            member.Clear();
        }

        /// <summary>
        /// 本人的身份（memberType）是否为房主
        /// </summary>
        public bool isRoomOwner()
        {
            // The check uses the local role, not roomOwner, so it keeps its answer until
            // memberType is assigned again.
            return memberType == RoomMemberType.roomOwner;
        }

        public bool isWatcher()
        {
            return memberType == RoomMemberType.watcher;
        }
    }
}
