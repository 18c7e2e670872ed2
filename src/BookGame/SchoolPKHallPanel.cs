/*
 * Runs the school PK hall screen: a match list split into not-started, playing and finished tabs,
 * a rank window and an MVP popup. Start registers MessageManager handlers whose server replies
 * write into the shared Global.matchData store (dicMatch, dicMatchPlayer) and then rebuild or
 * patch the hall grid cells. Tab toggles set tabHall and call refresh, which filters dicMatch by
 * match state, sorts it and fills the grid. Request methods send messages to the game server, and
 * their replies update signup state, switch to the match panel or fill the rank list. Awake must
 * run before Start and showPanel, because it caches every child reference by path and sets the
 * static instance that other panels call through.
 */
using System.Collections.Generic;
using UnityEngine;
using BookMsg;
using System;

namespace BookGame
{
    public class SchoolPKHallPanel : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so it points at whichever instance woke last.
        /// </summary>
        public static SchoolPKHallPanel instance = null;

        private GameObject window;
        private GameObject btnBack;
        private UIToggle togNotstart;
        private UIToggle togPlaying;
        private UIToggle togFinished;

        private GameObject objPlaying;
        private GameObject objNotstart;
        private GameObject objFinished;

        private UIGrid gridHall;
        public GameObject prefabHallCell;

        private GameObject btnRank;
        private GameObject windowRank;
        private GameObject btnRankBack;
        private UIToggle togRankGrade;
        private UIToggle togRankPlayer;
        private UIGrid gridRank;
        public GameObject prefabRankCell;

        public GameObject mvpPanel;
        private GameObject btnMvpConfirm;
        private UITexture textureMvpPanelBg;
        private Action mvpConfirmAction;

        /// <summary>
        /// Selected hall tab: 1 not started, 2 playing, 3 finished. It stays 0 until a tab toggle
        /// turns on, and refresh with 0 lists no matches.
        /// </summary>
        private int tabHall;
        /// <summary>
        /// Rank type of the last request. recRank lays out rows by class when it is 2 and by player
        /// name for any other value.
        /// </summary>
        private byte tabRank = 1;
        /// <summary>
        /// One-shot callback. When it is set, the next match list reply invokes it and clears it,
        /// and the automatic tab selection is skipped.
        /// </summary>
        public System.Action onRecMatchList;

        /// <summary>
        /// Column header labels of the hall window, which showPanel hides or moves by school type.
        /// </summary>
        private Transform classNo, count, state, book;
        /// <summary>
        /// Labels inside the player rank toggle, which showPanel hides or moves the same way.
        /// </summary>
        private Transform classNo2, name2;

        /// <summary>
        /// Panel that is hidden when the rank window opens and shown again when it closes. It is
        /// kept across calls that pass no panel.
        /// </summary>
        private GameObject rankBackPanel;

        /// <summary>
        /// 0 lets the player toggle request the rank itself. A nonzero value leaves that request to
        /// showRankWindow's type argument.
        /// </summary>
        private int rankMatchId;

        /// <summary>
        /// Assigned in the inspector rather than in Awake, and forced active whenever the hall is
        /// shown.
        /// </summary>
        public GameObject toggles;

        private void Awake()
        {
            instance = this;

            // Every lookup depends on the prefab hierarchy. Transform.Find returns null for a
            // renamed child, so the following .gameObject or GetComponent call would throw.
            window = transform.Find("Window").gameObject;
            btnBack = window.transform.Find("BackButton").gameObject;

            // The same three children are fetched twice: as GameObjects for the sprite resets in
            // showPanel, and as UIToggles for the tab handlers below.
            objNotstart = window.transform.Find("Toggles/Notstarted").gameObject;
            objPlaying = window.transform.Find("Toggles/Playing").gameObject;
            objFinished = window.transform.Find("Toggles/Finish").gameObject;

            togPlaying = window.transform.Find("Toggles/Playing").GetComponent<UIToggle>();
            togNotstart = window.transform.Find("Toggles/Notstarted").GetComponent<UIToggle>();
            togFinished = window.transform.Find("Toggles/Finish").GetComponent<UIToggle>();
            gridHall = window.transform.Find("ScrollView/Grid").GetComponent<UIGrid>();

            btnRank = window.transform.Find("RankButton").gameObject;

            classNo = window.transform.Find("Bg/Label (1)");
            count = window.transform.Find("Bg/Label (2)");
            state = window.transform.Find("Bg/Label (3)");
            book = window.transform.Find("Bg/Label (5)");

            windowRank = transform.Find("WindowRank").gameObject;
            btnRankBack = windowRank.transform.Find("BackButton").gameObject;
            togRankGrade = windowRank.transform.Find("Toggles2/Grade").GetComponent<UIToggle>();
            togRankPlayer = windowRank.transform.Find("Toggles2/Player").GetComponent<UIToggle>();
            gridRank = windowRank.transform.Find("ScrollView/Grid").GetComponent<UIGrid>();

            // These labels sit inside the player toggle's foreground, not in the window header.
            classNo2 = togRankPlayer.transform.Find("Foreground/Label (2)");
            name2 = togRankPlayer.transform.Find("Foreground/Label (3)");

            mvpPanel = transform.Find("MvpWindows").gameObject;
            btnMvpConfirm = mvpPanel.transform.Find("ConfirmButton").gameObject;
            textureMvpPanelBg = mvpPanel.transform.Find("BgTexture").GetComponent<UITexture>();
        }

