/*
 * Opens a book's chapter list, lets the player page through it and starts a chapter's quiz, all
 * driven by server replies. `open` checks a per-school restriction, loads the local `BookData` and
 * sends a chapter-info request; the panel is only shown once `recChapterInfo` has copied stars,
 * cooldowns and states into that data. `refreshChapter` lays out ten chapters per page over two
 * cells and restarts the `refreshTime` coroutine, which counts cooldowns down. `enterGame` sends
 * an answer-begin request unless the chapter is cooling down, and `recAnswerBegin` hands the book
 * and chapter to `AnswerPanel`. `open` must run before `showPanel(true)`, because every later step
 * reads `bookData`.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace BookGame
{
    public class ChapterPanel : MonoBehaviour
    {
        /// <summary>
        /// Set in `Awake`, so other panels reach the most recently awakened `ChapterPanel` through
        /// it.
        /// </summary>
        public static ChapterPanel instance;

        GameObject window;

        public UIGrid gridChapter;
        public UILabel labelBookName;
        public UILabel labelChapterName;
        public UILabel labelStar;
        public UILabel labelChapterStar;
        public GameObject btnAccount;
        public GameObject btnBack;
        public GameObject btnHint;
        public GameObject hintWindow;
        public GameObject hintOk;
        public GameObject btnLastPage;
        public GameObject btnNextPage;
        public UILabel labelAnnounce;

        BookData bookData;
        ChapterData chapterData;
        int showChapterID;

        /// <summary>
        /// Holds the grid's `ChapterCell` components, inactive ones included, and each cell draws
        /// five chapters. `refreshChapter` indexes [0] and [1], so the grid needs at least two
        /// cells.
        /// </summary>
        ChapterCell[] chapterCell;
        /// <summary>
        /// One-based page number: page n shows list indexes (n-1)*10 through n*10-1.
        /// </summary>
        int page = 1;

        //进入章节类型：0表示正常书本阅读，1表示年级阅读
        public int openType = 0;

        void Awake()
        {
            instance = this;
            window = transform.Find("Window").gameObject;
            // Collected once here, and reused on every page redraw and every countdown tick.
            chapterCell = gridChapter.GetComponentsInChildren<ChapterCell>(true);
        }

        void Start()
        {

            UIEventListener.Get(btnAccount).onClick = go =>
            {
                AccountPanel.instance.showPanel(true);
            };

            UIEventListener.Get(btnBack).onClick = delegate(GameObject go) { clkBack(); };
            UIEventListener.Get(btnHint).onClick = delegate(GameObject go) { showHint(true); };
            UIEventListener.Get(hintOk).onClick = delegate(GameObject go) { showHint(false); };
            UIEventListener.Get(btnLastPage).onClick = delegate(GameObject go) { clkLastPage(); };
            UIEventListener.Get(btnNextPage).onClick = delegate(GameObject go) { clkNextPage(); };


            // Replies are routed by message id to the two handlers, which parse the payload as
            // `RecChapterInfo` and `RecAnswerBegin`.
            MessageManager.register(22210, recChapterInfo);
            MessageManager.register(22220, recAnswerBegin);
        }

        /// <summary>
        /// Showing the panel always resets to the first page and redraws it. Hiding it also closes
        /// the account panel and stops the cooldown coroutine.
        /// </summary>
        public void showPanel(bool bShow)
        {
            window.SetActive(bShow);

            if (bShow)
            {
                // Recorded so that a later `recChapterInfo` can tell whichever panel is current to
                // hide itself.
                Global.curPanel = gameObject;
                BgManager.instance.show(BgManager.BgTex.Book);

                page = 1;
                refreshChapter();
            }
            else
            {
                AccountPanel.instance.showPanel(false);
                StopCoroutine("refreshTime");
            }
        }

        /// <summary>
        /// When the user's school is in `chgPanelSchList`, a book opens only if its library entry
        /// has `hot == 1`. A book missing from the library counts as closed. Nothing is shown here:
        /// the panel appears when the reply arrives. A `chapterID` above zero asks the reply
        /// handler to enter that chapter directly.
        /// </summary>
        public void open(int bookID, int chapterID = 0, int type = 0)
        {
            if (Global.chgPanelSchList.Contains(Global.userData.schoolID))
            {
                bool isFrees = false;
                foreach (BookMsg.BookInfo info in BooksPanel.instance.library)
                {
                    if (info.bookID == bookID)
                    {
                        isFrees = (info.hot == 1);
                        break;
                    }
                }

                if (!isFrees)
                {
                    ConfirmPanel.instance.show("本书暂不开放评测，如有需求请联系工作人员", false, 5);
                    return;
                }
            }


            bookData = DataManager.instance.getBookData(bookID);
            openType = type;
            showChapterID = chapterID;

            labelBookName.text = bookData.bookName;

            page = 1;
            // Clears the previous book's star total until `refreshChapter` writes the new one.
            labelChapterStar.text = string.Empty;

            //向服务器请求章节信息
            BookMsg.ReqChapterInfo req = new BookMsg.ReqChapterInfo();
            req.userID = (uint)Global.userData.userID;
            req.bookID = (uint)(bookData.bookID);


            NetManager.instance.sendMessage(req, SEVER_TYPE.GAME_SERVER);
        }

        /// <summary>
        /// Expects the reply to list chapters in the same order and number as
        /// `bookData.chapterData`. A count mismatch is caught on the first pass, before any chapter
        /// is written, so the local data stays unchanged.
        /// </summary>
        void recChapterInfo(int id, byte[] data)
        {
            var msg = new BookMsg.RecChapterInfo(data);

            for (int i = 0; i < msg.listChapter.Count; i++)
            {
                var chapterInfo = msg.listChapter[i];
                if (bookData.chapterData.Count != msg.listChapter.Count)
                {
                    DebugManager.instance.addError("book chapter count error: " + bookData.bookID + " " + bookData.bookName, true);
                    break;
                }

                var chapter = bookData.chapterData[i];
                chapter.star = chapterInfo.star;
                chapter.cd = (int)chapterInfo.cd;
                chapter.state = chapterInfo.state;

                //将前面是否为完成状态，来决定该关卡是否为锁定
                if (i > 0)
                {
                    // A chapter is locked while the one before it has no stars; the first chapter
                    // keeps its own flag. Example: stars [3,0,2] lock the third chapter here, but
                    // `refreshChapter` unlocks it again because it has stars of its own.
                    chapter.isLock = bookData.chapterData[i - 1].star == 0;

                }
            }

            // A requested chapter is entered without showing the list. `showChapterID` is cleared
            // so the next reply shows the list normally.
            if (showChapterID > 0)
            {
                foreach (ChapterData chapter in bookData.chapterData)
                {
                    if (chapter.chapterID == showChapterID)
                    {
                        enterGame(chapter);
                        showChapterID = 0;
                    }
                }
            }
            else
            {
                // Hides the panel that was current before this one; `showPanel(true)` then makes
                // this panel current.
                Global.curPanel.SendMessage("showPanel", false);

                showPanel(true);
            }
        }

        /// <summary>
        /// Both cells are reset, then list positions 0-4 go to cell 0 and 5-9 to cell 1, each with
        /// its one-based chapter number. Example: page 2, i=7 gives index 17, which goes to cell 1,
        /// slot 2, labelled 18.
        /// </summary>
        void refreshChapter()
        {
            labelStar.text = Global.userData.star.ToString();

            chapterCell[0].reset();
            chapterCell[1].reset();

            for (int i = 0; i < 10; i++)
            {
                int index = (page - 1) * 10 + i;
                if (index >= bookData.chapterData.Count)
                {
                    break;
                }

                // Any chapter that already has stars is unlocked, whatever the chapter before it
                // scored.
                if (index > 0 && bookData.chapterData[index].star > 0)
                {
                    bookData.chapterData[index].isLock = false;
                }

                var chapterCellTex = chapterCell[i < 5 ? 0 : 1];
                chapterCellTex.setChapterData(i < 5 ? i : i - 5, bookData.chapterData[index], index + 1);
            }

            btnLastPage.SetActive(page > 1);
            // The next-page button shows only while chapters remain: with 25 chapters, page 2
            // shows it (20<25) and page 3 hides it (30≥25).
            btnNextPage.SetActive(page * 10 < bookData.chapterData.Count);

            // The denominator allows three stars per chapter: 12 chapters give "x/36".
            labelChapterStar.text = bookData.getStar() + "/" + (bookData.chapterData.Count * 3);

            // Started by string name so StopCoroutine("refreshTime") can stop it; the copy an
            // earlier page started is stopped first, so one copy counts down.
            StopCoroutine("refreshTime");
            StartCoroutine("refreshTime");
        }

        void clkLastPage()
        {
            // No bounds check is done here; these handlers rely on `refreshChapter` hiding the
            // buttons at the first and last page.
            page--;
            refreshChapter();
        }

        void clkNextPage()
        {
            page++;
            refreshChapter();
        }

        /// <summary>
        /// Redraws both cells, waits one second, then decrements every positive cooldown in the
        /// whole book, not just the visible page. It repeats until stopped by name.
        /// </summary>
        IEnumerator refreshTime()
        {
            while (true)
            {
                chapterCell[0].refresh();
                chapterCell[1].refresh();

                yield return new WaitForSeconds(1);


                foreach (ChapterData data in bookData.chapterData)
                {
                    if (data.cd > 0)
                    {
                        data.cd--;
                    }
                }
            }
        }

        /// <summary>
        /// Walks backwards from the chapter before `chapterID`, treating ids as one-based list
        /// positions. Example: id 5 checks list indexes 3, 2, 1 and 0, and enters the first that is
        /// unlocked with no cooldown. With id 1 or below, or no match, it shows the message.
        /// </summary>
        public void enterNearestChapter(int chapterID)
        {
            int id = chapterID;
            while (id > 1)
            {
                id--;
                var chapter = bookData.chapterData[id - 1];
                if (!chapter.isLock && chapter.cd == 0)
                {
                    enterGame(chapter);
                    return;
                }
            }

            ConfirmPanel.instance.show("没有可闯关的关卡", 1);
        }

        public void enterGame(ChapterData data)
        {
            // Stored before the request so that `recAnswerBegin` can put this chapter into
            // `Global.gameData`.
            chapterData = data;

            if (chapterData.cd > 0)
            {
                // The wait dialog takes the place of the request, so no message goes to the server
                // while the cooldown runs.
                ConfirmPanel2.instance.show(string.Empty, "请在" + Global.getTimeStr(chapterData.cd) + "后继续挑战该关卡。", false, 5, 2);
            }
            else
            {
                BookMsg.ReqAnswerBegin req = new BookMsg.ReqAnswerBegin();
                req.userID = (uint)Global.userData.userID;
                req.bookID = (uint)bookData.bookID;
                req.chapterID = (uint)chapterData.chapterID;

                NetManager.instance.sendMessage(req, SEVER_TYPE.GAME_SERVER);
            }

        }

        void recAnswerBegin(int id, byte[] data)
        {
            var msg = new BookMsg.RecAnswerBegin(data);

            // Game data is filled only while the chapter window is visible, but
            // `AnswerPanel.begin` runs on every successful reply.
            if (msg.result == 1)
            {
                if (window.activeInHierarchy)
                {
                    //判断是否在章节面板;如是，则切换到答题面板
                    Global.gameData.gameType = 0;
                    Global.gameData.book = bookData;
                    Global.gameData.chapter = chapterData;
                    Global.gameData.answerCount = 10;

                    showPanel(false);
                }

                //开始答题计时
                AnswerPanel.instance.begin(1, AnswerPanel.instance.startGame);

            }
            else
            {
                // On failure the reply's own cooldown, not the local one, fills the wait text.
                ConfirmPanel2.instance.show(string.Empty, "请在" + Global.getTimeStr((int)msg.cd) + "后继续挑战该关卡。", false, 5, 2);
            }
        }

        void clkBack()
        {
            showPanel(false);

            // `openType` is set by `open`; type 0 goes back to the book list, or to the main panel
            // if the library is empty.
            if (0 == openType)//书本目录界面 进来的
            {
                //回到原来界面
                if (BooksPanel.instance.library.Count == 0)
                {
                    MainPanel.instance.showPanel(true);
                }
                else
                {
                    BooksPanel.instance.showPanel(true);
                }
            }
            else //年级目录界面进来的 openType == 1
            {
                //回到原来年级一起页面
                ReadTaskPanel.instance.open();
            }

        }

        void showHint(bool bShow)
        {
            hintWindow.SetActive(bShow);
        }
    }
}
