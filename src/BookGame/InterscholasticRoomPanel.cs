/*
 * Runs the client side of a two-school quiz match room: a loading bar, a countdown, the question
 * and its answer widget, both schools' five player slots and scores, and replies to server
 * messages. begin shows the panel and runs the loading coroutine, and when that ends it sends a
 * ready request. The room-info message then fills the left and right sides, putting school2 on the
 * left when it is the user's school, and maps every user id to its record and UI slot before
 * starting the countdown or resuming play. Each answer message plays feedback, updates the scores
 * and calls nextQuestion two seconds later. nextQuestion shows the next question or, when the next
 * id is 0, leaves the room. While the user plays, a repeating heartbeat runs, and a counter that
 * each reply resets opens a reconnect dialog if replies stop.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using BookMsg;

namespace BookGame
{
public class InterscholasticRoomPanel : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it points at the most recently awakened panel; other code reaches this
    /// panel through it.
    /// </summary>
    public static InterscholasticRoomPanel instance;


    private GameObject window;
    /// <summary>
    /// Head sprites use atlasGray in the Fail state and atlasLight in the Normal, Answering or
    /// Prepare state; Offline leaves whichever atlas was last set.
    /// </summary>
    public UIAtlas atlasGray;
    public UIAtlas atlasLight;
    private GameObject btnBack;

    /// <summary>
    /// The three answer widgets. nextQuestion turns on only one of them for each question, and each
    /// one reports back through onAnswer, which Start registers.
    /// </summary>
    private Crossword crossword;
    private Choice choice;
    private LineMatch linematch;
    private UILabel labelQuestion;
    private TypewriterEffect typewriter;

    /// <summary>
    /// Shown whenever the user should not answer: at room start unless isAnswer is set, right after
    /// sending an answer, and through the two seconds before the next question. nextQuestion lowers
    /// it only when isAnswer is set.
    /// </summary>
    private GameObject mask;

    /// <summary>
    /// Loading screen pieces; beginLoading fills them over a fixed two seconds.
    /// </summary>
    private GameObject goLoading;
    private UISlider sliderLoading;
    private UILabel labelTip;
    private UILabel labelPercent;

    /// <summary>
    /// The round label reads "index/total题". The time label and slider follow roomInfo.leftTime as
    /// startTimer counts it down.
    /// </summary>
    private UILabel labelCountdown;
    private UILabel labelRound;
    private UILabel labelTime;
    private UISlider sliderTime;
    private UISprite spriteTime;


    /// <summary>
    /// Index of the question on screen. It is 0 until nextQuestion shows one in this room, and
    /// onInterscholasticAnswer plays no feedback while it is 0.
    /// </summary>
    private int questionIndex = 0;

    /// <summary>
    /// UI handles for one side: schoolUI[0] is the left side and schoolUI[1] the right. Awake fills
    /// each side's five player slots from the nodes P1 to P5.
    /// </summary>
    private class SchoolUI
    {
        public UILabel labelName;
        public UILabel labelScore;
        public Transform nodeChild;
        public UILabel nodeChildName;
        public Transform nodeEffect;

        /// <summary>
        /// showMatchRoom indexes leftSchool.listPlayer and rightSchool.listPlayer by these five
        /// positions, so each list needs at least five entries.
        /// </summary>
        public PlayerUI[] uiPlayer = new PlayerUI[5];
    }

    /// <summary>
    /// Compared with the int state field of the player records and state messages from the server.
    /// </summary>
    private enum PlayerState
    {
        /// <summary>
        /// Offline shows the slot's offline effect and leaves the head atlas unchanged.
        /// </summary>
        Offline=-1,
        Fail = 0,       //未参加
        Normal = 1,     //参加
        Answering = 2,  //答题中
        Prepare=3,      //准备
    }

    /// <summary>
    /// One player slot: head, name, title, up to three hp pips, a border, and the prepare and
    /// offline effects.
    /// </summary>
    private class PlayerUI
    {
        public UISprite spriteHead;
        public UILabel labelName;
        public UILabel labelTitle;

        /// <summary>
        /// Pip n shows when hp is greater than n-1, so hp 2 shows Hp1 and Hp2 and hides Hp3, and hp
        /// 0 hides all three.
        /// </summary>
        public UISprite spriteHp1;
        public UISprite spriteHp2;
        public UISprite spriteHp3;

        public UISprite spriteHighLight;

        public Transform nodeEffect;
        public GameObject effectAnswerer;
        public GameObject effectPrepare;
        public GameObject effectOffline;
        public GameObject effectFail;
    }

    private SchoolUI[] schoolUI = new SchoolUI[2];


    /// <summary>
    /// Latest room info. showPanel(false) sets it back to null. The answer and watcher handlers
    /// ignore messages while it is null, and those handlers and the player-state handler drop
    /// messages that carry another roomId.
    /// </summary>
    private OnInterscholasticRoomInfo roomInfo;
    /// <summary>
    /// Latest answer message. nextQuestion reads its next question id and its index, so no question
    /// is shown until one arrives.
    /// </summary>
    private OnInterscholasticAnswer answerInfo=null;
    /// <summary>
    /// Maps each user id to its player record and UI slot. showMatchRoom overwrites entries for
    /// each room, a repeated id keeps its last slot, and hiding the panel clears the map. State
    /// messages write into the record stored here, and refreshPlayerUI draws from it.
    /// </summary>
    Dictionary<uint, KeyValuePair<InterscholasticRoomPlayerInfo, PlayerUI>> dicPlayer = new Dictionary<uint, KeyValuePair<InterscholasticRoomPlayerInfo, PlayerUI>>();

    /// <summary>
    /// Starts true and becomes false only when showMatchRoom finds the user's id in either school's
    /// list. It decides whether the heartbeat runs, whether the quit button shows, and which answer
    /// feedback plays.
    /// </summary>
    private bool isWatcher = true;
    /// <summary>
    /// True while the user is one of the two current answerers; nextQuestion then lowers the mask.
    /// </summary>
    private bool isAnswer = false;
    /// <summary>
    /// Runs once when the loading bar finishes and is then set to null; begin sets it to send the
    /// ready request.
    /// </summary>
    System.Action onLoadingEnd;
    System.Action onMatchEnd;

    /// <summary>
    /// User ids of the current answerer on each side, 0 when none is known. refreshChild needs both
    /// ids in dicPlayer.
    /// </summary>
    uint playerLeft = 0;
    uint playerRight = 0;
    /// <summary>
    /// Sent with every answer, and used to ask the hall to re-enter the match when the room ends or
    /// the user quits.
    /// </summary>
    ulong matchId;

    InterscholasticRoomSchoolInfo leftSchool = new InterscholasticRoomSchoolInfo();              //显示的左右学堂信息(可能调整过位置)
    InterscholasticRoomSchoolInfo rightSchool = new InterscholasticRoomSchoolInfo();
    bool isChangeSchool = false;        //左右学堂信息调整过位置到右侧
    /// <summary>
    /// Shown only to watchers; a click leaves the room through quitMatchRoom.
    /// </summary>
    private GameObject btnQuitRoom;

    /// <summary>
    /// Finds every widget by a fixed child path. Each path must exist, because every result is
    /// dereferenced straight away.
    /// </summary>
    private void Awake()
    {
        instance = this;
        window = transform.Find("Window").gameObject;
        btnBack = window.transform.Find("BackButton").gameObject;
        mask = window.transform.Find("Mask").gameObject;

        crossword = window.transform.Find("Question/Crossword").GetComponent<Crossword>();
        choice = window.transform.Find("Question/Choice").GetComponent<Choice>();
        linematch = window.transform.Find("Question/LineMatch").GetComponent<LineMatch>();
        labelQuestion = window.transform.Find("Question/Question").GetComponent<UILabel>();
        typewriter = labelQuestion.gameObject.GetComponent<TypewriterEffect>();


        labelCountdown = window.transform.Find("Countdown").GetComponent<UILabel>();
        labelTime = window.transform.Find("Time/Label").GetComponent<UILabel>();
        sliderTime = window.transform.Find("Time/Slider").GetComponent<UISlider>();
        spriteTime = window.transform.Find("Time/Slider/Foreground").GetComponent<UISprite>();
        labelRound = window.transform.Find("Round").GetComponent<UILabel>();

        goLoading = transform.Find("Loading").gameObject;
        sliderLoading = goLoading.transform.Find("Slider").GetComponent<UISlider>();
        labelTip = transform.Find("Loading/Label").GetComponent<UILabel>();
        labelPercent = sliderLoading.transform.Find("Percent").GetComponent<UILabel>();

        // Each slot's nodes sit under a path such as "SchoolLeft/Player/P1", with the slot number
        // counting from 1.
        string nodeName = string.Empty;
        schoolUI[0] = new SchoolUI();
        SchoolUI s1 = schoolUI[0];
        s1.labelName = window.transform.Find("SchoolLeft/Name").GetComponent<UILabel>();
        s1.labelScore = window.transform.Find("SchoolLeft/Score").GetComponent<UILabel>();
        s1.nodeChild = window.transform.Find("SchoolLeft/Child");
        s1.nodeChildName = window.transform.Find("SchoolLeft/Child/Name").GetComponent<UILabel>();
        s1.nodeEffect = window.transform.Find("SchoolLeft/NodeEffect");

        for (int i = 0; i < 5; i++)
        {
            s1.uiPlayer[i] = new PlayerUI();
            PlayerUI ui = s1.uiPlayer[i];
            nodeName = "SchoolLeft/Player/P" + (i + 1);
            ui.spriteHead = window.transform.Find(nodeName + "/Head").GetComponent<UISprite>();
            ui.labelName = window.transform.Find(nodeName + "/Name").GetComponent<UILabel>();
            ui.labelTitle = window.transform.Find(nodeName + "/Title").GetComponent<UILabel>();

            ui.spriteHp1 = window.transform.Find(nodeName + "/Hp/Hp1").GetComponent<UISprite>();
            ui.spriteHp2 = window.transform.Find(nodeName + "/Hp/Hp2").GetComponent<UISprite>();
            ui.spriteHp3 = window.transform.Find(nodeName + "/Hp/Hp3").GetComponent<UISprite>();

            ui.spriteHighLight = window.transform.Find(nodeName + "/Head/Border").GetComponent<UISprite>();

            ui.nodeEffect = window.transform.Find(nodeName + "/NodeEffect");
            ui.effectPrepare = window.transform.Find(nodeName + "/EffectPrepare").gameObject;
            ui.effectOffline = window.transform.Find(nodeName + "/EffectOffline").gameObject;
            ui.effectFail = window.transform.Find(nodeName + "/EffectFail").gameObject;
        }

        // The right side uses the same layout under "SchoolRight", with the same five slots.
        schoolUI[1] = new SchoolUI();
        SchoolUI s2 = schoolUI[1];
        s2.labelName = window.transform.Find("SchoolRight/Name").GetComponent<UILabel>();
        s2.labelScore = window.transform.Find("SchoolRight/Score").GetComponent<UILabel>();
        s2.nodeChild = window.transform.Find("SchoolRight/Child");
        s2.nodeChildName = window.transform.Find("SchoolRight/Child/Name").GetComponent<UILabel>();

        s2.nodeEffect = window.transform.Find("SchoolRight/NodeEffect");

        for (int i = 0; i < 5; i++)
        {
            s2.uiPlayer[i] = new PlayerUI();
            PlayerUI ui = s2.uiPlayer[i];
            nodeName = "SchoolRight/Player/P" + (i + 1);
            ui.spriteHead = window.transform.Find(nodeName + "/Head").GetComponent<UISprite>();
            ui.labelName = window.transform.Find(nodeName + "/Name").GetComponent<UILabel>();
            ui.labelTitle = window.transform.Find(nodeName + "/Title").GetComponent<UILabel>();

            ui.spriteHp1 = window.transform.Find(nodeName + "/Hp/Hp1").GetComponent<UISprite>();
            ui.spriteHp2 = window.transform.Find(nodeName + "/Hp/Hp2").GetComponent<UISprite>();
            ui.spriteHp3 = window.transform.Find(nodeName + "/Hp/Hp3").GetComponent<UISprite>();

            ui.spriteHighLight = window.transform.Find(nodeName + "/Head/Border").GetComponent<UISprite>();

            ui.nodeEffect = window.transform.Find(nodeName + "/NodeEffect");
            ui.effectPrepare = window.transform.Find(nodeName + "/EffectPrepare").gameObject;
            ui.effectOffline = window.transform.Find(nodeName + "/EffectOffline").gameObject;
        }
        btnQuitRoom = window.transform.Find("Quit").gameObject;

    }


    /// <summary>
    /// Registers handlers for six server messages and wires the three answer widgets to onAnswer.
    /// Start runs once, so these are set once for the life of the component.
    /// </summary>
    void Start()
    {
        MessageManager.register((int)PacketDefine.MSG_INTERSCHOLASTIC_ROOM_INFO, onInterscholasticRoomInfo);
        MessageManager.register((int)PacketDefine.MSG_INTERSCHOLASTIC_ANSWER, onInterscholasticAnswer);
        MessageManager.register((int)PacketDefine.MSG_INTERSCHOLASTIC_PLAYER_INFO, onInterscholasticPlayerInfo);
        MessageManager.register((int)PacketDefine.MSG_INTERSCHOLASTIC_WATCHER_JOIN, onInterscholasticWatcherJoin);
        MessageManager.register((int)PacketDefine.MSG_INTERSCHOLASTIC_WATCHER_LEAVE, onInterscholasticWatcherLeave);
        MessageManager.register((int)PacketDefine.MSG_INTERSCHOLASTIC_HEART, recInterscholasticHeart);

        
        UIEventListener.Get(btnQuitRoom).onClick = (go) =>
        {
            quitMatchRoom();
        };

        // The crossword widget also receives this panel's GameObject.
        crossword.init(gameObject, onAnswer);
        choice.init(onAnswer);
        linematch.init(onAnswer);
    }

    /// <summary>
    /// Showing marks the user as in the room, resets inRoomTime, makes this panel current and
    /// switches the background and music. Hiding returns to the normal game state and drops the
    /// room, answer and player data along with both callbacks.
    /// </summary>
    public void showPanel(bool bShow)
    {
        window.SetActive(bShow);
        goLoading.SetActive(false);
        if (bShow)
        {
            // The confirm panel is hidden and the children are shown before this panel becomes
            // Global.curPanel.
            ConfirmPanelInter.instance.hide();

            ChildMgr.instance.showChilds(true);

            inRoom = true;
            inRoomTime = 0;
            Global.curPanel = gameObject;
            BgManager.instance.show(BgManager.BgTex.NewPvp);
            // The background music is chosen by this GameObject's name.
            SoundManager.instance.playBgm(name);
            Global.gameState = GameState.Interscholastic;
        }
        else
        {
            ChildMgr.instance.hide();
            Global.gameState = GameState.Normal;
            inRoom = false;
            roomInfo = null;
            answerInfo = null;
            dicPlayer.Clear();
            onLoadingEnd = null;
            onMatchEnd = null;
        }
        // Runs on both show and hide, so every pending Invoke (heartbeat, nextQuestion, time
        // counter) and every coroutine (loading, countdown, timer, flashing) stops. Callers must
        // start new ones only after calling this.
        CancelInvoke();
        StopAllCoroutines();
    }

    /// <summary>
    /// Enters a room. onLoadingEnd is set before showPanel(true), which clears it only when hiding,
    /// and the loading coroutine starts last because showPanel stops all coroutines.
    /// </summary>
    public void begin(ulong roomId, ulong matchid, System.Action onEnd = null)
    {
        onMatchEnd = onEnd;

        Global.setTips(labelTip);

        // The ready request carries both the room id and the match id passed to begin.
        onLoadingEnd = () =>
        {
            ReqInterscholasticReady req = new ReqInterscholasticReady();
            req.matchId = matchid;
            req.roomId = roomId;
            NetManager.instance.sendMessage(req, SEVER_TYPE.GAME_SERVER);
        };
        matchId = matchid;

        SchoolPKHall.instance.showPanel(false, false);
        // Hides whichever panel is current before showPanel(true) makes this one current.
        Global.curPanel.SendMessage("showPanel", false);
        ChildMgr.instance.clearChilds();
        showPanel(true);

        StartCoroutine(beginLoading());
    }

    /// <summary>
    /// Fills the bar linearly over two seconds; at 0.5 s it reads 0.25 and "25%". If onLoadingEnd
    /// is still set, it sends ready and keeps the loading screen up until showMatchRoom's
    /// showPanel(true) hides it. With no callback and an answer already held, it reveals the window
    /// and resumes the question and timer.
    /// </summary>
    IEnumerator beginLoading()
    {
        goLoading.SetActive(true);
        BgManager.instance.show(BgManager.BgTex.Answer);
        window.SetActive(false);
        sliderLoading.value = 0f;

        float t = Time.time;
        while (Time.time - t < 2f)
        {
            sliderLoading.value = (Time.time - t) / 2f;
            labelPercent.text = ((int)(sliderLoading.value * 100)).ToString() + "%";
            yield return null;
        }

        if (onLoadingEnd != null)
        {
            onLoadingEnd();
            onLoadingEnd = null;
        }
        else if (answerInfo != null)
        {
            goLoading.SetActive(false);
            window.SetActive(true);
            BgManager.instance.show(BgManager.BgTex.NewPvp);
            nextQuestion();
            StartCoroutine(startTimer());
        }
    }

    /// <summary>
    /// Handles the room-info message. If the user's school is school2, it goes into the left slots
    /// and isChangeSchool records the swap, which onInterscholasticAnswer needs in order to map the
    /// two scores.
    /// </summary>
    void onInterscholasticRoomInfo(int id, byte[] data)
    {
        OnInterscholasticRoomInfo info = new OnInterscholasticRoomInfo(data);

        roomInfo = info;
        leftSchool = roomInfo.school1;
        rightSchool = roomInfo.school2;
        isChangeSchool = false;
        if (Global.userData.schoolID == roomInfo.school2.schoolId)
        {
            leftSchool = roomInfo.school2;
            rightSchool = roomInfo.school1;
            isChangeSchool = true;
        }

        // If any of the room's books is missing locally, checkBooks starts a download and returns
        // true. The handler then stops and runs again with the same data once the download ends,
        // so the room is shown only when every book is present.
        if (checkBooks(info.listBooks, () =>
        {
            onInterscholasticRoomInfo(id, data);
        }))
            return;

        showMatchRoom();

        // Only players send heartbeats, first after matchHeartStep seconds and then every
        // matchHeartStep seconds. The timer is started after showMatchRoom's showPanel call, so
        // that call's CancelInvoke does not remove it.
        if (!isWatcher)//非观察
        {
            InvokeRepeating("reqInterscholasticHeart", Global.gameData.matchHeartStep, Global.gameData.matchHeartStep);
        }
    }

    /// <summary>
    /// Draws the whole room from leftSchool and rightSchool, resolves the watcher and answerer
    /// roles, resets the question area, and then either counts down or resumes play.
    /// </summary>
    void showMatchRoom()
    {
        schoolUI[0].labelName.text = leftSchool.name;
        schoolUI[0].labelScore.text = leftSchool.score.ToString();

        // Start as a watcher and clear the flag only if the user's id is found among either
        // school's players; the answerers too are only this room's.
        isWatcher = true;
        playerLeft = playerRight = 0;

        // Fills the left slots in list order, registering and drawing each record; a player in the
        // Answering state becomes playerLeft.
        for (int i = 0; i < schoolUI[0].uiPlayer.Length; i++)
        {
            InterscholasticRoomPlayerInfo p = leftSchool.listPlayer[i];
            dicPlayer[p.userId] = new KeyValuePair<InterscholasticRoomPlayerInfo, PlayerUI>(p, schoolUI[0].uiPlayer[i]);
            refreshPlayerUI(p.userId);

            if (p.userId == Global.userData.userID) isWatcher = false;

            if (p.state == (int)PlayerState.Answering)
                playerLeft = p.userId;
        }

        schoolUI[1].labelName.text = rightSchool.name;
        schoolUI[1].labelScore.text = rightSchool.score.ToString();

        for (int i = 0; i < schoolUI[1].uiPlayer.Length; i++)
        {
            InterscholasticRoomPlayerInfo p = rightSchool.listPlayer[i];
            dicPlayer[p.userId] = new KeyValuePair<InterscholasticRoomPlayerInfo, PlayerUI>(p, schoolUI[1].uiPlayer[i]);
            refreshPlayerUI(p.userId);

            if (p.userId == Global.userData.userID) isWatcher = false;

            if (p.state == (int)PlayerState.Answering)
                playerRight = p.userId;
        }

        // The user answers only if the user is one of the two current answerers; a player who is
        // not answering also sees the mask.
        isAnswer = playerLeft == Global.userData.userID || playerRight == Global.userData.userID;
        // When either side has no answerer yet, playerLeft or playerRight is 0, and refreshChild
        // logs and shows no children.
        refreshChild();

        questionIndex = 0;

        // Reads "0/total题" until the first question arrives.
        labelRound.text = "0/" + roomInfo.totalQuestion + "题";
        labelQuestion.text = string.Empty;
        sliderTime.value = 1;
        labelTime.text = Global.formatTime(roomInfo.totalTime);
        labelTime.color = Color.white;
        spriteTime.color = Color.white;
        spriteTime.gameObject.SetActive(true);

        crossword.gameObject.SetActive(false);
        choice.gameObject.SetActive(false);
        linematch.gameObject.SetActive(false);

        mask.SetActive(!isAnswer);
        // Hides the loading screen and shows the window. It also stops all coroutines and invokes,
        // so the countdown or timer below starts fresh.
        showPanel(true);

        if (roomInfo == null)
        {
            DebugManager.instance.addError("InterscholasticRoomPanel roomInfo is null");
        }

        // leftTime equal to totalTime means the match has not started, so the 3-2-1-GO countdown
        // runs. Any other value means the user joined midway, so the current question and the
        // timer resume at once; nextQuestion shows nothing until an answer message is held.
        if (roomInfo.leftTime == roomInfo.totalTime)
        {
            StartCoroutine(beginCountdown());
        }
        else
        {
            nextQuestion();
            StartCoroutine(startTimer());
        }

        btnQuitRoom.SetActive(isWatcher);
    }


    /// <summary>
    /// Collects the ids that have no local BookData. If any are missing, it shows an eight-second
    /// notice with no buttons, downloads them, hides the notice and calls onFinish, and returns
    /// true. With none missing, including an empty list, it returns false and never calls onFinish.
    /// onFinish is called directly, so a caller that can reach the download needs to pass one.
    /// </summary>
    bool checkBooks(List<uint> listBooks, System.Action onFinish = null)
    {
        List<int> books = new List<int>();
        foreach (uint id in listBooks)
        {
            BookData book = DataManager.instance.getBookData((int)id);
            if (book == null)
            {
                books.Add((int)id);
            }
        }

        if (books.Count > 0)
        {
            ConfirmPanel.instance.show("正在下载书目。。。", btnCount: 0, delay: 8f);
            BookManager.instance.downloadBooks(books, () =>
            {
                ConfirmPanel.instance.hide(false);
                onFinish();
            });
            return true;
        }
        return false;
    }

    /// <summary>
    /// Hides the question area and steps through 3, 2, 1 and GO one second apart, four seconds in
    /// all, then restores the area and starts the first question and the timer.
    /// </summary>
    IEnumerator beginCountdown()
    {
        labelQuestion.transform.parent.gameObject.SetActive(false);
        labelCountdown.gameObject.SetActive(true);
        labelCountdown.text = "3";
        yield return new WaitForSeconds(1.0f);
        labelCountdown.text = "2";
        yield return new WaitForSeconds(1.0f);
        labelCountdown.text = "1";
        yield return new WaitForSeconds(1.0f);
        labelCountdown.text = "GO";
        yield return new WaitForSeconds(1.0f);
        labelCountdown.gameObject.SetActive(false);
        labelQuestion.transform.parent.gameObject.SetActive(true);

        nextQuestion();
        StartCoroutine(startTimer());
    }

    /// <summary>
    /// Searches the room's books in list order and returns the first question found, or null when
    /// no book has it. The lookup reads answerInfo.nextQuestionID; its one caller passes that same
    /// value as questionID.
    /// </summary>
    QuestionData getQuestion(uint questionID)
    {
        QuestionData qData = null;
        foreach (uint bookID in roomInfo.listBooks)
        {
            qData = DataManager.instance.getQuestionData((int)bookID, (int)answerInfo.nextQuestionID);
            if (qData != null)
                break;
        }
        return qData;
    }
    /// <summary>
    /// Called by whichever widget is active. It raises the mask until nextQuestion lowers it and
    /// sends right as 1 or -1 along with the room, the match and answerInfo's question index. The
    /// answer string is not sent.
    /// </summary>
    void onAnswer(bool right, string answer)
    {
        mask.SetActive(true);
        ReqInterscholasticAnswer req = new ReqInterscholasticAnswer();
        req.roomId = roomInfo.roomId;
        req.questionIndex = answerInfo.questionIndex;
        req.right = right ? (sbyte)1 : (sbyte)-1;
        req.matchId = matchId;
        NetManager.instance.sendMessage(req, SEVER_TYPE.GAME_SERVER);
    }
    /// <summary>
    /// Handles the answer message. answerInfo is replaced before the null-room check, so an answer
    /// that arrives before any room info is still kept for beginLoading and nextQuestion.
    /// </summary>
    private void onInterscholasticAnswer(int id, byte[] data)
    {
        OnInterscholasticAnswer last = answerInfo;
        answerInfo = new OnInterscholasticAnswer(data);
        if (roomInfo == null) return;
        if (answerInfo.roomId != roomInfo.roomId)
        {
            // Another room's answer leaves this room's one in place.
            answerInfo = last;
            DebugManager.instance.addError("InterscholasticRoomPanel.onInterscholasticAnswer roomId error " + data);
            return;
        }

        if (questionIndex == 0)//重连刷题
        {
        }
        else if (answerInfo.answerId == 0)//没人答对
        {
            SoundManager.instance.playerSe(SoundManager.SoundEffect.AnswerWrong);
            showAnswerEffect(true, false);
            showAnswerEffect(false, false);
        }
        else
        {
            // In the player branch below, a right-side answer plays swapped sounds while the
            // effect follows the result. For example, a correct right-side answer plays the
            // AnswerWrong sound and PvpRight at the right node, and the left child plays Wrong
            // while the right child plays Right.
            bool right = answerInfo.right == 1;
            // A player hears the right side's answers as the other school's; a watcher has its own view below.
            if (!isWatcher)
            if (isLeft(answerInfo.answerId))
            {
                if (right)
                {
                    SoundManager.instance.playerSe(SoundManager.SoundEffect.AnswerRight);
                    EffectManager.instance.playEffect(EffectManager.EffectType.PvpRight, schoolUI[0].nodeEffect.localPosition);
                }
                else
                {
                    SoundManager.instance.playerSe(SoundManager.SoundEffect.AnswerWrong);
                    EffectManager.instance.playEffect(EffectManager.EffectType.PvpWrong, schoolUI[0].nodeEffect.localPosition);
                }
                showAnswerEffect(true, right);
                showAnswerEffect(false, !right);
            }
            else
            {
                if (right)
                {
                    SoundManager.instance.playerSe(SoundManager.SoundEffect.AnswerWrong);
                    EffectManager.instance.playEffect(EffectManager.EffectType.PvpRight, schoolUI[1].nodeEffect.localPosition);
                }
                else
                {
                    SoundManager.instance.playerSe(SoundManager.SoundEffect.AnswerRight);
                    EffectManager.instance.playEffect(EffectManager.EffectType.PvpWrong, schoolUI[1].nodeEffect.localPosition);
                }
                showAnswerEffect(true, !right);
                showAnswerEffect(false, right);
            }

            // Watchers hear each answer's true result on both sides, with the same effects and
            // animations that players see.
            if (isWatcher)//观察者显示视角
            {
                if (isLeft(answerInfo.answerId))
                {
                    if (right)
                    {
                        SoundManager.instance.playerSe(SoundManager.SoundEffect.AnswerRight);
                        EffectManager.instance.playEffect(EffectManager.EffectType.PvpRight, schoolUI[0].nodeEffect.localPosition);
                    }
                    else
                    {
                        SoundManager.instance.playerSe(SoundManager.SoundEffect.AnswerWrong);
                        EffectManager.instance.playEffect(EffectManager.EffectType.PvpWrong, schoolUI[0].nodeEffect.localPosition);
                    }
                    showAnswerEffect(true, right);
                    showAnswerEffect(false, !right);
                }
                else
                {
                    if (right)
                    {
                        SoundManager.instance.playerSe(SoundManager.SoundEffect.AnswerRight);
                        EffectManager.instance.playEffect(EffectManager.EffectType.PvpRight, schoolUI[1].nodeEffect.localPosition);
                    }
                    else
                    {
                        SoundManager.instance.playerSe(SoundManager.SoundEffect.AnswerWrong);
                        EffectManager.instance.playEffect(EffectManager.EffectType.PvpWrong, schoolUI[1].nodeEffect.localPosition);
                    }
                    showAnswerEffect(true, !right);
                    showAnswerEffect(false, right);
                }

            }

        }

        // schoolScore1 and schoolScore2 follow the server's school order, so they are swapped when
        // isChangeSchool is set. With 30 and 50 from the server and the swap, the left side shows
        // 50 and the right side 30.
        leftSchool.score = answerInfo.schoolScore1;
        rightSchool.score = answerInfo.schoolScore2;
        if (isChangeSchool)
        {
            leftSchool.score = answerInfo.schoolScore2;
            rightSchool.score = answerInfo.schoolScore1;
        }

        if (int.Parse(schoolUI[0].labelScore.text) > leftSchool.score)
        {
        }
        else if (int.Parse(schoolUI[1].labelScore.text) > rightSchool.score)
        {
        }

        schoolUI[0].labelScore.text = leftSchool.score.ToString();
        schoolUI[1].labelScore.text = rightSchool.score.ToString();

        // The mask stays up for the two seconds before nextQuestion. A showPanel or CancelInvoke
        // call in that gap drops the pending call.
        mask.SetActive(true);
        Invoke("nextQuestion", 2f);
    }


    /// <summary>
    /// A positive nextQuestionID shows that question. A value of 0 ends the match: the heartbeat
    /// stops, the panel hides and the hall is asked to re-enter the match.
    /// </summary>
    void nextQuestion()
    {
        if (answerInfo == null) return;
        if (answerInfo.nextQuestionID > 0)
        {
            if (isAnswer)
                mask.SetActive(false);
            labelRound.text = answerInfo.questionIndex + "/" + roomInfo.totalQuestion + "题";
            questionIndex = answerInfo.questionIndex;
            QuestionData qData = getQuestion(answerInfo.nextQuestionID);
            // A question that no room book holds is logged along with the room's book list, and
            // the method returns before the widgets are switched.
            if (qData == null)
            {
                string books = string.Empty;
                foreach (int id in roomInfo.listBooks)
                {
                    books += id + ",";
                }
                DebugManager.instance.addError("nextQuestion error: books:" + books + " nextQuestionID:" + answerInfo.nextQuestionID);
                return;
            }
            labelQuestion.text = qData.question;
            // Short questions, under 20 characters, type at 4 characters a second and longer ones
            // at 8. A 16-character question takes 4 s, and a 40-character one takes 5 s.
            typewriter.charsPerSecond = qData.question.Length < 20 ? 4 : 8;
            typewriter.ResetToBeginning(qData.question);

            crossword.gameObject.SetActive(false);
            choice.gameObject.SetActive(false);
            linematch.gameObject.SetActive(false);

            // Crossword and LineMatch have their own widgets; ABCD and any other type use the
            // choice widget.
            if (qData.type == (int)ShowType.Crossword)
            {
                crossword.setQuestion(qData);
                crossword.gameObject.SetActive(true);
            }
            else if (qData.type == (int)ShowType.LineMatch)
            {
                linematch.setQuestion(qData);
                linematch.gameObject.SetActive(true);
            }
            else if (qData.type == (int)ShowType.ABCD)
            {
                choice.setQuestion(qData);
                choice.gameObject.SetActive(true);
            }
            else
            {
                choice.setQuestion(qData);
                choice.gameObject.SetActive(true);
            }
        }
        else if (answerInfo.nextQuestionID == 0)
        {
            CancelInvoke("reqInterscholasticHeart");
            showPanel(false);
            InterscholasticHall.instance.reqEnterMatch(matchId);
        }
    }




    /// <summary>
    /// Ignored while the window is hidden. Each state entry is written into its record in
    /// dicPlayer, and then its slot is redrawn. An unknown user id is logged and abandons the rest
    /// of that message's entries.
    /// </summary>
    private void onInterscholasticPlayerInfo(int id, byte[] data)
    {
        if (!window.activeInHierarchy) return;
        OnInterscholasticPlayerState info = new OnInterscholasticPlayerState(data);
        if (info.roomId != roomInfo.roomId)
        {
            DebugManager.instance.addError("InterscholasticRoomPanel.onInterscholasticPlayerInfo roomId error " + data);
            return;
        }

        foreach (InterscholasticRoomPlayerState state in info.listState)
        {
            if (!dicPlayer.ContainsKey(state.userId))
            {
                DebugManager.instance.addError("InterscholasticRoomPanel.onInterscholasticPlayerInfo error " + state.userId);
                return;
            }

            KeyValuePair<InterscholasticRoomPlayerInfo, PlayerUI> schoolUser = dicPlayer[state.userId];
            InterscholasticRoomPlayerInfo player = schoolUser.Key;

            if (state.hp < player.hp)
            {
            }

            // An Answering state names its side's answerer, checked against the left list. The
            // children are redrawn only when that id changes, and isAnswer is recomputed either
            // way.
            if (state.state == (int)PlayerState.Answering)
            {
                bool refresh = false;
                if (isLeft(state.userId))
                {
                    if (playerLeft != state.userId)
                    {
                        refresh = true;
                    }
                    playerLeft = state.userId;
                }
                else
                {
                    if (playerRight != state.userId)
                    {
                        refresh = true;
                    }
                    playerRight = state.userId;
                }

                if(refresh)
                {
                    refreshChild();
                }

                isAnswer = playerLeft == Global.userData.userID || playerRight == Global.userData.userID;
            }
            else if (state.state == (int)PlayerState.Prepare)
            {
                
            }
            // The new state, hp and score go into the dicPlayer record before refreshPlayerUI and
            // later refreshChild calls read it.
            player.state = state.state;
            player.hp = state.hp;
            player.score = state.score;

            refreshPlayerUI(state.userId);
        }
    }

    /// <summary>
    /// Draws one slot from its record: atlas by state, head from cloth and sex, name and title, hp
    /// pips, border and effects. The border shows for everyone except an answering player. The
    /// prepare effect shows only for left-side players in the Prepare state.
    /// </summary>
    void refreshPlayerUI(uint userId)
    {
        
        if (!dicPlayer.ContainsKey(userId))
        {
            DebugManager.instance.addError("InterscholasticRoomPanel.refreshPlayerUI error " + userId);
            return;
        }
        KeyValuePair<InterscholasticRoomPlayerInfo, PlayerUI> schoolUser = dicPlayer[userId];
        InterscholasticRoomPlayerInfo player = schoolUser.Key;
        PlayerUI pUI = schoolUser.Value;
        

        if (player.state == (int)PlayerState.Fail)
        {
            pUI.spriteHead.atlas = atlasGray;
        }
        else if (player.state == (int)PlayerState.Normal 
            || player.state == (int)PlayerState.Answering 
            || player.state == (int)PlayerState.Prepare)
        {
            pUI.spriteHead.atlas = atlasLight;
        }
        Global.setHead(pUI.spriteHead, player.clothId, player.sex);

        pUI.labelName.text = player.name;
        TitleData title = DataManager.instance.getTitleByID((int)player.title);
        pUI.labelTitle.text = title.name;

        pUI.spriteHp1.gameObject.SetActive(player.hp > 0);
        pUI.spriteHp2.gameObject.SetActive(player.hp > 1);
        pUI.spriteHp3.gameObject.SetActive(player.hp > 2);
        pUI.spriteHighLight.gameObject.SetActive(player.state != (int)PlayerState.Answering);

        pUI.effectPrepare.SetActive(player.state == (int)PlayerState.Prepare&&isLeft(player.userId));
        pUI.effectOffline.SetActive(player.state == (int)PlayerState.Offline);
    }

    /// <summary>
    /// A linear search of the displayed left list. Any id not in it, including 0 or an unknown id,
    /// counts as the right side.
    /// </summary>
    bool isLeft(uint uid)
    {
        List<InterscholasticRoomPlayerInfo> listPlayer = leftSchool.listPlayer;
        foreach (InterscholasticRoomPlayerInfo player in listPlayer)
        {
            if (player.userId == uid)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Takes the left list when its schoolId is the user's school and otherwise the right list,
    /// then searches it for uid.
    /// </summary>
    bool isSchoolmate(uint uid)
    {
        List<InterscholasticRoomPlayerInfo> listPlayer = leftSchool.schoolId == Global.userData.schoolID
            ? leftSchool.listPlayer : rightSchool.listPlayer;

        foreach (InterscholasticRoomPlayerInfo player in listPlayer)
        {
            if (player.userId == uid)
                return true;
        }
        return false;
    }
    /// <summary>
    /// Shows the two current answerers' children, left in schoolUI[0]'s node and right in
    /// schoolUI[1]'s node, with their names. If either id is absent from dicPlayer, such as 0 when
    /// a side has no answerer yet, it only logs.
    /// </summary>
    void refreshChild()
    {
        if (!dicPlayer.ContainsKey(playerLeft)
            || !dicPlayer.ContainsKey(playerRight))
        {
            DebugManager.instance.addError("InterscholasticRoomPanel.refreshChild error " + playerLeft + " " + playerRight);
            return;
        }

        KeyValuePair<InterscholasticRoomPlayerInfo, PlayerUI> schoolUser1 = dicPlayer[playerLeft];
        InterscholasticRoomPlayerInfo player1 = schoolUser1.Key;
        KeyValuePair<InterscholasticRoomPlayerInfo, PlayerUI> schoolUser2 = dicPlayer[playerRight];
        InterscholasticRoomPlayerInfo player2 = schoolUser2.Key;
        ChildMgr.instance.showPvp11(
            name,
            player1.sex, (int)player1.clothId, (int)player1.petId,
            player2.sex, (int)player2.clothId, (int)player2.petId,
            schoolUI[0].nodeChild, schoolUI[1].nodeChild);
        schoolUI[0].nodeChildName.text = player1.name;
        schoolUI[1].nodeChildName.text = player2.name;
    }

    /// <summary>
    /// left maps to child index 0 and the right side to index 1; success picks the Right or the
    /// Wrong animation.
    /// </summary>
    void showAnswerEffect(bool left,bool success)
    {
        int index = left ? 0 : 1;
        ChildMgr.AnimationType at = success ? ChildMgr.AnimationType.Right : ChildMgr.AnimationType.Wrong;
        ChildMgr.instance.play(index, at);
    }

    /// <summary>
    /// Counts roomInfo.leftTime down in seconds by frame time and writes the result back into
    /// roomInfo. The slider is left over total, so 45 of 90 gives 0.5. Below 20 s the label and bar
    /// turn red and flashTimer starts, and the colour check keeps it from starting twice.
    /// </summary>
    IEnumerator startTimer()
    {
        while (roomInfo.leftTime > 0)
        {
            roomInfo.leftTime -= Time.deltaTime;
            labelTime.text = Global.formatTime((int)roomInfo.leftTime);
            sliderTime.value = roomInfo.leftTime / roomInfo.totalTime;

            if (roomInfo.leftTime < 20 && labelTime.color != Color.red )
            {
                labelTime.color = Color.red;
                spriteTime.color = Color.red;
                StartCoroutine(flashTimer());
            }
            yield return null;
        }
    }

    /// <summary>
    /// Toggles the time bar's foreground every half second while Global.roomData.state is Matching.
    /// It stops when that state changes or when showPanel stops all coroutines.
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
    /// Lowers a slider linearly by reduce over one second. From 0.8 with reduce 0.6, it reads 0.5
    /// at half a second and ends at exactly 0.2. Dropping below 0.3 turns the foreground red and
    /// shows the effect, once.
    /// </summary>
    IEnumerator decreaseHp(UISlider slider,float reduce, GameObject effect)
    {
        float val = slider.value;
        float startTime = Time.time;
        while (Time.time - startTime < 1f)
        {
            slider.value = val - reduce * (Time.time - startTime);
            if (slider.value<0.3f && slider.foregroundWidget.GetComponent<UISprite>().color!=Color.red)
            {
                slider.foregroundWidget.GetComponent<UISprite>().color = Color.red;
                effect.SetActive(true);
            }
            yield return null;
        }
        slider.value = val - reduce;
    }


    /// <summary>
    /// Checks only that the message is for the current room; nothing on screen changes.
    /// </summary>
    private void onInterscholasticWatcherJoin(int id, byte[] data)
    {
        OnInterscholasticWatcherJoin info = new OnInterscholasticWatcherJoin(data);
        if (roomInfo == null) return;
        if (info.roomId != roomInfo.roomId)
        {
            DebugManager.instance.addError("InterscholasticRoomPanel.onInterscholasticWatcherJoin roomId error " + data);
            return;
        }
    }

    /// <summary>
    /// Like the join handler, it only checks the room id and changes nothing on screen.
    /// </summary>
    private void onInterscholasticWatcherLeave(int id, byte[] data)
    {
        OnInterscholasticWatcherLeave info = new OnInterscholasticWatcherLeave(data);
        if (roomInfo == null) return;

        if (info.roomId != roomInfo.roomId)
        {
            DebugManager.instance.addError("InterscholasticRoomPanel.onInterscholasticWatcherLeave roomId error " + data);
            return;
        }
    }

    #region 基本信息
    /// <summary>
    /// Seconds counted by InvokeCalTime since a heartbeat went unanswered; showPanel(true) and each
    /// reply reset it to 0.
    /// </summary>
    public int inRoomTime = 0;
    public bool inRoom = false;
    /// <summary>
    /// Called by name through InvokeRepeating, and skipped while the window is hidden.
    /// </summary>
    public void reqInterscholasticHeart()
    {
        if (!window.activeInHierarchy) return;
        matchHeart();
    }
    /// <summary>
    /// Sends one heartbeat. While in the room it makes sure the one-second counter is running
    /// without starting a second copy; outside the room it stops the counter.
    /// </summary>
    public void matchHeart()
    {
        ReqInterscholasticHeart req = new ReqInterscholasticHeart();
        req.userId = (uint)Global.userData.userID;
        NetManager.instance.sendMessage(req, SEVER_TYPE.GAME_SERVER);

        if (!inRoom)
        {
            CancelInvoke("InvokeCalTime");
        }
        else
        {
            if (!IsInvoking("InvokeCalTime"))
                InvokeRepeating("InvokeCalTime", 0, 1);
        }
    }
    /// <summary>
    /// Any reply resets and stops the counter, and the next heartbeat restarts it, so the counter
    /// runs only while a reply is outstanding.
    /// </summary>
    private void recInterscholasticHeart(int id, byte[] data)
    {
        RecInterscholasticHeart info = new RecInterscholasticHeart(data);
        inRoomTime = 0;
        CancelInvoke("InvokeCalTime");
    }
    private void InvokeCalTime()
    {
        inRoomTime++;

        // With matchHeartStep set to 5, the limit is 11. The counter starts at once and ticks each
        // second, so inRoomTime reaches 12 and opens the dialog about eleven seconds after the
        // unanswered heartbeat.
        if (inRoomTime > 2 * Global.gameData.matchHeartStep + 1)//超时没有收到信息则弹出与服务器失去连接，是否重连对话框
        {
            CancelInvoke("InvokeCalTime");
            inRoomTime = 0;
            // The first callback reconnects and logs in again automatically only when the game
            // state is past Connected and an account and password are stored; otherwise it logs
            // out, just as the second callback does.
            ConfirmPanel.instance.show("与服务器失去连接，是否重连？", 2, () =>
            {
                if (Global.gameState > GameState.Connected && PlayerPrefs.HasKey("account") && PlayerPrefs.HasKey("password"))
                {
                    Global.hidePanels();
                    GameManager.instance.connectServer(() => { LoginPanel.instance.autoLogin(); });
                }
                else
                {
                    Global.logOut();
                }
            },
            () =>
            {
                Global.logOut();
            }, false);
        }
    }

    /// <summary>
    /// The same exit as the end of the match in nextQuestion: stop the heartbeat, hide the panel
    /// and ask the hall to re-enter the match.
    /// </summary>
    private void quitMatchRoom()
    {
        CancelInvoke("reqInterscholasticHeart");
        showPanel(false);
        InterscholasticHall.instance.reqEnterMatch(matchId);
    }
    #endregion
}
}
