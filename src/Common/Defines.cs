/*
 * Shared enums, constants, delegates and a small error holder for game state, message ids,
 * question types and dialogs.
 */
using UnityEngine;

namespace BookGame
{
    /// <summary>
    /// 游戏状态：按进入的先后排列，登录之后的状态都大于 Connected
    /// </summary>
    public enum GameState
    {
        /// <summary>
        /// Code that compares states with &gt; or &lt; relies on this listed order, so reordering
        /// or inserting members changes the result of those comparisons.
        /// </summary>
        None,
        Connected,
        Login,
        Normal,
        Answer,
        PK,
        Interscholastic,
    }

    /// <summary>
    /// 消息编号：前三个是网络层自己发出的连接事件，其余是服务器应答
    /// </summary>
    public enum MSG_ID
    {
        /// <summary>
        /// The connection events use ids 1 to 3, well below the server ids of 11000 and up in this
        /// enum.
        /// </summary>
        CONNECT = 1,
        CONNECT_FAIL = 2,
        DISCONNECT = 3,
        REC_HEART = 11000,
        REC_REG_FINGER = 22101,
        REC_NEW_SCHOOL_BY_MAC = 22400,
    }

    /// <summary>
    /// 服务器类型
    /// </summary>
    public enum SEVER_TYPE
    {
        GAME_SERVER,
    }

    /// <summary>
    /// 校际比赛答题房间的推送
    /// </summary>
    public enum PacketDefine
    {
        MSG_INTERSCHOLASTIC_HEART = 13537,
        MSG_INTERSCHOLASTIC_ROOM_INFO = 23530,
        MSG_INTERSCHOLASTIC_ANSWER = 23531,
        MSG_INTERSCHOLASTIC_PLAYER_INFO = 23532,
        MSG_INTERSCHOLASTIC_WATCHER_JOIN = 23535,
        MSG_INTERSCHOLASTIC_WATCHER_LEAVE = 23536,
    }

    /// <summary>
    /// 题型（QuestionData.type）：1 文字竞猜，2 二选一，5 连线，其余为四选一
    /// </summary>
    public enum ShowType
    {
        /// <summary>
        /// ShowType and ChildType share the numbers 1 and 5, so the same QuestionData.type value
        /// maps to a member of each.
        /// </summary>
        Crossword = 1,
        ABCD = 4,
        LineMatch = 5,
    }

    /// <summary>
    /// 对战中的题型（QuestionData.type）
    /// </summary>
    public enum ChildType
    {
        Crossword = 1,
        Choice = 2,
        Linematch = 5,
    }

    /// <summary>
    /// 学校类型：1 为体验（公共）学校
    /// </summary>
    public enum SchoolType
    {
        PUBLIC = 1,
    }

    /// <summary>
    /// ConfirmPanel.show 的按钮数：Text 只有文字，OK 一个确定按钮
    /// </summary>
    public static class ConfirmTemplate
    {
        public const int Text = 0;
        public const int OK = 1;
    }

    /// <summary>
    /// 消息处理：id 为协议号，data 为整帧数据
    /// </summary>
    public delegate void MessageHandle(int id, byte[] data);

    /// <summary>
    /// 答题回调：是否答对，以及所答内容
    /// </summary>
    public delegate void AnswerDelegate(bool right, string answer);

    /// <summary>
    /// 下载错误
    /// </summary>
    public class WWWError
    {
        public string url;
        public string error;
        public string format;

        public WWWError(string url, string error, string format)
        {
            this.url = url;
            this.error = error;
            this.format = format;
        }

        public override string ToString()
        {
            // format receives error as {0} and url as {1}. With the format "{1}: {0}" the result
            // is the url, a colon, then the error.
            return string.Format(format, error, url);
        }
    }
}
