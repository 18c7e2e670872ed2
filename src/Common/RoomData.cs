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

        public void clear()
        {
            roomID = roomOwner = participant = 0;
            watcher.Clear();
            member.Clear();
            books.Clear();
        }

        public bool isRoomOwner()
        {
            return roomOwner == (uint)Global.userData.userID;
        }

        public bool isWatcher()
        {
            return watcher.Contains((uint)Global.userData.userID);
        }
    }
}
