/*
 * Drives one row of the match list: start time, class or grade, player count, status text, a
 * countdown and the enter, sign-up, cancel and book buttons. setData fills the row from a
 * SchoolPKMatchInfo kept in match, which every click handler and the repeating countdown read
 * afterwards, so setData must run before any of them. Before entering, signing up or listing
 * books, the row compares each match book with local data and the library, downloads missing or
 * outdated ones through BookManager, and only then calls into SchoolPKHallPanel.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System;
using BookMsg;
using QRCode;

namespace BookGame {
    public class SchoolPKHallCell : MonoBehaviour {
        private UILabel labelTime;
        private UILabel labelClass;
        private UILabel labelCount;
        private UILabel labelState;
        private GameObject btnEnter;
        private UILabel labelCountdown;
        private GameObject btnSignup;
        private GameObject btnCancelSignup;
        private GameObject sprLine;
        private GameObject btnBook;

        public SchoolPKMatchInfo match;

        void Awake() {
            labelTime = transform.Find("Time").GetComponent<UILabel>();
            labelClass = transform.Find("Class").GetComponent<UILabel>();
            labelCount = transform.Find("Count").GetComponent<UILabel>();
            labelState = transform.Find("State").GetComponent<UILabel>();
            btnEnter = transform.Find("EnterButton").gameObject;
            labelCountdown = transform.Find("Countdown").GetComponent<UILabel>();
            btnSignup = transform.Find("SignuiButton").gameObject;
            btnCancelSignup = transform.Find("CancelSignuiButton").gameObject;
            sprLine = transform.Find("Line").gameObject;
            btnBook = transform.Find("Book").gameObject;

            UIEventListener.Get(btnEnter).onClick = clkEnter;
            UIEventListener.Get(btnBook).onClick = clkBook;
            UIEventListener.Get(btnSignup).onClick = clkSignup;
            UIEventListener.Get(btnCancelSignup).onClick = clkCancelSignup;
        }

        public void setData(SchoolPKMatchInfo info) {
            match = info;
            // beginTime must be exactly 14 digits in yyyyMMddHHmmss form, since ParseExact throws
            // on anything else; it is shown as month-day hour:minute.
            DateTime dt = DateTime.ParseExact(info.beginTime, "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
            labelTime.text = dt.ToString("MM-dd HH:mm");
            // matchType 1 shows a class and 2 a grade; any other type leaves the label text from
            // before.
            if (match.matchType == 1)
            {
                labelClass.text = Global.getClass(match.gradeNo, match.classNo);
            }
            else if (match.matchType == 2)
            {
                labelClass.text = Global.getGrade(match.gradeNo);
            }
            labelCount.text = match.playerCount.ToString();
            labelCountdown.gameObject.SetActive(false);
            // Stops any countdown started by an earlier setData on this row so repeated calls do
            // not stack InvokeRepeating timers; the defaults below reset the buttons and divider
            // for the same reason.
            CancelInvoke();
            btnEnter.SetActive(true);
            btnSignup.SetActive(false);
            btnCancelSignup.SetActive(false);
            btnEnter.gameObject.SetActive(true);
            sprLine.transform.localPosition = new Vector3(0, -60, 0);
            if (match.state == 0) {
                labelState.text = "未开始";
                // Teachers get only the countdown in place of the enter button.
                if (Global.userData.userType == UserData.UserType.Teacher) {
                    btnEnter.SetActive(false);
                    labelCountdown.transform.localPosition = new Vector3(580, 0, 0);
                    labelCountdown.gameObject.SetActive(true);
                    InvokeRepeating("countdown",0,1);
                } else {
                    labelCountdown.transform.localPosition = new Vector3(580, -60, 0);
                    labelCountdown.gameObject.SetActive(true);
                    InvokeRepeating("countdown",0,1);
                    // For students, signup picks one button: 0 enter, 1 sign up, 2 cancel sign-up,
                    // and any other value shows none; the countdown and divider move down a row to
                    // make room.
                    btnEnter.SetActive(info.signup == 0);
                    btnSignup.SetActive(info.signup == 1);
                    btnCancelSignup.SetActive(info.signup == 2);
                    sprLine.transform.localPosition = new Vector3(0, -90, 0);
                }
            } else if (match.state == 1 || 
                       match.state == 2 || 
                       match.state == 3)
            {
                labelState.text = MatchData.getStageText(info.curStage);
            } else if (match.state == 4) {
                labelState.text = "已结束";
            }

            // Schools in Global.chgPanelSchList get a narrower layout with the class column hidden
            // and the remaining labels shifted left.
            if (Global.chgPanelSchList.Contains(Global.userData.schoolID))
            {
                labelClass.gameObject.SetActive(false);
                labelCount.transform.localPosition = new Vector3(-226, 0, 0);
                labelState.transform.localPosition = new Vector3(4, 0, 0);
                btnBook.transform.localPosition = new Vector3(287, 0, 0);
            }
            else
            {
                labelClass.gameObject.SetActive(true);
                labelCount.transform.localPosition = new Vector3(0, 0, 0);
                labelState.transform.localPosition = new Vector3(200, 0, 0);
                btnBook.transform.localPosition = new Vector3(380, 0, 0);
            }
        }
        /// <summary>
        /// Updates only the count label, leaving match.playerCount unchanged.
        /// </summary>
        public void SetCount(uint num)
        {
            labelCount.text = num.ToString();
        }
        /// <summary>
        /// Same book check as downloadMatchBook, ending in reqEnterMatch with the match id.
        /// </summary>
        private void clkEnter(GameObject go) {
            List<BookManager.DownloadTask> downloadTasks = new List<BookManager.DownloadTask>();
            // A book needs a task when it has no local data, or when a library entry with the same
            // id carries a different updateTime; a local book missing from the library gets no
            // task, and each differing library entry adds its own task.
            foreach (uint bookID in match.listBooks) {
                BookData localBook = DataManager.instance.getBookData((int)bookID);
                if (localBook == null) {
                    BookManager.DownloadTask downtask = new BookManager.DownloadTask(
                            (int)bookID, null, string.Empty, null);
                    downloadTasks.Add(downtask);                   
                } else {
                    foreach (BookInfo baseBook in BooksPanel.instance.library) {
                        if (baseBook.bookID == bookID && baseBook.updateTime != localBook.updateTime) {

                            BookManager.DownloadTask downtask = new BookManager.DownloadTask(
                            (int)bookID, null, baseBook.updateTime, null);
                            downloadTasks.Add(downtask); 
                        }
                    }
                }
            }
            // With nothing to fetch the request goes out at once; otherwise the waiting dialog
            // stays up until BookManager calls back after the downloads.
            if (downloadTasks.Count > 0) {
                ConfirmPanel.instance.show("正在下载书目。。。", 0, 8.0f);
                BookManager.instance.downloadTasks(downloadTasks, () => {
                    ConfirmPanel.instance.hide(false);
                    SchoolPKHallPanel.instance.reqEnterMatch(match.matchId);
                });
            } else {     
                SchoolPKHallPanel.instance.reqEnterMatch(match.matchId);
            }
        }
        
        private void clkBook(GameObject go) {
            if (match == null) {
                return;
            }
            downloadMatchBook(showMatchBooks);
        }

        /// <summary>
        /// Lists the local titles of the match books in 《》, one per line; books still missing
        /// locally are skipped, so the dialog can be empty.
        /// </summary>
        private void showMatchBooks(SchoolPKMatchInfo match) {
            string books = string.Empty;
            foreach (int bookID in match.listBooks) {
                BookData localBook = DataManager.instance.getBookData(bookID);
                if (null == localBook) {
                    continue;
                }
	            if (books.Length == 0) {
                    books += "《" + localBook.bookName + "》";
	            }
	            else
	            {
                    books += '\n' + "《" + localBook.bookName + "》";
                }
            }
            ConfirmPanel.instance.show(books, 1, null, null, false, 3.0f);
        }

        private void clkSignup(GameObject go) {
            downloadMatchBook(SchoolPKHallPanel.instance.reqSignup);
        }
        private void clkCancelSignup(GameObject go) {
            SchoolPKHallPanel.instance.reqCancelSignup(match);
        }

        private delegate void downloadFunc(SchoolPKMatchInfo match);
        /// <summary>
        /// func receives the row's match once every needed download has finished, or immediately if
        /// none is needed; clkSignup passes SchoolPKHallPanel.reqSignup and clkBook passes
        /// showMatchBooks.
        /// </summary>
        private void downloadMatchBook(downloadFunc func) {
            List<BookManager.DownloadTask> downloadTasks = new List<BookManager.DownloadTask>();
            foreach (uint bookID in match.listBooks) {
                BookData localBook = DataManager.instance.getBookData((int)bookID);
                if (localBook == null) {
                    BookManager.DownloadTask downtask = new BookManager.DownloadTask(
                            (int)bookID, null, string.Empty, null);
                    downloadTasks.Add(downtask);                   
                } else {
                    foreach (BookInfo baseBook in BooksPanel.instance.library) {
                        if (baseBook.bookID == bookID && baseBook.updateTime != localBook.updateTime) {
                            BookManager.DownloadTask downtask = new BookManager.DownloadTask(
                            (int)bookID, null, baseBook.updateTime, null);
                            downloadTasks.Add(downtask); 
                        }
                    }
                }
            }
            if (downloadTasks.Count > 0) {
                ConfirmPanel.instance.show("正在下载书目。。。", 0, 8.0f);
                BookManager.instance.downloadTasks(downloadTasks, () => {
                    ConfirmPanel.instance.hide(false);
                    func(match);
                });
            } else {
                func(match);
            }
        }
        
        /// <summary>
        /// Called each second while the match has not started. With an hour or more left it shows
        /// total hours and minutes, so 1 day 2 h 5 min gives 26:05; under an hour it shows minutes
        /// and seconds, so 4 min 30 s gives 04:30; at or past the start it shows 00:00.
        /// </summary>
        private void countdown() {
            DateTime begin = DateTime.ParseExact(match.beginTime, "yyyyMMddHHmmss",CultureInfo.InvariantCulture);
            TimeSpan span = begin - Global.serverTime;
            if (span.TotalSeconds > 0) {
                if (span.Days > 0 || span.Hours > 0) {
                    labelCountdown.text = string.Format("{0:D2}:{1:D2}",span.Days * 24 + span.Hours,span.Minutes);
                } else {
                    labelCountdown.text = string.Format("{0:D2}:{1:D2}", span.Minutes, span.Seconds);
                }
            } else {
                labelCountdown.text = "00:00";
            }
        }
    }
}
