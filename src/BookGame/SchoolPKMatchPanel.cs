using System.Collections.Generic;
using UnityEngine;
using BookMsg;

namespace BookGame
{
    /// <summary>
    /// 校内PK比赛界面：当前比赛的阶段与参赛选手；返回比赛大厅
    /// </summary>
    public class SchoolPKMatchPanel : MonoBehaviour
    {
        public static SchoolPKMatchPanel instance;

        GameObject window;
        public UILabel labelStage;
        public UIGrid gridPlayer;
        public GameObject prefabPlayer;
        public GameObject btnBack;

        void Awake()
        {
            instance = this;
            window = transform.Find("Window").gameObject;
        }

        void Start()
        {
            UIEventListener.Get(btnBack).onClick = delegate
            {
                SchoolPKHall.instance.showPanel(true, false);
            };
            Global.matchData.onMatchState += delegate (OnSchoolPKMatchState state)
            {
                if (window.activeInHierarchy && state.matchId == Global.matchData.matchId)
                    refresh();
            };
        }

        public void showPanel(bool bShow)
        {
            if (bShow)
            {
                Global.curPanel = gameObject;
                BgManager.instance.show(BgManager.BgTex.Pvp);
                refresh();
            }
            window.SetActive(bShow);
        }

        void refresh()
        {
            SchoolPKMatchInfo match = Global.matchData.getMatch(Global.matchData.matchId);
            labelStage.text = MatchData.getStageText(match.curStage);
            Dictionary<uint, SchoolPKPlayerInfo> players;
            if (!Global.matchData.dicMatchPlayer.TryGetValue(match.matchId, out players))
                players = new Dictionary<uint, SchoolPKPlayerInfo>();
            List<SchoolPKPlayerInfo> list = new List<SchoolPKPlayerInfo>(players.Values);
            List<Transform> cells = Global.dynAddChild(gridPlayer, list.Count, prefabPlayer);
            for (int i = 0; i < list.Count; i++)
            {
                cells[i].Find("Name").GetComponent<UILabel>().text = list[i].userName;
                Global.setHead(cells[i].Find("Head").GetComponent<UISprite>(), list[i].clothId, list[i].sex);
            }
            gridPlayer.repositionNow = true;
        }
    }
}
