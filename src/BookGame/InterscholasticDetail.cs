/*
 * Shows one inter-school match in detail. When the detail reply arrives for the match held in the
 * public match field, it shows the panel, fills the title and school list, and selects the first
 * school to request its players. It lists the match books only after any missing or outdated ones
 * have been downloaded. Each player reply redraws up to five slots and their avatars through
 * ChildMgr. Like buttons send a request keyed by the slot's player, and the like reply updates
 * that slot. While the panel is shown, a once-per-second countdown compares match.beginTime with
 * Global.serverTime.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// 校级比赛详情界面
/// </summary>
namespace BookGame
{
    public class InterscholasticDetail : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake so other panels can reach this one; it holds whichever instance woke
        /// last.
        /// </summary>
        public static InterscholasticDetail instance;

        private GameObject window;
        private GameObject btnBack;

        private UILabel labBookList;
        private UILabel labTitle;
        private UILabel labCountdown;
        private GameObject btnRule;
        private UILabel labSchoolCount;
        private UIGrid gridHall;
        public GameObject prefabSchoolCell;

        private Transform fiveChildPoint;
        private Transform childPoint; //书童参考位置
        private Transform[] child = new Transform[5]; //5个书童位置
        private GameObject[] btnThumbsUp = new GameObject[5]; //5个点赞按钮
        /// <summary>
        /// Players of the currently selected school, replaced wholesale by each accepted player
        /// reply; entry i drives child[i] and btnThumbsUp[i].
        /// </summary>
        private List<BookMsg.InterscholasticDetailPlayerInfo> listPlayer = new List<BookMsg.InterscholasticDetailPlayerInfo>();
        /// <summary>
        /// Avatar data rebuilt on every refresh and handed to ChildMgr.setFiveChild.
        /// </summary>
        private List<ChildInfo> listFiveChild = new List<ChildInfo>();

        /// <summary>
        /// The school most recently requested; player replies for any other school are dropped, so
        /// quick toggling only shows the last request's answer.
        /// </summary>
        private uint schoolId;

        /// <summary>
        /// Copied from the accepted detail reply and sent with player and like requests; until then
        /// it keeps its default of zero.
        /// </summary>
        private ulong matchId;

        /// <summary>
        /// Set from outside before the detail reply arrives, because the reply handler compares
        /// against match.matchId and reads gradeNo, state, beginTime and listBooks from it.
        /// </summary>
        public BookMsg.InterscholasticMatchInfo match;

        private GameObject resultWindow;
        private GameObject btnResultBack;
        private UITexture textureBg;

        /// <summary>
        /// Every node is found by child path, so a renamed node makes the chained .gameObject or
        /// GetComponent call throw here.
        /// </summary>
        private void Awake()
        {
            instance = this;
            this.window = transform.Find("Window").gameObject;
            this.btnBack = this.window.transform.Find("BackButton").gameObject;

            this.labBookList = this.window.transform.Find("BookList").GetComponent<UILabel>();
            this.labTitle = this.window.transform.Find("Title").GetComponent<UILabel>();
            this.labCountdown = this.labTitle.transform.Find("Countdown").GetComponent<UILabel>();
            this.btnRule = this.window.transform.Find("RulesButton").gameObject;
            this.labSchoolCount = this.window.transform.Find("SchoolList/SchoolCount").GetComponent<UILabel>();
            this.gridHall = this.window.transform.Find("SchoolList/ScrollView/Grid").GetComponent<UIGrid>();

            this.fiveChildPoint = this.window.transform.Find("FiveChildPoint");
            this.childPoint = this.fiveChildPoint.Find("ChildPoint");

            this.resultWindow = transform.Find("RuleWindows").gameObject;
            this.btnResultBack = this.resultWindow.transform.Find("BackButton").gameObject;

            // Slots must be named Child1 to Child5, and each must have a ThumbsUp child.
            for(int i = 0; i < 5; i++)
            {
                string childName = "Child" + (i + 1);
                this.child[i] = this.fiveChildPoint.Find(childName);
                this.btnThumbsUp[i] = this.child[i].Find("ThumbsUp").gameObject;
            }
            this.textureBg = this.resultWindow.transform.Find("BgTexture").GetComponent<UITexture>();
        }

        private void Start()
        {
            UIEventListener.Get(this.btnBack).onClick = this.clkBack;
            UIEventListener.Get(this.btnRule).onClick = this.clkRule;

            // Each lambda captures a fixed index, so button i always likes listPlayer[i].
            UIEventListener.Get(this.btnThumbsUp[0]).onClick = (GameObject go) =>
            {
                this.thumbsUp(0);
            };
            UIEventListener.Get(this.btnThumbsUp[1]).onClick = (GameObject go) =>
            {
                this.thumbsUp(1);
            };
            UIEventListener.Get(this.btnThumbsUp[2]).onClick = (GameObject go) =>
            {
                this.thumbsUp(2);
            };
            UIEventListener.Get(this.btnThumbsUp[3]).onClick = (GameObject go) =>
            {
                this.thumbsUp(3);
            };
            UIEventListener.Get(this.btnThumbsUp[4]).onClick = (GameObject go) =>
            {
                this.thumbsUp(4);
            };

            // Binds the three reply ids to the handlers below.
            MessageManager.register(13501, this.recInterscholasticMatchDetail);
            MessageManager.register(13502, this.recInterscholasticSchoolPlayer);
            MessageManager.register(13503, this.recInterscholasticLike);

            UIEventListener.Get(this.btnResultBack).onClick = clkRuleBack;
        }

        /// <summary>
        /// Showing hides the previously current panel through SendMessage, becomes Global.curPanel
        /// and starts the countdown. Hiding stops the countdown and clears the avatars.
        /// </summary>
        public void showPanel(bool bShow)
        {
            if (bShow)
            {
                // If this panel is already current, the message goes to itself, so a repeated show
                // first cancels the countdown and clears the avatars before starting again.
                if (Global.curPanel != null)
                {
                    Global.curPanel.SendMessage("showPanel", false);
                }

                Global.curPanel = this.gameObject;
                BgManager.instance.show(BgManager.BgTex.Pvp);

                // The zero delay fills the countdown label at once instead of after one second.
                base.InvokeRepeating("countdown", 0f, 1f);
            }
            else
            {
                base.CancelInvoke("countdown");
                ChildMgr.instance.clearChilds();
            }
            this.window.SetActive(bShow);
        }

        /// <summary>
        /// Teachers return to the match-creation panel; everyone else returns to the school PK
        /// hall.
        /// </summary>
        private void clkBack(GameObject go)
        {
            this.showPanel(false);
            if (Global.userData.userType == UserData.UserType.Teacher)
            {
                SchoolPKCreatePanel.instance.showPanel(true);
            }
            else
            {
                SchoolPKHall.instance.showPanel(true, true);
            }
        }

        /// <summary>
        /// Grid cells are sized to the school count. Only the first school is toggled on and has
        /// its players requested. With an empty list no request is sent, so the player slots keep
        /// what they last showed.
        /// </summary>
        private void AddSchool(List<BookMsg.InterscholasticDetailSchoolInfo> listSchool)//添加学校
        {   
            List<Transform> childList = Global.dynAddChild(this.gridHall, listSchool.Count, this.prefabSchoolCell);
            for(int i = 0; i < listSchool.Count; i++)
            {
                UIToggle tog = childList[i].GetComponent<UIToggle>();
                if (i == 0)
                {
                    tog.Set(true, true);
                    reqInterscholasticSchoolPlayer(listSchool[i].schoolId);
                }

                SchoolCell sch = childList[i].GetComponent<SchoolCell>();
                sch.setData(listSchool[i]);
            }
            // The grid is laid out again and the scroll view returned to its start, because the
            // cell count may have changed.
            this.gridHall.repositionNow = true;
            this.gridHall.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        }

        public void recInterscholasticMatchDetail(int id, byte[] data)           //收到校级比赛详情
        {
            BookMsg.RecInterscholasticMatchDetail msg = new BookMsg.RecInterscholasticMatchDetail(data);

            // Replies for any match other than the one stored in match are ignored.
            if (this.match.matchId != msg.matchId)
                return;

            this.showPanel(true);

            this.matchId = msg.matchId;
            // The grade comes from the stored match, not from the reply.
            this.labTitle.text = msg.matchName + "  " + this.match.gradeNo + "年级";
            this.labSchoolCount.text = "参赛学校(" + msg.listSchool.Count + "所):";

            this.AddSchool(msg.listSchool);
            // showMatchBooks runs only after downloadMatchBook has fetched any missing or outdated
            // books, or straight away if none are needed.
            this.downloadMatchBook(this.showMatchBooks);
        }

        /// <summary>
        /// Callback run with the match once its books are available.
        /// </summary>
        private delegate void downloadFunc(BookMsg.InterscholasticMatchInfo match);

        public void reqInterscholasticSchoolPlayer(uint schoolID)                  //请求校级比赛学校玩家数据
        {
            BookMsg.ReqInterscholasticSchoolPlayer sendData = new BookMsg.ReqInterscholasticSchoolPlayer();
            sendData.matchId = this.matchId;
            // Recorded before sending so that the filter in recInterscholasticSchoolPlayer accepts
            // only the reply to this latest request.
            this.schoolId = schoolID;
            sendData.schoolId = schoolID;
            NetManager.instance.sendMessage(sendData, SEVER_TYPE.GAME_SERVER);
        }

        public void recInterscholasticSchoolPlayer(int id, byte[] data)             //收到校级比赛学校玩家数据
        {
            BookMsg.RecInterscholasticSchoolPlayer msg = new BookMsg.RecInterscholasticSchoolPlayer(data);
            if (msg.schoolId != this.schoolId)
                return;

            this.listPlayer = msg.listPlayer;
            this.refresh();
        }

        /// <summary>
        /// Draws names, classes, like counts and like states for up to five players and places
        /// their avatars. Slots past a shorter list are hidden and no avatars are placed; a longer
        /// list leaves the previous view unchanged.
        /// </summary>
        private void refresh()              //刷新书童数据
        {
            if (this.listPlayer.Count > 5)
                return;

            this.listFiveChild.Clear();
            for (int i = 0; i < 5; i++)
            {
                this.child[i].gameObject.SetActive(i < this.listPlayer.Count);
                if (i >= this.listPlayer.Count)
                    continue;
                UILabel labName = this.child[i].Find("Name").GetComponent<UILabel>();
                UILabel labClass = this.child[i].Find("Class").GetComponent<UILabel>();
                UISprite spriteThumbsUp = this.child[i].Find("ThumbsUp").GetComponent<UISprite>();
                UILabel labLikeNum = spriteThumbsUp.transform.Find("Label").GetComponent<UILabel>();

                labName.text = this.listPlayer[i].name;
                // The grade comes from the match, while the class number comes from the player.
                Global.setClass(labClass, this.match.gradeNo, this.listPlayer[i].classNo);
                labLikeNum.text = this.listPlayer[i].likeNum.ToString();

                // An ended match shows the disabled sprite whatever hasLike says; otherwise a
                // hasLike of 0 shows the not-liked sprite and any other value shows the liked one.
                if (this.match.state == 4)//0未开始、1比赛中、2报名中、3完成、4结束
                {
                    spriteThumbsUp.spriteName = "无法点赞";
                }
                else
                {
                    if (this.listPlayer[i].hasLike == 0)
                    {
                        spriteThumbsUp.spriteName = "未点赞";
                    }
                    else
                    {
                        spriteThumbsUp.spriteName = "点赞";
                    }
                }

                // Appearance data for the avatar: sex, with cloth and pet ids cast to int.
                ChildInfo childInfo = new ChildInfo(this.listPlayer[i].sex, (int)this.listPlayer[i].clothId, (int)this.listPlayer[i].petId);
                this.listFiveChild.Add(childInfo);
            }
            // With fewer than five players, the existing avatars are cleared before the new set is
            // placed. For example, with three players slots 4 and 5 are hidden, the avatars are
            // cleared, and a three-entry list is passed on.
            if (this.listFiveChild.Count < 5)
                ChildMgr.instance.clearChilds();
            ChildMgr.instance.setFiveChild(this.listFiveChild, this.childPoint, 8.5f, 5, false);
        }

        /// <summary>
        /// The index comes from the five fixed buttons; those past the loaded players are hidden.
        /// </summary>
        private void thumbsUp(int index)           //玩家点赞
        {
            // This checks the locally stored state; the server can still refuse with result 2 in
            // its reply.
            if (this.match.state == 4)//0未开始、1比赛中、2报名中、3完成、4结束
            {
                ConfirmPanel.instance.show("比赛已结束，不能点赞了", 1, null, null, false, 0f, false);
                return;
            }

            // The outcome arrives in recInterscholasticLike and is matched back to a slot by
            // userId.
            BookMsg.ReqInterscholasticLike sendData = new BookMsg.ReqInterscholasticLike();
            sendData.matchId = this.matchId;
            sendData.userId = this.listPlayer[index].userId;
            NetManager.instance.sendMessage(sendData, SEVER_TYPE.GAME_SERVER);
        }

        private void recInterscholasticLike(int id, byte[] data)              //收到玩家点赞反馈
        {
            // Replies that arrive while the panel is hidden are discarded without updating
            // anything.
            if (!this.window.activeInHierarchy)
                return;

            BookMsg.RecInterscholasticLike msg = new BookMsg.RecInterscholasticLike(data);

            int index = 0;
            bool bFind = false;
            // The search is bounded by both the five slots and the list size. A reply for a user
            // no longer in the list, for example after switching school, is dropped.
            for (int i = 0; i < 5 && i < this.listPlayer.Count; i++)
            {
                if (this.listPlayer[i].userId == msg.userId)
                {
                    index = i;
                    bFind = true;
                    break;
                }
            }
            if (!bFind)
                return;

            // A result of 0 shows the once-a-day message and 2 the match-ended message; any other
            // value is treated as success.
            if (msg.result == 0)
            {
                ConfirmPanel.instance.show("每日只能点赞1次", 1, null, null, false, 0f, false);
            }
            else if (msg.result == 2)
            {
                ConfirmPanel.instance.show("比赛已结束，不能点赞了", 1, null, null, false, 0f, false);
            }
            else
            {
                UISprite spriteThumbsUp = this.child[index].Find("ThumbsUp").GetComponent<UISprite>();
                UILabel labLikeNum = spriteThumbsUp.transform.Find("Label").GetComponent<UILabel>();
                // The count shown is the server's value, not a local increment.
                labLikeNum.text = msg.likeNum.ToString();
                spriteThumbsUp.spriteName = "点赞";
            }
        }

        /// <summary>
        /// Opens the rules window and hides the avatars while it is open; clkRuleBack shows them
        /// again.
        /// </summary>
        private void clkRule(GameObject go)
        {
            this.resultWindow.SetActive(true);
            ChildMgr.instance.showChilds(false);

            // The rules background reuses the PvP texture from BgManager.
            this.textureBg.mainTexture = BgManager.instance.texPvp;
        }

        private void clkRuleBack(GameObject go)
        {
            this.resultWindow.SetActive(false);
            ChildMgr.instance.showChilds(true);
        }

        private void countdown()
        {
            TimeSpan ts;
            // beginTime must be exactly in yyyyMMddHHmmss form; ParseExact throws a
            // FormatException otherwise, and that would happen on every tick.
            DateTime beginTime = DateTime.ParseExact(this.match.beginTime, "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
            ts = beginTime - Global.serverTime;

            if (ts.TotalSeconds > 0)
            {
                string countdown = string.Empty;
                this.labCountdown.gameObject.SetActive(true);
                // Whole hours count the days in: 1 day 2 hours 5 minutes away shows "26小时5分后开赛".
                if (ts.TotalMinutes < 1)
                {
                    // Under one minute only seconds are shown. If the whole-seconds part is 0 (for
                    // example 0.4 s left), the label is set to an empty string.
                    if(ts.Seconds > 0)
                    {
                        countdown = ts.Seconds + "秒后开赛";
                    }
                }
                else
                {
                    // Only the minutes part is shown, so leftover seconds are dropped: 90 s left
                    // shows "1分后开赛".
                    countdown = ts.Minutes + "分后开赛";
                    if (ts.TotalHours >= 1)
                    {
                        countdown = (int)ts.TotalHours + "小时" + countdown;
                    }
                }

                this.labCountdown.text = countdown;
            }
            else
            {
                // Once the begin time is reached, the repeat stops and the label is hidden;
                // showing the panel again restarts it.
                this.CancelInvoke("countdown");
                this.labCountdown.gameObject.SetActive(false);
            }
        }

        private void showMatchBooks(BookMsg.InterscholasticMatchInfo match) //显示比赛书目
        {
            // The count in the header comes from listBooks, so unknown books still count. With
            // three ids and one unknown, it shows "（3本）" followed by two titles.
            string labBook = "比赛书目（" + match.listBooks.Count +"本）：";
            foreach (uint id in match.listBooks)
            {
                BookData bookData = DataManager.instance.getBookData((int)id);
                if (bookData == null)
                {
                    continue;
                }
                if (labBook.Length == 0)
                {
                    labBook = labBook + "《" + bookData.bookName + "》"  ;
                }
                else
                {
                    // Each title is followed by two spaces as a separator.
                    labBook = labBook + "《" + bookData.bookName + "》  ";
                }
            }
            this.labBookList.text = labBook;
        }

        /// <summary>
        /// This uses the match field rather than a parameter. A book unknown to DataManager gets a
        /// task with an empty update time. A known book gets a task for each library entry with the
        /// same id and a different updateTime.
        /// </summary>
        private void downloadMatchBook(downloadFunc func)//下载比赛书目
        {
            List<BookManager.DownloadTask> tasks = new List<BookManager.DownloadTask>();
            foreach (uint id in match.listBooks)
            {
                BookData bookData = DataManager.instance.getBookData((int)id);
                if (bookData == null)
                {
                    BookManager.DownloadTask task = new BookManager.DownloadTask((int)id, null, string.Empty, null);
                    tasks.Add(task);
                }
                else
                {
                    // Every matching library entry adds a task, so duplicate entries would queue
                    // the same book more than once.
                    foreach (BookMsg.BookInfo library in BooksPanel.instance.library)
                    {
                        if (library.bookID == id && library.updateTime != bookData.updateTime)
                        {
                            BookManager.DownloadTask task = new BookManager.DownloadTask((int)id, null, library.updateTime, null);
                            tasks.Add(task);
                        }
                    }
                }
            }

            if (tasks.Count > 0)
            {
                ConfirmPanel.instance.show("正在下载书目。。。", 0, 8f);
                // When all tasks finish, the progress message is hidden and the callback runs with
                // the match.
                BookManager.instance.downloadTasks(tasks, delegate
                {
                    ConfirmPanel.instance.hide(false);
                    func(match);
                });
            }
            else
            {
                // With nothing to fetch, the callback runs synchronously here.
                func(match);
            }
        }
    }
}
