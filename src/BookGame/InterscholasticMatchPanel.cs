/*
 * Runs the interscholastic tournament screen for one match. Start registers MessageManager
 * handlers whose replies and pushes fill three caches: stages by stage byte, schools by id and
 * players by user id. The cached data is drawn into one of five stage windows (selection,
 * elimination, semifinal, final or champion), chosen by the selected stage byte. An enter reply
 * stores matchInfo and the school and player caches, then showPanel builds the stage strip from
 * matchInfo.allStage and opens the current stage. Stage data loads lazily: a show method that
 * finds nothing cached sends a request, and the reply handler calls that same show method again.
 * Hiding the panel clears the stage and player caches and stops the countdown.
 */
using UnityEngine;
using BookMsg;
using System.Collections.Generic;
using System;
using System.Globalization;

namespace BookGame {
    /// <summary>
    /// 一个 InterscholasticMatchPanel 对应一个 match
    /// </summary>
    public class InterscholasticMatchPanel : MonoBehaviour {

        /// <summary>
        /// UI handles for one tab in the stage strip, found in Awake under "Stage/RoundN".
        /// refreshStage writes the stage byte parsed from allStage into each used cell, and stage
        /// lookups match tabs by that byte.
        /// </summary>
        private class StageCell {
            public GameObject goCell;  
            public UILabel labelBg;
            public GameObject goFinals;
            public UISprite sprBg;
            public GameObject btnStage;
            public UISprite sprStageLine;
            /// <summary>
            /// Starts at 255, a value outside the stage bytes 0, 32, 16, 8, 4 and 2 that the
            /// dispatch switches handle, so a cell refreshStage has not filled does not match a
            /// real stage.
            /// </summary>
            public byte stage = 255;
        }
        /// <summary>
        /// One of the four semifinal slots. schoolId records which school setName placed in the
        /// slot, so that setRank can compare it against the final's winner and runner-up ids
        /// without going back to the stage data.
        /// </summary>
        private class FinalCell {
            public uint schoolId;
            public UILabel labelName;
            public GameObject goWin;
            public GameObject goLose;
            public UISprite spriteRank;
            /// <summary>
            /// refreshSchedule calls this on every slot before refilling it. schoolId 0 marks the
            /// slot as empty. goWin and goLose are not null-checked because Awake always assigns
            /// them, while the name label and rank sprite are checked.
            /// </summary>
            public void reset() {
                if (labelName != null) {
                    labelName.text = string.Empty;
                }
                schoolId = 0;
                goWin.SetActive(false);
                goLose.SetActive(false);
                if (spriteRank != null) {
                    spriteRank.gameObject.SetActive(false);
                }
            }
            /// <summary>
            /// Resolves the school through the panel's cache via the static instance. When the
            /// lookup fails, the label stays empty and schoolId keeps its earlier value, which is 0
            /// right after reset.
            /// </summary>
            public void setName(InterscholasticPKSchoolInfo schoolInfo, ulong matchId) {
                labelName.text = string.Empty;
                var school = InterscholasticMatchPanel.instance.getSchool(schoolInfo.schoolId);
                if (school != null) {
                    schoolId = school.schoolId;
                    labelName.text = school.schoolName;
                }
            }
            /// <summary>
            /// Toggles only the win marker. The lose marker stays as reset left it, inactive.
            /// </summary>
            public void setWin(bool win) {
                goWin.SetActive(win);
            }

            /// <summary>
            /// Worked example: first=12 and second=7. The slot holding school 12 gets the
            /// first-place sprite, the slot holding 7 gets the second-place sprite, and every other
            /// slot hides its sprite. A slot whose name lookup failed keeps schoolId 0 and matches
            /// neither id.
            /// </summary>
            public void setRank(uint first, uint second) {
                if (spriteRank == null) {
                    return;
                }
                // No champion yet (0) marks no slot, an empty one (school 0) included.
                spriteRank.gameObject.SetActive(first != 0);
                if (schoolId == first) {
                    spriteRank.spriteName = "冠军";
                } else if (schoolId == second) {
                    spriteRank.spriteName = "亚军";
                } else {
                    spriteRank.gameObject.SetActive(false);
                }
            }

        }
        /// <summary>
        /// Assigned in Awake. FinalCell.setName reaches the school cache through this reference, so
        /// the panel must have woken before any slot is filled.
        /// </summary>
        public static InterscholasticMatchPanel instance;
        GameObject window;
        GameObject btnBack;
        UILabel labelTitle;
        GameObject btnAchievement;
        //stage
        StageCell[] stageCell = new StageCell[6];

        /// <summary>
        /// The stage whose window is on screen. clkStage, showPanel and the state callback set it,
        /// and reqInterscholasticMatchStageInfo asks the server for it. Stage replies for any other
        /// stage are cached but not drawn.
        /// </summary>
        byte selStage;

        //selection
        GameObject windowSelection;
        public GameObject prefabSelectionCell;
        UIGrid gridSelection;
        GameObject windowSelectionRank;
        UILabel labelSelectionRankTitle;
        UIGrid gridSelectionRank;
        GameObject btnSelectionRank;
        GameObject btnSelectionRankBack;
        public GameObject prefabSelectionRankCell;
        //elimination
        GameObject windowElimination;
        public GameObject prefabEliminationCell;
        UIGrid gridElimination;
        //matchResult  一场比赛结果详情  
        GameObject windowMatchResult;
        UITexture textureMatchResultBg;
        GameObject btnMatchResultBack;
        UILabel labelMatchResultSchool1;
        UILabel labelMatchResultSchool2;
        UILabel labelMatchResultScore1;
        UILabel labelMatchResultScore2;
        UISprite spriteMatchResultWin1;
        UISprite spriteMatchResultWin2;
        UIGrid gridMatchResultLeft;
        UIGrid gridMatchResultRight;
        //semifinal
        GameObject windowSemifinal;
        /// <summary>
        /// Slot order is pairing 0 school1, pairing 0 school2, pairing 1 school1, pairing 1
        /// school2, matching refreshSchedule and the Semifinal/P1..P4 nodes.
        /// </summary>
        FinalCell[] semifinalCell = new FinalCell[4];
        UILabel labelChampion;
        GameObject goChampion;
        GameObject btnSemifinalWatch1;
        GameObject btnSemifinalNewspaper1;
        GameObject btnSemifinalWatch2;
        GameObject btnSemifinalNewspaper2;
        //final
        GameObject windowFinal;
        public GameObject prefabInterPlayerCell;
        UIGrid gridFinalLeft;
        UIGrid gridFinalRight;
        UILabel labelFinalLeftSchool;
        UILabel labelFinalRightSchool;
        UILabel labelFinalLeftChild;
        UILabel labelFinalRightChild;
        Transform leftFinalChildPoint;
        Transform rightFinalChildPoint;
        GameObject btnFinalWatch;
        //champion
        GameObject windowChampion;
        Transform fiveChildPoint;
        /// <summary>
        /// Name labels under FiveChildPoint/Name1..Name5. showChampion fills them by the winning
        /// school's player index and then swaps entries 0 and 2.
        /// </summary>
        UILabel[] labelChampionName = new UILabel[5];
        GameObject btnChampionNewspaper;
        GameObject btnChampionRank;
        //rank
        GameObject windowRank;
        UITexture textureRankBg;
        UIToggle toggleSchool;
        UIToggle togglePerson;
        UIToggle togglePopularity;
        GameObject btnRankBack;
        GameObject goTitle1;
        GameObject goTitle2;
        GameObject goTitle3;
        public GameObject preferbInterRankCell;
        UIGrid gridRank;
        UILabel labelRankNo;
        UILabel labelRankSchool;
        UILabel labelRankName;
        UILabel labelRankScore;

        /// <summary>
        /// 0 means no rank list has been chosen. The toggles set 1 for school, 2 for person and 3
        /// for popularity before they send a request. recInterscholasticRank drops any reply whose
        /// type differs, so switching tabs quickly shows only the latest tab's data.
        /// </summary>
        int rankType;
        //result
        GameObject windowResult;
        UITexture textureResultBg;
        GameObject btnResultBack;
        UILabel labelResultDetail;

