/*
 * Lists the player's exams and starts them through the game server. The reply to reqExam, recExam,
 * runs in one of two modes chosen by the notify flag. Normally it downloads missing or outdated
 * books and rebuilds the list. A reply triggered by the 900-second polling only posts an
 * announcement about started or upcoming exams. A cell's start button calls startExam; its reply,
 * recExamBegin, resolves question IDs to local data and hands them to AnswerPanel. showResult
 * later shows the score screen.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BookGame
{
    public class ExamPanel : MonoBehaviour
    {
        public static ExamPanel instance;

        GameObject window;

        public UILabel labelStar;
        public GameObject btnBack;

        public UIGrid gridExam;
        public GameObject prefabExamCell;

        public GameObject windowResult;
        public GameObject go100;
        public GameObject goCrown;
        public UISprite spriteHead;
        public UISprite spriteStar;
        public UISprite spriteBorder1;
        public UISprite spriteBorder2;
        public UISprite spriteScore1;
        public UISprite spriteScore2;
        public UILabel labelBook;
        public GameObject btnResultBack;

        List<BookMsg.ExamInfo> listExam = new List<BookMsg.ExamInfo>();

        /// <summary>
        /// Stored by startExam so that the separate recExamBegin reply can pass it on to
        /// AnswerPanel.
        /// </summary>
        int examID;
        /// <summary>
        /// Set by showNotify just before a request and cleared by the next recExam, so only that
        /// reply takes the announcement path.
        /// </summary>
        bool notify;

        void Awake()
        {
            instance = this;
            window = transform.Find("Window").gameObject;
        }

        void Start()
        {
            UIEventListener.Get(btnBack).onClick = (go) =>
            {
                showPanel(false);
                MainPanel.instance.showPanel(true);
            };

            UIEventListener.Get(btnResultBack).onClick = (go) =>
            {
                showPanel(false);
                // Sound is re-enabled here because recExamBegin disables it when an exam begins.
                SoundManager.instance.setEnable(true);
                MainPanel.instance.showPanel(true);
            };

            MessageManager.register(22300, recExam);
            MessageManager.register(22301, recExamBegin);
        }

        public void showPanel(bool bShow)
        {
            window.SetActive(bShow);
            // The result window is always hidden here, whether the list is being opened or closed.
            windowResult.SetActive(false);
            if (bShow)
            {
                Global.curPanel = gameObject;
                BgManager.instance.show(BgManager.BgTex.Book);
            }
        }

        public void reqExam()
        {
            BookMsg.ReqExam msg = new BookMsg.ReqExam();
            msg.userID = (uint)Global.userData.userID;
            NetManager.instance.sendMessage(msg, SEVER_TYPE.GAME_SERVER);
        }

        void recExam(int id, byte[] data)
        {
            BookMsg.RecExam msg = new BookMsg.RecExam(data);
            // Both modes replace the stored list with a copy of the reply's exams.
            listExam = new List<BookMsg.ExamInfo>(msg.listExam);
            if (!notify)
            {
                List<BookManager.DownloadTask> listDownload = new List<BookManager.DownloadTask>();
                foreach (BookMsg.ExamInfo exam in listExam)
                {
                    foreach (uint bookID in exam.listBook)
                    {
                        BookData book = DataManager.instance.getBookData((int)bookID);
                        // A book absent from local data is queued with an empty update time. A
                        // book that is present is queued only when a library entry with the same
                        // ID has a different updateTime.
                        if (book == null)
                        {
                            BookManager.DownloadTask task = new BookManager.DownloadTask((int)bookID, null, string.Empty);
                            listDownload.Add(task);
                        }
                        else
                        {
                            foreach (BookMsg.BookInfo bookInfo in BooksPanel.instance.library)
                            {
                                if (bookInfo.bookID == bookID && bookInfo.updateTime != book.updateTime)
                                {
                                    BookManager.DownloadTask task = new BookManager.DownloadTask((int)bookID, null, bookInfo.updateTime);
                                    listDownload.Add(task);
                                }
                            }
                        }
                    }
                }
                // With nothing to download the list is rebuilt at once. Otherwise a progress
                // message is shown, and the downloadTasks callback hides it and then rebuilds.
                if (listDownload.Count == 0)
                {
                    refresh();
                }
                else
                {
                    ConfirmPanel.instance.show("正在下载书目。。。", 0, 8.0f);
                    BookManager.instance.downloadTasks(listDownload, () => {
                        ConfirmPanel.instance.hide();
                        refresh();
                    });
                }
            }
            else
            {
                notify = false;
                BookMsg.ExamInfo oldestExam = null;
                BookMsg.ExamInfo endedExam = null;
                // Exams with leftTime <= 0 have started, and endedExam keeps the last of these in
                // list order. Among the others, an exam replaces the current pick unless it has
                // more time left, so oldestExam is the soonest one and ties go to the later entry.
                // For example, leftTime values 600, 300, 300 pick the third.
                for (int i = 0; i < listExam.Count; ++i)
                {
                    BookMsg.ExamInfo exam = listExam[i];
                    if (exam.leftTime <= 0)
                    {
                        endedExam = exam;
                    }
                    else if (!(oldestExam != null && oldestExam.leftTime > 0 && exam.leftTime > oldestExam.leftTime))
                    {
                        oldestExam = exam;
                    }
                }
                if (oldestExam != null && endedExam != null)
                {
                    // A started and an upcoming exam together produce one combined message. Only
                    // an upcoming exam gives its month, day and time, and only a started exam
                    // gives a fixed reminder. An empty list posts nothing.
                    AnnouncePanel.instance.add("你" + System.Convert.ToDateTime(endedExam.beginTime).ToString("H:mm分") + "的考试已经开考，"
                        + System.Convert.ToDateTime(oldestExam.beginTime).ToString("H:mm分") + "的考试请做好准备", 1);
                }
                else if (oldestExam != null)
                {
                    AnnouncePanel.instance.add("你的考试将在" + System.Convert.ToDateTime(oldestExam.beginTime).ToString("M月d日 H:mm分") + "开始", 1);
                }
                else if (endedExam != null)
                {
                    AnnouncePanel.instance.add("你的考试已经开始了，请快去吧", 1);
                }
            }
        }

        void refresh()
        {
            MainPanel.instance.showPanel(false);
            showPanel(true);
            labelStar.text = Global.userData.star.ToString();
            // Every existing cell is destroyed and one new cell is built per exam, so the grid
            // follows listExam after each rebuild.
            List<Transform> children = gridExam.GetChildList();
            foreach (Transform child in children)
            {
                Object.Destroy(child.gameObject);
            }
            foreach (BookMsg.ExamInfo exam in listExam)
            {
                GameObject go = NGUITools.AddChild(gridExam.gameObject, prefabExamCell);
                ExamCell cell = go.GetComponent<ExamCell>();
                cell.setData(exam);
            }
            gridExam.repositionNow = true;
            // The scroll view is the grid's parent; resetting it after the rebuild returns the
            // list to its starting position.
            gridExam.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        }

        public void startExam(int exam)
        {
            examID = exam;
            BookMsg.ReqExamBegin msg = new BookMsg.ReqExamBegin();
            msg.userID = (uint)Global.userData.userID;
            msg.examID = (uint)examID;
            NetManager.instance.sendMessage(msg, SEVER_TYPE.GAME_SERVER);
        }

        void recExamBegin(int id, byte[] data)
        {
            BookMsg.RecExamBegin msg = new BookMsg.RecExamBegin(data);
            // Questions not found in their book are logged and dropped, so the exam can start with
            // fewer questions than the server sent.
            List<QuestionData> listQuestion = new List<QuestionData>();
            foreach (BookMsg.QuestionInfo question in msg.listQuestion)
            {
                QuestionData q = getQuestion((int)question.bookID, (int)question.questionID);
                if (q != null)
                {
                    listQuestion.Add(q);
                }
                else
                {
                    DebugManager.instance.addWarning(question.questionID + " can't find in book: " + question.bookID);
                }
            }
            // The exam starts inside the callback given to AnswerPanel.begin, using the resolved
            // list and the server's leftTime.
            AnswerPanel.instance.begin(2, () =>
            {
                AnswerPanel.instance.startExam(examID, listQuestion, (int)msg.leftTime);
            });
            showPanel(false);
            SoundManager.instance.setEnable(false);
        }

        /// <summary>
        /// Searches every chapter of the book in order and returns the first question with a
        /// matching ID, or null if none matches.
        /// </summary>
        QuestionData getQuestion(int bookID, int questionID)
        {
            BookData book = DataManager.instance.getBookData(bookID);
            for (int i = 0; i < book.chapterData.Count; ++i)
            {
                foreach (QuestionData question in book.chapterData[i].questionData)
                {
                    if (question.questionID == questionID)
                    {
                        return question;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Closes whichever panel Global.curPanel holds by sending it showPanel(false), then makes
        /// this panel current and shows only the result window.
        /// </summary>
        public void showResult(int score)
        {
            if (Global.curPanel != null)
            {
                Global.curPanel.SendMessage("showPanel", false);
            }
            Global.curPanel = gameObject;
            window.SetActive(false);
            windowResult.SetActive(true);
            goCrown.SetActive(score == 100);
            spriteStar.gameObject.SetActive(score >= 80);
            go100.SetActive(score == 100);
            spriteScore1.gameObject.SetActive(!(score == 100));
            spriteScore2.gameObject.SetActive(!(score == 100));
            // Score 100 uses the dedicated 100 graphic and hides the digit sprites. Other scores
            // use two digit sprites; for example, 87 gives r8 and r7 with the 80–89 art. The star
            // only appears at 80 or more.
            if (score == 100)
            {
                spriteHead.spriteName = "100";
                spriteStar.spriteName = "90-100-星星";
                spriteBorder2.spriteName = spriteBorder1.spriteName = "80-100-边框";
                labelBook.text = "不可思议，你是天才中的天才！";
            }
            else if (score >= 90)
            {
                spriteHead.spriteName = "90-99";
                spriteStar.spriteName = "90-100-星星";
                spriteBorder2.spriteName = spriteBorder1.spriteName = "80-100-边框";
                spriteScore1.spriteName = "r" + (score / 10);
                spriteScore2.spriteName = "r" + score % 10;
                labelBook.text = "太厉害了！离完美只差一步！期待你的下次表现！";
            }
            else if (score >= 80)
            {
                spriteHead.spriteName = "80-89";
                spriteStar.spriteName = "80-89-星星";
                spriteBorder2.spriteName = spriteBorder1.spriteName = "80-100-边框";
                spriteScore1.spriteName = "r" + (score / 10);
                spriteScore2.spriteName = "r" + score % 10;
                labelBook.text = "干得漂亮！下次继续加油！";
            }
            else if (score >= 70)
            {
                spriteHead.spriteName = "70-79";
                spriteBorder2.spriteName = spriteBorder1.spriteName = "70-79-边框";
                spriteScore1.spriteName = "r" + (score / 10);
                spriteScore2.spriteName = "r" + score % 10;
                labelBook.text = "优秀的孩子！下次继续加油！";
            }
            else if (score >= 60)
            {
                spriteHead.spriteName = "60-65";
                spriteBorder2.spriteName = spriteBorder1.spriteName = "60-65-边框";
                spriteScore1.spriteName = "r" + (score / 10);
                spriteScore2.spriteName = "r" + score % 10;
                labelBook.text = "干得不错，下次继续加油！";
            }
            else
            {
                spriteHead.spriteName = "60分以下";
                spriteBorder2.spriteName = spriteBorder1.spriteName = "60分以下-边框";
                spriteScore1.spriteName = "r" + (score / 10);
                spriteScore2.spriteName = "r" + score % 10;
                labelBook.text = "失败是成功的妈妈，期待你的下一次表现！";
            }
        }

        public void startQueryExam()
        {
            // Calls showNotify at once and then every 900 seconds.
            InvokeRepeating("showNotify", 0, 900);
        }

        public void stopQueryExam()
        {
            // Here this only stops the showNotify polling, since that is the only Invoke this
            // class starts.
            CancelInvoke();
        }

        void showNotify()
        {
            notify = true;
            reqExam();
        }
    }
}
