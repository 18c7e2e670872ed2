/*
 * Shows the PVP ranking of the user's school and grade, ten rows per page. open remembers the
 * panel to return to, sets the title, shows the window and sends ReqPvpRank. Reply 11002 is used
 * only while the window is active: it stores the list and the self-rank text, then calls refresh.
 * refresh clamps page and fills that slice. Paging redraws from the stored list without a new
 * request. RankPanel1 and RankPanelSC reuse all of this; they set their own static instance, and
 * RankPanelSC also places the top player's child model.
 */
using System.Collections.Generic;
using UnityEngine;
using BookMsg;

namespace BookGame
{
    /// <summary>
    /// 排行榜：本校本年级的 PVP 积分排行，每页 10 名，显示自己的名次；返回打开它的界面。
    /// RankPanel1（改版学校）与 RankPanelSC（体验学校）是同一排行榜的另两套界面。
    /// </summary>
    public class RankPanel : MonoBehaviour
    {
        public static RankPanel instance;

        public GameObject window;
        public UILabel labelTitle;
        public UIGrid gridRank;
        public GameObject prefabRank;
        public UILabel labelSelf;
        public GameObject btnBack;
        public GameObject btnLastPage;
        public GameObject btnNextPage;
        /// <summary>
        /// Kept across opens; refresh clamps it into range, so a stale page number is corrected on
        /// the next draw.
        /// </summary>
        public int page = 1;

        protected List<PlayerInfo> listRank = new List<PlayerInfo>();
        /// <summary>
        /// Back sends showPanel(true) to this object, so open must run before Back is clicked.
        /// </summary>
        GameObject from;
        const int pageSize = 10;

        /// <summary>
        /// Virtual so each subclass sets its own static field; because the subclasses hide instance
        /// with new, RankPanel.instance is set only by a plain RankPanel.
        /// </summary>
        protected virtual void setInstance()
        {
            instance = this;
        }

        void Awake()
        {
            setInstance();
        }

        void Start()
        {
            UIEventListener.Get(btnBack).onClick = delegate
            {
                from.SendMessage("showPanel", true);
            };
            UIEventListener.Get(btnLastPage).onClick = delegate
            {
                page--;
                refresh();
            };
            UIEventListener.Get(btnNextPage).onClick = delegate
            {
                page++;
                refresh();
            };
            // Every rank panel registers for 11002; the window check in recRank lets only the ones
            // with an active window use a reply.
            MessageManager.register(11002, recRank);
        }

        public void showPanel(bool bShow)
        {
            if (bShow)
            {
                if (Global.curPanel != null)
                    Global.curPanel.SendMessage("showPanel", false);
                Global.curPanel = gameObject;
            }
            window.SetActive(bShow);
        }

        public void open(GameObject fromPanel, int bookID)
        {
            from = fromPanel;
            // A bookID of 0 or less, or an unknown book, shows the school name; otherwise the book
            // name in 《》. The request itself carries no book id.
            BookData book = bookID > 0 ? DataManager.instance.getBookData(bookID) : null;
            labelTitle.text = book == null ? Global.userData.schoolName : "《" + book.bookName + "》";
            showPanel(true);
            ReqPvpRank req = new ReqPvpRank();
            req.userID = (uint)Global.userData.userID;
            req.schoolID = (uint)Global.userData.schoolID;
            req.gradeID = (uint)Global.userData.gradeID;
            NetManager.instance.sendMessage(req, SEVER_TYPE.GAME_SERVER);
        }

        void recRank(int id, byte[] data)
        {
            if (!window.activeSelf)
                return;
            RecPvpRank msg = new RecPvpRank(data);
            listRank = msg.listPvpRank;
            // A pvpRank of 0 or below shows the not-ranked text; otherwise the rank followed by
            // the score.
            labelSelf.text = msg.selfRank.pvpRank > 0 ? "第" + msg.selfRank.pvpRank + "名 " + msg.selfRank.pvpScore : "未上榜";
            refresh();
        }

        protected virtual void refresh()
        {
            // Ceiling division with at least one page: 25 entries give (25 + 9) / 10 = 3 pages,
            // and 0 entries give 1 page.
            int pages = Mathf.Max(1, (listRank.Count + pageSize - 1) / pageSize);
            page = Mathf.Clamp(page, 1, pages);
            int first = (page - 1) * pageSize;
            // Page 3 of 25 entries starts at 20 with min(10, 5) = 5 rows; an empty list gives 0
            // rows.
            int count = Mathf.Min(pageSize, listRank.Count - first);
            List<Transform> cells = Global.dynAddChild(gridRank, count, prefabRank);
            for (int i = 0; i < count; i++)
            {
                PlayerInfo info = listRank[first + i];
                cells[i].Find("Rank").GetComponent<UILabel>().text = info.pvpRank.ToString();
                cells[i].Find("Name").GetComponent<UILabel>().text = info.name;
                Global.setClass(cells[i].Find("Class").GetComponent<UILabel>(), info.gradeNo, info.classNo);
                cells[i].Find("Score").GetComponent<UILabel>().text = info.pvpScore.ToString();
                Global.setHead(cells[i].Find("Head").GetComponent<UISprite>(), info.clothID, info.sex);
                // Copied per row so each click asks for that row's player.
                uint userID = info.userID;
                UIEventListener.Get(cells[i].gameObject).onClick = delegate
                {
                    UsrInfoPanel.instance.reqUserInfo(userID);
                };
            }
            // The page buttons hide at the ends, so page never has to go outside 1 to pages from a
            // click.
            btnLastPage.SetActive(page > 1);
            btnNextPage.SetActive(page < pages);
            gridRank.repositionNow = true;
        }
    }

    public class RankPanel1 : RankPanel
    {
        public static new RankPanel1 instance;

        protected override void setInstance()
        {
            instance = this;
        }
    }

    public class RankPanelSC : RankPanel
    {
        public static new RankPanelSC instance;
        public Transform childPoint;

        protected override void setInstance()
        {
            instance = this;
        }

        /// <summary>
        /// The top-player model is placed again after every redraw, page changes included.
        /// </summary>
        protected override void refresh()
        {
            base.refresh();
            SetStrongestChild();
        }

        /// <summary>
        /// 第一名的孩子形象站在榜旁
        /// </summary>
        public void SetStrongestChild()
        {
            // With an empty list the model is left as it was.
            if (listRank.Count == 0)
                return;
            ChildMgr.instance.reset(listRank[0].sex, (int)listRank[0].clothID, 0);
            ChildMgr.instance.show(name, childPoint);
        }
    }
}
