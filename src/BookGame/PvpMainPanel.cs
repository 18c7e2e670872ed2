/*
 * PVP hall: reqEnterHall sends ReqEnterHall, and reply 11001 with result 1 stores the PVP score on
 * the user, shows score and brain points and shows the panel; any other result only shows a
 * prompt. Match opens PvpFacePanel. Back sends ReqQuitHall and returns to MainPanel at once,
 * without waiting for an answer. Showing the panel resets the child model and shows it under this
 * panel's name; hiding it hides the model.
 */
using UnityEngine;
using BookMsg;

namespace BookGame
{
    /// <summary>
    /// PVP 大厅：进入大厅后显示积分与智力点，从这里去匹配
    /// </summary>
    public class PvpMainPanel : MonoBehaviour
    {
        public static PvpMainPanel instance;

        GameObject window;
        public UILabel labelPvpScore;
        public UILabel labelBrainPoint;
        public GameObject btnMatch;
        public GameObject btnBack;

        void Awake()
        {
            instance = this;
            window = transform.Find("Window").gameObject;
        }

        void Start()
        {
            UIEventListener.Get(btnMatch).onClick = delegate
            {
                PvpFacePanel.instance.showPanel(true);
            };
            UIEventListener.Get(btnBack).onClick = delegate
            {
                // The quit message is sent without waiting for a reply; the main panel is shown
                // right away.
                NetManager.instance.sendMessage(new ReqQuitHall { userID = (uint)Global.userData.userID }, SEVER_TYPE.GAME_SERVER);
                MainPanel.instance.showPanel(true);
            };
            MessageManager.register(11001, recEnterHall);
        }

        public void reqEnterHall()
        {
            ReqEnterHall req = new ReqEnterHall();
            req.userID = (uint)Global.userData.userID;
            NetManager.instance.sendMessage(req, SEVER_TYPE.GAME_SERVER);
        }

        void recEnterHall(int id, byte[] data)
        {
            RecEnterHall msg = new RecEnterHall(data);
            // Any result other than 1 leaves the labels and the current panel unchanged.
            if (msg.result != 1)
            {
                ConfirmPanel.instance.show("进入大厅失败", 1);
                return;
            }
            Global.userData.pvpScore = (int)msg.pvpScore;
            labelPvpScore.text = msg.pvpScore.ToString();
            labelBrainPoint.text = msg.brainPoint.ToString();
            // The panel is shown only after the labels hold the new values.
            showPanel(true);
        }

        public void showPanel(bool bShow)
        {
            if (bShow)
            {
                if (Global.curPanel != null)
                    Global.curPanel.SendMessage("showPanel", false);
                Global.curPanel = gameObject;
                Global.gameState = GameState.PK;
                BgManager.instance.show(BgManager.BgTex.Pvp);
                SoundManager.instance.playBgm(name);
                // reset is called with no arguments before show, unlike RankPanelSC, which passes
                // the top player's sex and cloth.
                ChildMgr.instance.reset();
                ChildMgr.instance.show(name);
            }
            else
            {
                ChildMgr.instance.hide();
            }
            window.SetActive(bShow);
        }
    }
}
