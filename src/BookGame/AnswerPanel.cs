/*
 * Runs one timed quiz round: a two-second loading bar, a 3-2-1-GO countdown, then questions shown
 * one at a time through the crossword, choice or line-match views, which report each answer back
 * through onAnswer. Three entry points fill the question list and set the time limit: startGame
 * draws random chapter questions, while startExam and startSelection take lists supplied by the
 * caller, and all three meet in initGame. Update drains the shared leftTime only while playing is
 * true. Running out of time or out of questions both reach answerOver, which either sends the
 * score to the server and waits for the reply handler registered in Start, or settles locally into
 * ResultPanel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using BookMsg;

namespace BookGame
{
    public class AnswerPanel : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so other code can reach the panel without holding a reference.
        /// </summary>
        public static AnswerPanel instance;

        private GameObject window;
        public GameObject windowCountdown;
        public UILabel labelCountdown;
        public UILabel labelTime;
        public UISlider sliderTime;
        public UISprite sliderBar;
        public UILabel labelQuestionRemain;
        public Crossword crossword;
        public Choice choice;
        public LineMatch linematch;
        public UILabel labelQuestion;
        public GameObject mask;
        public GameObject goFlagRemember;
        public GameObject goFlagUnderstand;
        public UILabel labelGold;
        public GameObject wallet;
        public GameObject fxNumber;
        public GameObject fxGold;

        private GameObject goLoading;
        private UILabel labelTip;
        private UISlider sliderLoading;
        private UILabel labelPercent;
        /// <summary>
        /// Runs once when the loading bar fills; while it is set it takes the place of showing the
        /// first question.
        /// </summary>
        private Action onLoadingEnd;          // 开始初始化题目
        private Action onMatchEnd;

        /// <summary>
        /// startGame refills this list, while startExam and startSelection replace it with the
        /// caller's list.
        /// </summary>
        private List<QuestionData> questionData = new List<QuestionData>();     //  题目列表
        /// <summary>
        /// Counts the questions already shown; nextQuestion increments it before the answer
        /// arrives, so inside onAnswer it is the 1-based number of the current question.
        /// </summary>
        private int questionIndex;

        /// <summary>
        /// Gates Update; it is set true only when the countdown finishes.
        /// </summary>
        private bool playing;   // 答题中
        /// <summary>
        /// Seconds left in the round, as a float, decremented by deltaTime each frame.
        /// </summary>
        private float leftTime;
        /// <summary>
        /// Consecutive right answers; a wrong answer or initGame resets it to zero.
        /// </summary>
        private int combo;

        private GameData gameData;

        private QuestionData curQuestion;
        /// <summary>
        /// Full time limit in seconds; it is the slider's denominator and the cap used by addTime.
        /// </summary>
        private int answerTime;

        private Action<RecSchoolPKSelectionEnd> onSelectionEnd;

        /// <summary>
        /// Alternation of common Chinese pronouns, particles and conjunctions; a match is any one
        /// of them anywhere in the string.
        /// </summary>
        private Regex regexChinese = new Regex("你|我|他|它|们|的|了|吧|啊|哈|呢|啦|么|之|乎|者|也|矣|乎|焉兮" +
                                                    "|哼|喂|嘿|哟|嚯|嘻|呸|啐|哼|吓|噢|哎|唉|哦|喔|嗳|呦" +
                                                    "|等|且|儿|在|从|往|到|约|概|可能|也许|让|用|使|被|每|和|跟|与|既|同|及" +
                                                    "|而|况|何况|乃至|则|乃|就|而|便|于是|然后|至于|说到|此外" +
                                                    "|像|如|一般|比方|接着|却|虽然|但是|然而|而|偏偏|只是|不过|至于" +
                                                    "|致|不料|岂知|原来|因为|由于|以便|因此|所以|是故|以致" +
                                                    "|或|还|亦|非|即|当|做|干|若|只要|除非|假使|即使|要是" +
                                                    "|很|地|非常|特别|个|只|件|把|条|几");

        /// <summary>
        /// Matches runs of printable ASCII from '!' to '~'; the space character is outside the
        /// range.
        /// </summary>
        private  Regex regexSymbol = new Regex("[!-~]+");

        /// <summary>
        /// Single-character class of full-width brackets and punctuation, toned pinyin vowels,
        /// Roman and circled numerals, and math symbols.
        /// </summary>
        private  Regex regexSpecial = new Regex("[‘’々～‖∶”’‘｜〃《》「」『』〖〗【【】（）〔〕｛｝、āáǎàōóǒòêēéěèīíǐìūúǔùⅠⅡⅢⅣⅤⅥⅦⅧⅨⅩⅪⅫ①②③④⑤⑥⑦⑧⑨⑩≈≡≠＝≤≥＜＞≮≯∷±＋－×÷／∫∮∝∞∧∨∑∏∪∩∈∵∴⊥‖∠⌒⊙≌∽√]");

        /// <summary>
        /// Matches each character that occurs again later in the string, for example the first 'a'
        /// in "abca"; (?s) lets '.' match newlines too.
        /// </summary>
        private Regex regexDuplicate = new Regex("(?s)(.)(?=.*\\1)");

        void Awake()
        {
            instance = this;
            // Requires children named Window and Loading, with Loading/Label and
            // Loading/Slider/Percent; if any is missing, Find returns null and the chained access
            // throws.
            window = transform.Find("Window").gameObject;
            goLoading = transform.Find("Loading").gameObject;
            labelTip = transform.Find("Loading/Label").GetComponent<UILabel>();
            sliderLoading = goLoading.transform.Find("Slider").GetComponent<UISlider>();
            labelPercent = sliderLoading.transform.Find("Percent").GetComponent<UILabel>();

        }

        void Start()
        {
            // Start and the other entry points write gameType, gameID and answerCount straight
            // into this shared object.
            gameData = Global.gameData;

            // Each view reports answers through onAnswer; the crossword also gets this panel's
            // GameObject.
            crossword.init(gameObject, onAnswer);
            choice.init(onAnswer);
            linematch.init(onAnswer);

            // Replies to the requests sent by reqExam and reqSelectionEnd.
            MessageManager.register(22302, recExamEnd); // 答题结束返回
            MessageManager.register(13422, recSelectionEnd);
        }

        public void showPanel(bool bShow)
        {
            window.SetActive(bShow);
            if (bShow)  // 显示
            {
                // Recording this panel as current lets the next begin call hide it through
                // SendMessage.
                Global.curPanel = gameObject;
                BgManager.instance.show(BgManager.BgTex.Answer);
                SoundManager.instance.playBgm(gameObject.name);
                Global.gameState = GameState.Answer;
            }
            else    // 隐藏
            {
                // Hiding stops the clock, the red blinking and all coroutines, so neither the
                // loading bar nor the countdown keeps running while the panel is hidden.
                ChildMgr.instance.hide();
                playing = false;
                if (IsInvoking("flashTimer"))
                {
                    CancelInvoke("flashTimer");
                }

                Global.gameState = GameState.Normal;
                goLoading.SetActive(false);
                StopAllCoroutines();
            }
        }

        public void begin(byte type, Action onLoadEnd = null)
        {
            onLoadingEnd = onLoadEnd;
            // The type selects the tip text shown on the loading screen.
            Global.setTips(labelTip, type);

            // Hides whichever panel is current by message name, so that panel must define
            // showPanel(bool); if it is this panel, it is hidden and then shown again.
            Global.curPanel.SendMessage("showPanel", false);
            ChildMgr.instance.clearChilds();
            showPanel(true);

            StartCoroutine(beginLoading());
        }

        IEnumerator beginLoading()
        {
            goLoading.SetActive(true);
            window.SetActive(false);

            sliderLoading.value = 0;
            float t = Time.time;
            // The bar fills over two seconds of game time; at 1.5 seconds the value is 0.75 and
            // the label reads "75%".
            while (Time.time - t < 2)
            {
                sliderLoading.value = (Time.time - t) / 2;
                labelPercent.text = ((int)(sliderLoading.value * 100)).ToString() + "%";
                yield return null;
            }

            // With a callback, the loading screen stays up and the callback continues the flow.
            // Without one, the window opens and nextQuestion runs at once, with no countdown.
            if (onLoadingEnd != null)
            {
                onLoadingEnd();
                // Cleared so the callback runs only once per begin call.
                onLoadingEnd = null;
                ChildMgr.instance.show(name);    // 显示相应的孩子动画
            }
            else
            {
                goLoading.SetActive(false);
                window.SetActive(true);

                nextQuestion();
            }
        }

        public void startGame()
        {
            // A chapter that cannot supply answerCount questions sends the player back to the
            // chapter panel.
            if (!initQuestion())
            {
                showPanel(false);
                ChapterPanel.instance.showPanel(true);
                return;
            }

            ResultPanel.instance.showPanel(false);

            // For school 126, grade 1 gets 80 seconds and grade 2 gets 100; other grades and
            // schools use the lower- or upper-grade limit from gameData.
            if (Global.userData.schoolID == 126)
            {
                if (Global.userData.gradeNo == 1)
                {
                    answerTime = 80;
                }
                else if (Global.userData.gradeNo == 2)
                {
                    answerTime = 100;
                }
                else
                {
                    answerTime = Global.isLowerGrade() ? gameData.answerTimeLower : gameData.answerTimeUpper;
                }
            }
            else
            {
                answerTime = Global.isLowerGrade() ? gameData.answerTimeLower : gameData.answerTimeUpper;
            }

            initGame();

            // Writes through Global.gameData, the same object cached in Start.
            Global.gameData.lastBookID = gameData.book.bookID;
            Global.gameData.lastChapterID = gameData.chapter.chapterID;
        }

        /// <summary>
        /// 初始化题目
        /// </summary>
        private bool initQuestion()
        {
            // Draws answerCount distinct questions with no repeats by removing each picked index
            // from the pool. A chapter with fewer questions than answerCount returns false.
            questionData.Clear();
            if (gameData.chapter.questionData.Count < gameData.answerCount)
            {
                return false;
            }
            List<int> all = new List<int>();
            for (int i = 0; i < gameData.chapter.questionData.Count; i++)
            {
                all.Add(i);
            }

            // The loop ends because each pass adds one question and the check above guarantees
            // enough indices; with 10 questions and answerCount 5, the draws come from pools of
            // 10, 9, 8, 7 and 6.
            while (questionData.Count < gameData.answerCount)
            {
                int r = UnityEngine.Random.Range(0, all.Count);
                questionData.Add(gameData.chapter.questionData[all[r]]);
                all.RemoveAt(r);
            }

            return true;
        }

        /* 考试 */
        public void startExam(int examID, List<QuestionData> questions, int leftTime)
        {
            // gameType 1 makes answerOver report through reqExam instead of settling locally.
            gameData.gameType = 1;
            gameData.gameID = examID;
            gameData.examTime = leftTime;
            // answerCount follows the supplied list, so the "n/total" counter matches it.
            gameData.answerCount = questions.Count;
            questionData = questions;
            // The limit equals the remaining exam time; initGame gets no argument, so the slider
            // starts full.
            answerTime = gameData.examTime;
            initGame();
            wallet.SetActive(false);
        }

        public void startSelection(int matchID, List<QuestionData> questions, uint selectionLeftTime, Action<RecSchoolPKSelectionEnd> onEnd)
        {
            gameData.gameType = 2;
            gameData.gameID = matchID;
            gameData.answerCount = questions.Count;
            questionData = questions;
            // The full limit is selectionTime, but the round starts from selectionLeftTime; with
            // 300 and 120, the slider starts at 0.4.
            answerTime = gameData.selectionTime;
            leftTime = selectionLeftTime;
            onSelectionEnd = onEnd;
            initGame(selectionLeftTime);
            wallet.SetActive(false);
        }

        void initGame(uint leftTimeSecond = 0)
        {
            goLoading.SetActive(false);

            leftTime = leftTimeSecond;
            // Zero means start with the full limit.
            if (leftTime == 0)
            {
                leftTime = answerTime;
            }

            // 计时条
            labelTime.text = Global.formatTime((int)leftTime);
            labelTime.color = Color.white;
            // leftTime is a float, so this is a fractional fill between 0 and 1.
            sliderTime.value = leftTime / answerTime;
            sliderTime.foregroundWidget.GetComponent<UISprite>().color = Color.white;
            sliderBar.gameObject.SetActive(true);
            // Cancels every pending Invoke on this behaviour, including a delayed nextQuestion or
            // flashTimer left from a previous round.
            CancelInvoke();
            StopCoroutine(beginCountdown());

            // 题目小旗子
            goFlagRemember.SetActive(false);
            goFlagUnderstand.SetActive(false);

            // 试卷
            gameData.result.reset();

            questionIndex = 0;
            combo = 0;
            labelQuestion.text = string.Empty;
            labelQuestionRemain.text = "0/" + gameData.answerCount + "题";

            crossword.gameObject.SetActive(false);
            choice.gameObject.SetActive(false);
            linematch.gameObject.SetActive(false);
            StartCoroutine(beginCountdown());
            showPanel(true);
        }

        /// <summary>
        /// Four one-second steps, so play starts about four seconds after initGame; only this path
        /// sets playing to true.
        /// </summary>
        IEnumerator beginCountdown()
        {
            windowCountdown.SetActive(true);
            labelCountdown.text = "3";
            yield return new WaitForSeconds(1);
            labelCountdown.text = "2";
            yield return new WaitForSeconds(1);
            labelCountdown.text = "1";
            yield return new WaitForSeconds(1);
            labelCountdown.text = "GO";
            yield return new WaitForSeconds(1);

            windowCountdown.SetActive(false);

            playing = true;
            nextQuestion();
        }

        /// <summary>
        /// Hides all three answer views before showing the one for the next question; once the list
        /// is used up, it ends the round.
        /// </summary>
        void nextQuestion()
        {
            mask.SetActive(false);
            crossword.gameObject.SetActive(false);
            choice.gameObject.SetActive(false);
            linematch.gameObject.SetActive(false);
            labelQuestion.text = string.Empty;
            if (questionIndex < questionData.Count)
            {
                // Post-increment: the index already points past this question, so the label shows
                // it 1-based.
                curQuestion = questionData[questionIndex++];
                labelQuestion.text = curQuestion.question;
                labelQuestionRemain.text = questionIndex + "/" + gameData.answerCount + "题";

                // 旗子
                goFlagRemember.SetActive(curQuestion.classify == 0);
                goFlagUnderstand.SetActive(curQuestion.classify == 1);

                // Every type other than crossword and line match goes to the choice view,
                // including both the two-option and four-option kinds.
                if (curQuestion.type == (int)ChildType.Crossword)
                {
                    crossword.setQuestion(curQuestion);
                }
                else if (curQuestion.type == (int)ChildType.Linematch)
                {
                    linematch.setQuestion(curQuestion);
                }
                else if (curQuestion.type == (int)ChildType.Choice) // 2选1选择题
                {
                    choice.setQuestion(curQuestion);
                }
                else    // 4选1选择题
                {
                    choice.setQuestion(curQuestion);
                }
            }
            else
            {
                answerOver();
            }
        }

        /// <summary>
        /// Called by the answer views. A right answer counts as remember when classify is 0 and as
        /// understand for any other value. Either way, the mask blocks input and nextQuestion runs
        /// after one second.
        /// </summary>
        void onAnswer(bool right, string answer)
        {
            if (right)
            {
                if (curQuestion.classify == 0)
                {
                    gameData.result.rightRemember++;
                }
                else
                {
                    gameData.result.rightUnderstand++;
                }

                // A right answer on the last question plays the win animation instead of the
                // normal one.
                if (questionIndex == gameData.answerCount)
                {
                    ChildMgr.instance.play(ChildMgr.AnimationType.Win);
                }
                else
                {
                    ChildMgr.instance.play(ChildMgr.AnimationType.Right);
                }
                SoundManager.instance.playerSe(SoundManager.SoundEffect.AnswerRight);
                combo++;
                // Combos 3 through 9 map to consecutive effect enum values starting at Combo3,
                // for example combo 5 gives Combo3 + 2. Outside that range the plain right-answer
                // effect plays.
                if (combo >= 3 && combo <= 9)
                {
                    // EffectType values from Combo3 on must stay consecutive for this arithmetic
                    // to hold.
                    EffectManager.instance.playEffect(EffectManager.EffectType.Combo3 + (combo - 3));
                }
                else
                {
                    EffectManager.instance.playEffect(EffectManager.EffectType.AnswerRight, new Vector3(5, -1, 0));
                }

                mask.SetActive(true);
                Invoke("nextQuestion", 1);

                // On the last question, the clock stops at once; the delayed nextQuestion then
                // finds no questions left and calls answerOver.
                if (questionIndex == questionData.Count)
                {
                    // last one
                    playing = false;
                }

            }
            else
            {
                combo = 0;

                ChildMgr.instance.play(ChildMgr.AnimationType.Wrong);
                SoundManager.instance.playerSe(SoundManager.SoundEffect.AnswerWrong);
                EffectManager.instance.playEffect(EffectManager.EffectType.AnswerWrong);
                mask.SetActive(true);
                Invoke("nextQuestion", 1);

                if (questionIndex == questionData.Count)
                {
                    // last one
                    playing = false;
                }
            }
        }

        /// <summary>
        /// Clamps the result to between 0 and answerTime; with answerTime 100, leftTime 95 and num
        /// 10, the result is 100. It then spawns a floating number under the time label, with
        /// negatives placed at a lower offset.
        /// </summary>
        void addTime(int num)
        {
            leftTime = Mathf.Min(leftTime + num, answerTime);
            if (leftTime < 0)
            {
                leftTime = 0;
            }
            NumberFX number = NGUITools.AddChild(labelTime.gameObject, fxNumber).GetComponent<NumberFX>();
            if (num > 0)
            {
                number.setNumber(num);
            }
            else
            {
                number.setNumber(num, new Vector3(0, -520, 0));
            }
        }

        void showMask(bool bShow)
        {
            mask.SetActive(bShow);
        }

        void Update()
        {
            if (!playing)
            {
                return;
            }


            // Once leftTime drops below zero, the next frame takes the else branch; 0.01 minus a
            // deltaTime of 0.02 gives -0.01, which the int cast still shows as 0.
            if (leftTime >= 0)
            {
                leftTime -= Time.deltaTime;
                labelTime.text = Global.formatTime((int)leftTime);
                sliderTime.value = leftTime / answerTime;
                // Under 20 seconds the timer turns red and the bar blinks every half second; the
                // IsInvoking check keeps the repeat from stacking.
                if (leftTime < 20 && !IsInvoking("flashTimer"))
                {
                    labelTime.color = Color.red;
                    sliderBar.color = Color.red;
                    InvokeRepeating("flashTimer", 0, 0.5f);
                }
            }
            else
            {
                // 没时间了
                leftTime = 0;
                mask.SetActive(false);
                crossword.gameObject.SetActive(false);
                choice.gameObject.SetActive(false);
                linematch.gameObject.SetActive(false);

                labelQuestion.text = string.Empty;

                answerOver();
            }
        }

        void flashTimer()
        {
            // activeInHierarchy flips the bar each call, giving the blink.
            sliderBar.gameObject.SetActive(!sliderBar.gameObject.activeInHierarchy);
        }

        // 结束   下一步判断是否是考试
        void answerOver()
        {
            CancelInvoke("flashTimer");
            CancelInvoke("nextQuestion");
            playing = false;

            if (gameData.gameType == 1)  // 考试
            {
                reqExam();              // 发消息给服务器
            }
            else if (gameData.gameType == 2)
            {
                reqSelectionEnd();
            }
            else
            {
                settle();               // 游戏结束
            }
        }

        void reqExam()
        {
            ReqExamEnd msg = new ReqExamEnd();
            msg.userID = (uint)Global.userData.userID;
            msg.examID = (uint)gameData.gameID;
            // Sends only the total right count, summing both categories.
            msg.right = (ushort)(gameData.result.rightRemember + gameData.result.rightUnderstand);
            NetManager.instance.sendMessage(msg, SEVER_TYPE.GAME_SERVER);
        }

        /// <summary>
        /// Hides the panel and passes the server's score to the exam panel.
        /// </summary>
        void recExamEnd(int id, byte[] data)
        {
            RecExamEnd msg = new RecExamEnd(data);


            showPanel(false);

            ExamPanel.instance.showResult(msg.score);
        }

        void reqSelectionEnd()
        {
            ReqSchoolPKSelectionEnd msg = new ReqSchoolPKSelectionEnd();
            msg.matchId = (uint)gameData.gameID;
            msg.right = (ushort)(gameData.result.rightRemember + gameData.result.rightUnderstand);
            NetManager.instance.sendMessage(msg, SEVER_TYPE.GAME_SERVER);
        }

        /// <summary>
        /// The callback is one-shot; this panel is not hidden here, so hiding it is left to the
        /// callback.
        /// </summary>
        void recSelectionEnd(int id, byte[] data)
        {
            RecSchoolPKSelectionEnd msg = new RecSchoolPKSelectionEnd(data);
            if (onSelectionEnd != null)
            {
                onSelectionEnd(msg);
                onSelectionEnd = null;
            }
        }

        // 结算
        void settle()
        {
            // A round counts as won whenever time remains, whatever the number of right answers.
            GameResult result = gameData.result;
            result.win = leftTime > 0;
            result.answerTime = answerTime;
            result.leftTime = leftTime;
            ResultPanel.instance.open();
        }

        /// <summary>
        /// Only sends the request; no local round state changes here.
        /// </summary>
        public void restart()
        {
            // 发送重新开始消息
            ReqAnswerBegin reqBegin = new ReqAnswerBegin();
            reqBegin.userID = (uint)Global.userData.userID;
            reqBegin.bookID = (uint)gameData.book.bookID;
            reqBegin.chapterID = (uint)gameData.chapter.chapterID;
            NetManager.instance.sendMessage(reqBegin, SEVER_TYPE.GAME_SERVER);
        }
    }
}
