/*
 * A user profile window. reqUserInfo sends a request and opens the window at once; the reply,
 * through the handler registered in Start, fills the labels and up to three book cells and resets
 * the avatar shown by ChildMgr. When the window hides, it either restores RankPanelSC's strongest
 * child if that window is active, or hides ChildMgr.
 */
using System.Collections.Generic;
using UnityEngine;
namespace BookGame
{
    public class UsrInfoPanel : MonoBehaviour
    {
        public static UsrInfoPanel instance;
        private GameObject window;

        public GameObject hintWin;

        public GameObject btnBack;
        public GameObject btnHelp;
        public GameObject btnCloseHintWin;

        public UILabel labelName;
        public UILabel labelGrade;
        public UILabel labelTitle;
        public UILabel labelPassedBookNum;
        public UILabel labelRecentlyPassedBook;
        public UILabel labelStar;

        public Transform childPoint;

        /// <summary>
        /// Must hold at least three cells, since showBook touches indices 0 to 2.
        /// </summary>
        public List<UsrInfoBookCell> bookCellList;


        private BookMsg.RecStuInfo stuInfo;
        private void Awake()
        {
            instance = this;
            window = transform.Find("Window").gameObject;

        }

        private void Start()
        {
            UIEventListener.Get(btnBack).onClick = (GameObject go) => { clkBack(); };
            UIEventListener.Get(btnHelp).onClick = (GameObject go) => { clkHelp(true); };
            UIEventListener.Get(btnCloseHintWin).onClick = (GameObject go) => { clkHelp(false); };

            MessageManager.register(22151, new MessageHandle(recStuInfo));
        }

        /// <summary>
        /// Closing decides who keeps the avatar display: the rank window, if it is still open, or
        /// nobody.
        /// </summary>
        private void show(bool bShow)
        {
            window.SetActive(bShow);
            if (bShow)
            {

            }
            else
            {
                if (RankPanelSC.instance.window.activeInHierarchy)
                {
                    RankPanelSC.instance.SetStrongestChild();
                }
                else
                {
                    ChildMgr.instance.hide();
                }
            }
        }

        /// <summary>
        /// Unlike clkBack, this also closes the help hint window.
        /// </summary>
        public void hide()
        {
            show(false);
            hintWin.SetActive(false);
        }

        private void setStuInfo()
        {
            labelName.text = stuInfo.name;
            labelGrade.text = Global.getClass((int)stuInfo.gradeNo, (int)stuInfo.classNo);
            labelStar.text = stuInfo.star + "";
            TitleData titleData = DataManager.instance.getTitleData((int)stuInfo.star);
            labelTitle.text = titleData.name;
            labelPassedBookNum.text = stuInfo.bookCount + "本";

            // Entries with bookID 0 are dropped from a copy while the original list is looped
            // over. For example, ids [5, 0, 7] become [5, 7] and the count label reads 2.
            List<BookMsg.BookLastInfo> listBook = new List<BookMsg.BookLastInfo>();

            listBook.AddRange(stuInfo.listBook);
            foreach (BookMsg.BookLastInfo item in stuInfo.listBook)
            {
                if (item.bookID == 0)
                {
                    listBook.Remove(item);
                }
            }
            labelRecentlyPassedBook.text = listBook.Count + "本";
            showBook(listBook);
        }

        /// <summary>
        /// Walks the list from its last entry backwards into cells 0, 1 and 2. With five entries
        /// the cells get entries 5, 4 and 3. With one entry, cell 0 is filled and cells 1 and 2 are
        /// hidden.
        /// </summary>
        private void showBook(List<BookMsg.BookLastInfo> bookDataList)
        {
            int m = 0;
            for (int i = bookDataList.Count; i > 0; i--)
            {
                bookCellList[m].gameObject.SetActive(true);
                // The callback passed to setBook does nothing.
                bookCellList[m].setBook((int)bookDataList[i - 1].bookID, bookDataList[i - 1].bookName, (BookMsg.BookInfo book) => { });
                m++;
                if (m >= 3)
                    break;
            }
            for (int i = m; i < 3; i++)//把剩下的设置为不可见
            {
                bookCellList[i].gameObject.SetActive(false);
            }
        }

        private void clkBack()
        {
            show(false);
        }

        private void clkHelp(bool bShow)
        {
            hintWin.SetActive(bShow);
        }

        public void reqUserInfo(uint userID)
        {
            BookMsg.ReqStuInfo data = new BookMsg.ReqStuInfo();
            data.userID = userID;
            NetManager.instance.sendMessage(data, SEVER_TYPE.GAME_SERVER);
            // The window opens before the reply arrives, so it shows the previous user's data
            // until recStuInfo runs.
            show(true);
        }

        private void recStuInfo(int id, byte[] buff)
        {
            stuInfo = new BookMsg.RecStuInfo(buff);
            setStuInfo();
            // The avatar is rebuilt from the reply's sex, clothing and pet values before being
            // shown.
            ChildMgr.instance.reset((int)stuInfo.sex, (int)stuInfo.clothing, (int)stuInfo.pet);
            ChildMgr.instance.show("UserInfoPanel", null);
        }
    }
}
