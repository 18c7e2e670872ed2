/*
 * Drives the school PK match screen for the match whose id is Global.matchData.matchId. Showing
 * the panel calls refresh. Refresh fills the player grid from Global.matchData and toggles the
 * selection button. Once the stage is past 0, it also asks the game server for the elimination
 * bracket. recElimination fills that bracket and stores roomId, which the duel button later passes
 * to Pvp11Panel. The selection button's request is answered by recSelection, which hands the
 * questions to AnswerPanel. The answer, duel and back flows each end by showing this panel or the
 * hall again.
 */
using System.Collections.Generic;
using UnityEngine;
using BookMsg;

namespace BookGame
{
    /// <summary>
    /// 校内PK比赛界面：当前阶段与参赛选手。海选阶段答题（AnswerPanel.startSelection），
    /// 淘汰阶段显示对阵并进入本人的对决（Pvp11Panel，校内PK类型）；返回比赛大厅
    /// </summary>
    public class SchoolPKMatchPanel : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake to the most recently awakened instance.
        /// </summary>
        public static SchoolPKMatchPanel instance;

        GameObject window;
        public UILabel labelStage;
        public UIGrid gridPlayer;
        public GameObject prefabPlayer;
        public UIGrid gridElimination;
        public GameObject prefabElimination;
        public GameObject btnSelection;
        public GameObject btnDuel;
        public GameObject btnBack;

        /// <summary>
        /// Room of the player's own elimination duel, taken from the last accepted elimination
        /// reply; a value of 0 keeps the duel button hidden.
        /// </summary>
        uint roomId;

        void Awake()
        {
            instance = this;
            // Looked up once so that Start's handlers, showPanel and recElimination can test and
            // toggle it; a missing child named Window throws here.
            window = transform.Find("Window").gameObject;
        }

        void Start()
        {
            UIEventListener.Get(btnBack).onClick = delegate
            {
                showPanel(false);
                SchoolPKHall.instance.showPanel(true, false);
            };
            UIEventListener.Get(btnSelection).onClick = delegate
            {
                ReqSchoolPKSelection req = new ReqSchoolPKSelection();
                // The reply is not awaited here; it arrives as message 13420 and is handled by
                // recSelection.
                req.matchId = Global.matchData.matchId;
                NetManager.instance.sendMessage(req, SEVER_TYPE.GAME_SERVER);
            };
            UIEventListener.Get(btnDuel).onClick = delegate
            {
                // The match is fetched when clicked rather than cached, so the book list comes
                // from whatever match data is current at that moment.
                SchoolPKMatchInfo match = Global.matchData.getMatch(Global.matchData.matchId);
                // Uses the roomId stored by recElimination. The first callback receives the match
                // result and closes Pvp11Panel before reshowing this panel; the second only
                // reshows this panel.
                Pvp11Panel.instance.begin(roomId, RoomData.GameType.SchoolPK, match.listBooks, delegate (RecMatchOver over)
                {
                    Pvp11Panel.instance.showPanel(false);
                    showPanel(true);
                }, delegate
                {
                    showPanel(true);
                });
            };
            // Routes incoming ids 13420 and 13430 to the handlers that parse the selection and
            // elimination replies.
            MessageManager.register(13420, recSelection);
            MessageManager.register(13430, recElimination);
            Global.matchData.onMatchState += delegate (OnSchoolPKMatchState state)
            {
                // State pushes for other matches, or pushes that arrive while the window is
                // hidden, are ignored; showPanel(true) refreshes anyway when the panel is next
                // opened.
                if (window.activeInHierarchy && state.matchId == Global.matchData.matchId)
                    refresh();
            };
        }

        public void showPanel(bool bShow)
        {
            if (bShow)
            {
                // Marks this panel as current, so a later recSelection hides it through
                // Global.curPanel.
                Global.curPanel = gameObject;
                BgManager.instance.show(BgManager.BgTex.Pvp);
            }
            // Activated before refresh runs, because recElimination drops replies while the window
            // is inactive and must accept the reply to the request that refresh sends.
            window.SetActive(bShow);
            if (bShow)
                refresh();
        }

