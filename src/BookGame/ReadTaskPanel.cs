/*
 * Builds the reading-task list from BooksPanel.instance.library. Every book with recommend above 0
 * gets a cell with its name and local star count, 0 when the book is not stored. This includes
 * values above 2, which BooksPanel shelves with the unrecommended books. A click sets isTask and
 * opens ChapterPanel with the arguments 0 and 1, at once when the book is stored, otherwise after
 * BookManager finishes the download. open also clears the new-task flag and the red point on
 * MainPanel's read-task button.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BookGame
{
    /// <summary>
    /// 阅读任务：书库中推荐给本年级的书（校长推荐、老师推荐），每本显示已得星数；
    /// 从这里进入的章节，结算后刷新任务
    /// </summary>
    public class ReadTaskPanel : MonoBehaviour
    {
        public static ReadTaskPanel instance;

        GameObject window;
        public UIGrid gridTask;
        public GameObject prefabTask;
        public GameObject btnBack;
        /// <summary>
        /// Set true on every task click; nothing here sets it back to false.
        /// </summary>
        public bool isTask;

        void Awake()
        {
            instance = this;
            window = transform.Find("Window").gameObject;
        }

        void Start()
        {
            UIEventListener.Get(btnBack).onClick = delegate
            {
                MainPanel.instance.showPanel(true);
            };
        }

        public void showPanel(bool bShow)
        {
            if (bShow)
            {
                if (Global.curPanel != null)
                    Global.curPanel.SendMessage("showPanel", false);
                Global.curPanel = gameObject;
                BgManager.instance.show(BgManager.BgTex.Book);
            }
            window.SetActive(bShow);
        }

        public void open()
        {
            showPanel(true);
            Global.userData.haveNewTask = 0;
            MainPanel.instance.btnReadTask.transform.Find("RedPoint").gameObject.SetActive(false);
            reqReadTask();
        }

        /// <summary>
        /// 刷新任务列表与各书的星数
        /// </summary>
        public void reqReadTask()
        {
            // Depends on BooksPanel having loaded its library; an empty library gives an empty
            // list.
            List<BookMsg.BookInfo> tasks = BooksPanel.instance.library.FindAll(b => b.recommend > 0);
            List<Transform> cells = Global.dynAddChild(gridTask, tasks.Count, prefabTask);
            for (int i = 0; i < tasks.Count; i++)
            {
                // Declared inside the loop, so each click handler keeps its own book.
                BookMsg.BookInfo info = tasks[i];
                BookData book = DataManager.instance.getBookData((int)info.bookID);
                cells[i].Find("Name").GetComponent<UILabel>().text = info.bookName;
                cells[i].Find("Star").GetComponent<UILabel>().text = book == null ? "0" : book.getStar().ToString();
                UIEventListener.Get(cells[i].gameObject).onClick = delegate
                {
                    isTask = true;
                    // Checked again at click time, since the book may have been stored after the
                    // list was drawn.
                    if (DataManager.instance.getBookData((int)info.bookID) == null)
                    {
                        // The library's updateTime goes to the download, and the callback opens
                        // the chapters with the same arguments as the direct path.
                        BookManager.instance.downloadBook((int)info.bookID, info.updateTime, () => ChapterPanel.instance.open((int)info.bookID, 0, 1));
                        return;
                    }
                    ChapterPanel.instance.open((int)info.bookID, 0, 1);
                };
            }
            gridTask.repositionNow = true;
        }
    }
}