        /// <summary>
        /// Replaced by each enter reply. State pushes later overwrite state, curStage, stageTime,
        /// detailState and detailStage in place. Nearly every method reads it, so the panel only
        /// works after a successful enter.
        /// </summary>
        RecInterscholasticEnterMatch matchInfo;
        /// <summary>
        /// Keyed by stage value (0, 32, 16, 8, 4, 2). A stage that onSchMatchState finds stale is
        /// removed, so a key never holds null.
        /// </summary>
        Dictionary<byte, RecInterscholasticMatchStageInfo> dicMatchStage = new Dictionary<byte, RecInterscholasticMatchStageInfo>();   //key:stage
        /// <summary>
        /// Filled from the enter reply, keyed by schoolId. showPanel(false) does not clear it, and
        /// a later entry overwrites entries with the same id.
        /// </summary>
        Dictionary<uint, InterScholasticMatchSchoolInfo> dicSchool = new Dictionary<uint, InterScholasticMatchSchoolInfo>();
        /// <summary>
        /// Keyed by userId across all schools of the entered match. It is cleared when the panel
        /// hides, so player lookups fail until the next enter reply refills it.
        /// </summary>
        Dictionary<uint, InterscholasticMatchPlayerInfo> dicPlayer = new Dictionary<uint, InterscholasticMatchPlayerInfo>();
        /// <summary>
        /// Resolves every widget by literal hierarchy path, once. A path that no longer matches the
        /// prefab makes Find return null, and the following GetComponent or gameObject access
        /// throws during Awake.
        /// </summary>
        void Awake()
        {
            instance = this;

            #region 获取window组件
            window = transform.Find("Window").gameObject;
            btnBack = window.transform.Find("BackButton").gameObject;
            labelTitle = window.transform.Find("Title").GetComponent<UILabel>();
            btnAchievement = window.transform.Find("AchievementButton").gameObject;
            // Cells map to Round1..Round6 in order. refreshStage fills them left to right from the
            // comma-separated allStage list, so an allStage with more than six entries cannot be
            // shown.
            for (int i = 0; i < stageCell.Length; i++) {
                Transform trans = window.transform.Find("Stage/Round" + (i + 1));
                stageCell[i] = new StageCell();
                stageCell[i].goCell = trans.gameObject;
                stageCell[i].sprBg = trans.Find("Bg").GetComponent<UISprite>();
                stageCell[i].goFinals = trans.Find("Bg/Finals").gameObject;
                stageCell[i].labelBg = trans.Find("Bg/Label").GetComponent<UILabel>();
                stageCell[i].btnStage = trans.Find("StageButton").gameObject;
                stageCell[i].sprStageLine = trans.Find("StageButton/Line").GetComponent<UISprite>();
            }
            #endregion

            #region 获取selection组件
            windowSelection = transform.Find("WindowSelection").gameObject;
            gridSelection = windowSelection.transform.Find("ScrollViewPK/Grid").GetComponent<UIGrid>();
            btnSelectionRank = windowSelection.transform.Find("RankButton").gameObject;
            windowSelectionRank = windowSelection.transform.Find("RankWindow").gameObject;
            labelSelectionRankTitle = windowSelectionRank.transform.Find("Title").GetComponent<UILabel>();
            gridSelectionRank = windowSelectionRank.transform.Find("ScrollView/Grid").GetComponent<UIGrid>();
            btnSelectionRankBack = windowSelectionRank.transform.Find("BackButton").gameObject;
            #endregion

            #region 获取elimination组件
            windowElimination = transform.Find("WindowElimination").gameObject;
            gridElimination = windowElimination.transform.Find("ScrollViewPK/Grid").GetComponent<UIGrid>();
            #endregion

            #region 获取semifinal组件
            windowSemifinal = transform.Find("WindowSemiFinal").gameObject;
            // Slots P1..P4 under Semifinal each need Label, Win, Lose and Rank children.
            for (int i = 0; i < 4 ; i++) {
                Transform trans = windowSemifinal.transform.Find("Semifinal/P" + (i + 1));
                semifinalCell[i] = new FinalCell();
                semifinalCell[i].labelName = trans.transform.Find("Label").GetComponent<UILabel>();
                semifinalCell[i].goWin = trans.transform.Find("Win").gameObject;
                semifinalCell[i].goLose = trans.transform.Find("Lose").gameObject;
                semifinalCell[i].spriteRank = trans.transform.Find("Rank").GetComponent<UISprite>();
            }
            labelChampion = windowSemifinal.transform.Find("Champion/Champion").GetComponent<UILabel>();
            goChampion = windowSemifinal.transform.Find("Champion/Win").gameObject;
            btnSemifinalWatch1 = windowSemifinal.transform.Find("Semifinal/Left/Watch").gameObject;
            btnSemifinalNewspaper1 = windowSemifinal.transform.Find("Semifinal/Left/Newspaper").gameObject;
            btnSemifinalWatch2 = windowSemifinal.transform.Find("Semifinal/Right/Watch").gameObject;
            btnSemifinalNewspaper2 = windowSemifinal.transform.Find("Semifinal/Right/Newspaper").gameObject;

            #endregion

            #region 获取final组件
            windowFinal = transform.Find("WindowFinal").gameObject;
            gridFinalLeft = windowFinal.transform.Find("LeftScrollView/Grid").GetComponent<UIGrid>();
            gridFinalRight = windowFinal.transform.Find("RightScrollView/Grid").GetComponent<UIGrid>();
            labelFinalLeftSchool = windowFinal.transform.Find("LfetSchool").GetComponent<UILabel>();
            labelFinalRightSchool = windowFinal.transform.Find("RightSchool").GetComponent<UILabel>();
            labelFinalLeftChild = windowFinal.transform.Find("LfetChild").GetComponent<UILabel>();
            labelFinalRightChild = windowFinal.transform.Find("RightChild").GetComponent<UILabel>();
            leftFinalChildPoint = labelFinalLeftChild.transform.Find("Child");
            rightFinalChildPoint = labelFinalRightChild.transform.Find("Child");
            btnFinalWatch = windowFinal.transform.Find("Watch").gameObject;
            #endregion

            #region 获取champion组件
            windowChampion = transform.Find("WindowChampion").gameObject;
            fiveChildPoint = windowChampion.transform.Find("FiveChildPoint/ChildPoint");
            for (int i = 0; i < labelChampionName.Length; i++) {
                labelChampionName[i] = windowChampion.transform.Find("FiveChildPoint/Name" + (i + 1)).GetComponent<UILabel>();
            }
            btnChampionNewspaper = windowChampion.transform.Find("Newspaper").gameObject;
            btnChampionRank = windowChampion.transform.Find("RankButton").gameObject;
            #endregion

            #region 获取matchresult组件
            windowMatchResult = transform.Find("WindowMatchResult").gameObject;
            textureMatchResultBg = windowMatchResult.transform.Find("BgTexture").GetComponent<UITexture>();
            btnMatchResultBack = windowMatchResult.transform.Find("BackButton").gameObject;
            labelMatchResultSchool1 = windowMatchResult.transform.Find("Score/School1").GetComponent<UILabel>();
            labelMatchResultSchool2 = windowMatchResult.transform.Find("Score/School2").GetComponent<UILabel>();
            labelMatchResultScore1 = windowMatchResult.transform.Find("Score/Score1").GetComponent<UILabel>();
            labelMatchResultScore2 = windowMatchResult.transform.Find("Score/Score2").GetComponent<UILabel>();
            spriteMatchResultWin1 = windowMatchResult.transform.Find("Score/Win1").GetComponent<UISprite>();
            spriteMatchResultWin2 = windowMatchResult.transform.Find("Score/Win2").GetComponent<UISprite>();
            gridMatchResultLeft = windowMatchResult.transform.Find("LeftScrollView/Grid").GetComponent<UIGrid>();
            gridMatchResultRight = windowMatchResult.transform.Find("RightScrollView/Grid").GetComponent<UIGrid>();
            #endregion

            #region 获取rank组件
            windowRank = transform.Find("WindowRank").gameObject;
            textureRankBg = windowRank.transform.Find("BgTexture").GetComponent<UITexture>();
            toggleSchool = windowRank.transform.Find("Toggles/School").GetComponent<UIToggle>();
            togglePerson = windowRank.transform.Find("Toggles/Person").GetComponent<UIToggle>();
            togglePopularity = windowRank.transform.Find("Toggles/Popularity ").GetComponent<UIToggle>();
            btnRankBack = windowRank.transform.Find("BackButton").gameObject;
            goTitle1 = windowRank.transform.Find("Title/Label1").gameObject;
            goTitle2 = windowRank.transform.Find("Title/Label2").gameObject;
            goTitle3 = windowRank.transform.Find("Title/Label3").gameObject;
            gridRank = windowRank.transform.Find("ScrollView/Grid").GetComponent<UIGrid>();
            labelRankNo = windowRank.transform.Find("Rank/Rank").GetComponent<UILabel>();
            labelRankSchool = windowRank.transform.Find("Rank/School").GetComponent<UILabel>();
            labelRankName = windowRank.transform.Find("Rank/Name").GetComponent<UILabel>();
            labelRankScore = windowRank.transform.Find("Rank/Score").GetComponent<UILabel>();
            #endregion

            #region 获取result组件
            windowResult = transform.Find("WindowResult").gameObject;
            textureResultBg = windowResult.transform.Find("BgTexture").GetComponent<UITexture>();
            btnResultBack = windowResult.transform.Find("BackButton").gameObject;
            labelResultDetail = windowResult.transform.Find("Detal").GetComponent<UILabel>();
            #endregion
        }