        private void Start()
        {
            UIEventListener.Get(btnBack).onClick = clkBack;
            // onChange fires when a toggle turns off as well as on. Checking value means only the
            // newly selected tab refreshes. Not-started rows use height 150 and the other tabs use
            // 130.
            EventDelegate.Add(togNotstart.onChange, delegate
            {
                if (togNotstart.value)
                {
                    tabHall = 1;
                    refresh();
                    gridHall.cellHeight = 150;
                }
            });
            EventDelegate.Add(togPlaying.onChange, delegate
            {
                if (togPlaying.value)
                {
                    tabHall = 2;
                    refresh();
                    gridHall.cellHeight = 130;
                }
            });
            EventDelegate.Add(togFinished.onChange, delegate
            {
                if (togFinished.value)
                {
                    tabHall = 3;
                    refresh();
                    gridHall.cellHeight = 130;
                }
            });

            // Passing this panel as the back panel means closing the rank window re-shows this
            // panel through SendMessage("showPanel", true).
            UIEventListener.Get(btnRank).onClick = delegate
            {
                showRankWindow(true, gameObject);
            };

            UIEventListener.Get(btnRankBack).onClick = delegate
            {
                showRankWindow(false);
            };

            // The grade tab always requests type 2.
            EventDelegate.Add(togRankGrade.onChange, delegate
            {
                if (togRankGrade.value)
                {
                    reqRank(2);
                }
            });
            // The player tab requests type 1 only when no match id is set. For a specific match,
            // showRankWindow sends the request with its type and match id instead.
            EventDelegate.Add(togRankPlayer.onChange, delegate
            {
                if (togRankPlayer.value)
                {
                    if (rankMatchId == 0)
                    {
                        reqRank(1);
                    }
                }
            });

            // Handlers are registered once, here. Each one receives the message id and the raw
            // bytes it decodes.
            MessageManager.register(13410, recMatchList);
            MessageManager.register(23402, recSchoolPKCreateMatchStudent);
            MessageManager.register(13413, recEnterMatch);
            MessageManager.register(13440, recRank);
            MessageManager.register(13411, recSignup);
            MessageManager.register(13412, recCancelSignup);
            // State push: updates the stored match in place. beginTime and allStage are replaced
            // only when the push carries non-empty values, so empty fields keep earlier data.
            // Subscribers are notified even when the match is not in the store.
            MessageManager.register(23415, delegate (int id, byte[] data)
            {
                OnSchoolPKMatchState msg = new OnSchoolPKMatchState(data);

                SchoolPKMatchInfo match = Global.matchData.getMatch(msg.matchId);
                if (match != null)
                {
                    match.state = msg.state;
                    match.curStage = msg.stage;
                    if (msg.beginTime.Length > 0)
                    {
                        match.beginTime = msg.beginTime;
                    }
                    if (msg.allStage.Length > 0)
                    {
                        match.allStage = msg.allStage;
                    }
                }
                else
                {
                    DebugManager.instance.addWarning("ON_SCHOOLPK_MATCH_STATE match is null");
                }

                if (Global.matchData.onMatchState != null)
                {
                    Global.matchData.onMatchState(msg);
                }
            });
            // Pass push: only decoded and forwarded to onMatchPass subscribers.
            MessageManager.register(23433, delegate (int id, byte[] data)
            {
                OnSchoolPKMatchPass msg = new OnSchoolPKMatchPass(data);
                if (Global.matchData.onMatchPass != null)
                {
                    Global.matchData.onMatchPass(msg);
                }
            });
            // Runs only while the hall window is visible and the match is known. The full refresh
            // lets a match move between tabs when its state changes, then the cell for that match
            // id gets setData again.
            Global.matchData.onMatchState += delegate (OnSchoolPKMatchState state)
            {
                if (window.activeInHierarchy == false)
                    return;

                SchoolPKMatchInfo match = Global.matchData.getMatch(state.matchId);
                if (match == null)
                    return;

                refresh();
                
                List<Transform> list = gridHall.GetChildList();
                foreach (Transform t in list)
                {
                    SchoolPKHallCell c = t.GetComponent<SchoolPKHallCell>();
                    if (c != null && c.match != null && c.match.matchId == match.matchId)
                    {
                        c.setData(match);
                    }
                }
            };
            // Each pass result becomes a popup through showMatchPass.
            Global.matchData.onMatchPass += delegate (OnSchoolPKMatchPass msg)
            {
                showMatchPass(msg);
            };

            // Runs whatever action showMvpPanel stored last. It does not hide the MVP panel
            // itself.
            UIEventListener.Get(btnMvpConfirm).onClick = delegate
            {
                if (mvpConfirmAction != null)
                    mvpConfirmAction();
            };

        }
        /// <summary>
        /// A rank is shown only when rank is nonzero and stage is 0. For example, rank 3 at stage 0
        /// with isPassed 1 shows the success text with Global.getNumber(3). Any other stage or a
        /// zero rank shows the plain pass or fail text, and any isPassed other than 1 counts as a
        /// failure.
        /// </summary>
        private void showMatchPass(OnSchoolPKMatchPass msg)
        {
            if (msg.rank != 0 && msg.stage == 0)
            {
                string num = Global.getNumber((int)msg.rank);
                if (msg.isPassed == 1)//晋级
                {
                    ConfirmPanel.instance.show("恭喜晋级成功！目前排名第" + num + "!", true, 5);
                }
                else
                {
                    ConfirmPanel.instance.show("晋级失败！！排名第" + num + "!" + "\n太可惜了，继续加油哦！", false, 5);
                }
            }
            else
            {
                if (msg.isPassed == 1)//晋级
                {
                    ConfirmPanel.instance.show("恭喜晋级成功！", true, 5);
                }
                else
                {
                    ConfirmPanel.instance.show("晋级失败！!" + "\n太可惜了，继续加油哦！", false, 5);
                }
            }
        }
        /// <summary>
        /// Always closes the rank window first. Showing the hall sets the current panel and
        /// background, adapts the columns to the school type and requests the match list; the list
        /// reply then picks the tab. Hiding it cancels any Invoke scheduled on this component.
        /// </summary>
        public void showPanel(bool bShow)
        {
            windowRank.SetActive(false);

            window.SetActive(bShow);
            if (bShow)
            {
                Global.curPanel = gameObject;

                BgManager.instance.show(BgManager.BgTex.Pvp);

                if (!toggles.activeInHierarchy)
                    toggles.SetActive(true);

				// Public schools show a different first header, hide the grade rank tab and the
				// player toggle's class label, shift the name label and rename the player tab.
				if (Global.userData.schoolType == (int)SchoolType.PUBLIC)
				{
                   
                     classNo.GetComponent<UILabel>().text = "学段";

                    togRankGrade.gameObject.SetActive(false);

                    classNo2.gameObject.SetActive(false);
					name2.localPosition = new Vector3(630, 15, 0);
                    togRankPlayer.transform.Find("Foreground/Label").GetComponent<UILabel>().text = "用户";
                }
				else
				{
                    classNo.GetComponent<UILabel>().text = "班级/年级";
                    // Schools in chgPanelSchList hide the class column and shift the remaining
                    // headers left, then get the same rank layout as public schools.
                    if (Global.chgPanelSchList.Contains(Global.userData.schoolID))
                    {
                        classNo.gameObject.SetActive(false);
                        count.localPosition = new Vector3(-192, 373, 0);
                        state.localPosition = new Vector3(44, 373, 0);
                        book.localPosition = new Vector3(312, 373, 0);

                        togRankGrade.gameObject.SetActive(false);

                        classNo2.gameObject.SetActive(false);
                        name2.localPosition = new Vector3(630, 15, 0);
                        togRankPlayer.transform.Find("Foreground/Label").GetComponent<UILabel>().text = "用户";
                    }
                    else
                    {
                        // Restores every position and visibility set by the branch above, so the
                        // layout does not depend on earlier calls.
                        classNo.gameObject.SetActive(true);
                        count.localPosition = new Vector3(45, 373, 0);
                        state.localPosition = new Vector3(240, 373, 0);
                        book.localPosition = new Vector3(415, 373, 0);
                        togRankGrade.gameObject.SetActive(true);

                        classNo2.gameObject.SetActive(true);
                        name2.localPosition = new Vector3(720, 15, 0);
                        togRankPlayer.transform.Find("Foreground/Label").GetComponent<UILabel>().text = "学生";
                    }
                }

                reqMatchList();
            }
            else
            {
                CancelInvoke();
            }

            // Resets the tab sprites whether the hall is being shown or hidden.
            objPlaying.transform.Find("Foreground").gameObject.SetActive(true);
            objNotstart.transform.Find("Background").gameObject.SetActive(true);
            objFinished.transform.Find("Background").gameObject.SetActive(true);
            // Teachers get no rank button.
            if (Global.userData.userType == UserData.UserType.Teacher)
            {
                btnRank.SetActive(false);
            }
            else
            {
                btnRank.SetActive(true);
            }
        }

