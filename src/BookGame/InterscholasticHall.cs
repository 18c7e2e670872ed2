/*
 * Lists inter-school matches under three tabs: not started, in progress and ended. The list reply
 * and the new-match push store matches by id in Global.matchData.dicInterscholasticMatch. refresh
 * filters that dictionary by the current tab and sorts it newest-first into the grid. Each tab
 * toggle's onChange sets tabHall and refreshes, so selecting a tab is how the list is redrawn. The
 * state push updates stored matches and raises onSchMatchState, which this class also handles to
 * redraw; the pass push is only forwarded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 校级比赛中心界面
/// </summary>
namespace BookGame
{
    public class InterscholasticHall : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake and used by other panels to reach the hall.
        /// </summary>
        public static InterscholasticHall instance;
        public GameObject window;
        private GameObject btnBack;
        private UIToggle togNotstart;
        private UIToggle togPlaying;
        private UIToggle togFinished;
        
        private GameObject objPlaying;
        private GameObject objNotstart;
        private GameObject objFinished;

        private UIGrid gridHall;                                    //比赛列表
        public GameObject prefabHallCell;
        
        public Action onRecMatchList;                               //接收比赛列表回调

        /// <summary>
        /// 1 is not started (state 0), 2 is states 1 to 3, and 3 is ended (state 4). It starts at
        /// 0, which matches no state, so a refresh before any tab fires builds an empty list.
        /// </summary>
        private int tabHall;                                        //当前状态
        private Transform classNo;
        private Transform count;
        private Transform state;
        private Transform book;

        private void Awake()
        {
            instance = this;
            window = transform.Find("Window").gameObject;
            btnBack = window.transform.Find("BackButton").gameObject;

            objNotstart = window.transform.Find("Toggles/Notstarted").gameObject;
            objPlaying = window.transform.Find("Toggles/Playing").gameObject;
            objFinished = window.transform.Find("Toggles/Finish").gameObject;

            // The toggles sit on the same nodes as objNotstart, objPlaying and objFinished.
            togPlaying = window.transform.Find("Toggles/Playing").GetComponent<UIToggle>();
            togNotstart = window.transform.Find("Toggles/Notstarted").GetComponent<UIToggle>();
            togFinished = window.transform.Find("Toggles/Finish").GetComponent<UIToggle>();

            gridHall = window.transform.Find("ScrollView/Grid").GetComponent<UIGrid>();
            classNo = window.transform.Find("Bg/Label (1)");
            count = window.transform.Find("Bg/Label (2)");
            state = window.transform.Find("Bg/Label (3)");
            book = window.transform.Find("Bg/Label (5)");
        }

        private void Start()
        {
            UIEventListener.Get(btnBack).onClick = this.clkBack;
            // onChange fires when a toggle turns on and when it turns off; only the turning-on
            // side acts, so a tab switch refreshes once.
            EventDelegate.Add(togNotstart.onChange, () =>
            {
                if (togNotstart.value)
                {
                    tabHall = 1;
                    refresh();
                }
            });
            EventDelegate.Add(togPlaying.onChange, () =>
            {
                if (togPlaying.value)
                {
                    tabHall = 2;
                    refresh();
                }
            });
            EventDelegate.Add(togFinished.onChange, () =>
            {
                if (togFinished.value)
                {
                    tabHall = 3;
                    refresh();
                }
            });

            MessageManager.register(13500, recInterscholasticMatchList);
            MessageManager.register(13504, this.recInterscholasticCreateToStudent);

            // The state push updates state and curStage in place on the stored match. The event is
            // raised even when the match is unknown, after only a warning is logged.
            MessageManager.register(23512, (int id, byte[] data) =>
            {
                BookMsg.OnInterscholasticMatchState msg = new BookMsg.OnInterscholasticMatchState(data);
                BookMsg.InterscholasticMatchInfo match = Global.matchData.getSchMatch(msg.matchId);
                if (match != null)
                {
                    match.state = msg.state;
                    match.curStage = msg.stage;
                }
                else
                {
                    DebugManager.instance.addWarning("OnInterscholasticMatchState match is null");
                }

                if (Global.matchData.onSchMatchState != null)
                {
                    Global.matchData.onSchMatchState(msg);
                }
            });

            MessageManager.register(23523, (int id, byte[] data) =>
            {
                BookMsg.OnInterscholasticPass msg = new BookMsg.OnInterscholasticPass(data);
                if (Global.matchData.onSchMatchPass != null)
                {
                    Global.matchData.onSchMatchPass(msg);
                }
            });

            // Ignored while the hall is hidden or the match is unknown. refresh re-filters so a
            // match whose state changed moves to its new tab, and the matching cell then gets
            // setData again.
            Global.matchData.onSchMatchState += new Action<BookMsg.OnInterscholasticMatchState>((BookMsg.OnInterscholasticMatchState state) =>
            {
                if (!this.window.activeInHierarchy)
                    return;

                BookMsg.InterscholasticMatchInfo match = Global.matchData.getSchMatch(state.matchId);
                if (match == null)
                    return;

                this.refresh();
                List<Transform> childList = this.gridHall.GetChildList();
                foreach (Transform child in childList)
                {
                    InterHallCell cell = child.GetComponent<InterHallCell>();
                    if (cell != null && cell.match != null && cell.match.matchId == match.matchId)
                    {
                        cell.setData(match);
                    }
                }

            });
        }
        
        /// <summary>
        /// Becomes Global.curPanel without messaging the previous panel. Each show requests the
        /// list anew.
        /// </summary>
        public void showPanel(bool bShow)
        {
            this.window.SetActive(bShow);
            if(bShow)
            {
                Global.curPanel = gameObject;
                BgManager.instance.show(BgManager.BgTex.Pvp);

                // Puts the Playing toggle's Foreground and the other two toggles' Background nodes
                // in their active state before the list reply picks the real tab.
                objPlaying.transform.Find("Foreground").gameObject.SetActive(true);
                objNotstart.transform.Find("Background").gameObject.SetActive(true);
                objFinished.transform.Find("Background").gameObject.SetActive(true);

                this.reqInterscholasticMatchList();
            }
            else
            {
                // Cancels every pending Invoke on this behaviour.
                CancelInvoke();
            }
        } 

        private void clkBack(GameObject go)
        {
            // Hides the school PK hall panel; teachers then go to match creation and everyone else
            // to the main panel.
            SchoolPKHall.instance.showPanel(false, false);
            if (Global.userData.userType == UserData.UserType.Teacher)
            {
                SchoolPKCreatePanel.instance.showPanel(true);
            }
            else
            {
                MainPanel.instance.showPanel(true);
            }
        }

        public void reqInterscholasticMatchList()                 //请求校级比赛列表数据
        {
            BookMsg.ReqInterscholasticMatchList sendData = new BookMsg.ReqInterscholasticMatchList();
            sendData.userId = (uint)Global.userData.userID;
            NetManager.instance.sendMessage(sendData, SEVER_TYPE.GAME_SERVER);
        }

        public void recInterscholasticMatchList(int id, byte[] data)            //接收校级比赛列表数据
        {
            BookMsg.RecInterscholasticMatchList msg = new BookMsg.RecInterscholasticMatchList(data);

            int notStartNum = 0;
            foreach (BookMsg.InterscholasticMatchInfo info in msg.listMatch)
            {
                // Every match is stored even while the hall is hidden, so the shared dictionary
                // stays current for other users; a repeated id overwrites the earlier entry.
                Global.matchData.dicInterscholasticMatch[info.matchId] = info;
                if (info.state == 0)//0未开始、1比赛中、2报名中、3完成、4结束
                    notStartNum++;
            }

            // When the hall is hidden, no tab is picked and the unread count is not passed on.
            if (!this.window.gameObject.activeInHierarchy)
                return;

            // Picks the tab to open. The first state-0 match selects not started and stops the
            // loop; otherwise any state 1 to 3 selects in progress; otherwise, including for an
            // empty list, ended is chosen. For example, states [4, 2, 0] end at 1, and [4, 4] stay
            // at 3.
            int index = 3;
            for(int i = 0; i < msg.listMatch.Count; i++)
            {
                BookMsg.InterscholasticMatchInfo info = msg.listMatch[i];
                if (info.state == 0)//0未开始、1比赛中、2报名中、3完成、4结束
                {
                    // When the tab is already on, refresh is called directly. Otherwise, turning
                    // it on runs its onChange handler, which sets tabHall and refreshes.
                    if (this.togNotstart.value)
                    {
                        this.refresh();
                    }
                    else
                    {
                        this.togNotstart.value = true;
                    }
                    // Index 1 has already been handled inside the loop, so the branches below
                    // cover only 2 and 3.
                    index = 1;
                    break;
                }
                else if (info.state == 1 || info.state == 2 || info.state == 3)
                {
                    index = 2;
                }
            }

            if (index == 2)
            {
                if (this.togPlaying.value)
                {
                    this.refresh();
                }
                else
                {
                    this.togPlaying.value = true;
                }
            }
            else if (index == 3)
            {
                if (this.togFinished.value)
                {
                    this.refresh();
                }
                else
                {
                    this.togFinished.value = true;
                }
            }

            SchoolPKHall.instance.setInterschCount(msg.notReadNo);
        }

        /// <summary>
        /// There is no visibility check here, so the new match is stored and the not-started tab is
        /// selected even while the hall is hidden.
        /// </summary>
        private void recInterscholasticCreateToStudent(int id, byte[] data)        //收到老师新开的校级比赛
        {
            BookMsg.RecInterscholasticCreateToStudent recData = new BookMsg.RecInterscholasticCreateToStudent(data);

            BookMsg.InterscholasticMatchInfo matchInfo = recData.matchInfo;
            Global.matchData.dicInterscholasticMatch[matchInfo.matchId] = matchInfo;
            if (this.togNotstart.value)
            {
                this.refresh();
            }
            else
            {
                this.togNotstart.value = true;
            }
        }

        public void reqInterscholasticMatchDetail(ulong matchid)                  //请求比赛详情
        {
            BookMsg.ReqInterscholasticMatchDetail sendData = new BookMsg.ReqInterscholasticMatchDetail();
            sendData.matchId = matchid;
            NetManager.instance.sendMessage(sendData, SEVER_TYPE.GAME_SERVER);
        }

        private void refresh()                                //刷新比赛列表
        {
            List<BookMsg.InterscholasticMatchInfo> listMatch = new List<BookMsg.InterscholasticMatchInfo>();
            foreach (BookMsg.InterscholasticMatchInfo match in Global.matchData.dicInterscholasticMatch.Values)
            {
                if ((this.tabHall == 1 && match.state == 0) ||//0未开始、1比赛中、2报名中、3完成、4结束
                    (this.tabHall == 2 && (match.state == 1 || match.state == 2 || match.state == 3)) ||
                    (this.tabHall == 3 && match.state == 4))
                {
                    listMatch.Add(match);
                }
            }

            // beginTime is a yyyyMMddHHmmss string, so comparing equal-length strings orders by
            // time. Comparing y with x puts the latest start first.
            listMatch.Sort((x, y) =>
            {
                return y.beginTime.CompareTo(x.beginTime);
            });

            // Grid children are sized to the filtered count, and each is filled with setData.
            List<Transform> childList = Global.dynAddChild(this.gridHall, listMatch.Count, this.prefabHallCell);
            for (int i = 0; i < listMatch.Count; i++)
            {
                InterHallCell cell = childList[i].GetComponent<InterHallCell>();
                cell.setData(listMatch[i]);
            }

            this.gridHall.repositionNow = true;
            this.gridHall.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        }

        public void reqEnterMatch(ulong matchId)      //请求进入比赛
        {
            if (matchId == 0)
                return;

            BookMsg.ReqInterscholasticEnterMatch sendData = new BookMsg.ReqInterscholasticEnterMatch();
            sendData.matchId = matchId;
            // Asks for the player list only when none is cached for this match in dicMatchPlayer.
            sendData.needPlayerList = Global.matchData.dicMatchPlayer.ContainsKey(matchId) ? (byte)0 : (byte)1;
            NetManager.instance.sendMessage(sendData, SEVER_TYPE.GAME_SERVER);
        }

        /// <summary>
        /// Updates the count on the first cell showing this match, and only while the hall is
        /// visible.
        /// </summary>
        public void setInterSchCount(uint matchId, uint count)
        {
            if (!this.window.activeInHierarchy)
                return;

            List<Transform> childs = this.gridHall.GetChildList();
            foreach (Transform child in childs)
            {
                // Cells in this grid come from prefabHallCell and carry an InterHallCell.
                InterHallCell cell = child.GetComponent<InterHallCell>();
                if (cell != null && cell.match.matchId == matchId)
                {
                    cell.SetCount(count);
                    return;
                }
            }
        }
    }
}
