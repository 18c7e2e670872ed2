/*
 * Runs two timers on top of the login: an idle logout for school devices and a play-time limit
 * that forces a rest. Update records the latest touch or key time. Once past login it calls
 * reLogin and then takeRest, and each of these sends a quit-check request and sets a flag so it is
 * not sent again. The reply goes to recCheckQuit, which decides what to do from stopType, the
 * value set when the request was sent. A forced rest counts down through InvokeCalTime once per
 * second, and clear resets all flags so the limits are loaded again after the next login.
 */
using System;
using UnityEngine;

namespace BookGame
{
	public class BlackPanel : MonoBehaviour
	{
		public static BlackPanel instance;

		private GameObject window;

		/// <summary>
		/// Read from the PlayerPrefs key "black" in Start.
		/// </summary>
		public int blackTime;

		/// <summary>
		/// The four limits are in seconds because they are compared with differences of
		/// Time.realtimeSinceStartup, so the defaults give 60 s, 120 s, 2400 s (40 minutes) and 600
		/// s (10 minutes). reLogin replaces them with game data.
		/// </summary>
		public int schReLogTime = 60;
		public int perReLogTime = 120;
		public int playTime = 2400;
		public int restTime = 600;

		public float lastTouchTime;
		/// <summary>
		/// Tells recCheckQuit which check the pending request belongs to: 1 for the school idle
		/// check and -1 for the play-time check. The reply handler also handles 2 and 4.
		/// </summary>
		public int stopType;

		[HideInInspector]
		public bool blacking;

		public bool isGetTime;

		/// <summary>
		/// While set, these stop reLogin and takeRest from sending another request.
		/// </summary>
		private bool hasReqTouch;
		private bool hasReqBlack;

		/// <summary>
		/// _loginTime starts the play-time window and is moved to the current time after a rest;
		/// _tempRememberTime counts the seconds of rest so far.
		/// </summary>
		private float _loginTime;
		private float _tempRememberTime;

		private void Awake()
		{
			instance = this;
			window = transform.Find("Window").gameObject;
			UIEventListener.Get(window).onClick = delegate(GameObject go)
			{
				showPanel(false);
			};
		}

		private void Start()
		{
			MessageManager.register(11111, recCheckQuit);

			if (PlayerPrefs.HasKey("black"))
				blackTime = PlayerPrefs.GetInt("black");

			// A stored "quitTime" overrides the school idle limit. reLogin applies it again
			// because it first loads the limit from game data.
			if (PlayerPrefs.HasKey("quitTime"))
				schReLogTime = PlayerPrefs.GetInt("quitTime");
		}

		public void showPanel(bool bShow)
		{
			window.SetActive(bShow);
			if (bShow)
			{
				lastTouchTime = Time.realtimeSinceStartup;
				SoundManager.instance.stop();
			}
			else
			{
				switch (stopType)
				{
				// After an idle logout, closing the panel restarts the idle clock, so the time the
				// panel was open is not counted as idle time.
				case 1:
					lastTouchTime = Time.realtimeSinceStartup;
					break;
				}
				SoundManager.instance.playBgm(string.Empty);
			}
		}

		private void Update()
		{
			// 检查用户触碰屏幕
			if (Input.touchCount > 0 || Input.anyKey)
			{
				lastTouchTime = Time.realtimeSinceStartup;
			}

			// The timers do not run before login or while on the login screen.
			if (Global.gameState == GameState.None || Global.gameState == GameState.Login)
				return;

			reLogin();

			takeRest();
		}

		/// <summary>
		/// 重新登录
		/// </summary>
		private void reLogin()
		{
			if (hasReqTouch)
				return;

			// 记录游戏开始时间
			if (!isGetTime)
			{
				schReLogTime = Global.gameData.noPlayTime1;
				perReLogTime = Global.gameData.noPlayTime2;
				_loginTime = Global.userData.loginTime;
				playTime = Global.gameData.playTime;
				restTime = Global.gameData.restTime;// 休息时间
				_tempRememberTime = 0;
				
				if (PlayerPrefs.HasKey("quitTime"))
					schReLogTime = PlayerPrefs.GetInt("quitTime");

				isGetTime = true;
			}

			// 检测离线时间是否超过了设定值
			if (Global.isSchoolDevice())
			{
				// A limit of zero turns off the idle logout.
				if (schReLogTime == 0)
					return;
				// Example: with a limit of 60 and a last touch at 100 s, the request is sent on
				// the first frame past 160 s.
				if (Time.realtimeSinceStartup - lastTouchTime > schReLogTime)
				{
					stopType = 1;
					reqCheckQuit();
					hasReqTouch = true;
				}
			}
		}

		/// <summary>
		/// 强制休息
		/// </summary>
		private void takeRest()
		{
			if (!isGetTime)
				return;
			if (hasReqBlack) //防沉迷计时时，防止重复执行流程
				return;
			if (blacking) //in防沉迷写字过程中，停止计时
				return;
			// The reply names no check, so the play-time one waits for an idle check's reply.
			if (hasReqTouch)
				return;
			// A play time of zero turns off the forced rest.
			if (playTime == 0)
				return;
			// Example: with _loginTime 500 and playTime 2400, the request is sent once
			// realtimeSinceStartup passes 2900.
			if (Time.realtimeSinceStartup - _loginTime > playTime)
			{
				hasReqBlack = true;
				stopType = -1;
				reqCheckQuit(-1);
			}
		}

