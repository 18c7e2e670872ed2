/*
 * Downloads the book library and lays it out as shelves, then opens a chosen book's chapters.
 * reqBook starts a coroutine that fetches books.xml from Global.bookUrl, parses every table node
 * into a BookInfo and replaces library; refresh then splits the list by recommend value (2, then
 * 1, then all others) and fills shelf cells so that a new group always starts a new shelf.
 * showBookDesc fills the description window and stores descBookID, which the Read button passes to
 * ChapterPanel.open. ReadTaskPanel reads the same library through instance.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace BookGame
{
    /// <summary>
    /// 书架：书库列表来自书籍服务器的 books.xml，按推荐分组（recommend 2 校长推荐、1 老师推荐、其他）摆上书架，
    /// 点书显示简介，从简介进入章节
    /// </summary>
    public class BooksPanel : MonoBehaviour
    {
        public static BooksPanel instance;

        /// <summary>
        /// Child named "Window", found in Awake; showPanel toggles it, and loadLibrary checks
        /// whether it is active to decide whether to redraw at once.
        /// </summary>
        GameObject window;
        public UIGrid gridShelf;
        public GameObject prefabShelf;
        public GameObject btnBack;
        public GameObject windowDesc;
        public UILabel labelDescName;
        public UILabel labelDescAuthor;
        public UILabel labelDesc;
        public UITexture textureDescCover;
        public GameObject btnRead;
        public GameObject btnDescClose;
        public Texture texCover;

        /// <summary>
        /// Emptied and refilled in place by loadLibrary, so readers holding this list see the new
        /// contents; it stays empty until the first successful download.
        /// </summary>
        public List<BookMsg.BookInfo> library = new List<BookMsg.BookInfo>();
        /// <summary>
        /// Set only after getBookData finds the book, so the Read button always opens the book last
        /// shown in the description window.
        /// </summary>
        int descBookID;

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
            UIEventListener.Get(btnDescClose).onClick = delegate
            {
                windowDesc.SetActive(false);
            };
            UIEventListener.Get(btnRead).onClick = delegate
            {
                windowDesc.SetActive(false);
                ChapterPanel.instance.open(descBookID);
            };
        }

        /// <summary>
        /// On show, the panel named by Global.curPanel is told to hide through SendMessage before
        /// this one takes its place; on hide, the description window is closed as well so it is not
        /// left open. refresh runs after the window is made active, on every show.
        /// </summary>
        public void showPanel(bool bShow)
        {
            if (bShow)
            {
                if (Global.curPanel != null)
                    Global.curPanel.SendMessage("showPanel", false);
                Global.curPanel = gameObject;
                BgManager.instance.show(BgManager.BgTex.Book);
                SoundManager.instance.playBgm(name);
            }
            else
            {
                windowDesc.SetActive(false);
            }
            window.SetActive(bShow);
            if (bShow)
                refresh();
        }

        public void open()
        {
            showPanel(true);
        }

        /// <summary>
        /// 取书库列表
        /// </summary>
        public void reqBook()
        {
            StartCoroutine(loadLibrary());
        }

        IEnumerator loadLibrary()
        {
            WWW www = new WWW(Global.bookUrl + "books.xml");
            yield return www;
            // On a network error only a warning is logged and the previous library is kept.
            if (www.error != null)
            {
                DebugManager.instance.addWarning("book list: " + www.error);
                yield break;
            }
            XmlDocument xml = new XmlDocument();
            // A null resolver stops XmlDocument from fetching external resources referenced by the
            // downloaded text.
            xml.XmlResolver = null;
            xml.LoadXml(www.text);
            // Cleared only after LoadXml has parsed the text, so text that is not XML leaves the
            // previous list in place.
            library.Clear();
            foreach (XmlNode table in xml.SelectSingleNode("database").SelectNodes("table"))
            {
                BookMsg.BookInfo info = new BookMsg.BookInfo();
                // Each table needs id, bookname, hot, recommend and updatetime children; a missing
                // node, or a number outside the uint or byte range, throws.
                info.bookID = uint.Parse(table.SelectSingleNode("id").InnerText);
                info.bookName = table.SelectSingleNode("bookname").InnerText;
                info.hot = byte.Parse(table.SelectSingleNode("hot").InnerText);
                info.recommend = byte.Parse(table.SelectSingleNode("recommend").InnerText);
                info.updateTime = table.SelectSingleNode("updatetime").InnerText;
                library.Add(info);
            }
            // When the panel is hidden, the redraw waits until showPanel(true) calls refresh.
            if (window.activeSelf)
                refresh();
        }

        /// <summary>
        /// 每组书从新的一层书架开始，组的第一层显示推荐标签
        /// </summary>
        void refresh()
        {
            // shelves and tags are parallel: entry k holds the books of shelf k and the label code
            // of that shelf.
            List<List<BookMsg.BookInfo>> shelves = new List<List<BookMsg.BookInfo>>();
            List<int> tags = new List<int>();
            // Books per shelf equals the number of book slots on the shelf prefab.
            int perShelf = prefabShelf.GetComponent<BookshelfCell>().bookCells.Length;
            foreach (int recommend in new int[] { 2, 1, 0 })
            {
                // Values above 2 fall into the same group as 0, so each book lands in exactly one
                // group; for example recommend 5 is shelved with recommend 0.
                List<BookMsg.BookInfo> group = library.FindAll(b => (b.recommend > 2 ? 0 : b.recommend) == recommend);
                // Splits a group into runs of perShelf; with 4 slots and 10 books the ranges are
                // (0,4), (4,4) and (8,2), giving three shelves. An empty group adds no shelf.
                for (int i = 0; i < group.Count; i += perShelf)
                {
                    shelves.Add(group.GetRange(i, Mathf.Min(perShelf, group.Count - i)));
                    // Only the first shelf of a group gets a label: code 1 for the recommend-2
                    // group, 2 for the recommend-1 group, and 0 (no label) for every other shelf.
                    tags.Add(i > 0 ? 0 : recommend == 2 ? 1 : recommend == 1 ? 2 : 0);
                }
            }
            // The loop indexes one cell per shelf, so the returned list must hold at least
            // shelves.Count cells.
            List<Transform> cells = Global.dynAddChild(gridShelf, shelves.Count, prefabShelf);
            for (int i = 0; i < shelves.Count; i++)
            {
                BookshelfCell shelf = cells[i].GetComponent<BookshelfCell>();
                shelf.setTag(tags[i]);
                // Slots past the shelf's books are cleared; a 2-book shelf with 4 slots clears
                // slots 2 and 3.
                for (int j = 0; j < shelf.bookCells.Length; j++)
                {
                    if (j < shelves[i].Count)
                        shelf.bookCells[j].setBook(shelves[i][j]);
                    else
                        shelf.bookCells[j].clear();
                }
            }
            gridShelf.repositionNow = true;
        }

        /// <summary>
        /// An unknown bookID returns with the window closed and descBookID unchanged.
        /// </summary>
        public void showBookDesc(int bookID, Texture cover)
        {
            BookData book = DataManager.instance.getBookData(bookID);
            if (book == null)
                return;
            descBookID = bookID;
            labelDescName.text = book.bookName;
            labelDescAuthor.text = book.author;
            labelDesc.text = book.desc;
            textureDescCover.mainTexture = cover;
            windowDesc.SetActive(true);
        }
    }
}
