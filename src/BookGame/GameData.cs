using UnityEngine;

namespace BookGame {
    /// <summary>
    /// 游戏数据
    /// </summary>
    public class GameData
    {
        public int gameType = 0;                	    //游戏类型
        public int gameID;		                        //自由闯关时要获取的题目ID
        public BookData book;		                    //试读的书的信息
        public ChapterData chapter;		                //章节信息
        public int answerTimeLower;		                //获取答题时间下限
        public int answerTimeUpper;		                //获取答题时间上限
        public int examTime;		                    //结业考试用时剩余时间
        public int answerCount;		                    //答题数量
        public int selectionTime;		                //选择对手的倒计时时长
        /// <summary>
        /// Unlike the other timing fields this is a float, so it can hold a fractional interval. It
        /// defaults to 3.
        /// </summary>
        public float schoolPKTime = 3;	                //pk场次之间的间隔
        public GameResult result;			            //存储游戏结果信息

        public int lastBookID;                          //上一次游戏的书id
        public int lastChapterID;                       //上一次游戏的章节
        
        //游戏答题时间管理
        public int antiAddiction;   //0:未开启防沉迷系统 1:游戏时间已经超了指定的限度  2:游戏可玩时间 3: 提示用户离游戏结束剩余时间 
        public int playTime = 0;    //可玩时间
        public int restTime = 0;    //剩余可玩时间
        public int noPlayTime1 = 0; //不可玩时间1
        public int noPlayTime2 = 0; //不可玩时间2

        /// <summary>
        /// Defaults differ: 1 per step normally, 3 in matches.
        /// </summary>
        public int heartStep =1;                        //爱心的步长
        public int matchHeartStep =3;                        //对战爱心的步长

        public GameData() {
            // Created here so a new GameData never has a null result, while book and chapter stay
            // null until assigned.
            result = new GameResult();
        }

	}

}
