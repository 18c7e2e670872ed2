/*
 * Caches school PK matches, their players and interscholastic matches in dictionaries keyed by id.
 * Its lookups return null when an id is absent, and it holds callbacks for match push events,
 * which stay null until assigned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BookMsg;

namespace BookGame
{
    /// <summary>
    /// 校内PK与校际比赛的缓存，以及比赛推送的事件
    /// </summary>
    public class MatchData
    {
        public uint matchId;
        public Dictionary<uint, SchoolPKMatchInfo> dicMatch = new Dictionary<uint, SchoolPKMatchInfo>();
        /// <summary>
        /// Players are grouped per match: the outer key is the match id and the inner key is the
        /// user id.
        /// </summary>
        public Dictionary<ulong, Dictionary<uint, SchoolPKPlayerInfo>> dicMatchPlayer = new Dictionary<ulong, Dictionary<uint, SchoolPKPlayerInfo>>();
        public Dictionary<ulong, InterscholasticMatchInfo> dicInterscholasticMatch = new Dictionary<ulong, InterscholasticMatchInfo>();

        public Action<OnSchoolPKMatchState> onMatchState;
        public Action<OnSchoolPKMatchPass> onMatchPass;
        public Action<OnInterscholasticMatchState> onSchMatchState;
        public Action<OnInterscholasticPass> onSchMatchPass;

        public SchoolPKMatchInfo getMatch(uint id)
        {
            SchoolPKMatchInfo match;
            dicMatch.TryGetValue(id, out match);
            return match;
        }

        public InterscholasticMatchInfo getSchMatch(ulong id)
        {
            InterscholasticMatchInfo match;
            dicInterscholasticMatch.TryGetValue(id, out match);
            return match;
        }

        /// <summary>
        /// The uint matchId widens to the ulong outer key; a missing match and a missing user both
        /// yield null.
        /// </summary>
        public SchoolPKPlayerInfo getPlayer(uint matchId, uint userId)
        {
            Dictionary<uint, SchoolPKPlayerInfo> players;
            SchoolPKPlayerInfo player = null;
            if (dicMatchPlayer.TryGetValue(matchId, out players))
                players.TryGetValue(userId, out player);
            return player;
        }

        /// <summary>
        /// 阶段名：0 选拔赛，2 决赛，4 半决赛，其余为“N进N/2”
        /// </summary>
        public static string getStageText(byte stage)
        {
            if (stage == 0)
                return "选拔赛";
            if (stage == 2)
                return "决赛";
            if (stage == 4)
                return "半决赛";
            // Any other stage reads as that number and its half, by integer division: 8 gives
            // "8进4" and 16 gives "16进8".
            return stage + "进" + stage / 2;
        }
    }
}