        /// <summary>
        /// Closes the hall through SchoolPKHall. Teachers go back to the create panel and everyone
        /// else goes to the main panel.
        /// </summary>
        void clkBack(GameObject go)
        {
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

        /// <summary>
        /// The user id is cast to uint for the request.
        /// </summary>
        public void reqQuitSchoolPkHall()
        {
            ReqQuitSchoolPkHall req = new ReqQuitSchoolPkHall();
            req.userId = (uint)Global.userData.userID;
            NetManager.instance.sendMessage(req, SEVER_TYPE.GAME_SERVER);
        }

        /// <summary>
        /// The reply is handled by recMatchList.
        /// </summary>
        public void reqMatchList()
        {
            ReqSchoolPKMatchList req = new ReqSchoolPKMatchList();
            req.userId = (uint)Global.userData.userID;
            NetManager.instance.sendMessage(req, SEVER_TYPE.GAME_SERVER);
        }

        /// <summary>
        /// Stores the new match by id, replacing any entry with the same id. When the not-started
        /// tab is already on, refresh is called directly, because setting an already-true toggle to
        /// true would not run its change handler.
        /// </summary>
        public void recSchoolPKCreateMatchStudent(int id, byte[] data)
        {
            RecSchoolPKCreateMatchStudent msg = new RecSchoolPKCreateMatchStudent(data);

            Global.matchData.dicMatch[msg.matchInfo.matchId] = msg.matchInfo;
            if (togNotstart.value)
            {
                refresh();
            }
            else
            {
                togNotstart.value = true;
            }
        }

        /// <summary>
        /// Entries are merged into dicMatch, so matches missing from the reply stay stored.
        /// </summary>
        public void recMatchList(int id, byte[] data)
        {
            RecSchoolPKMatchList msg = new RecSchoolPKMatchList(data);

            foreach (SchoolPKMatchInfo info in msg.listMatch)
            {
                Global.matchData.dicMatch[info.matchId] = info;
            }

            if (onRecMatchList != null)
            {
                onRecMatchList();
                onRecMatchList = null;
            }
            else
            {
                if (window.gameObject.activeInHierarchy == false)
                    return;

                // Tab choice: the first match in state 0 selects not-started and stops the scan.
                // Otherwise any state 1 to 3 selects playing, and with neither the finished tab is
                // chosen. Example: states [4, 2, 0] set tab to 2 at the second entry, then the
                // third selects not-started and breaks, so neither branch below runs. An empty
                // list selects finished.
                int tab = 3;//0:None 1:NotStart 2:Playing 3:Finished
                for (int i = 0; i < msg.listMatch.Count; ++i)
                {
                    SchoolPKMatchInfo match = msg.listMatch[i];
                    if (match.state == 0)
                    {
                        if (togNotstart.value)
                        {
                            refresh();
                        }
                        else
                        {
                            togNotstart.value = true;
                        }
                        tab = 1;
                        break;
                    }
                    else if (match.state == 1 || match.state == 2 || match.state == 3)
                    {
                        tab = 2;
                    }
                }
                if (tab == 2)
                {
                    if (togPlaying.value)
                    {
                        refresh();
                    }
                    else
                    {
                        togPlaying.value = true;
                    }
                }
                else if (tab == 3)
                {
                    if (togFinished.value)
                    {
                        refresh();
                    }
                    else
                    {
                        togFinished.value = true;
                    }
                }
            }

            // The unread count is forwarded only when a callback ran or the window was visible,
            // because the early return above skips this line.
            SchoolPKHall.instance.setInterschCount(msg.notReadNo);
        }

        /// <summary>
        /// Lists only matches whose state fits the current tab: 0 for tab 1, 1 to 3 for tab 2, 4
        /// for tab 3. Matches in any other state never appear. The list is sorted by beginTime,
        /// latest first, using its CompareTo.
        /// </summary>
        private void refresh()
        {
            List<SchoolPKMatchInfo> list = new List<SchoolPKMatchInfo>();
            foreach (SchoolPKMatchInfo match in Global.matchData.dicMatch.Values)
            {
                if ((tabHall == 1 && match.state == 0)
                    || (tabHall == 2 && (match.state == 1 || match.state == 2 || match.state == 3))
                    || (tabHall == 3 && match.state == 4))
                {
                    list.Add(match);
                }
            }
            list.Sort(delegate (SchoolPKMatchInfo x, SchoolPKMatchInfo y)
            {
                return (y.beginTime).CompareTo(x.beginTime);//根据开始时间排序降序
            });

            // Global.dynAddChild supplies one grid child per listed match. The grid is then
            // flagged to reposition and the scroll view is reset to its start.
            List<Transform> cList = Global.dynAddChild(gridHall, list.Count, prefabHallCell);
            for (int i = 0; i < list.Count; ++i)
            {
                SchoolPKHallCell cs = cList[i].GetComponent<SchoolPKHallCell>();
                cs.setData(list[i]);
            }
            gridHall.repositionNow = true;
            gridHall.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        }

        /// <summary>
        /// A match id of 0 is ignored. The player list is requested (1) only when dicMatchPlayer
        /// has no entry for the match yet.
        /// </summary>
        public void reqEnterMatch(uint matchId)
        {
            if (matchId == 0) return;

            ReqSchoolPKEnterMatch req = new ReqSchoolPKEnterMatch();
            req.matchId = matchId;
            req.needPlayerList = (byte)(Global.matchData.dicMatchPlayer.ContainsKey(matchId) ? 0 : 1);
            NetManager.instance.sendMessage(req, SEVER_TYPE.GAME_SERVER);
        }

        /// <summary>
        /// result 1 means success. A non-empty player list replaces the cached one, while an empty
        /// reply keeps the list cached earlier. On success the current match id is stored, the hall
        /// and the current panel are hidden, and the match panel is shown. Any other result shows
        /// the server's message.
        /// </summary>
        public void recEnterMatch(int id, byte[] data)
        {
            RecSchoolPKEnterMatch msg = new RecSchoolPKEnterMatch(data);

            if (msg.result == 1)
            {
                if (msg.listPlayer.Count > 0)
                {
                    Dictionary<uint, SchoolPKPlayerInfo> dic = new Dictionary<uint, SchoolPKPlayerInfo>();
                    foreach (SchoolPKPlayerInfo info in msg.listPlayer)
                    {
                        dic[info.userId] = info;
                    }
                    Global.matchData.dicMatchPlayer[msg.matchId] = dic;
                }

                BookMsg.SchoolPKMatchInfo match = Global.matchData.getMatch(msg.matchId);
                if (match != null)
                {
                    Global.matchData.matchId = msg.matchId;
                    SchoolPKHall.instance.showPanel(false, false);
                    Global.curPanel.SendMessage("showPanel", false);
                    SchoolPKMatchPanel.instance.showPanel(true);
                }
                else
                {
                    DebugManager.instance.addError("EnterMatch match is null",true);
                }
            }
            else
            {
                ConfirmPanel.instance.show(msg.msg);
            }
        }

        /// <summary>
        /// The reply is handled by recSignup.
        /// </summary>
        public void reqSignup(SchoolPKMatchInfo info)
        {
            ReqSchoolPKSignup req = new ReqSchoolPKSignup();
            req.matchId = info.matchId;
            NetManager.instance.sendMessage(req, SEVER_TYPE.GAME_SERVER);
        }

        /// <summary>
        /// A successful signup sets signup to 2 and takes the player count from the reply. Only the
        /// matching cell is redrawn, since the match state and tab stay the same. The success popup
        /// appears even when the match is not stored.
        /// </summary>
        private void recSignup(int id, byte[] data)
        {
            RecSchoolPKSignup msg = new RecSchoolPKSignup(data);
            if (msg.result == 1)
            {
                SchoolPKMatchInfo info = Global.matchData.getMatch(msg.matchId);
                if (info != null)
                {
                    info.signup = 2;
                    info.playerCount = msg.playerCount;

                    List<Transform> list = gridHall.GetChildList();
                    foreach (Transform t in list)
                    {
                        SchoolPKHallCell c = t.GetComponent<SchoolPKHallCell>();
                        if (c != null && c.match != null && c.match.matchId == msg.matchId)
                        {
                            c.setData(info);
                        }
                    }
                }

                ConfirmPanel.instance.show("报名成功");
            }
            else
            {
                ConfirmPanel.instance.show(msg.msg);
            }
        }

        /// <summary>
        /// The reply is handled by recCancelSignup.
        /// </summary>
        public void reqCancelSignup(SchoolPKMatchInfo info)
        {
            ReqSchoolPKCancelSignup req = new ReqSchoolPKCancelSignup();
            req.matchId = info.matchId;
            NetManager.instance.sendMessage(req, SEVER_TYPE.GAME_SERVER);
        }

        /// <summary>
        /// The mirror of recSignup: signup goes back to 1 and the player count is updated.
        /// </summary>
        private void recCancelSignup(int id, byte[] data)
        {
            RecSchoolPKCancelSignup msg = new RecSchoolPKCancelSignup(data);
            if (msg.result == 1)
            {
                SchoolPKMatchInfo info = Global.matchData.getMatch(msg.matchId);
                if (info != null)
                {
                    info.signup = 1;
                    info.playerCount = msg.playerCount;

                    List<Transform> list = gridHall.GetChildList();
                    foreach (Transform t in list)
                    {
                        SchoolPKHallCell c = t.GetComponent<SchoolPKHallCell>();
                        if (c != null && c.match != null && c.match.matchId == msg.matchId)
                        {
                            c.setData(info);
                        }
                    }
                }

                ConfirmPanel.instance.show("您已取消报名");
            }
            else
            {
                ConfirmPanel.instance.show(msg.msg);
            }
        }

        /// <summary>
        /// Does nothing while the hall is hidden. Only the first cell with the match id is updated.
        /// </summary>
        public void setMatchPeoCount(uint matchId, uint count)
        {
            if (window.activeInHierarchy == false)
                return;

            List<Transform> list = gridHall.GetChildList();
            foreach (Transform t in list)
            {
                SchoolPKHallCell c = t.GetComponent<SchoolPKHallCell>();
                if (c != null && c.match.matchId == matchId)
                {
                    c.SetCount(count);
                    return;
                }
            }
        }

        /// <summary>
        /// tabRank is stored before sending so recRank can lay out the reply for this type. gradeNo
        /// is cast to byte and matchId defaults to 0.
        /// </summary>
        public void reqRank(byte t, int matchId = 0)
        {
            tabRank = t;
            ReqSchoolPKRank req = new ReqSchoolPKRank();
            req.type = tabRank;
            req.gradeNo = (byte)Global.userData.gradeNo;
            req.matchid = (uint)matchId;
            NetManager.instance.sendMessage(req, SEVER_TYPE.GAME_SERVER);
        }

        /// <summary>
        /// Replies that arrive while the rank window is hidden are dropped.
        /// </summary>
        private void recRank(int id, byte[] data)
        {
            RecSchoolPKRank msg = new RecSchoolPKRank(data);

            if (windowRank.activeInHierarchy == false)
                return;

            List<Transform> list = Global.dynAddChild(gridRank, msg.listRank.Count, prefabRankCell);
            for (int i = 0; i < msg.listRank.Count; ++i)
            {
                SchoolPKRankInfo info = msg.listRank[i];
                // The crown is enabled on every row before the rank check, so each row's crown
                // state is decided here alone. Ranks 1 to 3 get the three crown sprites, and any
                // other rank hides the crown.
                UISprite crown = list[i].Find("Crown").GetComponent<UISprite>();
                crown.gameObject.SetActive(true);
                if (info.rank == 1)
                {
                    crown.spriteName = "金";
                }
                else if (info.rank == 2)
                {
                    crown.spriteName = "银";
                }
                else if (info.rank == 3)
                {
                    crown.spriteName = "铜";
                }
                else
                {
                    crown.gameObject.SetActive(false);
                }

                list[i].Find("Rank").GetComponent<UILabel>().text = info.rank.ToString();
                list[i].Find("Score").GetComponent<UILabel>().text = info.score.ToString();

                UILabel label = list[i].Find("Class").GetComponent<UILabel>();
                Global.setClass(label, Global.userData.gradeNo, (int)info.classNo);

				// Type 2 rows show only the class, at -10. Other types show the name. The class is
				// hidden and the name is centered for public or chgPanelSchList schools; otherwise
				// the class sits at -105 and the name at 115.
				if (tabRank == 2)
				{
					label.transform.localPosition = new Vector3(-10, 0, 0);
                    label.gameObject.SetActive(true);
                    list[i].Find("Name").GetComponent<UILabel>().gameObject.SetActive(false);
				}
				else
				{
					label.transform.localPosition = new Vector3(-105, 0, 0);
                    list[i].Find("Name").gameObject.SetActive(true);
                    if (Global.chgPanelSchList.Contains(Global.userData.schoolID) || Global.userData.schoolType == (int)SchoolType.PUBLIC)
                    {
                        label.gameObject.SetActive(false);
                        list[i].Find("Name").localPosition = new Vector3(0, 0, 0);
                    }
                    else
                    {
                        label.gameObject.SetActive(true);
                        list[i].Find("Name").localPosition = new Vector3(115, 0, 0);
                    }
                    list[i].Find("Name").GetComponent<UILabel>().text = info.name;
				}
                
            }

            gridRank.repositionNow = true;
            gridRank.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        }
    
        /// <summary>
        /// The hall and the back panel are hidden whether the window opens or closes; on close the
        /// back panel is shown again at the end. windowRank is activated after those hides because
        /// this panel's showPanel(false) deactivates it. rankMatchId is set before the toggles
        /// change, so their handlers see the new value.
        /// </summary>
        public void showRankWindow(bool bShow, GameObject panel = null, int matchId = 0, int type = 0)
        {
            if (panel != null)
            {
                rankBackPanel = panel;
            }

            SchoolPKHall.instance.showPanel(false, false);
            rankBackPanel.SendMessage("showPanel", false);

            rankMatchId = matchId;
            windowRank.SetActive(bShow);
            if (bShow)
            {
                Global.curPanel = gameObject;

                // Set with notify runs the toggle handlers. Here the player tab turns on, which
                // requests type 1 when rankMatchId is 0; a nonzero type also sends an explicit
                // request with the match id.
                if (Global.chgPanelSchList.Contains(Global.userData.schoolID)||Global.userData.schoolType == (int)SchoolType.PUBLIC)
                {
                    togRankGrade.Set(false, true);
                    togRankPlayer.Set(true, true);
                    togRankGrade.gameObject.SetActive(false);
                    togRankPlayer.gameObject.SetActive(true);
                    if (type != 0)
                    {
                        reqRank((byte)type, matchId);
                    }
                }
                else
                {
                    // The grade tab turns on, and its handler requests type 2.
                    togRankGrade.gameObject.SetActive(true);
                    togRankPlayer.gameObject.SetActive(true);
                    togRankGrade.Set(true, true);
                    togRankPlayer.Set(false, true);
                }
                
            }
            else
            {
                // Both tabs are switched off with notify; the handlers check value, so no request
                // is sent. This also makes the next open's Set(true) a real change that fires its
                // handler.
                togRankGrade.Set(false, true);
                togRankPlayer.Set(false, true);
                rankBackPanel.SendMessage("showPanel", true);
            }
        }

        /// <summary>
        /// The confirm action is replaced only when showing, so hiding keeps the previous action.
        /// The background uses BgManager's texPvp texture.
        /// </summary>
        public void showMvpPanel(bool bShow, System.Action confirm = null)
        {
            mvpPanel.SetActive(bShow);
            if (bShow)
            {
                mvpConfirmAction = confirm;

                textureMvpPanelBg.mainTexture = BgManager.instance.texPvp;
            }
        }
    }
}
