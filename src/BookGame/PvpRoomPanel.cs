/*
 * Runs the waiting room before a PVP or SchoolPK match and keeps Global.roomData in step with
 * server messages. Start binds each room message id to a handler. recRoomInfo rebuilds the room
 * and opens the panel. recRoomJoin and recQuitRoom add or remove members, recDisbandRoom leaves
 * when the room closes, and recBeginMatch hands the room to Pvp11Panel. After a member change,
 * refresh redraws the owner and participant slots, the watcher list and the start button from
 * roomData. The back button sends a disband request if the local user owns the room and a quit
 * request otherwise; the panel closes only when the server's reply arrives.
 */
#pragma warning disable
using System.Collections.Generic;
using UnityEngine;
using XLua;
namespace BookGame {
    [Hotfix]
    public class PvpRoomPanel : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake; other code reaches the panel through it.
        /// </summary>
        public static PvpRoomPanel instance;

        private GameObject window;
        private GameObject btnBack;

        private UILabel labelRoomID;
        private UILabel labelBookName; 
        private UIButton btnStart;
        private UISprite spriteHead1;
        private UILabel labelName1;
        private UILabel labelClass1;
        private UISprite spriteHead2;
        private UILabel labelName2;
        private UILabel labelClass2;
        private UILabel labelWaiting;
        private GameObject goWatch;
        /// <summary>
        /// Public and not looked up in Awake, so it is filled from outside; refresh writes one
        /// watcher name into each entry it uses.
        /// </summary>
        public UILabel[] labelWatch;

        private void Awake()
        {
            instance = this;

            window = transform.Find("Window").gameObject;
            btnBack = window.transform.Find("BackButton").gameObject;

            labelRoomID = window.transform.Find("Info/Room").GetComponent<UILabel>();
            labelBookName = window.transform.Find("Info/Bookname").GetComponent<UILabel>();
            btnStart = window.transform.Find("StartButton").GetComponent<UIButton>();
            spriteHead1 = window.transform.Find("Member/Slot0/Head").GetComponent<UISprite>();
            labelName1 = window.transform.Find("Member/Slot0/Name").GetComponent<UILabel>();
            labelClass1 = window.transform.Find("Member/Slot0/Class").GetComponent<UILabel>();
            spriteHead2 = window.transform.Find("Member/Slot1/Head").GetComponent<UISprite>();
            labelName2 = window.transform.Find("Member/Slot1/Name").GetComponent<UILabel>();
            labelClass2 = window.transform.Find("Member/Slot1/Class").GetComponent<UILabel>();
            labelWaiting = window.transform.Find("Member/Slot1/Waiting").GetComponent<UILabel>();
            goWatch = window.transform.Find("Watcher").gameObject;
        }

        void Start()
        {
            UIEventListener.Get(btnBack).onClick = clkBack;
            UIEventListener.Get(btnStart.gameObject).onClick = clkStart;

            // Each server message id is bound to its handler here, so Start has to have run before
            // any room message can be handled.
            MessageManager.register(11300, recRoomInfo);
            MessageManager.register(11310, recRoomJoin);
            MessageManager.register(11311, recQuitRoom);
            MessageManager.register(11312, recDisbandRoom);
            MessageManager.register(11320, recBeginMatch);
        }
        
        public void showPanel(bool bShow)
        {
            window.SetActive(bShow);
            if (bShow)
            {
                Global.curPanel = this.gameObject;
                BgManager.instance.show(BgManager.BgTex.Pvp);
                // Opening the window sets the room state to Waiting and closing it sets None, so
                // the room state follows the panel's visibility.
                Global.roomData.state = RoomData.RoomState.Waiting;
            }
            else
            {
                Global.roomData.state = RoomData.RoomState.None;
            }
        }

