/*
 * Runs one match of a two-player quiz: it shows the loading bar, the question widgets, both
 * players' HP bars and the match clock, and ends on a result screen or a callback. begin hides the
 * current panel and starts beginLoading, which sends ReqMatchReady and waits for the server's
 * match-info packet. recMatchInfo fills Global.roomData, places the players and calls initGame,
 * which either plays a 3-2-1-GO countdown or resumes the clock. Each recAnswer packet plays
 * effects, lowers an HP bar, stores the packet in answerInfo and schedules nextQuestion. When the
 * clock runs out or recMatchOver arrives, waitTimeOver shows the result, built by localBalance
 * from the HP bars when the server sent none.
 */
using BookMsg;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BookGame
{
    public class Pvp11Panel : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake so other panels can reach this one; if another instance wakes later, it
        /// replaces this one.
        /// </summary>
        public static Pvp11Panel instance;

        GameObject window;
        #region 问题界面
        Crossword crossword; //文字竞猜
        Choice choice; //选择题
        LineMatch linematch; //连线题
        UILabel labelQuestion;
        TypewriterEffect typewriter;
        UISprite spriteQuestionType;
        #endregion

        #region 双方角色界面
        /// <summary>
        /// 玩家角色界面
        /// </summary>
        class PlayerUI
        {
            /// <summary>
            /// getPlayerUI matches on this id. It is set in recMatchInfo or watch and stays 0 until
            /// one of them runs.
            /// </summary>
            public uint playerID;
            public UISprite spriteHead;
            public UILabel labelName;
            public UILabel labelTitle;
            public UISlider sliderHp;
            public UISprite spriteHp;
            public GameObject goHpEffect;
            public Transform nodeEffect;
            public Transform nodeEffectQiangda;
        }
        #endregion


        GameObject mask;  //遮盖视图

        GameObject goLoading; //进度条
        UILabel labelTip;
        UISlider sliderLoading;
        UILabel labelPercent;

        UILabel labelHint; //提示，抢答成功/失败
        UILabel labelCountdown; //倒计时
        UILabel labelRound; //回合数
        UILabel labelTime; //计时
        UISlider sliderTime;
        UISprite spriteTime;
        UILabel labelRoomNo;

        /// <summary>
        /// Index 0 is the left side and 1 the right; most handlers reach an entry through
        /// getPlayerUI by player id, not by index.
        /// </summary>
        PlayerUI[] playerUI = new PlayerUI[2];



        /// <summary>
        /// The latest answer packet. Its nextQuestionID and questionIndex feed beginCountdown,
        /// nextQuestion and onAnswer. showPanel(false) sets it to null, and the book-download
        /// callback in recAnswer checks for that.
        /// </summary>
        BookMsg.RecAnswer answerInfo; //答题信息包

        /// <summary>
        /// Set by recMatchOver or by localBalance. nextQuestion ends the match only when this is
        /// set and no next question remains.
        /// </summary>
        BookMsg.RecMatchOver matchOver; //对决结果

        /// <summary>
        /// Seconds, reduced every frame by refreshTime. It starts four seconds below the server's
        /// figure.
        /// </summary>
        float leftTime;  //剩余游戏时间
        int totalTime;  //游戏总时间
        int totalQuestion; //总题数


        uint playerLeft;
        uint playerRight;

        /// <summary>
        /// Rises on each right answer by the left player and resets to 0 on a wrong answer by the
        /// left player or a right answer by the right player. A wrong answer by the right player
        /// leaves it unchanged.
        /// </summary>
        int combo; //对方连续错误题数

        System.Action<BookMsg.RecMatchOver> onPVPEnd; //如果是学校PK，对决结束时的回调
        /// <summary>
        /// Cleared by reqMatchReady and set by recMatchInfo. beginLoading polls it, and recAnswer
        /// drops packets while it is false.
        /// </summary>
        bool hasRecMatchInfo; //是否已经收到了对决信息包

        /// <summary>
        /// Handle of the running flashTimer, so refreshTime can stop the blinking when the clock
        /// reaches zero.
        /// </summary>
        Coroutine flashCoroutine; //计时器闪烁

        /// <summary>
        /// Stage positions handed to ChildMgr.showPvp11 with both players' looks, left and right.
        /// </summary>
        public Transform leftPoint;
        public Transform rightPoint;

        /// <summary>
        /// Every lookup uses a fixed hierarchy path. Renaming or moving a node in the prefab breaks
        /// the matching GetComponent or .gameObject call at startup.
        /// </summary>
        void Awake()
        {
            instance = this;
            window = transform.Find("Window").gameObject;
            #region 问题界面
            crossword = window.transform.Find("Question/Crossword").GetComponent<Crossword>();
            choice = window.transform.Find("Question/Choice").GetComponent<Choice>();
            linematch = window.transform.Find("Question/LineMatch").GetComponent<LineMatch>();
            labelQuestion = window.transform.Find("Question/Question").GetComponent<UILabel>();
            typewriter = labelQuestion.gameObject.GetComponent<TypewriterEffect>();
            spriteQuestionType = window.transform.Find("Question/Question/Type").GetComponent<UISprite>();
            #endregion

            #region 双方角色界面
            mask = window.transform.Find("Mask").gameObject;
            #endregion

            #region 进度条
            labelCountdown = window.transform.Find("Countdown").GetComponent<UILabel>();
            labelTime = window.transform.Find("Time/Label").GetComponent<UILabel>();
            sliderTime = window.transform.Find("Time/Slider").GetComponent<UISlider>();
            spriteTime = window.transform.Find("Time/Slider/Foreground").GetComponent<UISprite>();
            labelRound = window.transform.Find("Round").GetComponent<UILabel>();
            labelHint = window.transform.Find("Hint").GetComponent<UILabel>();
            labelRoomNo = window.transform.Find("RoomNo").GetComponent<UILabel>();


            // The loading bar is found under the panel root, not under Window, so it can stay
            // visible while the window is hidden.
            goLoading = transform.Find("Loading").gameObject;
            labelTip = transform.Find("Loading/Label").GetComponent<UILabel>();
            sliderLoading = goLoading.transform.Find("Slider").GetComponent<UISlider>();
            labelPercent = sliderLoading.transform.Find("Percent").GetComponent<UILabel>();
            #endregion

            playerUI[0] = new PlayerUI();
            playerUI[0].spriteHead = window.transform.Find("Player/Left/Head").GetComponent<UISprite>();
            playerUI[0].labelName = window.transform.Find("Player/Left/Name").GetComponent<UILabel>();
            playerUI[0].labelTitle = window.transform.Find("Player/Left/Title").GetComponent<UILabel>();
            playerUI[0].sliderHp = window.transform.Find("Player/Left/Hp").GetComponent<UISlider>();
            playerUI[0].spriteHp = window.transform.Find("Player/Left/Hp/Foreground").GetComponent<UISprite>();
            playerUI[0].goHpEffect = window.transform.Find("Player/Left/EffectHp").gameObject;
            playerUI[0].nodeEffect = window.transform.Find("Player/Left/NodeEffect");
            playerUI[0].nodeEffectQiangda = window.transform.Find("Player/Left/NodeEffectQiangda");
            playerUI[1] = new PlayerUI();
            playerUI[1].spriteHead = window.transform.Find("Player/Right/Head").GetComponent<UISprite>();
            playerUI[1].labelName = window.transform.Find("Player/Right/Name").GetComponent<UILabel>();
            playerUI[1].labelTitle = window.transform.Find("Player/Right/Title").GetComponent<UILabel>();
            playerUI[1].sliderHp = window.transform.Find("Player/Right/Hp").GetComponent<UISlider>();
            playerUI[1].spriteHp = window.transform.Find("Player/Right/Hp/Foreground").GetComponent<UISprite>();
            playerUI[1].goHpEffect = window.transform.Find("Player/Right/EffectHp").gameObject;
            playerUI[1].nodeEffect = window.transform.Find("Player/Right/NodeEffect");
            playerUI[1].nodeEffectQiangda = window.transform.Find("Player/Right/NodeEffectQiangda");
        }

        // Use this for initialization
        void Start()
        {
            // Each widget calls onAnswer when the player submits, which makes onAnswer the only
            // place an answer is sent to the server.
            crossword.init(gameObject, onAnswer);
            choice.init(onAnswer);
            linematch.init(onAnswer);

            // Handlers are registered in Start, so packets with these ids are not routed here
            // before the panel's first frame.
            MessageManager.register(11400, recMatchInfo);
            MessageManager.register(11401, recAnswer);
            MessageManager.register(11402, recMatchOver);
            MessageManager.register(11420, recMatchError);
        }

        /// <summary>
        /// Showing switches the background, music and game state and restarts the room timer.
        /// Hiding clears the stored packets. In both cases all pending Invokes and coroutines stop,
        /// including the heartbeat, a scheduled nextQuestion and the clock.
        /// </summary>
        public void showPanel(bool bShow)
        {
            if (bShow)
            {
                Global.curPanel = gameObject;
                BgManager.instance.show(BgManager.BgTex.Pvp);
                SoundManager.instance.playBgm(name); //播放一类界面的BGM

                Global.gameState = GameState.PK;

                //开始计时
                InterscholasticRoomPanel.instance.inRoom = true;
                InterscholasticRoomPanel.instance.inRoomTime = 0;
            }
            else
            {
                ChildMgr.instance.hide();
                Global.gameState = GameState.Normal;

                // With answerInfo null, a book download that finishes after the panel closes does
                // not go on to nextQuestion.
                answerInfo = null;
                matchOver = null;

                goLoading.SetActive(false);

                //停止计时
                InterscholasticRoomPanel.instance.inRoom = false;
            }
            window.SetActive(bShow);

            // Because this runs on both show and hide, any caller that shows the panel must start
            // its coroutines and InvokeRepeating after this call.
            CancelInvoke();
            StopAllCoroutines();
        }

        /// <summary>
        /// Returns the first entry whose playerID equals uid, or null when neither side matches,
        /// for example when a packet names a punished id of 0.
        /// </summary>
        PlayerUI getPlayerUI(uint uid)
        {
            foreach (PlayerUI p in playerUI)
            {
                if (p.playerID == uid)
                    return p;
            }
            return null;
        }

        /// <summary>
        /// Entry point for a match. rid and type go into Global.roomData. listBooks is stored only
        /// for SchoolPK. onEnd is kept for the school-match result, and err is stored as the room's
        /// error callback.
        /// </summary>
        public void begin(uint rid, RoomData.GameType type, List<uint> listBooks = null, System.Action<BookMsg.RecMatchOver> onEnd = null, System.Action err = null)
        {
            // The old panel is hidden through Global.curPanel before showPanel(true) below makes
            // this panel the current one. Reversing the order would send the hide message to this
            // panel.
            Global.curPanel.SendMessage("showPanel", false);
            SchoolPKHall.instance.showPanel(false,false);
            showPanel(true);

            SchoolPKHallPanel.instance.showMvpPanel(false);

            Global.roomData.gameType = type;
            Global.roomData.roomID = rid;
            Global.roomData.onError = err;

            if (type == RoomData.GameType.PKRobot)
                Global.setTips(labelTip,3);
            else
                Global.setTips(labelTip,4);

            onPVPEnd = onEnd;

            // The coroutine's first two seconds run before any network call, so the book list set
            // just below is in place before reqMatchReady is sent.
            StartCoroutine(beginLoading());

            if (type == RoomData.GameType.SchoolPK)
            {
                Global.roomData.books = listBooks;
            }
        }

        /// <summary>
        /// Fills the loading bar for two seconds, sends the ready request, then waits until six
        /// seconds after start for recMatchInfo. If the info never arrives, it shows an alert and
        /// returns to the main panel.
        /// </summary>
        IEnumerator beginLoading()
        {
            goLoading.SetActive(true);
            BgManager.instance.show(BgManager.BgTex.Answer);
            window.SetActive(false);
            sliderLoading.value = 0.0f;
            float time = Time.time; //记录开始计时时间
            // The first phase is a fixed two-second fill, whatever the network does. For example,
            // after 1.5 s the bar reads 0.75 and the label shows 75%.
            while (Time.time - time < 2.0f) {
                sliderLoading.value = (Time.time - time) / 2.0f;
                labelPercent.text = ((int)(sliderLoading.value * 100)).ToString() + "%";
                yield return null;
            }

            // The ready request goes out only after the first phase, so the wait for a reply is
            // about four seconds.
            reqMatchReady();

            goLoading.SetActive(true);
            for (int i = 0; i < 2; i++)
            {
                // The wait is measured from the same start time as the first phase, so the loop
                // stops six seconds after beginLoading began.
                while (Time.time - time < 6.0f) {
                    if (hasRecMatchInfo) {
                        goLoading.SetActive(false);
                        window.SetActive(true);
                        BgManager.instance.show(BgManager.BgTex.Pvp);
                        yield break;
                    }
                    else {
                        // The bar restarts every two seconds while waiting. At 3.5 s elapsed, (3.5
                        // % 2) / 2 = 0.75, shown as 75%.
                        sliderLoading.value = ((Time.time - time) % 2.0f) / 2.0f;
                        labelPercent.text = ((int)(sliderLoading.value * 100)).ToString() + "%";
                        yield return null;
                    }
                }
            }

            // This runs only when six seconds pass without recMatchInfo. If recMatchInfo does
            // arrive, its call to showPanel(true) in initGame stops this coroutine first.
            ConfirmPanel.instance.show("对方玩家未加入房间！", ConfirmTemplate.OK);
            showPanel(false);
            MainPanel.instance.showPanel(true);
        }

        /// <summary>
        /// Same two-second fill as beginLoading, with no ready request. It then hides the loading
        /// bar and calls watch to lay out both players for a watcher.
        /// </summary>
        IEnumerator beginWatching()
        {
            goLoading.SetActive(true);
            window.SetActive(false);
            PvpRoomPanel.instance.showPanel(false);
            sliderLoading.value = 0.0f;
            float time = Time.time; //记录开始计时时间
            while (Time.time - time < 2.0f)
            {
                sliderLoading.value = (Time.time - time) / 2.0f;
                labelPercent.text = ((int)(sliderLoading.value * 100)).ToString() + "%";
                yield return null;
            }

            goLoading.SetActive(false);
            window.SetActive(true);
            BgManager.instance.show(BgManager.BgTex.Pvp);

            watch(); //解析并开始
        }

        /// <summary>
        /// Clears hasRecMatchInfo before sending, so only a match-info packet that arrives after
        /// this request lets beginLoading continue.
        /// </summary>
        void reqMatchReady()
        {
            hasRecMatchInfo = false;
            ReqMatchReady m = new ReqMatchReady();
            m.userID = (uint)Global.userData.userID;
            m.roomID = Global.roomData.roomID;
            NetManager.instance.sendMessage(m, SEVER_TYPE.GAME_SERVER);
        }

        /// <summary>
        /// Handles packet 11400. It rebuilds Global.roomData from the packet, sets up both sides,
        /// then starts the game and the heartbeat.
        /// </summary>
        void recMatchInfo(int id,byte[] data){
            hasRecMatchInfo = true;
            BookMsg.RecMatchInfo m = new BookMsg.RecMatchInfo(data);

            Global.roomData.clear();
            Global.roomData.roomID = m.roomID;

            // A robot or PVP match plays from the one book the server picked. A school match keeps
            // the book list set in begin.
            if (Global.roomData.gameType == RoomData.GameType.PKRobot || Global.roomData.gameType == RoomData.GameType.PVP)
            {
                Global.roomData.books.Clear();
                Global.roomData.books.Add(m.bookID);
            }
                


            
            // Each member is stored by user id. The local user's own entry sets the room's member
            // type, and owner, participant and watchers are recorded by role.
            foreach (BookMsg.RoomMemberInfo mem in m.listMember)
            {

                Global.roomData.member[mem.userID] = mem;
                if (mem.userID == Global.userData.userID)
                {
                    Global.roomData.memberType = (RoomMemberType)mem.memberType;
                    
                }
                  

                if ((RoomMemberType)mem.memberType == RoomMemberType.roomOwner)
                {
                    
                    Global.roomData.roomOwner = mem.userID;
                    
                }
                else if ((RoomMemberType)mem.memberType == RoomMemberType.participant)
                    Global.roomData.participant = mem.userID;
                else if ((RoomMemberType)mem.memberType == RoomMemberType.watcher)
                {
                    Global.roomData.watcher.Add(mem.userID);
                }
                    
            }
            Global.roomData.state = RoomData.RoomState.Matching;


            //按左右两边摆放玩家
            playerLeft = Global.roomData.roomOwner;
            playerRight = Global.roomData.participant;
            // For a player, the local user always ends up on the left. For example, with owner 7,
            // participant 9 and local user 9, left becomes 9 and right becomes 7. Watchers keep
            // the owner on the left.
            if (playerRight == Global.userData.userID)
            {
                playerRight = playerLeft;
                playerLeft = (uint)Global.userData.userID;
            }


            // getPlayerUI depends on these ids, so they must be set before the lookups below.
            playerUI[0].playerID = playerLeft;
            playerUI[1].playerID = playerRight;


            BookMsg.RoomMemberInfo left = Global.roomData.member[playerLeft];
            PlayerUI ui = getPlayerUI(playerLeft);

            Global.setHead(ui.spriteHead, left.clothID, left.sex);
            Global.setClass(ui.labelTitle, (int)left.gradeNo, (int)left.classNo);
            ui.labelName.text = left.name;

            BookMsg.RoomMemberInfo right = Global.roomData.member[playerRight];
            ui = getPlayerUI(playerRight);

            Global.setHead(ui.spriteHead, right.clothID, right.sex);
            Global.setClass(ui.labelTitle, (int)right.gradeNo, (int)right.classNo);
            ui.labelName.text = right.name;

            ChildMgr.instance.showChilds(true);
            ChildMgr.instance.showPvp11(name, left.sex, (int)left.clothID, (int)left.petID, right.sex, (int)right.clothID, (int)right.petID, leftPoint, rightPoint);

            // Four seconds are taken off, the same span as beginCountdown's four one-second waits.
            // A packet with totalTime 184 gives a clock of 180.
            totalTime = m.totalTime - 3 - 1;
            leftTime = m.leftTime - 3 - 1;
            totalQuestion = m.totalQuestion;
            // initGame calls showPanel(true), which stops every coroutine and Invoke on this
            // panel, including beginLoading. The heartbeat is therefore started after it, or it
            // would be cancelled at once.
            initGame(left.hp, right.hp);

            // Calls reqInterscholasticHeart every matchHeartStep seconds until CancelInvoke stops
            // it on match end, error or panel change.
            InvokeRepeating("reqInterscholasticHeart", Global.gameData.matchHeartStep, Global.gameData.matchHeartStep);

        }

        /// <summary>
        /// Resets labels, the clock and the widgets, and sets both HP bars from the given values.
        /// </summary>
        void initGame(int leftHp, int rightHp)
        {
            labelRoomNo.text = Global.roomData.roomID.ToString();
            labelRound.text = "0/" + totalQuestion + "题";
            labelQuestion.text = string.Empty;
            spriteQuestionType.spriteName = "PvpPK界面_普通题";

            sliderTime.value = 1.0f;
            labelTime.text = Global.formatTime((int)leftTime);
            labelTime.color = Color.white;
            spriteTime.color = Color.white;
            spriteTime.gameObject.SetActive(true);

            // HP arrives on a 0 to 100 scale, and the slider uses 0 to 1, so 80 HP shows as 0.8.
            playerUI[0].sliderHp.value = leftHp / 100.0f;
            playerUI[0].spriteHp.color = Color.white;
            playerUI[0].goHpEffect.SetActive(false);
            playerUI[1].sliderHp.value = rightHp / 100.0f;
            playerUI[1].spriteHp.color = Color.white;
            playerUI[1].goHpEffect.SetActive(false);

            labelHint.text = string.Empty;
            combo = 0;

            crossword.gameObject.SetActive(false);
            choice.gameObject.SetActive(false);
            linematch.gameObject.SetActive(false);

            goLoading.SetActive(false);
            window.SetActive(true);
            // Watchers keep the mask on, so they never get to answer.
            showMask(Global.roomData.isWatcher());
            // Equal times mean the server's clock had not started, so the countdown plays.
            // Otherwise this is a rejoin into a running match, and the clock resumes straight
            // away.
            if (leftTime == totalTime)
            {
                PvpRoomPanel.instance.showPanel(false);
                showPanel(true);
                StartCoroutine(beginCountdown());
            }
            else
            {
                PvpFacePanel.instance.showPanel(false);
                showPanel(true);
                StartCoroutine(refreshTime()); //刷新计时器
            }
        }

        //倒计时
        IEnumerator beginCountdown()
        {
            // 隐藏题目
            labelQuestion.transform.parent.gameObject.SetActive(false);
            labelHint.gameObject.SetActive(false);

            labelCountdown.gameObject.SetActive(true);

            // Four one-second steps (3, 2, 1, GO) before the first question appears.
            labelCountdown.text = "3";
            yield return new WaitForSeconds(1.0f);
            labelCountdown.text = "2";
            yield return new WaitForSeconds(1.0f);
            labelCountdown.text = "1";
            yield return new WaitForSeconds(1.0f);
            labelCountdown.text = "GO";
            yield return new WaitForSeconds(1.0f);

            labelCountdown.gameObject.SetActive(false);

            //显示第1题
            labelQuestion.transform.parent.gameObject.SetActive(true);
            labelHint.gameObject.SetActive(true);

            QuestionData question = null;
            // Reads answerInfo, so a RecAnswer packet must have arrived before GO finishes. If the
            // question is not found, the label stays empty, but the clock still starts.
            question = getQuestion(answerInfo.nextQuestionID);//得到问题结构QuestionData
            if (question != null)
            {
                labelQuestion.text = question.question;
                // Short questions are typed slower. A 15-character question is revealed at 4
                // characters per second, about 4 s, and a 40-character one at 8 per second, 5 s.
                typewriter.charsPerSecond = question.question.Length < 20 ? 4 : 8;
                typewriter.ResetToBeginning(question.question);
            }

            StartCoroutine(refreshTime()); //刷新计时器
        }

        /// <summary>
        /// Searches the room books in list order and returns the first match, or null when no book
        /// has the question.
        /// </summary>
        QuestionData getQuestion(uint questionID)
        {
            QuestionData question = null;
            foreach (uint b in Global.roomData.books)
            {
                question = DataManager.instance.getQuestionData((int)b, (int)answerInfo.nextQuestionID);
                if (question != null)
                    break;
            }
            return question;
        }

        /// <summary>
        /// Masks the widgets at once so the player cannot answer twice, then sends the result: 1
        /// for right and -1 for wrong, tagged with the current question index.
        /// </summary>
        void onAnswer(bool right, string answer)
        {
            showMask(true);

            //发送答题结果
            ReqAnswer m = new ReqAnswer();
            m.userID = (uint)Global.userData.userID;
            m.roomID = Global.roomData.roomID;  //roomID
            m.questionIndex = answerInfo.questionIndex;  //题号（第几题）
            m.right = right ? (sbyte)1 : (sbyte)-1;   //答题结果
            NetManager.instance.sendMessage(m, SEVER_TYPE.GAME_SERVER);

        }

        /// <summary>
        /// Handles packet 11401. It plays effects for whoever answered, lowers the punished
        /// player's HP bar, stores the packet and schedules the next question.
        /// </summary>
        void recAnswer(int id, byte[] data) {

            // Packets that arrive after the match ends, or before recMatchInfo, are dropped
            // without touching answerInfo.
            if (!window.activeInHierarchy) {
                //如果PVP界面没有激活（对战结束），直接返回
                return;
            }

            if (!hasRecMatchInfo) {
                //如果没等到比赛开始，那么直接把答题丢掉
                return;
            }

            BookMsg.RecAnswer m = new BookMsg.RecAnswer(data);
                
            
            // An answerID of 0 means nobody answered, so no effects play and no HP changes.
            if (m.answerID != 0) //存在回答问题的玩家
            {
                //抢答效果
                if (m.answerID == playerLeft) 
                {

                 // For a player, the left side is always the local user, which is why the
                 // non-watcher hints here say "you".
                 EffectManager.instance.playEffect(EffectManager.EffectType.PvpQiangdaLeft, playerUI[0].nodeEffectQiangda.localPosition, false);
                    if (m.right == 1)
                    {
                        combo++;
                        // Streaks of 3 to 9 map onto seven consecutive effect types, e.g. a combo
                        // of 5 plays Combo3 + 2.
                        if (combo >= 3 && combo <= 9) //显示连击效果
                            EffectManager.instance.playEffect(EffectManager.EffectType.Combo3 + (combo - 3));

                        SoundManager.instance.playerSe(SoundManager.SoundEffect.AnswerRight);
                        EffectManager.instance.playEffect(EffectManager.EffectType.PvpRight, playerUI[0].nodeEffect.localPosition, false);

                       
                       

                        ChildMgr.instance.playPvp11(ChildMgr.AnimationType.Right,ChildMgr.AnimationType.Wrong);
                        if (Global.roomData.isWatcher())
                            labelHint.text = Global.roomData.member[playerLeft].name + "抢答成功，" + Global.roomData.member[playerRight].name + "损失[f00700]" + m.punishedHP + "[ffffff]点智力值";
                        else
                            labelHint.text = "你抢答成功，对手损失[f00700]" + m.punishedHP + "[ffffff]点智力值";

                    }
                    else
                    {
                        combo = 0;
                        SoundManager.instance.playerSe(SoundManager.SoundEffect.AnswerWrong);
                        EffectManager.instance.playEffect(EffectManager.EffectType.PvpWrong, playerUI[0].nodeEffect.localPosition, false);

                        ChildMgr.instance.playPvp11(ChildMgr.AnimationType.Wrong,ChildMgr.AnimationType.Right);
                        if (Global.roomData.isWatcher())
                            labelHint.text = Global.roomData.member[playerLeft].name + "抢答失败，损失[f00700]" + m.punishedHP + "[ffffff]点智力值";
                        else
                            labelHint.text = "你抢答失败，损失[f00700]" + m.punishedHP + "[ffffff]点智力值";

                    }
                }
                else if (m.answerID == playerRight)
                {
                    EffectManager.instance.playEffect(EffectManager.EffectType.PvpQiangdaRight, playerUI[1].nodeEffectQiangda.localPosition, false);

                    if (m.right == 1)
                    {
                        combo = 0;
                        EffectManager.instance.playEffect(EffectManager.EffectType.PvpRight, playerUI[1].nodeEffect.localPosition, false);

                        ChildMgr.instance.playPvp11(ChildMgr.AnimationType.Wrong, ChildMgr.AnimationType.Right);
                        if (Global.roomData.isWatcher())
                        {
                            SoundManager.instance.playerSe(SoundManager.SoundEffect.AnswerRight);
                            labelHint.text = Global.roomData.member[playerRight].name + "抢答成功，" + Global.roomData.member[playerLeft].name + "损失[f00700]" + m.punishedHP + "[ffffff]点智力值";
                        }
                        else
                        {
                            // Sounds follow the local player's point of view: the opponent's right
                            // answer plays the wrong-answer sound, and the opponent's wrong answer
                            // (570) plays the right-answer sound. Watchers hear them as given.
                            SoundManager.instance.playerSe(SoundManager.SoundEffect.AnswerWrong);
                            labelHint.text = "对手抢答成功，你损失[f00700]" + m.punishedHP + "[ffffff]点智力值";
                        }
                    }
                    else
                    {
                        EffectManager.instance.playEffect(EffectManager.EffectType.PvpWrong, playerUI[1].nodeEffect.localPosition, false);

                        ChildMgr.instance.playPvp11(ChildMgr.AnimationType.Right, ChildMgr.AnimationType.Wrong);
                        if (Global.roomData.isWatcher())
                        {
                            SoundManager.instance.playerSe(SoundManager.SoundEffect.AnswerWrong);

                            labelHint.text = Global.roomData.member[playerRight].name + "抢答失败，损失[f00700]" + m.punishedHP + "[ffffff]点智力值";
                        }
                        else
                        {
                            SoundManager.instance.playerSe(SoundManager.SoundEffect.AnswerRight);

                            labelHint.text = "对手抢答失败，对手损失[f00700]" + m.punishedHP + "[ffffff]点智力值";
                        }
                    }
                }

                // The HP bar drops by punishedHP / 100 over one second, so punishedHP 20 takes 0.2
                // off the bar.
                PlayerUI player = getPlayerUI(m.punishedID);
                if(player != null)
                    StartCoroutine(decreaseHp(player.sliderHp, m.punishedHP / 100.0f, player.goHpEffect));
            }

            showMask(true);
            // Stored before the book check, so a download callback or a delayed nextQuestion reads
            // this packet.
            answerInfo = m;

            // Collects the room books not yet in DataManager. A book id of 0 ends the handler
            // here, with answerInfo stored but no next question scheduled.
            List<int> ids = new List<int>();
            foreach (uint b in Global.roomData.books)
            {
                if (b == 0)
                    return;
                if (DataManager.instance.getBookData((int)b) == null)
                    ids.Add((int)b);
            }

            // Missing books are downloaded first, and nextQuestion runs from the callback, not on
            // a timer.
            if (ids.Count > 0)
            {
                ConfirmPanel.instance.show("正在下载书目。。。", ConfirmTemplate.Text, 8);
                BookManager.instance.downloadBooks(ids, delegate () {
                    ConfirmPanel.instance.hide();
                    // The screen may have closed, and dropped the packet, while the books came.
                    if (answerInfo != null)
                        nextQuestion();
                });
            }
            else if (m.answerID == 0)
            {
                //没有玩家回答问题
                nextQuestion();
            }
            else if (m.nextQuestionType == 2)
            {
                // After a question of type 2, the special-question effect plays and the delay is
                // four seconds instead of two.
                EffectManager.instance.playEffect(EffectManager.EffectType.PvpTeshuti, 2);
                Invoke("nextQuestion", 4);
            }
            else
            {
                //2秒后下一道题目
                Invoke("nextQuestion", 2);
            }

        }

        /// <summary>
        /// Lays out both sides for a watcher: owner on the left, participant on the right, with no
        /// swap. It then shows both characters.
        /// </summary>
        void watch() {

            playerLeft = Global.roomData.roomOwner;
            playerRight = Global.roomData.participant;
            playerUI[0].playerID = playerLeft;
            playerUI[1].playerID = playerRight;

            BookMsg.RoomMemberInfo left = Global.roomData.member[playerLeft];
            PlayerUI ui = getPlayerUI(playerLeft);

            Global.setHead(ui.spriteHead, left.clothID, left.sex);
            Global.setClass(ui.labelTitle, (int)left.gradeNo, (int)left.classNo);
            ui.labelName.text = left.name;


            BookMsg.RoomMemberInfo right = Global.roomData.member[playerRight];
            ui = getPlayerUI(playerRight);

            Global.setHead(ui.spriteHead, right.clothID, right.sex);
            Global.setClass(ui.labelTitle, (int)right.gradeNo, (int)right.classNo);
            ui.labelName.text = right.name;

            ChildMgr.instance.showChilds(true);
            ChildMgr.instance.showPvp11(name, left.sex, (int)left.clothID, (int)left.petID, right.sex, (int)right.clothID, (int)right.petID, leftPoint, rightPoint);
        }

        /// <summary>
        /// Shows the question named in answerInfo. With no next question, it ends the match only if
        /// a result is already stored. Otherwise refreshTime or recMatchOver ends it later.
        /// </summary>
        void nextQuestion()
        {

            if (answerInfo.nextQuestionID > 0)
            {
                //显示下一题
                if (!Global.roomData.isWatcher())
                {
                    // Watchers stay masked. A player's mask, set in onAnswer or recAnswer, is
                    // lifted here.
                    showMask(false);
                }


                // The counter shows the packet's questionIndex over the total, for example 3/10.
                labelRound.text = answerInfo.questionIndex + "/" + totalQuestion + "题";
                labelHint.text = string.Empty;
                QuestionData question = getQuestion(answerInfo.nextQuestionID);

                // When the id is found in no room book, this logs the book list and the id, and shows
                // no question.
                if (question == null)
                {
                    string ids = "";
                    foreach (uint b in Global.roomData.books)
                    {

                        ids += (int)b + ",";
                    }
                    DebugManager.instance.addLog("roombook: " + ids + "   nextQuestionID: " + answerInfo.nextQuestionID);
                    return;
                }


                DebugManager.instance.addLog("nextQuestion: " + answerInfo.answerID + " " + answerInfo.questionIndex + " " + answerInfo.right + " " + answerInfo.punishedID + " " + answerInfo.punishedHP + " " + answerInfo.nextQuestionID + " " + answerInfo.nextQuestionType);

                labelQuestion.text = question.question;
                typewriter.charsPerSecond = question.question.Length < 20 ? 4 : 8;
                typewriter.ResetToBeginning(question.question);



                // Type 1 shows the normal tag, 2 the special tag and 3 the overtime tag. Other
                // values keep the previous tag.
                if (answerInfo.nextQuestionType == 1)
                    spriteQuestionType.spriteName = "PvpPK界面_普通题";
                else if (answerInfo.nextQuestionType == 2)
                    spriteQuestionType.spriteName = "PvpPK界面_特殊题";
                else if (answerInfo.nextQuestionType == 3)
                    spriteQuestionType.spriteName = "PvpPK界面_加时题";

                crossword.gameObject.SetActive(false);
                choice.gameObject.SetActive(false);
                linematch.gameObject.SetActive(false);
                // All three widgets are hidden first, so only one is active. An unrecognised
                // question type falls back to the choice widget.
                if (question.type == (int)ChildType.Crossword)
                {
                    crossword.setQuestion(question);
                    crossword.gameObject.SetActive(true);
                }
                else if (question.type == (int)ChildType.Linematch)
                {
                    linematch.setQuestion(question);
                    linematch.gameObject.SetActive(true);
                }
                else if (question.type == (int)ChildType.Choice)
                {
                    choice.setQuestion(question);
                    choice.gameObject.SetActive(true);
                }
                else
                {
                    //无答题题型默认转为选择题显示     
                    choice.setQuestion(question);
                    choice.gameObject.SetActive(true);
                }
            }
            else if (matchOver != null)
            {
                // Leaves two seconds for the last answer's effects before the result is shown.
                StartCoroutine(waitTimeOver(2.0f));
            }
        }

        void showMask(bool bShow)
        {
            mask.SetActive(bShow);
        }

        /// <summary>
        /// Runs once per frame until leftTime reaches zero, updating the label and the bar. It then
        /// hides the bar, stops the blinking and starts waitTimeOver after five seconds.
        /// </summary>
        IEnumerator refreshTime()
        {
            while (leftTime > 0.0f)
            {
                leftTime -= Time.deltaTime;
                labelTime.text = Global.formatTime((int)leftTime);
                // The bar is the share of time left: 45 s of 180 gives 0.25.
                sliderTime.value = leftTime / totalTime;

                // The colour check lets this branch run only once, on the first frame under 20 s,
                // so only one flashTimer is started.
                if (leftTime < 20 && labelTime.color != Color.red)
                {
                    labelTime.color = Color.red;
                    spriteTime.color = Color.red;
                    flashCoroutine = StartCoroutine(flashTimer());
                }

                yield return null;
            }

            //倒计时结束
            leftTime = 0.0f;
            // Hidden after the flash is stopped, so a blink that was active does not leave the bar
            // showing.
            spriteTime.gameObject.SetActive(false);
            if (flashCoroutine != null)
            {
                StopCoroutine(flashCoroutine);
                flashCoroutine = null;
            }
            StartCoroutine(waitTimeOver(5.0f));
        }

        /// <summary>
        /// Toggles the time bar every half second while the room is in the Matching state, or until
        /// refreshTime stops it.
        /// </summary>
        IEnumerator flashTimer()
        {
            while (Global.roomData.state == RoomData.RoomState.Matching)
            {
                spriteTime.gameObject.SetActive(!spriteTime.gameObject.activeInHierarchy);
                yield return new WaitForSeconds(0.5f);
            }
        }

        /// <summary>
        /// Lowers the slider linearly over one second, then sets the exact end value. Below 0.3 it
        /// turns the bar red and shows the low-HP effect once.
        /// </summary>
        IEnumerator decreaseHp(UISlider slider, float reduce, GameObject effect)
        {
            float hp = slider.value;
            float time = Time.time;
            while (Time.time - time < 1.0f)
            {
                // For example, from 0.5 with reduce 0.3, the bar reads 0.35 at 0.5 s, turns red
                // after about 0.67 s and ends at 0.2.
                slider.value = hp - reduce * (Time.time - time);
                if (slider.value < 0.3f && slider.foregroundWidget.GetComponent<UISprite>().color != Color.red)
                {
                    slider.foregroundWidget.GetComponent<UISprite>().color = Color.red;
                    effect.SetActive(true);
                }
                yield return null;
            }
            slider.value = hp - reduce;
        }

        /// <summary>
        /// After the delay, shows the result for robot and PVP matches or passes it to the
        /// school-match callback. If no server result exists, localBalance builds one from the HP
        /// bars.
        /// </summary>
        IEnumerator waitTimeOver(float second)
        {
            yield return new WaitForSeconds(second);

            // The panel may have closed during the delay, for example after a forced end in
            // recMatchOver. In that case nothing is shown.
            if (!window.activeInHierarchy)
            {
                //如果PVP界面没有激活（对战结束），直接返回
                yield break;
            }

            if (Global.roomData.gameType == RoomData.GameType.PKRobot || Global.roomData.gameType == RoomData.GameType.PVP)
            {
                if (matchOver == null)
                    localBalance();

                PvpResultPanel.instance.showResult(matchOver);
            }
            else if (Global.roomData.gameType == RoomData.GameType.SchoolPK)
            {
                if (matchOver == null)
                    localBalance();

                // onPVPEnd is cleared after use, so if a second waitTimeOver runs later (from
                // nextQuestion and recMatchOver both), the callback is not fired again.
                if(onPVPEnd != null) {
                    onPVPEnd(matchOver);
                    CancelInvoke("reqInterscholasticHeart");
                    onPVPEnd = null;
                }
            }

        }

        /// <summary>
        /// Builds a result from the two HP bars. The side with the higher bar is passed first with
        /// type 0, and equal bars give type 1 with the left player first.
        /// </summary>
        void localBalance()
        {
            float hpLeft = getPlayerUI(playerLeft).sliderHp.value;
            float hpRight = getPlayerUI(playerRight).sliderHp.value;
            if (hpLeft > hpRight)
            {
                matchOver = new BookMsg.RecMatchOver(0, playerLeft, playerRight, 100);

            }
            else if (hpLeft < hpRight)
            {
                matchOver = new BookMsg.RecMatchOver(0, playerRight, playerLeft, 100);

            }
            else if (hpLeft == hpRight)
            {
                matchOver = new BookMsg.RecMatchOver(1, playerLeft, playerRight, 100);
            }
        }

        /// <summary>
        /// Handles packet 11402. It stores the result and stops the heartbeat. Type 3 shows the
        /// result at once, and any other type waits two seconds through waitTimeOver.
        /// </summary>
        void recMatchOver(int id, byte[] data)
        {

            BookMsg.RecMatchOver m = new BookMsg.RecMatchOver(data);
            matchOver = m;
            CancelInvoke("reqInterscholasticHeart");
            if (m.type == 3) //强制中断比赛
            {
                if (Global.roomData.gameType == RoomData.GameType.PKRobot || Global.roomData.gameType == RoomData.GameType.PVP)
                {
                    PvpResultPanel.instance.showResult(m);
                }
                else if (Global.roomData.gameType == RoomData.GameType.SchoolPK)
                {
                    if (onPVPEnd != null)
                    {
                        onPVPEnd(m);
                        onPVPEnd = null;
                    }
                }
            }
            else
            {
                StartCoroutine(waitTimeOver(2.0f));
            }
        }

        /// <summary>
        /// Handles packet 11420. It stops the heartbeat and shows the opponent-dropped alert, and
        /// the panel stays open.
        /// </summary>
        void recMatchError(int id, byte[] data)
        {
            CancelInvoke("reqInterscholasticHeart");
            ConfirmPanel.instance.show("对方玩家已掉线！", ConfirmTemplate.OK);
        }

        void reqInterscholasticHeart()
        {

            // Skipped while the window is hidden, for example during loading or after the match
            // closed.
            if (!window.activeInHierarchy)
            {
                //如果PVP界面没有激活（对战结束），直接返回
                return;
            }

            // Sent every matchHeartStep seconds through InvokeRepeating from recMatchInfo.
            InterscholasticRoomPanel.instance.matchHeart();
        }
    }
}
