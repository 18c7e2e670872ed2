/*
 * Shows one interscholastic match as a list cell. Awake caches the child widgets and hooks the
 * clicks. setData fills the labels from a match record and chooses the button look by match state.
 * A match in state 0 runs countdown once a second through InvokeRepeating, and countdown cancels
 * itself when the begin time is reached. The enter button collects missing or outdated books,
 * downloads them if needed, and then asks InterscholasticHall to enter the match; the detail label
 * hands the match to InterscholasticDetail. setData must run before either click, because both
 * handlers read match.
 */
#pragma warning disable
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;
namespace BookGame {
    [Hotfix]
    public class InterHallCell : MonoBehaviour
    {
        private UILabel labelTime;
        private UILabel labelGrade;
        private UILabel labelCount;
        private UILabel labelDetail;
        private GameObject btnEnter;
        private UILabel labelEnter;

        private UILabel labelCountdown;
        private GameObject sprBg;
        private GameObject btnBook;

        /// <summary>
        /// Set by setData and read by both click handlers and countdown, so it stays null until
        /// setData has run.
        /// </summary>
        public BookMsg.InterscholasticMatchInfo match;

        void Awake()
        {
            labelTime = transform.Find("Time").GetComponent<UILabel>();
            labelGrade = transform.Find("Grade").GetComponent<UILabel>();
            labelCount = transform.Find("Count").GetComponent<UILabel>();
            labelDetail = transform.Find("Detail").GetComponent<UILabel>();
            btnEnter = transform.Find("EnterButton").gameObject;
            labelEnter = btnEnter.transform.Find("Label").GetComponent<UILabel>();
            labelCountdown = transform.Find("Countdown").GetComponent<UILabel>();
            sprBg = transform.Find("Bg").gameObject;
            btnBook = transform.Find("Book").gameObject;
            
            UIEventListener.Get(btnEnter).onClick = clkEnter;
            UIEventListener.Get(labelDetail.gameObject).onClick = clkDetail;
        }

        public void setData(BookMsg.InterscholasticMatchInfo info)
        {
            match = info;
            // beginTime must be a 14-digit string in yyyyMMddHHmmss form, or ParseExact throws;
            // the label shows only month, day, hour and minute.
            var t = DateTime.ParseExact(info.beginTime, "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
            labelTime.text = t.ToString("MM-dd HH:mm");
            var sprite = btnEnter.GetComponent<UISprite>();
            labelDetail.text = "[u]查看详情";
            labelGrade.text = Global.getGrade((int)match.gradeNo);
            labelCount.text = match.playerCount.ToString();

            labelCountdown.gameObject.SetActive(false);
            // Stops a countdown still running from earlier data for this cell; without it, the
            // InvokeRepeating below would add a second once-a-second call.
            CancelInvoke();

            btnEnter.SetActive(true);
            // State 0 gets the other sprite, an empty button label and a live countdown; Finish
            // and every other state hide the countdown and put text on the button.
            if(match.state == 0)
            {
                labelEnter.text = string.Empty;
                sprite.spriteName = "底板未选定";
                labelCountdown.gameObject.SetActive(true);
                InvokeRepeating("countdown", 0, 1f);
            }
            else if(match.state == (byte)BookMsg.InterscholasticMatchState.Finish)
            {
                labelEnter.text = "查看";
                sprite.spriteName = "底板选定";
                labelCountdown.gameObject.SetActive(false);
            }
            else
            {
                labelEnter.text = "进入";
                sprite.spriteName = "底板选定";
                labelCountdown.gameObject.SetActive(false);
            }
        }

        public void SetCount(uint num)
        {
            labelCount.text = num.ToString();
        }

        private void clkEnter(GameObject go)
        {
            // Queues a download for each book that is not stored locally (passing an empty update
            // time) and for each book whose library entry has a different updateTime than the
            // local copy.
            List<BookManager.DownloadTask> tasks = new List<BookManager.DownloadTask>();
            foreach (var bookid in match.listBooks)
            {
                var book = DataManager.instance.getBookData((int)bookid);
                if (book == null)
                {
                    var task = new BookManager.DownloadTask((int)bookid, null, string.Empty, null);
                    tasks.Add(task);
                }
                else
                {
                    foreach (var item in BooksPanel.instance.library)
                    {
                        if (item.bookID == bookid && item.updateTime != book.updateTime)
                        {
                            var task = new BookManager.DownloadTask((int)bookid, null, item.updateTime, null);
                            tasks.Add(task);
                        }
                    }
                }
            }

            // A match below Start only shows a notice; the task list is dropped, and nothing is
            // downloaded or requested.
            if (match.state < (byte)BookMsg.InterscholasticMatchState.Start)
            {
                ConfirmPanel.instance.show("比赛尚未开始", ConfirmTemplate.OK, null);
            }
            else if (tasks.Count > 0)
            {
                ConfirmPanel.instance.show("正在下载书目。。。", ConfirmTemplate.Text, 8);
                // The enter request waits for the download callback, so the match is entered only
                // after every queued book has been fetched.
                BookManager.instance.downloadTasks(tasks, delegate
                {
                    ConfirmPanel.instance.hide(false);
                    InterscholasticHall.instance.reqEnterMatch(match.matchId);
                });
            }
            else
            {
                InterscholasticHall.instance.reqEnterMatch(match.matchId);
            }
        }

        void countdown()
        {
            // The time left is the begin time minus Global.serverTime, recomputed on every tick
            // rather than counted down.
            var t = DateTime.ParseExact(match.beginTime, "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture) - Global.serverTime;
            if (t.TotalSeconds > 0)
            {
                // With an hour or more left it shows hours:minutes, folding days into hours, so 1
                // day 2 h 5 min gives 26:05; under an hour it shows minutes:seconds, so 4 min 9 s
                // gives 04:09.
                if (t.Days > 0 || t.Hours > 0)
                {
                    labelCountdown.text = string.Format("{0:D2}:{1:D2}", t.Days*24+t.Hours, t.Minutes);
                }
                else
                {
                    labelCountdown.text = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
                }
            }
            else
            {
                // Once the begin time is reached or passed, the repeating call is cancelled and
                // the label stays at 00:00.
                CancelInvoke("countdown");
                labelCountdown.text = "00:00";
            }
        }

        void clkDetail(GameObject go)
        {
            // Hides the SchoolPK hall panel, requests this match's details, and stores the match
            // record on InterscholasticDetail.
            SchoolPKHall.instance.showPanel(false, false);
            InterscholasticHall.instance.reqInterscholasticMatchDetail(match.matchId);
            InterscholasticDetail.instance.match = this.match;
        }
    }
}