        /// <summary>
        /// Routes each message id to its handler and wires all buttons. Handlers run even while the
        /// panel is hidden, which is why several of them check window.activeInHierarchy first.
        /// </summary>
        void Start()
        {
            //register
            MessageManager.register(13510, recInterscholasticEnterMatch);
            MessageManager.register(13511, recInterscholasticLeaveMatch);
            MessageManager.register(13520, recInterscholasticMatchStageInfo);
            MessageManager.register(23520, onInterscholasticPrepare);
            MessageManager.register(23521, onInterscholasticBegin);
            MessageManager.register(23522, onInterscholasticScore);
            MessageManager.register(23523, onInterscholasticPass);
            MessageManager.register(23524, onInterscholasticChampion);
            MessageManager.register(23529, onInterscholasticOver);
            MessageManager.register(13525, recInterscholasticRank);
            MessageManager.register(13526, recInterscholasticAchievement);
            MessageManager.register(13528, recInterscholasticSelectionRank);

            // Every stage button goes to clkStage, which identifies the tab by comparing the
            // clicked object with each cell's btnStage.
            foreach (StageCell sc in stageCell) {
                UIEventListener.Get(sc.btnStage).onClick = clkStage;
            }
            // Only sends the leave request and clears the child models. The panel is hidden later,
            // when recInterscholasticLeaveMatch gets a successful reply.
            UIEventListener.Get(btnBack).onClick = (GameObject go) => {
                reqLeaveMatch();
                ChildMgr.instance.clearChilds();
            };
            UIEventListener.Get(btnAchievement).onClick = (GameObject go) => {
                showResultWindow(true);
            };
            UIEventListener.Get(btnResultBack).onClick = (GameObject go) =>
            {
                showResultWindow(false);
            };
            UIEventListener.Get(btnSelectionRank).onClick = (GameObject go) => {
                showSelectRankWindow(true);
            };
            UIEventListener.Get(btnSelectionRankBack).onClick = (GameObject go) => {
                showSelectRankWindow(false);
            };
            UIEventListener.Get(btnSemifinalNewspaper1).onClick = (GameObject go) => {
                // The semifinal and final buttons index dicMatchStage[4] and dicMatchStage[2]
                // directly, with the pairings their window showed; while a state push has
                // dropped the stage and its fresh copy is on the way, a click does nothing.
                if (getStage(4) == null) return;
                showMatchResult(true, dicMatchStage[4].listPK[0]);
            };
            UIEventListener.Get(btnSemifinalNewspaper2).onClick = (GameObject go) => {
                if (getStage(4) == null) return;
                showMatchResult(true, dicMatchStage[4].listPK[1]);
            };
            UIEventListener.Get(btnChampionNewspaper).onClick = (GameObject go) => {
                if (getStage(2) == null) return;
                showMatchResult(true, dicMatchStage[2].listPK[0]);
            };
            UIEventListener.Get(btnChampionRank).onClick = (GameObject go) => {
                showRankWindow(true);
            };
            UIEventListener.Get(btnMatchResultBack).onClick = (GameObject go) => {
                showMatchResult(false);
            };
            // NGUI raises onChange on both check and uncheck, so the value test makes only the
            // newly checked toggle send a request. rankType is set before the request so that the
            // reply filter in recInterscholasticRank accepts it.
            EventDelegate.Add(toggleSchool.onChange, () => {
                if (toggleSchool.value == true) {
                    rankType = 1;
                    reqInterscholasticRank(rankType);
                }
            });
            EventDelegate.Add(togglePerson.onChange, () => {
                if (togglePerson.value==true) {
                    rankType = 2;
                    reqInterscholasticRank(rankType);
                }
            });
            EventDelegate.Add(togglePopularity.onChange, () => {
                if (togglePopularity.value==true) {
                    rankType = 3;
                    reqInterscholasticRank(rankType);
                }
            });
            UIEventListener.Get(btnRankBack).onClick = (GameObject go) => {
                showRankWindow(false);
            };
            // The watch buttons use the same guard as the newspaper buttons. listPK[1] needs two
            // semifinal pairings, the same case in which refreshSchedule sets these buttons up.
            UIEventListener.Get(btnSemifinalWatch1).onClick = (GameObject go) => {
                if (getStage(4) == null) return;
                clkWatch(dicMatchStage[4].listPK[0]);
            };
            UIEventListener.Get(btnSemifinalWatch2).onClick = (GameObject go) => {
                if (getStage(4) == null) return;
                clkWatch(dicMatchStage[4].listPK[1]);
            };
            UIEventListener.Get(btnFinalWatch).onClick = (GameObject go) => {
                if (getStage(2) == null) return;
                clkWatch(dicMatchStage[2].listPK[0]);
            };

            // Applies a state change raised by Global.matchData. matchInfo is updated even while
            // the panel is hidden, so the next showPanel starts from current values. Events for
            // another match are only logged.
            Global.matchData.onSchMatchState += (state) => {
                if (matchInfo == null || state.matchId != matchInfo.matchId) {
                    DebugManager.instance.addWarning("InterscholasticMatchPanel.onInterscholasticMatchState matchId error " + state.matchId);
                    return;
                }
                DebugManager.instance.addLog("state.state:" + state.state + "   state.stage:" + state.stage + "   state.beginTime:" + state.beginTime);
                matchInfo.state = state.state;
                matchInfo.curStage = state.stage;
                matchInfo.stageTime = state.beginTime;
                matchInfo.detailStage = state.detailStage;
                matchInfo.detailState = state.detailState;
                // The view jumps to the current stage, even if the user was looking at an earlier
                // one.
                selStage = matchInfo.curStage;

                if (!window.activeInHierarchy) { //当前没显示比赛窗体时，不再发协议更新
                    return;
                }

                //获取比赛进度
                RecInterscholasticMatchStageInfo stageInfo = getStage(selStage);
                // A cached stage counts as stale unless every pairing has a winner. Removing the
                // entry makes getStage return null, so the show methods send a fresh request.
                if (!checkWinner(stageInfo)) {//判断当前stage信息是否正确 
                    dicMatchStage.Remove(selStage); 
                }
                refreshStage();
                // Passes goCell rather than btnStage, so clkStage finds no matching button, keeps
                // the selStage just set and skips its guard against stages not yet reached.
                foreach (StageCell sc in stageCell) {
                    if (sc.stage == selStage) {
                        clkStage(sc.goCell);
                    }
                }
            };
        }

         
        //////////////////////////////////////////////////////////////////////////////
        public RecInterscholasticMatchStageInfo getStage(byte stage) {
            // A null result means "not cached". The show methods react to it by sending a stage
            // request.
            if (dicMatchStage.ContainsKey(stage)) {
                return dicMatchStage[stage];
            }
            return null;
        }
        /// <summary>
        /// A miss logs a warning and returns null. Rank rows, achievement lines and the champion
        /// title use the result's schoolName directly, so those paths need every referenced school
        /// to be cached.
        /// </summary>
        public InterScholasticMatchSchoolInfo getSchool(uint schoolId, bool showWarning = true) {
            if (dicSchool.ContainsKey(schoolId)) {
                return dicSchool[schoolId];
            }
            DebugManager.instance.addWarning("InterscholasticMatchPanel.getSchool not exist school: " + schoolId);
            return null;
        }
        /// <summary>
        /// A miss logs a warning and returns null. Rank rows use the result's name directly, so
        /// every ranked user must be in the player cache.
        /// </summary>
        public InterscholasticMatchPlayerInfo getPlayer(uint playerId, bool showWarning = true) {
            if (dicPlayer.ContainsKey(playerId)) {
                return dicPlayer[playerId];
            }
            DebugManager.instance.addWarning("InterscholasticMatchPanel.getPlayer not exist player: " + playerId);
            return null;
        }
        /// <summary>
        /// Returns true only when the stage is cached, has at least one pairing and every pairing
        /// has a nonzero winner. For example, winners {5, 9} give true and {5, 0} give false, as do
        /// null and an empty list.
        /// </summary>
        private bool checkWinner(RecInterscholasticMatchStageInfo stageInfo) {
            if (stageInfo == null) {
                return false;
            }
            if (stageInfo.listPK.Count == 0) {
                return false;
            }
            foreach (var pk in stageInfo.listPK) {
                if (pk.winner == 0) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 显示该窗口
        /// </summary>
        /// <param name="bShow"></param>
        public void showPanel(bool bShow)
        {
            // Closes every sub-window first, so opening or closing the panel starts from a clean
            // state.
            windowSelection.SetActive(false);
            showSelectRankWindow(false);
            windowElimination.SetActive(false);
            windowSemifinal.SetActive(false);
            windowMatchResult.SetActive(false);
            windowFinal.SetActive(false);
            windowChampion.SetActive(false);
            windowRank.SetActive(false);
            windowResult.SetActive(false); 
            windowMatchResult.SetActive(false);
            // The previous panel hides itself through SendMessage before this one becomes
            // Global.curPanel. matchInfo must already be set here because refreshStage and
            // selStage both read it.
            if (bShow) {
                if (Global.curPanel != null) {
                    Global.curPanel.SendMessage("showPanel", false);
                }
                Global.curPanel = gameObject; 

                BgManager.instance.show(BgManager.BgTex.Pvp);
                refreshStage();
                selStage = matchInfo.curStage;
                foreach (StageCell sc in stageCell) {
                    if (sc.stage == selStage) {
                        clkStage(sc.goCell);
                    }
                }
            } else {
                // Deactivating the stage cells means the next refreshStage turns on only the tabs
                // allStage lists. Clearing the stage cache forces fresh requests when the panel
                // next opens. CancelInvoke stops a running countdown.
                foreach (StageCell sc in stageCell) {
                    sc.goCell.SetActive(false);
                }
                dicMatchStage.Clear();
                dicPlayer.Clear();
                CancelInvoke();
                ChildMgr.instance.clearChilds();
            }
            window.SetActive(bShow);
        }

        /// <summary>
        /// Result 1 fills the school and player caches and opens the panel. Any other result only
        /// shows the server's message. A reply with no schools is logged and left unshown. A school
        /// with no players is still cached, but it adds nothing to dicPlayer.
        /// </summary>
        void recInterscholasticEnterMatch(int id, byte[] data) {
            matchInfo = new RecInterscholasticEnterMatch(data);
            if (matchInfo.result == 1) {
                if (matchInfo.listSchool.Count <= 0) {
                    DebugManager.instance.addWarning("recInterscholasticEnterMatch: matchid=" + matchInfo.matchId + " listSchool=0");
                    return;
                }
                foreach (var school in matchInfo.listSchool) {
                    dicSchool[school.schoolId] = school;
                    if (school.listPlayer.Count <= 0) {
                        DebugManager.instance.addWarning("recInterscholasticEnterMatch: matchid=" + matchInfo.matchId + " listSchool="
                            + school.schoolName + " listPlayer=0");
                        continue;
                    }
                    foreach (var player in school.listPlayer) {
                        dicPlayer[player.userId] = player;
                    }
                }
                if (matchInfo != null) {
                    // Hides the PK hall before this panel takes over as the current panel.
                    SchoolPKHall.instance.showPanel(false, false);
                    showPanel(true);
                } else {
                    DebugManager.instance.addWarning("InterscholasticEnterMatch match is null");
                }

            } else {
                ConfirmPanel.instance.show(matchInfo.msg);
            }
        }

        #region 比赛阶段

        /// <summary>
        /// 根据返回数据，按需刷新stage列表,调用前确保matchInfo不为null
        /// </summary>
        void refreshStage()
        {
            // allStage is a comma-separated list of stage bytes. Trace for "0,16,8,4,2" with
            // curStage 8 and state 3: cells 0 and 1 get full lines (fill 1). Cell 2 is the current
            // stage, so it gets a half line and turns showline off. Cell 3 hides its button. Cell
            // 4 is the final, which swaps its background for the Finals graphic.
            if (matchInfo.allStage==null||matchInfo.allStage.Length==0) {
                DebugManager.instance.addError("error allStage is null", true);
                return;
            }
            var allStageArrStr = matchInfo.allStage.Split(',');
            // Errors out before touching any cell when the list has more entries than there are
            // tabs.
            if (allStageArrStr.Length > stageCell.Length) {
                DebugManager.instance.addError("error allStage:" + matchInfo.allStage, true);
                return;
            }
            bool showline = true;
            //根据返回数据allstage，设置界面stage数量及状态 
            for (int i = 0; i < allStageArrStr.Length; i++) {
                StageCell curStageCell = stageCell[i]; //获取当前阶段对象
                curStageCell.goCell.SetActive(true);
                // byte.Parse throws on an entry that is not a number from 0 to 255.
                curStageCell.stage = byte.Parse(allStageArrStr[i]);
                curStageCell.labelBg.text = MatchData.getStageText(curStageCell.stage);
                curStageCell.btnStage.SetActive(showline);
                curStageCell.sprStageLine.fillAmount = 0;
                // Only a cell with a following tab gets a connecting line. Stages before the
                // current one are filled completely, and the current one is half filled only when
                // state is 3.
                if (showline && (i + 1) < allStageArrStr.Length) {
                    if (byte.Parse(allStageArrStr[i]) == matchInfo.curStage) {
                        if (matchInfo.state == 3) {
                            curStageCell.sprStageLine.fillAmount = 0.5f;
                            showline = false;
                        } else {
                            curStageCell.sprStageLine.fillAmount = 0;
                        }
                    } else {
                        curStageCell.sprStageLine.fillAmount = 1;
                    }
                }
                if (curStageCell.stage == matchInfo.curStage) {   //因为在选拔赛有可能有多个小场次，为了不发协议做了这样的判断
                    showline = false; //如果当前跟返回的stage不一样说明此比赛还未开始故不显示连线 
                }
                bool isfinal = false; //是否是决赛
                if (curStageCell.stage == 2) {  //2：代表决赛
                    isfinal = true; 
                }
                curStageCell.sprBg.enabled = !isfinal;
                curStageCell.goFinals.SetActive(isfinal);
                // The final's button stays active but nearly transparent, so its Finals graphic
                // shows through while the button keeps its place in the strip.
                curStageCell.btnStage.transform.GetComponent<UISprite>().alpha = (isfinal)?0.01f:1;
            }

        }

        /// <summary>
        /// 早于当前stage
        /// </summary>
        /// <param name="stage"></param>
        /// <returns></returns>
        public bool isEarlierCurStage(uint stage) {
            // Returns true when the given stage sits later in allStage than curStage. With
            // "0,16,8,4,2" and curStage 8 (index 2), stage 4 (index 3) returns true and stage 16
            // returns false. A stage missing from the list takes index 0 and returns false.
            var allStageArrStr = matchInfo.allStage.Split(',');
            int selIndex = 0;
            int curIndex = 0;
            for (int i = 0; i < allStageArrStr.Length; i++) {
                if (byte.Parse(allStageArrStr[i]) == stage) {
                    selIndex = i;
                }
                if (byte.Parse(allStageArrStr[i]) == matchInfo.curStage) {
                    curIndex = i;
                }
            }
            if (selIndex > curIndex) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 点击 选拔赛，淘汰赛，半决赛，决赛 按钮
        /// </summary>
        /// <param name="go"></param>
        void clkStage(GameObject go)
        {
            // When go is not one of the stage buttons, for example the goCell passed by the state
            // handlers, selStage keeps its existing value and this guard is skipped.
            foreach (StageCell sc in stageCell) {
                if (sc.btnStage == go) {
                    if (isEarlierCurStage(sc.stage)) {
                        return;
                    }
                    selStage = sc.stage;
                    break;
                }
            }
            // Stages 32, 16 and 8 share the elimination window. A stage byte outside the known set
            // only refreshes the title.
            switch (selStage) {
                case 0:
                    showSelection();
                    break;
                case 32:
                case 16:
                case 8:
                    showElimination();
                    break;
                case 4:
                    showSemiFinal();
                    break;
                case 2:
                    showFinal();
                    break;
                default:
                    refreshTitle();
                    break;
            }
        }

        /// <summary>
        /// 刷新比赛title
        /// </summary>
        void refreshTitle() {
            // Stops any running countdown first, so the IsInvoking checks below are false unless a
            // countdown was started in this same call. The time-remaining checks only start the
            // timer when stageTime is still in the future.
            CancelInvoke();
            if (matchInfo.state == 0) { //比赛未开始
                // stageTime must be a 14-digit yyyyMMddHHmmss string, or ParseExact throws a
                // FormatException. With a 0 delay and a 1 second interval, countdown writes the
                // title right away and then once a second.
                TimeSpan ts = (DateTime.ParseExact(matchInfo.stageTime, "yyyyMMddHHmmss", CultureInfo.InvariantCulture) - Global.serverTime);
                DebugManager.instance.addLog("matchInfo.stageTime:" + matchInfo.stageTime + "  Global.serverTime:" + Global.serverTime + "   span:" + ts.TotalSeconds);
                if (ts.TotalSeconds > 0 && !IsInvoking("countdown")) { //时间差距大于0才执行
                    InvokeRepeating("countdown", 0, 1);
                }
            } else {
                if (matchInfo.state == 4) {
                    labelTitle.text = "比赛已结束";
                } else {
                    // For states 1 to 3, a selected stage that differs from the current stage is
                    // labelled as ended, because clkStage does not let the user open a stage that
                    // comes later.
                    if (selStage != matchInfo.curStage) {
                        labelTitle.text = MatchData.getStageText(selStage) + "已结束";
                    } else if (matchInfo.state == 2) {
                        CancelInvoke();//OnInterscholasticScore这个协议也可以直接改状态
                        // A stage byte above 0 is a single bracket round. Selection (0) has
                        // numbered sub-rounds, and detailStage and detailState describe the
                        // sub-round in progress.
                        if (selStage > 0) {
                            labelTitle.text = MatchData.getStageText(selStage) + "进行中";
                        } else if (selStage == 0 && matchInfo.detailState == 2) {
                            labelTitle.text = MatchData.getStageText(selStage) + "第" + Global.getNumber(matchInfo.detailStage) + "轮进行中";
                        } else if (selStage == 0 && matchInfo.detailState == 3) {
                            labelTitle.text = MatchData.getStageText(selStage) + "第" + Global.getNumber(matchInfo.detailStage) + "轮已结束";
                        } else if (selStage == 0 && matchInfo.detailState == 1) {
                            //当轮比赛未开始前，刷新倒计时
                            TimeSpan ts = (DateTime.ParseExact(matchInfo.stageTime, "yyyyMMddHHmmss", CultureInfo.InvariantCulture) - Global.serverTime);
                            if (ts.TotalSeconds > 0 && !IsInvoking("countdown")) { //时间差距大于0才执行
                                InvokeRepeating("countdown", 0, 1);
                            }
                        }
                    } else if (matchInfo.state == 1) {  //场次间歇
                        TimeSpan ts = (DateTime.ParseExact(matchInfo.stageTime, "yyyyMMddHHmmss", CultureInfo.InvariantCulture) - Global.serverTime);
                        if (ts.TotalSeconds > 0 && !IsInvoking("countdown")) { //时间差距大于0才执行
                            InvokeRepeating("countdown", 0, 1);
                        }
                    } else if (matchInfo.state == 3) {   //已经结束显示前比赛 小场次信息
                        CancelInvoke();
                        if (selStage > 0) {
                            labelTitle.text = MatchData.getStageText(selStage) + "已结束";
                        } else if (selStage == 0 && matchInfo.detailState == 3) { //当轮比赛已经结束
                            labelTitle.text = MatchData.getStageText(selStage) + "第" + Global.getNumber(matchInfo.detailStage) + "轮已结束";
                        } 
                    }
                }
            }
        }

        /// <summary>
        /// 倒计时，更新title中倒计时文字
        /// </summary>
        void countdown() {
            // Recomputes the remaining time on every tick. Hours are printed as Days*24+Hours, so
            // 1 day, 2 h, 5 min and 9 s shows as 26:05:09. The prefix names curStage, not
            // selStage. When time runs out, the title switches to "in progress" and the timer is
            // cancelled.
            TimeSpan ts = (DateTime.ParseExact(matchInfo.stageTime, "yyyyMMddHHmmss", CultureInfo.InvariantCulture) - Global.serverTime);
            DebugManager.instance.addLog("matchInfo.stageTime:" + matchInfo.stageTime + "  Global.serverTime:" + Global.serverTime + "   span:" + ts.TotalSeconds);
            if (ts.TotalSeconds > 0) {
                String curStateStr = MatchData.getStageText(matchInfo.curStage); //取得当前是什么阶段。例如 ：16进8，32进16，选拔赛，半决赛，决赛
                if (selStage == 0) { //选拔赛轮次在selectionRound协议中查看
                    curStateStr = curStateStr + "第" + Global.getNumber(matchInfo.detailStage) + "轮";
                }
                // [FF0000] is NGUI colour markup that turns the digits red inside the label.
                labelTitle.text = string.Format(curStateStr + "即将开始：[FF0000]{0:D2}:{1:D2}:{2:D2}", (ts.Days * 24 + ts.Hours), ts.Minutes, ts.Seconds);
            } else {
                if (selStage > 0) {
                    labelTitle.text = MatchData.getStageText(selStage) + "进行中";
                } else if (selStage == 0 && matchInfo.detailState == 2) {
                    labelTitle.text = MatchData.getStageText(selStage) + "第" + Global.getNumber(matchInfo.detailStage) + "轮进行中";
                }
                CancelInvoke();
            }
        }

        /// <summary>
        /// 请求离开当前比赛
        /// </summary>
        void reqLeaveMatch()
        {
            // Needs matchInfo from the enter reply, because it sends that match id.
            NetManager.instance.sendMessage(new ReqInterscholasticLeaveMatch
            {
                matchId = matchInfo.matchId
            }, SEVER_TYPE.GAME_SERVER);
        }

        /// <summary>
        /// On success, the current panel (normally this one) hides itself through SendMessage,
        /// which clears the caches, and the PK hall is shown again.
        /// </summary>
        void recInterscholasticLeaveMatch(int id, byte[] data) {
            var msg = new RecInterscholasticLeaveMatch(data);
            if (msg.result == 1) {
                if (Global.curPanel != null) {
                    Global.curPanel.SendMessage("showPanel", false);
                }
                SchoolPKHall.instance.showPanel(true, true);
            } else {
                ConfirmPanel.instance.show(msg.msg);
            }

        }
        #endregion

        #region selection

        /// <summary>
        /// 设置 选拔赛，淘汰赛，半决赛，决赛 不同的窗口
        /// </summary>
        /// <param name="windowName"></param>
        void showStageWindow(string windowName) {
            // Turns on exactly the window whose name matches. Any other string hides all five.
            // Child models are cleared for every window except the final, because
            // showFinalNotComplete places two models and those must survive its own
            // showStageWindow call.
            windowSelection.SetActive(windowName == "windowSelection");
            windowElimination.SetActive(windowName == "windowElimination");
            windowSemifinal.SetActive(windowName == "windowSemifinal");
            windowFinal.SetActive(windowName == "windowFinal");
            windowChampion.SetActive(windowName == "windowChampion");
            if (windowName != "windowFinal") {
                ChildMgr.instance.clearChilds();
            }
        }

        /// <summary>
        /// 请求当前所在比赛某个阶段信息
        /// </summary>
        void reqInterscholasticMatchStageInfo()
        {
            // Asks for selStage as it is when the request is sent. If the user moves on before the
            // reply arrives, the reply is cached but not drawn.
            ReqInterscholasticMatchStageInfo msg = new ReqInterscholasticMatchStageInfo();
            msg.matchId = matchInfo.matchId;
            msg.stage = selStage;
            NetManager.instance.sendMessage(msg, SEVER_TYPE.GAME_SERVER);

        }

        /// <summary>
        /// Ignored while the panel is hidden. The reply replaces any cached entry for its stage,
        /// and a later show of that stage reads it from the cache without another request.
        /// </summary>
        void recInterscholasticMatchStageInfo(int id, byte[] data) {
            if (!window.activeInHierarchy) { //当前没显示比赛窗体时，不再发协议更新
                return;
            }

            RecInterscholasticMatchStageInfo msg = new RecInterscholasticMatchStageInfo(data);
            if (matchInfo==null || msg.matchId != matchInfo.matchId) {
                DebugManager.instance.addWarning("InterscholasticMatchPanel.recInterscholasticMatchStageInfo matchId error " + (data).ToString());
                return;
            }
            if (!dicMatchStage.ContainsKey(msg.stage)) {
                dicMatchStage.Add(msg.stage, msg);
            } else {
                dicMatchStage[msg.stage] = msg;
            }
            if (selStage != msg.stage) {
                DebugManager.instance.addWarning("InterscholasticMatchPanel.recInterscholasticMatchStageInfo stage error " + (data).ToString());
                return;
            }
            // Redraws through the same show methods that sent the request. The cache is now
            // filled, so they render instead of requesting again.
            if (selStage == 0) {
                showSelection();
            } else if (selStage == 32 || selStage == 16 || selStage == 8) {
                showElimination();
            } else if (selStage == 4) {
                showSemiFinal();
            } else if (selStage == 2) {
                showFinal();
            }

        }

        /// <summary>
        /// 选拔赛 
        /// </summary>
        void showSelection()
        {
            // The window and title switch before the data check, so a request leaves the previous
            // rows in the grid until the reply calls this method again.
            showStageWindow("windowSelection");
            refreshTitle();
            RecInterscholasticMatchStageInfo stageInfo = getStage(selStage);
            if (stageInfo == null || stageInfo.listPK.Count == 0) {
                reqInterscholasticMatchStageInfo();
            } else {
                // A pairing in which both school ids are 0 is a bye, and its cell receives null.
                // passRound keeps the index of the last bye found, and that index drives the
                // isPass choice below.
                int passRound = -1; //暂存轮空
                List<Transform> childs = Global.dynAddChild(gridSelection, stageInfo.listPK.Count, prefabSelectionCell);
                for (int i = 0; i < stageInfo.listPK.Count; i++) {
                    InterscholasticSelectionCell cell = childs[i].GetComponent<InterscholasticSelectionCell>();
                    if (stageInfo.listPK[i].school1.schoolId == 0 && stageInfo.listPK[i].school2.schoolId == 0) {
                        passRound = i;
                    }
                    if (passRound == i) {
                        cell.setData(i, null); //轮空
                    } else {
                        cell.setData(i, stageInfo.listPK[i]);
                    }
                }
                // With isPass 1, the pass mark goes on cell 1 when the bye is at index 2, and
                // otherwise on the last cell. With four pairings and no bye, for example, that is
                // cell 3.
                if (stageInfo.isPass == 1) {
                    if (passRound == 2) {
                        InterscholasticSelectionCell cell = childs[1].GetComponent<InterscholasticSelectionCell>();
                        cell.setPass();
                    } else { //最后一场淘汰赛格子
                        InterscholasticSelectionCell cell = childs[stageInfo.listPK.Count - 1].GetComponent<InterscholasticSelectionCell>();
                        cell.setPass();
                    }
                }
                // The grid's parent must carry a UIScrollView. Resetting it scrolls the rebuilt
                // list back to its start.
                gridSelection.repositionNow = true;
                gridSelection.transform.parent.GetComponent<UIScrollView>().ResetPosition();
            }
        }

        /// <summary>
        /// 用与选拔赛  淘汰赛 是显示观战按钮，还是报纸按钮
        /// </summary>
        /// <param name="btnwatch"></param>观战按钮
        /// <param name="btnnewspaper"></param>报纸按钮
        /// <param name="state"></param>比赛状态
        public void setWatchOrNewspaper(GameObject btnwatch,GameObject btnnewspaper,byte state) {
            //根据比赛状态来决定是显示观战按钮，还是显示报纸按钮,state为2显示报纸，state为0，1显示观战
            if(state> 1) {
                btnwatch.SetActive(false);
                btnnewspaper.SetActive(true);
            } else {
                btnwatch.SetActive(true);
                btnnewspaper.SetActive(false);
            }
            // The watch button's caption is set even while the button is hidden. State 0 reads as
            // waiting for the start, and other states read as watch.
            UILabel label = btnwatch.transform.Find("Label").GetComponent<UILabel>();
            if (state == 0) {
                label.text = "等待开赛";
            }else {
                label.text = "观战";
            } 
        }

        /// <summary>
        /// 点击观战
        /// </summary>
        /// <param name="info"></param>
        public void clkWatch(InterscholasticPKInfo info) {
            // State 0 only shows a notice. A running pairing (state 1) with a nonzero room id
            // opens the room viewer for this match. Any other state does nothing here, because
            // setWatchOrNewspaper shows the newspaper button for those.
            if(info.state== 0) {  //未开始
                ConfirmPanel.instance.show("比赛尚未开始");
                return;
            }            
            if (info != null && info.roomId != 0 && info.state== 1) { //进行中
                InterscholasticRoomPanel.instance.begin(info.roomId, matchInfo.matchId, null);
            }
        } 

        /// <summary>
        /// Requests the rank list each time the window opens. The title uses the second allStage
        /// entry, the first bracket size: "0,16,8,4,2" gives a top-16 label, so allStage needs at
        /// least two entries.
        /// </summary>
        public void showSelectRankWindow(bool bshow) {
            windowSelectionRank.SetActive(bshow);
            if (bshow) {
                reqInterscholasticSelectionRank();
                string[] allStageArrStr = matchInfo.allStage.Split(',');
                labelSelectionRankTitle.text = "(前" + byte.Parse(allStageArrStr[1]) + "名晋级)";
            }
        }
        void reqInterscholasticSelectionRank() {
            ReqInterscholasticSelectionRank msg = new ReqInterscholasticSelectionRank();
            msg.matchId = matchInfo.matchId;
            NetManager.instance.sendMessage(msg, SEVER_TYPE.GAME_SERVER);
        }
        /// <summary>
        /// Rows are rebuilt to the reply's length. The Rank column is the list position plus one,
        /// not a server field, so the server's ordering decides the numbers.
        /// </summary>
        void recInterscholasticSelectionRank(int id, byte[] data) {
            RecInterscholasticSelectionRank msg = new RecInterscholasticSelectionRank(data);
            if (matchInfo==null || msg.matchId != matchInfo.matchId) {
                DebugManager.instance.addError("InterscholasticMatchPanel.recInterscholasticSelectionRank matchId error " + data.ToString(), true);
                return;
            }
            List<Transform> childs = Global.dynAddChild(gridSelectionRank, msg.listRank.Count, prefabSelectionRankCell);
            for (int i = 0; i < msg.listRank.Count; i++) {
                InterscholasticSelectionRankInfo o = msg.listRank[i];
                childs[i].Find("Rank").GetComponent<UILabel>().text = (i + 1).ToString();
                childs[i].Find("School").GetComponent<UILabel>().text = o.schoolName;
                childs[i].Find("Count").GetComponent<UILabel>().text = o.roundsNum.ToString();
                childs[i].Find("Win").GetComponent<UILabel>().text = o.roundsWin.ToString();
                childs[i].Find("Lose").GetComponent<UILabel>().text = o.roundsLose.ToString();
                childs[i].Find("Score").GetComponent<UILabel>().text = o.score.ToString();
                childs[i].Find("Pass").gameObject.SetActive(o.isPass == 1);
            }
            gridSelectionRank.repositionNow = true;
            gridSelectionRank.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        }
        #endregion

        #region elimination
        /// <summary>
        /// Shared by stages 32, 16 and 8. Each pairing becomes one cell, and the cell draws itself
        /// from the pairing data.
        /// </summary>
        void showElimination()
        {
            showStageWindow("windowElimination");
            refreshTitle();
            RecInterscholasticMatchStageInfo stageInfo = getStage(selStage);
            if (stageInfo == null || stageInfo.listPK.Count==0) {
                reqInterscholasticMatchStageInfo();
            } else {
                List<Transform> childs = Global.dynAddChild(gridElimination, stageInfo.listPK.Count, prefabEliminationCell);
                for (int i = 0; i < stageInfo.listPK.Count; i++) {
                    InterscholasticEliminationCell cell = childs[i].GetComponent<InterscholasticEliminationCell>();
                    cell.setData(stageInfo.listPK[i]);
                }
                gridElimination.repositionNow = true;
                gridElimination.transform.parent.GetComponent<UIScrollView>().ResetPosition();
            }
        }
        #endregion

        #region semifinal
        /// <summary>
        /// Unlike selection and elimination, the window only switches once data is cached, so the
        /// previous window stays visible while the request is pending.
        /// </summary>
        void showSemiFinal()
        {
            var stageInfo = getStage(selStage);
            if (stageInfo == null || stageInfo.listPK.Count==0) {
                DebugManager.instance.addWarning("showSemiFinal stage error: " + selStage);
                reqInterscholasticMatchStageInfo();
                return;
            }
            showStageWindow("windowSemifinal");
            refreshTitle();
            refreshSchedule();
        }
        /// <summary>
        /// 刷新半决赛图示
        /// </summary>
        void refreshSchedule()
        {
            // Slots are cleared, then filled only when the stage has exactly two pairings. The
            // champion area reads the final's cached entry (key 2), so it shows a winner only if a
            // final stage reply has been received since the cache was last cleared.
            var stageInfo = getStage(selStage);
            if (stageInfo == null) {
                DebugManager.instance.addWarning("refreshSchedule stage error: " + selStage);
                return;
            }
            foreach (var c in semifinalCell) {
                c.reset();
            }
            if (stageInfo.listPK.Count == 2) {
                semifinalCell[0].setName(stageInfo.listPK[0].school1, matchInfo.matchId);
                semifinalCell[1].setName(stageInfo.listPK[0].school2, matchInfo.matchId);
                semifinalCell[2].setName(stageInfo.listPK[1].school1, matchInfo.matchId);
                semifinalCell[3].setName(stageInfo.listPK[1].school2, matchInfo.matchId);
                // A slot is marked as winner only when the pairing's winner equals that side's
                // school id. Winner 0 marks neither side.
                semifinalCell[0].setWin(stageInfo.listPK[0].winner == stageInfo.listPK[0].school1.schoolId);
                semifinalCell[1].setWin(stageInfo.listPK[0].winner == stageInfo.listPK[0].school2.schoolId);
                semifinalCell[2].setWin(stageInfo.listPK[1].winner == stageInfo.listPK[1].school1.schoolId);
                semifinalCell[3].setWin(stageInfo.listPK[1].winner == stageInfo.listPK[1].school2.schoolId);
                setWatchOrNewspaper(btnSemifinalWatch1, btnSemifinalNewspaper1,stageInfo.listPK[0].state);
                setWatchOrNewspaper(btnSemifinalWatch2, btnSemifinalNewspaper2, stageInfo.listPK[1].state);
            }
            //冠军
            var winner = getFinalWinner();
            var second = getFinalSecond();
            if (winner == 0) {
                labelChampion.text = "待 定";
                goChampion.SetActive(false);
                semifinalCell[0].setRank(winner, second);
                semifinalCell[1].setRank(winner, second);
                semifinalCell[2].setRank(winner, second);
                semifinalCell[3].setRank(winner, second);
            } else {
                // When the winner is known but its school is not cached, the label reads pending,
                // goChampion still shows and the rank sprites stay hidden as reset left them.
                var school = getSchool(winner, false);
                if (school != null) {
                    semifinalCell[0].setRank(winner, second);
                    semifinalCell[1].setRank(winner, second);
                    semifinalCell[2].setRank(winner, second);
                    semifinalCell[3].setRank(winner, second);
                    labelChampion.text = school.schoolName;
                } else {
                    labelChampion.text = "待 定";
                }
                goChampion.SetActive(true);
            }
        }

        /// <summary>
        /// 获取决赛冠军id，还没决出则返回0
        /// </summary>
        /// <returns></returns>
        uint getFinalWinner()
        {
            // Reads only the first pairing of the final. Returns 0 when the final is not cached,
            // has no pairings or has no winner yet.
            if (!dicMatchStage.ContainsKey(2)) {    //2代表决赛
                return 0;
            }
            var stageInfo = dicMatchStage[2];
            if (stageInfo.listPK.Count > 0 && stageInfo.listPK[0].winner != 0) {
                return stageInfo.listPK[0].winner;
            }
            return 0;
        }
        /// <summary>
        /// 获取决赛亚军id，还没决出则返回0
        /// </summary>
        /// <returns></returns>
        uint getFinalSecond()
        {
            // Returns the side of the first final pairing that is not the winner. With school1 3,
            // school2 9 and winner 9 the result is 3. The result is 0 while no winner exists.
            if (!dicMatchStage.ContainsKey(2)) {   //2代表决赛
                return 0;
            }
            var stageInfo = dicMatchStage[2];
            if (stageInfo.listPK.Count > 0 && stageInfo.listPK[0].winner != 0) {
                return stageInfo.listPK[0].school1.schoolId == stageInfo.listPK[0].winner ? stageInfo.listPK[0].school2.schoolId : stageInfo.listPK[0].school1.schoolId;
            }
            return 0;
        }
        #endregion

        #region final

        /// <summary>
        /// 显示决赛赛程图
        /// </summary>
        void showFinal()
        {
            // Chooses the view from the final's result: no winner yet gives the two-sided preview,
            // and a decided winner gives the champion view. refreshTitle runs first, and
            // showChampion then overwrites the title with the winning school's name.
            var stageInfo = getStage(selStage);
            if (stageInfo == null || stageInfo.listPK.Count == 0) {
                DebugManager.instance.addWarning("showFinal stage error: " + selStage);
                reqInterscholasticMatchStageInfo();
                return;
            }
            //根据决赛结果选择窗口
            refreshTitle();
            var winner = getFinalWinner();
            if (winner == 0) {
                showFinalNotComplete();  //未决赛完成显示 左右比赛双方情况
            } else {
                showChampion();  //决赛完成 显示最后的冠军方
            }
        }
        /// <summary>
        /// Uses the first pairing. The first player listed for each school stands in as that side's
        /// representative, so each side needs at least one player entry.
        /// </summary>
        void showFinalNotComplete()
        {
            var stageInfo = getStage(selStage);
            if (stageInfo == null || stageInfo.listPK.Count == 0) {
                DebugManager.instance.addWarning("showFinalNotComplete stage error: " + selStage);
                reqInterscholasticMatchStageInfo();
                return;
            }
            showStageWindow("windowFinal");
            var pkInfo = stageInfo.listPK[0];
            setMatchDetail(pkInfo, labelFinalLeftSchool, labelFinalRightSchool, gridFinalLeft, gridFinalRight);
            var player = getPlayer(pkInfo.school1.listPlayer[0].userId);
            if (player != null) {
                labelFinalLeftChild.text = player.name;
            }
            player = getPlayer(pkInfo.school2.listPlayer[0].userId);
            if (player != null) {
                labelFinalRightChild.text = player.name;
            }
            //设置观战按钮
            btnFinalWatch.gameObject.SetActive(true);
            if (pkInfo.state == 0) {//等待开赛
                btnFinalWatch.transform.Find("Label").GetComponent<UILabel>().text = "等待开赛";
            } else {
                btnFinalWatch.transform.Find("Label").GetComponent<UILabel>().text = "观战";
            }
            //设置双方小孩信息
            List<ChildInfo> childInfo = new List<ChildInfo>();
            player = getPlayer(pkInfo.school1.listPlayer[0].userId);
            if (player != null) {
                childInfo.Add(new ChildInfo(player.sex, (int)player.clothId, (int)player.petId));
            }
            player = getPlayer(pkInfo.school2.listPlayer[0].userId);
            if (player != null) {
                childInfo.Add(new ChildInfo(player.sex, (int)player.clothId, (int)player.petId));
            }
            List<Transform> trans = new List<Transform>();
            trans.Add(leftFinalChildPoint);
            trans.Add(rightFinalChildPoint);
            ChildMgr.instance.setManyChild(childInfo, trans, 8, 5);
            // Overrides whatever title refreshTitle set and hides the watch button that was
            // enabled above.
            if (matchInfo.state == 4) {   //无人参赛，没有决赛时不显示观战按钮
                labelTitle.text = "无人参赛比赛自动取消";
                btnFinalWatch.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// If the winner id matches neither side, school2 is treated as the winner. Players missing
        /// from the cache are skipped, so model indices can shift away from label indices, which
        /// follow listPlayer positions.
        /// </summary>
        void showChampion()
        {
            var stageInfo = getStage(selStage);
            if (stageInfo == null) {
                DebugManager.instance.addWarning("showChampion stage error: " + selStage);
                return;
            }
            showStageWindow("windowChampion");
            var pkInfo = stageInfo.listPK[0];
            InterscholasticPKSchoolInfo winSchool;
            if (pkInfo.winner == pkInfo.school1.schoolId) {
                winSchool = pkInfo.school1;
            } else {
                winSchool = pkInfo.school2;
            }
            labelTitle.text = getSchool(pkInfo.winner).schoolName;
            List<ChildInfo> childInfo = new List<ChildInfo>();
            for (int i = 0; i < winSchool.listPlayer.Count; i++) {
                var player = getPlayer(winSchool.listPlayer[i].userId);
                if (player == null) {
                    continue;
                }
                childInfo.Add(new ChildInfo(player.sex, (int)player.clothId, (int)player.petId));
                labelChampionName[i].text = player.name;
            }
            //调换队长到中间  
            ChildInfo temp = childInfo[0];
            childInfo[0] = childInfo[2];
            childInfo[2] = temp;
            string tempStr = labelChampionName[0].text;
            labelChampionName[0].text = labelChampionName[2].text;
            labelChampionName[2].text = tempStr;
            ChildMgr.instance.setFiveChild(childInfo, fiveChildPoint, 8.5f, 5, true);
        }
        #endregion

        #region MatchResult 一场比赛结果详情
        /// <summary>
        /// 显示一场比赛结果
        /// </summary>
        /// <param name="stage"></param>
        /// <param name="roomId"></param>
        public void showPKResult(byte stage, uint roomId) {
            // Finds the pairing by room id in an already-cached stage. It shows nothing when the
            // stage is not cached or no pairing has that room.
            if (!dicMatchStage.ContainsKey(stage)) {
                return;
            }
            foreach (var pk in dicMatchStage[stage].listPK) {
                if (pk.roomId != roomId) {
                    continue;
                }
                showMatchResult(true, pk);
                break;
            }
        }
        /// <summary>
        /// Showing with a null pairing returns without touching any window. Child models are hidden
        /// while the overlay is open and shown again when it closes.
        /// </summary>
        public void showMatchResult(bool bshow, InterscholasticPKInfo clkPKInfo = null)
        {
            if (bshow) {
                if (clkPKInfo == null) {
                    return;
                }
                textureMatchResultBg.mainTexture = BgManager.instance.texPvp;
                setMatchDetail(clkPKInfo, labelMatchResultSchool1, labelMatchResultSchool2, gridMatchResultLeft, gridMatchResultRight, labelMatchResultScore1, labelMatchResultScore2);
                spriteMatchResultWin1.gameObject.SetActive(clkPKInfo.winner == clkPKInfo.school1.schoolId);
                spriteMatchResultWin2.gameObject.SetActive(clkPKInfo.winner == clkPKInfo.school2.schoolId);
            }
            windowMatchResult.gameObject.SetActive(bshow);
            ChildMgr.instance.showChilds(!bshow);
        }
        /// <summary>
        /// Names come from the school cache, and a school that is not cached leaves its label
        /// unchanged. Scores are written only when both score labels are passed, as the match
        /// result window does and the final preview does not.
        /// </summary>
        public void setMatchDetail(InterscholasticPKInfo PKInfo, UILabel school1, UILabel school2, UIGrid grid1, UIGrid grid2,
            UILabel score1 = null, UILabel score2 = null)
        {
            if (PKInfo == null) {
                return;
            }
            var school1Info = PKInfo.school1;
            var school2Info = PKInfo.school2;
            var school = getSchool(school1Info.schoolId);
            if (school != null) {
                school1.text = school.schoolName;
            }
            school = getSchool(school2Info.schoolId);
            if (school != null) {
                school2.text = school.schoolName;
            }
            setMatchDetailGrid(PKInfo, grid1, school1Info);
            setMatchDetailGrid(PKInfo, grid2, school2Info);
            if (score1 != null && score2 != null) {
                score1.text = school1Info.score.ToString();
                score2.text = school2Info.score.ToString();
            }

        }
        /// <summary>
        /// One row per player entry of that side. A player missing from the cache leaves the row
        /// with its previous content. Scores are hidden while the pairing's state is 0, and the MVP
        /// mark follows PKInfo.mvp.
        /// </summary>
        void setMatchDetailGrid(InterscholasticPKInfo PKInfo, UIGrid grid, InterscholasticPKSchoolInfo schoolInfo)
        {
            List<Transform> childs = Global.dynAddChild(grid, schoolInfo.listPlayer.Count, prefabInterPlayerCell);
            for (int i = 0; i < schoolInfo.listPlayer.Count; i++) {
                var player = getPlayer(schoolInfo.listPlayer[i].userId);
                if (player == null) {
                    continue;
                }
                Global.setHead(childs[i].Find("Head").GetComponent<UISprite>(), player.clothId, player.sex);
                childs[i].Find("Name").GetComponent<UILabel>().text = player.name;
                childs[i].Find("Score").GetComponent<UILabel>().text = schoolInfo.listPlayer[i].score.ToString();
                childs[i].Find("Mvp").gameObject.SetActive(PKInfo.mvp == schoolInfo.listPlayer[i].userId);
                childs[i].Find("Score").gameObject.SetActive(PKInfo.state >= 1);
            }
            grid.repositionNow = true;
            grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        }

        #endregion

        #region notice

        /// <summary>
        /// 显示淘汰通知
        /// </summary>
        /// <param name="msg"></param>
        void showPassNotice(OnInterscholasticPass msg) {
            // Mode 0 is shown when the user's school passed, and mode 1 when it was knocked out.
            // Results between other schools produce no popup.
            if (msg.passSchool == Global.userData.schoolID) {
                ConfirmPanelInter.instance.show(msg, 0);
            }else if (msg.failSchool == Global.userData.schoolID) {
                ConfirmPanelInter.instance.show(msg, 1);
            } else {
                return;
            }
        }
       
        /// <summary>
        /// 显示冠军通知
        /// </summary>
        /// <param name="msg"></param>
        void showChampionNotice(OnInterscholasticChampion msg) {
            // Mode 0 is shown to the champion's members and mode 1 to the runner-up's. Everyone
            // else sees nothing.
            if (msg.championId == Global.userData.schoolID) {
                ConfirmPanelInter.instance.show(msg, 0);
            } else if (msg.secondId == Global.userData.schoolID) {
                ConfirmPanelInter.instance.show(msg, 1);
            } else {
                return;
            }
        }
       
        /// <summary>
        /// 显示比赛结束
        /// </summary>
        /// <param name="msg"></param>
        void showOverNotice(OnInterscholasticOver msg) {
            // Shown to every recipient with mode 2, with no check against the user's school.
            ConfirmPanelInter.instance.show(msg,2);
        }
        #endregion

        #region rank
        /// <summary>
        /// Resetting rankType to 0 drops any late reply until a toggle chooses a list. If the
        /// school toggle is already on, setting it again would not raise onChange, so the request
        /// is sent here. Otherwise setting it fires its handler, which requests type 1. The other
        /// two toggles are then switched off with notify, and their handlers ignore false values.
        /// </summary>
        void showRankWindow(bool bshow) {
            rankType = 0;
            windowRank.SetActive(bshow);
            ChildMgr.instance.showChilds(!bshow);
            if (bshow) {
                textureRankBg.mainTexture = BgManager.instance.texPvp;
                if (toggleSchool.value) {
                    rankType = 1;
                    reqInterscholasticRank(rankType);
                } else {
                    toggleSchool.value = true;
                }
                togglePerson.Set(false, true);
                togglePopularity.Set(false, true);
            }
        }
        void reqInterscholasticRank(int type) {
            ReqInterscholasticRank msg = new ReqInterscholasticRank();
            msg.matchId = matchInfo.matchId;
            msg.type = (byte)(type);
            NetManager.instance.sendMessage(msg, SEVER_TYPE.GAME_SERVER);
        }
        /// <summary>
        /// The window is activated even when the reply's type is dropped. Types above 1 move the
        /// school label left and show scores. Type 1 hides scores and widens the name column. The
        /// row for the user (by user id for types 2 and 3, by school for type 1) is marked and
        /// copied into the summary line at the bottom.
        /// </summary>
        void recInterscholasticRank(int id, byte[] data) {
            RecInterscholasticRank msg = new RecInterscholasticRank(data);
            if (matchInfo==null || msg.matchId != matchInfo.matchId) {
                DebugManager.instance.addWarning("InterscholasticMatchPanel.recInterscholasticRank matchId error " + (data).ToString());
                return;
            }
            windowRank.SetActive(true);
            if (msg.type != rankType) {
                return;
            }
            goTitle1.SetActive(msg.type == 1);
            goTitle2.SetActive(msg.type == 2);
            goTitle3.SetActive(msg.type == 3);
            InterscholasticRankInfo rankInfo = null;
            List<Transform> childs = Global.dynAddChild(gridRank, msg.listRank.Count, preferbInterRankCell);
            for (int i = 0; i < msg.listRank.Count; i++) {
                var labelRank = childs[i].Find("Rank").GetComponent<UILabel>();
                var labelSchool = childs[i].Find("School").GetComponent<UILabel>();
                var labelName = childs[i].Find("Name").GetComponent<UILabel>();
                var labelScore = childs[i].Find("Score").GetComponent<UILabel>();
                var goYou = childs[i].Find("You").gameObject;
                var rankInfoTemp = msg.listRank[i];
                if (rankInfoTemp == null) {
                    continue;
                }
                labelRank.text = rankInfoTemp.rank.ToString();
                labelSchool.text = getSchool(rankInfoTemp.schoolId).schoolName;
                labelName.text = getPlayer(rankInfoTemp.userId).name;
                labelScore.text = rankInfoTemp.score.ToString();
                if (msg.type > 1) { //个人排行和人气排行
                    labelSchool.transform.localPosition = new Vector3(-190, 0, 0);
                    labelName.transform.localPosition = new Vector3(200, 0, 0);
                    labelScore.gameObject.SetActive(true);
                    goYou.SetActive(false);
                    if (rankInfoTemp.userId == Global.userData.userID) {
                        goYou.SetActive(true);
                        rankInfo = rankInfoTemp;
                    }
                } else if (msg.type == 1) { //学校排行
                    labelSchool.transform.localPosition = new Vector3(0, 0, 0);
                    labelName.transform.localPosition = new Vector3(520, 0, 0);
                    labelScore.gameObject.SetActive(false);
                    goYou.SetActive(false);
                    if (rankInfoTemp.schoolId == Global.userData.schoolID) {
                        goYou.SetActive(true);
                        rankInfo = rankInfoTemp;
                    }
                }
            }
            gridRank.repositionNow = true;
            gridRank.transform.parent.GetComponent<UIScrollView>().ResetPosition();
            // When no row matches the user, the summary labels keep whatever an earlier reply left
            // in them.
            if (rankInfo != null) {
                labelRankNo.text = rankInfo.rank.ToString();
                labelRankSchool.text = getSchool(rankInfo.schoolId).schoolName;
                labelRankName.text = getPlayer(rankInfo.userId).name;
                labelRankScore.text = rankInfo.score.ToString();
                if (msg.type > 1) { //个人排行和人气排行
                    labelRankSchool.transform.localPosition = new Vector3(-190, 0, 0);
                    labelRankName.transform.localPosition = new Vector3(200, 0, 0);
                    labelRankScore.gameObject.SetActive(true);
                } else { //学校院校排行榜
                    labelRankSchool.transform.localPosition = new Vector3(0, 0, 0);
                    labelRankName.transform.localPosition = new Vector3(520, 0, 0);
                    labelRankScore.gameObject.SetActive(false);
                }
            }
        }

        #endregion

        #region result

        /// <summary>
        /// Child models are hidden while the result window is open. Each opening asks the server
        /// again for the user's school achievements.
        /// </summary>
        void showResultWindow(bool bShow) {
            windowResult.SetActive(bShow);
            ChildMgr.instance.showChilds(!bShow);
            if (bShow) {
                textureResultBg.mainTexture = BgManager.instance.texPvp;
                reqInterscholasticAchievement();
            }
        }
        void reqInterscholasticAchievement() {
            ReqInterscholasticAchievement msg = new ReqInterscholasticAchievement();
            msg.matchId = matchInfo.matchId;
            msg.schoolId = (uint)Global.userData.schoolID;
            NetManager.instance.sendMessage(msg, SEVER_TYPE.GAME_SERVER);
        }
        /// <summary>
        /// Worked example for selection: rounds won 3:1 and lost 2:4 give 1 win, 1 loss, a total of
        /// 5 and a net of 2+(-2)=0. With allStage "0,16,8,4,2", rank 10 counts as advancing because
        /// 10&lt;=16. Each later stage adds one line, and the final's line names first or second
        /// place.
        /// </summary>
        void recInterscholasticAchievement(int id, byte[] data) {
            RecInterscholasticAchievement msg = new RecInterscholasticAchievement(data);
            if (matchInfo != null) {
                if (msg.matchId != matchInfo.matchId) {
                    DebugManager.instance.addError("InterscholasticMatchPanel.recInterscholasticAchievement matchId error " + (data).ToString(), true);
                    return;
                }
            } else {
                DebugManager.instance.addError("InterscholasticMatchPanel.recInterscholasticAchievement matchId error " + (data).ToString(), true);
                return;
            }
            //1.统计选拔赛
            int wins = 0;
            int lose = 0;
            int score = 0;
            int goals = 0;
            bool hasSelectionData = false;
            bool isPass = false;
            List<string> selectionSchools = new List<string>();
            List<string> detailResult = new List<string>();
            foreach (var ach in msg.listAchievement) {
                if (ach.stage == 0) {
                    if (!hasSelectionData) {
                        hasSelectionData = true;
                    }
                    score += ach.myScore;
                    goals += (ach.myScore - ach.competitorScore);
                    if (ach.isWin == 1) {
                        wins++;
                    } else {
                        lose++;
                    }
                    selectionSchools.Add(getSchool(ach.competitorSchool).schoolName);
                }
            }
            // The selection summary appears only when selection entries exist and the server
            // reports a nonzero rank.
            if (hasSelectionData && msg.selectionRank != 0) {
                string schoolStr = string.Empty;
                var stageStr = matchInfo.allStage.Split(',');
                if (msg.selectionRank <= int.Parse(stageStr[1])) {
                    isPass = true;
                }
                // Joins the opponent names with commas and no trailing separator, the same result
                // string.Join(",") would give.
                for (int i = 0; i < selectionSchools.Count; i++) {
                    if (i == selectionSchools.Count - 1) {
                        schoolStr += selectionSchools[i];
                    } else {
                        schoolStr += (selectionSchools[i] + ",");
                    }
                }
                string str1 = "选拔赛中" + wins + "胜" + lose + "负总分" + score + "分，净胜分" + goals + "分，位列第" + msg.selectionRank +
                    "名，" + (isPass ? "晋级" : "未晋级") + "，对手分别为" + schoolStr;
                detailResult.Add(str1);

            }
            //2.统计淘汰赛，半决赛
            foreach (var ach in msg.listAchievement) {
                bool iswin = ach.isWin == 1;
                if (ach.stage > 0 && ach.stage != 2) {
                    string str1 = MatchData.getStageText(ach.stage) + "中以" + ach.myScore + ":" + ach.competitorScore +
                        (iswin ? "淘汰 " : "不敌 ") + getSchool(ach.competitorSchool).schoolName + "," + (iswin ? "晋级" : "未晋级");
                    detailResult.Add(str1);
                } else if (ach.stage == 2) {
                    string str1 = MatchData.getStageText(ach.stage) + "中以" + ach.myScore + ":" + ach.competitorScore +
                        (iswin ? "淘汰 " : "不敌 ") + getSchool(ach.competitorSchool).schoolName + ",获得" + (iswin ? "冠军" : "亚军");
                    detailResult.Add(str1);
                }
            }
            // Lines are numbered from 1 in the order they were added: the selection summary first,
            // then bracket stages in the order the server listed them.
            labelResultDetail.text = string.Empty;
            for (int i = 0; i < detailResult.Count; i++) {
                labelResultDetail.text += ((i + 1).ToString() + "、" + detailResult[i] + "\n");
            }
        }
        #endregion


        //////////////////////////////////////////////////////////////////////////
        void onInterscholasticMatchState(int id, byte[] data) {
            // Updates the same matchInfo fields as the onSchMatchState callback. Unlike that
            // callback, it keeps selStage and the cached stages, and it skips redrawing while
            // state is 2.
            if (!window.activeInHierarchy) { //当前没显示比赛窗体时，不再发协议更新
                return;
            }
            OnInterscholasticMatchState msg = new OnInterscholasticMatchState(data);

            if (matchInfo==null || msg.matchId != matchInfo.matchId) {
                DebugManager.instance.addWarning("InterscholasticMatchPanel.onInterscholasticMatchState matchId error " + msg.matchId + " " + (data).ToString());
                return;
            }
            matchInfo.state = msg.state;
            matchInfo.curStage = msg.stage;
            matchInfo.stageTime = msg.beginTime;
            matchInfo.detailState = msg.detailState;
            matchInfo.detailStage = msg.detailStage;
            refreshStage();
            if (matchInfo.state == 2) {//这里不用再刷新比赛双方信息
                return;
            }
            // Passing goCell keeps the selStage already set, as in the state callback.
            foreach (var sc in stageCell) {
                if (sc.stage == selStage) {
                    clkStage(sc.goCell);
                }
            }
        }

        /// <summary>
        /// With the hall window visible, the invitation waits until 10 s or less remain: 30 s left
        /// is suppressed and 8 s left is shown. With this panel visible, it waits until the start
        /// time has passed. In any other window it shows at once.
        /// </summary>
        void onInterscholasticPrepare(int id, byte[] data) {
            OnInterscholasticPrepare msg = new OnInterscholasticPrepare(data);
            TimeSpan ts = (DateTime.ParseExact(msg.beginTime, "yyyyMMddHHmmss", CultureInfo.InvariantCulture) - Global.serverTime);
            //在学校大厅时，要提前10秒弹出比赛
            if (ts.TotalSeconds > 10 && InterscholasticHall.instance.window.activeInHierarchy) {
                return;
            }
            //其它窗体状态下，没开赛都不弹出提示
            if (ts.TotalSeconds > 0 && window.activeInHierarchy) {
                return;
            }
            ConfirmPanel.instance.showInvitation(msg);
        }
        ///收到此协议则进入房间，不会有多个并发，直接弹出房
        void onInterscholasticBegin(int id, byte[] data) {
            // Opens the room immediately, whether or not this panel is visible.
            OnInterscholasticBegin msg = new OnInterscholasticBegin(data);
            InterscholasticRoomPanel.instance.begin(msg.roomId, msg.matchId, null);
        }
        /// <summary>
        /// Replaces the cached pairing with the same room id by the pushed one, so buttons that
        /// read listPK directly pick up the new object. If no room matches, nothing is replaced but
        /// the selected view is still redrawn. The stage must already be cached.
        /// </summary>
        void onInterscholasticScore(int id, byte[] data) {
            if (!window.activeInHierarchy) { //当前没显示比赛窗体时，不再发协议更新
                return;
            }
            OnInterscholasticScore msg = new OnInterscholasticScore(data);
            if (matchInfo==null || msg.matchId != matchInfo.matchId) {
                DebugManager.instance.addWarning("InterscholasticMatchPanel.onInterscholasticScore matchId error " + msg.matchId);
                return;
            }
            if (!dicMatchStage.ContainsKey(msg.stage)) {
                DebugManager.instance.addError("InterscholasticMatchPanel.onInterscholasticScore stage error " + msg.stage, true);
                return;
            }
            if (msg.pk.roomId == 0) {
                DebugManager.instance.addError("InterscholasticMatchPanel.onInterscholasticScore roomid error 0", true);
                return;
            }
            //更新数据
            var stageInfo = dicMatchStage[msg.stage];
            for (int i = 0; i < stageInfo.listPK.Count; i++) {
                if (stageInfo.listPK[i].roomId == msg.pk.roomId) {
                    stageInfo.listPK[i] = msg.pk;
                    break;
                }
            }
            //更新界面
            if (msg.stage == selStage) {
                switch (selStage) {
                    case 0:
                        showSelection();
                        break;
                    case 32:
                    case 16:
                    case 8:
                        showElimination();
                        break;
                    case 4:
                        showSemiFinal();
                        break;
                    case 2:
                        showFinal();
                        break;
                    default:
                        refreshTitle();
                        break;
                }
            }

        }
        /// <summary>
        /// Parses the push and leaves the popup decision to showPassNotice.
        /// </summary>
        void onInterscholasticPass(int id, byte[] data) {
            OnInterscholasticPass msg = new OnInterscholasticPass(data);
            showPassNotice(msg);
        }
        void onInterscholasticChampion(int id, byte[] data) {
            OnInterscholasticChampion msg = new OnInterscholasticChampion(data);
            showChampionNotice(msg);
        }
        void onInterscholasticOver(int id, byte[] data) {
            OnInterscholasticOver msg = new OnInterscholasticOver(data);
            showOverNotice(msg);
        }

    }
}