        /// <summary>
        /// Only sends the request; the panel opens when the reply reaches recRoomInfo.
        /// </summary>
        public void reqRoomInfo(uint roomID)
        {
            BookMsg.ReqRoomInfo reqInfo = new BookMsg.ReqRoomInfo();
            reqInfo.userID = (uint)Global.userData.userID;
            reqInfo.roomID = roomID;
            NetManager.instance.sendMessage(reqInfo, SEVER_TYPE.GAME_SERVER);
        }
        /// <summary>
        /// Rebuilds the room from scratch. clear() drops the members of any earlier room before the
        /// new list is applied.
        /// </summary>
        private void recRoomInfo(int id, byte[] data)
        {
            BookMsg.RecRoomInfo msg = new BookMsg.RecRoomInfo(data);
            Global.roomData.clear();
            Global.roomData.roomID = msg.roomID;
            Global.roomData.books.Add(msg.bookID);
            foreach (var member in msg.listMember)
            {
                // Members are keyed by userID, so a repeated id overwrites the earlier entry.
                Global.roomData.member[member.userID] = member;
                if (member.userID == Global.userData.userID)
                {
                    // The local user's role is stored here and later decides whether the back
                    // button disbands or quits and whether the start button is shown.
                    Global.roomData.memberType = (BookMsg.RoomMemberType)member.memberType;
                }
                if(member.memberType == (byte)BookMsg.RoomMemberType.roomOwner)
                {
                    Global.roomData.roomOwner = member.userID;
                }
                else if (member.memberType == (byte)BookMsg.RoomMemberType.participant)
                {
                    Global.roomData.participant = member.userID;
                }
                else if (member.memberType == (byte)BookMsg.RoomMemberType.watcher)
                {
                    Global.roomData.watcher.Add(member.userID);
                }
            }
            Global.roomData.state = RoomData.RoomState.Waiting;

            labelRoomID.text = Global.roomData.roomID.ToString();
            refresh();
            // Hides the face panel first and then shows this one, which becomes Global.curPanel.
            PvpFacePanel.instance.showPanel(false);
            showPanel(true);

            var book = DataManager.instance.getBookData((int)msg.bookID);
            // If the book is not stored yet, it is downloaded first and the name label is filled
            // in the callback; until then the label keeps its earlier text.
            if (book == null)
            {
                ConfirmPanel.instance.show("正在下载书目。。。", ConfirmTemplate.Text, 8);
                List<int> books = new List<int> { (int)msg.bookID };
                BookManager.instance.downloadBooks(books, () =>
                {
                    ConfirmPanel.instance.hide(false);
                    book = DataManager.instance.getBookData((int)msg.bookID);
                    labelBookName.text = book.bookName;
                });
            }
            else
            {
                labelBookName.text = book.bookName;
            }
        }
        
        private void refresh()
        {
            // Without an owner entry, for example before any room info has arrived, nothing is
            // redrawn.
            if (!Global.roomData.member.ContainsKey(Global.roomData.roomOwner))
            {
                return;
            }

            var owner = Global.roomData.member[Global.roomData.roomOwner];
            Global.setHead(spriteHead1, owner.clothID, owner.sex);
            labelName1.text = owner.name;
            Global.setClass(labelClass1, (int)owner.gradeNo, (int)owner.classNo);

            // A participant id of 0 means the second seat is empty, so the waiting label is shown
            // in place of the second player.
            if (Global.roomData.participant != 0)
            {
                var participant = Global.roomData.member[Global.roomData.participant];
                Global.setHead(spriteHead2, participant.clothID, participant.sex);
                labelName2.text = participant.name;
                Global.setClass(labelClass2, (int)participant.gradeNo, (int)participant.classNo);

                spriteHead2.gameObject.SetActive(true);
                labelName2.gameObject.SetActive(true);
                labelClass2.gameObject.SetActive(true);
                labelWaiting.gameObject.SetActive(false);
            }
            else
            {
                spriteHead2.gameObject.SetActive(false);
                labelName2.gameObject.SetActive(false);
                labelClass2.gameObject.SetActive(false);
                labelWaiting.gameObject.SetActive(true);
            }

            goWatch.SetActive(Global.roomData.watcher.Count > 0);
            // Every watcher label is cleared and hidden before the current list is written, so
            // names of watchers who left do not linger.
            foreach (var label in labelWatch)
            {
                label.text = string.Empty;
                label.gameObject.SetActive(false);
            }
            for (int k = 0; k < Global.roomData.watcher.Count; k++)
            {
                // At most ten watcher names are listed; any later watchers are not shown.
                if (k == 10)
                {
                    break;
                }
                labelWatch[k].text = Global.roomData.member[Global.roomData.watcher[k]].name;
                labelWatch[k].gameObject.SetActive(true);
            }

            // Only the owner sees the start button, and it is enabled only once a participant is
            // seated.
            if (Global.roomData.isRoomOwner())
            {
                btnStart.gameObject.SetActive(true);
                btnStart.isEnabled = Global.roomData.participant != 0;
            }
            else
            {
                btnStart.gameObject.SetActive(false);
            }
        }

        private void recRoomJoin(int id, byte[] data)
        {
            BookMsg.RecRoomJoin msg = new BookMsg.RecRoomJoin(data);
            // A joining member goes to the participant seat or the watcher list by type; any other
            // type is only added to the member map.
            if(msg.member.memberType == (byte)BookMsg.RoomMemberType.participant)
            {
                Global.roomData.participant = msg.member.userID;
            }
            else if (msg.member.memberType == (byte)BookMsg.RoomMemberType.watcher)
            {
                Global.roomData.watcher.Add(msg.member.userID);
            }
            Global.roomData.member[msg.member.userID] = msg.member;
            refresh();
        }

