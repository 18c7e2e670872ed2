/*
 * Match screen: the auto-match button sends ReqAutoMatch with the user's id. Reply 11010 either
 * marks the room data as PVP and asks PvpRoomPanel for that room, or shows a failure prompt. Back
 * asks to enter the hall again, and PvpMainPanel shows itself only after its own reply arrives.
 * showPanel hands over Global.curPanel and sets the PK game state.
 */
using UnityEngine;
using BookMsg;

namespace BookGame
{
    /// <summary>
    /// PVP 匹配：自动匹配一个房间后进入房间；房间与结算界面都回到这里
    /// </summary>
    public class PvpFacePanel : MonoBehaviour
    {
        public static PvpFacePanel instance;

        GameObject window;
        public GameObject btnAutoMatch;
        public GameObject btnBack;

        void Awake()
        {
            instance = this;
            window = transform.Find("Window").gameObject;
        }

        void Start()
        {
            UIEventListener.Get(btnAutoMatch).onClick = delegate
            {
                ReqAutoMatch req = new ReqAutoMatch();
                req.userID = (uint)Global.userData.userID;
                NetManager.instance.sendMessage(req, SEVER_TYPE.GAME_SERVER);
            };
            UIEventListener.Get(btnBack).onClick = delegate
            {
                PvpMainPanel.instance.reqEnterHall();
            };
            MessageManager.register(11010, recAutoMatch);
        }

        void recAutoMatch(int id, byte[] data)
        {
            RecAutoMatch msg = new RecAutoMatch(data);
            // result 1 is success; any other value shows the match-failed prompt and keeps this
            // panel open.
            if (msg.result == 1)
            {
                // The game type is set before the room request is sent.
                Global.roomData.gameType = RoomData.GameType.PVP;
                PvpRoomPanel.instance.reqRoomInfo(msg.roomID);
            }
            else
            {
                ConfirmPanel.instance.show("匹配失败", 1);
            }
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
            }
            window.SetActive(bShow);
        }
    }
}