		/// <summary>
		/// The default of 0 is sent for the idle check; takeRest sends -1.
		/// </summary>
		public void reqCheckQuit(sbyte temp_stopType = 0)
		{
			BookMsg.ReqCheckQuit msg = new BookMsg.ReqCheckQuit();
			msg.userId = (uint)Global.userData.userID;
			msg.stopType = temp_stopType;
			NetManager.instance.sendMessage(msg, SEVER_TYPE.GAME_SERVER);
		}

        private void recCheckQuit(int id, byte[] data)
        {
            BookMsg.RecCheckQuit msg = new BookMsg.RecCheckQuit(data);

            bool hasException = msg.result == -1;
            bool canBlack = false;

            // During Answer or PK, or when the server returns -1, the action is put off. A
            // play-time check schedules a retry in 60 s, and an idle check restarts the idle clock
            // and allows detection again.
            if (Global.gameState == GameState.Answer || Global.gameState == GameState.PK)
            {
                canBlack = true;
            }
            else
            {
                canBlack = false;
            }

            if (canBlack || hasException)
            {
                switch (stopType)
                {
                    case -1:
                        CancelInvoke("SetHasReqFalseInvoke");
                        Invoke("SetHasReqFalseInvoke", 60f);
                        break;
                    case 1:
                    case 2:
                        lastTouchTime = Time.realtimeSinceStartup;
                        hasReqTouch = false;
                        break;
                }
            }
            else
            {

                switch (stopType)
                {
                    case -1:
                        if (blacking)
                            return;
                        // The elapsed time is checked again here; if it no longer exceeds
                        // playTime, the retry is cancelled and a later check is allowed.
                        if (Time.realtimeSinceStartup - _loginTime <= playTime)
                        {
                            CancelInvoke("SetHasReqFalseInvoke");
                            hasReqBlack = false;
                            return;
                        }
                        // Setting blacking stops takeRest. The rest countdown starts only when the
                        // player closes the dialog.
                        blacking = true;
                        _tempRememberTime = 0;
                        CancelInvoke("InvokeCalTime");
                        DebugManager.instance.addLog("连续在线触发防沉迷：" + playTime + "休息一下" + restTime);
                        string strMsg = string.Format("【健康系统】\n您今日使用已经超过{0},根据健康规则,您需要下线{1}后，才能再次使用!", Global.getTimeStr(playTime), Global.getTimeStr(restTime)).Replace("\\n", "\n");
                        ConfirmPanel.instance.show(strMsg, 1, delegate ()
                        {
                            // 开始休息倒计时
                            InvokeRepeating("InvokeCalTime", 0, 1);
                        }, null, false, 5);
                        break;
                    case 1:
                        LoginPanel.instance.reqLogout();
                        // Logs out, shows the black window and a notice, then restarts the idle
                        // clock and clears the flag so detection can run again.
                        showPanel(true);
                        ConfirmPanel.instance.show("由于您长时间未操作，系统已自动退出。", 1, null, null, false, 5);
                        DebugManager.instance.addLog("学校设备长时间不操作退出");
                        lastTouchTime = Time.realtimeSinceStartup;
                        hasReqTouch = false;
                        break;
                    case 2:
                        LoginPanel.instance.reqLogout();
                        ConfirmPanel.instance.show("由于您长时间未操作，系统已自动退出。", 1, null, null, false, 5);
                        DebugManager.instance.addLog("个人设备长时间不操作退出,间隔时间：" + perReLogTime);
                        lastTouchTime = Time.realtimeSinceStartup;
                        hasReqTouch = false;
                        break;
                    case 4:
                        DebugManager.instance.addLog("学校设置休息时段~");
                        // Logs out without a notice.
                        LoginPanel.instance.reqLogout();
                        hasReqTouch = false;
                        break;
                }
            }
        }

        /// <summary>
        /// 设置hasReqBlack为false的执行方法
        /// </summary>
        void SetHasReqFalseInvoke()
        {
            // Clearing hasReqBlack lets takeRest send the play-time request again on a later
            // frame.
            if (!hasReqBlack)
                return;
            hasReqBlack = false;
        }

        void InvokeCalTime()
		{
			// Each call counts as one second. Example: with restTime 600, call 601 ends the rest,
			// opens a new play window from now, clears the flags and stops repeating. Before that
			// the remaining time is shown, for example 500 after 100 calls.
			_tempRememberTime++;
			if (_tempRememberTime > restTime)
			{
				if (ConfirmPanel2.instance.isShow)
					ConfirmPanel2.instance.hide();
				_loginTime = Time.realtimeSinceStartup;
				hasReqBlack = false;
				blacking = false;
				_tempRememberTime = 0;
				CancelInvoke("InvokeCalTime");
			}
			else
				ConfirmPanel2.instance.show(string.Empty, "您需要再休息:" + Global.getTimeStr((int)(restTime - _tempRememberTime)));
		}

		public void clear()
		{
			// All Invokes are cancelled and the countdown hidden only when one of the two timers
			// is running.
			if (IsInvoking("InvokeCalTime") || IsInvoking("SetHasReqFalseInvoke"))
			{
				CancelInvoke();
				if (ConfirmPanel2.instance.isShow)
					ConfirmPanel2.instance.hide();
			}
			isGetTime = false;
			hasReqBlack = false;
			hasReqTouch = false;
			blacking = false;
			_tempRememberTime = 0;
		}
	}
}