        /// <summary>
        /// 阶段 0 为海选，比赛中可开始答题；其余阶段取本阶段的对阵
        /// </summary>
        void refresh()
        {
            SchoolPKMatchInfo match = Global.matchData.getMatch(Global.matchData.matchId);
            // A match state of 4 replaces the stage name with the finished label.
            labelStage.text = match.state == 4 ? "已结束" : MatchData.getStageText(match.curStage);
            Dictionary<uint, SchoolPKPlayerInfo> players;
            // A match with no player entry yet shows an empty grid instead of throwing.
            if (!Global.matchData.dicMatchPlayer.TryGetValue(match.matchId, out players))
                players = new Dictionary<uint, SchoolPKPlayerInfo>();
            List<SchoolPKPlayerInfo> list = new List<SchoolPKPlayerInfo>(players.Values);
            // dynAddChild is asked for exactly list.Count cells, and the loop indexes cells by the
            // same count.
            List<Transform> cells = Global.dynAddChild(gridPlayer, list.Count, prefabPlayer);
            for (int i = 0; i < list.Count; i++)
            {
                cells[i].Find("Name").GetComponent<UILabel>().text = list[i].userName;
                Global.setHead(cells[i].Find("Head").GetComponent<UISprite>(), list[i].clothId, list[i].sex);
            }
            gridPlayer.repositionNow = true;
            // Example: state 1 with stage 0 shows the button; state 1 with stage 2 hides it and
            // sends the elimination request below instead.
            btnSelection.SetActive(match.state == 1 && match.curStage == 0);
            // Hidden until recElimination receives a nonzero roomId, so a room from an earlier
            // refresh is not offered before the new reply.
            btnDuel.SetActive(false);
            // Clears the old bracket before the new reply arrives; at stage 0 it stays empty.
            Global.dynAddChild(gridElimination, 0, prefabElimination);
            if (match.curStage > 0)
            {
                ReqSchoolPKElimination req = new ReqSchoolPKElimination();
                req.matchId = match.matchId;
                NetManager.instance.sendMessage(req, SEVER_TYPE.GAME_SERVER);
            }
        }

        void recSelection(int id, byte[] data)
        {
            RecSchoolPKSelection msg = new RecSchoolPKSelection(data);
            List<QuestionData> questions = new List<QuestionData>();
            foreach (QuestionInfo q in msg.listQuestion)
            {
                // Ids arrive as uint and are cast to int for the lookup. Questions not found
                // locally are skipped, so AnswerPanel may get fewer questions than the server
                // sent.
                QuestionData question = DataManager.instance.getQuestionData((int)q.bookID, (int)q.questionID);
                if (question != null)
                    questions.Add(question);
            }
            // Hides whichever panel is current by calling its showPanel through SendMessage, so
            // the panel on screen need not be this one.
            Global.curPanel.SendMessage("showPanel", false);
            AnswerPanel.instance.startSelection((int)msg.matchId, questions, msg.leftTime, delegate (RecSchoolPKSelectionEnd end)
            {
                AnswerPanel.instance.showPanel(false);
                showPanel(true);
            });
        }

        void recElimination(int id, byte[] data)
        {
            RecSchoolPKElimination msg = new RecSchoolPKElimination(data);
            // Replies for another match, or replies that arrive after the panel was hidden, are
            // dropped without touching roomId.
            if (!window.activeInHierarchy || msg.matchId != Global.matchData.matchId)
                return;
            SchoolPKMatchInfo match = Global.matchData.getMatch(msg.matchId);
            List<Transform> cells = Global.dynAddChild(gridElimination, msg.listElimination.Count, prefabElimination);
            for (int i = 0; i < msg.listElimination.Count; i++)
                cells[i].GetComponent<SchoolPKGradeEliminationCell>().setData(match, msg.listElimination[i], msg.mvp, false);
            gridElimination.repositionNow = true;
            // Overwritten on each accepted reply; a reply with roomId 0 hides the duel button.
            roomId = msg.roomId;
            btnDuel.SetActive(roomId != 0);
        }
    }
}