        /// <summary>
        /// Only sends the request; the match starts when the server's begin message reaches
        /// recBeginMatch.
        /// </summary>
        private void clkStart(GameObject go)
        {
            BookMsg.ReqBeginMatch msg = new BookMsg.ReqBeginMatch();
            msg.userID = (uint)Global.userData.userID;
            msg.roomID = Global.roomData.roomID;
            NetManager.instance.sendMessage(msg, SEVER_TYPE.GAME_SERVER);
        }

        private void recBeginMatch(int id, byte[] data)
        {
            // Starts the match on each client that receives this message, using the current room
            // id and the PVP game type.
            Pvp11Panel.instance.begin(Global.roomData.roomID, RoomData.GameType.PVP, null, null, null);
        }

        private void clkBack(GameObject go)
        {
            // The owner disbands the whole room; anyone else asks to quit and names themselves as
            // the member who leaves.
            if(Global.roomData.isRoomOwner())
            {
                BookMsg.ReqDisbandRoom msg = new BookMsg.ReqDisbandRoom();
                msg.userID = (uint)Global.userData.userID;
                msg.roomID = Global.roomData.roomID;
                if(msg.roomID != Global.roomData.roomID)
                {
                    return;
                }
                NetManager.instance.sendMessage(msg, SEVER_TYPE.GAME_SERVER);
            }
            else
            {
                BookMsg.ReqQuitRoom req = new BookMsg.ReqQuitRoom();
                req.userID = (uint)Global.userData.userID;
                req.roomID = Global.roomData.roomID;
                req.action = (byte)BookMsg.ActionType.requestQuit;
                req.memberID = (uint)Global.userData.userID;
                NetManager.instance.sendMessage(req, SEVER_TYPE.GAME_SERVER);
            }
        }

        private void recQuitRoom(int id, byte[] data)
        {
            BookMsg.RecQuitRoom msg = new BookMsg.RecQuitRoom(data);
            // On a quit reply, the panel closes if the local user is the one leaving. If another
            // member left, the participant seat is freed or the id is removed from the watcher
            // list; that member's entry stays in the member map.
            if (msg.action == (byte)BookMsg.ActionType.quitResponse)
            {
                if (msg.memberID == Global.userData.userID)
                {
                    showPanel(false);
                    PvpFacePanel.instance.showPanel(true);
                }
                else
                {
                    if (Global.roomData.participant == msg.memberID)
                    {
                        Global.roomData.participant = 0;
                    }
                    else
                    {
                        Global.roomData.watcher.Remove(msg.memberID);
                    }
                    refresh();
                }
            }
            else if (msg.action == (byte)BookMsg.ActionType.kickOut)
            {
                // A kicked user sees a notice and returns to the face panel only after confirming
                // it.
                ConfirmPanel.instance.show("你被房主踢出了房间",
                    ConfirmTemplate.OK,
                    delegate
                    {
                        showPanel(false);
                        PvpFacePanel.instance.showPanel(true);
                    });
            }
        }

        private void recDisbandRoom(int id, byte[] data)
        {
            BookMsg.RecDisbandRoom msg = new BookMsg.RecDisbandRoom(data);
            // Disband messages for any other room are ignored.
            if(msg.roomID != Global.roomData.roomID)
            {
                return;
            }
            // The owner asked for the disband, so the owner leaves at once; everyone else first
            // has to confirm a notice.
            if (Global.roomData.isRoomOwner())
            {
                quitRoom();
            }
            else
            {
                ConfirmPanel.instance.show("房主离开了房间",
                    ConfirmTemplate.OK,
                    delegate
                    {
                        quitRoom();
                    });
            }
        }

        private void quitRoom()
        {
            // A PVP room closes this panel and the panel marked current, then returns to the face
            // panel; a game type other than PVP or SchoolPK does nothing here.
            if (Global.roomData.gameType == RoomData.GameType.PVP)
            {
                showPanel(false);
                Global.curPanel.SendMessage("showPanel", false);
                PvpFacePanel.instance.showPanel(true);
            }
            else if (Global.roomData.gameType == RoomData.GameType.SchoolPK)
            {
                // For SchoolPK, a pending onError callback replaces the default exit; it is
                // cleared after one call, so a later disband falls back to the main panel.
                if (Global.roomData.onError != null)
                {
                    Global.roomData.onError();
                    Global.roomData.onError = null;
                }
                else
                {
                    showPanel(false);
                    Global.curPanel.SendMessage("showPanel", false);
                    MainPanel.instance.showPanel(true);
                }
            }
        }
    }
}
