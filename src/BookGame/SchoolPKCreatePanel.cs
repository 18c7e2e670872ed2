/*
 * Teacher screen for creating a school PK match. Showing it sends ReqSchoolPKTeacherClass; reply
 * 13400 lists the classes and selects the first one automatically. Choosing a class, or flipping
 * the grade toggle while a class is chosen, clears the picked books and requests that class's book
 * list, which arrives as 13401. Each book row's toggle adds or removes its id in selBooks. Create
 * needs a class and at least one book, then sends type, grade or class id, books and the typed
 * time. Reply 13402's text is shown as it comes.
 */
using System.Collections.Generic;
using UnityEngine;
using BookMsg;

namespace BookGame
{
    /// <summary>
    /// 老师创建校内PK：选一个任教的班级（或其年级），从书单中选书，填开始时间后创建
    /// </summary>
    public class SchoolPKCreatePanel : MonoBehaviour
    {
        public static SchoolPKCreatePanel instance;

        GameObject window;
        public UIGrid gridClass;
        public GameObject prefabClass;
        public UIGrid gridBook;
        public GameObject prefabBook;
        public UIToggle toggleGrade;
        public UIInput inputTime;
        public GameObject btnCreate;
        public GameObject btnHall;
        public GameObject btnLogout;

        /// <summary>
        /// Replaced as a whole by each 13400 reply.
        /// </summary>
        List<SchoolPKTeacherClass> listClass = new List<SchoolPKTeacherClass>();
        /// <summary>
        /// Class passed to the last reqBookList; stays null until a class list with at least one
        /// class arrives.
        /// </summary>
        SchoolPKTeacherClass selClass;
        /// <summary>
        /// Cleared on every book-list request, so picks made for another class or mode do not carry
        /// over into a match.
        /// </summary>
        List<uint> selBooks = new List<uint>();

        void Awake()
        {
            instance = this;
            window = transform.Find("Window").gameObject;
        }

        void Start()
        {
            UIEventListener.Get(btnCreate).onClick = delegate
            {
                reqCreateMatch();
            };
            UIEventListener.Get(btnHall).onClick = delegate
            {
                SchoolPKHall.instance.showPanel(true, false);
            };
            UIEventListener.Get(btnLogout).onClick = delegate
            {
                LoginPanel.instance.reqLogout(null);
            };
            // Flipping the toggle requests the list again only once a class is selected; before
            // that it has no effect.
            EventDelegate.Add(toggleGrade.onChange, delegate
            {
                if (selClass != null)
                    reqBookList(selClass);
            });
            MessageManager.register(13400, recTeacherClass);
            MessageManager.register(13401, recBookList);
            MessageManager.register(13402, recCreateMatch);
        }

        public void showPanel(bool bShow)
        {
            if (bShow)
            {
                if (Global.curPanel != null)
                    Global.curPanel.SendMessage("showPanel", false);
                Global.curPanel = gameObject;
                Global.gameState = GameState.Normal;
                BgManager.instance.show(BgManager.BgTex.Main);
                ReqSchoolPKTeacherClass req = new ReqSchoolPKTeacherClass();
                req.userId = (uint)Global.userData.userID;
                NetManager.instance.sendMessage(req, SEVER_TYPE.GAME_SERVER);
            }
            window.SetActive(bShow);
        }

        void recTeacherClass(int id, byte[] data)
        {
            listClass = new RecSchoolPKTeacherClass(data).listClass;
            List<Transform> cells = Global.dynAddChild(gridClass, listClass.Count, prefabClass);
            for (int i = 0; i < listClass.Count; i++)
            {
                SchoolPKTeacherClass info = listClass[i];
                Global.setClass(cells[i].Find("Name").GetComponent<UILabel>(), info.gradeNo, info.classNo);
                UIEventListener.Get(cells[i].gameObject).onClick = delegate
                {
                    reqBookList(info);
                };
            }
            gridClass.repositionNow = true;
            // With no classes, nothing is selected, the book grid is left as it was, and Create is
            // refused.
            if (listClass.Count > 0)
                reqBookList(listClass[0]);
        }

        void reqBookList(SchoolPKTeacherClass info)
        {
            selClass = info;
            selBooks.Clear();
            ReqSchoolPKBookList req = new ReqSchoolPKBookList();
            req.gradeNo = info.gradeNo;
            // 1 for grade mode and 0 for class mode, the same rule reqCreateMatch uses; a toggle
            // change clears selBooks, so the picked books always match the current mode.
            req.type = (byte)(toggleGrade.value ? 1 : 0);
            req.classId = info.classId;
            NetManager.instance.sendMessage(req, SEVER_TYPE.GAME_SERVER);
        }

        void recBookList(int id, byte[] data)
        {
            List<SchoolPKBookInfo> books = new RecSchoolPKBookList(data).listBooks;
            List<Transform> cells = Global.dynAddChild(gridBook, books.Count, prefabBook);
            for (int i = 0; i < books.Count; i++)
            {
                SchoolPKBookInfo book = books[i];
                cells[i].Find("Name").GetComponent<UILabel>().text = book.bookName;
                cells[i].Find("PassRate").GetComponent<UILabel>().text = book.passRate + "%";
                UIToggle toggle = cells[i].GetComponent<UIToggle>();
                // Unchecks the row without notifying, then drops earlier handlers so the row
                // carries only the handler for this book.
                toggle.Set(false, false);
                toggle.onChange.Clear();
                EventDelegate.Add(toggle.onChange, delegate
                {
                    // Checking adds the id and unchecking removes one copy, so selBooks mirrors
                    // the checked rows.
                    if (toggle.value)
                        selBooks.Add(book.bookID);
                    else
                        selBooks.Remove(book.bookID);
                });
            }
            gridBook.repositionNow = true;
        }

        /// <summary>
        /// 年级赛用年级ID，班级赛用班级ID；时间为 yyyyMMddHHmmss
        /// </summary>
        void reqCreateMatch()
        {
            if (selClass == null || selBooks.Count == 0)
            {
                ConfirmPanel.instance.show("请选择班级和书目", 1);
                return;
            }
            ReqSchoolPKCreateMatch req = new ReqSchoolPKCreateMatch();
            req.type = (byte)(toggleGrade.value ? 1 : 0);
            // Grade mode sends the class's gradeId, and class mode sends its classId.
            req.gradeclassId = toggleGrade.value ? selClass.gradeId : selClass.classId;
            req.listBooks.AddRange(selBooks);
            // The time text is sent as typed; nothing here checks its format.
            req.time = inputTime.value;
            NetManager.instance.sendMessage(req, SEVER_TYPE.GAME_SERVER);
        }

        void recCreateMatch(int id, byte[] data)
        {
            RecSchoolPKCreateMatch msg = new RecSchoolPKCreateMatch(data);
            // The reply's message text is shown for success and failure alike.
            ConfirmPanel.instance.show(msg.msg, 1);
        }
    }
}
