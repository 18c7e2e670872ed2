/*
 * Shows the end-of-chapter result screen. open sends the chapter's answer totals and time used to
 * the game server. The reply comes back through the handler registered in Start: it updates the
 * user's gold and stars, fills the cached result and the rank list, swaps the answer panel for
 * this window, and lays out the screen by result state. showSettleEffect then starts a two-second
 * animation that Update drives, counting the gold up and draining the time slider. The buttons
 * lead to continuing, replaying, going back, or a rank panel chosen by the user's school.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BookGame
{
    public class ResultPanel : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; other panels reach this one through it.
        /// </summary>
        public static ResultPanel instance;
        /// <summary>
        /// The "Window" child, toggled by showPanel while this component itself stays active.
        /// </summary>
        private GameObject window;

        public GameObject Star;
        public UISprite spriteTitle;
        public UISprite spriteWin;
        public UILabel labelLose;
        public UILabel labelLoseSmall;
        public UISlider sliderTime;
        public UILabel labelTime;
        public UILabel labelGold;
        public UILabel labelEvaluate;
        public UIGrid gridRank;
        public GameObject prefabRank;
        public ChapterRankCell myRankCell;

        public GameObject btnContinue;
        public GameObject btnReplay;
        public GameObject btnBack;
        public GameObject btnBookRank;

        private GameData gameData;
        private List<BookMsg.RankInfo> rankChapter;
        private BookMsg.RankInfo myRank;
        /// <summary>
        /// Real-time stamp for the start of the gold animation; zero means no animation is running.
        /// </summary>
        private float goldTimer;
        /// <summary>
        /// Cached from gameData.result in Start, then overwritten field by field in recAnswerEnd.
        /// </summary>
        private GameResult gameResult;

        public ResultPanel()
        {
            // Start reads Global.gameData again, so the value present at Start is the one used
            // afterwards.
            gameData = Global.gameData;
            rankChapter = new List<BookMsg.RankInfo>();
            myRank = new BookMsg.RankInfo();
        }

        private void Awake()
        {
            instance = this;
            window = transform.Find("Window").gameObject;
        }

        private void Start()
        {
            UIEventListener.Get(btnContinue).onClick = (GameObject go) => { clkContinue(); };
            UIEventListener.Get(btnReplay).onClick = (GameObject go) => { clkReplay(); };
            UIEventListener.Get(btnBack).onClick = (GameObject go) => { clkBack(); };
            UIEventListener.Get(btnBookRank).onClick = (GameObject go) => { clkBookRank(); };


            gameData = Global.gameData;
            gameResult = gameData.result;

            // recAnswerEnd runs for every reply with this message id, so this registration must
            // happen before open is first called.
            MessageManager.register(22221, new MessageHandle(recAnswerEnd));
        }

        /// <summary>
        /// Showing the window also marks this panel as current and switches the background; hiding
        /// only deactivates the window.
        /// </summary>
        public void showPanel(bool bShow)
        {
            window.SetActive(bShow);
            if (bShow)
            {
                Global.curPanel = gameObject;
                BgManager.instance.show(BgManager.BgTex.Book);
            }
        }

        /// <summary>
        /// The time sent is the seconds used: answerTime 60 with leftTime 20 gives 40. Nothing is
        /// shown here; the window only appears when the reply arrives.
        /// </summary>
        public void open()
        {
            BookMsg.ReqAnswerEnd data = new BookMsg.ReqAnswerEnd();
            data.userID = (uint)Global.userData.userID;
            data.bookID = (uint)gameData.book.bookID;
            data.chapterID = (uint)gameData.chapter.chapterID;
            data.mright = (ushort)gameResult.rightRemember;
            data.tright = (ushort)gameResult.rightUnderstand;
            data.answerTime = gameResult.answerTime - gameResult.leftTime;
            NetManager.instance.sendMessage(data, SEVER_TYPE.GAME_SERVER);
        }

        void recAnswerEnd(int id, byte[] data)
        {
            // The user's totals are replaced with the server's values. The chapter stars, gold
            // award, try count and state are stored before anything is drawn, because showResult
            // and refreshRank read only these fields.
            BookMsg.RecAnswerEnd recData = new BookMsg.RecAnswerEnd(data);
            Global.userData.gold = (int)recData.gold;
            Global.userData.star = (int)recData.star;
            gameResult.star = recData.chapterStar;
            gameResult.gold = (int)recData.awardGold;
            gameResult.tryNum = recData.tryNum;
            gameResult.state = recData.state;
            // Copies the reply's rank entries into a new list, so later changes to the reply's
            // list do not reach refreshRank.
            rankChapter = new List<BookMsg.RankInfo>(recData.listRank);
            myRank = recData.myRank;

            // The answer panel is hidden first, then this window is shown and filled.
            AnswerPanel.instance.showPanel(false);
            showPanel(true);

            showResult();
            refreshRank();
            SoundManager.instance.playerSe(SoundManager.SoundEffect.AnswerPass);
        }

        /// <summary>
        /// Picks one of four layouts by state. State 4 shows the stars, time slider and rating.
        /// States 2 and 3 show the lose text and differ in the small text and in whether the rating
        /// is shown. Any other value uses the lose layout with the same small text as state 2.
        /// </summary>
        private void showResult()
        {
            if (gameResult.state == 4)
            {
                spriteTitle.spriteName = "闯关成功";
                spriteWin.gameObject.SetActive(false);
                labelLose.gameObject.SetActive(false);
                sliderTime.gameObject.SetActive(true);
                labelEvaluate.gameObject.SetActive(true);
                // All three star backgrounds are shown with their stars off, then the switch
                // lights the first N. A star count of 0 or above 3 leaves all of them off.
                Star.transform.Find("StarBg1").gameObject.SetActive(true);
                Star.transform.Find("StarBg1/Star").gameObject.SetActive(false);
                Star.transform.Find("StarBg2").gameObject.SetActive(true);
                Star.transform.Find("StarBg2/Star").gameObject.SetActive(false);
                Star.transform.Find("StarBg3").gameObject.SetActive(true);
                Star.transform.Find("StarBg3/Star").gameObject.SetActive(false);
                Star.gameObject.SetActive(true);
                switch (gameResult.star)
                {
                    case 1:
                        {
                            Star.transform.Find("StarBg1/Star").gameObject.SetActive(true);
                        }
                        break;
                    case 2:
                        {
                            Star.transform.Find("StarBg1/Star").gameObject.SetActive(true);
                            Star.transform.Find("StarBg2/Star").gameObject.SetActive(true);
                        }
                        break;
                    case 3:
                        {
                            Star.transform.Find("StarBg1/Star").gameObject.SetActive(true);
                            Star.transform.Find("StarBg2/Star").gameObject.SetActive(true);
                            Star.transform.Find("StarBg3/Star").gameObject.SetActive(true);
                        }
                        break;
                }
                // The starting fill is the share of time left: 20 of 60 seconds gives about 0.33.
                // Update then drains it.
                sliderTime.value = gameResult.leftTime / gameResult.answerTime;
                labelEvaluate.text = gameResult.star + " 星";
                // A pending reading task is requested only in the success layout, and the flag is
                // cleared so the request goes out once.
                if (ReadTaskPanel.instance.isTask)
                {
                    ReadTaskPanel.instance.reqReadTask();
                    ReadTaskPanel.instance.isTask = false;
                }
            }
            else if (gameResult.state == 2)
            {
                spriteTitle.spriteName = "未能超越";
                spriteWin.gameObject.SetActive(false);
                Star.gameObject.SetActive(false);
                labelLose.gameObject.SetActive(true);
                labelLose.text = "很遗憾，您未能超越您的最好成绩，请仔细阅读后再来吧。";
                labelLoseSmall.text = "未能挑战成功，本关被冻结！";
                sliderTime.gameObject.SetActive(false);
                labelEvaluate.gameObject.SetActive(true);
                labelEvaluate.text = gameResult.star + " 星";
            }
            else if (gameResult.state == 3)
            {
                spriteTitle.spriteName = "闯关失败";
                spriteWin.gameObject.SetActive(false);
                Star.gameObject.SetActive(false);
                labelLose.gameObject.SetActive(true);
                labelLose.text = "很遗憾，你没能超过之前成绩，请再去读书吧！";
                labelLoseSmall.text = string.Empty;
                sliderTime.gameObject.SetActive(false);
                labelEvaluate.gameObject.SetActive(false);
            }
            else
            {
                spriteTitle.spriteName = "闯关失败";
                spriteWin.gameObject.SetActive(false);
                Star.gameObject.SetActive(false);
                labelLose.gameObject.SetActive(true);
                labelLose.text = "很遗憾，你没能超过之前成绩，请再去读书吧！";
                labelLoseSmall.text = "未能挑战成功，本关被冻结！";
                sliderTime.gameObject.SetActive(false);
                labelEvaluate.gameObject.SetActive(false);
            }

            // The same seconds-used figure that open sent.
            labelTime.text = (gameResult.answerTime - gameResult.leftTime) + "秒";
            // showSettleEffect replaces this at once with "0", and Update counts back up to this
            // value.
            labelGold.text = gameResult.gold.ToString();
            // This is called with the chapter's stored best before the update below, so fireworks
            // play only when this run beats the old best.
            showSettleEffect(gameData.chapter.star);

            //更新星级
            ChapterData chapterData = gameData.chapter;
            // The stored chapter star count only rises; a lower result leaves it as it is.
            if (gameResult.star > chapterData.star)
            {
                chapterData.star = gameResult.star;
            }

            // Cleared for every state, including those that did not send the task request.
            ReadTaskPanel.instance.isTask = false;
        }

        private void refreshRank()
        {
            // The own-rank cell is visible for any non-zero rank, but it only gets new data for a
            // positive rank.
            myRankCell.gameObject.SetActive(myRank.rank != 0);
            if (myRank.rank > 0)
            {
                myRankCell.setRankData(myRank);
            }
            List<Transform> rankCellList = gridRank.GetChildList();
            foreach (Transform i in rankCellList)
            {
                // Unity destroys objects at the end of the frame, so the old rows still exist
                // while the new ones are added below.
                GameObject.Destroy(i.gameObject);
            }
            for (int i = 0; i < rankChapter.Count; i++)
            {
                GameObject go = NGUITools.AddChild(gridRank.gameObject, prefabRank);
                ChapterRankCell c = go.GetComponent<ChapterRankCell>();
                c.setRankData(rankChapter[i]);
            }
            // Asks the grid to lay out its rows on its next update, after the destroyed rows are
            // gone.
            gridRank.repositionNow = true;
            // Scrolls the list back to its start. The grid's parent must carry a UIScrollView.
            gridRank.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        }

        /// <summary>
        /// Resets the gold display and stamps the timer that Update reads.
        /// </summary>
        private void showSettleEffect(int chapterStar)
        {
            if (gameResult.star > chapterStar)
            {
                EffectManager.instance.playEffect(EffectManager.EffectType.Fireworks);
            }
            labelGold.text = "0";
            goldTimer = Time.realtimeSinceStartup;
        }

        /// <summary>
        /// For two seconds after the stamp, p runs from 0 to 1. At one second with 30 gold, the
        /// label shows 15 and the slider is at half its starting fill. After two seconds it sets
        /// the final values and zeroes the timer to stop.
        /// </summary>
        private void Update()
        {
            if (goldTimer > 0)
            {
                if (Time.realtimeSinceStartup - goldTimer < 2)
                {
                    float p = (Time.realtimeSinceStartup - goldTimer) / 2;
                    sliderTime.value = (1 - p) * gameResult.leftTime / gameResult.answerTime;
                    labelGold.text = ((int)(p * gameResult.gold)).ToString();
                }
                else
                {
                    sliderTime.value = 0;
                    labelGold.text = gameResult.gold.ToString();
                    goldTimer = 0;
                }
            }
        }

        //继续闯关
        private void clkContinue()
        {
            // Opens the chapter panel for the current book.
            ChapterPanel.instance.open(gameData.book.bookID, 0, 0);
        }

        //再闯一次
        private void clkReplay()
        {
            AnswerPanel.instance.restart();
        }

        //返回关卡
        private void clkBack()
        {
            // Goes to the reading task panel when the chapter panel's openType is 1, otherwise to
            // the main panel.
            showPanel(false);
            if (ChapterPanel.instance.openType == 1)
            {
                ReadTaskPanel.instance.open();
            }
            else
            {
                MainPanel.instance.showPanel(true);
            }
        }

        //图书排行榜
        private void clkBookRank()
        {
            // Public-school users get RankPanelSC with 0 instead of the book id. Schools listed in
            // Global.chgPanelSchList get RankPanel1, and all others get RankPanel. Each panel is
            // passed this panel's object.
            if (Global.userData.schoolType == (int)SchoolType.PUBLIC)
            {
                RankPanelSC.instance.open(gameObject, 0);
            }
            else if (Global.chgPanelSchList.Contains(Global.userData.schoolID))
            {
                RankPanel1.instance.open(gameObject, gameData.book.bookID);
            }
            else
            {
                RankPanel.instance.open(gameObject, gameData.book.bookID);
            }
        }
    }
}
