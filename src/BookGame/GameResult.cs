/*
 * Carries one game's outcome between screens; reset returns all nine fields to false or zero so
 * the same object can serve the next game.
 */
using UnityEngine;

namespace BookGame {
    /// <summary>
    /// 游戏结果：AnswerPanel.settle 写入，ResultPanel 读取并以服务器结果补全
    /// </summary>
    public class GameResult
    {
        public bool win;                //时间未用完即为完成
        public int answerTime;          //答题总时间
        public float leftTime;          //剩余时间
        public int rightRemember;       //记忆题答对数
        public int rightUnderstand;     //理解题答对数
        public int star;                //获得星数
        public int gold;                //获得金币
        public int tryNum;              //挑战次数
        public int state;               //结算状态

        public void reset()
        {
            win = false;
            answerTime = rightRemember = rightUnderstand = star = gold = tryNum = state = 0;
            leftTime = 0;
        }
    }
}
